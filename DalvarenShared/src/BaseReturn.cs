/*
 * Models a result as a success flag plus a message and serializes itself to JSON with Newtonsoft.
 * The constructors chain, so each one starts from Success false and an empty Message before
 * overriding them.
 */
namespace Dalvaren.Shared
{
    public class BaseReturn : IBaseReturn
    {
        public bool Success { get; set; }
        public string Message { get; set; }

        public BaseReturn()
        {
            Success = false;
            Message = "";
        }

        public BaseReturn(bool success)
            : this()
        {
            Success = success;
        }

        public BaseReturn(bool success, string message)
            : this(success)
        {
            Message = message;
        }

        public string ToJSONString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
