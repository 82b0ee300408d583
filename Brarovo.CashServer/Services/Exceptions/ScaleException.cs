/*
 * Serializable, unsealed BrarovoException with four constructors: none, message, message with
 * inner exception, and the protected serialization one for subclasses and deserialization.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
	[Serializable]
	public class ScaleException : BrarovoException
	{
        public ScaleException()
        {
        }

        public ScaleException(string message) : base(message)
        {
        }

        public ScaleException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ScaleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
	}
}
