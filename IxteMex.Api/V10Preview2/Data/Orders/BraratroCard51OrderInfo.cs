/*
 * Carries a coupon list, applied manual condition ids, a fixed-discount flag and a map from id to
 * decimal discount, and copies them through ISerializable. GetObjectData stores each property by
 * name and the private constructor pulls the same names back, so values are matched by key and not
 * by position.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class BraratroCard51OrderInfo : IBraratroCard51OrderInfo, ISerializable
    {
        public BraratroCard51OrderInfo()
        {
        }

        /// <inheritdoc />
        public IReadOnlyList<IBraratroCard51CouponInfo> Coupons { get; internal set; }

        /// <inheritdoc />
        public IReadOnlyList<Guid> AppliedManualConditions { get; internal set; }
        
        /// <inheritdoc />
        public bool HasFixedDiscounts { get; set; }
        
        /// <inheritdoc />
        public Dictionary<Guid, decimal> DynamicDiscounts { get; set; }

        #region Serialization

        BraratroCard51OrderInfo(SerializationInfo info, StreamingContext context)
        {
            // The stored object is the concrete list instance, so its runtime type and each coupon
            // in it must be serializable for the round trip to work. A null list is stored and
            // restored as null.
            Coupons = (IReadOnlyList<IBraratroCard51CouponInfo>) info.GetValue(nameof(Coupons), typeof (IReadOnlyList<IBraratroCard51CouponInfo>));
            AppliedManualConditions = (IReadOnlyList<Guid>) info.GetValue(nameof(AppliedManualConditions), typeof (IReadOnlyList<Guid>));
            HasFixedDiscounts = (bool) info.GetValue(nameof(HasFixedDiscounts), typeof (bool));
            DynamicDiscounts =
                (Dictionary<Guid, decimal>) info.GetValue(nameof(DynamicDiscounts), typeof (Dictionary<Guid, decimal>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This check runs before any AddValue, so a null argument fails with a named exception
            // instead of a null reference.
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(Coupons), Coupons);
            info.AddValue(nameof(AppliedManualConditions), AppliedManualConditions);
            info.AddValue(nameof(HasFixedDiscounts), HasFixedDiscounts);
            info.AddValue(nameof(DynamicDiscounts), DynamicDiscounts);
        }
        
        #endregion
    }
}
