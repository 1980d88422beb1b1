/*
 * Describes one event location as a flat set of strings, nullable time parts, display toggles and
 * labels. CleanUp is its only behavior and trims the URL in place. It does not inherit BaseJSON,
 * so it has no ToJSONString of its own.
 */
using Dalvaren.Shared;
using System;
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON
{
    public class CardLocationJSON
    {
        #region Fields

        public int CardLocationID { get; set; }
        public String LocationType { get; set; }
        public String Name { get; set; }
        public String PhoneNumber { get; set; }
        public String StreetAddress1 { get; set; }
        public String City { get; set; }
        public String State { get; set; }
        public String ZipCode { get; set; }
        public String Notes { get; set; }
        public String LocationStartDate { get; set; }
        public String LocationEndDate { get; set; }
        /// <summary>
        /// Start and end times are split into separate nullable hour, minute and PM integers rather
        /// than held as one time value.
        /// </summary>
        public int? LocationStartTimeH { get; set; }
        public int? LocationStartTimeM { get; set; }
        public int? LocationStartTimePM { get; set; }
        public int? LocationEndTimeH { get; set; }
        public int? LocationEndTimeM { get; set; }
        public int? LocationEndTimePM { get; set; }
        public bool ShowMap { get; set; }
        public bool ShowCalendar { get; set; }
        public int EventID { get; set; }
        public string DateDescription { get; set; }
        public List<LabelJSON> Labels { get; set; }
        public String MapAddress { get; set; }
        public String MapEmbedAddress { get; set; }
        /// <summary>
        /// HasEndDate is a plain flag here; nothing in this class derives it from LocationEndDate.
        /// </summary>
        public bool HasEndDate { get; set; }

        /// <summary>
        /// Client Location ID used to preserve location enhancements 
        /// on alterations and resends of changes
        /// </summary>
        public string Clidx { get; set; }
        public string Address { get; set; }
        public bool ShowDate { get; set; }
        public String URL { get; set; }
        public bool IsVirtual { get; set; }

        #endregion

        /// <summary>
        /// Only the URL is touched: surrounding whitespace is removed, and a null URL stays null.
        /// </summary>
        public void CleanUp()
        {
            if (URL != null)
            {
                URL = URL.Trim();
            }
        }
    }
}
