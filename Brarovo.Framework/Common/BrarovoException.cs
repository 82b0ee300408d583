using System;
using System.Runtime.Serialization;

namespace Brarovo.Framework.Common
{
    /// <summary>An error of the application whose message can be shown to the user.</summary>
    [Serializable]
    public class BrarovoException : Exception
    {
        public BrarovoException()
        {
        }

        public BrarovoException(string message)
            : base(message)
        {
        }

        public BrarovoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected BrarovoException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
