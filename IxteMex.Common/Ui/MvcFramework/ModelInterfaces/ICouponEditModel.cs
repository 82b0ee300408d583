/*
 * Disposable contract for a coupon editing model tied to an order model and a loyalty model. It
 * holds a settable coupon code, the coupons bound to the order in an observable collection, and
 * settable flags for deleting coupons and showing the coupon table, with UpdateCoupons as its only
 * method.
 */
using System;

using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;

using IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

using JetBrains.Annotations;

#nullable enable

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Модель для модельки купонов
    /// </summary>
    [UsedImplicitly]
    public interface ICouponEditModel : IDisposable
    {
        [UsedImplicitly]
        IOrderModel Order { get; }

        [UsedImplicitly]
        ILoyaltyModel Loyalty { get; }

        void UpdateCoupons();

        /// <summary>
        /// Код
        /// </summary>
        [UsedImplicitly]
        string? Code { get; set; }

        [UsedImplicitly]
        bool CanDeleteCoupons { get; set; }

        /// <summary>
        /// Купоны, привязанные к заказу.
        /// </summary>
        [UsedImplicitly]
        ObservableCollectionEx<ICard51CouponInfoModel> OrderCoupons { get; }

        [UsedImplicitly]
        bool ShowCouponTable { get; set; }
    }
}
