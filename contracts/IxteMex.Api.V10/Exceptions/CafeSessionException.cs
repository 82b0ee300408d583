using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CafeSessionException : Exception
    {
        public CafeSessionException(string message) : base(message) { }
        public CafeSessionException(string format, params object[] args) : base(string.Format(format, args)) { }
        protected CafeSessionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
