/*
 * Holds the editable Card51 part of an order: authorization data, coupons, applied manual
 * conditions, split combo items, two flags and decimal discounts keyed by Guid. ToOrderInfo passes
 * that state into a new Card51OrderInfo. A builder starts either empty or filled from an existing
 * ICard51OrderInfo, and Update overwrites it from another one. Scalar setters ignore writes that
 * change nothing; any other write calls Invalidate, which passes on to the Parent builder when one
 * is attached. The three lists are readonly NotifyChangesList instances owned by this builder, so
 * they are filled in place and never replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    /// <summary>
    /// The builder is also readable as an ICard51OrderInfo through the explicit members below, so
    /// callers can inspect its current state without calling ToOrderInfo.
    /// </summary>
    public sealed class Card51OrderInfoBuilder : ICard51OrderInfoBuilder
    {
        AuthorizationData authorizationData;
        readonly IList<ICard51CouponInfo> coupons;
        bool hasFixedDiscounts;
        bool orderSplit;
        readonly IList<Guid> appliedManualConditions;
        /// <summary>
        /// Not readonly, unlike the lists: both the DynamicDiscounts setter and Update replace the
        /// whole dictionary.
        /// </summary>
        Dictionary<Guid, decimal> dynamicDiscounts;
        readonly IList<Guid> splitComboItems;

        public void Invalidate()
        {
            // With no Parent attached, invalidation stops here and nothing else happens.
            Parent?.Invalidate();
        }

        public ICard51OrderInfo ToOrderInfo()
        {
            // The flags and discounts come from the fields, and the lists from the properties.
            // Both paths return the same objects.
            return new Card51OrderInfo(AuthorizationData, Coupons, AppliedManualConditions, hasFixedDiscounts, orderSplit, SplitComboItems, dynamicDiscounts);
        }

        #region ICard51OrderDataBuilder interface implementation

        /// <summary>
        /// These casts work only while the stored list objects also implement
        /// IReadOnlyList&lt;T&gt;. Otherwise the read throws InvalidCastException.
        /// </summary>
        IReadOnlyList<Guid> ICard51OrderInfo.AppliedManualConditions => (IReadOnlyList<Guid>)AppliedManualConditions;
        IReadOnlyList<ICard51CouponInfo> ICard51OrderInfo.Coupons => (IReadOnlyList<ICard51CouponInfo>)Coupons;
        IReadOnlyList<Guid> ICard51OrderInfo.SplitComboItems => (IReadOnlyList<Guid>)SplitComboItems;

        /// <summary>
        /// Этот метод устарел и используется только в API V7, V8, Используйте SetCouponsNumbers(params string[] couponsNumbers) вместо него.
        /// </summary>
        [Obsolete("Этот метод устарел и используется только в API V7, V8, Используйте SetCouponsNumbers(params string[] couponsNumbers) вместо него.")]
        public void SetCouponNumber(string number)
        {
            // Only the first coupon's series and applied flag survive. For example, [(S1, "A",
            // applied), (S2, "B")] becomes [(S1, "C", applied)] after SetCouponNumber("C"). With
            // no coupons, series is null and applied is false.
            var previousCoupon = Coupons.FirstOrDefault();
            var series = previousCoupon?.Series;
            var applied = previousCoupon?.Applied ?? false;
            Coupons.Clear();
            Coupons.Add(new Card51CouponInfo(series, number, applied));
        }

        /// <summary>
        /// Этот метод устарел и используется только в API V9 preview 4,5,6. Используйте ClearCoupons() вместо него.
        /// </summary>
        [Obsolete("Этот метод устарел и используется только в API V9 preview 4,5,6. Используйте ClearCoupons() вместо него.")]
        public void ClearCoupon()
        {
            Coupons.Clear();
        }

        public void SetCouponsNumbers(params string[] couponsNumbers)
        {
            // Coupons whose numbers are not passed in are kept. A number that already exists is
            // removed and re-added at the end, keeping its series and applied flag. A new number
            // gets a null series and applied false. For example, [A, B] with ("B", "C") becomes
            // [A, B, C]. If a number is passed twice, the second pass finds the coupon the first
            // pass added, so only one copy remains.
            foreach (string couponNumber in couponsNumbers)
            {
                var existingCoupon = Coupons.FirstOrDefault(c => c.Number == couponNumber);
                string series = existingCoupon?.Series;
                bool applied = existingCoupon?.Applied ?? false;
                if (existingCoupon != null)
                {
                    Coupons.Remove(existingCoupon);
                }
                Coupons.Add(new Card51CouponInfo(series, couponNumber, applied));
            }
        }

        public void ClearCoupons()
        {
            Coupons.Clear();
        }

        public AuthorizationData AuthorizationData
        {
            get { return authorizationData; }
            set
            {
                // This guard keeps a write of the current value from triggering Invalidate.
                if (authorizationData == value)
                {
                    return;
                }
                authorizationData = value;
                Invalidate();
            }
        }

        public bool HasFixedDiscounts
        {
            get { return hasFixedDiscounts; }
            set
            {
                if (hasFixedDiscounts == value)
                {
                    return;
                }
                hasFixedDiscounts = value;
                Invalidate();
            }
        }

        public bool OrderSplit
        {
            get { return orderSplit; }
            set
            {
                if (orderSplit == value)
                {
                    return;
                }
                orderSplit = value;
                Invalidate();
            }
        }

        public Dictionary<Guid, decimal> DynamicDiscounts
        {
            get { return dynamicDiscounts; }
            set
            {
                // Dictionaries are compared by reference. Assigning the same instance again does
                // nothing, and edits made inside the dictionary never call Invalidate.
                if (dynamicDiscounts == value)
                {
                    return;
                }
                dynamicDiscounts = value;
                Invalidate();
            }
        }

        public IList<ICard51CouponInfo> Coupons
        {
            get { return coupons; }
        }

        public IList<Guid> AppliedManualConditions
        {
            get { return appliedManualConditions; }
        }

        public IList<Guid> SplitComboItems
        {
            get { return splitComboItems; }
        }

        public Card51OrderInfoBuilder()
        {
            // Every collection starts empty, never null, so the coupon methods and ToOrderInfo can
            // use them directly.
            dynamicDiscounts = new Dictionary<Guid, decimal>();
            coupons = new NotifyChangesList<ICard51CouponInfo>(this, false);
            appliedManualConditions = new NotifyChangesList<Guid>(this, false);
            splitComboItems = new NotifyChangesList<Guid>(this, false);
        }

        public Card51OrderInfoBuilder(ICard51OrderInfo card51OrderInfo)
        {
            if (card51OrderInfo == null)
            {
                throw new ArgumentNullException(nameof(card51OrderInfo));
            }

            // The fields are assigned directly, so construction never calls Invalidate.
            this.authorizationData = card51OrderInfo.AuthorizationData;
            this.hasFixedDiscounts = card51OrderInfo.HasFixedDiscounts;
            this.orderSplit = card51OrderInfo.OrderSplit;
            this.coupons = new NotifyChangesList<ICard51CouponInfo>(this, card51OrderInfo.Coupons, false);
            this.appliedManualConditions = new NotifyChangesList<Guid>(this, card51OrderInfo.AppliedManualConditions, false);
            this.splitComboItems = new NotifyChangesList<Guid>(this, card51OrderInfo.SplitComboItems, false);
            // The source's dictionary instance is kept rather than copied. Changes made to it
            // through either object are visible to both. A null source dictionary becomes an empty
            // one.
            this.dynamicDiscounts = card51OrderInfo.DynamicDiscounts == null
                ? new Dictionary<Guid, decimal>()
                : card51OrderInfo.DynamicDiscounts;
        }

        /// <summary>
        /// Updates builder data from the specified <see cref="ICard51OrderInfo"/>.
        /// </summary>
        /// <param name="card51OrderInfo">Order with data for updating</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <remarks>
        /// Collection with coupons will contains only coupons from specified in <paramref name="card51OrderInfo"/>.
        /// </remarks>
        public void Update(ICard51OrderInfo card51OrderInfo)
        {
            if (card51OrderInfo == null)
            {
                throw new ArgumentNullException(nameof(card51OrderInfo));
            }

            // Scalar values and the dictionary are written to the fields and skip the setters, so
            // these assignments do not call Invalidate themselves.
            this.authorizationData = card51OrderInfo.AuthorizationData;
            this.hasFixedDiscounts = card51OrderInfo.HasFixedDiscounts;
            this.orderSplit = card51OrderInfo.OrderSplit;
            this.Coupons.Set(card51OrderInfo.Coupons);
            this.AppliedManualConditions.Set(card51OrderInfo.AppliedManualConditions);
            this.SplitComboItems.Set(card51OrderInfo.SplitComboItems);
            this.dynamicDiscounts = card51OrderInfo.DynamicDiscounts == null
                ? new Dictionary<Guid, decimal>()
                : card51OrderInfo.DynamicDiscounts;
        }

        #endregion

        #region IEntityBuilder interface implementation

        /// <summary>
        /// Attached by the owning builder; Invalidate forwards to it.
        /// </summary>
        public IEntityBuilder Parent { get; set; }

        #endregion
    }
}
