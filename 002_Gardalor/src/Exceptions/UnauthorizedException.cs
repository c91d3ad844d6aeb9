/*
 * Serializable ApplicationException with no members of its own; the protected SerializationInfo
 * constructor lets the runtime rebuild it when it is deserialized, for example across an app
 * domain boundary.
 */
using System;
using System.Runtime.Serialization;

namespace Gardalor.Exceptions
{
    [Serializable]
    public class UnauthorizedException : ApplicationException
    {
        public UnauthorizedException()
        {
        }

        public UnauthorizedException(string message)
            : base(message)
        {
        }

        public UnauthorizedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected UnauthorizedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
