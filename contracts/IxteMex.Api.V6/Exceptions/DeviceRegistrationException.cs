using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// A device factory could not be registered.
    /// </summary>
    [Serializable]
    public class DeviceRegistrationException : Exception
    {
        public DeviceRegistrationException(string message)
            : base(message)
        {
        }

        public DeviceRegistrationException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected DeviceRegistrationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
