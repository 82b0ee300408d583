/*
 * Describes a price category with a name, a code and flags for deleted and manual application, and
 * serializes it by hand. GetObjectData writes the Id and four properties under fixed keys, and the
 * private constructor reads them back.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;

namespace IxteMex.Api.V6.Data.Orders
{
    [Serializable]
    internal sealed class PriceCategory : Entity, IPriceCategory, ISerializable
    {
        public PriceCategory(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Deserialization passes the stored Id to Entity first, then restores the remaining
        /// properties in any order.
        /// </summary>
        private PriceCategory(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            Code = (string)info.GetValue("Code", typeof(string));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
        }

        public string Name { get; set; }

        public bool Deleted { get; set; }

        public string Code { get; set; }

        public bool CanApplyManually { get; set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // Each key written here has to be read back in the deserialization constructor under
            // the same name.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("Code", Code);
            info.AddValue("CanApplyManually", CanApplyManually);
        }
    }
}
