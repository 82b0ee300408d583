/*
 * Represents a conception entity: a name and a code on top of the Entity base, which holds its
 * Guid id. It serializes the id together with the two strings, and on the way back the stored id
 * goes to the base constructor before the strings are set.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class Conception : IxteMex.Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Organization.IConception, ISerializable, IEntity
    {
        public Conception(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public string Code { get; set; }

        #region Serialize/deserialize

        /// <summary>
        /// The id has to be read inside the base-constructor call, because Entity receives it as a
        /// constructor argument and that call runs before this body.
        /// </summary>
        private Conception(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Without the "Id" entry the private constructor could not rebuild the Entity base, so
            // it must stay among the written keys.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
        }

        #endregion

        /// <summary>
        /// This explicit implementation forwards IEntity.Id to the Id inherited from Entity, so
        /// both views of the object report the same Guid.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
