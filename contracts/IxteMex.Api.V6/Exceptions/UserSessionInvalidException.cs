using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// The credentials passed no longer stand for an open session.
    /// </summary>
    [Serializable]
    public class UserSessionInvalidException : Exception
    {
        public UserSessionInvalidException()
        {
        }

        protected UserSessionInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
