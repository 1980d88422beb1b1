/*
 * Exception type for input problems found before any server call, such as a blank email or
 * password; the view models catch it and show its message.
 */
using System;
using System.Runtime.Serialization;

namespace Dalvaren.AppCommon.Model
{
    [Serializable]
    public class AuthException : Exception
    {
        public AuthException()
        {
        }

        public AuthException(string message) : base(message)
        {
        }

        public AuthException(string message, Exception inner) : base(message, inner)
        {
        }
        
        protected AuthException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
