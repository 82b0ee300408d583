/*
 * Drives the delivery-order workflow behind the operator screens: it creates a delivery for a
 * searched or given customer and opens its editor, assigns own or external couriers with debt
 * checks, prints delivery bills, and then sends, confirms, delivers, closes or undoes those steps.
 * Most actions first ask for a permission through MessageBox.ShowCheckPermission and stop when it
 * yields null. Sending runs SendSplitDeliveries, then SendDeliveryInternal, then
 * EnsureDeliveryCourierSelected with ChooseCourier and CheckCourierDebtAndChangeIfNeed, and then
 * prints the bill; the other orders of a split delivery are sent with the same courier. Changes to
 * a delivery model are grouped in BatchUpdate, stored with SaveChanges or Save under the caller's
 * ILockedObjectsToken, and reloaded into the model with Update. SearchCourierState reports
 * Selected, NotSelected, or None when a plugin notification or error stops the send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Deployment.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Data;
using Brarovo.Framework.Localization;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TakeAways;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Phoning;
using Brarovo.Telemetry;
using Mode = Brarovo.Data.Permission;
using IxteMex.Common.Ui.NotificationCenter;
using Address = Brarovo.CashServer.Services.Data.Address;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Delivery orders operations controller
    /// </summary>
    public sealed class DeliveryOperationsController : OperationsController, IDeliveryOperationsController
    {
        #region Public methods

        /// <summary>
        /// Finds or makes the customer for a new delivery from the search text, then hands off to
        /// the customer-based overload. Returning early here means no delivery is created at all.
        /// </summary>
        public void CreateDeliveryAndNavigateToIt(string search, DateTime? defaultDeliveryTime = null, bool allowSearch = true, bool? isSelfService = null)
        {
            ICustomerEntity customer;

            // A self-service delivery skips the customer lookup only when both the RMS setting and
            // the local delivery setting allow it; in that case the delivery starts with no
            // customer.
            if (isSelfService == true && Services.RmsConfig.EnableToCreateDeliveryWithoutCustomer.Value &&
                Services.Config.DeliverySettings.CreateSelfServiceDeliveryWithoutCustomer)
            {
                customer = null;
            }
            else
            {
                if (allowSearch)
                {
                    // The search text is passed by ref, so the lookup can change it; the possibly
                    // changed text is what reaches the overload below. The result pairs the
                    // customer with a flag that is false when the operator backed out.
                    var search2 = Controllers.GetCustomersOperations().SearchOrGetNewCustomerWithResult(ref search,
                        Services.RmsConfig.EnableToCreateDeliveryWithoutCustomer.Value);

                    // The flag is false when the operator cancelled the search, so no delivery is
                    // created.
                    if (!search2.Second)
                    {
                        return;
                    }

                    // The customer may still be null here when creating a delivery without a
                    // customer is enabled.
                    customer = search2.First;


                }
                else
                {
                    // With search disabled, a new customer entity is built with a fresh id from
                    // the raw text and converted to the customer interface.
                    customer = Services.DataFactory
                        .CreateCustomer(Guid.NewGuid(), search).ToCustomer();
                }

                // A blacklisted customer needs the operator to accept the warning popup; a false
                // answer cancels creation. Null customers skip this check.
                if (customer != null &&
                    customer.InBlackList &&
                    !ViewManager.ShowCustomerInBlackListWarningPopup(
                        ModelFactory.GetCustomerInBlackListWarningModel(
                            string.Format(BrdLocalResources.CustomerIsInBlackListFormat, customer.NameSurname()),
                            customer.BlackListReason)))
                {
                    // Manually cancelling creating new delivery
                    return;
                }
            }
            
            // When the customer is null, the overload uses the search text to fill in the phone
            // number or the customer name.
            CreateDeliveryAndNavigateToIt(customer, defaultDeliveryTime, search, isSelfService);
        }

        /// <summary>
        /// Locks a new delivery order, fills it from the customer or from the search text, and
        /// opens the delivery editor on it. The editor receives the holder's locked objects, and
        /// the holder is disposed when this method returns.
        /// </summary>
        public void CreateDeliveryAndNavigateToIt(ICustomerEntity customer, DateTime? defaultDeliveryTime = null, string searchString = null, bool? isSelfService = null)
        {
            // One timestamp serves as both the prepare time and the base of the default delivery
            // time, so the two stay consistent.
            var origPrepareTime = DateTime.Now;
            if (defaultDeliveryTime == null)
            {
                // The argument is true unless self-service was requested or the cafe is configured
                // for self-service only. The returned duration is in minutes.
                var terminalDeliveryDuration = Services.Deliveries.GetFrontDeliverySettings()
                    .GetTerminalDeliveryDurationOrDefault(isSelfService != true && Services.Config.DeliverySettings.ServiceType
                                                          != DeliverySettingsServiceType.SELF_SERVICE_ONLY);
                // Example: created at 12:00 with a 45-minute duration, the default delivery time
                // becomes 12:45.
                defaultDeliveryTime = origPrepareTime.Add(TimeSpan.FromMinutes(terminalDeliveryDuration));
            }

            var defaultCountryPhoneCode = Services.Config.CafeSetup.Instance.CountryPhoneCode;
            // A null isSelfService leaves the order type null when the delivery is created;
            // otherwise the default delivery or self-service type is looked up.
            var orderType = isSelfService == null ? null : Services.Orders.GetDefaultDeliveryOrderType(isSelfService.Value);

            using (var deliveryHolder = Services.Deliveries.CreateDelivery(origPrepareTime, defaultDeliveryTime.Value,
                CurrentUser, orderType, null))
            {
                // If the new delivery could not be locked, the method returns quietly and no
                // editor opens.
                if (!deliveryHolder.IsSuccessLock)
                {
                    return;
                }

                var deliveryBuilder = deliveryHolder.Target.CreateBuilder();
                // New deliveries start as "as soon as possible".
                deliveryBuilder.Delivery.IsAsap = true;
                deliveryBuilder.Delivery.CustomerId = customer?.Id;
                deliveryBuilder.Delivery.MarketingSource = customer?.MarketingSource;

                // NameSurname is only called when a customer exists; a null or blank name adds an
                // unnamed guest.
                string customerName = customer?.NameSurname();
                if (customerName.IsNullOrWhiteSpace())
                {
                    Services.Orders.AddGuest(deliveryBuilder);
                }
                else
                {
                    Services.Orders.AddGuest(deliveryBuilder, customerName);
                }

                // With no customer, the search string decides whether the text becomes the phone
                // number or the customer name.
                if (customer == null)
                {
                    searchString = searchString ?? string.Empty;
                    // A null search string becomes empty, which is not treated as a phone, so the
                    // branch below prefills the phone.
                    var isPhone = searchString.IsMatchFullOrWithoutCountryCodeOrShortNumber();

                    if (isPhone)
                    {
                        // The number is normalized with the current UI culture and the cafe's
                        // country code.
                        deliveryBuilder.Delivery.Phone = PhoneUtils.Normalize(
                            searchString, Localizer.Culture.Name, null, defaultCountryPhoneCode);
                    }
                    else
                    {
                        if (deliveryBuilder.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickup)
                        {
                            // Pickup order types get a placeholder number with the country code, as
                            // self-service deliveries do elsewhere.
                            deliveryBuilder.Delivery.Phone = PhoneUtils.GetFakePhoneNumber(defaultCountryPhoneCode);
                        }
                        else
                        {
                            // For other order types the phone starts as "+" followed by the
                            // country code, for example "+44", or stays null when no code is
                            // configured.
                            deliveryBuilder.Delivery.Phone = !string.IsNullOrEmpty(defaultCountryPhoneCode)
                                ? "+" + defaultCountryPhoneCode
                                : null;
                        }
                    }

                    // Text that is not a phone number becomes the customer name with its words
                    // capitalized; empty text leaves the name unset.
                    if (!isPhone && !string.IsNullOrEmpty(searchString))
                    {
                        deliveryBuilder.Delivery.CustomerName = searchString.CapitalizeWords();
                    }
                }
                else
                {
                    deliveryBuilder.Delivery.CustomerName = customer.Name;
                    // The customer's main phone is used when there is one; otherwise "+" and the
                    // country code are prefilled.
                    deliveryBuilder.Delivery.Phone = customer.GetMainPhone()?.Number ?? "+" + defaultCountryPhoneCode;
                }

                // Email and address are copied only from an existing customer.
                var email = customer?.GetMainEmail();

                if (email != null)
                {
                    deliveryBuilder.Delivery.Email = email.Value;
                }

                var address = customer?.GetMainAddress();
                // The address is skipped for self-service orders, which IsSelfService judges from
                // the builder's order type.
                if (address != null && !deliveryBuilder.IsSelfService())
                {
                    deliveryBuilder.Delivery.Address = address;
                }

                // The edit view receives the base order, the customer (possibly null) and the
                // locks held by the holder, so the editor keeps working under them.
                ViewManager.NavigateToDeliveryEdit(deliveryBuilder.ToBaseOrder(), customer, false, deliveryHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Opens the delivery editor for an existing delivery. A null model throws, and a user
        /// lacking all of the listed permissions gets no editor and no message.
        /// </summary>
        public void EditDelivery(IDeliveryInfoModel infoModel, bool fastClose = false)
        {
            if (infoModel == null)
            {
                throw new ArgumentNullException("infoModel");
            }

            // Any one of the five permissions is enough to open the editor.
            if (!CurrentUser.AllowedAny(Permission.CAN_EDIT_DELIVERY, Permission.CAN_APPROVE_DELIVERY, Permission.CAN_CLOSE_DELIVERY, Permission.DELIVERY_CANCEL_DELIVERY_ORDER, Permission.CAN_SET_ACTUAL_DELIVERY_TIME))
            {
                return;
            }
            
            // The customer is read from the order's delivery data rather than taken from the
            // caller.
            ViewManager.NavigateToDeliveryEdit(infoModel.BaseOrder, infoModel.BaseOrder.Delivery.GetCustomer(), fastClose);
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Settles the courier's balance through the delivery service when a delivery is finished.
        /// It runs only for a courier with a user account, a model with a builder, and a delivery
        /// that is not self-service.
        /// </summary>
        private void PayOutOnCourierIfNeed(IDeliveryModel delivery)
        {
            var user = delivery.Courier?.User;
            if (user == null)
            {
                return;
            }

            var builder = delivery.Builder;
            if (builder == null)
            {
                return;
            }

            if (delivery.IsSelfService)
            {
                return;
            }

            // The service call runs behind a progress bar and can change the progress message
            // while it works.
            ViewManager.ExecuteWithProgressBar(
                changeProgressBarMessage => Services.Deliveries.PayOutOnCourierIfNeed(builder, user, ViewManager.CallerDeterminator, changeProgressBarMessage: changeProgressBarMessage),
                PayInOutLocalResources.PayOutProcessing);

            // The service updates the debt on the builder, so the value is copied back to the
            // model for the view.
            delivery.CourierDebtSum = builder.Delivery.CourierDebtSum;
        }

        /// <summary>
        /// Counterpart of PayOutOnCourierIfNeed with the same guards, used when a delivery is set
        /// back to not delivered.
        /// </summary>
        private void PayInOnCourierIfNeed(IDeliveryModel delivery)
        {
            var user = delivery.Courier?.User;
            if (user == null)
            {
                return;
            }

            var builder = delivery.Builder;
            if (builder == null)
            {
                return;
            }

            if (delivery.IsSelfService)
            {
                return;
            }

            ViewManager.ExecuteWithProgressBar(
                changeProgressBarMessage => Services.Deliveries.PayInOnCourierIfNeed(builder, user, ViewManager.CallerDeterminator, changeProgressBarMessage: changeProgressBarMessage),
                PayInOutLocalResources.PayInProcessing);

            // Copies the debt the service stored on the builder back to the model.
            delivery.CourierDebtSum = builder.Delivery.CourierDebtSum;
        }

        /// <summary>
        /// Choose courier and assign delivery on that courier.
        /// </summary>
        /// <param name="delivery">Delivery to assign on courier.</param>
        private SearchCourierState ChooseCourier(IDeliveryModel delivery, SearchCourierViewMode searchCourierViewMode)
        {
            // Assigns the courier picked in the search popup. It returns the popup's state, or
            // NotSelected when permission is missing or the operator cancels a follow-up question.
            if(delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            // Either permission lets the user open the courier search; without them the user sees
            // a message and nothing changes.
            if(!CurrentUser.AllowedAny(Permission.CAN_ASSIGN_COURIERS, Permission.CAN_ASSIGN_COURIER_MYSELF))
            {
                MessageBox.ShowOk(BrdLocalResources.CanNotAssignCouriers, BrdLocalResources.ChooseCourier);

                return SearchCourierState.NotSelected;
            }

            // The search returns a pair of the picked courier and the state of the popup.
            var searchCourierResult = Controllers.GetCourierOperationsController().SearchCourier(searchCourierViewMode, delivery);

            // Courier not selected.
            if (!(delivery.IsCourierSelectedManually = searchCourierResult.Second == SearchCourierState.Selected))
            {
                // The assignment in the condition above sets IsCourierSelectedManually to true
                // only for a Selected result, so any other outcome also clears the flag before
                // returning.
                return searchCourierResult.Second;
            }

            var courier = searchCourierResult.First;

            // The stored entity is used to compare with what is being edited. It is null when the
            // order is not in the front entities, and then the stored-data checks below are
            // skipped.
            var order = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(delivery.Builder.Id);
            // An external courier service was picked.
            if (courier?.ExternalCourier != null)
            {
                var externalCourierServiceData = order?.Delivery.ExternalCourierServiceData;
                if (externalCourierServiceData != null)
                {
                    // The stored external request is still valid only when both the delivery time
                    // and the address match the stored order.
                    var isDataEqual =
                        delivery.DateTime == order.Delivery.DeliverTime &&
                        Address.AddressesEqualityComparer.Instance.Equals(delivery.Address.ToAddress(), order.Delivery.Address);

                    if (isDataEqual)
                    {
                        if (delivery.Courier?.IsExternalCourier ?? false)
                        {
                            // Used same external delivery's service, same delivery address, same delivery time.
                            // Do nothing.
                            return searchCourierResult.Second;
                        }

                        // Return to external delivery
                        delivery.ChangeCourier(new Courier(externalCourierServiceData));
                        return searchCourierResult.Second;
                    }
                }

                // The externally processed payment sum comes from the open order builder, else
                // from the locked order info, else 0.
                var paidSum = delivery.Order?.Builder.ProcessedExternallyPaymentsSum()
                              ?? delivery.LockedOrderInfo?.BaseOrder.ProcessedExternallyPaymentsSum()
                              ?? 0;

                // The question is asked only when an own courier is being replaced by an external
                // one and nothing has been paid externally; Cancel keeps the current courier. With
                // no courier at all, the comparison to false fails and no question is shown.
                if (delivery.Courier?.IsExternalCourier == false && paidSum == 0 &&
                    MessageBox.Show(
                        string.Format(BrdLocalResources.OrderDoesntHaveProcessedExternallyPaymentForEcsQuestionFormat, courier.ExternalCourier.Service.Name),
                        CommonUILocalResources.Warning, MessageBoxButtons.Cancel) == DialogResult.Cancel)
                {
                    return SearchCourierState.NotSelected;
                }

                // The courier data of the external service picked in the popup is assigned.
                var data = courier.ExternalCourier;

                delivery.ChangeCourier(new Courier(data));
                // Сброс данных об исполнении заявки в сервисе внешней курьерской службы
                delivery.RideStatus = null;
                delivery.RideEcsId = null;
            }
            else
            {
                // An own courier or no courier was picked.
                var currentRide = order?.Delivery.CurrentRide;

                if (currentRide != null)
                {
                    // Если оператор поменяет курьера на собственного доставщика обязательно запрашивать подтверждение отмены заявки,
                    // Заявка будет удалена
                    if (delivery.Courier?.ExternalCourier != null)
                    {
                        // The text depends on whether the ride is in a paid status (see
                        // GetRideCancelationMessage).
                        var emessage = GetRideCancelationMessage(currentRide, false);
                        if (MessageBox.Show(emessage, BrdLocalResources.CouriersAssignmentCaption, MessageBoxButtons.Cancel) ==
                            DialogResult.Cancel)
                        {
                            return SearchCourierState.NotSelected;
                        }
                    }
                }

                // A search result without a user clears the courier.
                delivery.ChangeCourier(courier?.User == null ? null : new Courier(courier.User));
            }

            // Reached after a courier is assigned; the popup's Selected state is returned.
            return searchCourierResult.Second;
        }

        /// <summary>
        /// Choose courier and assign delivery on that courier during ordering. Also pay in if courier with debts.
        /// </summary>
        /// <param name="delivery">Delivery to assign on courier.</param>
        /// <returns>Returns the courier search state.</returns>
        private SearchCourierState EnsureDeliveryCourierSelected(IDeliveryModel delivery, bool needCheckDebt, ILockedObjectsToken token)
        {
            // Makes sure a delivery about to be sent has a usable courier. It returns Selected
            // when the current courier can go as is, and otherwise walks the operator through
            // choosing one.
            if(delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            // An external courier with service data passes without session or debt checks.
            if (delivery.Courier != null && delivery.Courier.IsExternalCourierAndNotEmpty)
            {
                return SearchCourierState.Selected;
            }

            // Initial courier.
            var previousCourier = delivery.Courier?.User;

            // An own courier with an open personal session is accepted as is, with no debt check
            // at this point.
            if (previousCourier != null)
            {
                // If courier's shift is closed, we need to inform user and allow user to choose another courier.
                if (Services.Users.HasPersonalSession(previousCourier))
                {
                    return SearchCourierState.Selected;
                }

                // Otherwise the operator either goes on to choose a courier or cancels the send.
                if (!MessageBox.ShowVariant1Variant2(
                        string.Format(BrdLocalResources.CourierPersonalSessionIsClosed, delivery.Courier.Name),
                        UserPersonalPageLocalResources.PersonalSessionTitle, BrdLocalResources.ChooseCourier, CommonUILocalResources.CANCEL))
                {
                    return SearchCourierState.NotSelected;
                }

                // The previous courier's debt is checked before the popup opens. With
                // needCheckDebt false and the model still holding that courier, the check passes
                // without asking.
                if (!CheckCourierDebtAndChangeIfNeed(delivery, previousCourier, needCheckDebt, token))
                {
                    return SearchCourierState.NotSelected;
                }

            }

            // The popup offers "do not assign" as its custom button, whatever state came back from the previous checks.
            var state = ChooseCourier(delivery, SearchCourierViewMode.ShowOnlyDoNotAssignButton);

            // This check always runs with needCheckDebt true, and it receives the courier now held
            // by the model. When there is no courier it passes at once.
            if (!CheckCourierDebtAndChangeIfNeed(delivery, delivery.Courier?.User, true, token))
            {
                // A refused debt check stops the send even if the popup reported Selected.
                return SearchCourierState.NotSelected;
            }

            // Success.
            return state;
        }

        /// <summary>
        /// Print bill for delivery.
        /// </summary>
        /// <param name="delivery">Delivery to print bill.</param>
        /// <param name="token">LockedObjectsToken token.</param>
        public void PrintDeliveryBill(IDeliveryModel delivery, ILockedObjectsToken token)
        {
            // Prints the bill in interactive mode and then saves the order. A reprint of a bill
            // that is still actual needs the reprint permission.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            // A null from the permission popup means it was denied or cancelled, so nothing is
            // printed.
            if (delivery.IsPrintedBillActual &&
                MessageBox.ShowCheckPermission(Permission.CAN_PRINT_BILL_AGAIN, true, false, null) == null)
            {
                return;
            }

            // Model notifications are grouped until printing, saving and reloading are done.
            using (delivery.BatchUpdate())
            {
                // silentMode is false, so printing runs in interactive mode.
                PrintDeliveryBillInternal(delivery.Builder, token, false);
                var deliveryOrder = delivery.Builder.ToBaseOrder();
                // Saving the order under the token and then reloading it into the model keeps the
                // view in step with the stored bill flags.
                deliveryOrder.Save(token);
                delivery.Update(deliveryOrder, deliveryOrder.Delivery.GetCustomer());
            }
        }
        
        /// <summary>
        /// Lets the operator change the courier of a delivery and returns true only when a courier
        /// was selected and passed the debt check. It is also called from
        /// CheckCourierDebtAndChangeIfNeed with isCheckPermission false.
        /// </summary>
        public bool DeliverySelectCourier(IDeliveryModel delivery, ILockedObjectsToken token, bool isCheckPermission = true)
        {
            // A delivery that is already on its way needs the reprint permission, because changing
            // its courier leads to a bill reprint below.
            var isSend = delivery.Status == DeliveryStatus.OnWay;
            if (isSend && isCheckPermission && MessageBox.ShowCheckPermission(
                    Permission.CAN_PRINT_BILL_AGAIN, true, false, null) == null)
            {
                return false;
            }

            var oldCourier = delivery.Courier?.User;
            // On the way, the popup only offers Cancel; otherwise it also offers resetting the
            // courier.
            var state = ChooseCourier(delivery, isSend ? SearchCourierViewMode.ShowOnlyCancelButton : SearchCourierViewMode.ShowResetCourierButton);

            // Search courier successfully.
            if (state == SearchCourierState.Selected)
            {
                // If the new courier's debt is refused, the previous courier, or none, is put back
                // and the method returns false.
                if (!CheckCourierDebtAndChangeIfNeed(delivery, delivery.Courier?.User, true, token))
                {
                    delivery.ChangeCourier(oldCourier == null ? null : new Courier(oldCourier));
                    return false;
                }
            }

            // For a delivery already on its way, the new courier is saved and the bill is printed
            // again.
            if (state == SearchCourierState.Selected && isSend)
            {
                delivery.SaveChanges(token);

                var orderBuilder = delivery.Builder;
                if (orderBuilder.Delivery.BillPrinted)
                {
                    // Marking an earlier bill as no longer actual makes the print step below
                    // refresh BillDateTime and the bill flags, and print stickers again when they
                    // are printed with the bill.
                    orderBuilder.Delivery.IsPrintedBillActual = false;
                }

                AutomaticallyPrintDeliveryBill(delivery.Builder, token);
                var deliveryOrder = orderBuilder.ToBaseOrder();
                deliveryOrder.Save(token);
                delivery.Update(deliveryOrder, deliveryOrder.Delivery.GetCustomer());
            }

            // False is also returned for a delivery that is not on its way when no courier was
            // selected.
            return state == SearchCourierState.Selected;
        }

        /// <summary>
        /// Prints the bill silently only when the current bill is not actual, then saves the order
        /// and reloads the model.
        /// </summary>
        public void AutomaticallyPrintDeliveryBillIfNeed(IDeliveryModel deliveryModel, ILockedObjectsToken token)
        {
            var orderBuilder = deliveryModel.Builder;

            if (orderBuilder.Delivery.IsPrintedBillActual)
            {
                return;
            }

            AutomaticallyPrintDeliveryBill(orderBuilder, token);
            var deliveryOrder = orderBuilder.ToBaseOrder();
            deliveryOrder.Save(token);
            deliveryModel.Update(deliveryOrder, deliveryOrder.Delivery.GetCustomer());
        }

        /// <summary>
        /// Method should be called prior to sending a delivery.
        /// </summary>
        public void AutomaticallyPrintDeliveryBill(IDeliveryOrderBuilder orderBuilder, ILockedObjectsToken token, IUser user = null)
        {
            // Always prints, in silent mode, whatever the bill flags say; the caller decides
            // whether a reprint is needed.
            PrintDeliveryBillInternal(orderBuilder, token, true, user);
        }

        /// <summary>
        /// Prints the delivery bill, sending any unprinted kitchen items first for new deliveries,
        /// then updates the bill flags and prints stickers when they are configured to go with the
        /// bill.
        /// </summary>
        private void PrintDeliveryBillInternal(IDeliveryOrderBuilder orderBuilder, ILockedObjectsToken token, bool silentMode, IUser user = null)
        {
            // Captured before the flags below change, so the sticker step knows whether an actual
            // bill already existed.
            var deliveryBillPreviouslyPrinted = orderBuilder.Delivery.IsPrintedBillActual;

            // For a new delivery, items not yet printed are sent to the kitchen before the bill is
            // printed.
            if (orderBuilder.Delivery.Status == DeliveryStatus.New)
            {
                var notPrintedItems = Services.Orders.GetNotPrintedItems(orderBuilder).ToList();
                if (notPrintedItems.Any())
                {
                    Controllers.GetOrderOperations().CheckAndPrint(orderBuilder, notPrintedItems, token,
                        ViewManager.PermissionChecker, ViewManager.BackgroundRunner, user, true);
                }
            }

            var customer = orderBuilder.Delivery.GetCustomer();
            // The silentMode flag decides whether printing runs interactively.
            PrintManager.PrintDeliveryBill(orderBuilder, customer, silentMode);

            // The flags are set when no bill was printed yet or the printed one is no longer
            // actual. Example: after a courier change sets IsPrintedBillActual to false,
            // BillDateTime is refreshed to now.
            if (!orderBuilder.Delivery.BillPrinted || !orderBuilder.Delivery.IsPrintedBillActual)
            {
                // Bill flags may not be set on a delivered, closed or cancelled delivery; the bill
                // has already been printed at that point.
                if (orderBuilder.Delivery.Status.IsDeliveredClosedOrCancelled())
                {
                    throw new InvalidOperationException($"Cannot set bill printed to delivery in status {orderBuilder.Delivery.Status}");
                }

                orderBuilder.Delivery.BillDateTime = DateTime.Now;
                orderBuilder.Delivery.BillPrinted = true;
                orderBuilder.Delivery.IsPrintedBillActual = true;
            }

            // Stickers are printed only when configured to print with the bill. The flag captured
            // above and silent mode are passed along with the cooking items.
            if (Services.Config.DeliverySettings.DeliveryStickerPrintTimeOption == DeliveryStickerPrintTimeOption.AT_DELIVERY_BILL)
            {
                // print stickers only if delivery bill is not printed or bill print actual flag was set to false
                Services.Orders.PrintDeliveryStickers(orderBuilder, customer,
                    Services.Orders.GetIncludedItems(orderBuilder).OfType<ICookingOrderItem>().ToList(), deliveryBillPreviouslyPrinted, silentMode);
            }
        }

        /// <summary>
        /// Sends delivery after order payment or by sending delivery without order (for example non-cash payment).
        /// Should be called under the same lockedObjectsToken where delivery is locked.
        /// </summary>
        /// <param name="delivery">Delivery model to be sent</param>
        /// <param name="checkManageDeliveryPermissions">True if should check permissions</param>
        /// <param name="token">LockedObjectsToken</param>
        /// <returns>True if user had selected courier and delivery was sent successfully</returns>
        public bool SendDeliveryWithPaidOrder(IDeliveryModel delivery, bool checkManageDeliveryPermissions, ILockedObjectsToken token)
        {
            // Sends a delivery whose order is paid, together with the other orders of its split
            // delivery. It returns true only when a courier was selected; the caller's token must
            // hold the delivery's lock.
            if (checkManageDeliveryPermissions && !CanCurrentUserManageDelivery())
            {
                return false;
            }

            using (delivery.BatchUpdate())
            {
                // Only Selected counts as success; NotSelected and None both give false.
                return SendSplitDeliveries(delivery, token) == SearchCourierState.Selected;
            }
        }

        /// <summary>
        /// This overload always asks for the delivery-management permission.
        /// </summary>
        public bool SendDeliveryWithPaidOrder(IDeliveryModel delivery, ILockedObjectsToken token)
        {
            using (delivery.BatchUpdate())
            {
                return SendDeliveryWithPaidOrder(delivery, true, token);
            }
        }

        /// <summary>
        /// Sends delivery order without payment. Applied where app user had loaded delivery order and wants to send it.
        /// </summary>
        /// <param name="delivery">Delivery order to be sent.</param>
        /// <param name="token">LockedObjectsToken</param>
        /// <returns>True if user had selected courier and delivery was sent successfully</returns>
        public bool SendDeliveryWithoutPaymentOrder(IDeliveryModel delivery, ILockedObjectsToken token)
        {
            // Sends a delivery whose order was not paid: permission first, then the order bill,
            // then the send.
            if (!CanCurrentUserManageDelivery())
            {
                return false;
            }

            // The order bill step must succeed; if it returns false, nothing is sent.
            if (!Controllers.GetOrderOperations().OrderBill(delivery.Order, token))
            {
                return false;
            }

            using (delivery.BatchUpdate())
            {
                // костыль, чтобы обновить delivery во всех формах, иначе depend-конверторы работают не корректно
                var customer = delivery.BaseDelivery.GetCustomer();
                // The model is reloaded from the stored entity after billing, and the customer is
                // read before the reload and passed back in.
                delivery.Update(Services.FrontEntities.Get<IDeliveryOrderEntity>(delivery.Id), customer);
                // The model is put into its waiting state and saved before the send is attempted.
                delivery.BeginWait();
                delivery.SaveChanges(token);
                // Any result other than None, NotSelected included, saves again, reloads the model
                // and returns true. Split orders are not sent on this path.
                if (SendDeliveryInternal(delivery, token, true) != SearchCourierState.None)
                {
                    delivery.SaveChanges(token);
                    var deliveryOrder = Services.FrontEntities.Get<IDeliveryOrderEntity>(delivery.Builder.Id);
                    delivery.Update(deliveryOrder, customer);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Method should be called after delivery order closing to handle delivery closing and send delivery for orders paid without delivery send.
        /// Should be called under the same lockedObjectsToken where delivery is locked.
        /// </summary>
        /// <param name="delivery">Delivery order model associated with closed order</param>
        /// <param name="externalCashDrawer">Cash drawer where delivery order was closed</param>
        /// <param name="isLastOrderPaid">True if last order of split delivery was paid</param>
        /// <param name="token">LockedObjectsToken</param>
        /// <returns>True if order was closed or send successfully</returns>
        public bool ProcessDeliveryAfterOrderClose(IDeliveryModel delivery, ICashDrawer externalCashDrawer,
            bool isLastOrderPaid, ILockedObjectsToken token)
        {
            // Called after an order of a delivery is closed: a delivery still waiting is sent, and
            // any other delivery is closed.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (delivery.Status == DeliveryStatus.Waiting)
            {
                // Waiting deliveries go through sending; isLastOrderPaid matters only there.
                return SendDeliveryAfterOrderClose(delivery, externalCashDrawer, isLastOrderPaid, token);
            }
            else
            {
                // In this branch the result of closing is not reported; the method returns true
                // even if closing stopped.
                CloseDeliveryAfterOrderClose(delivery, externalCashDrawer, token);
                return true;
            }
        }

        /// <summary>
        /// Handles a delivery whose order was just paid: it may print the bill, sends self-service
        /// deliveries at once and closes them, and sends courier deliveries only after the last
        /// split order is paid.
        /// </summary>
        private bool SendDeliveryAfterOrderClose(IDeliveryModel delivery, ICashDrawer externalCashDrawer,
            bool isLastOrderPaid, ILockedObjectsToken token)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }
            
            using (delivery.BatchUpdate())
            {
                // The bill is printed at payment only when the delivery is not also paid at close
                // time.
                if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT &&
                    Services.Config.DeliveryPaymentTimeOption != Brarovo.Data.DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
                {
                    AutomaticallyPrintDeliveryBillIfNeed(delivery, token);
                }

                // The method is called only when one of the orders has been paid.
                // If this is a self-service delivery, we need to send it immediately before paying the next orders. RMS-3658.
                if (delivery.IsSelfService)
                {
                    // For self-service the courier step is skipped, so a NotSelected result can
                    // only come from the logistics question; this path treats it as an error.
                    var result = SendDeliveryInternal(delivery, token);
                    if (result == SearchCourierState.None)
                    {
                        return false;
                    }

                    if (result == SearchCourierState.NotSelected)
                    {
                        throw new InvalidOperationException($"Unexpected {nameof(SearchCourierState)} value for self-service delivery: {result}");
                    }

                    // The sent state is saved before closing, and the closed state is saved after
                    // it.
                    delivery.SaveChanges(token);
                    CloseDelivery(delivery, externalCashDrawer);
                    delivery.SaveChanges(token);
                    return true;
                }

                // Saved before the split check so the paid order is stored even when sending waits
                // for other orders.
                delivery.SaveChanges(token);

                if (!isLastOrderPaid)
                {
                    // Need to close all orders of split delivery before delivery sending
                    return true;
                }
                
                // The debt check is skipped for a courier that is unchanged since payment; any
                // result other than None is reported as success.
                var result2 = SendSplitDeliveries(delivery, token, needCheckDebt: false);
                return result2 != SearchCourierState.None;
            }
        }

        /// <summary>
        /// Reloads the delivery from the stored order, closes it, and saves only when closing
        /// succeeded.
        /// </summary>
        private void CloseDeliveryAfterOrderClose(IDeliveryModel delivery, ICashDrawer externalCashDrawer, ILockedObjectsToken token)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }
            
            // The stored entity is read before the model is updated, and the customer comes from
            // the model's current delivery.
            var orderDb = Services.FrontEntities.Get<IDeliveryOrderEntity>(delivery.Builder.Id);
            var customer = delivery.BaseDelivery.GetCustomer();

            // костыль, чтобы обновить delivery во всех формах, иначе depend-конверторы работают не корректно
            delivery.Update(orderDb, customer);

            using (delivery.BatchUpdate())
            {
                // If closing returns false, nothing is saved and the model keeps its reloaded
                // state.
                if (CloseDelivery(delivery, externalCashDrawer))
                {
                    delivery.SaveChanges(token);
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Sends the given delivery and, once it has a courier, sends every other waiting open
        /// order of the same split delivery with that courier.
        /// </summary>
        private SearchCourierState SendSplitDeliveries(IDeliveryModel delivery, ILockedObjectsToken token, bool needCheckDebt = true)
        {
            // If the main delivery is not sent with a courier, no split order is touched and its
            // state is returned.
            var result = SendDeliveryInternal(delivery, token, needCheckDebt);
            if (result != SearchCourierState.Selected)
            {
                return result;
            }

            // The courier is saved before it is copied to the other split orders.
            delivery.SaveChanges(token);

            // The courier is copied to the other split orders first, so each temporary model below
            // already holds it when it is sent.
            Services.Deliveries.UpdateCourierOnSplitDeliveries(delivery.Builder, delivery.Courier, CurrentUser, token);

            // Only other orders that are still open and whose delivery is waiting are sent. The
            // list is built with ToArray before the loop, as sending changes the statuses the
            // filter reads.
            foreach (var splitDeliveryOrder in Services.Deliveries.GetSplitDeliveryOrders(delivery.Builder.ToBaseOrder())
                .Where(order => order.Id != delivery.Builder.Id)
                .Where(o => o.Status != OrderStatus.CLOSED && o.Delivery.Status == DeliveryStatus.Waiting)
                .ToArray())
            {
                // Each split order gets a temporary model that is disposed after saving. Plugin
                // notifications are skipped, and the send result is not checked.
                using (var deliveryModel = ModelFactory.CreateDelivery(splitDeliveryOrder, splitDeliveryOrder.Delivery.GetCustomer()))
                {
                    SendDeliveryInternal(deliveryModel, token, skipNotification: true);
                    deliveryModel.SaveChanges(token);
                }
            }

            return SearchCourierState.Selected;
        }

        /// <summary>
        /// Performs one send. A non-self-service delivery needs a courier first; the logistics
        /// question and plugin notifications can then stop the send, the bill is printed if needed,
        /// and finally the model is marked as sent.
        /// </summary>
        private SearchCourierState SendDeliveryInternal(IDeliveryModel delivery, ILockedObjectsToken token, bool needCheckDebt = true, bool skipNotification = false)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            // Self-service deliveries skip courier selection entirely.
            if (!delivery.IsSelfService)
            {
                var status = EnsureDeliveryCourierSelected(delivery, needCheckDebt, token);
                if (status != SearchCourierState.Selected)
                {
                    return status;
                }
            }

            // The stored entity, not the model, is used for the same-route question and the delay
            // event.
            var order = Services.FrontEntities.Get<IDeliveryOrderEntity>(delivery.Builder.Id);
            // Choosing Wait in the logistics question gives NotSelected.
            if (!ShowLogisticsNotificationMessageIfNeeded(order))
            {
                return SearchCourierState.NotSelected;
            }

            // The model is saved before the plugins run, and the plugins receive the entity
            // reloaded by id.
            if (!skipNotification && Services.ApiExtensions.Notifications.HasBeforeDeliverySendHandlers)
            {
                delivery.SaveChanges(token);
                var baseOrder = delivery.Builder.ToBaseOrder();

                IReadOnlyCollection<string> notifications;
                try
                {
                    // Plugins can report progress text through this subject, which the progress
                    // bar shows as messages.
                    using (var messages = new Subject<string>())
                    {
                        notifications = ViewManager.ExecuteWithProgressBar(
                            () => Services.ApiExtensions.Notifications.OnBeforeDeliverySend(
                                Services.FrontEntities.Get<IDeliveryOrderEntity>(baseOrder.Id), messages.OnNext),
                            CommonUILocalResources.PleaseWait,
                            messages: messages);
                    }
                }
                catch (Exception e)
                {
                    // A plugin exception is logged and shown, and the send stops with None.
                    Log.Error("Unexpected exception from plugin in BeforeDeliverySend", e);
                    MessageBox.ShowError(e.Message);
                    return SearchCourierState.None;
                }

                // Any returned notification blocks the send; all of them are shown in one error
                // box, one per line.
                if (notifications.Count > 0)
                {
                    MessageBox.ShowError(string.Join(Environment.NewLine, notifications));
                    return SearchCourierState.None;
                }
            }

            // If after courier selection, bill hasn't printed yet, print it before delivery is sent
            if (!delivery.IsPrintedBillActual &&
                Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
            {
                // Model changes are saved first, and the bill is then printed only if it is not
                // actual.
                delivery.SaveChanges(token);
                AutomaticallyPrintDeliveryBillIfNeed(delivery, token);
            }

            Services.Deliveries.FireDelayPredictionEventIfNeed(order, CurrentUser);

            // The model is marked as sent; callers persist it afterwards with SaveChanges.
            delivery.SendDelivery();
            return SearchCourierState.Selected;
        }

        /// <summary>
        /// Decides whether a courier may be used given their debt, asking the operator as needed.
        /// It returns true to go on; on false it records a failure reason for telemetry where the
        /// operator declined.
        /// </summary>
        public bool CheckCourierDebtAndChangeIfNeed(IDeliveryModel delivery, IUser courier, bool needCheckDebt, ILockedObjectsToken token, bool isPayDelivery = false)
        {
            // No courier means there is nothing to check.
            if (courier == null)
            {
                return true;
            }

            var previousCourier = delivery.Courier?.User;

            // With needCheckDebt false, the check is skipped only when the courier is the one
            // already on the delivery.
            if (!needCheckDebt && courier == previousCourier)
            {
                return true;
            }

            // The result pairs a flag with a message: (true, null) passes; (true, message) asks OK
            // or Cancel; (false, message) offers OK, choosing another courier, or Cancel.
            var checkCourierDebtResult = Services.Deliveries.CheckCourierDebt(delivery.Builder.ToBaseOrder(), courier, isPayDelivery);
            if (checkCourierDebtResult.First && checkCourierDebtResult.Second == null)
            {
                return true;
            }

            if (checkCourierDebtResult.First)
            {
                // Courier's debt is more that maximum.
                var approveCourierWithMaxDebt = MessageBox.ShowOkCancel(checkCourierDebtResult.Second, WaiterDebtLocalResources.DebtTitle);
                // Declining records the message plus the cancel caption as the activity's failure
                // reason.
                if (!approveCourierWithMaxDebt)
                {
                    BrarovoActivity.SetFailureReason(checkCourierDebtResult.Second + " - " +
                                                   CommonUILocalResources.CANCEL);
                }

                return approveCourierWithMaxDebt;

            }

            // The answer is true for OK, false for choosing another courier, and null when the box
            // is cancelled.
            var result = MessageBox.ShowVariant1Variant2Cancel(checkCourierDebtResult.Second, WaiterDebtLocalResources.DebtTitle, CommonUILocalResources.OK, BrdLocalResources.ChooseCourier);

            // Close message box with cancel result.
            if (result == null)
            {
                BrarovoActivity.SetFailureReason(checkCourierDebtResult.Second + " - " +
                                               CommonUILocalResources.CANCEL);
                return false;
            }
            // Choose courier was selected.
            if (!result.Value)
            {
                // Choosing another courier reopens the courier popup without the reprint
                // permission check; that call runs the debt check again for the new pick.
                if (!DeliverySelectCourier(delivery, token, false))
                {
                    BrarovoActivity.SetFailureReason(
                        $"{nameof(DeliverySelectCourier)} returned false");
                    return false;
                }

                delivery.SaveChanges(token);
                return true;
            }

            // Accepting a courier whose debt is over the maximum needs an authorized user. The
            // approval assigns the courier, saves it, and logs both user ids.
            var authData = MessageBox.ShowCheckPermission(Permission.CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM, false, false, null);
            if (authData != null)
            {
                delivery.ChangeCourier(new Courier(courier));
                delivery.SaveChanges(token);
                Log.InfoFormat($"Courier {courier.Id} has debt more than maximum. Approved by {authData.User.Id}.");
            }
            else
            {
                BrarovoActivity.SetFailureReason("CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM - Check permission returned false");
            }

            return authData != null;
        }

        /// <summary>
        /// Asks whether to send now when other unsent deliveries share this courier and some may
        /// still be cooking. It returns true to send and false to wait.
        /// </summary>
        private static bool ShowLogisticsNotificationMessageIfNeeded(IDeliveryOrder order)
        {
            var notSentDeliveriesInSameRoute = GetNotSentDeliveriesInSameRoute(order);

            if (notSentDeliveriesInSameRoute.IsEmpty())
            {
                return true;
            }

            // Max over these nullable times ignores nulls and is null only when no delivery has an
            // estimate.
            var latestPredictedCookingCompletedTime = notSentDeliveriesInSameRoute.Max(d => d.GetEstimatedCookingCompletedTime(calculateOnlyIfAllItemsCookingStarted: false));

            if (latestPredictedCookingCompletedTime == null)
            {
                return true;
            }

            // Example: a latest estimate of 12:20 at 12:05 shows 15 minutes; an estimate already
            // past gives a negative span.
            var timeSpan = latestPredictedCookingCompletedTime.Value - DateTime.Now;
            var message = string.Format(BrdLocalResources.AnotherCookingStartedDeliveriesAssignedOnCourierFormat,
                BrdLocalResources.DeliveryOrderStatusCookingStarted, timeSpan.TimeSpanFormat(false));
            // The Send button returns true and the Wait button returns false.
            return MessageBox.ShowVariant1Variant2(message, BrdLocalResources.CouriersAssignmentCaption,
                BrdLocalResources.SendButtonCaption, BrdLocalResources.WaitButtonCaption);
        }

        /// <summary>
        /// Lists other deliveries assigned to the same courier that are still new or waiting,
        /// leaving out those whose courier was picked manually.
        /// </summary>
        private static IReadOnlyList<IDeliveryOrder> GetNotSentDeliveriesInSameRoute(IDeliveryOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Without a courier the route is empty, so the logistics question is never shown.
            if (order.Delivery.Courier == null)
            {
                return Array.Empty<IDeliveryOrder>();
            }

            return Services.FrontEntities.GetAll<IDeliveryOrderEntity>(o =>
                o.Id != order.Id && !o.Delivery.IsCourierSelectedManually && order.Delivery.Courier.Equals(o.Delivery.Courier)
                && o.Delivery.Status.In(DeliveryStatus.New, DeliveryStatus.Waiting));
        }

        /// <summary>
        /// Method tries to open popup asking to enter pin-code.
        /// </summary>
        /// <returns>True if pin-code was entered correctly, otherwise false.</returns>
        private static bool CanCurrentUserManageDelivery()
        {
            // Uses the approve-delivery permission for sending.
            return MessageBox.ShowCheckPermission(Permission.CAN_APPROVE_DELIVERY, false, false, null) != null;
        }

        /// <summary>
        /// Method tries to open popup asking to enter pin-code.
        /// </summary>
        /// <returns>True if pin-code was entered correctly, otherwise false.</returns>
        public bool CanCurrentUserCloseDelivery()
        {
            return MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_DELIVERY, false, false, null) != null;
        }

        private static bool CanCurrentUserSetActualDeliveryTime()
        {
            // Asks for the permission to set the actual delivery time; a null popup result means
            // it was denied.
            return MessageBox.ShowCheckPermission(Permission.CAN_SET_ACTUAL_DELIVERY_TIME, false, false, null) != null;
        }

        /// <summary>
        /// Cancels delivery closing.
        /// </summary>
        /// <param name="delivery">DeliveryModel</param>
        /// <param name="showConfirmation">If true, confirmation popup will be shown.</param>
        public void CancelCloseDelivery(IDeliveryModel delivery, bool showConfirmation)
        {
            // Undoes the closing of a delivery after an optional confirmation and the permission
            // to reverse closed orders.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (showConfirmation && !MessageBox.ShowOkCancel(BrdLocalResources.DeliveryCancelCloseQuestion, BrdLocalResources.DeliveryCancelClose))
            {
                return;
            }

            if (MessageBox.ShowCheckPermission(Permission.CAN_STORN_CLOSED_ORDERS) == null)
            {
                return;
            }

            delivery.CancelClose();
        }

        /// <summary>
        /// Reverts a sent delivery through the delivery service under the given token after a
        /// confirmation and approval permission. Both the model and the token are required.
        /// </summary>
        public void CancelSendDelivery(IDeliveryModel delivery, bool showConfirmation, ILockedObjectsToken token)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            if (showConfirmation && !MessageBox.ShowOkCancel(BrdLocalResources.DeliveryCancelSendQuestion, BrdLocalResources.DeliveryCancelSend))
            {
                return;
            }

            if (MessageBox.ShowCheckPermission(Permission.CAN_APPROVE_DELIVERY) == null)
            {
                return;
            }

            using (delivery.BatchUpdate())
            {
                // The customer is read before the service changes the builder, and it is passed
                // back when the model reloads.
                var oldCustomer = delivery.BaseDelivery.GetCustomer();

                var builder = delivery.Builder;
                // The service works on the builder directly, so the model is refreshed from it
                // afterwards.
                Services.Deliveries.CancelSend(builder, CurrentUser, token);

                delivery.Update(builder.ToBaseOrder(), oldCustomer);
            }
        }

        /// <summary>
        /// Sets a delivered delivery back to not delivered after an optional confirmation and the
        /// approval permission.
        /// </summary>
        public void CancelDeliverDelivery(IDeliveryModel delivery, bool showConfirmation)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (showConfirmation && !MessageBox.ShowOkCancel(
                    BrdLocalResources.DeliveryCancelDeliverQuestion, BrdLocalResources.DeliveryCancelDeliver))
            {
                return;
            }

            if (MessageBox.ShowCheckPermission(Permission.CAN_APPROVE_DELIVERY, false, false, null) == null)
            {
                return;
            }
            
            // The courier pay-in runs before the status change, just as DeliverDelivery runs the
            // pay-out before SetDelivered.
            PayInOnCourierIfNeed(delivery);
            delivery.SetNotDelivered();
        }

        /// <summary>
        /// Confirms delivery.
        /// </summary>
        /// <param name="delivery">DeliveryModel</param>
        /// <returns>True if successful.</returns>
        public bool ConfirmDelivery(IDeliveryModel delivery)
        {
            // Confirms a delivery once its order has products, the time window allows it, and the
            // confirm permission is given. Missing confirmation settings throw.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            var confirmationSettings = delivery.DeliveryConfirmationSettings;
            if (confirmationSettings == null)
            {
                throw new InvalidOperationException("DeliveryConfirmationSettings are not set.");
            }

            // An order with no products, or with only printed-and-deleted ones, cannot be
            // confirmed.
            if (delivery.Order.ProductsWithCompounds.Count == 0 || delivery.Order.HaveOnlyPrintedDeletedProducts)
            {
                MessageBox.ShowOk(
                    BrdLocalResources.DeliveryOrderIsInvalidBeforeSave,
                    BrdLocalResources.DeliveryOrderMessagesCaption);
                return false;
            }

            // The time is taken before any popups, so the confirmation records when the action
            // started.
            var confirmTime = DateTime.Now;
            if (!delivery.ConfirmAllowedByTime)
            {
                TimeSpan ConfirmAllowedByTimeTimeSpan = confirmationSettings.ConfirmAllowedIntervalDuration;

                // Example: a delivery at 18:30 with a 2-hour interval gives 16:30, and truncating
                // to minutes plus one minute shows 16:31 as the allowed time.
                var confirmAtDateTime = delivery.DateTime - ConfirmAllowedByTimeTimeSpan;
                confirmAtDateTime = confirmAtDateTime.ChangeTime(
                    confirmAtDateTime.TimeOfDay.TruncateToMinutes().Add(TimeSpan.FromMinutes(1)));

                MessageBox.ShowOk(string.Format(BrdLocalResources.DeliveryConfirmWillBeAllowedAtTimeFormat,
                    ConfirmAllowedByTimeTimeSpan.TimeSpanFormat(true),
                    confirmAtDateTime.FormatDateTime()), BrdLocalResources.DeliveryMessagesCaption);
                return false;
            }

            // The same permission is used for confirming and for unconfirming.
            if (MessageBox.ShowCheckPermission(Permission.CAN_CONFIRM_DELIVERY, false, false, null) == null)
            {
                return false;
            }

            delivery.SetConfirmed(confirmTime);
            return true;
        }

        /// <summary>
        /// Unconfirms delivery.
        /// </summary>
        /// <param name="delivery">DeliveryModel</param>
        /// <returns>True if successful.</returns>
        public bool UnconfirmDelivery(IDeliveryModel delivery)
        {
            // Unconfirming is allowed only for a new delivery of a new order with no printed items
            // that cannot be deleted.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (delivery.Status != DeliveryStatus.New || delivery.Builder.Status != OrderStatus.NEW)
            {
                MessageBox.ShowOk(
                    BrdLocalResources.DeliveryOrderIsNotNew, BrdLocalResources.DeliveryMessagesCaption);
                return false;
            }

            // A model with no order loaded skips the printed-items check.
            if (delivery.Order != null && !delivery.Order.GetUndeletableProducts().IsEmpty())
            {
                MessageBox.ShowOk(
                    BrdLocalResources.DeliveryOrderContainsPrintedNotDeletedItems,
                    BrdLocalResources.DeliveryMessagesCaption);
                return false;
            }

            if (MessageBox.ShowCheckPermission(Permission.CAN_CONFIRM_DELIVERY, false, false, null) == null)
            {
                return false;
            }

            delivery.SetUnconfirmed();
            return true;
        }

        /// <summary>
        /// Confirms delivery.
        /// </summary>
        /// <param name="delivery">Delivery to confirm.</param>
        /// <returns>True if successful.</returns>
        public bool DeliverDelivery(IDeliveryModel delivery)
        {
            // Records the actual delivery time and settles the courier's balance. A delivery that
            // was never sent throws.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (delivery.LastSendTime == null)
            {
                throw new InvalidOperationException("Cannot set actual delivery time: LastSendTime is not set. ");
            }

            // Self-service deliveries need no permission.
            if (!delivery.IsSelfService && !CanCurrentUserSetActualDeliveryTime())
            {
                return false;
            }

            var now = DateTime.Now;

            // Self-service uses the send time as the actual time. Otherwise the operator picks a
            // time in a popup opened at the current time and also given the last send time.
            var actualTime = delivery.IsSelfService ? delivery.LastSendTime.Value
                : ViewManager.ShowDateTimePopup(now, BrdLocalResources.DeliveryActualDateTime, delivery.LastSendTime.Value, now);
            
            // A null value means the popup was cancelled, so nothing changes.
            if (!actualTime.HasValue)
            {
                return false;
            }

            PayOutOnCourierIfNeed(delivery);
            delivery.SetDelivered(actualTime.Value);
            return true;
        }

        /// <summary>
        /// Closes delivery.
        /// </summary>
        /// <param name="delivery">Delivery.</param>
        /// <param name="externalCashDrawer">Cash drawer used to close the order</param>
        /// <returns>True if successful.</returns>
        public bool CloseDelivery(IDeliveryModel delivery, ICashDrawer externalCashDrawer)
        {
            // Closes a delivery whose order was closed. It checks the terminal, delivers an on-way
            // delivery first, confirms card-by-number payments, opens the cash drawer when a
            // payment type asks for it, settles the courier and closes.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            // Each terminal check gets a callback that shows the error or warning itself; the
            // method only returns false.
            if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(delivery.ClosedOrderInfo.BaseOrder,
                Controllers.GetOrderOperations().ShowCannotCloseOrderOnCurrentTerminalError,
                BrdLocalResources.CannotCloseDeliveryBecauseOrderClosedOnAnotherTerminal))
            {
                return false;
            }

            if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(
                delivery.ClosedOrderInfo.BaseOrder,
                Controllers.GetOrderOperations().ShowCannotCloseDeliveryOrderOnCurrentTerminalWarning))
            {
                return false;
            }

            // If delivery is already delivered, it just need to be closed.
            if (delivery.Status == DeliveryStatus.OnWay && !DeliverDelivery(delivery))
            {
                // An on-way delivery must first be marked delivered, with its permission and time
                // popup; cancelling there stops the close.
                return false;
            }

            // Unconfirmed card-by-number payments block closing.
            if (!ApprovePayments(delivery.ClosedOrderInfo.BaseOrder))
            {
                MessageBox.ShowOk(BrdLocalResources.CantCloseDeliveryNotConfirmedPayments,
                        CommonUILocalResources.Attention);
                return false;
            }

            var deliveryOrder = delivery.ClosedOrderInfo.BaseOrder;

            if (deliveryOrder.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay))
            {
                // The session is matched by id among the active sessions with Single, which throws
                // unless exactly one matches.
                Services.CashRegister.OpenDrawer(Services.CafeSessions.ActiveCafeSessions.Single(s => s.Id == deliveryOrder.SessionId).CashRegister,
                    externalCashDrawer);
            }

            PayOutOnCourierIfNeed(delivery);
            delivery.Close(); //Отдельным действием должно быть закрытие доставки

            return true;
        }
        
        /// <summary>
        /// A ride in a paid status always gets the message about a fine; otherwise the text depends
        /// on whether the ride will be created again or deleted.
        /// </summary>
        public string GetRideCancelationMessage(Ride ride, bool isRecreate)
        {
            if (isRecreate)
            {
                return ride.IsPaidStatus
                    ? BrdLocalResources.CourierArrivedAndRideToBeCanceledWithFine
                    : BrdLocalResources.RideToBeCanceledAndRecreated;
            }
            
            return ride.IsPaidStatus
                ? BrdLocalResources.CourierArrivedAndRideToBeCanceledWithFine
                : BrdLocalResources.CurrentRideToBeDeleted;
        }
        
        /// <summary>
        /// Confirms each unconfirmed card-by-number payment and returns true only when every such
        /// payment is confirmed afterwards. With no confirmable payments it returns true.
        /// </summary>
        private static bool ApprovePayments(IBaseOrder order)
        {
            var combinationsCollection = order.GetPaymentItems().OfType<IConfirmable>().ToList();
            if (combinationsCollection.Count == 0)
            {
                return true;
            }

            // Other confirmable payments are left as they are and do not affect the result.
            foreach (var payment in combinationsCollection.Where(b =>b.IsCardByNumber && !b.IsConfirmed))
            {
                payment.ConfirmCardByNumber();
            }
            return combinationsCollection.All(b => !b.IsCardByNumber || b.IsConfirmed);
        }
        #endregion
    }
}
