/*
 * Holds one discount applied to an order: the discount itself, its total sum, the part of that sum
 * assigned to each order item, and a rounding flag. It fills the V10 IAppliedDiscountItem
 * contract, which comes from the assembly reached through the IxteMexApiV10 extern alias. Binary
 * serialization goes through ISerializable. GetObjectData writes four named values, and the
 * private constructor reads them back under the same names, so both sides must be changed
 * together.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Примененная к заказу скидка
    /// </summary>
    [Serializable]
    internal sealed class AppliedDiscountItem : IAppliedDiscountItem, ISerializable
    {
        public AppliedDiscountItem() { }

        public IDiscountItem Discount { get; set; }

        public decimal DiscountSum { get; set; }

        /// <summary>
        /// Maps each order item Guid to the part of the discount assigned to it; the whole
        /// dictionary is written as one serialized value under a single name.
        /// </summary>
        public IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; set; }

        public bool IsRounding { get; set; }
        

        #region Serialization & Deserialization
        
        /// <summary>
        /// The formatter calls this constructor instead of the public one; if the data lacks any of
        /// the four names, GetValue throws SerializationException.
        /// </summary>
        private AppliedDiscountItem(SerializationInfo info, StreamingContext context)
        {
            Discount = (IDiscountItem)info.GetValue("Discount", typeof(IDiscountItem));
            DiscountSum = (decimal)info.GetValue("DiscountSum", typeof(decimal));
            DiscountSumByOrderItemId = (IReadOnlyDictionary<Guid, decimal>)info.GetValue("DiscountSumByOrderItemId", typeof(IReadOnlyDictionary<Guid, decimal>));
            IsRounding = (bool)info.GetValue("IsRounding", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            info.AddValue("Discount", Discount);
            info.AddValue("DiscountSum", DiscountSum);
            info.AddValue("DiscountSumByOrderItemId", DiscountSumByOrderItemId);
            info.AddValue("IsRounding", IsRounding);
        }
        #endregion
    }
}
