using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class LicenseRestrictionException : FrontApiException
    {
        public LicenseRestrictionException(string message) : base(message) { }
        protected LicenseRestrictionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
