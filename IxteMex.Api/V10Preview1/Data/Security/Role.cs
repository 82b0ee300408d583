/*
 * Holds a role as an entity with a Guid id and a name. GetObjectData writes "Id" and "Name", and
 * the private constructor reads them back, passing the id to the Entity base before the name is
 * restored.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview1.Data.Security
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class Role : Entity, IRole, ISerializable
    {
        public Role(Guid id) : base(id)
        {
        }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <summary>
        /// The id is read inside the base call because the Entity constructor runs before this
        /// body.
        /// </summary>
        private Role(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        /// <inheritdoc/>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        Guid IEntity.Id
        {
            get
            {
                // Explicit IEntity member returning the Id inherited from Entity.
                return Id;
            }
        }
    }
}
