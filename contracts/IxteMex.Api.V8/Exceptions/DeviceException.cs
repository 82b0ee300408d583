using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class DeviceException : Exception
    {
        public DeviceException(string message)
            : base(message)
        {
        }

        public DeviceException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected DeviceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
