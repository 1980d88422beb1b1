using Dalvaren.Shared;
using Newtonsoft.Json;

namespace Dalvaren.Shared.Mobile
{
    public class MobileError
    {
        /// <summary>
        /// Unset is 0 and the rest count up from 1, so inserting a member before Urgent renumbers
        /// it and changes stored byte values. Medium is not a separate level: it has the same value
        /// as Err, 2.
        /// </summary>
        public enum SeverityValue : byte
        {
            Unset   = 0,
            Unhandled,      //Critical, It really doesn't get much worse than this, but we have no idea why or why it occurred
            Err,            //Error, the user got an unexpected response or the device failed for some reason
            Warn,           //Warning, an operation failed while the device was working but the user may not notice
            Info,           //Info, non-critical information like if they typed in something wrong but the app handled it ok.
            Urgent,         //Something that needs attention immediately, likely serious crash OR kill switch
            Medium = Err    //The default when no severity is given
        }

        [JsonProperty("a")]
        public int? AccountID { get; set; }

        [JsonProperty("m")]
        public string Message { get; set; }

        [JsonProperty("n")]
        public string Notes { get; set; }

        /// <summary>
        /// Stored as a byte, not the enum, so callers cast, for example (byte)SeverityValue.Warn
        /// gives 3.
        /// </summary>
        [JsonProperty("v")]
        public byte Severity { get; set; }

        [JsonProperty("t")]
        public string StackTrace { get; set; }

        [JsonProperty("s")]
        public byte Status { get; set; }
    }
}
