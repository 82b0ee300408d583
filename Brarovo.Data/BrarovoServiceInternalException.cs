/*
 * A message-only subclass of BrarovoServiceException that carries no connection result, with the
 * standard message, inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Data
{
    [Serializable]
    public class BrarovoServiceInternalException : BrarovoServiceException
    {
        public BrarovoServiceInternalException(string message) : base(message)
        {
        }

        public BrarovoServiceInternalException(string message, Exception exception) : base(message, exception)
        {
        }

        protected BrarovoServiceInternalException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
