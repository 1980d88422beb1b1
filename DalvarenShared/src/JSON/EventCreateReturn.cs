/*
 * Holds the result of creating an event: the new ID plus a success flag and a message, kept as
 * public fields.
 */
namespace Dalvaren.Shared.JSON
{
    public class EventCreateReturn
    {
        public int EventID;
        public bool Success;
        public string Message;
    }
}
