/*
 * Carries order-level data: a coupon list, a list of applied manual condition ids, a
 * fixed-discount flag and a Guid-to-decimal map. It round-trips them through ISerializable.
 * GetObjectData stores each member as a single object under its property name, and the private
 * constructor casts each one back, so the collections go to the formatter whole rather than
 * element by element.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Orders;
using Brarovo.Framework.Attributes.JetBrains;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    internal sealed class BraratroCard51OrderInfo : IBraratroCard51OrderInfo, ISerializable
    {
        public BraratroCard51OrderInfo()
        {
        }

        /// <summary>
        /// Only code in this assembly can assign Coupons and AppliedManualConditions;
        /// deserialization sets them through the constructor below.
        /// </summary>
        public IReadOnlyList<IBraratroCard51CouponInfo> Coupons { get; internal set; }

        public IReadOnlyList<Guid> AppliedManualConditions { get; internal set; }

        public bool HasFixedDiscounts { get; set; }

        public Dictionary<Guid, decimal> DynamicDiscounts { get; set; }

        BraratroCard51OrderInfo(
            SerializationInfo info,
            StreamingContext context)
        {
            // Each cast follows the stored object's runtime type. A null stored by GetObjectData
            // comes back here as null.
            Coupons = (IReadOnlyList<IBraratroCard51CouponInfo>)info.GetValue(nameof(Coupons), typeof(IReadOnlyList<IBraratroCard51CouponInfo>));
            AppliedManualConditions = (IReadOnlyList<Guid>)info.GetValue(nameof(AppliedManualConditions), typeof(IReadOnlyList<Guid>));
            HasFixedDiscounts = (bool)info.GetValue(nameof(HasFixedDiscounts), typeof(bool));
            DynamicDiscounts = (Dictionary<Guid, decimal>)info.GetValue(nameof(DynamicDiscounts), typeof(Dictionary<Guid, decimal>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(Coupons), Coupons);
            info.AddValue(nameof(AppliedManualConditions), AppliedManualConditions);
            info.AddValue(nameof(HasFixedDiscounts), HasFixedDiscounts);
            info.AddValue(nameof(DynamicDiscounts), DynamicDiscounts);
        }
    }
}
