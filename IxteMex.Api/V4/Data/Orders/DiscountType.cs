/*
 * Describes a discount type, keyed by the Guid given to Entity, with a name and seven flags for
 * its state and the ways it may be applied. All of it is serialized by hand: GetObjectData writes
 * Id and each property under a key named after it. The private constructor reads those keys back,
 * handing Id to the base constructor before setting the rest.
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
    sealed class DiscountType : Entity, IDiscountType, ISerializable
    {
        public DiscountType(Guid id) : base(id) { }

        public string Name { get; set; }

        /// <summary>
        /// Deleted and IsActive are separate flags, and this class keeps no rule tying one to the
        /// other.
        /// </summary>
        public bool Deleted { get; set; }

        public bool IsActive { get; set; }

        public bool CanApplyManually { get; set; }

        public bool CanApplyByCardNumber { get; set; }

        public bool DiscountByFlexibleSum { get; set; }

        public bool CanApplyByDiscountCard { get; set; }

        public bool CanApplySelectively { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private DiscountType(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Each flag is read by its own key, so adding a flag needs a matching AddValue and
            // GetValue pair. Data lacking a key makes GetValue throw.
            Name = (string)info.GetValue("Name", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
            CanApplyByCardNumber = (bool)info.GetValue("CanApplyByCardNumber", typeof(bool));
            DiscountByFlexibleSum = (bool)info.GetValue("DiscountByFlexibleSum", typeof(bool));
            CanApplyByDiscountCard = (bool)info.GetValue("CanApplyByDiscountCard", typeof(bool));
            CanApplySelectively = (bool)info.GetValue("CanApplySelectively", typeof(bool));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            // Id comes from Entity and is written explicitly so the deserializing constructor can
            // pass it to the base.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("IsActive", IsActive);
            info.AddValue("CanApplyManually", CanApplyManually);
            info.AddValue("CanApplyByCardNumber", CanApplyByCardNumber);
            info.AddValue("DiscountByFlexibleSum", DiscountByFlexibleSum);
            info.AddValue("CanApplyByDiscountCard", CanApplyByDiscountCard);
            info.AddValue("CanApplySelectively", CanApplySelectively);
        }
    }
}
