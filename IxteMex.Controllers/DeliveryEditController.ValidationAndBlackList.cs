/*
 * Holds the pre-save validation, black-list checks, confirmation handling, cancellation routing,
 * customer sync, plugin handling, exit handling and disposal of the delivery edit controller, all
 * working on the shared delivery field. Each validation method either returns true or shows a
 * message and returns false, sometimes switching delivery.CurrentEditMode to the tab that holds
 * the problem. The black-list checks return a warning model only when the search finds a matching
 * black-listed customer; otherwise they return null. Leaving the editor goes through BeforeExit,
 * which deletes an empty saved order, discards changes, saves through DeliveryApplyChanges, or
 * aborts, depending on state and the user's answer.
 */
using System;
using System.Linq;
using System.Reactive;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.StopListSources;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Delivery;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using Brarovo.Framework.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Controllers
{
    internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController, IDisposable
    {
        #region IDeliveryEditController Members

        #region Model calculated properties

        /// <summary>
        /// Returns null without searching when the configured address show type is CITY,
        /// INTERNATIONAL or NOPOSTCODE, or when an existing delivery already at or past
        /// PrintedCashCheck brings no address the saved customer lacks. Otherwise it runs the
        /// black-list address search and builds a warning from the customer it finds.
        /// </summary>
        private ICustomerInBlackListWarningModel CheckCustomerInBlackListByAddresses()
        {
            var addressShowType = ServiceFactory.Instance.Config.CorporatedProps.AddressShowTypeSettings.AddressShowType;
            if (addressShowType.In(AddressShowType.CITY, AddressShowType.INTERNATIONAL, AddressShowType.NOPOSTCODE))
            {
                return null;
            }

            // Both address lists are wrapped in BlackListAddress and put into hash sets, so the
            // check below compares by BlackListAddress equality. For example, delivery {A, B}
            // against base {A, B, C} passes All; adding D to the delivery makes it fail, and the
            // search runs. An empty delivery list always passes All.
            var deliveryAddresses = delivery.Customer.Addresses
                .Select(a => new BlackListAddress(a))
                .ToHashSet();
            var baseCustomerAddresses = delivery.Customer.BaseCustomer.Addresses
                .Select(a => new BlackListAddress(a))
                .ToHashSet();
            // The status test compares the enums' numeric values, so any DeliveryOrderStatus
            // declared with a value at or above PrintedCashCheck counts as far enough along to
            // skip the check.
            if (!delivery.IsNew && deliveryAddresses.All(baseCustomerAddresses.Contains) && (int)delivery.DeliveryOrderStatus >= (int)DeliveryOrderStatus.PrintedCashCheck)
            {
                return null;
            }

            // Builds service-layer addresses that carry only the lines, house, building, flat,
            // street id and main flag; every other constructor argument is null. A missing street
            // becomes Guid.Empty.
            var addresses = delivery.Customer.Addresses
                .Select(a => new Brarovo.CashServer.Services.Data.Address(a.Line1, a.Line2, a.House, a.Building, a.Flat, null, null, null, null, null, null, a.Street?.Id ?? Guid.Empty, null, a.IsMain))
                .ToArray();
            // Streets are deduplicated with EntityEqualityComparer, so a street shared by several
            // addresses is passed to the search once.
            var streets = delivery.Customer.Addresses
                .Select(a => a.Street)
                .Distinct(EntityEqualityComparer.Default)
                .Cast<IStreetEntity>()
                .ToArray();
            var customerId = delivery.Customer.Id;
            // Runs the search behind a progress bar. The customer id and addresses are read into
            // locals first, so the lambda works with these values rather than reading delivery
            // again.
            var foundedCustomer = ViewManager.ExecuteWithProgressBar(() => Services.Search.SearchCustomerByAddresses(addresses, streets, inBlackList: true, customerId), BrdLocalResources.CheckCustomerInBlackList);
            if (foundedCustomer == null)
            {
                return null;
            }

            // Both the message text and the reason come from the customer the search returned, not
            // from the customer being edited.
            return ModelFactory.GetCustomerInBlackListWarningModel(String.Format(BrdLocalResources.CustomerAddressIsInBlackList, foundedCustomer.NameSurname()), foundedCustomer.BlackListReason);
        }

        /// <summary>
        /// Checks the card number the same way as the address check. It returns null for a blank
        /// card, and for an existing delivery at or past PrintedCashCheck whose card number still
        /// equals the saved customer's.
        /// </summary>
        private ICustomerInBlackListWarningModel CheckCustomerInBlackListByCardNumber()
        {
            if (delivery.Customer.CardNumber.IsNullOrWhiteSpace())
            {
                return null;
            }

            if (!delivery.IsNew && delivery.Customer.CardNumber.Equals(delivery.Customer.BaseCustomer.CardNumber) && (int)delivery.DeliveryOrderStatus >= (int)DeliveryOrderStatus.PrintedCashCheck)
            {
                return null;
            }

            var customerId = delivery.Customer.Id;
            var cardNumber = delivery.Customer.CardNumber;
            // Asks the search for at most one match; SingleOrDefault turns an empty result into
            // null, which ends the check.
            var foundedCustomer = ViewManager.ExecuteWithProgressBar(() =>
                Services.Search.SearchCustomersByCardMatch(cardNumber, 1, inBlackList: true, customerId).SingleOrDefault(),
                BrdLocalResources.CheckCustomerInBlackList);

            if (foundedCustomer == null)
            {
                return null;
            }

            return ModelFactory.GetCustomerInBlackListWarningModel(String.Format(BrdLocalResources.CustomerCardNumberIsInBlackList, foundedCustomer.NameSurname()), foundedCustomer.BlackListReason);
        }

        #endregion

        #region Check before save

        /// <summary>
        /// A closed delivery only needs its delivery data checked; the order is not validated. When
        /// both parts are invalid, one combined message is shown. The phone message replaces it
        /// only on the delivery-data tab with an invalid phone. Otherwise the data check runs
        /// first, and because of &amp;&amp; the order check runs only if it passes, so the user
        /// sees at most one failure message.
        /// </summary>
        private bool CheckIsValidBeforeSaveAndGoToFixIfNeed()
        {
            if (delivery.Status == DeliveryStatus.Closed)
            {
                return CheckIsValidDeliveryDataInputAndGoToFixIfNeed();
            }

            if (!delivery.IsValidDeliveryOrderInput && !delivery.IsValidDeliveryDataInput)
            {
                if (delivery.CurrentEditMode == DeliveryEditMode.OrderData || delivery.IsValidPhone)
                {
                    MessageBox.ShowOk(BrdLocalResources.DeliveryAndOrderAreInvalidBeforeSave, BrdLocalResources.DeliveryMessagesCaption);
                }
                else
                {
                    MessageBox.ShowOk(BrdLocalResources.DeliveryPhoneIsInvalidBeforeSave, BrdLocalResources.DeliveryMessagesCaption);
                }

                return false;
            }

            return CheckIsValidDeliveryDataInputAndGoToFixIfNeed() && CheckIsValidDeliveryOrderInputAndGoToFixIfNeed();
        }

        /// <summary>
        /// A missing order counts as valid. The order must also pass a payment rule: the total of
        /// external payments may not exceed the order total. For example, external payments of 600
        /// on a 500 total fail, and the message shows 600.
        /// </summary>
        private bool CheckIsValidDeliveryOrderInputAndGoToFixIfNeed()
        {
            if (delivery.Order == null)
            {
                return true;
            }

            var externalPaymentTotalSum = delivery.Order.PaymentItems.Where(p => p.IsExternal).Sum(p => p.Sum);
            var isValidPaymentSum = externalPaymentTotalSum <= delivery.Order.TotalSum;

            if (delivery.IsValidDeliveryOrderInput && isValidPaymentSum)
            {
                return true;
            }

            // On the order tab the message is informational only. On the delivery tab an OK/Cancel
            // prompt offers to switch to the order tab. Both cases return false, so saving stops
            // either way.
            switch (delivery.CurrentEditMode)
            {
                case DeliveryEditMode.OrderData:
                    MessageBox.ShowOk(
                        isValidPaymentSum ? BrdLocalResources.DeliveryOrderIsInvalidBeforeSave
                        : String.Format(BrdLocalResources.DeliveryOrderExternalPaymentsAreInvalidBeforeSaveFormat, externalPaymentTotalSum),
                        BrdLocalResources.DeliveryOrderMessagesCaption);
                    return false;
                case DeliveryEditMode.DeliveryData:
                    if (!isValidPaymentSum)
                    {
                        string message = String.Format(BrdLocalResources.DeliveryOrderExternalPaymentsAreInvalidBeforeSaveFormat, externalPaymentTotalSum);
                        if (MessageBox.ShowOkCancel($"{message} {BrdLocalResources.GoToOrderToFixQuestion}", BrdLocalResources.DeliveryOrderMessagesCaption))
                        {
                            delivery.CurrentEditMode = DeliveryEditMode.OrderData;
                        }
                    }
                    else if (MessageBox.ShowOkCancel($"{BrdLocalResources.DeliveryOrderIsInvalidBeforeSave} {BrdLocalResources.GoToOrderToFixQuestion}", BrdLocalResources.DeliveryOrderMessagesCaption))
                    {
                        delivery.CurrentEditMode = DeliveryEditMode.OrderData;
                    }

                    return false;
                default:
                    // Any edit mode other than the two tabs is rejected with an exception rather
                    // than treated as valid.
                    throw new NotSupportedException($"EditMode {delivery.CurrentEditMode} is not supported");
            }
        }

        /// <summary>
        /// Picks the most specific message for invalid delivery data. On the order tab the priority
        /// is field length, then marketing source, then a generic message, each offering to switch
        /// to the delivery tab. On the delivery tab the priority is phone, then length, then
        /// marketing source, then generic, shown as plain messages.
        /// </summary>
        private bool CheckIsValidDeliveryDataInputAndGoToFixIfNeed()
        {
            if (delivery.IsValidDeliveryDataInput)
            {
                return true;
            }

            switch (delivery.CurrentEditMode)
            {
                case DeliveryEditMode.OrderData:
                    // && binds tighter than ||, so the customer length check applies only when a
                    // customer is present; a null customer skips it.
                    if (!delivery.IsValidAddressFieldsLength || delivery.Customer != null && !delivery.Customer.IsValidFieldsLength)
                    {
                        if (MessageBox.ShowOkCancel($"{BrdLocalResources.DeliveryAddressLengthExceededBeforeSave} {BrdLocalResources.GoToDeliveryToFixQuestion}",
                            BrdLocalResources.DeliveryMessagesCaption))
                        {
                            delivery.CurrentEditMode = DeliveryEditMode.DeliveryData;
                        }
                    }
                    else if (!delivery.IsValidMarketingSource)
                    {
                        if (MessageBox.ShowOkCancel($"{BrdLocalResources.InputMarketingSource} {BrdLocalResources.GoToDeliveryToFixQuestion}", BrdLocalResources.DeliveryMessagesCaption))
                        {
                            delivery.CurrentEditMode = DeliveryEditMode.DeliveryData;
                        }
                    }
                    else if (MessageBox.ShowOkCancel($"{BrdLocalResources.DeliveryIsInvalidBeforeSave} {BrdLocalResources.GoToDeliveryToFixQuestion}", BrdLocalResources.DeliveryMessagesCaption))
                    {
                        delivery.CurrentEditMode = DeliveryEditMode.DeliveryData;
                    }

                    return false;
                case DeliveryEditMode.DeliveryData:
                    if (!delivery.IsValidPhone)
                    {
                        MessageBox.ShowOk(BrdLocalResources.DeliveryPhoneIsInvalidBeforeSave, BrdLocalResources.DeliveryMessagesCaption);
                    }
                    else if (!delivery.IsValidAddressFieldsLength || delivery.Customer != null && !delivery.Customer.IsValidFieldsLength)
                    {
                        MessageBox.ShowOk(BrdLocalResources.DeliveryLengthExceededBeforeSave, BrdLocalResources.DeliveryMessagesCaption);
                    }
                    else if (!delivery.IsValidMarketingSource)
                    {
                        MessageBox.ShowOk(BrdLocalResources.InputMarketingSource, BrdLocalResources.DeliveryMessagesCaption);
                    }
                    else
                    {
                        MessageBox.ShowOk(BrdLocalResources.DeliveryIsInvalidBeforeSave, BrdLocalResources.DeliveryMessagesCaption);
                    }

                    return false;
                default:
                    throw new NotSupportedException($"EditMode {delivery.CurrentEditMode} is not supported");
            }
        }

        #endregion

        #region Delivery deleting, cancelling etc

        /// <summary>
        /// Returns silently if the current user may not cancel. The storno route is taken only when
        /// the status is neither New nor Unconfirmed and payment is taken before sending; every
        /// other case uses the opened-order route. isConfirm is passed through unchanged.
        /// </summary>
        private void CancelDelivery(bool isConfirm = false)
        {
            if (!CanCurrentUserCancelDelivery())
            {
                return;
            }

            if (delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Unconfirmed) && delivery.PaymentBeforeSendDelivery)
            {
                CancelDeliveryWithStorno(isConfirm);
            }
            else
            {
                CancelDeliveryWithOpenedOrder(isConfirm);
            }
        }

        /// <summary>
        /// Chooses the confirmation status from the settings, the products and the time window.
        /// With confirmation disabled or missing settings, an Unconfirmed delivery is confirmed
        /// with the current local time. An order with undeletable products keeps its status
        /// untouched.
        /// </summary>
        private void UpdateDeliveryConfirmation(bool showInformation = false)
        {
            var confirmationSettings = delivery.DeliveryConfirmationSettings;
            if (confirmationSettings == null || !confirmationSettings.IsConfirmationEnabled)
            {
                if (delivery.Status == DeliveryStatus.Unconfirmed)
                {
                    delivery.SetConfirmed(DateTime.Now);
                }

                return;
            }

            if (delivery.Order != null && delivery.Order.GetUndeletableProducts().Any())
            {
                return;
            }

            if (!delivery.ConfirmAllowedByTime)
            {
                // Evaluation order matters here: UnconfirmDelivery runs for every New delivery
                // outside the allowed time, and the message appears only if that call returned
                // true and showInformation is set.
                if (delivery.Status == DeliveryStatus.New && deliveryOperationsController.UnconfirmDelivery(delivery) && showInformation)
                {
                    var duration = confirmationSettings.ConfirmAllowedIntervalDuration;
                    MessageBox.ShowOk(String.Format(BrdLocalResources.DeliveryIsSavedAsUnconfirmedDueToEarlyTimeFormat, TimeConverter.TimeSpanFormat(duration)),
                        BrdLocalResources.DeliveryMessagesCaption);
                }
            }
            else if (delivery.IsNew)
            {
                // Inside the allowed time, only new deliveries change. A zero interval duration
                // forces Unconfirmed; a nonzero one confirms a delivery that is Unconfirmed.
                // Existing deliveries inside the window keep their status.
                if (confirmationSettings.ConfirmAllowedIntervalDuration.Equals(TimeSpan.Zero))
                {
                    if (delivery.Status != DeliveryStatus.Unconfirmed)
                    {
                        deliveryOperationsController.UnconfirmDelivery(delivery);
                    }
                }
                else if (delivery.Status == DeliveryStatus.Unconfirmed)
                {
                    deliveryOperationsController.ConfirmDelivery(delivery);
                }
            }
        }

        #endregion

        #region Delivery save

        /// <summary>
        /// Needs both an order and a customer. The card discount path requires card info, a new
        /// delivery or a card number in the pending customer changes that differs from cardNumber,
        /// permission to apply the discount, and a successful binding. If any of these fails,
        /// including the binding itself, the plain add-customer call is tried instead. OrderIsDirty
        /// is set only when one of them succeeds.
        /// </summary>
        private void ApplyCustomerDiscountIfNeed(string cardNumber)
        {
            if (delivery.Order == null || delivery.Customer == null)
            {
                return;
            }

            var customerToApply = delivery.Customer.GetChanges();
            var cardInfo = delivery.Customer.CardInfo;

            if (cardInfo != null
                && (delivery.IsNew || customerToApply.CardNumber != cardNumber)
                && Controllers.GetDiscountOperations().CanApplyCustomerDiscountOrPriceCategoryToOrder(customerToApply, cardInfo)
                && Controllers.GetCustomerToOrderBindingController().TryFindAndAddCustomerWithApplyRmsDiscountsAndCategories(delivery.Order, cardInfo, customerToApply.ToCustomer(), null, false))
            {
                delivery.OrderIsDirty = true;
            }
            else if(Controllers.GetCustomerToOrderBindingController().TryAddCustomerToOrder(delivery.Order.Builder, customerToApply, false, false))
            {
                delivery.OrderIsDirty = true;
            }
        }

        /// <summary>
        /// Copies the delivery's marketing source to the customer only if the customer has none.
        /// For a non-self-service delivery with a valid address, it updates the customer's address
        /// that matches the remembered original, or adds a clone as a new main address.
        /// </summary>
        private void ApplyDeliveryDataToCustomer()
        {
            if (delivery.Customer == null)
            {
                return;
            }

            if (delivery.MarketingSource != null && delivery.Customer.MarketingSource == null)
            {
                delivery.Customer.MarketingSource = delivery.MarketingSource;
            }

            if (!delivery.IsSelfService && delivery.IsValidAddress)
            {
                var customerAddress = delivery.CustomerOriginalAddress != null
                    ? delivery.Customer.Addresses.FirstOrDefault(a => a.FieldsEqualsTo(delivery.CustomerOriginalAddress))
                    : null;

                if (customerAddress == null)
                {
                    var addressClone = delivery.Address.Clone();
                    delivery.Customer.Addresses.Add(addressClone);
                    delivery.Customer.SetMainAddress(addressClone);
                    // Pointing CustomerOriginalAddress at the customer's own address entry lets
                    // the next call find and update that entry instead of adding another copy.
                    delivery.CustomerOriginalAddress = addressClone;
                }
                else
                {
                    customerAddress.Assign(delivery.Address);
                    delivery.Customer.SetMainAddress(customerAddress);
                    delivery.CustomerOriginalAddress = customerAddress;
                }
            }
        }

        #endregion

        private void CancelChangesAndNavigateAfter(Action navigation)
        {
            // IsNew is read before BeforeExit, which may save or discard the delivery, so the
            // value reflects the state on entry.
            var isNew = delivery.IsNew;
            if (!BeforeExit())
            {
                return;
            }

            navigation();
            if (isNew)
            {
                // After leaving a delivery that was new, going back is disabled.
                ViewManager.DisableGoBack();
            }
        }

        /// <summary>
        /// Writes the builder fields and saves the base order under the controller's lock token
        /// before calling the plugin, so the plugin receives the stored entity together with that
        /// token.
        /// </summary>
        private void Events_PluginButtonClick(object sender, ModelEventArgs<IPluginButton> args)
        {
            var button = (args.Model as IPluginButton<ValueTuple<IDeliveryOrderEntity, ILockedObjectsToken>, Unit>);

            delivery.WriteDeliveryBuilderFields();

            var orderEntity = delivery.Builder.ToBaseOrder();
            orderEntity.Save(LockedObjectsToken);

            try
            {
                Log.DebugFormat("Calling plugin {0} for delivery order {1}", button.Caption, orderEntity.Id);
                ViewManager.ExecuteWithProgressBar(
                    changeMessage => button.OnClick((orderEntity, LockedObjectsToken), changeMessage),
                    AdditionalOperationsLocalResources.PerformPluginAction);
                Log.DebugFormat("Plugin {0} call executed.", button.Caption);
            }
            catch (SilentBrarovoException)
            {
            }
            catch (BrarovoException ex)
            {
                Log.Error("Plugin callback failed on delivery change.", ex);
            }

            // Reloads the stored entity after the plugin has run. The saved customer is passed
            // along only when the edited customer is neither new nor dirty; otherwise null is
            // passed.
            var deliveryEntityCopy = Services.FrontEntities.Get<IDeliveryOrderEntity>(orderEntity.Id);
            var customer = delivery.Customer != null && !delivery.Customer.IsNew && !delivery.Customer.IsDirty
                ? delivery.Customer.BaseCustomer
                : null;
            delivery.Update(deliveryEntityCopy, customer);
        }

        /// <summary>
        /// Returns true when the caller may leave the editor.
        /// </summary>
        private bool BeforeExit()
        {
            var lastSavedDeliveryOrderEntity = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(delivery.Builder.Id);
            // With the null-conditional, a missing saved entity yields null, and null == 0 is
            // false. So the delete branch runs only when a saved entity exists and both it and the
            // builder have zero items.
            if (lastSavedDeliveryOrderEntity?.Items.Count == 0 && delivery.Builder.Items.Count == 0)
            {
                Services.FrontEntities.Delete(lastSavedDeliveryOrderEntity, LockedObjectsToken);
                return true;
            }

            if (!delivery.HasUnappliedChanges)
            {
                CancelChangesInternal();
                return true;
            }

            // Yes returns whatever the save returns, so a failed save keeps the user in the
            // editor. No discards changes and leaves. Cancel, or a dialog closed without an answer
            // (None), keeps the user in the editor.
            switch (MessageBox.Show(CommonUILocalResources.SaveChangesBeforeExitQuestion, CommonUILocalResources.Confirm, MessageBoxButtons.YesNoCancel))
            {
                case DialogResult.Yes:
                    return DeliveryApplyChanges();
                case DialogResult.No:
                    CancelChangesInternal();
                    return true;
                case DialogResult.Cancel:
                    return false;
                case DialogResult.None:
                    return false;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Detaches the guest handler first. A new delivery is then removed from the service
        /// notifications and the opened-orders list. An existing one has its delivery and customer
        /// changes discarded and OrderIsDirty cleared.
        /// </summary>
        private void CancelChangesInternal()
        {
            if (delivery.Order != null)
            {
                delivery.Order.Guests.CollectionChanged -= DeliveryOrderGuestsCollectionChanged;
            }

            if (delivery.IsNew)
            {
                Services.Deliveries.NotifyNonSavedDeliveryOrderRemoved(delivery.Builder);
                ModelFactory.AllOrders.RemoveOpenedOrder(delivery.Builder.Id);
            }
            else
            {
                delivery.DiscardUnappliedChanges();
                delivery.Customer?.DiscardUnappliedChanges();
                delivery.OrderIsDirty = false;
                if (delivery.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
                {
                    // For Unconfirmed or New deliveries, the order is reloaded from the stored
                    // entity after the discard.
                    delivery.Order.Update(Services.FrontEntities.Get<IDeliveryOrderEntity>(delivery.Id));
                }
            }
        }

        /// <summary>
        /// A null token throws. OrderIsDirty is set in every call.
        /// </summary>
        public void Save(ILockedObjectsToken token, bool forceSave)
        {
            if (Equals(token, null))
            {
                throw new ArgumentNullException(nameof(token));
            }

            delivery.OrderIsDirty = true;

            // Without forceSave, the builder fields are written and the rebuilt base order is
            // passed to UpdateOrderSilent; nothing is saved in this path.
            if (!forceSave)
            {
                delivery.WriteDeliveryBuilderFields();

                var deliveryOrderEntity = delivery.Order.Builder.ToBaseOrder();
                Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(deliveryOrderEntity);
            }

            if (forceSave)
            {
                // With forceSave, the delivery is marked dirty first so that SaveChanges treats it
                // as changed.
                delivery.SetDirty(true);
                SaveChanges();
            }
        }

        /// <summary>
        /// Unsubscribes from the is-dirty wrapper only if one was created. It then detaches the
        /// property handlers, clears the order's DelayedSaveDelivery and guest handler, and calls
        /// the base disposal last.
        /// </summary>
        protected override void DisposeCore()
        {
            if (deliveryIsDirtyPropertyWrapper != null)
            {
                UnsubscribeFromIsDirtyPropertyChanges();
            }

            delivery.BraratroCard5DependentPropertyChanged -= BraratroCard5DependentPropertyChanged;
            delivery.SplitBetweenPersonsPropertyChanged -= SplitBetweenPersonsPropertyChanged;

            if (delivery.Order != null)
            {
                delivery.Order.DelayedSaveDelivery = null;
                delivery.Order.Guests.CollectionChanged -= DeliveryOrderGuestsCollectionChanged;
            }

            base.DisposeCore();
        }

        #endregion
    }
}
