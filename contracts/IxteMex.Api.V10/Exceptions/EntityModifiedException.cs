using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityModifiedException : Exception
    {
        protected EntityModifiedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
