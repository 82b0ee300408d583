/*
 * Holds one applied discount as a plain serializable value: the discount, a total sum, decimal
 * sums keyed by Guid and a rounding flag. The public constructor leaves every property at its
 * default, and callers fill them through the setters. GetObjectData and the private constructor
 * write and read the same four named entries, so an instance survives a formatter round trip.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Data.Orders
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMexApiV7::IxteMex.Api.Data.Orders;

    [Serializable]
    internal sealed class AppliedDiscountItem : IAppliedDiscountItem
    {
        /// <summary>
        /// Discount and DiscountSumByOrderItemId start as null, DiscountSum as 0 and IsRounding as
        /// false until they are set.
        /// </summary>
        public AppliedDiscountItem()
        {
        }

        #region IAppliedDiscountItem Members

        public IDiscountItem Discount { get; set; }

        public decimal DiscountSum { get; set; }

        public IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; set; }

        public bool IsRounding { get; set; }

        #endregion

        #region ISerializable Members

        private AppliedDiscountItem(SerializationInfo info, StreamingContext context)
        {
            Discount = (IDiscountItem)info.GetValue( "Discount", typeof(IDiscountItem));
            DiscountSum = (decimal)info.GetValue( "DiscountSum", typeof(decimal));
            // Only the dictionary reference is stored, so its runtime type must itself be
            // serializable by the formatter in use.
            DiscountSumByOrderItemId = (IReadOnlyDictionary<Guid, decimal>)info.GetValue(
                "DiscountSumByOrderItemId", typeof(IReadOnlyDictionary<Guid, decimal>));
            IsRounding = (bool)info.GetValue( "IsRounding", typeof(bool));
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException( "info");
            }

            info.AddValue( "Discount", Discount);
            info.AddValue( "DiscountSum", DiscountSum);
            info.AddValue( "DiscountSumByOrderItemId", DiscountSumByOrderItemId);
            info.AddValue( "IsRounding", IsRounding);
        }

        #endregion
    }
}
