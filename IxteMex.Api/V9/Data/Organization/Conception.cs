/*
 * A named, coded entity whose identity lives in the Entity base class. Custom serialization writes
 * Id, Name and Code by key, and the deserialization constructor passes the stored Id to the base
 * constructor before filling the other two properties.
 */
extern alias IxteMexApiV9;
using System;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V9.Data.Organization
{
    [Serializable]
    internal sealed class Conception : Entity, IConception, ISerializable, IEntity
    {
        public Conception(Guid id) : base(id) {}

        public string Name { get; set; }

        public string Code { get; set; }


        #region Serialization

        /// <summary>
        /// The Id is read inside the base(...) call because the Entity constructor runs before this
        /// body. A missing key makes GetValue throw SerializationException.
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
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
        }

        #endregion

        Guid IEntity.Id => Id;
    }
}
