using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class ConstraintViolationException : FrontApiException
    {
        public ConstraintViolationException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        public ConstraintViolationException(ConstraintViolationExceptionReason reason, string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { Reason = reason; }
        public ConstraintViolationExceptionReason? Reason { get; }
        protected ConstraintViolationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
