/*
 * Defines a coupon for an event purchase: an amount with a byte-coded amount type, whether it
 * applies to items or tickets, its code, an optional expiry and use limits.
 */
using System;

namespace Dalvaren.Shared.JSON
{
    public class EventPurchaseCouponJSON : BaseJSON
    {
        public decimal Amount { get; set; }

        public byte AmountType { get; set; }

        public bool AppliesToItem { get; set; }

        public bool AppliesToTicket { get; set; }

        public string Code { get; set; }

        public int EventID { get; set; }

        public int EventPurchaseCouponID { get; set; }

        /// <summary>
        /// Null leaves the coupon without an expiry date.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        public int UseCount { get; set; }

        public byte UseType { get; set; }
    }
}
