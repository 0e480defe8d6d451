/*
 * An exception type with no fields or behavior of its own; each constructor passes its message,
 * inner exception or serialized state to the matching System.Exception constructor.
 */
using System;

namespace MelviTor.Synxis.Exceptions
{
    public class SynResponseValidationException : System.Exception
    {
        public SynResponseValidationException()
        {
        }

        public SynResponseValidationException(string message) : base(message)
        {
        }

        public SynResponseValidationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data by passing info and context to the base
        /// constructor.
        /// </summary>
        protected SynResponseValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
