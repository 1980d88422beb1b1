using Dalvaren.Shared;
using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// For sending seat assignment data over to Mobile App
    /// </summary>
    public class MobileSeatAssignmentJSON
    {
        /// <summary> a field </summary>
        [JsonProperty("a")]
        public string Assignment { get; set; }

        /// <summary> c field </summary>
        [JsonProperty("c")]
        public string Chart { get; set; }
    }
}
