/*
 * Contract pairing a success flag with a message for operation results.
 */
namespace Dalvaren.Shared
{
    public interface IBaseReturn
    {
        string Message { get; set; }

        bool Success { get; set; }
    }
}
