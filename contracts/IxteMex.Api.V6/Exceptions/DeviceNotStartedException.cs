using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class DeviceNotStartedException : Exception
    {
        protected DeviceNotStartedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
