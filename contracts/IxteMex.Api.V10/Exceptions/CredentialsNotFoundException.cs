using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>The credentials a plug-in passed stand for no open session (unknown or expired).</summary>
    [Serializable]
    public class CredentialsNotFoundException : FrontApiException
    {
        public CredentialsNotFoundException() : base("Credentials not found.") { }
        protected CredentialsNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
