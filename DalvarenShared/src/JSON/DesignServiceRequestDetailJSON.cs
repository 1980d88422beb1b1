/*
 * Describes one detail line of a design service request: its attachments and their limit, its
 * colors, notes, type, required flag and sort order. Newtonsoft.Json writes it under one- or
 * two-letter member names instead of the property names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON
{
    public class DesignServiceRequestDetailJSON
    {
        /// <summary>
        /// A stored limit only; nothing in this class stops Attachments from holding more entries.
        /// </summary>
        [JsonProperty("al")]
        public int AttachmentLimit { get; set; }

        [JsonProperty("as")]
        public List<AttachmentJSON> Attachments { get; set; }

        [JsonProperty("cs")]
        public List<DesignServiceRequestDetailColorJSON> Colors { get; set; }

        [JsonProperty("v")]
        public int DesignServiceID { get; set; }

        [JsonProperty("i")]
        public int DesignServiceRequestDetailID { get; set; }

        [JsonProperty("d")]
        public int DesignServiceRequestID { get; set; }

        /// <summary>
        /// DetailType is a raw int code.
        /// </summary>
        [JsonProperty("t")]
        public int DetailType { get; set; }

        [JsonProperty("r")]
        public bool IsRequired { get; set; }

        [JsonProperty("n")]
        public string Notes { get; set; }

        [JsonProperty("s")]
        public int Sort { get; set; }
    }
}
