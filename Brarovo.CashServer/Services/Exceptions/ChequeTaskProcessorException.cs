/*
 * Serializable BrarovoException that wraps another exception and reuses its message; the private
 * serialization constructor lets deserialization rebuild it.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    [Serializable]
    public sealed class ChequeTaskProcessorException : BrarovoException
    {
        private ChequeTaskProcessorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// A null innerException throws NullReferenceException when its Message is read.
        /// </summary>
        public ChequeTaskProcessorException(Exception innerException) : base(innerException.Message, innerException)
        {
		}
	}
}
