/*
 * Represents a user with a name, a flag for whether their session is open and a cell phone number,
 * identified by the Guid passed to the entity base. GetObjectData writes these values by key and
 * the private constructor reads them back by the same keys.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
namespace IxteMex.Api.V4.Data.Security
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    internal sealed class User : Api.Data.Entity, IUser, ISerializable
    {
        public User(Guid id) : base(id)
        {
        }

        public string Name { get; set; }
        
        public bool IsSessionOpen { get; set; }

        public string CellPhone { get; set; }

        private User(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            IsSessionOpen = (bool) info.GetValue("IsSessionOpen", typeof(bool));
            // Data without the CellPhone key makes GetValue throw SerializationException, so every
            // stored record must carry this key.
            CellPhone = (string)info.GetValue("CellPhone", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsSessionOpen", IsSessionOpen);
            info.AddValue("CellPhone", CellPhone);
        }
    }
}
