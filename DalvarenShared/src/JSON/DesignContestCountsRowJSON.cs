using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// For initial load of designs as we will only be tabling the count values
    /// </summary>
    public class DesignContestCountsRowJSON
    {
        /// <summary> c field </summary>
        [JsonProperty("c")]
        public int Comments { get; set; }

        /// <summary> d field </summary>
        [JsonProperty("d")]
        public int DesignID { get; set; }

        /// <summary> v field </summary>
        [JsonProperty("v")]
        public int Votes { get; set; }
    }
}
