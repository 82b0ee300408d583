using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityAlreadyInUseException : FrontApiException
    {
        public EntityAlreadyInUseException(string message) : base(message) { }
        protected EntityAlreadyInUseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public EntityAlreadyInUseException(string message, string lockedTerminalName, IUser lockedUser) : base(message) { LockedTerminalName = lockedTerminalName; LockedUser = lockedUser; }
        public string LockedTerminalName { get; }
        public IUser LockedUser { get; }
    }
}
