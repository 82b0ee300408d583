/*
 * Carries an order's coupons, the ids of applied manual conditions, a fixed-discount flag and a
 * map of dynamic discounts, and round-trips them through runtime serialization under four fixed
 * keys. The lists are exposed read-only, and only code in this assembly can replace them.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class BraratroCard51OrderInfo : IBraratroCard51OrderInfo, ISerializable
    {
        public BraratroCard51OrderInfo()
        {
        }

        // <inheritdoc />
        public IReadOnlyList<IBraratroCard51CouponInfo> Coupons { get; internal set; }

        // <inheritdoc />
        public IReadOnlyList<Guid> AppliedManualConditions { get; internal set; }

        // <inheritdoc />
        public bool HasFixedDiscounts { get; set; }

        // <inheritdoc />
        public Dictionary<Guid, decimal> DynamicDiscounts { get; set; }

        #region Serialization members

        /// <summary>
        /// Each stored list keeps its own runtime type, which must be serializable; the cast only
        /// needs that object to implement the interface.
        /// </summary>
        private BraratroCard51OrderInfo(SerializationInfo info, StreamingContext context)
        {
            Coupons = (IReadOnlyList<IBraratroCard51CouponInfo>)info.GetValue("Coupons", typeof(IReadOnlyList<IBraratroCard51CouponInfo>));
            AppliedManualConditions = (IReadOnlyList<Guid>)info.GetValue("AppliedManualConditions", typeof(IReadOnlyList<Guid>));
            HasFixedDiscounts = (bool)info.GetValue("HasFixedDiscounts", typeof(bool));
            // Dictionary rebuilds its entries in its own deserialization callback, after this
            // constructor has run, so DynamicDiscounts should not be read inside this constructor.
            DynamicDiscounts = (Dictionary<Guid, decimal>)info.GetValue("DynamicDiscounts", typeof(Dictionary<Guid, decimal>));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // These key names must match the constructor, and renaming one breaks reading data
            // written under the old name.
            info.AddValue("Coupons", Coupons);
            info.AddValue("AppliedManualConditions", AppliedManualConditions);
            info.AddValue("HasFixedDiscounts", HasFixedDiscounts);
            info.AddValue("DynamicDiscounts", DynamicDiscounts);
        }

        #endregion
    }
}
