/*
 * Describes a discount type by name together with flags for deleted, active, automatic, and the
 * ways it may be applied, and serializes it by hand. GetObjectData writes the Id and all nine
 * properties, and the private constructor reads them back under the same keys.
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
    internal sealed class DiscountType : Entity, IDiscountType, ISerializable
    {
        public DiscountType(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Id goes to the base constructor before the flags are read; each key must match one
        /// written in GetObjectData.
        /// </summary>
        private DiscountType(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // The bool casts unbox the stored values, so a key saved with another type would make
            // this line throw.
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            IsAutomatic = (bool)info.GetValue("IsAutomatic", typeof(bool));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
            CanApplyByCardNumber = (bool)info.GetValue("CanApplyByCardNumber", typeof(bool));
            DiscountByFlexibleSum = (bool)info.GetValue("DiscountByFlexibleSum", typeof(bool));
            CanApplyByDiscountCard = (bool)info.GetValue("CanApplyByDiscountCard", typeof(bool));
            CanApplySelectively = (bool)info.GetValue("CanApplySelectively", typeof(bool));
        }

        public string Name { get; set; }

        public bool Deleted { get; set; }

        public bool IsActive { get; set; }

        public bool IsAutomatic { get; set; }

        public bool CanApplyManually { get; set; }

        public bool CanApplyByCardNumber { get; set; }

        public bool DiscountByFlexibleSum { get; set; }

        public bool CanApplyByDiscountCard { get; set; }

        public bool CanApplySelectively { get; set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // Adding a property means adding it both here and in the deserialization constructor,
            // or it is lost in transfer.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("IsActive", IsActive);
            info.AddValue("IsAutomatic", IsAutomatic);
            info.AddValue("CanApplyManually", CanApplyManually);
            info.AddValue("CanApplyByCardNumber", CanApplyByCardNumber);
            info.AddValue("DiscountByFlexibleSum", DiscountByFlexibleSum);
            info.AddValue("CanApplyByDiscountCard", CanApplyByDiscountCard);
            info.AddValue("CanApplySelectively", CanApplySelectively);
        }
    }
}
