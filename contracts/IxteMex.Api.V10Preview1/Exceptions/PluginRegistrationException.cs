using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// A plug-in registers a provider (courier services, ...) under an id that is taken already.
    /// </summary>
    [Serializable]
    public class PluginRegistrationException : FrontApiException
    {
        public PluginRegistrationException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        protected PluginRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
