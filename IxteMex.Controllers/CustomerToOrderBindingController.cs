/*
 * Finds guests by a scanned credential and binds them to orders and delivery records.
 * TryFindCustomer searches the local base first and then, if it is available, the BraratroCard51
 * service; TryAddCustomerToOrder checks eligibility through CanAddCustomerToOrder, may verify the
 * guest's phone by SMS code, drops earlier guests and their card discounts when only one guest is
 * allowed, and hands the binding itself to a service. The discount-card paths first resolve a
 * guest from the card and apply card discounts or price categories, and only then bind the guest
 * with the eligibility check marked as already done. Slow service calls run inside
 * ViewManager.ExecuteWithProgressBar, and their .Result blocks until the task completes.
 */
#pragma warning disable 1591

namespace IxteMex.Controllers
{
    using System;
    using System.Linq;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.CardProcessor;
    using Brarovo.Framework.Common.Phone;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
    using IxteMex.Controllers.Core;
    using IxteMex.Controllers.Interfaces;
    using IxteMex.Localization.Resources;

    using SearchScope = Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope;
    using AuthorizationData = Brarovo.CashServer.Services.Data.BraratroCard51.AuthorizationData;

    internal sealed class CustomerToOrderBindingController : Controller, ICustomerToOrderBindingController
    {
        #region Public methods

