using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PermissionDeniedException : FrontApiException
    {
        public PermissionDeniedException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        public PermissionDeniedException(string message) : base(message) { }
        protected PermissionDeniedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
