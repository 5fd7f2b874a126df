/*
 * Declares two exception types, each with the usual four constructors; the protected one takes
 * SerializationInfo so that an instance can be rebuilt when it is deserialized.
 */
using System;

namespace ControlConsole
{
    [Serializable()]
    public class OutOfBoundsException : Exception
    {
        public OutOfBoundsException() : base() { }
        public OutOfBoundsException(string msg) : base(msg) { }
        public OutOfBoundsException(string msg, Exception innerException) : base(msg, innerException) { }
        protected OutOfBoundsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Inside the ControlConsole namespace this name binds to this class ahead of
    /// System.IO.InvalidDataException, even in files that import System.IO.
    /// </summary>
    [Serializable()]
    public class InvalidDataException : Exception
    {
        public InvalidDataException() : base() { }
        public InvalidDataException(string msg) : base(msg) { }
        public InvalidDataException(string msg, Exception innerException) : base(msg, innerException) { }
        protected InvalidDataException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
