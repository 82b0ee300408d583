/*
 * Holds a security role's Id and name and serializes just those two values through ISerializable.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V8.Data.Security
{
    [Serializable]
    internal sealed class Role : IxteMex.Api.Data.Entity, IRole, ISerializable, IEntity
    {
        public Role(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// Id is read inside the base constructor call, before the body runs, because the base
        /// Entity takes it as its only argument; Name follows and may come back null.
        /// </summary>
        private Role(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        /// <summary>
        /// Explicit IEntity member returning the base Entity Id.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
