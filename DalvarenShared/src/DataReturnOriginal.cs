/*
 * Carries an untyped object payload alongside the success flag and message. The (bool, object)
 * constructor sets Data but leaves Message at the base default, an empty string.
 */
using System;

namespace Dalvaren.Shared
{
    public class DataReturnOriginal : BaseReturn
    {
        public Object Data { get; set; }

        public DataReturnOriginal()
            : base()
        {
        }

        public DataReturnOriginal(bool success)
            : base(success)
        {
        }

        public DataReturnOriginal(bool success, string message)
            : base(success, message)
        {
        }

        public DataReturnOriginal(bool success, Object data)
            : base(success)
        {
            Data = data;
        }
    }
}
