/*
 * Names a security role by Id and Name and round-trips both through runtime serialization; the Id
 * is read first so it can go to the base constructor.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V7.Data.Security
{
    [Serializable]
    sealed class Role : Entity, IRole, ISerializable
    {
        public Role(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        private Role(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue(nameof(Id), typeof (Guid)))
        {
            Name = (string) info.GetValue(nameof(Name), typeof (string));
        }

        /// <summary>
        /// LinkDemand checks only the immediate caller for the serialization formatter permission,
        /// and does so at link time rather than on every call.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
        }

        Guid IEntity.Id => Id;
    }
}
