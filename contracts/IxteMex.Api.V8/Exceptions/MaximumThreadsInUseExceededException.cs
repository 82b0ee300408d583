using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// Authentication refused because the host has no free thread left for the plug-in's session.
    /// </summary>
    [Serializable]
    public class MaximumThreadsInUseExceededException : Exception
    {
        public MaximumThreadsInUseExceededException(string message)
            : base(message)
        {
        }

        protected MaximumThreadsInUseExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
