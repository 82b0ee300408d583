using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>No user has the PIN a plug-in authenticated with.</summary>
    [Serializable]
    public class WrongPinException : FrontApiException
    {
        public WrongPinException() : base("Wrong PIN.") { }
        protected WrongPinException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
