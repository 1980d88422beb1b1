using System;

namespace Dalvaren.Shared.JSON
{
    public class MobileEventListEventJSON : BaseJSON
    {
        public int EventID { get; set; }

        public string EventName { get; set; }

        public string DateDisplay { get; set; }

        public DateTime EventDate { get; set; }

        public string CardImage { get; set; }

        /// <summary>
        /// True unless the event is more than 7 days in the past.
        /// </summary>
        public bool IsCurrent
        {
            get
            {
                // Local date minus event date is positive for past events, so the offset grows as
                // the event recedes.
                var offset = DateTime.Now.Date - this.EventDate;
                var cutoff = TimeSpan.FromDays(7);
                // offset <= 7 days means the event was at most 7 days ago or is still ahead;
                // events far ahead count as current.
                return offset <= cutoff;
            }
        }
    }
} 
