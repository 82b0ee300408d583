using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentSystemRegistrationException : FrontApiException
    {
        private static string Format(string messageFormat, object[] args)
        {
            return args == null || args.Length == 0 ? messageFormat : string.Format(messageFormat, args);
        }

        /// <summary>The message is <paramref name="messageFormat"/> filled with <paramref name="args"/>.</summary>
        public PaymentSystemRegistrationException(string messageFormat, params object[] args)
            : base(Format(messageFormat, args))
        {
        }

        protected PaymentSystemRegistrationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
