using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class InsufficientLicenseException : Exception
    {
        public InsufficientLicenseException(string message)
            : base(message)
        {
        }

        public InsufficientLicenseException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected InsufficientLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
