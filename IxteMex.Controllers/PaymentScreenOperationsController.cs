/*
 * Runs the payment-screen actions on an order: the prepay and donation popups, and removing
 * payment items. Each popup action first flushes the model's delayed saver, so the popup sees the
 * order's current state. When the popup returns, the action calls the caller's modelUpdate
 * callback. Removal has a synchronous variant and an asynchronous variant, and both end in
 * RemovePaymentItemWithoutChecks. For an external payment, the user recorded on the
 * deleted-payment event is either the user who passed the permission prompt or the current session
 * user.
 */
using System;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Permissions;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Interfaces;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.CustomControls.MvcExtensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class PaymentScreenOperationsController : OperationsController, IPaymentScreenOperationsController
    {
        /// <summary>
        /// The builder is cast to IDeliveryOrderBuilder without a check, so this must only be
        /// called for delivery orders; any other builder throws InvalidCastException.
        /// </summary>
        public IDeliveryModel CreateDeliveryModel(IPaymentScreenModel model)
        {
            var deliveryOrderBuilder = (IDeliveryOrderBuilder)model.OrderBuilder;
            return ModelFactory.CreateDelivery(deliveryOrderBuilder.ToBaseOrder(), deliveryOrderBuilder.Delivery.GetCustomer());
        }

        /// <summary>
        /// A regular order gets the prepay popup, and modelUpdate receives null. A delivery order
        /// gets the preliminary payment popup on a temporary delivery model, and modelUpdate
        /// receives the order re-read by id.
        /// </summary>
        public void ShowPrepayPopup(IPaymentScreenModel model, ILockedObjectsToken token, Action<IBaseOrderEntity> modelUpdate, bool showGuestPrepays = false)
        {
            model.DelayedSaver.FlushUnsavedChanges();
            if (!model.IsDeliveryOrder)
            {
                ViewManager.ShowPrepayPopup(model.OrderBuilder, model.GetCashRegisterFor(model.Order.Id), token,
                        showGuestPrepays);
                    modelUpdate(null);
            }
            else
            {
                // The temporary delivery model is disposed as soon as the popup closes.
                using (var deliveryModel = CreateDeliveryModel(model))
                {
                    ViewManager.ShowPreliminaryPaymentPopup(
                        deliveryModel,
                        null,
                        token,
                        model.DeliveryAdditionalPaymentData,
                        null,
                        model.OrganizationDetailsInfo,
                        showGuestPrepays);
                    // Prices are invalidated before the order is re-read, so the callback gets the
                    // entity as it stands after the popup's changes.
                    model.InvalidateOrderPrices();
                    modelUpdate(Services.FrontEntities.Get<IBaseOrderEntity>(model.Order.Id));
                }
            }
        }

        /// <summary>
        /// Flushes pending changes, shows the donation popup for the order's cash register, and
        /// then calls modelUpdate.
        /// </summary>
        public void ShowDonationPopup(IPaymentScreenModel model, ILockedObjectsToken token, Action modelUpdate)
        {
            model.DelayedSaver.FlushUnsavedChanges();
            ViewManager.ShowDonationPopup(model.OrderBuilder, model.GetCashRegisterFor(model.Order.Id), token);
            modelUpdate();
        }

        /// <summary>
        /// authUser stays null for non-external items. For an externally processed item with
        /// needCheckPermission set, authUser is the user who passes the
        /// CAN_DELETE_EXTERNAL_PAYMENTS prompt. For other external items it is the current session
        /// user. Cancelling the prompt returns before anything changes.
        /// </summary>
        public void RemovePaymentItemSync(IPaymentScreenModel model, IPaymentItem paymentItem, ILockedObjectsToken token, bool needCheckPermission = true)
        {
            IUser authUser = null;
            if (paymentItem.IsExternal)
            {
                if (needCheckPermission && paymentItem.IsProcessedExternally)
                {
                    var authData = ViewManager.PermissionChecker.CheckPermission(Permission.CAN_DELETE_EXTERNAL_PAYMENTS, true);
                    if (authData == null)
                        return;

                    authUser = authData.User;
                }
                else
                    authUser = Services.CurrentUser.ActiveSession.User;
            }
            // Items that need processing are first cancelled against the cafe session of the
            // order's cash register. If a BrarovoException is raised, it is logged and shown, and
            // the item stays in the order.
            if (paymentItem.NeedProcessToRemove())
            {
                try
                {
                    var cashRegister = model.GetCashRegisterFor(model.Order.Id);
                    var cafeSession = Services.CafeSessions[cashRegister];

                    paymentItem.Cancel(model.OrderBuilder, token, cafeSession, Services.CurrentUser.ActiveSession.User);

                    RemovePaymentItemWithoutChecks(model, paymentItem);

                    if (paymentItem.IsExternal)
                        Services.FrontEvents.FireDeletedExternalPayment(model.OrderBuilder, paymentItem, authUser);
                }
                catch (BrarovoException e)
                {
                    Log.Error("Failed to delete external payment item.", e);
                    UiDispatcher.Execute(() => MessageBox.ShowError(e.Message));
                }
            }
            else
            {
                RemovePaymentItemWithoutChecks(model, paymentItem);
                if (paymentItem.IsExternal)
                    Services.FrontEvents.FireDeletedExternalPayment(model.OrderBuilder, paymentItem, authUser);
            }
            // The builder is queued for saving on every path that gets this far, including after a
            // failed cancel.
            model.DelayedSaver.AddChanges(model.OrderBuilder, token);
        }

        /// <summary>
        /// Unlike the synchronous variant, this one always asks for the permission on externally
        /// processed items. It fires the event with model.Order rather than the builder, and it
        /// never queues changes in the delayed saver.
        /// </summary>
        public void RemovePaymentItemAsync(IPaymentScreenModel model, IPaymentItem paymentItem, ILockedObjectsToken token)
        {
            IUser authUser = null;
            if (paymentItem.IsExternal)
            {
                if (paymentItem.IsProcessedExternally)
                {
                    var authData = ViewManager.PermissionChecker.CheckPermission(Permission.CAN_DELETE_EXTERNAL_PAYMENTS, true);
                    if (authData == null)
                        return;

                    authUser = authData.User;
                }
                else
                {
                    authUser = Services.CurrentUser.ActiveSession.User;
                }
            }

            if (paymentItem.NeedProcessToRemove())
            {
                try
                {
                    var cashRegister = model.GetCashRegisterFor(model.Order.Id);
                    var cafeSession = Services.CafeSessions[cashRegister];

                    paymentItem.Cancel(model.OrderBuilder, token, cafeSession, Services.CurrentUser.ActiveSession.User);

                    // Only the list removal and the event go through UiDispatcher. Cancel and the
                    // discount invalidation below run on the calling thread.
                    UiDispatcher.Execute(() =>
                    {
                        RemovePaymentItemWithoutChecks(model, paymentItem);
                        if (paymentItem.IsExternal)
                            Services.FrontEvents.FireDeletedExternalPayment(model.Order, paymentItem, authUser);
                    });
                    model.InvalidateAppliedDiscounts();
                }
                catch (BrarovoException e)
                {
                    UiDispatcher.Execute(() => MessageBox.ShowError(e.Message));
                }
            }
            else
            {
                RemovePaymentItemWithoutChecks(model, paymentItem);
                if (paymentItem.IsExternal)
                    Services.FrontEvents.FireDeletedExternalPayment(model.Order, paymentItem, authUser);
            }
        }

        /// <summary>
        /// Only items in New, Processed or ProcessedExternally status are touched; items in any
        /// other status are left as they are. A discount can be removed here, and its failure is
        /// only warned about, so the payment removal still goes ahead.
        /// </summary>
        public void RemovePaymentItemWithoutChecks(IPaymentScreenModel model, IPaymentItem item)
        {
            var order = model.OrderBuilder;

            var isActive = item.Status.In(PaymentItemStatus.New, PaymentItemStatus.Processed, PaymentItemStatus.ProcessedExternally);

            // The linked discount is removed only with the last payment of its type. For example,
            // with two payments of type T linked to discount D, removing the first leaves D;
            // removing the second, where the count is 1, removes D.
            if (isActive && item.Type?.Discount != null && order.GetPaymentItems().Count(i => i.Type == item.Type) == 1)
            {
                try
                {
                    // SingleOrDefault throws if two discount items share the type, and the catch
                    // below turns that into a warning.
                    var discountItem = order.Discounts.Items.SingleOrDefault(d => d.Type.Equals(item.Type?.Discount));

                    if (discountItem != null)
                    {
                        Services.Discounts.RemoveOrderDiscountItem(order, discountItem, null);
                    }
                    model.InvalidateAppliedDiscounts();
                }
                catch (Exception ex)
                {
                    Log.WarnFormat("Error on removing payment discount type: {0}", ex);
                    UiDispatcher.Execute(
                        () =>
                            ViewManager.MessageBox.ShowWarning(
                                string.Format(
                                    PaymentPageLocalResources.CannotRemoveDiscountFormat, item.Type.Discount.Name)));
                }
            }

            // An item that is not in the order's payments is skipped.
            if (order.Payments.Contains(item) && isActive)
            {
                Services.Payment.RemovePaymentItem(order, item);
            }
        }
    }
}
