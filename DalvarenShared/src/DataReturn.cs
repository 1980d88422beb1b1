/*
 * Extends the success-and-message result with a typed Data payload. ToBaseReturn copies only the
 * flag and the message into a fresh BaseReturn.
 */
namespace Dalvaren.Shared
{
    public class DataReturn<T> : BaseReturn
    {
        public T Data { get; set; }

        public DataReturn() : base()
        {
        }

        public DataReturn(bool success) : base(success)
        {
        }

        public DataReturn(bool success, string message) : base(success, message)
        {
        }

        public DataReturn(bool success, string message, T data)
            : base(success, message)
        {
            Data = data;
        }

        public BaseReturn ToBaseReturn()
        {
            // Data is not copied, so the returned object serializes without the payload.
            return new BaseReturn
            {
                Success = this.Success,
                Message = this.Message
            };
        }
    }
}
