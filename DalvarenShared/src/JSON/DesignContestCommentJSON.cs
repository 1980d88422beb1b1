using Dalvaren.Shared;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// Comments nest through Replies of the same type, so the JSON depth follows the reply depth.
    /// ReplyToDesignContestCommentID is a plain int, so 0 is sent when no reply target is set. Date
    /// is a string.
    /// </summary>
    public class DesignContestCommentJSON
    {
        /// <summary> m field </summary>
        [JsonProperty("m")]
        public string Comment { get; set; }

        /// <summary> t field </summary>
        [JsonProperty("t")]
        public string Date { get; set; }

        /// <summary> i field </summary>
        [JsonProperty("i")]
        public int DesignContestCommentID { get; set; }

        /// <summary> c field </summary>
        [JsonProperty("c")]
        public int DesignContestID { get; set; }

        /// <summary> n field </summary>
        [JsonProperty("n")]
        public int DesignerID { get; set; }

        /// <summary> u field </summary>
        [JsonProperty("u")]
        public string DesignerImageURL { get; set; }

        /// <summary> dn field </summary>
        [JsonProperty("dn")]
        public string DesignerName { get; set; }

        /// <summary> d field </summary>
        [JsonProperty("d")]
        public int DesignID { get; set; }

        /// <summary> rs field </summary>
        [JsonProperty("rs")]
        public List<DesignContestCommentJSON> Replies { get; set; }

        /// <summary> r field </summary>
        [JsonProperty("r")]
        public int ReplyToDesignContestCommentID { get; set; }
    }
}
