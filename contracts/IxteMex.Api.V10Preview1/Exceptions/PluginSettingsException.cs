using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PluginSettingsException : FrontApiException
    {
        public PluginSettingsException(string message) : base(message) { }
        public PluginSettingsException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        protected PluginSettingsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
