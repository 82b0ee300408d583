/*
 * Serializable V5 discount type entity with a name and a set of flags. The flags say whether it is
 * deleted, active or automatic, and whether it may be applied manually, by card number, by
 * discount card, selectively or as a flexible sum. GetObjectData writes the id and every property
 * under its own key. The private deserialization constructor reads them back by the same keys and
 * passes the id to the Entity base. The key strings and value types form the contract between the
 * two ends.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;

namespace IxteMex.Api.V5.Data.Orders
{
    [Serializable]
    internal sealed class DiscountType : Entity, IDiscountType, ISerializable
    {
        public DiscountType(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Each flag is unboxed with a cast to bool. A missing key or a null value makes
        /// deserialization fail instead of defaulting to false.
        /// </summary>
        private DiscountType(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            IsAutomatic = (bool)info.GetValue("IsAutomatic", typeof(bool));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
            CanApplyByCardNumber = (bool)info.GetValue("CanApplyByCardNumber", typeof(bool));
            DiscountByFlexibleSum = (bool)info.GetValue("DiscountByFlexibleSum", typeof(bool));
            CanApplyByDiscountCard = (bool)info.GetValue("CanApplyByDiscountCard", typeof(bool));
            CanApplySelectively = (bool)info.GetValue("CanApplySelectively", typeof(bool));
        }

        public string Name
        {
            get; set;
        }

        public bool Deleted
        {
            get; set;
        }

        public bool IsActive
        {
            get; set;
        }

        public bool IsAutomatic
        {
            get; set;
        }

        public bool CanApplyManually
        {
            get; set;
        }

        public bool CanApplyByCardNumber
        {
            get; set;
        }

        public bool DiscountByFlexibleSum
        {
            get; set;
        }

        public bool CanApplyByDiscountCard
        {
            get; set;
        }

        public bool CanApplySelectively
        {
            get; set;
        }

        /// <summary>
        /// The LinkDemand limits direct callers to code holding the serialization formatter
        /// permission under code access security.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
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
