/*
 * Mobile dashboard totals for one event: payments, ticket sales, RSVP and check-in counts, along
 * with lists of tickets, guests and families. TicketsPct and CheckinPct are worked out from the
 * stored counts on every read.
 */
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON
{
    public class MobileEventJSON : BaseJSON
    {
        public int EventID { get; set; }

        public decimal ExpectedPayments { get; set; }

        public decimal CollectedPayments { get; set; }

        public int TicketsSold { get; set; }

        public int TicketsTotalQty { get; set; }

        public int TicketsPct
        {
            get
            {
                // Returns 0 when the total is zero or negative, so there is no division by zero.
                // Otherwise the result is truncated: 2 sold of 3 gives 66.67, which becomes 66.
                // Selling more than the total gives a value over 100.
                return TicketsTotalQty <= 0 ? 0 : (int)((double)TicketsSold / TicketsTotalQty * 100D);
            }
        }

        public string EventColor { get; set; }

        public int RSVPYes { get; set; }

        public int RSVPNo { get; set; }

        public int RSVPPending { get; set; }

        public int CheckinTotal { get; set; }

        public int CheckinYes { get; set; }

        public int CheckinPct
        {
            get
            {
                // Follows the same rule as TicketsPct: 1 of 8 checked in gives 12.5, which is
                // truncated to 12.
                return CheckinTotal <= 0 ? 0 : (int)((double)CheckinYes / CheckinTotal * 100D);
            }
        }

        public IEnumerable<MobileTicketJSON> Tickets { get; set; }

        public IEnumerable<MobileGuestJSON> Guests { get; set; }

        public IEnumerable<MobileGuestFamilyJSON> Families { get; set; }
    }
}
