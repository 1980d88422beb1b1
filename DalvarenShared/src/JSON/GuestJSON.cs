/*
 * Groups guest data. A family holds a primary guest with its guests and labels. A name/value
 * culture pair uses short JSON names, and each account has labels with colors.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON
{
    public class MobileGuestFamilyJSON : BaseJSON
    {
        public string ParentName { get; set; }

        public MobileGuestJSON PrimaryGuest { get; set; }

        /// <summary>
        /// IEnumerable accepts any sequence. If a lazy query is assigned here, it runs again on
        /// each enumeration, including during serialization.
        /// </summary>
        public IEnumerable<MobileGuestJSON> Guests { get; set; }

        public IEnumerable<LabelJSON> Labels { get; set; }
    }

    public class GVCultureJSON
    {
        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("v")]
        public string Value { get; set; }
    }

    public class LabelJSON : BaseJSON
    {
        public int LabelID { get; set; }

        public int AccountID { get; set; }

        public string Label { get; set; }

        public string Color { get; set; }
    }
}
