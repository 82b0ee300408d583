using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PluginSettingsException : Exception
    {
        public PluginSettingsException(string message) : base(message) { }
        public PluginSettingsException(string format, params object[] args) : base(string.Format(format, args)) { }
        protected PluginSettingsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
