/*
 * Collects and checks the data each kind of payment item needs before it is added to an order: a
 * voucher count, a card payment limit and amount, external API data, write-off details, or a
 * credit counteragent. Each public method shows popups through ViewManager and MessageBox and
 * fills fields on the passed item. It returns false as soon as the user cancels or a check fails,
 * so callers should add the item only on true. Most initialization paths end in
 * NotifyBeforePaymentAddedHasErrors, which lets plugin handlers veto the payment. The card path
 * gets its limit from SetPaymentLimitByCertificate or SetPaymentLimitByGuestBalance, and only then
 * reads MaxSum to cap the amount.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Service calls here are asynchronous but are blocked on with Wait, Result or
    /// GetAwaiter().GetResult(), and the slow ones are wrapped in ExecuteWithProgressBar.
    /// </summary>
    public sealed class PaymentInitializationController : OperationsController, IPaymentInitializationController
    {
        public bool InitializeVoucherPaymentItem(IVoucherPaymentItem voucherPaymentItem, IBaseOrder order)
        {
            Log.Info($"Initing voucher");
            // The popup opens with the item's current count. A null result means the user
            // cancelled, so the count is left unchanged.
            var result = ViewManager.ShowVoucherCountPopup(voucherPaymentItem.Count);

            if (result.HasValue)
            {
                // The count is written before the plugin notification so that handlers see the
                // chosen value. If a handler reports errors, the item keeps the new count but
                // false is returned.
                voucherPaymentItem.Count = result.Value;
                if (NotifyBeforePaymentAddedHasErrors(voucherPaymentItem, order))
                    return false;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The checks run in a fixed order and stop at the first failure: license for the order,
        /// server availability, remaining payable sum, split-bill support, and then campaign kind.
        /// After that come the limit lookup, the amount popup and guest phone verification, and
        /// last the plugin notification.
        /// </summary>
        public bool InitializeBraratroCard51PaymentItem(IBraratroCard51PaymentItem braratroCard51PaymentItem, IBaseOrderBuilder order)
        {
            if (braratroCard51PaymentItem == null)
                throw new ArgumentNullException(nameof(braratroCard51PaymentItem));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            Log.Info($"Initializing braratroCard (old) payment.");

            if (!Services.BraratroCard51.IsActiveForOrder(order))
            {
                Log.Info($"braratroCard (old) is not active for order {order.Id}, number {order.Number}.");
                MessageBox.ShowInfo(BrarovoCard5LocalResources.BraratroCard51IsNotActiveForOrderBecauseOfLicense);
                return false;
            }

            if (!Services.BraratroCard51.IsAvailable)
            {
                MessageBox.ShowInfo(
                    BrarovoCard5LocalResources.BraratroCard5PosServerIsNotAvailable);

                return false;
            }

            // A zero or negative result means nothing is left for this payment type to cover in
            // the order.
            if (Services.Payment.GetAvailableMaxPaymentSum(order, braratroCard51PaymentItem.Type) <= decimal.Zero)
            {
                MessageBox.ShowInfo(BrarovoCard5LocalResources.OrderContainsFullOrderPayments);
                return false;
            }

            // Only the two split modes are restricted. Each is rejected when its matching config
            // switch is off, and every other split mode passes.
            if ((order.PaymentSplitMode == PaymentSplitMode.SplitByDish && !ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment)
                || (order.PaymentSplitMode == PaymentSplitMode.SplitByPrice && !ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment))
            {
                MessageBox.ShowInfo(BrarovoCard5LocalResources.SplitBillNotSupported);
                return false;
            }

            var applicableMarketingCampaigns = Services.BraratroCard51.GetApplicableMarketingCampaignIds(braratroCard51PaymentItem.BaseType as IBraratroCard51PaymentType);
            // Campaigns that mix certificate and non-certificate kinds leave it unclear which
            // limit path applies, so the payment type is refused.
            if (applicableMarketingCampaigns.Any(c => c.IsCertificate)
                && applicableMarketingCampaigns.Any(c => !c.IsCertificate))
            {
                MessageBox.ShowInfo(
                    String.Format(BrarovoCard5LocalResources.IncorrectPaymentTypeFormat,
                        braratroCard51PaymentItem.BaseType.Name));
                return false;
            }

            // Only the guest balance path can set this to true. The certificate path leaves it
            // false.
            var needGuestVerification = false;
            // An empty campaign list has no certificate campaign, so it takes the guest balance
            // path.
            if (applicableMarketingCampaigns.Any(i => i.IsCertificate))
            {
                if (!SetPaymentLimitByCertificate(braratroCard51PaymentItem, order))
                    return false;
            }
            else
            {
                if (!SetPaymentLimitByGuestBalance(braratroCard51PaymentItem, order, out needGuestVerification))
                    return false;
            }

            // MaxSum is read only after a limit helper has returned true. A limit of zero or less
            // leaves nothing to enter in the popup.
            if (braratroCard51PaymentItem.MaxSum.Value <= decimal.Zero)
            {
                MessageBox.ShowInfo(BrarovoCard5LocalResources.MaxPaymentSumIsZero);
                return false;
            }
            // For example, a Sum of 500 with a MaxSum of 300 preselects 300 in the popup.
            if (braratroCard51PaymentItem.Sum > braratroCard51PaymentItem.MaxSum.Value)
                braratroCard51PaymentItem.Sum = braratroCard51PaymentItem.MaxSum.Value;

            var result = ViewManager.ShowBraratroCard51PaymentPopup(
                braratroCard51PaymentItem.MaxSum.Value, braratroCard51PaymentItem.Sum, braratroCard51PaymentItem.BonusesSum,
                braratroCard51PaymentItem.BaseType.SetExactSum);

            // A null result means the user cancelled the amount popup.
            if (!result.HasValue)
                return false;

            // Verification runs only when the order has a bound customer and the limit lookup
            // asked for it. If the main guest has no phone, this step is skipped and the payment
            // goes on.
            if (order.CustomerIds.Any() && needGuestVerification)
            {
                AuthorizationData authorizationData = order.BraratroCard51Info.AuthorizationData;
                if (authorizationData != null && !authorizationData.PhoneNumberVerified)
                {
                    var customerId = order.CustomerIds.FirstOrDefault();
                    var mainGuestPhone = Services.CommonEntities.Get<ICustomerEntity>(customerId).GetMainPhone();
                    if (mainGuestPhone != null)
                    {
                        if (!Controllers.GetCustomerToOrderBindingController().TryVerifyGuestPhoneNumber(order, mainGuestPhone.Number))
                            return false;

                        // AuthorizationData is read again after verification, because the binding
                        // controller works on the same order. The new object keeps the credential
                        // and search scope.
                        var verifiedAuthorizationData = order.BraratroCard51Info.AuthorizationData;
                        order.BraratroCard51Info.AuthorizationData = new AuthorizationData(
                            verifiedAuthorizationData.Credential, verifiedAuthorizationData.SearchScope, true, false);
                    }
                }
            }

            // The chosen amount is stored only after verification succeeds. A failed verification
            // leaves Sum at its earlier, possibly capped, value.
            braratroCard51PaymentItem.Sum = result.Value;
            if (NotifyBeforePaymentAddedHasErrors(braratroCard51PaymentItem, order))
                return false;
            return true;
        }

        /// <summary>
        /// Finds authorization data from one of three sources. The first is the order's own data
        /// when a customer is bound. The second is a check-in of the delivery customer. The third
        /// is the authorization popup for other orders. It then computes the limit and returns the
        /// verification flag through the out parameter.
        /// </summary>
        private bool SetPaymentLimitByGuestBalance(IBraratroCard51PaymentItem braratroCard51PaymentItem, IBaseOrderBuilder order,
            out bool needGuestVerification)
        {
            Log.Info("Try get payment limit by guest balance.");
            AuthorizationData authorizationData;
            // The out value starts as false so that every early return leaves it defined.
            needGuestVerification = false;
            if (order.BraratroCard51Info.AuthorizationData != null && order.CustomerIds.Any())
            {
                authorizationData = order.BraratroCard51Info.AuthorizationData;
            }
            else
            {
                //If order is delivery try found cutomer 
                if (order is IDeliveryOrderBuilder deliveryOrder)
                {
                    var customer = deliveryOrder.Delivery.GetCustomer();
                    if (customer != null)
                    {
                        // The check-in blocks under a progress bar. It is run only to attach the
                        // customer's authorization data to the order, which is read just below.
                        ViewManager.ExecuteWithProgressBar(() =>
                        {
                            //Since we don't need new auth data in this view,
                            //we need just to find customer phone...
                            Services.CustomerToOrderBinding.CheckinOrRegisterCustomerInBraratroCard51ByRmsCustomer(deliveryOrder, customer, false).Wait();
                        }, CommonUILocalResources.CheckinCustomer);
                    }
                    authorizationData = deliveryOrder.BraratroCard51Info.AuthorizationData;
                    // No data after the check-in, including the case with no delivery customer, is
                    // reported as the server being unavailable.
                    if (authorizationData == null)
                    {
                        MessageBox.ShowError(BrarovoCard5LocalResources.BraratroCard5PosServerIsNotAvailable);
                        return false;
                    }
                }
                else
                {
                    authorizationData = ViewManager.ShowBraratroCard51AuthPopup();
                    if (authorizationData == null)
                    {
                        Log.Info("No AuthorizationData received.");
                        return false;
                    }
                    // GetPrintableCredential is logged in place of the raw credential.
                    Log.InfoFormat("AuthorizationData received: Credential {0}, SearchScope {1}.",
                        authorizationData.GetPrintableCredential(), authorizationData.SearchScope);
                    // The popup data is also used to find and bind a customer to the order.
                    Controllers.GetCustomerToOrderBindingController().TryFindAndAddCustomerToOrder(order,
                        authorizationData.Credential, authorizationData.SearchScope,
                        authorizationData.ByCardRolling);
                }
            }

            try
            {
                // The discount cache for the order is updated before the limit is set, so the
                // limit is computed on current discounts. The boolean result of
                // SetLimitInPaymentItem becomes needGuestVerification.
                var task = Task.Factory.StartNew(() =>
                {
                    Services.BraratroCard51DiscountsCaching.UpdateOrder(order).Wait();
                    return
                        Services.BraratroCard51.SetLimitInPaymentItem(braratroCard51PaymentItem, authorizationData, order)
                            .Result;
                });
                // Exceptions from inside the task are caught here as BrarovoException, which
                // relies on ExecuteWithProgressBar surfacing them unwrapped rather than as
                // AggregateException.
                needGuestVerification = ViewManager.ExecuteWithProgressBar(task,
                    BrarovoCard5LocalResources.UpdateOrderInProgress);
            }
            catch (BrarovoException e)
            {
                MessageBox.ShowError(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks for a certificate number and binds it to the order. It then refreshes discounts and
        /// sets the limit with no guest authorization data, since a certificate is not tied to a
        /// guest login.
        /// </summary>
        private bool SetPaymentLimitByCertificate(IBraratroCard51PaymentItem braratroCard51PaymentItem, IBaseOrderBuilder order)
        {
            Log.Info("Try get paymeny limit by guest certificate.");

            var certificateNumber = ViewManager.ShowBraratroCard5BindCertificatePopup();
            // A null or blank number is treated as the user cancelling.
            if (certificateNumber.IsNullOrWhiteSpace())
            {
                Log.Info("No certificates received.");
                return false;
            }

            try
            {
                // Binding must finish before the limit task starts, because the limit depends on
                // the bound certificate.
                ViewManager.ExecuteWithProgressBar(() =>
                {
                    Services.BraratroCard51.BindCertificate(certificateNumber, order.Id).Wait();
                }, BrarovoCard5LocalResources.BindCertificateInProgress);

                var task = Task.Factory.StartNew(() =>
                {
                    Services.BraratroCard51DiscountsCaching.UpdateOrder(order).Wait();
                    return Services.BraratroCard51.SetLimitInPaymentItem(braratroCard51PaymentItem, null, order).Result;
                });
                // The task's boolean result is discarded. Certificate payments never ask for guest
                // verification.
                ViewManager.ExecuteWithProgressBar(task, BrarovoCard5LocalResources.BindCertificateInProgress);
            }
            catch (BrarovoException e)
            {
                // A failure in either the binding step or the limit step ends up here and shows
                // the service message.
                MessageBox.ShowError(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recomputes the limit of an existing card payment using the authorization data stored on
        /// the item. It then lets the user change the amount within the new limit.
        /// </summary>
        public bool EditBraratroCard51PaymentItem(IBraratroCard51PaymentItem braratroCard51PaymentItem, IBaseOrder order)
        {
            if (braratroCard51PaymentItem == null)
                throw new ArgumentNullException(nameof(braratroCard51PaymentItem));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            Log.InfoFormat("Editing braratroCard51 payment {0}, order {1} ({2}).", braratroCard51PaymentItem.Id, order.Number, order.Id);

            try
            {
                // This runs on the calling thread with no progress bar. GetAwaiter().GetResult()
                // rethrows the task's exception unwrapped, so the BrarovoException catch below can
                // match it.
                Services.BraratroCard51.SetLimitInPaymentItem(braratroCard51PaymentItem, braratroCard51PaymentItem.AuthorizationData, order).GetAwaiter().GetResult();
            }
            catch (BrarovoException e)
            {
                MessageBox.ShowError(e.Message);
                return false;
            }
            var maxSum = braratroCard51PaymentItem.MaxSum.Value;
            // The cap is applied before the popup, so it stays on the item even if the popup is
            // cancelled.
            if (braratroCard51PaymentItem.Sum > maxSum)
                braratroCard51PaymentItem.Sum = maxSum;

            var result = ViewManager.ShowBraratroCard51PaymentPopup(maxSum, braratroCard51PaymentItem.Sum, braratroCard51PaymentItem.BonusesSum, braratroCard51PaymentItem.BaseType.SetExactSum);

            if (!result.HasValue)
                return false;
            
            braratroCard51PaymentItem.Sum = result.Value;
            return true;
        }

        public bool InitializeExternalPaymentItem(IExternalPaymentItem externalPaymentItem, IBaseOrder order)
        {
            if (externalPaymentItem == null)
                throw new ArgumentNullException(nameof(externalPaymentItem));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            Log.Info("Initing external payment.");

            // The default cash register is used unless the fiscal group is overridden by order
            // type and the order has a type. In that case the register configured for that type is
            // used.
            ICashRegister cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE &&
                order.OrderType != null)
            {
                cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
            }
            var activeSession = Services.CurrentUser.ActiveSession;
            // Without an active user session there is no user to pass on, so the method returns
            // false without a message.
            if (activeSession == null)
                return false;

            try
            {
                // The changeMessage callback lets the external data collection update the progress
                // bar text while it runs.
                ViewManager.ExecuteWithProgressBar((changeMessage) =>
                    {
                        Services.ApiExtensions.CollectData(
                            externalPaymentItem,
                            externalPaymentItem.PaymentSystem.Name,
                            order.Id,
                            cashRegister,
                            activeSession.User,
                            changeMessage);
                    },
                    PrepayLocalResources.ExternalApiPaymentItemCollectingDataProgressBarMessage);

                if (NotifyBeforePaymentAddedHasErrors(externalPaymentItem, order))
                    return false;

                return true;
            }
            catch (SilentBrarovoException)
            {
                return false;
            }
            catch (BrarovoException e)
            {
                MessageBox.ShowError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Items that do not implement IInitializablePaymentItem need no extra step and count as
        /// initialized. The others run their own Initialize with the same arguments.
        /// </summary>
        public bool ProcessInitializablePayment(IPaymentItem paymentItem, [NotNull] IBaseOrderBuilder orderBuilder,
            PaymentCreationPath paymentCreationPath, bool force, bool interactive, ICardInfo card = null)
        {
            var initializablePaymentItem = paymentItem as IInitializablePaymentItem;
            return initializablePaymentItem == null ||
                   initializablePaymentItem.Initialize(orderBuilder, paymentCreationPath, force, interactive, card);
        }

        public bool InitializeWriteoffPaymentItem(IWriteoffPaymentItem paymentItem, IBaseOrder order)
        {
            Log.Info("Initing writeoff");
            IWriteoffPaymentType baseType = (IWriteoffPaymentType)paymentItem.BaseType;
            // When the payment type requires authorization, a card roll-up for the allowed user
            // types is shown. The authorized user becomes the item's employee, and their name
            // becomes a default reason. A required reason entered below replaces that default.
            if (baseType.Authorization != null)
            {
                UserType userType = baseType.Authorization.ToUserType();
                IAuthData auth =
                    MessageBox.ShowRollUp(String.Format(PaymentPageLocalResources.SlideCardForWriteOff, baseType.Name, GetSlideCardForPaymentTextByUserType(userType)),
                        userType, userType != UserType.NONE);

                if (auth == null)
                    return false;

                paymentItem.Employee = auth.User;
                paymentItem.Reason = auth.User.Name;
            }
            else
            {
                paymentItem.Employee = null;
            }
            // Production documents and internal transfers need a direction and a destination
            // store. Every other document type moves stock with a ratio of 1.
            if (baseType.DocumentType == DocumentType.PRODUCTION_DOCUMENT || baseType.DocumentType == DocumentType.INTERNAL_TRANSFER)
            {
                // Ratio
                var saleToProductionAction = PaymentPageLocalResources.MovingFromSaleToProduction;
                var chooserItems = new List<string> { PaymentPageLocalResources.MovingFromProductionToSale, saleToProductionAction };
                var choosen = ViewManager.ShowChooserPopup(chooserItems, PaymentPageLocalResources.OperationTypeTitle).GetValueOrDefault();
                if (choosen == null)
                    return false;
                // Choosing sale-to-production gives a ratio of -1, and production-to-sale gives 1.
                // For example, choosing the second list entry stores -1.
                paymentItem.Ratio = choosen == saleToProductionAction ? -1 : 1;

                // DestinationStore 
                var pointOfDocumentCreation = Services.Documents.GetPointOfDocumentCreationForLocalTerminal();
                if (pointOfDocumentCreation == null)
                {
                    MessageBox.ShowOk(DocumentsCirculationLocalResources.TerminalNotLinkedToAnyPointOfDocumentCreation,
                        DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                    return false;
                }
                // A missing point of document creation is a terminal setup problem and is shown to
                // the user. A missing cooking place for the payment type's CookingPlaceType throws
                // instead.
                var cookingPlace = pointOfDocumentCreation.GetCookingPlaceByType(baseType.CookingPlaceType);
                if (cookingPlace == null)
                    throw new InvalidOperationException(
                        $"Cooking place for cooking place type {baseType.Name} ({baseType.Id}) in section {pointOfDocumentCreation.Name} ({pointOfDocumentCreation.Id}) is not configured.");
                paymentItem.DestinationStore = cookingPlace.CookingPlace.Store;
            }
            else
            {
                paymentItem.Ratio = 1;
            }

            // A required reason is typed on a keyboard with at most 255 characters. A null result
            // means the user cancelled, and an empty string is rejected with an error.
            if (baseType.IsReasonRequired.HasValue && baseType.IsReasonRequired.Value)
            {
                var comment = MessageBox.ShowKeyboard(
                    PaymentPageLocalResources.EnterWriteoffReason, true, string.Empty, maxLength: 255);

                if (comment == null)
                {
                    return false;
                }
                if (comment == string.Empty)
                {
                    MessageBox.ShowError(PaymentPageLocalResources.NoRequiredComment);
                    return false;
                }

                paymentItem.Reason = comment;
            }
            else
            {
                // When no reason is required, the reason set from the roll-up is kept, and
                // otherwise it becomes an empty string so Reason is never null.
                paymentItem.Reason = paymentItem.Reason ?? string.Empty;
            }

            // The second argument says whether the type requires authorization. The returned
            // authorization is stored on the item, and the method succeeds only if it is not null.
            paymentItem.Auth = MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_ON_THE_HOUSE,
                baseType.IsAuthRequired.HasValue && baseType.IsAuthRequired.Value);

            if (NotifyBeforePaymentAddedHasErrors(paymentItem, order))
                return false;
            return paymentItem.Auth != null;
        }

        /// <summary>
        /// For delivery orders, picks the credit counteragent linked to the delivery customer when
        /// the payment type is set to use it. Otherwise it falls back to the normal counteragent
        /// search.
        /// </summary>
        private UserSelectionResult GetDeliveryCreditPaymentCounteragent(ICreditPaymentType creditPaymentType,
            DeliveryAdditionalPaymentData deliveryAdditionalPaymentData)
        {
            // A credit type with no allowed user kinds cannot have a counteragent, so an error is
            // shown and null is returned.
            if (creditPaymentType.UserType == UserType.NONE)
            {
                MessageBox.ShowError(
                    string.Format(PaymentPageLocalResources.NoCreditPaymentCounteragentChecked,
                        creditPaymentType.Name));
                return null;
            }

            if (creditPaymentType.UseInDeliveryForCounteragents)
            {
                var linkedCounteragent = deliveryAdditionalPaymentData.CustomerLinkedCounteragent;

                // The linked counteragent is used directly with no search or card roll-up. A
                // deleted one throws instead of falling back to the search.
                if (!linkedCounteragent.Deleted)
                {
                    return new UserSelectionResult(linkedCounteragent);
                }

                throw new InvalidOperationException(
                    $"Linked counteragent with id = ({deliveryAdditionalPaymentData.CustomerLinkedCounteragent.Id}) is deleted.");
            }

            return GetCreditPaymentCounteragent(creditPaymentType);
        }

        /// <summary>
        /// Searches users of the credit type's allowed kinds. Each selection is checked by
        /// ValidationCallback before it is accepted. A null result means the type allows no user
        /// kind or the search was not completed.
        /// </summary>
        public UserSelectionResult GetCreditPaymentCounteragent(ICreditPaymentType creditPaymentType)
        {
            if (creditPaymentType.UserType == UserType.NONE)
            {
                MessageBox.ShowError(string.Format(PaymentPageLocalResources.NoCreditPaymentCounteragentChecked, creditPaymentType.Name));
                return null;
            }
            var prompt = string.Format(PaymentPageLocalResources.SelectCounteragentForCreditPayment, GetSlideCardForPaymentTextByUserType(creditPaymentType.UserType));

            return Controllers.GetUserOperation().SearchUser(creditPaymentType.UserType, prompt,
                selectionResult => ValidationCallback(selectionResult, creditPaymentType));
        }

        /// <summary>
        /// Checks a picked counteragent. A selection made by card roll-up is accepted at once. A
        /// user who needs a card must roll it now. Otherwise the type decides whether authorization
        /// by the counteragent, or by someone with the bypass permission, is needed.
        /// </summary>
        private static ValidationResult ValidationCallback(UserSelectionResult selectedUserModel, ICreditPaymentType creditPaymentType)
        {
            if (selectedUserModel.SelectedByCardRolling)
            {
                return ValidationResult.ValidResult;
            }

            if (selectedUserModel.User.DontAllowOperationsWithoutCard)
            {
                var auth = MessageBox.ShowRollUpForAllowedUser(
                    selectedUserModel.User, CommonUILocalResources.Confirm,
                    CommonUILocalResources.RollUpForAllowedCounteragent, selectedUserModel.User.Name);

                if (auth == null)
                {
                    return ValidationResult.InvalidResultWithNoMessage;
                }

                // A successful roll-up for this user counts as the card being presented, which
                // InitializeCreditPaymentItem later stores on the item.
                selectedUserModel.SelectedByCardRolling = true;
                return ValidationResult.ValidResult;
            }

            if (!creditPaymentType.AuthByCounteragent)
            {
                return ValidationResult.ValidResult;
            }

            var userAuth = MessageBox.ShowRollUpForPermissionCheckOrAllowedUser(
                Permission.CAN_CLOSE_ON_CREDIT_WITHOUT_CONTRAGENT_AUTH, selectedUserModel.User,
                CommonUILocalResources.Confirm,
                CommonUILocalResources.RollUpForPermissionCheckOrAllowedCounteragent, string.Empty);

            if (userAuth == null)
            {
                return ValidationResult.InvalidResultWithNoMessage;
            }

            // The card flag is set only when the counteragent authorized in person. Authorization
            // by another user holding the permission leaves it unchanged.
            if (ReferenceEquals(selectedUserModel.User, userAuth.User))
            {
                selectedUserModel.SelectedByCardRolling = true;
            }

            return ValidationResult.ValidResult;
        }

        public bool InitializeCreditPaymentItem(ICreditPaymentItem paymentItem, DeliveryAdditionalPaymentData deliveryAdditionalPaymentData, IBaseOrder order)
        {
            Log.Info("Initing credit");

            // Delivery data chooses the delivery-aware lookup. Without it, the normal counteragent
            // search is used.
            var counteragentSelection = deliveryAdditionalPaymentData == null
                ? GetCreditPaymentCounteragent(paymentItem.Type)
                : GetDeliveryCreditPaymentCounteragent(paymentItem.Type, deliveryAdditionalPaymentData);

            if (counteragentSelection == null)
                return false;

            // Both the counteragent id and whether their card was presented are stored, since
            // ValidationCallback can set that flag during the search.
            paymentItem.CreditCounteragentId = counteragentSelection.User.Id;
            paymentItem.CreditCounteragentCardSlided = counteragentSelection.SelectedByCardRolling;

            if (NotifyBeforePaymentAddedHasErrors(paymentItem, order))
                return false;
            return true;
        }

        /// <summary>
        /// Returns true when any plugin handler of the before-payment-added notification reports at
        /// least one error. With no handlers registered, nothing is shown and false is returned.
        /// </summary>
        private static bool NotifyBeforePaymentAddedHasErrors(IPaymentItem paymentItem, IBaseOrder order)
        {
            bool hasErrors = false;
            if (Services.ApiExtensions.Notifications.HasBeforePaymentAddedHandlers)
            {
                ViewManager.ExecuteWithProgressBar(
                    (changeMessage) =>
                    {
                        var errors = Services.ApiExtensions.Notifications.OnBeforePaymentAdded(paymentItem, order, changeMessage);
                        // hasErrors is captured by the lambda and read after
                        // ExecuteWithProgressBar returns, so the action must have run by then.
                        hasErrors = errors.Count > 0;
                    },
                    AdditionalOperationsLocalResources.PerformPluginAction);
            }
            return hasErrors;
        }

        /// <summary>
        /// Builds the prompt text for the flags set in the user type, in the order employee,
        /// supplier, client, joined with the _OR_ resource. For example, EMPLOYEE | CLIENT gives
        /// the employee text, then _OR_, then the client text.
        /// </summary>
        private static string GetSlideCardForPaymentTextByUserType(UserType type)
        {
            // The capacity of 3 matches the three flags checked below.
            var userTypeNames = new List<string>(3);
            if ((type & UserType.EMPLOYEE) == UserType.EMPLOYEE)
            {
                userTypeNames.Add(PaymentPageLocalResources.Employee_s);
            }

            if ((type & UserType.SUPPLIER) == UserType.SUPPLIER)
            {
                userTypeNames.Add(PaymentPageLocalResources.Supplier_s);
            }

            if ((type & UserType.CLIENT) == UserType.CLIENT)
            {
                userTypeNames.Add(PaymentPageLocalResources.Client_s);
            }

            return userTypeNames.Join(PaymentPageLocalResources._OR_);
        }
    }
}
