/*
 * Describes a discount by its type, a flag for selective application, and the payment item tied to
 * it, and makes it binary-serializable for the V10 IDiscountItem contract. GetObjectData writes
 * the three values and the private serialization constructor restores them under matching string
 * names. The referenced discount type and payment item are stored as nested serialized objects
 * rather than as identifiers.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;

using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Скидка
    /// </summary>
    [Serializable]
    internal sealed class DiscountItem : IDiscountItem, ISerializable
    {
        public DiscountItem() { }

        public IDiscountType DiscountType { get; set; }

        public bool IsSelectivelyApplied { get; set; }

        public IPaymentItem DiscountPaymentItem { get; set; }
        

        #region Serialization & Deserialization
        
        private DiscountItem(SerializationInfo info, StreamingContext context)
        {
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            IsSelectivelyApplied = (bool)info.GetValue("IsSelectivelyApplied", typeof(bool));
            DiscountPaymentItem = (IPaymentItem)info.GetValue("DiscountPaymentItem", typeof(IPaymentItem));
        }

        /// <summary>
        /// The link demand lets only direct callers that hold serialization-formatter permission
        /// call this method; a null info is rejected before any value is written.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("IsSelectivelyApplied", IsSelectivelyApplied);
            info.AddValue("DiscountPaymentItem", DiscountPaymentItem);
        }
        #endregion
    }
}
