using Dalvaren.Shared;
using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// Start and end each come as a separate date string and time string. IsActive and IsCompleted
    /// are independent flags, and nothing here stops both being true. VotesPerDesigner is a plain
    /// int.
    /// </summary>
    public class DesignContestJSON
    {
        /// <summary> d field </summary>
        [JsonProperty("d")]
        public string Description { get; set; }

        /// <summary> i field </summary>
        [JsonProperty("i")]
        public int DesignContestID { get; set; }

        /// <summary> e field </summary>
        [JsonProperty("e")]
        public string EndDate { get; set; }

        /// <summary> et field </summary>
        [JsonProperty("et")]
        public string EndTime { get; set; }

        /// <summary> a field </summary>
        [JsonProperty("a")]
        public bool IsActive { get; set; }

        /// <summary> c field </summary>
        [JsonProperty("c")]
        public bool IsCompleted { get; set; }

        /// <summary> n field </summary>
        [JsonProperty("n")]
        public string Name { get; set; }

        /// <summary> t field </summary>
        [JsonProperty("t")]
        public string SearchTag { get; set; }

        /// <summary> s field </summary>
        [JsonProperty("s")]
        public string StartDate { get; set; }

        /// <summary> st field </summary>
        [JsonProperty("st")]
        public string StartTime { get; set; }

        /// <summary> v field </summary>
        [JsonProperty("v")]
        public int VotesPerDesigner { get; set; }
    }
}
