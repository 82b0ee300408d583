using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PluginAlreadyRegisteredException : Exception
    {
        public PluginAlreadyRegisteredException(string message)
            : base(message)
        {
        }

        public PluginAlreadyRegisteredException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected PluginAlreadyRegisteredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
