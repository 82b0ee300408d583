using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PermissionDeniedException : Exception
    {
        public PermissionDeniedException(string format, params object[] args) : base(string.Format(format, args)) { }
        public PermissionDeniedException(string message) : base(message) { }
        protected PermissionDeniedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
