/*
 * Holds check-in and sales counts for one ticket type, with two percentages derived from them on
 * each read.
 */
namespace Dalvaren.Shared.JSON
{
    public class MobileTicketJSON
    {
        public string Name { get; set; }

        public int EventPurchaseItemID { get; set; }

        public int CheckinTotal { get; set; }

        public int CheckinYes { get; set; }

        public int CheckinPct
        {
            get
            {
                // Returns 0 when CheckinTotal is 0 or less. Otherwise it truncates, so 3 of 4
                // gives 75.
                return CheckinTotal <= 0 ? 0 : (int)((double)CheckinYes / CheckinTotal * 100D);
            }
        }

        public int SoldQty { get; set; }

        public int AvailableQty { get; set; }

        public int TicketsPct
        {
            get
            {
                // Divides SoldQty by AvailableQty itself, so 5 sold with 10 available gives 50. A
                // non-positive AvailableQty yields 0.
                return AvailableQty <= 0 ? 0 : (int)((double)SoldQty / AvailableQty * 100D);
            }
        }
    }
}
