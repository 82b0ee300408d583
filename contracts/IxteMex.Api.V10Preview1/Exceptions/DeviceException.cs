using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class DeviceException : FrontApiException
    {
        public DeviceException(string message) : base(message) { }
        protected DeviceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
