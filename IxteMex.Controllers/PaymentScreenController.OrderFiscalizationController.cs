/*
 * Runs two payment-screen flows nested in PaymentScreenController, both built on
 * OrderCloseBaseController. The fiscalization controller is started on the UI thread. It checks
 * that the order may close, may print a bill, and locks the related entities. It then runs
 * validation and the fiscal cheque print on a background task whose continuations hand success or
 * failure back to the UI dispatcher, release the locks and clear shared state. The pay controller
 * keeps the callbacks and donation options passed to it, and holds static helpers that show the
 * change to give out, let the cashier turn change into a donation, and offer certificate
 * activation for loyalty programs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Text;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
    internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController
    {
        /// <summary>
        /// Fiscalizes an order before it is paid; its one entry point,
        /// PrintFiscalChequeBeforePayment, must be called on the UI thread.
        /// </summary>
        private sealed class OrderFiscalizationController : OrderCloseBaseController
        {
            /// <summary>
            /// Called on the UI thread with the order re-read from FrontEntities and the task's
            /// inner exception when background fiscalization faults.
            /// </summary>
            private readonly Action<IBaseOrderEntity, Exception> onOrderFiscalizationError;

            /// <summary>
            /// Read from the order on each run, before the close checks; together with the NEW
            /// status it decides whether a bill is printed alongside the fiscal cheque.
            /// </summary>
            private bool needPrintBillWithFiscalChequeBeforePayment;

            public OrderFiscalizationController(
                IPaymentScreenModel paymentScreenModel,
                IReadOnlyCollection<ILockable> relatedEntities,
                ILockedObjectsToken paymentControllerToken,
                CompositeDisposable externalResources,
                Action<IBaseOrderEntity, Exception> orderFiscalizationErrorCallback,
                Action<IBaseOrderEntity> modelUpdate)
                : base(paymentScreenModel, relatedEntities, paymentControllerToken, externalResources, modelUpdate)
            {
                // A null callback is rejected here because the failure path calls it without
                // checking.
                if (orderFiscalizationErrorCallback == null)
                    throw new ArgumentNullException("orderFiscalizationErrorCallback");
                onOrderFiscalizationError = orderFiscalizationErrorCallback;
            }

            /// <summary>
            /// Uses the locks and token given to the constructor. False means a synchronous
            /// pre-check failed; true only means the background work was started, not that it
            /// succeeded.
            /// </summary>
            internal bool PrintFiscalChequeBeforePayment()
            {
                UiDispatcher.VerifyAccess();
                return PrintFiscalChequeBeforePayment(RelatedEntities, PaymentControllerToken);
            }

            private bool PrintFiscalChequeBeforePayment(IReadOnlyCollection<ILockable> lockingEntities, ILockedObjectsToken token)
            {
                // Seeds the progress text; its OnNext is later handed to the close checks and the
                // background task so they can replace the message.
                var changeProccessBarMessageSubject = new BehaviorSubject<string>(PaymentPageLocalResources.ExecutingPrintFiscalChequeBeforePaymentOperation);
                SetStartState(changeProccessBarMessageSubject);
                // Kept open across the asynchronous work and disposed only in the last
                // continuation, so the measurement covers the whole operation for this order id.
                var profiler = Profiler.Start(nameof(PrintFiscalChequeBeforePayment) + ".Total", Model.Order.Id.ToString());
                // Each early return calls DisposeState to undo SetStartState; on the success path
                // the completion or failure continuation does that instead.
                if (!ProceedBeforeOrderPayment(token))
                {
                    BrarovoActivity.SetFailureReason("ProceedBeforeOrderPayment hasErrors - returned false");
                    DisposeState();
                    return false;
                }
                needPrintBillWithFiscalChequeBeforePayment = Model.Order.NeedPrintBillWithFiscalChequeBeforePayment();
                var autoPrintServiceSetting = Model.OrderBuilder.RestaurantSection.AutoServicePrintOnPay;
                // CanCloseOrder can report progress through the subject and must assign the
                // CanPayAuth and ExternalCashDrawer fields, which are passed as out arguments.
                if (!CanCloseOrder(Model, CafeSession, autoPrintServiceSetting, changeProccessBarMessageSubject.OnNext, currentUser, token, out CanPayAuth, 
                    out ExternalCashDrawer, ModelUpdate, true))
                {
                    DisposeState();
                    return false;
                }
                // Printed synchronously on the UI thread before any lock is taken, and only while
                // the order is still NEW.
                if (needPrintBillWithFiscalChequeBeforePayment && Model.Order.Status == OrderStatus.NEW)
                    PrintManager.PrintBill(Model.Order, currentUser, false, true);
                // Returns true no matter how the background work ends; the outcome is reported
                // through continuations.
                ProcessPrintFiscalChequeBeforePayment(lockingEntities, token, profiler, changeProccessBarMessageSubject.OnNext);
                return true;
            }

            private void ProcessPrintFiscalChequeBeforePayment(
                IReadOnlyCollection<ILockable> lockingEntities,
                ILockedObjectsToken token,
                IDisposable profiler,
                Action<string> changeProgressBarMessage)
            {
                // These run on the UI thread before locking, so the background task works on close
                // parameters captured from the current model.
                Services.Orders.EnsureWaiter(Model.OrderBuilder, currentUser);
                var orderCloseParams = GetOrderCloseParameters();
                // Stored in the shared LockedEntities field because the continuations release it;
                // a failed lock throws to the caller before the process state is set or any task
                // starts.
                LockedEntities = lockingEntities.GetLock(token);
                if (!LockedEntities.IsSuccessLock)
                    throw new InvalidOperationException();
                SetProcessState();
                // Looked up before the task starts; the final continuation passes the operation,
                // or null if no record matches this register, order and operation type, to the
                // fiscalization-error update.
                var fiscalizedBeforePaymentOperation = Services.LongRunningOperationsHelper.TryGet(op => op.CashRegisterId == CafeSession.CashRegister.Id &&
                                                                                                          op.OrderId == Model.Order.Id && 
                                                                                                          op.OperationType == OperationType.FiscalizedBeforePaymentFull);
                // Validation, the pre-cheque hook and the fiscal print run off the UI thread in
                // that order; a throw at any step faults the task and skips the later steps.
                var processPrintFiscalChequeBeforePayment = Task.Run(() => 
                {
                    Services.Orders.ProcessOrderCloseValidating(Model.OrderBuilder, orderCloseParams, LockedEntities.LockedObjects);
                    OnBeforeDoChequeIfRequired(changeProgressBarMessage, nameof(PrintFiscalChequeBeforePayment));
                    Services.Orders.ProcessPrintFiscalChequeBeforePaymentOrder(Model.OrderBuilder, CafeSession, orderCloseParams, LockedEntities.LockedObjects,
                        ViewManager.CallerDeterminator, suggestRepeatOnError: true, changeProgressBarMessage: changeProgressBarMessage);
                });
                // At most one of this and the next continuation runs: this one on fault,
                // unwrapping the AggregateException to its first inner exception, and exceptions
                // from the handler are rethrown on the UI thread.
                processPrintFiscalChequeBeforePayment.ContinueWith(t => PrintFiscalChequeBeforePaymentFailed(t.Exception?.InnerException),
                    TaskContinuationOptions.OnlyOnFaulted).RethrowExceptionToUiThread();
                processPrintFiscalChequeBeforePayment.ContinueWith(PrintFiscalChequeBeforePaymentCompleted,
                        TaskContinuationOptions.OnlyOnRanToCompletion);
                // Registered without options, so it runs after the task however it ended,
                // independently of the fault and completion handlers, and closes the profiler.
                processPrintFiscalChequeBeforePayment.ContinueWith(_ =>
                {
                    OrderCloseBaseController.UpdateLastOrderWithFiscalizationErrorIfRequired(fiscalizedBeforePaymentOperation?.Operation, Model.Order.Id);
                    profiler.Dispose();
                });
            }

            /// <summary>
            /// Completion path: the model refresh and DisposeState are handed to the UI dispatcher,
            /// while the locks are released and state cleared on the continuation's thread.
            /// </summary>
            private void PrintFiscalChequeBeforePaymentCompleted(Task a)
            {
                UiDispatcher.Execute(() =>
                {
                    // Re-reads the order so the model reflects what the background fiscalization
                    // saved; when several orders are paid together, the model factory refreshes
                    // them as well.
                    ModelUpdate(Services.FrontEntities.Get<IBaseOrderEntity>(Model.Order.Id));
                    if (Model.IsMultipleOrdersPayment)
                        ModelFactory.UpdateOrders();
                    DisposeState();
                });
                LockedEntities.Dispose();
                ClearState();
            }

            /// <summary>
            /// Failure path mirroring completion: it logs, re-reads the order off the UI thread and
            /// reports it through the constructor callback on the dispatcher; ex is null if the
            /// task exception had no inner exception.
            /// </summary>
            private void PrintFiscalChequeBeforePaymentFailed(Exception ex)
            {
                Log.Warn("Print fiscal cheque before payment operation failed.", ex);
                var baseOrder = Services.FrontEntities.Get<IBaseOrderEntity>(Model.Order.Id);
                UiDispatcher.Execute(() =>
                {
                    onOrderFiscalizationError(baseOrder, ex);
                    DisposeState();
                });
                LockedEntities.Dispose();
                ClearState();
            }
        }

        private sealed partial class OrderPayController : OrderCloseBaseController
        {
            /// <summary>
            /// Sync close type computed by the caller and stored unchanged.
            /// </summary>
            private readonly SyncOrderCloseType syncType;

            /// <summary>
            /// Required; invoked when an order is closed.
            /// </summary>
            private readonly Action<ILockedObjectsToken, IUser, bool> onOrderClosed;

            private readonly Action<IBaseOrderEntity, ILockedObjectsToken, Exception, IUser, bool> onOrderCloseError;

            /// <summary>
            /// Stored without a null check, unlike the two close callbacks.
            /// </summary>
            private readonly Action syncPaymentPartComplete;

            private readonly Action<bool> onDeliverySendCancelledByPlugin;

            /// <summary>
            /// Donation choices for the change: each holds a donation type, a payment type with
            /// currency, an account and a display text. Null is allowed.
            /// </summary>
            private readonly IReadOnlyCollection<(
                (IDonationType DonationType,
                PaymentTypeAndCurrency TypeAndCurrency,
                IAccount Account) DonationsData, 
                string DisplayText)> availableDonationsForChange;

            /// <summary>
            /// True only when the order builder records no cash register whose payment failed and
            /// donation options were supplied.
            /// </summary>
            private readonly bool needToShowChangeWithDonationsPopup;

            private bool onCashScreenNow = true;

            public OrderPayController(
                IPaymentScreenModel paymentScreenModel,
                SyncOrderCloseType calculatedSyncType,
                IReadOnlyCollection<ILockable> relatedEntities,
                ILockedObjectsToken paymentControllerToken,
                CompositeDisposable externalResources,
                Action<ILockedObjectsToken, IUser, bool> orderClosedCallback,
                Action<IBaseOrderEntity, ILockedObjectsToken, Exception, IUser, bool> orderCloseErrorCallback,
                Action syncPaymentPartCompleteCallback,
                IReadOnlyCollection<(
                    (IDonationType DonationType,
                    PaymentTypeAndCurrency TypeAndCurrency,
                    IAccount Account) DonationsData,
                    string DisplayText)> availableDonationsForChange,
                Action<IBaseOrderEntity> modelUpdate,
                Action<bool> onDeliverySendCancelledByPluginCallBack)
                : base(paymentScreenModel, relatedEntities, paymentControllerToken, externalResources, modelUpdate)
            {
                // Only the two close callbacks are required; the other delegates are stored as
                // given.
                if (orderClosedCallback == null)
                    throw new ArgumentNullException("orderClosedCallback");
                if (orderCloseErrorCallback == null)
                    throw new ArgumentNullException("orderCloseErrorCallback");
                syncType = calculatedSyncType;
                onOrderClosed = orderClosedCallback;
                onOrderCloseError = orderCloseErrorCallback;
                syncPaymentPartComplete = syncPaymentPartCompleteCallback;
                this.availableDonationsForChange = availableDonationsForChange;
                onDeliverySendCancelledByPlugin = onDeliverySendCancelledByPluginCallBack;
                needToShowChangeWithDonationsPopup = Model.OrderBuilder.CashRegisterIdPaymentFailed == Guid.Empty &&
                                                     availableDonationsForChange != null;
            }

            /// <summary>
            /// Must run on the UI thread; passes the constructor's locks and token to PayOrder.
            /// </summary>
            internal bool Pay()
            {
                UiDispatcher.VerifyAccess();
                return PayOrder(RelatedEntities, PaymentControllerToken);
            }

            /// <summary>
            /// A positive ChangeSum always shows change. For a single order nothing else counts, so
            /// ChangeSum 0 returns false at once. With several orders, a positive
            /// PaymentsWithChangeSum or any typed payment item that can display change also shows
            /// it.
            /// </summary>
            private static bool NeedToShowChangeMessage(IPaymentScreenModel model)
            {
                UiDispatcher.VerifyAccess();
                if (model.ChangeSum > 0) return true;
                if (!model.IsMultipleOrdersPayment) return false;
                if (model.PaymentsWithChangeSum > 0) return true;
                return model.Orders
                    .SelectMany(o => o.GetPaymentItems())
                    .Any(p => p.Type != null && p.CanDisplayChange());
            }

            private static void ProcessChange(
                IPaymentScreenModel model,
                ICashRegister cashRegister,
                ILockedObjectsToken token,
                IReadOnlyCollection<(
                    (IDonationType DonationType,
                    PaymentTypeAndCurrency TypeAndCurrency,
                    IAccount Account) DonationsData,
                    string DisplayText)> availableDonationsForChange)
            {
                UiDispatcher.VerifyAccess();
                // On a purchase-only order with a negative total, on a register that supports buy
                // cheques, money goes to the customer. The popup shows the absolute amount
                // (TotalSum -150 shows 150) and the change flow is skipped.
                if (cashRegister.IsBuyChequeSupported() && model.Order.IsPurchasesOnly() && model.TotalSum < 0)
                {
                    MessageBox.ShowOk(
                        (-model.TotalSum).MoneyToShortString(),
                        PaymentPageLocalResources.GiveOut);
                    return;
                }
                if (!NeedToShowChangeMessage(model))
                    return;
                var changeSum = model.ChangeSum;
                var totalPaymentsWithChangeSum = model.PaymentsWithChangeSum;
                // When orders are split by settings, the BeforeChangeShow hook is bypassed and the
                // message starts with the register's friendly name. Otherwise the hook can cancel
                // the change display by returning false.
                var needSplitPayment = Services.Orders.NeedToSplitOrderBySettings(Services.Config.Group.Current);
                if (!needSplitPayment &&
                    !Services.PaymentActions.BeforeChangeShow(model.Order, changeSum)) return;
                var sbChangeMsgInCurrentCurrency = new StringBuilder();
                if (needSplitPayment)
                    sbChangeMsgInCurrentCurrency.AppendLine(cashRegister.FriendlyName);
                // For several orders this appends the PutIn amount, computed as
                // PaymentsWithChangeSum minus ChangeSum (500 with 120 change gives 380), then a
                // Rest label that ProcessChangeInternal completes with the change sum.
                if (model.IsMultipleOrdersPayment)
                    sbChangeMsgInCurrentCurrency.Append(PaymentPageLocalResources.PutIn)
                        .Append(": ")
                        .AppendLine((totalPaymentsWithChangeSum - changeSum).MoneyToString())
                        .Append(PaymentPageLocalResources.Rest)
                        .Append(": ");
                // Only cash and prepay items are used for the additional-currency lines.
                var paymentItems = model.PaymentItems.Where(
                    p => p.Kind.In(
                        PaymentKind.Cash,
                        PaymentKind.Prepay)).Select(p => p.Item);
                ProcessChangeInternal(model, token, changeSum, paymentItems, cashRegister, availableDonationsForChange,
                    sbChangeMsgInCurrentCurrency: sbChangeMsgInCurrentCurrency);
            }

            /// <summary>
            /// Appends the change in base currency to any caller-built message, adds one line per
            /// payment item that has currency info, gets a donation choice and, if a donation type
            /// was chosen, records the donation.
            /// </summary>
            internal static void ProcessChangeInternal(
                IPaymentScreenModel model,
                ILockedObjectsToken token,
                decimal changeSum,
                IEnumerable<IPaymentItem> paymentItems,
                ICashRegister cashRegister,
                IReadOnlyCollection<(
                    (IDonationType DonationType,
                    PaymentTypeAndCurrency TypeAndCurrency,
                    IAccount Account) DonationsData,
                    string DisplayText)> availableDonationsForChange,
                Guid? guestId = null,
                StringBuilder sbChangeMsgInCurrentCurrency = null)
            {
                sbChangeMsgInCurrentCurrency = sbChangeMsgInCurrentCurrency ?? new StringBuilder();
                sbChangeMsgInCurrentCurrency.Append(changeSum.MoneyToString());
                var additionalCurrenciesChangeSum = new StringBuilder();

                // Each such item adds a line with the change converted at the model's rate for
                // that item's currency.
                foreach (var paymentItem in paymentItems.Where(p => p.CurrencyInfo != null))
                {
                    var additionalCurrency = paymentItem.CurrencyInfo.Currency.ConvertTo();
                    additionalCurrenciesChangeSum.AppendLine(CurrencyHelper.MoneyToString(
                        additionalCurrency.GetSumInAdditionalCurrency(model.CurrencyRates[paymentItem.CurrencyInfo.Currency],
                            changeSum), additionalCurrency));
                }

                Maybe<(
                    IDonationType DonationType,
                    PaymentTypeAndCurrency TypeAndCurrency,
                    IAccount Account)> selectedDonation;

                // A single option is chosen automatically with no popup, and a confirmation is
                // shown after it is added. With no options or several, the popup returns the
                // cashier's choice.
                if (availableDonationsForChange != null && availableDonationsForChange.Count == 1)
                {
                    selectedDonation =
                        new Maybe<(IDonationType, PaymentTypeAndCurrency, IAccount)>(
                            availableDonationsForChange.First().DonationsData);
                }
                else
                {
                    selectedDonation = ViewManager.ShowChangePopup(sbChangeMsgInCurrentCurrency.ToString(),
                        additionalCurrenciesChangeSum.ToString(), availableDonationsForChange);
                }

                // No choice, or a choice without a donation type, leaves the change as it is and
                // adds nothing.
                if (selectedDonation.IsEmpty)
                    return;

                if (selectedDonation.Value.DonationType == null)
                    return;

                // The donation amount is the change converted into the payment type's additional
                // currency when there is one, otherwise the change itself.
                var paymentSum = selectedDonation.Value.TypeAndCurrency.AdditionalCurrency != null
                    ? selectedDonation.Value.TypeAndCurrency.AdditionalCurrency.ConvertTo().GetSumInAdditionalCurrency(
                            model.CurrencyRates[selectedDonation.Value.TypeAndCurrency.AdditionalCurrency],
                            changeSum)
                    : changeSum;

                // Records the donation on the order builder under the caller's lock token; guestId
                // is passed through and is null by default.
                Controllers.GetDonationOperations().AddDonation(
                    model.OrderBuilder,
                    selectedDonation.Value.DonationType,
                    selectedDonation.Value.TypeAndCurrency,
                    selectedDonation.Value.Account,
                    paymentSum,
                    model.CurrencyRates,
                    cashRegister,
                    token,
                    guestId);

                if (availableDonationsForChange != null && availableDonationsForChange.Count == 1)
                {
                    MessageBox.ShowOk(selectedDonation.Value.DonationType.Name + ": " + paymentSum.MoneyToString(),
                        PrepayLocalResources.Donation.ToUpper());
                }
            }

            /// <summary>
            /// Shows the activation popup only when the BraratroCard51 service is enabled, cached
            /// loyalty data exists for the order, and some program needs its certificate activated.
            /// </summary>
            private static void ActivateBraratroCardCertificate(IPaymentScreenModel model)
            {
                if (!Services.BraratroCard51.IsEnabled) return;
                // Only cached loyalty data is used; if nothing is cached for the order, no popup
                // is shown.
                var discounts = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(model.Order.Id);
                if (discounts != null)
                {
                    if (discounts.Programs.Any(p => p.NeedActivateCertificate))
                    {
                        ViewManager.ShowBraratroCard5CertificateActivationPopup(model.Order, model.Order.BraratroCard51Info.AuthorizationData);
                    }
                }
            }
        }
    }
}
