/*
 * Describes a price category, keyed by the Guid given to Entity, with a name, a code and two
 * flags, and serializes it by hand. GetObjectData writes Id and the four properties under named
 * keys. The private constructor passes Id to the base constructor and reads the rest back by the
 * same keys.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class PriceCategory : Entity, IPriceCategory, ISerializable
    {
        public PriceCategory(Guid id) : base(id) { }

        public string Name { get; set; }

        public bool Deleted { get; set; }

        public string Code { get; set; }

        public bool CanApplyManually { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private PriceCategory(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Name and Code are strings, so a null value is written as null and comes back null.
            // An absent key instead makes GetValue throw.
            Name = (string)info.GetValue("Name", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            Code = (string)info.GetValue("Code", typeof(string));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("Code", Code);
            info.AddValue("CanApplyManually", CanApplyManually);
        }
    }
}
