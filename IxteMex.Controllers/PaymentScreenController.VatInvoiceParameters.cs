/*
 * Keeps the payment screen's per-guest split state in step with the order and handles the payment
 * item lifecycle. It reads and writes the VAT split flag, VAT invoice parameters and the e-invoice
 * cheque flag, either on the whole order or on the guest selected in the current split. It also
 * removes unprocessed payment items, reacts to bonus and payment events, adds and removes guests
 * in split-by-price mode, and starts payment or fiscalization before payment. Whether
 * model.CurrentSplitInfo is null decides whether a setting goes to the order or to SelectedItem's
 * guest. Most handlers change the order builder or a disposable order, then call ModelUpdate, then
 * save under LockedObjectsToken, then call NotifyPaymentScreenUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api;
using IxteMex.Api.Attributes;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Common.Relocation.DeviceActions;
using Brarovo.Telemetry;
using Microsoft.Win32;
using IxteMex.Api.UI;
using IxteMex.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PaymentItemTypes;
using Brarovo.CashServer.Services.DataOperations;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.OrderModification;
using IxteMex.Common.Helpers;
using IxteMex.Common.Processes;
using IxteMex.Common.ReceiptPrinting;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Fiscalization;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using static IxteMex.Localization.Resources.PaymentPageLocalResources;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Services.ExternalThird;
using Brarovo.CashServer.Services.Data.Username;
using IxteMex.Common.Api;
using FrontOrganizationDetailsInfo = Brarovo.CashServer.Services.Data.OrganizationDetailsInfo;
using IExternalPaymentItem = Brarovo.CashServer.Services.Data.IExternalPaymentItem;
using Brarovo.CashServer.Services.Helpers.Orders;
using Brarovo.Data.Units;
using IxteMex.Common.Api.Hooks.OrderReceipt;
using IxteMex.Common.Api.Hooks.PaymentMethodSelection;
using IxteMex.Common.Remotes;
using IxteMex.Common.Ui;
using Brarovo.CashServer.Services.DomainServices.Fiscalization;
using Brarovo.CashServer.Services.DomainServices.Fiscalization.Legacy;
using Brarovo.CashServer.Services.Fiscalization.DataContracts;
using Brarovo.CashServer.Services.Helpers.ExtensionHelpers;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Payments;
using IxteMex.Common.Masters.PaymentCategories;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Cashless;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderCollections;
using IxteMex.Common.Masters;
using IxteMex.Common.ReceiptPrinting.Indicators.Usn.PaymentMethod;
using IxteMex.Common.Receipts.Fiscalization.ProcessEventDataContracts;
using IxteMex.Common.Receipts.Services.Fiscalization;
using Brarovo.Licensing.Core.Licensing;
using VatInvoiceParameters = Brarovo.CashServer.Services.Data.VatInvoiceParameters;

namespace IxteMex.Controllers
{
    internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController
    {
        #region Methods

        private void SetCurrentSplitVat(bool isSplitVat)
        {
            // In split-by-price mode the flag is forced off whatever the argument is. Called with
            // true while SplitMode is SplitByPrice, IsSplitVat ends up false.
            if (model.CurrentSplitInfo?.SplitMode == PaymentSplitMode.SplitByPrice)
            {
                model.IsSplitVat = false;
                return;
            }

            model.IsSplitVat = isSplitVat;
        }

        /// <summary>
        /// Null is rejected before any state changes. With any split active, the parameters belong
        /// only to the selected guest and the order-level VatInvoiceParameters stay as they were.
        /// </summary>
        private void SetCurrentVatInvoiceParameters(VatInvoiceParameters vatInvoiceParameters)
        {
            if (vatInvoiceParameters == null)
            {
                throw new ArgumentNullException(nameof(vatInvoiceParameters));
            }

            if (model.CurrentSplitInfo != null)
            {
                if (model.OrderBuilder.DetailedVatInvoiceParameters == null)
                {
                    // The per-guest dictionary is created lazily on first use, so code reading
                    // DetailedVatInvoiceParameters may still see null.
                    model.OrderBuilder.DetailedVatInvoiceParameters = new Dictionary<Guid, VatInvoiceParameters>();
                }

                // Keyed by guest Id, so setting parameters again for the same guest replaces the
                // earlier entry.
                model.OrderBuilder.DetailedVatInvoiceParameters[model.CurrentSplitInfo.SelectedItem.Guest.Id] = vatInvoiceParameters;
                return;
            }

            model.OrderBuilder.VatInvoiceParameters = vatInvoiceParameters;
        }

        private bool GetCurrentIsNeedPrintEInvoiceCheque()
        {
            return GetCurrentIsNeedPrintEInvoiceCheque(model);
        }

        private static bool GetCurrentIsNeedPrintEInvoiceCheque(IPaymentScreenModel model)
        {
            // Must run on the UI dispatcher thread, since it reads live model state.
            UiDispatcher.VerifyAccess();

            if (model.CurrentSplitInfo == null)
                return model.IsNeedPrintEInvoiceCheque;

            // With a split active the order-level IsNeedPrintEInvoiceCheque is ignored and the
            // selected split item's own flag is returned. The setter below writes to the same
            // place.
            return model.CurrentSplitInfo.SelectedItem.IsNeedPrintEInvoiceCheque;
        }

        private void SetCurrentIsNeedPrintEInvoiceCheque(bool isNeedPrintEInvoiceCheque)
        {
            if (model.CurrentSplitInfo != null)
            {
                model.CurrentSplitInfo.SelectedItem.IsNeedPrintEInvoiceCheque = isNeedPrintEInvoiceCheque;
                return;
            }

            model.IsNeedPrintEInvoiceCheque = isNeedPrintEInvoiceCheque;
        }

        [CanBeNull]
        private static IReadOnlyDictionary<Guid, FrontOrganizationDetailsInfo> GetOrganizationDetailsInfoSplitByGuests(
            [CanBeNull] ISplitPaymentsBetweenGuestsModel splitInfo)
        {
            if (splitInfo == null)
            {
                return null;
            }

            // Split items without organization details are left out, so a guest can be missing
            // from the result. Two items with the same guest Id would make ToDictionary throw.
            return splitInfo.Items
                .Where(x => x.OrganizationDetailsInfo != null)
                .ToDictionary(x => x.Guest.Id, x => x.OrganizationDetailsInfo);
        }

        /// <returns>True if all payment items without payment method was deleted.</returns>
        private bool DeleteNonProcessedAndNonFiscalizedPaymentItems(bool updateModel = true)
        {
            // When updateModel is false, the caller is responsible for refreshing the model.
            // TryDeleteGuest passes false and rebuilds the order itself.
            var nonProcessedPaymentItemsToDelete = GetNonProcessedAndNonFiscalizedLocallyPaymentItemsToDelete();
            if (nonProcessedPaymentItemsToDelete.IsEmpty())
            {
                return true;
            }

            bool allDeleted = true;

            // Тут мы допускаем, что неожиданностей не будет и удалится всё корректно, поэтому лочить не будем
            foreach (var item in nonProcessedPaymentItemsToDelete)
            {
                // The loop stops at the first item that cannot be deleted as external. Items
                // removed before it stay removed, the result is false and ModelUpdate is skipped.
                if (!TryDeletePaymentAsExternal(item))
                {
                    allDeleted = false;
                    break;
                }

                // Local removal happens only after the external deletion succeeded for that same
                // item.
                paymentOperationsController.RemovePaymentItemSync(model, item, LockedObjectsToken, true);
            }

            if (updateModel && allDeleted)
            {
                ModelUpdate(null, false);
            }

            return allDeleted;
        }

        [NotNull]
        private List<IPaymentItem> GetNonProcessedAndNonFiscalizedLocallyPaymentItemsToDelete(bool excludeZeroSums = false)
        {
            // Найдем операции для удаления:
            return model.PaymentItems
                .Where(p =>
                {
                    // With the default excludeZeroSums false, sumNonZero is always true, so
                    // zero-sum items are also returned. With true, an item whose Sum is 0 is
                    // skipped.
                    var sumNonZero = !excludeZeroSums || p.Sum != decimal.Zero;
                    // Items already fiscalized locally are never returned, even if they could
                    // otherwise be deleted without processing.
                    return p.CanDeleteWithoutProcessing() && sumNonZero && !p.Item.IsFiscalizedLocally;
                })
                .Select(p => p.Item)
                .ToList();
        }

        private void PaymentActionService_OnBonusItemAdded(object sender, EventArgs<BaseBonusItem> e)
        {
            // A false result aborts the handler before the bonus is added, so the model is neither
            // updated nor saved.
            if (!RemoveExistingBonusIfRequired(model.OrderBuilder, e.Value))
            {
                return;
            }

            Services.Payment.AddBonusItem(model.OrderBuilder, e.Value);

            Log.Debug($"Bonus Item '{e.Value.Name}' type '{e.Value.GetType()}' was added.");
            ModelUpdate(null, false);
            // The save comes after ModelUpdate, so the rebuilt model is what gets persisted.
            model.Save(LockedObjectsToken);
        }

        private void PaymentActionService_OnBonusItemRemoved(object sender, EventArgs<BaseBonusItem> e)
        {
            // The removed bonus goes through the same RemoveExistingBonusIfRequired check as an
            // added one. A false result leaves the model untouched.
            if (!RemoveExistingBonusIfRequired(model.OrderBuilder, e.Value))
            {
                return;
            }

            Log.Debug($"Bonus Item '{e.Value}' type '{e.Value.GetType()}' was deleted manually.");
            
            // PaymentActionService.OnBonusItemRemoved событие не вызывается, когда удаляется BonusItem после удаления последнего платежа.
            // При этом, нет необходимости выполнять перерасчет цены заказа при отсутствии BonusItems.
            // Поэтому нет смысла вызывать InvalidateOrderPrices().
            ModelUpdate(null, false);
            model.Save(LockedObjectsToken);
        }

        private void PaymentActionService_OnNewPaymentItemAdded(object sender, EventArgs<IPaymentItem> e)
        {
            var paymentItem = e.Value;

            // A type or currency that is not allowed ends the handler before anything is added.
            if (!CanSetPaymentType(paymentItem.Type, paymentItem.CurrencyInfo?.Currency, LockedObjectsToken))
            {
                return;
            }

            // Если  такая операция есть - то добавления не будет
            if (model.GetPaymentItemFiltered(paymentItem.Type, null) != null)
            {
                return;
            }

            // Only reached when no item of this type exists yet, so each payment type appears at
            // most once through this path.
            Services.Payment.AddPaymentItem(model.OrderBuilder, paymentItem);

            // After adding, an empty current item whose kind is not ExactType is dropped, so the
            // new payment takes its place instead of sitting next to a zero line.
            if (model.CurrentPaymentItem != null && model.CurrentPaymentItem.Kind != PaymentKind.ExactType)
            {
                if (model.CurrentPaymentItem.Sum == decimal.Zero)
                {
                    paymentOperationsController.RemovePaymentItemWithoutChecks(model, model.CurrentPaymentItem.Item);
                }
            }

            // Prices are invalidated before the payment-type discount is applied and before any
            // external plugin edits the order.
            model.InvalidateOrderPrices();

            SetPaymentTypeDiscount(model.OrderBuilder, paymentItem.Type);

            if (paymentItem is IExternalPaymentItem externalPaymentItem)
            {
                // External payment items may carry order edits, which are applied before the model
                // is rebuilt and saved.
                ApplyOrderEditFromExternalPaymentPlugin(externalPaymentItem);
            }

            ModelUpdate(null, false);
            model.Save(LockedObjectsToken);

            // The current item is looked up by Id only after the update and save. It is null when
            // no model item matches, and SingleOrDefault throws if two items share the Id.
            model.CurrentPaymentItem = model.PaymentItems.SingleOrDefault(p => p.Item.Id == paymentItem.Id);

            // Types that require an exact sum, or that cannot be combined, are filled to the exact
            // amount at once while their sum is still zero.
            if (model.CurrentPaymentItem != null && (model.CurrentPaymentItem.Type.SetExactSum || !model.CurrentPaymentItem.Type.Combinable) && model.CurrentPaymentItem.Sum == decimal.Zero)
            {
                OnExactSumClick();
            }

            Log.Debug($"Payment Item '{paymentItem.Id}' type '{paymentItem.Type.Name}' [{paymentItem.Type.Id}] on sum '{paymentItem.Sum}' was added.");
            NotifyPaymentScreenUpdated();
        }

        private void Events_PaymentScreenAddGuestClick(object sender, RoutedEventArgs e)
        {
            // Adding a guest is only valid for an unbilled order that is split by price. Any other
            // state is treated as a programming error and throws.
            if (model.IsBill)
            {
                throw new InvalidOperationException("The order is in a billed state.");
            }

            if (model.CurrentSplitInfo == null)
            {
                throw new InvalidOperationException($"{nameof(model.CurrentSplitInfo)} must be not null.");
            }

            if (model.CurrentSplitInfo.SplitMode != PaymentSplitMode.SplitByPrice)
            {
                throw new InvalidOperationException($"{nameof(model.CurrentSplitInfo)}.{nameof(model.CurrentSplitInfo.SplitMode)} must be {nameof(PaymentSplitMode.SplitByPrice)}.");
            }

            // Returns quietly when the user declines the permission prompt.
            if (!TryAddGuest())
            {
                return;
            }

            // The model is rebuilt from a freshly fetched order entity, because TryAddGuest saved
            // its changes through a separate order object.
            ModelUpdate(GetOrder(), true);

            // Authorized Braratro card 51 payments are removed after the guest change because the
            // split amounts have changed.
            DeleteBraratroCard51Payments();

            // The default payment type is chosen again, since the guest set and the split amounts
            // changed.
            InitDefaultPaymentType(LockedObjectsToken, null);
            NotifyPaymentScreenUpdated();
        }

        private bool TryAddGuest()
        {
            using (var order = ModelFactory.AllOrders.GetOrderDisposable(model.OrderBuilder.ToBaseOrder()))
            {
                // Permission is needed only when the new guest would go beyond the initial guest
                // count. For example, with InitialGuestCount 2 and 2 guests, 2 < 3, so the check
                // is shown. With 3 guests, 3 < 3 is false and no check is shown.
                if (order.InitialGuestCount < order.Guests.Count + 1)
                {
                    var authData = MessageBox.ShowCheckPermission(Permission.CAN_CHANGE_GUEST_COUNT);
                    // Cancelling the permission check returns false with the order unchanged.
                    if (authData == null)
                    {
                        return false;
                    }

                    order.CreateGuest(LockedObjectsToken);
                    Services.FrontEvents.FireChangedOrderGuestCount(order.Builder, order.InitialGuestCount - 1, authData.User);
                }
                else
                {
                    order.CreateGuest(LockedObjectsToken);
                }

                // The order is saved inside the using block, before the disposable order is
                // released.
                order.Save(LockedObjectsToken);

                return true;
            }
        }

        private void DeleteBraratroCard51Payments()
        {
            // The list is materialized before removal, so removing items does not disturb the
            // query being enumerated.
            var braratroCard51Payments = model.PaymentItems.Where(p => p.Item.IsAuthorizedBraratroCard51Payment()).ToList();
            if (!braratroCard51Payments.Any())
            {
                return;
            }

            // The user is informed once, before all matching payments are removed together.
            MessageBox.ShowInfo(BrarovoCard5LocalResources.PaymentsWillBeDeleted);
            foreach (var p in braratroCard51Payments)
            {
                paymentOperationsController.RemovePaymentItemSync(model, p.Item, LockedObjectsToken, true);
            }

            model.Update(false);
            model.Save(LockedObjectsToken);
            // Flushing delayed changes writes the removals immediately instead of waiting for the
            // delayed saver.
            model.DelayedSaver.FlushUnsavedChanges();
        }

        private void Events_PaymentScreenRemoveGuestClick(object sender, RoutedEventArgs e)
        {
            if (model.IsBill)
            {
                throw new InvalidOperationException("The order is in a billed state.");
            }

            if (model.CurrentSplitInfo == null)
            {
                throw new InvalidOperationException($"{nameof(model.CurrentSplitInfo)} must be not null.");
            }

            if (model.CurrentSplitInfo.SplitMode != PaymentSplitMode.SplitByPrice)
            {
                throw new InvalidOperationException($"{nameof(model.CurrentSplitInfo)}.{nameof(model.CurrentSplitInfo.SplitMode)} must be {nameof(PaymentSplitMode.SplitByPrice)}.");
            }

            // The last remaining guest cannot be removed; with fewer than two split items nothing
            // happens.
            if (model.CurrentSplitInfo.Items.Count < 2)
            {
                return;
            }

            // The guest is captured before deletion, because the selection changes afterwards and
            // its Id is still needed for cleaning up VAT parameters.
            var restGuest = model.CurrentSplitInfo.SelectedItem.Guest;

            // Deletion is refused when the selected guest has a positive sum and every other
            // guest's amount was set manually, since the amount could not be spread automatically.
            // For example, with three guests where the two others are manual and the selected one
            // holds 100, the user gets a message and nothing is deleted.
            if (model.CurrentSplitInfo.SelectedItem.Sum > decimal.Zero && model.CurrentSplitInfo.Items.Cast<ISplitByPriceInfo>().All(x => x == model.CurrentSplitInfo.SelectedItem || x.IsSpecifiedManually))
            {
                var currentGuestName = restGuest.Name.ToUpper();
                MessageBox.ShowOk(string.Format(PaymentPageLocalResources.UnableToDeleteGuestSplitByPriceFormat, currentGuestName), string.Format(PaymentPageLocalResources.UnableToDeleteGuestSplitByPriceTitleFormat, currentGuestName));
                return;
            }

            // The position is recorded before deletion so that a neighbouring guest can be
            // selected afterwards.
            var currentSplitIndex = model.CurrentSplitInfo.Items.IndexOf(model.CurrentSplitInfo.SelectedItem);
            if (!TryDeleteGuest(model.CurrentSplitInfo.SelectedItem))
            {
                return;
            }

            ModelUpdate(GetOrder(), true);

            var lastSplitItemIndex = model.CurrentSplitInfo.Items.Count - 1;
            // Keeps the same position, or moves to the new last item. Removing index 2 of 3 leaves
            // 2 items, so lastSplitItemIndex is 1 and index 1 is selected. Removing index 0
            // selects the guest that moved into position 0.
            var index = currentSplitIndex < lastSplitItemIndex ? currentSplitIndex : lastSplitItemIndex;
            model.CurrentSplitInfo.SelectedItem = model.CurrentSplitInfo.Items[index];

            DeleteVatInvoiceParametersIfNeed(restGuest.Id);

            InitDefaultPaymentType(LockedObjectsToken, null);

            NotifyPaymentScreenUpdated();
        }

        private bool TryDeleteGuest([NotNull] ISplitInfoBase splitToDelete)
        {
            if (model.CurrentSplitInfo == null)
            {
                throw new InvalidOperationException($"{nameof(model.CurrentSplitInfo)} must be not null.");
            }

            // Guests with e-invoice organization details need an explicit confirmation first,
            // because deleting the guest also drops their e-invoice data.
            if (!(splitToDelete.OrganizationDetailsInfo == null
                  || ViewManager.MessageBox.ShowOkCancel(string.Format(PaymentPageLocalResources.EInvoiceDeletionSplitPaymentByDishChangeGuestFormat, splitToDelete.Guest.Name),
                      CommonUILocalResources.Warning)))
            {
                return false;
            }

            // First throws if no other guest exists. The caller prevents this by requiring at
            // least two split items.
            var splitGuestToMoveProductsTo = model.CurrentSplitInfo.Items.First(x => x.Guest.Id != splitToDelete.Guest.Id).Guest;
            // У заказа есть блюда этого гостя => перед удалением гостя предупреждаем, что все блюда будут перенесены другому гостю
            if (model.OrderBuilder.Items.Any(x => x.GuestId == splitToDelete.Guest.Id) &&
                !Controller.MessageBox.ShowOkCancel(
                    string.Format(MoveDishesToAnotherGuestLocalResources.RemoveGuestConfirmDialogMessage, splitGuestToMoveProductsTo.Name),
                    MoveDishesToAnotherGuestLocalResources.RemoveGuestConfirmDialogTitle))
            {
                return false;
            }

            // Unprocessed payments are removed without a model update. The result is ignored, and
            // the model is rebuilt by the caller after the order is saved.
            DeleteNonProcessedAndNonFiscalizedPaymentItems(false);
            using (var order = ModelFactory.AllOrders.GetOrderDisposable(model.OrderBuilder.ToBaseOrder()))
            {
                var splitToRemove = order.Guests.Single(x => x.Id == splitToDelete.Guest.Id);
                if (splitToRemove.ProductsWithCompoundsAndCombos.Any())
                {
                    var guest = order.Guests.Single(x => x.Id == splitGuestToMoveProductsTo.Id);
                    // Combos are taken from the combined collection and added to
                    // ProductsWithCompounds, so both plain products and combos move to the other
                    // guest.
                    var combos = splitToRemove.ProductsWithCompoundsAndCombos
                        .Where(i => i is IOrderItemComboModel);
                    order.MoveProductsToAnotherGuest(guest, splitToRemove.ProductsWithCompounds.Concat(combos).ToArray(), LockedObjectsToken);
                }

                // Products are moved before the guest is deleted, and the order is saved only once
                // both steps are done.
                order.DeleteGuest(splitToRemove, LockedObjectsToken);
                order.Save(LockedObjectsToken);

                return true;
            }
        }

        private void Events_SetOrderDiscount(object sender, RoutedEventArgs e)
        {
            // The averages are captured before the change so the customer display can compare old
            // and new discount and increase.
            var oldAverageDiscount = model.AverageDiscountPercent;
            var oldAverageIncrease = model.AverageIncreasePercent;
            // Card processing and external payment screen edits stay suspended while the discount
            // is applied, and resume when the using blocks end.
            using (WithoutCardProcessing())
            using (SuspendExternalPaymentScreenEdit())
            {
                SetOrderDiscount(LockedObjectsToken);
                CustomerDisplayHelper.ShowInfoAboutDiscountIncreaseChangedIfNecessary(oldAverageDiscount,
                    oldAverageIncrease, 
                    model.AverageDiscountPercent, 
                    model.AverageIncreasePercent,
                    model.TotalSum);
            }
        }

        /// <summary>
        /// Начать процесс закрытия заказа. 
        /// </summary>
        /// <returns>Закрыт ли заказ. FALSE в случае, если был заказ закрыт асинхронно или закрытие заказа неуспешно.</returns>
        private bool Pay()
        {
            // Отправка метрики
            if (!string.IsNullOrWhiteSpace(model.Order.TabName))
                BrarovoMetrics.Record("brarovo.front.pay_from_tab");

            // Reset before each attempt. The last callback passed to OrderPayController sets it
            // again if a plugin cancels the delivery send.
            deliverySendCancelledByPlugin = false;
            return new OrderPayController(model, CalcSyncOrderCloseType(), lockingEntities, LockedObjectsToken,
                new CompositeDisposable(WithoutCardProcessing(), SuspendExternalPaymentScreenEdit()),
                OnOrderClosed,
                OnOrderCloseError,
                OnSyncPaymentPartComplete,
                GetAvailableDonationsForChange(model.PaymentItems.Where(p => p.Kind.NotIn(PaymentKind.Amount, PaymentKind.ExactAmount)).Select(p => p.Item)),
                order =>
                {
                    ModelUpdate(order, false);
                },
                cancelledByPlugin =>
                {
                    deliverySendCancelledByPlugin = cancelledByPlugin;
                }).Pay();
        }

        private bool PrintFiscalChequeBeforePayment()
        {
            // Fiscalization before payment uses the same suspension of card processing and
            // external edits as Pay. On success, the resulting order is used to refresh the model.
            return new OrderFiscalizationController(model, lockingEntities, LockedObjectsToken,
                new CompositeDisposable(WithoutCardProcessing(), SuspendExternalPaymentScreenEdit()),
                OnOrderFiscalizationError,
                OnFiscalizeBeforePaymentComplete
                ).PrintFiscalChequeBeforePayment();

            #region Local functions
            void OnFiscalizeBeforePaymentComplete(IBaseOrderEntity order)
            {
                ModelUpdate(order, false);
            }
            #endregion
        }

        [NotNull]
        private IBaseOrderEntity GetOrder()
        {
            // Fetches the current order entity by Id from front entities, so callers get the state
            // saved after guest changes rather than the model's older copy.
            return Services.FrontEntities.Get<IBaseOrderEntity>(model.Order.Id);
        }

        #endregion
    }
}
