using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// An entity the operation needs is locked by someone else.
    /// </summary>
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
            LockedTerminalName = (string)info.GetValue("LockedTerminalName", typeof(string));
            LockedUser = (IUser)info.GetValue("LockedUser", typeof(IUser));
        }

        public string LockedTerminalName { get; private set; }

        public IUser LockedUser { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("LockedTerminalName", LockedTerminalName);
            info.AddValue("LockedUser", LockedUser);
        }
    }
}
