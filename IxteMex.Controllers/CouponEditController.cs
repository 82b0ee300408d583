/*
 * Lets the user bind, unbind and delete discount-card coupons on an order from a popup, through
 * three routed events and scans from the barcode observable. Applying a coupon, whether typed and
 * confirmed or scanned, goes through OnApplyCoupon and BindBraratroCardCouponToOrder. Removing one
 * coupon rebuilds the builder's coupon list and rebinds the rest through TryBindOrderCoupons.
 * Deleting all coupons unbinds them after a confirmation. Each path saves the order with the
 * popup's LockedObjectsToken only when its service step returns success, so an order that failed
 * to bind is never saved from here.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Settings;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Common.Ui;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Logging;
using IxteMex.Localization.Resources;
using IxteMex.Common.MvcFramework;

namespace IxteMex.Controllers {
    internal sealed class CouponEditController : PopupControllerWithLocks {
        private readonly ICouponEditModel model;

        public CouponEditController(ICouponEditModel model, IInputObservable inputEvents, IPopup control, ILockedObjectsToken lockedObjects) : base(control, lockedObjects) {
            if (model == null)
                throw new ArgumentNullException("model");

            this.model = model;

            // The handlers are attached to the shared Events hub, while only the barcode
            // subscription is handed to AddDisposable.
            Events.CouponEditOk += Events_CouponEditOk;
            Events.RemoveCoupon += Events_RemoveCoupon;
            Events.CouponEditDelete += EventsOnCouponEditDelete;
            AddDisposable(inputEvents.CustomBarcodeScanned.Subscribe(OnCustomBarcodeScanned));
        }

        private void EventsOnCouponEditDelete(object sender, RoutedEventArgs e)
        {
            // The delete path works on the same order builder that the apply and remove paths
            // change.
            OnDeleteCoupon(model.Order.Builder);
        }

        /// <summary>
        /// The order is saved and the popup closed only after the user confirmed and the unbind
        /// call returned without a BrarovoException.
        /// </summary>
        private void OnDeleteCoupon(IBaseOrderBuilder orderBuilder) {
            if (!DeleteBraratroCardCouponsFromOrder(orderBuilder))
                return;

            model.Order.Save(LockedObjectsToken);
            ClosePopup();
        }

        private bool DeleteBraratroCardCouponsFromOrder(IBaseOrderBuilder orderBuilder) {
            try {
                // Cancelling the confirmation skips the unbind and returns false, so the caller
                // neither saves nor closes.
                if (MessageBox.ShowOkCancel(DiscountCardLocalResources.CouponsUnbindConfirmation, DiscountCardLocalResources.CouponsUnbindConfirmationTitle)) {
                    // A BrarovoException raised while the unbind runs under the progress bar is
                    // caught below and shown as the generic applying error.
                    ViewManager.ExecuteWithProgressBar(Services.BraratroCard51DiscountsCaching.UnbindAllCouponsFromOrderAsync(orderBuilder), BrarovoCard5LocalResources.RemoveCouponInProgress);
                    return true;
                }
            } catch (BrarovoException) {
                MessageBox.ShowInfo(string.Format(BrarovoCard5LocalResources.CouponApplyingError));
            }
            return false;
        }

        private void OnCustomBarcodeScanned(EventArgsWithResult<(string, bool), bool> e) {
            // Result is set to true before the coupon is applied, so the scan counts as handled
            // even when binding later fails. Only the string part of the scanned value is used.
            e.Result = true;
            OnApplyCoupon(e.Value.Item1);
        }

        void Events_CouponEditOk(object sender, RoutedEventArgs routedEventArgs) {
            // A confirmed code goes down the same apply path as a scanned one.
            OnApplyCoupon(model.Code);
        }

        void Events_RemoveCoupon(object sender, ModelEventArgs<ICard51CouponInfoModel> e) {
            if (model.Order == null)
                throw new ArgumentNullException("Order");

            // A coupon number that is not on the order, or an order with no coupons, just closes
            // the popup and changes nothing.
            if (!model.OrderCoupons.Any() || model.OrderCoupons.All(c => c.Number != e.Model.Number)) {
                ClosePopup();
                return;
            }

            if (!Services.BraratroCard51.IsAvailable) {
                MessageBox.ShowInfo(string.Format(BrarovoCard5LocalResources.CouponApplyingError));
                return;
            }

            if (!MessageBox.ShowOkCancel(string.Format(DiscountCardLocalResources.CouponUnbindConfirmation, e.Model.Number), DiscountCardLocalResources.CouponUnbindConfirmationTitle))
                return;

            // For example, with coupons A, B and C and B removed, the builder is cleared and given
            // A and C, and then all the remaining coupons are rebound.
            var coupons = model.Order.Builder.BraratroCard51Info.Coupons.Select(i => i.Number).Where(number => number != e.Model.Number).ToArray();
            model.Order.Builder.BraratroCard51Info.ClearCoupons();
            model.Order.Builder.BraratroCard51Info.SetCouponsNumbers(coupons);

            // No coupon number is passed here, so a BrarovoException during rebinding removes
            // nothing further from the builder.
            if (!TryBindOrderCoupons(model.Order.Builder))
                return;

            model.Order.Save(LockedObjectsToken);
            // Unlike the apply path, removal keeps the popup open and refreshes the model's coupon
            // list after the save.
            model.UpdateCoupons();
        }

        private void OnApplyCoupon(string valueBarcodeString) {
            if (model.Order == null)
                throw new ArgumentNullException("Order");

            if (!BindBraratroCardCouponToOrder(model.Order.Builder, valueBarcodeString))
                return;

            model.Order.Save(LockedObjectsToken);
            ClosePopup();
        }

        private bool BindBraratroCardCouponToOrder(IBaseOrderBuilder orderBuilder, string coupon) {
            if (coupon == null)
                throw new ArgumentNullException("coupon");

            // A coupon that is already on the order and applied counts as success without calling
            // the service, so the caller still saves and closes.
            if (orderBuilder.BraratroCard51Info.Coupons.Any(c => c.Number == coupon && c.Applied))
                return true;

            if (!Services.BraratroCard51.IsAvailable) {
                MessageBox.ShowInfo(string.Format(BrarovoCard5LocalResources.CouponApplyingError));
                return false;
            }

            // The number is added only when no coupon with that number is on the builder, so
            // rescanning a coupon that is present but not applied retries its binding without
            // adding it twice.
            if (orderBuilder.BraratroCard51Info.Coupons.All(c => c.Number != coupon))
                orderBuilder.BraratroCard51Info.SetCouponsNumbers(new[] { coupon });

            // The coupon is passed on so that a BrarovoException removes it from the builder
            // again.
            return TryBindOrderCoupons(orderBuilder, coupon);
        }

        /// <summary>
        /// Shows one message per coupon the service rejected; those rejections still return true.
        /// Only a BrarovoException returns false, and then the coupon passed in, if any, is taken
        /// off the builder.
        /// </summary>
        private bool TryBindOrderCoupons(IBaseOrderBuilder orderBuilder, string coupon = null) {
            try {
                // The bind results come back from the progress-bar call and are walked one by one,
                // so a single call can show several messages.
                foreach (var bindCouponInfo in ViewManager.ExecuteWithProgressBar(async () => await Services.BraratroCard51DiscountsCaching.BindCouponsToOrderAsync(orderBuilder), BrarovoCard5LocalResources.UpdateOrderInProgress, null, false)) {
                    // Valid results, and invalid ones with no fault value, are skipped without a
                    // message.
                    if (bindCouponInfo.IsValid || !bindCouponInfo.FaultResult.HasValue)
                        continue;

                    switch (bindCouponInfo.FaultResult) {
                        // These three faults share one message, which names the coupon number.
                        case CouponValidationFaultResult.Deleted:
                        case CouponValidationFaultResult.BoundToAnotherOrder:
                        case CouponValidationFaultResult.AlreadyActivated:
                            MessageBox.ShowInfo(string.Format(BrarovoCard5LocalResources.CouponInvalidOrUnappliedFormat, bindCouponInfo.CouponNumber));
                            continue;
                        case CouponValidationFaultResult.InvalidFormat:
                            MessageBox.ShowInfo(string.Format(BrarovoCard5LocalResources.CouponInvalidFormat, bindCouponInfo.CouponNumber));
                            continue;
                        case CouponValidationFaultResult.OtherInvalidReason:
                            MessageBox.ShowInfo(string.Format(BrarovoCard5LocalResources.CouponUnappliedFormat, bindCouponInfo.CouponNumber));
                            continue;
                        default:
                            // A fault value not listed here ends the loop with an exception that
                            // is not a BrarovoException, so it propagates to the caller.
                            throw new NotImplementedException("Unknown value of CouponValidationFaultResult");
                    }
                }
            } catch (BrarovoException) {
                MessageBox.ShowInfo(string.Format(BrarovoCard5LocalResources.CouponApplyingError));
                // Every coupon whose number matches is removed, so duplicates would go too.
                if (coupon != null)
                    orderBuilder.BraratroCard51Info.Coupons.RemoveAll(c => c.Number == coupon);

                return false;
            }

            return true;
        }
    }
}