        /// <summary>
        /// Основной метод поиска и привязки гостя к заказу по сканированной карте
        /// </summary>
        public bool TryFindAndAddCustomerToOrder(IBaseOrderBuilder orderBuilder, string credential, SearchScope searchScope, bool byCardRolling)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException("orderBuilder");
            }

            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }

            // A null search result returns false without touching the order. Passing
            // !byCardRolling means a manually entered credential asks for the bypass-card-rolling
            // permission, while a rolled card does not; TryAddCustomerToOrder applies that check
            // only to ICommonOrderBuilder orders.
            var customer = TryFindCustomer(credential, searchScope);
            return customer != null && TryAddCustomerToOrder(orderBuilder, customer, !byCardRolling);
        }

        /// <summary>
        /// Поиск гостя в RMS/braratroCard5.1/braratroCard
        /// </summary>
        public ICustomerEntity TryFindCustomer(string credential, SearchScope searchScope)
        {
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }

            // The credential goes through CardUtils.MaskCardTrack before it is written to the log.
            Log.InfoFormat(
                "Try find customer. Credential = {0}, SearchScope = {1}, BraratroCard5Available = {2}",
                CardUtils.MaskCardTrack(credential),
                searchScope,
                Services.BraratroCard51.IsAvailable);

            //Сначала поиск гостя в RMS (как в старой braratroCard)
            if (searchScope.HasFlag(SearchScope.Rms))
            {
                // A hit here is returned at once, so the card service is never queried for guests
                // already in the local base.
                var customer = ViewManager.ExecuteWithProgressBar(
                    () => Services.Search.SearchCustomerByCardEqual(credential, false),
                    CommonUILocalResources.SearchProcessing
                );
                if (customer != null)
                {
                    var phone = customer.GetMainPhone();
                    // The phone number is masked with the same routine as the card track.
                    Log.InfoFormat("Customer found in braratro. Name = " + customer.Name + ", Phone = " + (phone != null ? CardUtils.MaskCardTrack(phone.Number) : string.Empty));
                    return customer;
                }
            }

            // Reached when the local search missed or was not in scope; if Rms was not in the
            // scope and the service is unavailable, null comes back without any search.
            if (!Services.BraratroCard51.IsAvailable)
            {
                Log.Info("Customer not found in braratro.");
                return null;
            }

            //Если настроен braratroCard, ищем в нём
            // Rms only says where to search; the card server gets the credential's kind.
            var authData = new AuthorizationData(credential, searchScope & ~SearchScope.Rms, false);
            // The service call finds a matching local guest or creates one from the card service's
            // data, so the result is saved below before it is returned.
            var resultCustomer =
                ViewManager.ExecuteWithProgressBar(
                    () => Services.CustomerToOrderBinding.TryFindOrCreateNewCustomerInRmsByBraratroCard51Customer(authData).Result,
                    CommonUILocalResources.SearchProcessing
                );
            if (resultCustomer != null)
            {
                var phone = resultCustomer.GetMainPhone();
                Log.Info("Customer found in braratroCard (old). Name = " + resultCustomer.Name + ", Phone = " + (phone != null ? CardUtils.MaskCardTrack(phone.Number) : string.Empty));
                resultCustomer.Save();
                return resultCustomer;
            }

            Log.DebugFormat("Customer not found in braratro and braratroCard (old)");
            return null;
        }

        public void AddCustomerToDelivery(IDeliveryModel deliveryModel, ICustomerEntity customer)
        {
            if (deliveryModel == null)
            {
                throw new ArgumentNullException("deliveryModel");
            }

            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            var countryPhoneCode = Services.Config.CafeSetup.Instance.CountryPhoneCode;
            var fakePhoneNumber = PhoneUtils.GetFakePhoneNumber(countryPhoneCode);
            // A self-service order may still carry the placeholder phone built from the country
            // code; it is replaced by the bare prefix, e.g. code "7" gives "+7", and an empty code
            // gives an empty phone.
            if (deliveryModel.IsSelfService && deliveryModel.Phone.Equals(fakePhoneNumber))
            {
                var phonePrefix = !string.IsNullOrEmpty(countryPhoneCode) ? "+" + countryPhoneCode : string.Empty;
                deliveryModel.Phone = phonePrefix;
            }

            // ReplaceCustomer returns the guest's model, and the steps below merge fields both
            // ways between it and the delivery.
            var customerModel = deliveryModel.ReplaceCustomer(customer);
            deliveryModel.MarketingSource = customerModel.MarketingSource;

            var mainEmail = customerModel.MainEmail;
            if (mainEmail != null)
            {
                deliveryModel.Email = mainEmail.Email;
            }

            // A name already typed into the delivery wins and overwrites the guest's name; only an
            // empty delivery name is filled from the guest.
            if (deliveryModel.CustomerName.IsNullOrEmpty())
            {
                deliveryModel.CustomerName = customerModel.Name;
            }
            else
            {
                customerModel.Name = deliveryModel.CustomerName;
            }

            var mainPhone = customerModel.MainPhone;
            // An invalid delivery phone is filled from the guest's main phone; a valid delivery
            // phone instead becomes the guest's new main phone, with every existing phone unmarked
            // first so only one stays main.
            if (mainPhone != null && mainPhone.Number != null && !deliveryModel.IsValidPhone)
            {
                deliveryModel.Phone = mainPhone.Number;
            }
            else if (deliveryModel.IsValidPhone)
            {
                customerModel.Phones.ForEach(phone => phone.IsMain = false);
                customerModel.Phones.Add(ModelFactory.GetPhone(deliveryModel.Phone, true));
            }

            var mainAddress = customerModel.MainAddress;
            // Addresses are merged only for deliveries that are not self-service, by the same rule
            // as the phone: fill the delivery from the guest, or add the delivery's valid address
            // to the guest as main.
            if (!deliveryModel.IsSelfService)
            {
                if (mainAddress != null && !deliveryModel.IsValidAddress)
                {
                    deliveryModel.Address.Assign(mainAddress);
                }
                else if (deliveryModel.IsValidAddress)
                {
                    customerModel.Addresses.Add(deliveryModel.Address);
                    customerModel.SetMainAddress(deliveryModel.Address);
                }
            }

            deliveryModel.SetDirty(true);
            Services.Messages.AddWarningMessage(
                string.Format(CurrentOrdersLocalResources.CustomerLinkedToOrderFormat, customer.NameSurname()),
                "velvoBex",
                CommonConstants.RemoveWarningMessagesInterval);
        }

        public bool TryAddCustomerToOrder(IBaseOrderBuilder orderBuilder, ICustomer customer, bool checkPermissionToBypassCardRolling = true, bool canAddCustomerHasBeenChecked = false)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException("orderBuilder");
            }

            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            // A guest already bound to the order returns true without prompts, verification or a
            // service call.
            if (orderBuilder.CustomerIds.Contains(customer.Id))
            {
                return true;
            }

            // Callers that already ran CanAddCustomerToOrder pass canAddCustomerHasBeenChecked so
            // the operator is not prompted twice.
            if (!canAddCustomerHasBeenChecked && !CanAddCustomerToOrder(orderBuilder, customer, orderBuilder is ICommonOrderBuilder && checkPermissionToBypassCardRolling))
            {
                Log.Info("Failed to add customer to order: canAddCustomerHasBeenChecked = False && !CanAddCustomerToOrder return False");
                return false;
            }

            var phoneNumberVerified = false;
            // SMS verification applies only to non-delivery orders when the card service requires
            // it; a guest without a main phone skips it, and binding continues with
            // phoneNumberVerified false.
            if (!(orderBuilder is IDeliveryOrderBuilder) && Services.BraratroCard51.IsAvailable && Services.BraratroCard51.IsRequireGuestVerification)
            {
                var mainPhone = customer.GetMainPhone();
                if (mainPhone != null)
                {
                    phoneNumberVerified = TryVerifyGuestPhoneNumber(orderBuilder, mainPhone.Number);
                    Log.Info(string.Format("Try add customer to order: phoneNumberVerified = {0}", phoneNumberVerified));
                    if (!phoneNumberVerified)
                    {
                        return false;
                    }
                }
            }

            // In single-guest mode the previous guests and their card discounts are removed first;
            // CanAddCustomerToOrder has already asked the operator to confirm this.
            if (!Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
            {
                DeleteCustomersWithTheirDiscountsAndPriceCategoriesIfRequired(orderBuilder);
            }

            // Other orders holding this guest are only logged and do not stop the binding.
            var linkedOrders = Services.Orders.GetLinkedOrders(customer);
            if (linkedOrders.Count > 0)
            {
                Log.Warn(string.Format(
                    "Found {0} orders linked with customer '{1}': {2}.",
                    linkedOrders.Count,
                    customer.Id,
                    linkedOrders.Select(order => string.Format("№{0}({1})", order.Number, order.Id)).Join(", ")));
            }

            var customerAdded = ViewManager.ExecuteWithProgressBar(
                () => Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, customer, phoneNumberVerified).Result,
                CommonUILocalResources.CheckinCustomer);
            Log.Info(string.Format("Try add customer to order: customerAdded = {0}", customerAdded));
            if (!customerAdded)
            {
                return false;
            }

            // Delivery orders get no message here; AddCustomerToDelivery shows the same message
            // itself.
            if (!(orderBuilder is IDeliveryOrderBuilder))
            {
                Services.Messages.AddWarningMessage(
                    string.Format(CurrentOrdersLocalResources.CustomerLinkedToOrderFormat, customer.NameSurname()),
                    "velvoBex",
                    CommonConstants.RemoveWarningMessagesInterval);
            }

            return true;
        }

        public bool TryFindAndAddCustomerInDeliveryWithApplyRmsDiscountsAndCategories(IOrderModel orderModel, IDeliveryModel deliveryModel, ICardInfo cardInfo, ICustomerEntity customer, ICardInfo authCardInfo, bool byCardRolling, string deliveryCustomerCardNumber = "")
        {
            if (orderModel == null)
            {
                throw new ArgumentNullException("orderModel");
            }

            if (deliveryModel == null)
            {
                throw new ArgumentNullException("deliveryModel");
            }

            // canAddCustomerInDelivery is true when the delivery has no guest yet, which lets a
            // rolled card bind a guest whose card differs from deliveryCustomerCardNumber.
            if (!TryAddCustomerWithApplyRmsDiscountsAndCategories(orderModel, cardInfo, ref customer, authCardInfo, byCardRolling, deliveryCustomerCardNumber, deliveryModel.Customer == null))
            {
                return false;
            }

            // customer may have been resolved from the card through ref, and it fills the delivery
            // only while the delivery has no guest.
            if (customer != null && deliveryModel.Customer == null)
            {
                AddCustomerToDelivery(deliveryModel, customer);
            }

            return true;
        }

        public bool TryFindAndAddCustomerWithApplyRmsDiscountsAndCategories(IOrderModel orderModel, ICardInfo cardInfo, ICustomerEntity customer, ICardInfo authCardInfo, bool byCardRolling, string deliveryCustomerCardNumber = "")
        {
            // Runs the shared card path with canAddCustomerInDelivery left false; a guest resolved
            // from the card is not passed back to the caller.
            return TryAddCustomerWithApplyRmsDiscountsAndCategories(orderModel, cardInfo, ref customer, authCardInfo, byCardRolling, deliveryCustomerCardNumber);
        }

        public bool RemoveCustomerFromOrder(IBaseOrderBuilder orderBuilder, Guid customerId)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException("orderBuilder");
            }

            var customer = Services.CommonEntities.Get<ICustomerEntity>(customerId);
            return ViewManager.ExecuteWithProgressBar(
                () => Services.CustomerToOrderBinding.RemoveCustomerFromOrder(orderBuilder, customer).Result,
                CommonUILocalResources.UnbindCustomer);
        }

        public bool TryVerifyGuestPhoneNumber(IBaseOrder order, string phoneNumber)
        {
            string cachedCode;
            int remainingSeconds;
            // If a code was already sent for this order and phone and the throttle is still
            // running, that code is reused with its remaining seconds instead of sending a new
            // SMS.
            if (BraratroCard51.SmsVerificationThrottle.TryGetCachedEntry(order.Id, phoneNumber, out cachedCode, out remainingSeconds))
            {
                Log.Info(string.Format("Throttle active for guest ({0}) in order ({1}). Remaining {2} sec. Reusing existing code.", phoneNumber, order.Id, remainingSeconds));
                return ViewManager.ShowBraratroCard5CustomerVerificationPopup(order, phoneNumber, cachedCode, remainingSeconds);
            }

            string verificationCode;
            try
            {
                verificationCode = ViewManager.ExecuteWithProgressBar(
                    Services.BraratroCard51.GenerateAndSendVerificationCode(phoneNumber, order.Id),
                    BrarovoCard5LocalResources.GuestVerificationCodeSending);
            }
            catch (BraratroCard51Exception ex)
            {
                // When sending fails and the settings do not deny authorization in that case, the
                // guest counts as verified and true is returned with no popup; otherwise the error
                // is shown and false is returned.
                if (!Services.BraratroCard51.IsDenyAuthorizationOnVerificationFail)
                {
                    Log.Info(string.Format("Guest ({0}) verified in order ({1}) in unexisting connection/zero sms balance.", phoneNumber, order.Id));
                    return true;
                }

                MessageBox.ShowError(ex.Message);
                return false;
            }

            // Recording the code lets a repeated attempt for the same order and phone reuse it;
            // the popup is given 60 seconds.
            BraratroCard51.SmsVerificationThrottle.Record(order.Id, phoneNumber, verificationCode);
            return ViewManager.ShowBraratroCard5CustomerVerificationPopup(order, phoneNumber, verificationCode, 60);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// With no guest given, a discount card yields its first guest that is neither deleted nor
        /// blacklisted; e.g. a card with one blacklisted and one active guest picks the active one.
        /// If every guest on the card is deleted or blacklisted the method returns false, but a
        /// card with no guests leaves customer null and still applies discounts.
        /// </summary>
        private bool TryAddCustomerWithApplyRmsDiscountsAndCategories(IOrderModel orderModel, ICardInfo cardInfo, ref ICustomerEntity customer, ICardInfo authCardInfo, bool byCardRolling, string deliveryCustomerCardNumber = "", bool canAddCustomerInDelivery = false)
        {
            if (orderModel == null)
            {
                throw new ArgumentNullException("orderModel");
            }

            if (customer == null)
            {
                var discountCardInfo = cardInfo as IDiscountCardInfo;
                if (discountCardInfo != null)
                {
                    var customersByCard = ViewManager.ExecuteWithProgressBar(
                        () => discountCardInfo.GetAllCustomersByCardNumber().ToList(),
                        CommonUILocalResources.SearchProcessing);

                    if (customersByCard.Any())
                    {
                        if (customersByCard.All(c => c.IsDeleted || c.InBlackList))
                        {
                            return false;
                        }
                    }

                    customer = customersByCard.FirstOrDefault(c => !c.IsDeleted && !c.InBlackList);
                }
            }

            if (customer != null)
            {
                // Rolling a card on a delivery order whose guest card differs from
                // deliveryCustomerCardNumber is refused unless the delivery has no guest yet.
                if (byCardRolling && orderModel.IsDeliveryOrder && customer.CardNumber != deliveryCustomerCardNumber && !canAddCustomerInDelivery)
                {
                    return false;
                }

                if (!CanAddCustomerToOrder(orderModel.Builder, customer, false))
                {
                    return false;
                }
            }

            // Discounts or price categories are applied before binding; if this fails, the guest
            // is not bound.
            if (!Controllers.GetDiscountOperations().TryFindAndApplyDiscountOrPriceCategoryByCard(orderModel, cardInfo, authCardInfo, customer, byCardRolling))
            {
                return false;
            }

            // The eligibility check above counts as done, so TryAddCustomerToOrder skips it and
            // the bypass-permission prompt.
            if (customer != null && !TryAddCustomerToOrder(orderModel.Builder, customer, false, true))
            {
                return false;
            }

            return true;
        }

        private bool CanAddCustomerToOrder(IBaseOrder order, ICustomer customer, bool checkPermissionToBypassCardRolling)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            // Deleted or blacklisted guests are refused before any prompt is shown.
            if (customer.IsDeleted || customer.InBlackList)
            {
                return false;
            }

            // The replace prompt appears only in single-guest mode when the order already holds
            // other guests; choosing Cancel refuses the binding.
            if (!Services.RmsConfig.CanBindMultipleCustomersToOrder.Value
                && order.CustomerIds.Count != 0
                && !order.CustomerIds.Contains(customer.Id)
                && !MessageBox.ShowOkCancel(DiscountCardLocalResources.CanDeleteOldOrderCustomersFormat, CommonUILocalResources.Warning))
            {
                return false;
            }

            // The permission prompt applies only to ICommonOrder orders when asked for, and a null
            // result from ShowCheckPermission refuses the binding.
            if (order is ICommonOrder && checkPermissionToBypassCardRolling
                && MessageBox.ShowCheckPermission(Permission.CAN_BIND_GUEST_BY_CARD_NUMBER, false, false) == null)
            {
                return false;
            }

            return true;
        }

        private void DeleteCustomersWithTheirDiscountsAndPriceCategoriesIfRequired(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException("orderBuilder");
            }

            if (orderBuilder.CustomerIds.Count == 0)
            {
                return;
            }

            // Card discounts tied to any bound guest are collected into a separate list first, so
            // the removal loop does not walk the live Discounts.Items while items are being
            // removed.
            var customerDiscounts = (
                from discount in orderBuilder.Discounts.Items
                let discountCard = discount as ICardDiscountItem
                where discountCard != null && discountCard.CustomerId.HasValue && orderBuilder.CustomerIds.Contains(discountCard.CustomerId.Value)
                select discount).ToList();

            foreach (var discount in customerDiscounts)
            {
                Controllers.GetDiscountOperations().RemoveDiscountItemImpl(orderBuilder, discount);
            }

            // The applied price category is deleted only when it came from a discount card of one
            // of the bound guests.
            if (orderBuilder.AppliedPriceCategory != null)
            {
                var priceCategoryByCard = orderBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
                if (priceCategoryByCard != null && priceCategoryByCard.CustomerId.HasValue && orderBuilder.CustomerIds.Contains(priceCategoryByCard.CustomerId.Value))
                {
                    Services.Orders.DeletePriceCategory(orderBuilder);
                }
            }

            Log.Info("Guests '" + orderBuilder.CustomerIds.Select(id => id.ToString()).Join("', '") + "' have been unlinked from order");
            // CustomerIds is cleared last because both filters above read it.
            orderBuilder.CustomerIds.Clear();
        }

        #endregion Private methods
    }
}
