using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// An external operation of a plug-in failed.
    /// </summary>
    [Serializable]
    public class ExternalOperationFailedException : Exception
    {
        public ExternalOperationFailedException(string message)
            : base(message)
        {
        }

        protected ExternalOperationFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
