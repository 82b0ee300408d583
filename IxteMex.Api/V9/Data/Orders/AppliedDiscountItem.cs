/*
 * Holds one applied discount with its total, its split across order items and a rounding flag, and
 * saves and restores these values through custom ISerializable hooks. GetObjectData writes four
 * named entries and the private constructor reads the same four names back, so the two must change
 * together.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class AppliedDiscountItem : IAppliedDiscountItem, ISerializable
    {
        public AppliedDiscountItem() {}

        #region IAppliedDiscountItem Members

        public IDiscountItem Discount { get; set; }

        public decimal DiscountSum { get; set; }

        /// <summary>
        /// Keyed by order item id; the dictionary object itself is handed to the formatter, so its
        /// concrete type and contents must be serializable.
        /// </summary>
        public IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; set; }

        public bool IsRounding { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The formatter calls this during deserialization. A key missing from the stream makes
        /// GetValue throw.
        /// </summary>
        private AppliedDiscountItem(SerializationInfo info, StreamingContext context)
        {
            Discount = (IDiscountItem)info.GetValue("Discount", typeof(IDiscountItem));
            DiscountSum = (decimal)info.GetValue("DiscountSum", typeof(decimal));
            DiscountSumByOrderItemId = (IReadOnlyDictionary<Guid, decimal>)info.GetValue("DiscountSumByOrderItemId", typeof(IReadOnlyDictionary<Guid, decimal>));
            IsRounding = (bool)info.GetValue("IsRounding", typeof(bool));
        }


        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Discount", Discount);
            info.AddValue("DiscountSum", DiscountSum);
            info.AddValue("DiscountSumByOrderItemId", DiscountSumByOrderItemId);
            info.AddValue("IsRounding", IsRounding);
        }

        #endregion
    }
}
