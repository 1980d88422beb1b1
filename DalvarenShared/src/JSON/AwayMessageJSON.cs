using Dalvaren.Shared;
using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// Not a BaseJSON. Dates and times are separate strings, and no format is checked here.
    /// AwayMessageType and State are bytes, limited to 0–255.
    /// </summary>
    public class AwayMessageJSON
    {
        /// <summary> i field </summary>
        [JsonProperty("i")]
        public int AwayMessageID { get; set; }

        /// <summary> t field </summary>
        [JsonProperty("t")]
        public byte AwayMessageType { get; set; }

        /// <summary> ed field </summary>
        [JsonProperty("ed")]
        public string EndDate { get; set; }

        /// <summary> et field </summary>
        [JsonProperty("et")]
        public string EndTime { get; set; }

        /// <summary> m field </summary>
        [JsonProperty("m")]
        public string Message { get; set; }

        /// <summary> s field </summary>
        [JsonProperty("s")]
        public byte State { get; set; }

        /// <summary> sd field </summary>
        [JsonProperty("sd")]
        public string StartDate { get; set; }

        /// <summary> st field </summary>
        [JsonProperty("st")]
        public string StartTime { get; set; }
    }
}
