/*
 * Conception entity behind IConception, serialized by hand. GetObjectData writes the inherited Id,
 * Name and Code under string keys, and the private constructor reads them back from the same keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class Conception : Entity, IConception, ISerializable 
    {
        public Conception(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// Id reaches the Entity base before Name and Code are read. Either string may be null and
        /// round-trips as null.
        /// </summary>
        private Conception(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
        }
    }
}
