using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class InsufficientLicenseException : FrontApiException
    {
        protected InsufficientLicenseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public InsufficientLicenseException(string messageFormat, params object[] args) : base(args.Length == 0 ? messageFormat : string.Format(messageFormat, args)) { }
    }
}
