using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// An external operation of another plug-in failed: Code 1 when it is not reachable or not
    /// registered, 2 when the operation itself threw (the host's ExternalOperationsService).
    /// </summary>
    [Serializable]
    public class ExtensionPointRemotingException : FrontApiException
    {
        public ExtensionPointRemotingException(int code, string message) : base(message)
        {
            Code = code;
        }

        protected ExtensionPointRemotingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Code = info.GetInt32(nameof(Code));
        }

        public int Code { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(Code), Code);
        }
    }
}
