/*
 * Lets plugin callbacks and plugin buttons change the order open on the payment screen, and then
 * brings the screen back in line with the changed order. Each edit first saves the model, then
 * runs the plugin behind a progress bar with card-slide handling switched off, then reloads prices
 * and automatic payments. A reference-counted suspension covers each edit. Edits asked for while
 * one is suspended go into a queue, and they run when the last holder of the suspension releases
 * it. The nested order-close controller adds static checks on payment types, purchases and
 * discount payments, each of which warns the user and records a failure reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.Extensions.DependencyInjection;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.DiscountAndServiceCharge;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Attributes.Localization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using Unit = System.Reactive.Unit;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController
    {
        /// <summary>
        /// Takes a snapshot of the screen for a plugin. Without a split, it reports one guest entry
        /// with a null guest id, the full total, the order-level e-invoice flag and "not
        /// processed"; with a split, it reports one entry per split guest.
        /// </summary>
        private PaymentScreenUpdatedContext GetPaymentScreenUpdatedContext()
        {
            var paymentItems = model.PaymentItems.Select(x => x.Item).ToList();

            var paymentSplitMode = model.PaymentSplitMode;
            // A guest's e-invoice flag is true only when that guest has detailed VAT invoice
            // parameters with IsEInvoice set; a missing entry or missing parameters count as
            // false.
            var guestInfos = model.CurrentSplitInfo != null
                ? model.CurrentSplitInfo.Items
                    .Select(info => new PaymentScreenGuestInfo(
                        info.Guest.Id,
                        info.Sum,
                        model.Order.DetailedVatInvoiceParameters?.GetOrDefault(info.Guest.Id)?.IsEInvoice == true,
                        info.IsProcessed)).ToArray()
                : new[] { new PaymentScreenGuestInfo(null, model.TotalSum, model.Order.VatInvoiceParameters?.IsEInvoice == true, false) };

            var selectedPaymentSplitGuestId = model.CurrentSplitInfo?.SelectedItem.Guest.Id;

            return new PaymentScreenUpdatedContext(paymentItems, paymentSplitMode, guestInfos, selectedPaymentSplitGuestId);
        }

        // Зовём из UI потока. Плагин модифицируют чек.
        private Task TryExternalPaymentScreenEdit(
            Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>, IReadOnlyCollection<(Guid IdGuestInParagon, decimal Sum)>> callback)
        {
            // Queued callbacks would otherwise run against a controller that has been torn down.
            if (Disposed)
            {
                throw new ObjectDisposedException(nameof(PaymentScreenController));
            }

            // A callback that arrives during another external edit is not run now. The returned
            // task completes only when CallDelayedExternalPaymentScreenEditCallbacks processes the
            // queue, or it is cancelled if the suspension is still active then.
            if (ExternalPaymentScreenEditSuspended)
            {
                if (delayedExternalPaymentScreenEditCalls == null)
                {
                    delayedExternalPaymentScreenEditCalls = new Queue<(Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>, IReadOnlyCollection<(Guid, decimal)>> PerformPluginCallback, TaskCompletionSource<Unit>)>();
                }

                TaskCompletionSource<Unit> completionSource = new TaskCompletionSource<Unit>();

                delayedExternalPaymentScreenEditCalls.Enqueue((callback, completionSource));
                return completionSource.Task;
            }

            // Disposal runs in reverse order: the suspension is released first, which may run
            // queued callbacks, and the card subscription is restored last.
            using (WithoutCardProcessing())
            using (SuspendExternalPaymentScreenEdit())
            {
                // The model is saved and flushed first, so GetOrder hands the plugin the persisted
                // order rather than a stale one.
                BeforeExternalEditModelSave();
                var messages = new Subject<string>();
                try
                {
                    PaymentScreenUpdatedContext context = GetPaymentScreenUpdatedContext();
                    // The plugin pushes progress text through messages.OnNext and the progress bar
                    // shows it. The plugin may return per-guest sums for the split, or null to
                    // leave the split as it is.
                    var guestSums = Controller.ViewManager.ExecuteWithProgressBar(() => callback(GetOrder(), context, LockedObjectsToken, messages.OnNext), AdditionalOperationsLocalResources.PerformPluginAction, messages);
                    AfterExternalEditModelUpdate();
                    if (guestSums != null)
                    {
                        UpdatePaymentSplitGuestSums(guestSums);
                    }
                    // The work is done synchronously before this line, so an exception from the
                    // callback is thrown from this method itself and does not fault the returned
                    // task.
                    return Task.CompletedTask;
                }
                finally
                {
                    messages?.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs when an external-edit suspension ends. It works through queued plugin callbacks on
        /// the UI thread and completes each caller's task.
        /// </summary>
        private void CallDelayedExternalPaymentScreenEditCallbacks()
        {
            UiDispatcher.VerifyAccess();

            Queue<(Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>, IReadOnlyCollection<(Guid, decimal)>>, TaskCompletionSource<Unit>)> actions = delayedExternalPaymentScreenEditCalls;
            if (actions == null || actions.Count == 0)
            {
                return;
            }

            // If a new suspension has already started, the waiting callbacks are not run but
            // cancelled, so their tasks end as cancelled instead of hanging.
            if (ExternalPaymentScreenEditSuspended)
            {
                while (actions.Any())
                {
                    var (_, completionSource) = actions.Dequeue();
                    completionSource.TrySetCanceled();
                }
                return;
            }

            using (WithoutCardProcessing())
            using (SuspendExternalPaymentScreenEdit())
            {
                (Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>, IReadOnlyCollection<(Guid, decimal)>> PerformPluginCallback, TaskCompletionSource<Unit> TaskCompletionSource)[] currentCallbacks = actions.ToArray();
                actions.Clear();

                foreach ((var callback, TaskCompletionSource<Unit> taskCompletionSource) in currentCallbacks)
                {
                    try
                    {
                        // Each callback saves, runs and updates the model on its own, so the next
                        // callback sees the changes made by the one before it.
                        BeforeExternalEditModelSave();
                        var messages = new Subject<string>();
                        try
                        {
                            PaymentScreenUpdatedContext context = GetPaymentScreenUpdatedContext();
                            var guestSums = Controller.ViewManager.ExecuteWithProgressBar(() => callback(GetOrder(), context, LockedObjectsToken, messages.OnNext), AdditionalOperationsLocalResources.PerformPluginAction, messages);
                            AfterExternalEditModelUpdate();

                            if (guestSums != null)
                            {
                                UpdatePaymentSplitGuestSums(guestSums);
                            }
                            taskCompletionSource.SetResult(Unit.Default);
                        }
                        finally
                        {
                            messages?.Dispose();
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failing callback only faults its own task; the loop goes on with the
                        // rest of the batch.
                        taskCompletionSource.SetException(exc);
                    }
                }
            }
        }

        // Пока подавляем, происходит редактирование чека из плагина.
        // Мы сюда закинем вызовы колбэков плагинов.
        private IDisposable SuspendExternalPaymentScreenEdit() =>
            SuspendBackgroundChanges(ref externalPaymentScreenEditSuspension, onResume:
                () =>
                {
                    // Queued callbacks run before the deferred screen notification, so subscribers
                    // are told about the state after all pending plugin edits.
                    CallDelayedExternalPaymentScreenEditCallbacks();
                    if (updatePaymentScreenWhileExternalEditing)
                    {
                        updatePaymentScreenWhileExternalEditing = false;
                        NotifyPaymentScreenUpdated();
                    }
                });

        /// <summary>
        /// Starts a suspension, or joins the one already running, that is shared through the given
        /// field. For example, if an outer call gets the primary handle and a nested call gets a
        /// dependent handle, onResume runs only after both are disposed, in either order.
        /// </summary>
        private IDisposable SuspendBackgroundChanges(
            ref RefCountDisposable suspension, Action onSuspend = null, Action onResume = null)
        {
            UiDispatcher.VerifyAccess();

            // onSuspend runs on every call, including nested ones, while onResume runs once per
            // suspension.
            onSuspend?.Invoke();

            if (suspension != null && !suspension.IsDisposed)
            {
                return suspension.GetDisposable();
            }

            // The primary RefCountDisposable is kept in the field so later calls can hand out
            // dependents from it. Once it is disposed, the next call creates a fresh one.
            return suspension = new RefCountDisposable(Disposable.Create(() =>
            {
                UiDispatcher.VerifyAccess();
                // After the controller is disposed, resuming does nothing, so queued callbacks and
                // screen notifications are dropped.
                if (Disposed)
                {
                    return;
                }
                onResume?.Invoke();
            }), true);
        }

        /// <summary>
        /// Delivery orders get no card handling. Any other order is subscribed both to card slides
        /// through the payment actions and to card-rolled input events, and the returned handle
        /// undoes both.
        /// </summary>
        private IDisposable SubscribeToBonusCardSlide()
        {
            if (model.IsDeliveryOrder)
            {
                return Disposable.Empty;
            }

            Services.PaymentActions.SubscribeToCardSlide(model.OrderBuilder);

            IDisposable subscribtionToCardRoll = inputEvents.SubscribeToCardRolled(CardRolledHandler,
                CardRollFailHandler, "braratroCard5");

            return Disposable.Create(() =>
            {
                Services.PaymentActions.UnSubscribeToCardSlide();
                subscribtionToCardRoll.Dispose();
            });
        }

        /// <summary>
        /// Clearing cardSubscription.Disposable disposes the current card subscription, so card
        /// input is ignored while a plugin edits the order. The returned handle subscribes again
        /// unless cardSubscription itself was disposed in the meantime.
        /// </summary>
        private IDisposable WithoutCardProcessing()
        {
            cardSubscription.Disposable = null;
            return Disposable.Create(() =>
            {
                if (cardSubscription.IsDisposed)
                {
                    return;
                }
                cardSubscription.Disposable = null;
                cardSubscription.Disposable = SubscribeToBonusCardSlide();
            });
        }

        private void Events_PluginButtonClick(object sender, ModelEventArgs<IPluginButton> args)
        {
            using (WithoutCardProcessing())
            using (SuspendExternalPaymentScreenEdit())
            {
                BeforeExternalEditModelSave();

                // The button model must be this exact plugin button type; any other type makes the
                // cast throw before the plugin runs.
                IPluginButton<(IBaseOrderEntity Order, ILockedObjectsToken LockedObjectToken), Unit> button = (IPluginButton<(IBaseOrderEntity Order, ILockedObjectsToken LockedObjectToken), Unit>)args.Model;

                try
                {
                    // Unlike queued callbacks, the plugin gets a changeMessage delegate straight
                    // from the progress bar instead of a subject.
                    Controller.ViewManager.ExecuteWithProgressBar(changeMessage => button.OnClick((GetOrder(), LockedObjectsToken), changeMessage), AdditionalOperationsLocalResources.PerformPluginAction);
                }
                catch (SilentBrarovoException)
                {
                }
                catch (BrarovoException exc)
                {
                    MessageBox.ShowError(exc.Message);
                }
                // This is reached after plugin exceptions of the Brarovo types, but any other
                // exception skips the model update.
                AfterExternalEditModelUpdate();
            }
        }

        /// <summary>
        /// Persists pending model changes, including the delayed saver's buffer, so the plugin
        /// works on the stored order.
        /// </summary>
        private void BeforeExternalEditModelSave()
        {
            model.Save(LockedObjectsToken);
            model.DelayedSaver.FlushUnsavedChanges();
        }

        /// <summary>
        /// Prices are invalidated before the order is read back, so prices changed by the plugin
        /// are recalculated. If automatic payments were added, the rebuilt order replaces the read
        /// one before the model update.
        /// </summary>
        private void AfterExternalEditModelUpdate()
        {
            model.InvalidateOrderPrices();
            var order = GetOrder();
            var builder = order.CreateBuilder();
            if (TryAddAutomaticPayments(builder))
            {
                order = builder.ToBaseOrder();
            }
            ModelUpdate(order, true);
        }

        [UsedImplicitly]
        internal abstract partial class OrderCloseBaseController : OperationsController
        {
            /// <summary>
            /// Prepays here leave out unknown, bonus and write-off items, but the combinability
            /// check covers every known kind. If the types cannot be combined and every prepay sums
            /// to zero, the user may delete prepays[0]; agreeing removes it, refreshes the model
            /// and reports success. Declining, or any non-zero prepay, fails the check.
            /// </summary>
            private static bool CheckNonCombinablePrepays(IPaymentScreenModel model, ILockedObjectsToken token, Action modelUpdate)
            {
                var prepays = model.PaymentItems.Where(p => p.Kind.NotIn(PaymentKind.Unknown, PaymentKind.Bonus, PaymentKind.WriteOff)).ToList();
                var prepayTypes = model.PaymentItems.Where(p => p.Kind != PaymentKind.Unknown).Select(item => item.Type).ToList();
                Pair<bool, string> combinability = Services.Payment.CheckNonCombinablePaymentTypes(prepayTypes);
                if (combinability.First)
                {
                    return true;
                }

                if (!combinability.First)
                {
                    if (prepays.Count > 0 && prepays.All(p => p.Sum == 0))
                    {
                        string message = string.Format(
                            PaymentPageLocalResources.PrepayIsNotCombinableDeleteZeroPaymentFormat,
                            combinability.Second,
                            prepays[0].Type.Name);
                        if (!MessageBox.ShowYesNo(message, CommonUILocalResources.Warning))
                        {
                            BrarovoActivity.SetFailureReason(message + " - " + CommonUILocalResources.CANCEL);
                            return false;
                        }
                        Controllers.GetPaymentOperations().RemovePaymentItemSync(model, prepays[0].Item, token);
                        modelUpdate();
                        return true;
                    }
                }
                string errorMessage = string.Format(CashServerLocalResources.PaymentItemUncombinableTypesErrorTemplate, combinability.Second);
                MessageBox.ShowWarning(errorMessage);
                BrarovoActivity.SetFailureReason(errorMessage);
                return false;
            }

            /// <summary>
            /// Passes when there are no purchases. Otherwise it needs a virtual register or one
            /// that supports buy cheques. A non-positive cash sum means cash is paid out, so for
            /// cashSum -500 and 300 in the register, 300 &lt; 500 fails the check.
            /// </summary>
            private static bool CheckPurchases(decimal cashSum, bool anyPurchares, ICafeSession session)
            {
                if (!anyPurchares)
                {
                    return true;
                }

                if (!session.CashRegister.IsVirtual() && !session.CashRegister.IsBuyChequeSupported())
                {
                    MessageBox.ShowWarning(PaymentPageLocalResources.BuyNotSupportedByCashRegister);
                    BrarovoActivity.SetFailureReason(PaymentPageLocalResources.BuyNotSupportedByCashRegister);
                    return false;
                }
                if (cashSum <= 0)
                {
                    // With cashSum zero, this fails only if the register reports negative cash.
                    if (session.GetCash() < -cashSum)
                    {
                        MessageBox.ShowWarning(PayInOutLocalResources.CashRegisterHasNotEnoughCash);
                        BrarovoActivity.SetFailureReason(PayInOutLocalResources.CashRegisterHasNotEnoughCash);
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Discount payments are non-bonus prepays whose type is a discount, or bonus items
            /// whose item is a discount. The check fails when more than one of them is a
            /// categorised payment-as-discount, or when any exist and the order total is zero, in
            /// which case the warning lists their type names.
            /// </summary>
            private static bool CheckDiscountPaymentItems(IPaymentScreenModel model)
            {
                var discountPaymentItems = model.PaymentItems.Where(pi => pi.Kind.NotIn(PaymentKind.Unknown, PaymentKind.Bonus, PaymentKind.WriteOff) && pi.Type.IsDiscount()
                || pi.Kind == PaymentKind.Bonus && pi.Item.IsDiscount()).ToList();

                if (!discountPaymentItems.Any())
                {
                    return true;
                }

                if (discountPaymentItems.Count(t => t.Type.IsCategorisedPaymentAsDiscount()) > 1)
                {
                    MessageBox.ShowWarning(DiscountCardLocalResources.OnlyOneCategorisedPaymentAsDiscountCanBeInOrder);
                    BrarovoActivity.SetFailureReason(DiscountCardLocalResources.OnlyOneCategorisedPaymentAsDiscountCanBeInOrder);
                    return false;
                }

                if (model.TotalSum == 0)
                {
                    string paymentItems = discountPaymentItems.Select(pi => pi.Type.Name).Join(PaymentPageLocalResources.PaymentItemsSeparator);
                    string message = string.Format(PaymentPageLocalResources.DiscountPaymentTypeAndZeroOrderSumWarningFormat, paymentItems);
                    MessageBox.ShowWarning(message);
                    BrarovoActivity.SetFailureReason(message);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Builds the same per-guest entry as the split branch of GetPaymentScreenUpdatedContext,
        /// for a single split info.
        /// </summary>
        private PaymentScreenGuestInfo CreatePaymentScreenGuestInfo(ISplitInfoBase info)
        {
            return new PaymentScreenGuestInfo(info.Guest.Id,
                    info.Sum,
                    model.Order.DetailedVatInvoiceParameters?.GetOrDefault(info.Guest.Id)?.IsEInvoice == true,
                    info.IsProcessed);
        }
    }
}
