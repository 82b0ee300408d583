using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class DeviceNotStartedException : FrontApiException
    {
        public DeviceNotStartedException(string message)
            : base(message)
        {
        }

        protected DeviceNotStartedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
