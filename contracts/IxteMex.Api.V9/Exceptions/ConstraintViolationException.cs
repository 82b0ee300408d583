using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class ConstraintViolationException : FrontApiException
    {
        private static string Format(string messageFormat, object[] args)
        {
            return args == null || args.Length == 0 ? messageFormat : string.Format(messageFormat, args);
        }

        /// <summary>The message is <paramref name="messageFormat"/> filled with <paramref name="args"/>.</summary>
        public ConstraintViolationException(string messageFormat, params object[] args)
            : base(Format(messageFormat, args))
        {
        }

        public ConstraintViolationException(ConstraintViolationExceptionReason reason, string messageFormat, params object[] args)
            : base(Format(messageFormat, args))
        {
            Reason = reason;
        }

        protected ConstraintViolationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Reason = (ConstraintViolationExceptionReason?)info.GetValue(nameof(Reason), typeof(ConstraintViolationExceptionReason?));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(Reason), Reason, typeof(ConstraintViolationExceptionReason?));
        }

        public ConstraintViolationExceptionReason? Reason { get; }
    }
}
