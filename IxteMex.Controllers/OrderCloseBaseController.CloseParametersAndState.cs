/*
 * Holds the shared state and helper steps for closing an order from the payment screen. The
 * constructor captures the screen model, related lockables, a lock token, an externally owned
 * disposable collection and a model-update callback, and resolves the cafe session for the order's
 * cash register once. GetOrderCloseParameters turns the model's payments, change, payment
 * discounts, taxes and organization details into the object the order service uses to close the
 * order. The two plugin hooks save the order, let the handlers run, reload the order, and then
 * either throw on errors or report them as false. SetStartState and SetProcessState add
 * progress-bar, server-stop, session and logout guards to the shared collection, which ClearState
 * releases and DisposeState disposes.
 */
namespace IxteMex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Reactive.Disposables;
    using System.Reactive.Subjects;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.LongRunningOperations;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using IxteMex.Common;
    using IxteMex.Common.Ui;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
    using IxteMex.Controllers.Core;
    using Brarovo.Framework.Common;
    using IxteMex.Localization.Resources;
    using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
    using MainControllerInstance = IxteMex.Common.MainControllerInstance;

    internal sealed partial class PaymentScreenController
    {
        internal abstract partial class OrderCloseBaseController : OperationsController
        {
            /// <summary>
            /// Not assigned by the constructor; OnBeforeDoChequeIfRequired reads its LockedObjects,
            /// so it must be set before that call.
            /// </summary>
            protected ILockHolder LockedEntities;
            /// <summary>
            /// Not assigned by the constructor; passed as is to BuildOrderCloseParameters, so it
            /// may still be null there.
            /// </summary>
            protected IAuthData CanPayAuth;
            protected ICashDrawer ExternalCashDrawer;
            /// <summary>
            /// Supplied by the caller and shared with it; every guard taken in SetStartState and
            /// SetProcessState is added here, so releasing this collection releases them all.
            /// </summary>
            private readonly CompositeDisposable resources;

            protected readonly IPaymentScreenModel Model;
            protected readonly IReadOnlyCollection<ILockable> RelatedEntities;
            protected readonly ILockedObjectsToken PaymentControllerToken;
            protected readonly ICafeSession CafeSession;
            /// <summary>
            /// Receives the order reloaded after the payment plugin hook. The constructor does not
            /// null-check it.
            /// </summary>
            protected readonly Action<IBaseOrderEntity> ModelUpdate;
            protected readonly IUser currentUser;

            /// <summary>
            /// Passes when there are no payment items or the register's IsOfdVersionHigher10 flag
            /// is false. Otherwise both the prepay and the payment combination checks must pass on
            /// the raw payment items.
            /// </summary>
            private static bool CheckPaymentTypeCombination(IPaymentScreenModel model)
            {
                if (model.PaymentItems.Count == 0 ||
                    !model.GetCashRegisterFor(model.OrderBuilder.Id).IsOfdVersionHigher10)
                {
                    return true;
                }

                var payments = model.PaymentItems.Select((IPaymentItemModel pi) => pi.Item).ToArray();
                return payments.IsFiscallyCombinablePrepay() && payments.IsFiscallyCombinablePayments();
            }

            /// <summary>
            /// Only applies to orders whose VAT invoice parameters mark an e-invoice; then every
            /// payment type must print a cheque. An empty payment list or a missing invoice always
            /// passes.
            /// </summary>
            private static bool CheckPaymentsAndEInvoiceCompatibility(IPaymentScreenModel model)
            {
                if (model.PaymentItems.Count == 0
                    || model.Order.VatInvoiceParameters == null
                    || !model.Order.VatInvoiceParameters.IsEInvoice)
                {
                    return true;
                }

                return model.PaymentItems.All(pi => pi.Item.Type.PrintCheque);
            }

            protected OrderCloseBaseController(
                IPaymentScreenModel paymentScreenModel,
                IReadOnlyCollection<ILockable> relatedEntities,
                ILockedObjectsToken paymentControllerToken,
                CompositeDisposable externalResources,
                Action<IBaseOrderEntity> modelUpdate)
            {
                if (paymentScreenModel == null)
                {
                    throw new ArgumentNullException("paymentScreenModel");
                }

                if (relatedEntities == null)
                {
                    throw new ArgumentNullException("relatedEntities");
                }

                if (paymentControllerToken == null)
                {
                    throw new ArgumentNullException("paymentControllerToken");
                }

                if (externalResources == null)
                {
                    throw new ArgumentNullException("externalResources");
                }

                if (resources != null)
                {
                    throw new InvalidOperationException("OrderPayController can`t be reused");
                }

                // Construction is bound to the UI dispatcher thread.
                UiDispatcher.VerifyAccess();

                currentUser = CurrentUser;

                Model = paymentScreenModel;
                RelatedEntities = relatedEntities;
                PaymentControllerToken = paymentControllerToken;
                resources = externalResources;
                // The session is looked up by the register of Model.Order once. Later steps use
                // this value even if the model's register mapping changes.
                CafeSession = Services.CafeSessions[Model.GetCashRegisterFor(Model.Order.Id)];

                ModelUpdate = modelUpdate;
            }

            protected IOrderCloseParameters GetOrderCloseParameters()
            {
                // Looks for the one non-cash item whose type cannot give change but whose item can
                // display it, and only when there is change. SingleOrDefault throws if more than
                // one item matches.
                var nonCashPaymentItemWithChange = Model.ChangeSum > decimal.Zero
                                                       ? Model.PaymentItems.SingleOrDefault(
                                                           p =>
                                                           p.Kind.NotIn(PaymentKind.Change, PaymentKind.Cash, PaymentKind.InnerCash) &&
                                                           !p.Type.CanGiveChange && p.Item.CanDisplayChange())
                                                       : null;
                if (nonCashPaymentItemWithChange != null && Model.ChangeSum > decimal.Zero)
                {
                    // Records that payment net of change. For example, a 1000 card payment on a
                    // 900 order with ChangeSum 100 becomes 900. The builder is changed in place on
                    // every call.
                    Model.OrderBuilder.Payments.Single(p => p.Id == nonCashPaymentItemWithChange.Item.Id).Sum -= Model.ChangeSum;
                }

                // Prepay items are left out, so only payments made now take part in payment
                // discounts.
                var payments =
                    Model.PaymentItems.Select(delegate(IPaymentItemModel paymentItem)
                                              {
                                                  return paymentItem.Item;
                                              }).Where(delegate(IPaymentItem paymentItem)
                                                       {
                                                           return !paymentItem.Prepay;
                                                       }).ToList();

                var paymentDiscounts = Model.Order.GetPaymentDiscountsForOrder(
                    payments,
                    p => p.IsDiscount(),
                    Model.AppliedDiscounts,
                    Model.OrderPrices,
                    false);

                // Taxes are recalculated only when payment discounts exist, over those discounts
                // plus the already applied ones. Otherwise the model's precomputed taxes are
                // reused.
                var orderTaxes = paymentDiscounts.Any()
                                     // ReSharper disable once PossibleMultipleEnumeration
                                     ? Services.PriceList.CalculateOrGetFixedTaxInfos(
                                         Model.Order,
                                         Model.OrderPrices,
                                         paymentDiscounts.Concat(Model.AppliedDiscounts).ToList())
                                     : Model.OrderTaxes;

                // Whole-order payment uses the model's details. In split mode, the details come
                // from the current split only when it has exactly one item and the split-bill
                // license is active. Otherwise null is passed, e.g. for a split of two guests.
                var organizationDetailsInfo = Model.Order.PaymentSplitMode == PaymentSplitMode.WholeOrder
                                                  ? Model.OrganizationDetailsInfo
                                                  : Model.CurrentSplitInfo?.Items.Count == 1 && Services.License.IsSplitBillBetweenGuestsActive()
                                                      ? Model.CurrentSplitInfo.Items.First().OrganizationDetailsInfo
                                                      : null;

                var cashier = Services.LocalDevices.TryGetChequeCashier(CafeSession, CafeSession?.CashRegister, CurrentUser);

                // Change goes either as plain change or, when a non-cash item was matched, as zero
                // plus a (type, sum) pair. With ChangeSum 100 and a matched card item, this passes
                // 0 and (card type, 100). The close time is local DateTime.Now.
                return Services.Orders.BuildOrderCloseParameters(
                    cashier, Model.Order, CanPayAuth, CafeSession, ExternalCashDrawer,
                    nonCashPaymentItemWithChange == null ? Model.ChangeSum : decimal.Zero,
                    nonCashPaymentItemWithChange != null && Model.ChangeSum != decimal.Zero
                        ? new Pair<IPaymentType, decimal>(nonCashPaymentItemWithChange.Type, Model.ChangeSum)
                        : null,
                    Model.Order.NeedHideOnCashRegister,
                    organizationDetailsInfo,
                    Model.PaCompanyDetails,
                    Model.Order.ChequeAdditionalInfo,
                    Model.OrderPrices,
                    // ReSharper disable once AssignNullToNotNullAttribute
                    orderTaxes,
                    // ReSharper disable once PossibleMultipleEnumeration
                    paymentDiscounts,
                    Model.GetTaxationSystemFor(Model.Order.Id),
                    DateTime.Now,
                    Model.IsNeedPrintEInvoiceCheque,
                    Model.NondiscountRoundingSum);
            }

            /// <summary>
            /// Does nothing when no plugin handles the before-cheque notification or the order was
            /// already fiscalized before payment. The operation name defaults to the caller's
            /// member name and is used only in log text.
            /// </summary>
            protected void OnBeforeDoChequeIfRequired(Action<string> changeProgressBarMessage,
                                                      [CallerMemberName] string operation = "",
                                                      ILongRunningOperation orderClosingOperation = null)
            {
                if (!Services.ApiExtensions.Notifications.HasBeforeDoChequeHandlers)
                {
                    return;
                }

                if (Model.OrderBuilder.IsFiscalizedBeforePayment())
                {
                    return;
                }

                // Сохранить изменения заказа, в т.ч. внесённые плагином в процессе исполнения OnBeforeDoCheque
                // Сохранять build'ером нельзя, так как он ссылается на копии объектов, а сериализатор работает с текущим состоянием объектов.
                var order = Model.OrderBuilder.ToBaseOrder();
                // The save uses LockedEntities, so those locks must already be held.
                order.Save(LockedEntities.LockedObjects);

                Log.Debug($"{operation} call OnBeforeDoCheque for order {Model.OrderBuilder.ToLogString()}.");
                var getErrors = Services.ApiExtensions.Notifications.OnBeforeDoCheque(
                    Model.OrderBuilder.Id,
                    Model.OrderBuilder.GetPaymentItems().ToList(),
                    LockedEntities.LockedObjects,
                    changeProgressBarMessage);
                // The order is reloaded because the handler may have changed it. The builder is
                // refreshed only when the reloaded instance differs from the one just saved.
                var updatedOrder = Services.FrontEntities.Get<IBaseOrderEntity>(Model.OrderBuilder.Id);
                if (updatedOrder != order)
                {
                    Model.OrderBuilder.Update(updatedOrder);
                }

                // Any handler error blocks the operation: the messages are joined line by line,
                // the close operation is rolled back under the same locks, and
                // BeforeDoChequeOperationException carries the joined text to the caller.
                if (getErrors.Count > 0)
                {
                    var errors = getErrors.Join(Environment.NewLine);
                    Log.Warn($"Block {operation} operation for order {Model.OrderBuilder.ToLogString()} : “{errors}”.");
                    Services.Orders.RollbackCloseOrderOperation(Model.OrderBuilder, LockedEntities.LockedObjects, orderClosingOperation);
                    throw new BeforeDoChequeOperationException(errors);
                }
            }

            /// <summary>
            /// Returns true when no plugin handles the notification. Otherwise it saves the order
            /// under the given token, runs the handlers behind a progress bar, pushes the reloaded
            /// order through ModelUpdate whatever the outcome, and returns false if the handlers
            /// reported errors.
            /// </summary>
            protected bool ProceedBeforeOrderPayment(ILockedObjectsToken token)
            {
                if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers)
                {
                    return true;
                }

                // Сохранить изменения заказа, в т.ч. внесённые плагином в процессе исполнения OnBeforeProceedOrderPaymentHasErrors
                // Сохранять build'ером нельзя, так как он ссылается на копии объектов, а сериализатор работает с текущим состоянием объектов.
                Model.OrderBuilder.ToBaseOrder().Save(token);

                Log.Debug($"{nameof(ProceedBeforeOrderPayment)} call OnBeforeProceedOrderPaymentHasErrors for order {Model.OrderBuilder.ToLogString()}.");

                // Set inside the progress-bar action and read after it returns.
                bool hasErrors = false;
                ViewManager.ExecuteWithProgressBar(
                    changeMessage =>
                        {
                            hasErrors =
                                Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(
                                    Model.OrderBuilder.Id,
                                    token,
                                    changeMessage);
                        },
                    AdditionalOperationsLocalResources.PerformPluginAction,
                    false);
                // The reload and the ModelUpdate call also happen when hasErrors is true, so the
                // screen shows plugin changes even for a blocked payment.
                var order = Services.FrontEntities.Get<IBaseOrderEntity>(Model.OrderBuilder.Id);
                ModelUpdate(order);

                return !hasErrors;
            }

            /// <summary>
            /// Order matters: the progress bar and server-stop guard are added before the session
            /// lock is tried. If the lock fails, the exception leaves them in the collection, where
            /// ClearState or DisposeState releases them.
            /// </summary>
            protected void SetStartState(BehaviorSubject<String> messages)
            {
                if (messages == null)
                {
                    throw new ArgumentNullException(nameof(messages));
                }

                resources.Add(ViewManager.ShowProgressBar(messages));
                resources.Add(MainControllerInstance.Instance.DisableServerStopping());

                // A null holder means the register is taken for session management.
                var lockHolder = Services.CafeSessions.TryUseCafeSession(CafeSession.CashRegister);
                if (lockHolder == null)
                {
                    throw new InvalidOperationException($"Cash register {CafeSession.CashRegister} can't be used for payment because it's locked for session management.");
                }
                resources.Add(lockHolder);
            }

            /// <summary>
            /// Meant to follow SetStartState. It adds the logout block and the order-processing
            /// mark for this order to the same collection.
            /// </summary>
            protected void SetProcessState()
            {
                resources.Add(MainControllerInstance.Instance.DisableLogout());

                resources.Add(Services.CafeSessions.StartOrderProcessing(Model.OrderBuilder.Id));
            }

            protected void ClearState()
            {
                // Disposes and removes every guard, but the collection stays usable, so the start
                // and process states can be set again.
                resources.Clear();
            }

            protected void DisposeState()
            {
                // After this, the collection is disposed, and anything added later is disposed at
                // once.
                resources.Dispose();
            }

            /// <summary>
            /// Acts only when the last full-payment operation belongs to another order; a null
            /// operation, one without an order id, or the same order does nothing. Opened orders
            /// are checked first, then delivery orders, and the fiscalization-error flag is
            /// refreshed asynchronously on the UI dispatcher.
            /// </summary>
            protected static void UpdateLastOrderWithFiscalizationErrorIfRequired(
                ILongRunningOperation lastFullPaymentOperationInProgress,
                Guid orderId)
            {
                if (lastFullPaymentOperationInProgress != null
                    && lastFullPaymentOperationInProgress.OrderId.HasValue
                    && lastFullPaymentOperationInProgress.OrderId.Value != orderId)
                {
                    var lastOrderWithFiscalizationError = ModelFactory.AllOrders.OpenedOrders
                        .SingleOrDefault(o => o.Id == lastFullPaymentOperationInProgress.OrderId.Value);

                    if (lastOrderWithFiscalizationError != null)
                    {
                        UiDispatcher.ExecuteAsync(lastOrderWithFiscalizationError.UpdateHasFiscalizationError);
                        // A match among opened orders ends the search, so the delivery lookup runs
                        // only when none is found.
                        return;
                    }

                    var lastDeliveryOrderWithFiscalizationError = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(lastFullPaymentOperationInProgress.OrderId.Value);

                    if (lastDeliveryOrderWithFiscalizationError != null)
                    {
                        // The delivery info is added or refreshed first; the flag update is
                        // skipped if it has no OrderInfo.
                        UiDispatcher.ExecuteAsync(() => ModelFactory.AddOrUpdateDeliveryInfo(lastDeliveryOrderWithFiscalizationError).OrderInfo?.UpdateHasFiscalizationError());
                    }
                }
            }
        }
    }
}
