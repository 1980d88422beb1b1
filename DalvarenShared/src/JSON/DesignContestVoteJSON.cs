using Dalvaren.Shared;
using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// One vote links a contest, a designer and a design by ID.
    /// </summary>
    public class DesignContestVoteJSON
    {
        /// <summary> c field </summary>
        [JsonProperty("c")]
        public int DesignContestID { get; set; }

        /// <summary> n field </summary>
        [JsonProperty("n")]
        public int DesignerID { get; set; }

        /// <summary> d field </summary>
        [JsonProperty("d")]
        public int DesignID { get; set; }
    }
}
