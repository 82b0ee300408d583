/*
 * Describes one discount with its type, a selective-application flag and a linked payment item,
 * and round-trips those three values through custom ISerializable hooks whose key strings must
 * match on both sides.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class DiscountItem : IDiscountItem, ISerializable
    {
        public DiscountItem() {}

        #region IDiscountItem Members

        public IDiscountType DiscountType { get; set; }
        
        public bool IsSelectivelyApplied { get; set; }
        
        public IPaymentItem DiscountPaymentItem { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Reads each value under the key GetObjectData wrote. Adding a property means adding it in
        /// both places, or GetValue throws on the missing name.
        /// </summary>
        private DiscountItem(SerializationInfo info, StreamingContext context)
        {
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            IsSelectivelyApplied = (bool)info.GetValue("IsSelectivelyApplied", typeof(bool));
            DiscountPaymentItem = (IPaymentItem)info.GetValue("DiscountPaymentItem", typeof(IPaymentItem));
        }


        /// <summary>
        /// The link demand requires the direct caller to hold serialization formatter permission
        /// under code access security.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("DiscountType", DiscountType);
            info.AddValue("IsSelectivelyApplied", IsSelectivelyApplied);
            info.AddValue("DiscountPaymentItem", DiscountPaymentItem);
        }

        #endregion
    }
}
