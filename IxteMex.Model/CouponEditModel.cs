/*
 * Holds the editable coupon state for an order: an entered code string, whether coupons may be
 * deleted, whether the coupon table is shown, and an observable list of coupon items. The
 * constructor rejects null dependencies, sets the flags from the order builder's
 * BraratroCard51Info, creates the list and then fills it through UpdateCoupons. UpdateCoupons can
 * be called again later to rebuild the list and the table flag from the current card info. State
 * lives in dependency properties, so bound views see each change.
 */
#region usings

using System;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.Common.Ui;
using IxteMex.Common.Core;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Model.DiscountItem;

#endregion

namespace IxteMex.Model
{
    internal sealed class CouponEditModel : DisposableModelBase<CouponEditModel>, ICouponEditModel
    {
        /// <summary>
        /// The order is the source the coupon list is read from, through
        /// Builder.BraratroCard51Info.
        /// </summary>
        private readonly IOrderModel order;
        private readonly ILoyaltyModel loyalty;

        /// <summary>
        /// Code defaults to an empty string, which keeps it in line with the NotNull contract on
        /// the property.
        /// </summary>
        public static readonly DependencyProperty CodeProperty = Register(o => o.Code, string.Empty);
        public static readonly DependencyProperty CanDeleteCouponsProperty = Register(o => o.CanDeleteCoupons, false);
        public static readonly DependencyProperty ShowCouponTableProperty = Register(o => o.ShowCouponTable, false);

        /// <summary>
        /// The key stays private so only this class can replace the collection; outside code gets
        /// the read-only OrderCouponsProperty.
        /// </summary>
        private static readonly DependencyPropertyKey OrderCouponsPropertyKey = RegisterReadOnly(o => o.OrderCoupons);
        public static readonly DependencyProperty OrderCouponsProperty = OrderCouponsPropertyKey.DependencyProperty;

        public CouponEditModel(IOrderModel order, ILoyaltyModel loyalty)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (loyalty == null)
            {
                throw new ArgumentNullException(nameof(loyalty));
            }

            this.order = order;
            this.loyalty = loyalty;

            Code = string.Empty;

            // Computed once here and not refreshed by UpdateCoupons: true only when at least one
            // coupon exists and the order is not split, so two coupons with OrderSplit true give
            // false.
            CanDeleteCoupons = order.Builder.BraratroCard51Info.Coupons.Any() && !order.Builder.BraratroCard51Info.OrderSplit;
            // The collection must exist before UpdateCoupons runs, because that method calls Set
            // on it.
            OrderCoupons = new ObservableCollectionEx<ICard51CouponInfoModel>();
            UpdateCoupons();
        }

        public void UpdateCoupons()
        {
            // Builds a new item for each coupon from its Series and Number and hands the resulting
            // array to the collection's Set.
            OrderCoupons.Set(order.Builder.BraratroCard51Info.Coupons
                .Select(i => new Card51CouponInfoModel(i.Series, i.Number))
                .ToArray());
            // The table is shown only for more than one coupon: 0 or 1 coupons give false, 2 give
            // true.
            ShowCouponTable = OrderCoupons.Count > 1;
        }

        public IOrderModel Order => order;

        public ILoyaltyModel Loyalty => loyalty;

        [NotNull]
        public string Code
        {
            get => (string) GetValue(CodeProperty);
            set => SetValue(CodeProperty, value);
        }

        public bool CanDeleteCoupons
        {
            get => (bool) GetValue(CanDeleteCouponsProperty);
            set => SetValue(CanDeleteCouponsProperty, value);
        }

        public bool ShowCouponTable
        {
            get => (bool) GetValue(ShowCouponTableProperty);
            set => SetValue(ShowCouponTableProperty, value);
        }

        public ObservableCollectionEx<ICard51CouponInfoModel> OrderCoupons
        {
            get => (ObservableCollectionEx<ICard51CouponInfoModel>) GetValue(OrderCouponsProperty);
            // Writes go through the private key, because the property is registered read-only.
            private set => SetValue(OrderCouponsPropertyKey, value);
        }
    }
}
