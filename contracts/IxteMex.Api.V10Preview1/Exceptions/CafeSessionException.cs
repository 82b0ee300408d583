using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CafeSessionException : FrontApiException
    {
        public CafeSessionException(string message) : base(message) { }
        public CafeSessionException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        protected CafeSessionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
