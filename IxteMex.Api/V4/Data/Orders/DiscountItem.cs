/*
 * Records whether a discount type is applied selectively and serializes the pair by hand.
 * GetObjectData writes DiscountType and IsSelectivelyApplied under named keys, and the private
 * constructor reads the same keys back. Unlike the Entity-based classes beside it, it carries no
 * Id.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class DiscountItem : IDiscountItem, ISerializable
    {
        public DiscountItem() { }

        public IDiscountType DiscountType { get; set; }

        public bool IsSelectivelyApplied { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private DiscountItem(SerializationInfo info, StreamingContext context)
        {
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            // The cast to bool unboxes the stored value. The key must be present, or GetValue
            // throws rather than falling back to false.
            IsSelectivelyApplied = (bool)info.GetValue("IsSelectivelyApplied", typeof(bool));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("IsSelectivelyApplied", IsSelectivelyApplied);
        }
    }
}
