using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// A plug-in registers a courier services provider under an id that is taken already.
    /// </summary>
    [Serializable]
    public class ExternalCourierServicesProviderRegistrationException : FrontApiException
    {
        public ExternalCourierServicesProviderRegistrationException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        protected ExternalCourierServicesProviderRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
