using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V5.Exceptions
{
    /// <summary>
    /// An entity stub was used outside the session or before the action that creates it.
    /// </summary>
    [Serializable]
    public class EntityStubUsingException : Exception
    {
        public EntityStubUsingException(string message)
            : base(message)
        {
        }

        protected EntityStubUsingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
