using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class DeviceNotStartedException : FrontApiException
    {
        protected DeviceNotStartedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
