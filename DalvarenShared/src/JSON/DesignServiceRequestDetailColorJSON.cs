using Dalvaren.Shared;
using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// One color entry belongs to a design service request detail through its ID.
    /// </summary>
    public class DesignServiceRequestDetailColorJSON
    {
        /// <summary> c field </summary>
        [JsonProperty("c")]
        public string Color { get; set; }

        /// <summary> d field </summary>
        [JsonProperty("d")]
        public int DesignServiceRequestDetailID { get; set; }

        /// <summary> i field </summary>
        [JsonProperty("i")]
        public int DesignServiceRequestDetailColorID { get; set; }
    }
}
