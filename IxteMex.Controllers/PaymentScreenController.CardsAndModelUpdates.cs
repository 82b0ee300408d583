/*
 * Runs the payment screen's order-level actions: cancelling service items and deleting an order,
 * returning to order editing after permission checks, replacing a bonus item of the same type,
 * binding a customer from a swiped card, setting discounts, preparing e-invoice organization
 * details, splitting a guest into a child order, and telling plugins the screen changed. Most
 * paths change the shared model and then call ModelUpdate, which reloads the model and can force
 * the split mode back to the whole order. Locked operations pass LockedObjectsToken or a caller's
 * token. NotifyPaymentScreenUpdated checks the split state first, and while an external edit
 * suspension is active it only records that an update is owed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Interactors;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.LegalEntity;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.Notifications;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.RetailSchema;
using Brarovo.CashServer.Services.Data.Tables;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Servers.Banquets;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FiscalDevice;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.ProviderServices;
using Brarovo.CashServer.Services.WorkSchedules;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Src;
using IxteMex.Common.Core.CardParser;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DiscountCard;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed partial class PaymentScreenController: ControllerWithLocks, IPaymentScreenController
    {
        /// <summary>
        /// Cancels every service item whose status NeedProcessToRemove accepts, using the processor
        /// picked from the item's data, then deletes the order entity. Nothing here undoes earlier
        /// cancels if a later one fails. Any failure is logged and rethrown as BrarovoException
        /// with the localized message, so callers do not see the original exception type.
        /// </summary>
        private void UnprocessAllServiceItems(IBaseOrderBuilder orderBuilder)
        {
            try
            {
                orderBuilder.Items.OfType<IServiceOrderItemBuilder>()
                    .Where(item => NeedProcessToRemove(item.Status))
                    .ForEach(item =>
                    {
                        var processor = Services.PaymentActions.GetServiceOrderItemProcessor(item.Data);
                        processor.Cancel(item, orderBuilder, LockedObjectsToken);
                    });
                // Runs only after every cancel succeeded; an exception in the loop skips the
                // deletion.
                Services.FrontEntities.Delete(Services.FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id), LockedObjectsToken);
            }
            catch (Exception e)
            {
                Log.Warn(PaymentPageLocalResources.FailToCancelServiceItem, e);
                throw new BrarovoException(PaymentPageLocalResources.FailToCancelServiceItem);
            }
        }

        private void GoToOrder()
        {
            // If leaving the screen is refused by the detailed VAT invoice check, nothing else
            // runs.
            if (!CanNavigateFromWithCheckDetailedVatInvoice())
                return;

            ResetVatInvoiceParametersIfNeed();

            // Pending model changes are flushed before navigation so the order editor works on
            // saved state.
            model.DelayedSaver.FlushUnsavedChanges();

            // Only the first order in the model is used; First throws if Orders is empty.
            var orderId = model.Orders.First().Id;
            var order = ModelFactory.AllOrders.TryGetOpenedOrderInfoById(orderId);
            // If the order is no longer opened, the user lands on the start page with back
            // navigation disabled.
            if (order == null)
            {
                Log.WarnFormat("Order [id {0}] is not opened. Navigate to start page.", orderId);
                ViewManager.NavigateToStartPage();
                ViewManager.DisableGoBack();
                return;
            }

            var isCurrentUserOrder = order.Waiter.IsCurrentUser;
            var isSameWaiterTeam = WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, order.Waiter.User);
            // The permission dialog is reached only when all three earlier conditions hold,
            // because && short-circuits. A null result from ShowCheckPermission aborts the
            // navigation.
            if (!isCurrentUserOrder &&
                !order.Section.RestaurantSection.WaiterCanOpenOthersOrders &&
                !isSameWaiterTeam &&
                MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_OTHERS_TABLES) == null)
            {
                return;
            }

            // The order is looked up again. If it is not found this time, the code falls back to
            // NavigateBackSafe.
            var orderModel = ModelFactory.AllOrders.TryGetOpenedOrderInfoById(orderId);
            if (orderModel == null)
            {
                ViewManager.NavigateBackSafe();
            }
            else if ((orderModel.IsFastFoodOrder ? CashServerRoutine.FastFood : Routine) == CashServerRoutine.FastFood)
            {
                ViewManager.NavigateToOrderEditFastFood(orderId, LockedObjectsToken);
            }
            else if (Routine == CashServerRoutine.TableService)
            {
                // True when the order's first table holds more than one order, for example two
                // orders on one table.
                var isMultipleTable = orderModel.FirstTable.Orders.Count > 1;

                ViewManager.NavigateToOrderEdit(orderId, isMultipleTable, LockedObjectsToken);
            }
            else
            {
                // Any routine other than FastFood or TableService is rejected.
                throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Routine);
            }
            // Reached after each non-throwing branch, including NavigateBackSafe.
            ViewManager.DisableGoBack();
        }

        /// <summary>
        /// Returns whether the caller may go on adding bonusItem. It is always false while the
        /// order is closing. At most one existing bonus per concrete type is expected:
        /// SingleOrDefault throws if two share the type. A non-deletable existing bonus produces an
        /// error message and false; otherwise it is removed and true is returned.
        /// </summary>
        private bool RemoveExistingBonusIfRequired(IBaseOrderBuilder orderBuilder, BaseBonusItem bonusItem)
        {
            if (orderClosing)
                return false;

            var bonusType = bonusItem.GetType();
            var existingItem = orderBuilder.BonusItems.SingleOrDefault(item => item.GetType() == bonusType);
            if (existingItem == null)
                return true;

            if (!existingItem.AllowDelete)
            {
                Services.Messages.AddErrorMessage(string.Format(PaymentPageLocalResources.NotDeletableBonusFormat, existingItem.Name), "velvoBex");
                return false;
            }
            Services.Payment.RemoveBonusItem(orderBuilder, existingItem);
            return true;
        }

        /// <summary>
        /// Swipes are ignored on delivery orders. The direct cast throws if CardInfo is another
        /// type. A null CardInfo or an empty card number does nothing.
        /// </summary>
        private void CardRolledHandler(object sender, CardRolledEventArgs e)
        {
            if (model.IsDeliveryOrder)
                return;

            var cardInfo = (BraratroCard5Card) e.CardInfo;
            if (!string.IsNullOrEmpty(cardInfo?.CardNumber))
            {
                CheckInIntoBraratroCardIfNeeded(cardInfo.CardNumber);
            }
        }

        /// <summary>
        /// Shows a warning that the card is not registered; it is removed after the common
        /// interval.
        /// </summary>
        private void CardRollFailHandler(object sender, EventArgs<object> e)
        {
            Services.Messages.AddWarningMessage(
                DiscountCardLocalResources.CardNotRegisteredWarning, 
                "braratroCard", 
                CommonConstants.RemoveWarningMessagesInterval);
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it or catch errors from UpdateOrder,
        /// and it returns before discounts are refreshed. The delivery check is repeated here, so
        /// the rule holds for any caller.
        /// </summary>
        private async void CheckInIntoBraratroCardIfNeeded(string cardNumber)
        {
            if (model.IsDeliveryOrder)
                return;

            // Searches both scopes and marks the lookup as coming from a card swipe. A false
            // result means no customer was bound.
            var result = Controllers.GetCustomerToOrderBindingController().TryFindAndAddCustomerToOrder(
                model.OrderBuilder,
                cardNumber,
                SearchScope.Both,
                byCardRolling: true);

            if (!result)
            {
                Services.Messages.AddWarningMessage(
                    DiscountCardLocalResources.CardNotRegisteredWarning, 
                    "velvoBex",
                    CommonConstants.RemoveWarningMessagesInterval);
            }
            else
            {
                // The discount cache is updated first, then applied discounts are invalidated
                // before ModelUpdate, so the reload recomputes discounts for the newly bound
                // customer.
                await Services.BraratroCard51DiscountsCaching.UpdateOrder(model.Order);
                model.InvalidateAppliedDiscounts();
                ModelUpdate();
            }
        }

        /// <summary>
        /// Succeeds when the builder returns a non-null result from adding automatic payments.
        /// </summary>
        private bool TryAddAutomaticPayments(IBaseOrderBuilder builder)
            => builder.AddAutomaticPayments() != null;

        /// <summary>
        /// A null order refreshes the model from its current state; otherwise it refreshes from the
        /// given entity. Since &amp;&amp; binds tighter than ||, whole-order mode is forced either
        /// when a split exists while splitting is disabled and some dish is for purchase, or when
        /// the model itself asks for the reset.
        /// </summary>
        private void ModelUpdate(IBaseOrderEntity order = null, bool resetSplitInfo = false)
        {
            if (order == null)
            {
                model.Update(resetSplitInfo);
            }
            else
            {
                model.Update(order, resetSplitInfo);
            }

            if (model.CurrentSplitInfo != null && !model.IsPaymentSplitEnabled && model.OrderBuilder.Items.OfType<IDishOrderEntry>().Any(x => x.Dish.IsForPurchase) || model.NeedResetPaymentSplitModeToWholeOrder())
            {
                UpdatePaymentSplitMode(PaymentSplitMode.WholeOrder);
            }
        }

        /// <summary>
        /// Requires a current payment item. The result is also true when card donation is available
        /// for that payment type, even if SetCurrentSum returned false.
        /// </summary>
        private bool ModelSetCurrentSum(decimal value)
        {
            if (model.CurrentPaymentItem == null)
            {
                throw new InvalidOperationException("ModelSetCurrentSum occured with null CurrentPaymentItem.");
            }

            // Both operands are evaluated only if SetCurrentSum returns false, due to
            // short-circuit ||.
            var r = model.SetCurrentSum(value) || model.CurrentPaymentItem.Type.IsDonationByCardAvailableFor(model.Order);
            if (model.NeedResetPaymentSplitModeToWholeOrder())
            {
                UpdatePaymentSplitMode(PaymentSplitMode.WholeOrder);
            }
            return r;
        }

        /// <summary>
        /// Same split-mode reset as ModelSetCurrentSum, applied after the model sets the exact sum
        /// for one or all orders.
        /// </summary>
        private bool ModelSetExactSum(bool forAllOrders)
        {
            var r = model.SetExactSum(forAllOrders);
            if (model.NeedResetPaymentSplitModeToWholeOrder())
            {
                UpdatePaymentSplitMode(PaymentSplitMode.WholeOrder);
            }
            return r;
        }

        /// <summary>
        /// Shows the discount popup on a disposable order built from the builder, passing the split
        /// context. The split item is passed only when it is a by-dish split. The order is saved
        /// with the same token after the popup returns; then prices are invalidated and the model
        /// reloads from GetOrder.
        /// </summary>
        private void SetOrderDiscount(ILockedObjectsToken token)
        {
            using (var order = ModelFactory.AllOrders.GetOrderDisposable(model.OrderBuilder.ToBaseOrder()))
            {
                ViewManager.ShowDiscountCashPopup(
                    order,
                    delivery: null,
                    loyaltyActions: null,
                    token: token,
                    splitByDishInfo: model.CurrentSplitInfo?.SelectedItem as ISplitByDishInfo,
                    guestId: model.CurrentSplitInfo?.SelectedItem.Guest.Id,
                    paymentSplitMode: model.PaymentSplitMode);

                order.Save(token);
            }
            model.InvalidateOrderPrices();
            ModelUpdate(GetOrder());
        }

        /// <summary>
        /// Applies only to banquet orders that have an organization set and whose license includes
        /// the module checked below. GetCustomerById throws if that organization cannot be found.
        /// </summary>
        private void SetBanquetVatInvoiceIfNeeded()
        {
            if (!model.Order.IsBanquetOrder())
                return;

            if (model.Order.EInvoiceOrganizationId == Guid.Empty ||
                !Services.License.IsModulePresent(21057109))
                return;

            var customer = GetCustomerById(model.Order.EInvoiceOrganizationId);

            PrepareInvoiceDetails(customer);
        }

        /// <summary>
        /// With e-invoicing enabled, a plugin handler run under a progress bar can veto the change.
        /// Any payment item whose type does not print a cheque also blocks it, with a warning. With
        /// e-invoicing disabled, both checks are skipped and the details are still applied. The
        /// order is saved before plugins are notified.
        /// </summary>
        private void PrepareInvoiceDetails(ICustomerEntity customer)
        {
            var beforeOrganizationDetailsEditedHasErrors = false;

            if (model.IsEInvoiceEnabled)
            {
                if (Services.ApiExtensions.Notifications.HasBeforeOrganizationDetailsEditedHandlers)
                {
                    ViewManager.ExecuteWithProgressBar(
                        changeProgressBarMessage => { 
                            beforeOrganizationDetailsEditedHasErrors =
                            Services.ApiExtensions.Notifications.OnBeforeOrganizationDetailsEditedHasErrors(
                                model.OrderBuilder.ToBaseOrder(),
                                changeProgressBarMessage); 
                        },
                        AdditionalOperationsLocalResources.PerformPluginAction,
                        false);
                }
            
                if (beforeOrganizationDetailsEditedHasErrors)
                {
                    return;
                }

                if (model.PaymentItems.Any(pi => !pi.Item.Type.PrintCheque))
                {
                    MessageBox.ShowWarning(PaymentPageLocalResources.UnableToAddEInvoceToOrderWithNonFiscalPayments);
                    return;
                }
            }

            // The fiscal register serial comes from the session of the cash register assigned to
            // this order.
            ICashRegister cashRegister = model.GetCashRegisterFor(model.Order.Id);
            var cashSession = Services.CafeSessions[cashRegister];
            var vatInvoiceParameters = new VatInvoiceParameters(
                                            model.Order,
                                            customer.Id,
                                            model.Order.Number.ToString(),
                                            isOriginal: true,
                                            fiscalRegisterNumber: cashSession.CashRegisterSerial,
                                            isEInvoice: true,
                                            isSplitVat: false,
                                            paCompanyDetails: null
                                        );
            // Re-applies the current print flag through its setter, alongside the new organization
            // details.
            SetCurrentIsNeedPrintEInvoiceCheque(this.GetCurrentIsNeedPrintEInvoiceCheque());
            SetCurrentOrganizationDetailsInfo(new OrganizationDetailsInfo(
                                                customerId: customer.Id,
                                                name: customer.Name,
                                                address: customer.Counteragent?.Address,
                                                code: customer.Counteragent?.Code,
                                                accountingReasonCode: customer.Counteragent?.AccountingReasonCode,
                                                fullAddressIndex: customer.Counteragent?.FullAddressPostCode,
                                                fullAddressCountry: customer.Counteragent?.FullAddressCountry,
                                                fullAddressRegion: customer.Counteragent?.FullAddressRegion,
                                                fullAddressCity: customer.Counteragent?.FullAddressCity,
                                                fullAddressStreet: customer.Counteragent?.FullAddressStreet,
                                                fullAddressHouse: customer.Counteragent?.FullAddressHouse
                                            ));
            SetCurrentVatInvoiceParameters(vatInvoiceParameters);
            // The payment sum is recalculated before saving, so the saved model reflects the
            // invoice settings.
            model.UpdatePaymentSum();
            model.Save(LockedObjectsToken);
            NotifyPaymentScreenUpdated();
        }

        /// <summary>
        /// Logs and throws InvalidOperationException when no customer exists for the id, so callers
        /// never get null.
        /// </summary>
        private ICustomerEntity GetCustomerById(Guid id)
        {
            var customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(id);

            if (customer == null)
            {
                var errorMessage = $"Organization with ID {id} was not found.";
                Log.Error(errorMessage);
                throw new InvalidOperationException(errorMessage);
            }
            return customer;
        }

        private void SetVatInvoiceForAllTypesOfOrderIfNeeded()
        {
            // Parameters that are already set are not overwritten. Nothing happens unless the
            // organization details hold a non-empty customer id.
            if (!model.IsEInvoiceEnabled ||
                model.OrderBuilder.VatInvoiceParameters != null)
                return;

            var customerId = model.OrganizationDetailsInfo != null && model.OrganizationDetailsInfo.CustomerId != Guid.Empty ?
                                model.OrganizationDetailsInfo.CustomerId :
                                Guid.Empty;
            if (customerId == Guid.Empty)
                return;

            var customer = GetCustomerById(customerId);
            PrepareInvoiceDetails(customer);
        }
        
        /// <summary>
        /// Splits the selected guest's sum into a child order and opens the cash page for it. The
        /// timestamp is taken before the work starts, so a connection failure switches to offline
        /// mode from that moment. Both failure paths return without refreshing the model. On
        /// success, prices and discounts are invalidated and the model reloads from a fresh entity
        /// before the guest selection is updated.
        /// </summary>
        private void CreateChildOrderForGuestAndGoToChildOrder(
            Guid orderId,
            Guid selectedGuestId,
            decimal guestSum,
            ILockedObjectsToken token)
        {
            var order = Services.FrontEntities.Get<IBaseOrderEntity>(orderId);

            Log.Info($"Start splitting order {order.ToLogStringWithPaymentSplitMode()}, {selectedGuestId.ToLogStringOrEmpty("selectedGuestId")}, {order.Guests.Count.ToLogStringOrEmpty("Guests")}.");

            var timestamp = TimeStamp.Now();

            try
            {
                // The subject carries progress messages from the split into the progress bar.
                // Navigation runs inside both using scopes, so the subject and the child order
                // lock are disposed only after it returns.
                using (var messages = new Subject<string> ())
                using (var childOrderWithLock = GetChildOrderWithLock(selectedGuestId, guestSum, token, order, messages))

                    ViewManager.TryNavigateToCashPageOrBackSafe(childOrderWithLock.Target, true, true, false, childOrderWithLock.LockedObjects, splitPaymentParentOrderId: orderId);
            }
            catch (FrontConnectionException)
            {
                Services.MainCash.SwitchToOffline(timestamp);
                return;
            }
            catch (BrarovoException ex)
            {
                ViewManager.MessageBox.ShowError(string.Format(PaymentPageLocalResources.SplitPaymentBetweenGuestsErrorFormat, order.Number, ex.Message));
                return;
            }
            
            model.InvalidateOrderPrices();
            model.InvalidateAppliedDiscounts();
            ModelUpdate(Services.FrontEntities.Get<IBaseOrderEntity>(orderId));
            UpdateSelectedGuest();
        }

        /// <summary>
        /// Runs the child-order creation under a progress bar. Each OnNext from the service shows
        /// up as a progress message.
        /// </summary>
        private static ILockHolder<IBaseOrderBuilder> GetChildOrderWithLock(Guid selectedGuestId, decimal guestSum, ILockedObjectsToken token, IBaseOrderEntity order, ISubject<string> messages)
        {
            return ViewManager.ExecuteWithProgressBar(
                () => Services.Orders.CreateChildOrderForGuest(order, selectedGuestId, guestSum, token, messages.OnNext),
                PaymentPageLocalResources.OrderSplitInProgress,
                messages);
        }

        /// <summary>
        /// Up to three items are all named. With more, only the first three are named, followed by
        /// the count of the rest in its plural form: for 5 items, three names and restItemsCount 2.
        /// </summary>
        private static string BuildCannotSplitItemsMessage(IReadOnlyCollection<IRootOrderItem> nonSplittedItems)
        {
            string GetProductNamesString(IEnumerable<IRootOrderItem> items) =>
                string.Join(", ", items.Select(x => x.GetLocalizedName()));

            if (nonSplittedItems.Count <= 3)
            {
                return string.Format(
                    CashPageLocalResources.CannotSplitByPriceItemsFrom1To3Format,
                    GetProductNamesString(nonSplittedItems));
            }

            var restItemsCount = nonSplittedItems.Count - 3;
            var productPluralForm = LanguageUtils.SelectWordFormAccordingToCount(
                restItemsCount,
                CashPageLocalResources.ProductPluralForms);

            return string.Format(
                CashPageLocalResources.CannotSplitByPriceItemsMoreThan3Format,
                GetProductNamesString(nonSplittedItems.Take(3)),
                restItemsCount,
                productPluralForm);
        }

        /// <summary>
        /// True only while a suspension object exists and is not disposed; a null suspension means
        /// not suspended.
        /// </summary>
        private bool ExternalPaymentScreenEditSuspended => externalPaymentScreenEditSuspension?.IsDisposed == false;

        /// <summary>
        /// While suspended, it only records that an update is pending and returns. Otherwise it
        /// checks that the split state matches the mode, and it notifies plugins only when handlers
        /// are registered.
        /// </summary>
        public void NotifyPaymentScreenUpdated()
        {
            if (ExternalPaymentScreenEditSuspended)
            {
                updatePaymentScreenWhileExternalEditing = true;
                return;
            }

            // WholeOrder must have no split info. Both split modes need split info with items, a
            // selected item, and a guest. Any other mode throws.
            switch (model.PaymentSplitMode)
            {
                case PaymentSplitMode.WholeOrder:
                    if (model.CurrentSplitInfo != null)
                        throw new InvalidOperationException($"Payment split mode is {model.PaymentSplitMode} but {nameof(model.CurrentSplitInfo)} is not null.");
                    break;
                case PaymentSplitMode.SplitByDish:
                case PaymentSplitMode.SplitByPrice:
                    if (model.CurrentSplitInfo == null)
                        throw new InvalidOperationException($"Payment split mode is {model.PaymentSplitMode} but {nameof(model.CurrentSplitInfo)} is null.");
                    if (!model.CurrentSplitInfo.Items.Any())
                        throw new InvalidOperationException($"Payment split mode is {model.PaymentSplitMode} but {nameof(model.CurrentSplitInfo)}.{nameof(model.CurrentSplitInfo.Items)} is empty.");
                    if (model.CurrentSplitInfo.SelectedItem == null)
                        throw new InvalidOperationException($"Payment split mode is {model.PaymentSplitMode} but {nameof(model.CurrentSplitInfo)}.{nameof(model.CurrentSplitInfo.SelectedItem)} is null.");
                    if (model.CurrentSplitInfo.SelectedItem.Guest == null)
                        throw new InvalidOperationException($"Payment split mode is {model.PaymentSplitMode} but {nameof(model.CurrentSplitInfo)}.{nameof(model.CurrentSplitInfo.SelectedItem)}.{nameof(model.CurrentSplitInfo.SelectedItem.Guest)} is null.");
                    break;
                default:
                    throw new UnsupportedEnumValueException<PaymentSplitMode>(model.PaymentSplitMode);
            }

            if (Services.ApiExtensions.Notifications.HasPaymentScreenUpdatedHandlers)
            {
                var context = GetPaymentScreenUpdatedContext();

                // SilentBrarovoException is swallowed, and other BrarovoExceptions are shown to
                // the user. Any other exception propagates to the caller.
                try
                {
                    ViewManager.ExecuteWithProgressBar(
                        changeMessage => Services.ApiExtensions.Notifications.OnPaymentScreenUpdated(GetOrder(), context, changeMessage),
                        AdditionalOperationsLocalResources.PerformPluginAction,
                        false);
                }
                catch (SilentBrarovoException)
                {
                }
                catch (BrarovoException e)
                {
                    MessageBox.ShowError(e.Message);
                }
            }
        }
    }
}
