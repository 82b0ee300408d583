/*
 * Cancels a closed order inside its cafe session and reverses its e-invoices. The public
 * StornoOrder finds the order's session among the active sessions, and falls back to a past
 * session with a cash register only when a license module check passes. It then holds a session
 * usage object, and optionally suspends removal observing, while it hands off to an overload and
 * disposes both resulting orders. StornoDetailedVatInvoicesIfNeedAndSave works only under an
 * Italian, Bulgarian or Spanish e-invoice license. For each invoice kind present, it creates a
 * storned copy, queues it for update, clears the info on the builder and saves the order.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        public void StornoOrder(IClosedOrderInfoModel order,
            bool showConfirmation,
            bool needNavigateToOrderEdit,
            ILockedObjectsToken token, 
            Func<IDisposable> disableRemovingOrderObserving = null,
            OrganizationDetailsInfo organizationDetails = null,
            OrderCancelInfo orderCancelInfo = null,
            IAuthData authData = null,
            bool isReturnPayment = false)
        {
            // SingleOrDefault throws if more than one active session has this id.
            var cafeSession = Services.CafeSessions.ActiveCafeSessions.SingleOrDefault(s => s.Id == order.CafeSessionId);
            if (cafeSession == null)
            {
                // Without this license module, a closed session ends the operation with an error
                // message.
                if (!Services.License.IsBulgarianModuleActive(21071101))
                {
                    MessageBox.ShowError(AdditionalOperationsLocalResources.CafeSessionIsClosed);
                    return;
                }

                // A null result ends the method here without any message of its own.
                cafeSession = TryGetPastCafeSessionWithCashRegister(order.Id);
                if (cafeSession == null)
                {
                    return;
                }
            }

            // TryUseCafeSession may return null, which using accepts, so the check comes inside
            // the block. Disposable.Empty keeps the second using valid when no delegate is passed.
            // Both resources are released in reverse order after the storno.
            using (var sessionUsageObject = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
            using (disableRemovingOrderObserving?.Invoke() ?? Disposable.Empty)
            {
                if (sessionUsageObject == null)
                {
                    MessageBox.ShowError(AdditionalOperationsLocalResources.CafeSessionIsClosed);
                    return;
                }

                // The out result is discarded, and the caller receives nothing back from this
                // path.
                var stornoOrderResult = StornoOrder(
                    order,
                    cafeSession,
                    showConfirmation,
                    needNavigateToOrderEdit,
                    false,
                    true,
                    false,
                    token,
                    out _,
                    false,
                    organizationDetails,
                    orderCancelInfo,
                    authData,
                    isReturnPayment);

                // Both orders produced by the storno are disposed here, so neither outlives this
                // call.
                stornoOrderResult.StornedOrder.Dispose();
                stornoOrderResult.NewOrder.Dispose();
            }
        }

        /// <summary>
        /// The detailed invoice is handled before the single one. Each is saved right after its
        /// info is cleared, so a throw in the later step leaves the earlier cancellation already
        /// persisted.
        /// </summary>
        private void StornoDetailedVatInvoicesIfNeedAndSave(IClosedOrderInfoModel order,
            IBaseOrderBuilder stornedBuilder,
            ICafeSession cafeSession,
            ILockedObjectsToken token)
        {
            if (!Services.License.IsItalianEInvoiceActive() 
                && !Services.License.IsBulgarianEInvoiceActive() 
                && !Services.License.IsSpanishEInvoiceActive())
            {
                return;
            }

            if (stornedBuilder.DetailedVatInvoiceInfo != null)
            {
                StornoDetailedVatInvoice(stornedBuilder, cafeSession);
                stornedBuilder.DetailedVatInvoiceInfo = null;
                order.SaveOrder(stornedBuilder, token);
            }

            if (stornedBuilder.VatInvoiceInfo != null)
            {
                StornoVatInvoice(order.BaseOrder, stornedBuilder, cafeSession);
                stornedBuilder.VatInvoiceInfo = null;
                order.SaveOrder(stornedBuilder, token);
            }
        }

        /// <summary>
        /// Null parameters mean there is nothing to reverse. An empty parameter set, any
        /// non-e-invoice entry, or a split mode other than ByGuests or SplitByDish throws
        /// InvalidOperationException before any invoice is created.
        /// </summary>
        private void StornoDetailedVatInvoice(IBaseOrderBuilder orderBuilder, ICafeSession session)
        {
            if (orderBuilder == null) throw new ArgumentNullException(nameof(orderBuilder));
            if (session == null) throw new ArgumentNullException(nameof(session));

            if (orderBuilder.DetailedVatInvoiceParameters == null)
            {
                return;
            }

            if (orderBuilder.DetailedVatInvoiceParameters.Count == 0)
            {
                throw new InvalidOperationException($"Order {orderBuilder.ToLogString()} must have at least one {nameof(orderBuilder.DetailedVatInvoiceParameters)}.");
            }

            if (orderBuilder.DetailedVatInvoiceParameters.Values.Any(x => !x.IsEInvoice))
            {
                throw new InvalidOperationException($"Some of {nameof(orderBuilder.DetailedVatInvoiceParameters)} for order {orderBuilder.ToLogString()} has invalid {nameof(VatInvoiceParameters.IsEInvoice)} property value ({false}).");
            }

            if (orderBuilder.PaymentSplitMode.NotIn(PaymentSplitMode.ByGuests, PaymentSplitMode.SplitByDish))
            {
                throw new InvalidOperationException($"Order {orderBuilder.ToLogString()} has invalid {nameof(orderBuilder.PaymentSplitMode)} value ({orderBuilder.PaymentSplitMode}).");
            }

            // Payments are read once as (GuestId, Sum) pairs from a base-order snapshot of the
            // builder, and shared by every guest's invoice.
            var payments = orderBuilder.ToBaseOrder().Payments.Select(x => (x.GuestId, x.Sum)).ToArray();
            foreach (var vatInvoiceInfo in orderBuilder.DetailedVatInvoiceInfo.Select(x => (x.Key, x.Value)))
            {
                var guestId = vatInvoiceInfo.Key;
                var info = vatInvoiceInfo.Value;
                // Every guest id in DetailedVatInvoiceInfo must also have an entry in
                // DetailedVatInvoiceParameters for this lookup.
                var invoiceParameters = orderBuilder.DetailedVatInvoiceParameters[guestId];
                var stornoInvoice = Services.Orders.CreateDetailedVatInvoice(info.VatInvoiceId,
                    orderBuilder,
                    session,
                    payments,
                    guestId,
                    invoiceParameters,
                    null,
                    out _,
                    out _);

                // The new invoice is marked storned and only queued for update here. It is not
                // saved directly.
                stornoInvoice.Storned = true;
                Log.Debug(
                    $"EInvoice number '{stornoInvoice.DocumentNumber}' for order {orderBuilder.ToLogString()} was storned.");
                Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(stornoInvoice);
            }
        }

        /// <summary>
        /// Single-invoice variant: a null guest id covers the whole order. Payments come from the
        /// entity rather than the builder.
        /// </summary>
        private void StornoVatInvoice(IBaseOrderEntity orderEntity, IBaseOrderBuilder orderBuilder, ICafeSession session)
        {
            if (orderBuilder == null) throw new ArgumentNullException(nameof(orderBuilder));
            if (orderEntity == null) throw new ArgumentNullException(nameof(orderEntity));
            if (session == null) throw new ArgumentNullException(nameof(session));

            if (orderBuilder.VatInvoiceParameters == null)
            {
                return;
            }

            // Parameters without matching invoice info mean nothing can be referenced for
            // reversal, so this throws.
            if (orderBuilder.VatInvoiceInfo == null)
            {
                throw new InvalidOperationException(
                    $"Order {orderBuilder.ToLogString()} must have VatInvoiceInfo.");
            }

            var payments = orderEntity.Payments.Select(x => (x.GuestId, x.Sum)).ToArray();
            var stornoInvoice = Services.Orders.CreateDetailedVatInvoice(orderBuilder.VatInvoiceInfo.VatInvoiceId,
                    orderBuilder,
                    session,
                    payments,
                    null,
                    orderBuilder.VatInvoiceParameters,
                    null,
                    out _,
                    out _);

            stornoInvoice.Storned = true;
            Log.Debug(
                $"EInvoice number '{stornoInvoice.DocumentNumber}' for order {orderBuilder.ToLogString()} was storned.");
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(stornoInvoice);
        }
    }
}
