/*
 * Pays an order from the payment screen and closes it. PayOrder runs the checks that come before
 * payment, then CloseOrder sets the order to CLOSING, saves it, takes the locks and starts
 * validation, payment processing and after-payment processing on a background task. Continuations
 * on that task send a fault to OrderCloseFailed and a success to OrderCloseCompleted, and both
 * release LockedEntities and clear state. The syncType field decides when the cashier screen is
 * released: Sync handles change and closing at completion, while Async and AsyncAfterProcessing
 * call SyncPartComplete from inside the task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Common.Helpers;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;

namespace IxteMex.Controllers {
    internal sealed partial class PaymentScreenController {
        private sealed partial class OrderPayController : OrderCloseBaseController {
            /// <summary>
            /// Returns false after DisposeState when a check fails or setup throws. True only means
            /// the close task was started, not that the order is closed.
            /// </summary>
            private bool PayOrder(IReadOnlyCollection<ILockable> lockingEntities, ILockedObjectsToken token) {
                // Holds the progress-bar text; its OnNext is handed on as the message callback for
                // every later stage.
                BehaviorSubject<string> changeText = new BehaviorSubject<string>(PaymentPageLocalResources.ExecutingPaymentOperation);
                SetStartState(changeText);
                // The last continuation in CloseOrder disposes this profiler once the close task
                // ends.
                IProfiler profiler = Profiler.Start("PaymentOrder.Total", Model.Order.Id.ToString());
                if (!ProceedBeforeOrderPayment(token)) {
                    BrarovoActivity.SetFailureReason("ProceedBeforeOrderPayment hasErrors - returned false");
                    DisposeState();
                    return false;
                }
                AutoServicePrintTimeOption? autoPrintTimeOption = Model.OrderBuilder.RestaurantSection.AutoServicePrintOnPay;
                // Besides the check, this sets the CanPayAuth and ExternalCashDrawer fields;
                // CloseOrder and ProcessDeliveryAfterOrderPayment later use ExternalCashDrawer.
                if (!CanCloseOrder(Model, CafeSession, autoPrintTimeOption, changeText.OnNext, currentUser, token, out CanPayAuth, out ExternalCashDrawer, ModelUpdate, false)) {
                    DisposeState();
                    return false;
                }

                // In Sync mode, an exception thrown by CloseOrder before its task starts, such as
                // a failed lock, is shown to the user and gives false. In other modes it goes to
                // the caller.
                if (syncType == SyncOrderCloseType.Sync) {
                    try {
                        Log.Debug("Waiting for payment");
                        // Key-lock events are held back while the close is set up;
                        // Disposable.Empty lets the using block stay the same when the processor
                        // is inactive.
                        using (ServiceFactory.Instance.KeyLockProcessor.IsActive ? ServiceFactory.Instance.KeyLockProcessor.SuspendEvents() : Disposable.Empty) {
                            CloseOrder(lockingEntities, autoPrintTimeOption, token, profiler, changeText.OnNext);
                        }                        
                    }
                    catch (Exception e) {
                        BrarovoActivity.SetFailureReason($"Exception: {e.Message}");
                        ViewManager.MessageBox.ShowError(e.Message);
                        DisposeState();
                        return false;
                    }
                }
                else {
                    Log.Debug("Closing order");
                    CloseOrder(lockingEntities, autoPrintTimeOption, token, profiler, changeText.OnNext);
                }

                return true;
            }

            private void CloseOrder(IReadOnlyCollection<ILockable> lockingEntities, AutoServicePrintTimeOption? printOption,
                                    ILockedObjectsToken token, IDisposable profiler, Action<string> changeProgressBarMessage) {
                CustomerDisplayHelper.ShowChangeSum(Model.CurrentResultSum, Model.ChangeSum);
                Services.Orders.EnsureWaiter(Model.OrderBuilder, currentUser);
                IOrderCloseParameters orderCloseParams = GetOrderCloseParameters();
                // The drawer opens early only when a payment whose kind is not a deposit advance
                // or prepaid use has a type that opens the drawer, the order is not a delivery,
                // and at least one item is not deleted.
                if (Services.Config.CashServerConfig.FastDrawerOpen) {
                    if (Model.PaymentItems.Where(p => p.Kind.NotIn(PaymentKind.AdvanceFromDeposits, PaymentKind.PrepaidUsed, PaymentKind.PrepaidClosedUsed))
                                                 .Any(payment => payment.Type.OpenCashDrawerOnPay)
                        && !Model.IsDeliveryOrder) {
                        if (Model.Order.Items.Any(i => !i.IsDeleted()))
                            CafeSession.CashRegister.OpenDrawer(ExternalCashDrawer, false, changeProgressBarMessage);
                    }
                }

                // CLOSING is saved before any lock or processing, so OrderCloseFailed can later
                // read the stored status to tell whether the failure left the order half-closed.
                Model.OrderBuilder.Status = OrderStatus.CLOSING;
                var orderClosingOperation = Services.Orders.RegisterClosingOrder(Model.OrderBuilder);

                Model.DelayedSaver.AddChanges(Model.OrderBuilder, token);
                Model.DelayedSaver.FlushUnsavedChanges();

                // A failed lock throws here, on the calling thread, before the background task
                // exists, so no continuation runs and the profiler stays open.
                LockedEntities = lockingEntities.GetLock(token);
                if (!LockedEntities.IsSuccessLock)
                    throw new InvalidOperationException("LockedEntities.IsSuccessLock - returned false");
                SetProcessState();

                // Looked up before the task starts so the final continuation can pass its
                // operation on to the fiscalization-error update.
                var fiscalizedBeforePaymentOperation =
                    Services.LongRunningOperationsHelper.TryGet(op =>
                        op.CashRegisterId == CafeSession.CashRegister.Id &&
                        op.OrderId == Model.Order.Id &&
                        op.OperationType == OperationType.FiscalizedBeforePaymentFull);

                // The steps run in a fixed order on a pool thread: validation, payment processing,
                // optional popup or printing, then after-payment processing. UI work inside is
                // sent through UiDispatcher.
                var closeTask = Task.Run(() => {
                    Services.Orders.ProcessOrderCloseValidating(Model.OrderBuilder, orderCloseParams, LockedEntities.LockedObjects, orderClosingOperation);

                    // Async frees the cashier screen as soon as validation passes;
                    // AsyncAfterProcessing, checked below, waits until payment processing is done.
                    if (syncType == SyncOrderCloseType.Async)
                        SyncPartComplete(token);

                    Services.Orders.ProcessOrderClosePaymentProcessing(Model.OrderBuilder, CafeSession, orderCloseParams, LockedEntities.LockedObjects, Model.DelayedSaver, changeProgressBarMessage, ViewManager.PermissionChecker, ViewManager.BackgroundRunner, ViewManager.CallerDeterminator, true, orderClosingOperation);

                    if (syncType == SyncOrderCloseType.AsyncAfterProcessing)
                        SyncPartComplete(token);

                    // In Sync mode with a donations popup, change is shown here mid-task; without
                    // a popup, OrderCloseCompleted shows it instead.
                    if (syncType == SyncOrderCloseType.Sync && needToShowChangeWithDonationsPopup) {
                        UiDispatcher.Execute(() => ProcessChange(Model, CafeSession.CashRegister, token, availableDonationsForChange));
                    }

                    if (printOption == AutoServicePrintTimeOption.AFTER_PAY)
                        UiDispatcher.Execute(() => Services.Orders.PrintWithoutChecks(Model.OrderBuilder, LockedEntities.LockedObjects, ViewManager.PermissionChecker, ViewManager.BackgroundRunner));

                    OnBeforeDoChequeIfRequired(changeProgressBarMessage, nameof(CloseOrder), orderClosingOperation);
                    Services.Orders.ProcessOrderCloseAfterPaymentProcessing(Model.OrderBuilder, CafeSession, orderCloseParams, LockedEntities.LockedObjects, ViewManager.CallerDeterminator, true, changeProgressBarMessage, false, orderClosingOperation);
                });
                // The task fault is an AggregateException, so the first inner exception is passed
                // on. An exception rethrown by OrderCloseFailed goes to the UI thread.
                closeTask.ContinueWith(t => OrderCloseFailed(t.Exception?.InnerException), TaskContinuationOptions.OnlyOnFaulted).RethrowExceptionToUiThread();
                closeTask.ContinueWith(_ => OrderCloseCompleted(null, orderClosingOperation), TaskContinuationOptions.OnlyOnRanToCompletion);
                // This continuation has no options, so it runs after a fault as well as after
                // success.
                closeTask.ContinueWith(_ => {
                    UpdateLastOrderWithFiscalizationErrorIfRequired(fiscalizedBeforePaymentOperation?.Operation, Model.Order.Id);
                    profiler.Dispose();
                });
            }

            /// <summary>
            /// The order's status is read again from the front entities. If it is still CLOSING,
            /// the exception is rethrown without UI cleanup, unlocking or state clearing.
            /// </summary>
            private void OrderCloseFailed(Exception ex) {
                IBaseOrderEntity baseOrder = Services.FrontEntities.Get<IBaseOrderEntity>(Model.Order.Id);
                if (baseOrder.Status == OrderStatus.CLOSING) {
                    BrarovoActivity.SetFailureReason($"Order still in CLOSING status after failure {nameof(ExceptionHelper.PrepareForRethrow)}: {ex.Message}");
                    throw ex.PrepareForRethrow();
                }
                   
                Log.Warn("Payment operation failed.", ex);
                BrarovoActivity.SetFailureReason($"Payment operation failed: {ex.Message}");
                // The error handler and DisposeState run on the UI dispatcher; the locks are
                // released and state is cleared from the continuation thread.
                UiDispatcher.Execute(() => {
                    onOrderCloseError(baseOrder, LockedEntities.LockedObjects, ex, currentUser, onCashScreenNow);
                    DisposeState();
                });
                LockedEntities.Dispose();
                ClearState();
            }

            private void OrderCloseCompleted(Task task, ILongRunningOperation orderClosingOperation) {
                UiDispatcher.Execute(() => {
                    ModelUpdate(null);
                    // Sync mode without the donations popup shows change here, once payment is
                    // done. Async modes showed it in SyncPartComplete.
                    if (syncType == SyncOrderCloseType.Sync && !needToShowChangeWithDonationsPopup) {
                        ProcessChange(Model, CafeSession.CashRegister, LockedEntities.LockedObjects, null);
                    }

                    CloseReserve(LockedEntities.LockedObjects);
                    ProcessDeliveryAfterOrderPayment(LockedEntities.LockedObjects);
                    Services.Orders.PrintCashMemo(Model.Order, CafeSession, currentUser, Model.IsNeedPrintMemoCheque);
                    Services.Orders.PrintVatInvoiceReport(Model.OrderBuilder, CafeSession, Model.IsNeedPrintMemoCheque, GetCurrentIsNeedPrintEInvoiceCheque(Model));
                    ActivateBraratroCardCertificate(Model);
                    // Paying several orders at once needs the model factory to reload its order
                    // list.
                    if (Model.IsMultipleOrdersPayment)
                        ModelFactory.UpdateOrders();
                    Services.PaymentActions.CheckEncashmentSumReachedAfterPayment(ViewManager.CallerDeterminator);
                    onOrderClosed(LockedEntities.LockedObjects, currentUser, syncType == SyncOrderCloseType.Sync);
                    DisposeState();
                });
                // The closing operation is marked Completed and saved after the UI work is handed
                // to the dispatcher.
                orderClosingOperation.Status = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationStatus.Completed;
                orderClosingOperation.Save();
                LockedEntities.Dispose();
                ClearState();
            }

            private void CloseReserve(ILockedObjectsToken token) {
                // Deletes the reserve tied to the paid order, using the cancel cause held on the
                // model.
                if (Model.CurrentReserve != null) {
                    Controllers.GetOrderOperations().DeleteReserveAfterOrderPayment(Model.CurrentReserve, Model.ReserveCancelCause, token);
                }
            }

            private void ProcessDeliveryAfterOrderPayment(ILockedObjectsToken token) {
                if (!Model.IsDeliveryOrder)
                    return;

                bool sendSuccessfull;
#pragma warning disable IDISP001 // Dispose created
                // The delivery model is created only for this call and disposed once it returns.
                using (IDeliveryModel delivery = Controllers.GetPaymentOperations().CreateDeliveryModel(Model)) {
#pragma warning restore IDISP001 // Dispose created
                    // The last flag is true when only one order is being paid.
                    sendSuccessfull = Controllers.GetDeliveryOperations().ProcessDeliveryAfterOrderClose(delivery, ExternalCashDrawer, Model.Orders.Count == 1, token);
                }

                // The handler gets true when the delivery send failed.
                onDeliverySendCancelledByPlugin(!sendSuccessfull);
                ModelUpdate(null);
            }

            private void SyncPartComplete(ILockedObjectsToken token) {
                // Only the Async modes may release the screen early; Sync does its change and
                // close handling in OrderCloseCompleted.
                if (syncType == SyncOrderCloseType.Sync)
                    throw new InvalidOperationException($"Can't call {nameof(SyncPartComplete)} func in syncType = '{syncType}'");

                // The donations popup is sent to the dispatcher before the once-only check below,
                // so a repeated call still sends it before it throws.
                if (needToShowChangeWithDonationsPopup) {
                    UiDispatcher.Execute(() => ProcessChange(Model, CafeSession.CashRegister, token, availableDonationsForChange));
                }

                // onCashScreenNow acts as a one-shot flag: the first call clears it, and any later
                // call in the same payment throws.
                if (!onCashScreenNow)
                    throw new InvalidOperationException("Second call SyncPartComplete during one payment is invalid.");

                onCashScreenNow = false;

                // Queued on the UI thread without waiting, so the background close task goes on
                // while change is shown and the screen is released.
                UiDispatcher.ExecuteAsync(() => {
                    if (!needToShowChangeWithDonationsPopup) {
                        ProcessChange(Model, CafeSession.CashRegister, token, null);
                    }
                    syncPaymentPartComplete();
                });
            }
        }
    }
}
