/*
 * Holds the editable state of a Card51 order record: authorization data, a coupon, a
 * fixed-discounts flag, per-Guid decimal discounts and a list of applied manual condition ids.
 * Each setter ignores an unchanged value and otherwise calls Invalidate, which passes the change
 * on to the Parent builder when one is attached. The builder can start empty or from an existing
 * ICard51OrderInfo, and Update can overwrite it from one later. ToOrderInfo creates a new
 * Card51OrderInfo from the current fields on every call and keeps no cached result.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Data.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    internal sealed class Card51OrderInfoBuilder : ICard51OrderInfoBuilder
    {
        private Services.Data.BraratroCard51.AuthorizationData authorizationData;

        public Services.Data.BraratroCard51.AuthorizationData AuthorizationData
        {
            get { return authorizationData; }
            set
            {
                if (authorizationData == value)
                {
                    return;
                }
                authorizationData = value;

                Invalidate();
            }
        }

        private ICard51CouponInfo coupon;

        public ICard51CouponInfo Coupon
        {
            get { return coupon; }
            set
            {
                if (coupon == value)
                {
                    return;
                }
                coupon = value;

                Invalidate();
            }
        }

        private bool hasFixedDiscounts;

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

        private Dictionary<Guid, decimal> dynamicDiscounts;

        public Dictionary<Guid, decimal> DynamicDiscounts
        {
            get { return dynamicDiscounts; }
            set
            {
                // Comparison is by reference, so only assigning a different dictionary instance
                // invalidates; editing entries of the current dictionary goes through no setter.
                if (dynamicDiscounts == value)
                {
                    return;
                }
                dynamicDiscounts = value;

                Invalidate();
            }
        }

        /// <summary>
        /// Both AppliedManualConditions (as IList) and the explicit ICard51OrderInfo property (as
        /// IReadOnlyList) return this one list instance, which is created once with this builder as
        /// its owner.
        /// </summary>
        private readonly NotifyChangesList<Guid> appliedManualConditions;

        public IList<Guid> AppliedManualConditions
        {
            get { return appliedManualConditions; }
        }

        public Card51OrderInfoBuilder()
        {
            dynamicDiscounts = new Dictionary<Guid, decimal>();
            appliedManualConditions = new NotifyChangesList<Guid>(this, false);
        }

        public Card51OrderInfoBuilder(ICard51OrderInfo card51OrderInfo)
        {
            if (card51OrderInfo == null)
            {
                throw new ArgumentNullException("card51OrderInfo");
            }

            authorizationData = card51OrderInfo.AuthorizationData;
            coupon = card51OrderInfo.Coupon;
            hasFixedDiscounts = card51OrderInfo.HasFixedDiscounts;
            appliedManualConditions = new NotifyChangesList<Guid>(this, card51OrderInfo.AppliedManualConditions, false);
            // A missing discount map becomes an empty dictionary, so right after this constructor
            // or Update the field is not null; the DynamicDiscounts setter can still store null.
            dynamicDiscounts = card51OrderInfo.DynamicDiscounts ?? new Dictionary<Guid, decimal>();
        }

        /// <summary>
        /// Writes the fields directly instead of through the setters, so Invalidate is not called
        /// here; the manual conditions go to Set on the existing list instance rather than into a
        /// new list.
        /// </summary>
        public void Update(ICard51OrderInfo card51OrderInfo)
        {
            if (card51OrderInfo == null)
            {
                throw new ArgumentNullException("card51OrderInfo");
            }

            authorizationData = card51OrderInfo.AuthorizationData;
            coupon = card51OrderInfo.Coupon;
            hasFixedDiscounts = card51OrderInfo.HasFixedDiscounts;
            appliedManualConditions.Set(card51OrderInfo.AppliedManualConditions);
            dynamicDiscounts = card51OrderInfo.DynamicDiscounts ?? new Dictionary<Guid, decimal>();
        }

        #region Implementation of IDescendantEntityBuilder

        public IEntityBuilder Parent { set; get; }

        #endregion

        #region Implementation of ICard51OrderInfo

        IReadOnlyList<Guid> ICard51OrderInfo.AppliedManualConditions
        {
            get { return appliedManualConditions; }
        }

        #endregion

        #region Implementation of IEntityBuilder

        /// <summary>
        /// There is no local cache to clear, so this only forwards to Parent and does nothing while
        /// no parent is attached.
        /// </summary>
        public void Invalidate()
        {
            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }

        #endregion

        #region Implementation of IItemBuilder<out ICard51OrderInfo>

        public ICard51OrderInfo ToOrderInfo()
        {
            return new Card51OrderInfo(AuthorizationData, coupon, appliedManualConditions, hasFixedDiscounts, dynamicDiscounts);
        }

        #endregion
        #region Implementation of ICard51OrderInfoBuilder

        public void SetCouponNumber(string number)
        {
            // Keeps the current series and applied flag and replaces only the number; with no
            // coupon yet, series is null and applied is false. The new object is never the same
            // reference as the old one, so the Coupon setter always invalidates.
            Coupon = new Card51CouponInfo(coupon?.Series, number, coupon?.Applied ?? false);
        }

        #endregion
    }
}
