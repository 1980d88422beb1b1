using Dalvaren.Shared;
using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON
{
    /// <summary>
    /// This class does not derive from BaseJSON, so it has no ToJSONString. FileSize is text, not a
    /// number.
    /// </summary>
    public class AttachmentJSON
    {
        /// <summary> n field </summary>
        [JsonProperty("n")]
        public string FileName { get; set; }

        /// <summary> s field </summary>
        [JsonProperty("s")]
        public string FileSize { get; set; }

        /// <summary> i field </summary>
        [JsonProperty("i")]
        public bool IsImage { get; set; }

        /// <summary> u field </summary>
        [JsonProperty("u")]
        public string Url { get; set; }
    }
}
