using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class DuplicatedIdException : Exception
    {
        public DuplicatedIdException(Guid id) : base() { }
        protected DuplicatedIdException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
