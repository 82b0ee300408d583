using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityAlreadyInUseException : Exception
    {
        public EntityAlreadyInUseException(string message)
            : base(message)
        {
        }

        public EntityAlreadyInUseException(string message, string lockedTerminalName, IUser lockedUser)
            : base(message)
        {
            LockedTerminalName = lockedTerminalName;
            LockedUser = lockedUser;
        }

        protected EntityAlreadyInUseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            LockedTerminalName = info.GetString(nameof(LockedTerminalName));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(LockedTerminalName), LockedTerminalName);
        }

        /// <summary>The terminal that holds the lock.</summary>
        public string LockedTerminalName { get; }

        /// <summary>The user who holds the lock; not serialized, as it lives on the server.</summary>
        [field: NonSerialized]
        public IUser LockedUser { get; }
    }
}
