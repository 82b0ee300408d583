/*
 * Builds audit events for the cash server. Each method creates a UserEventBuilder with a fixed
 * event name and attaches attributes taken from its arguments or from ServiceFactory.Instance.
 * Most methods call SaveEvent themselves, but the customer consent and notification methods at the
 * end return the unsaved builder for the caller to extend and save. No state is kept between
 * calls; the shared helper AddCurrentUserName reads the current user's active session.
 * FireSessionClosed does the most work, summing payments and pay-in/out transactions before
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Data.FrontEvents
{
    /// <summary>
    /// Класс, содержащий хелпер-методы для создания объектов-событий
    /// </summary>
    public static class FrontEventsHelper
    {
        #region Внутренние методы

        /// <summary>
        /// Records an automatic cash correction of the given sum, attaching the session by both
        /// number and id and the register object itself rather than its name.
        /// </summary>
        internal static void FireCashAutoCorrectionMade(decimal sum, ICashRegister cashRegister, int sessionNumber, Guid sessionId)
        {
            new UserEventBuilder("cashAutoCorrection")
            .SetAttribute("session", sessionNumber)
            .SetAttribute("sessionId", sessionId)
            .SetAttribute("cashRegister", cashRegister)
            .SetAttribute("sum", sum)
            .SaveEvent();
        }

        /// <summary>
        /// The register is recorded by its FriendlyName here, so cashRegister must not be null.
        /// </summary>
        internal static void FireDrawerOpened(ICashRegister cashRegister, int sessionNumber, Guid sessionId, string drawerName)
        {
            new UserEventBuilder("drawerOpened")
            .SetAttribute("session", sessionNumber)
            .SetAttribute("sessionId", sessionId)
            .SetAttribute("name", cashRegister.FriendlyName)
            .SetAttribute("drawerName", drawerName)
            .SaveEvent();
        }

        /// <summary>
        /// The register name is read through the holder, so both cashDrawerHolder and its
        /// CashRegister must be non-null; manager and cashier are attached as user objects.
        /// </summary>
        internal static void FireCashDrawerBound(ICashDrawerHolder cashDrawerHolder, IUser manager, IUser cashier)
        {
            new UserEventBuilder("drawerBound")
            .SetAttribute("name", cashDrawerHolder.CashRegister.FriendlyName)
            .SetAttribute("drawerName", cashDrawerHolder.Name)
            .SetAttribute("manager", manager)
            .SetAttribute("user", cashier)
            .SaveEvent();
        }

        /// <summary>
        /// Mirrors FireCashDrawerBound with the same attributes under the drawerUnbound event name.
        /// </summary>
        internal static void FireCashDrawerUnbound(ICashDrawerHolder cashDrawerHolder, IUser manager, IUser cashier)
        {
            new UserEventBuilder("drawerUnbound")
            .SetAttribute("name", cashDrawerHolder.CashRegister.FriendlyName)
            .SetAttribute("drawerName", cashDrawerHolder.Name)
            .SetAttribute("manager", manager)
            .SetAttribute("user", cashier)
            .SaveEvent();
        }

        /// <summary>
        /// The same user goes into both auth and user; a null role yields an empty roleName instead
        /// of an exception.
        /// </summary>
        internal static void FirePersonalSessionOpened(IUser user, IRole role, ITerminal terminal)
        {
            new UserEventBuilder("persSessionOpened")
            .SetAttribute("auth", user)
            .SetAttribute("user", user)
            .SetAttribute("terminal", terminal)
            .SetAttribute("roleName", role == null ? string.Empty : role.Name)
            .SaveEvent();
        }

        /// <summary>
        /// The caller supplies when the personal session was opened; there is no auth attribute
        /// here, and a null role again gives an empty roleName.
        /// </summary>
        internal static void FirePersonalSessionClosed(IUser user, DateTime dateOpened, IRole role, ITerminal terminal)
        {
            new UserEventBuilder("persSessionClosed")
            .SetAttribute("dateOpened", dateOpened)
            .SetAttribute("terminal", terminal)
            .SetAttribute("user", user)
            .SetAttribute("roleName", role == null ? string.Empty : role.Name)
            .SaveEvent();
        }

        /// <summary>
        /// Unlike the personal session events, role.Name is read without a null check, so role is
        /// required.
        /// </summary>
        internal static void FireRoleChanged(IUser user, IRole role, ITerminal terminal)
        {
            new UserEventBuilder("roleChanged")
            .SetAttribute("user", user)
            .SetAttribute("terminal", terminal)
            .SetAttribute("roleName", role.Name)
            .SaveEvent();
        }

        /// <summary>
        /// openDate is passed to the UserEventBuilder constructor rather than set as an attribute;
        /// the opener is recorded as auth and the responsible manager as manager.
        /// </summary>
        internal static void FireSessionOpened(DateTime openDate, IUser openedUser, IUser responsibleManager, int sessionNumber, Guid sessionId)
        {
            new UserEventBuilder("sessionOpened", openDate)
            .SetAttribute("session", sessionNumber)
            .SetAttribute("sessionId", sessionId)
            .SetAttribute("manager", responsibleManager)
            .SetAttribute("auth", openedUser)
            .SaveEvent();
        }

        /// <summary>
        /// The free-form duration description is stored under the generic comment attribute.
        /// </summary>
        internal static void FireTerminalDeliveryDurationChanged(string deliveryDurationInfo)
        {
            new UserEventBuilder("terminalDeliveryDurationChanged")
            .SetAttribute("comment", deliveryDurationInfo)
            .SaveEvent();
        }

        /// <summary>
        /// Builds the session close summary in stages on one builder: identity fields, optional
        /// close details, sales by payment type, pay-in/out totals, order total and, if close info
        /// exists, the cash balance. cafeSession and its CashRegister must be non-null.
        /// </summary>
        internal static void FireSessionClosed(ICafeSession cafeSession)
        {
            var userEventBuilder = new UserEventBuilder("sessionClosed");

            // Both session and sessionNumber receive cafeSession.Number.
            userEventBuilder
            .SetAttribute("session", cafeSession.Number)
            .SetAttribute("sessionId", cafeSession.Id)
            .SetAttribute("cashRegNumber", cafeSession.CashRegister.Number)
            .SetAttribute("sessionStartCash", cafeSession.StartCash)
            .SetAttribute("sessionNumber", cafeSession.Number)
            .SetAttribute("openDate", cafeSession.OpenDate)
            .SetAttribute("manager", cafeSession.ResponsibleManager);

            // CloseInfo may be null; both blocks that use it are guarded, so a session without
            // close info still produces an event, only without closeDate, responsibleUser,
            // cashRemain and cashDiff.
            ISessionCloseInfo closeInfo = cafeSession.CloseInfo;
            if(closeInfo != null)
            {
                // closeDate is the time of this call, taken from DateTime.Now, not a value stored
                // in closeInfo.
                userEventBuilder
                .SetAttribute("closeDate", DateTime.Now)
                .SetAttribute("responsibleUser", closeInfo.CloseParameters.LoggedUser);
            }

            // The session's payment map, looked up by session id, is copied into a fresh AmountMap
            // so amounts can be read per TransactionType.
            AmountMap<TransactionType> paymentsTransactionMap = new AmountMap<TransactionType>();
            paymentsTransactionMap.AddAll(CafeSession.GetPaymentTransactionsMap(cafeSession.Id));

            // Only CASH, CARD and CREDIT amounts are read out; other transaction types in the map
            // are not reported here.
            userEventBuilder
            .SetAttribute("salesCash", paymentsTransactionMap.GetAmount(TransactionType.CASH))
            .SetAttribute("salesCard", paymentsTransactionMap.GetAmount(TransactionType.CARD))
            .SetAttribute("salesCredit", paymentsTransactionMap.GetAmount(TransactionType.CREDIT));

            // Accumulators for the three pay-in/out kinds; a transaction of any other type falls
            // through the if chain and is skipped. Example: PAYIN 100, PAYOUT 30 and PAYIN 20 give
            // payIncome 120, payOut 30 and payCollection 0.
            decimal payIncome = 0;
            decimal payOut = 0;
            decimal payCollection = 0;
            foreach(var item in cafeSession.GetPayInOutTransactions())
            {
                if(item.Type == TransactionType.PAYIN)
                {
                    payIncome += item.Sum;
                }
                else if(item.Type == TransactionType.PAYOUT)
                {
                    payOut += item.Sum;
                }
                else if(item.Type == TransactionType.PAY_COLLECTION)
                {
                    payCollection += item.Sum;
                }
            }
            // payOrders is the sum of GetFullSum over the closed orders, 0 when there are none.
            // The pay-in total goes to payIn, while the payIncome attribute receives the
            // collection total.
            userEventBuilder
                .SetAttribute(
                    "payOrders",
                    cafeSession.GetClosedOrders().Sum(order => ServiceFactory.Instance.Orders.GetFullSum(order)))
                .SetAttribute("payIn", payIncome)
                .SetAttribute("payIncome", payCollection)
                .SetAttribute("payOut", payOut);

            if(closeInfo != null)
            {
                ISessionCloseParameters closeParameters = closeInfo.CloseParameters;
                // cashDiff is book cash minus cash taken and cash left in the drawer. Example:
                // BookCash 5000, CashTaking 4000 and CashRest 900 give cashDiff 100.
                userEventBuilder
                .SetAttribute("cashRemain", closeInfo.BookCash)
                .SetAttribute("cashDiff", closeInfo.BookCash - closeParameters.CashTaking - closeParameters.CashRest);
            }

            // Saved once, after all optional attributes, so the event includes everything gathered
            // above.
            userEventBuilder.SaveEvent();
        }

        /// <summary>
        /// Records a cashier session close by session number, id and opening date only.
        /// </summary>
        internal static void FireCashierSessionClosed(DateTime dateOpened, int sessionNumber, Guid sessionId)
        {
            new UserEventBuilder("cashierSessionClosed")
            .SetAttribute("session", sessionNumber)
            .SetAttribute("sessionId", sessionId)
            .SetAttribute("dateOpened", dateOpened)
            .SaveEvent();
        }

        /// <summary>
        /// The only public method here; records a comment and whether cancelling the last operation
        /// succeeded.
        /// </summary>
        public static void FireCancelLastWeldelixOperation(string comment, bool result)
        {
            new UserEventBuilder("cancelLastWeldelixOperation")
            .SetAttribute("comment", comment)
            .SetAttribute("success", result).SaveEvent();
        }

        /// <summary>
        /// card.Slip is stored under the pin attribute, so card must not be null.
        /// </summary>
        internal static void FireCardAuthorization(IUser user, Card card)
        {
            new UserEventBuilder("cardAuthorization")
            .SetAttribute("pin", card.Slip)
            .SetAttribute("user", user)
            .SaveEvent();
        }

        /// <summary>
        /// Same attributes as FireCardAuthorization, saved under the keyAuthorization event name.
        /// </summary>
        internal static void FireKeyAuthorization(IUser user, Card card)
        {
            new UserEventBuilder("keyAuthorization")
            .SetAttribute("pin", card.Slip)
            .SetAttribute("user", user)
            .SaveEvent();
        }

        /// <summary>
        /// Records the outcome of a permission check, with the description string stored under
        /// permissionName.
        /// </summary>
        internal static void FirePermissionChecked(IUser user, string permissionsDescription, bool isSuccessful)
        {
            new UserEventBuilder("permissionChecked")
            .SetAttribute("permissionUser", user)
            .SetAttribute("permissionName", permissionsDescription)
            .SetAttribute("success", isSuccessful)
            .SaveEvent();
        }

        /// <summary>
        /// Chooses the event name from the transaction type, adds session details when a register
        /// is set, then attaches the payment fields.
        /// </summary>
        internal static void FirePayInOutMade(IPayInOutEvent payInOut)
        {
            UserEventBuilder eventBuilder;

            // Only PAYIN, PAYOUT and PAY_COLLECTION are accepted; any other type throws
            // BrarovoException with the raw _Value before anything is saved.
            TransactionType paymentType = payInOut.Type;
            if(paymentType == TransactionType.PAYIN)
            {
                eventBuilder = new UserEventBuilder("payInMade");
            }
            else if(paymentType == TransactionType.PAYOUT)
            {
                eventBuilder = new UserEventBuilder("payOutMade");
            }
            else if(paymentType == TransactionType.PAY_COLLECTION)
            {
                eventBuilder = new UserEventBuilder("payCollectionMade");
            }
            else
            {
                throw new BrarovoException("Illegal payment type: " + paymentType._Value);
            }

            // CafeSessions is indexed by register, so the session lookup needs one; without a
            // register the session attributes are left out.
            if(payInOut.CashRegister != null)
            {
                ICafeSession cafeSession = ServiceFactory.Instance.CafeSessions[payInOut.CashRegister];
                eventBuilder.SetAttribute("session", cafeSession.Number);
                eventBuilder.SetAttribute("sessionId", cafeSession.Id);
            }

            // type is the localized name of the transaction type, while cashier, cashRegister and
            // counterAgent are stored as objects.
            eventBuilder
            .SetAttribute("type", payInOut.Type.GetLocalName())
            .SetAttribute("cashier", payInOut.Cashier)
            .SetAttribute("cashRegister", payInOut.CashRegister)
            .SetAttribute("sum", payInOut.PaymentSum)
            .SetAttribute("counterAgent", payInOut.Counteragent);
            // paymentOwner is added only when a counteragent exists, since its Name is read.
            if(payInOut.Counteragent != null)
            {
                eventBuilder.SetAttribute("paymentOwner", payInOut.Counteragent.Name);
            }

            // The null-conditional check skips name when PayInOutType is null or its name is
            // blank.
            if(!string.IsNullOrWhiteSpace(payInOut.PayInOutType?.Name))
            {
                eventBuilder.SetAttribute("name", payInOut.PayInOutType.Name);
            }

            // reason is the same localized resource string for every transaction type.
            eventBuilder
            .SetAttribute("reason", CashServerLocalResources.PayInOutTransactionReasonAttributeValue)
            .SetAttribute("comment", payInOut.Comment)
            .SetAttribute("account", payInOut.Account)
            .SaveEvent();
        }

        /// <summary>
        /// The user's Pin is stored in the event, so user must be non-null.
        /// </summary>
        internal static void FirePinAuthorization(IUser user)
        {
            new UserEventBuilder("pinAuthorization")
            .SetAttribute("user", user)
            .SetAttribute("pin", user.Pin)
            .SaveEvent();
        }

        /// <summary>
        /// Records a logout with no attributes.
        /// </summary>
        internal static void FireUserLogout()
        {
            new UserEventBuilder("frontLogout").SaveEvent();
        }

        /// <summary>
        /// user may be null: it is still passed to user and auth, but userName is added only when a
        /// user exists.
        /// </summary>
        internal static void FireShutdownTerminalRun(IUser user)
        {
            var eventBuilder = new UserEventBuilder("shutdownTerminalRun")
            .SetAttribute("user", user)
            .SetAttribute("auth", user);

            if(user != null)
            {
                eventBuilder.SetAttribute("userName", user.Name);
            }

            eventBuilder.SaveEvent();
        }

        /// <summary>
        /// Records a start after an incorrect shutdown, with no attributes.
        /// </summary>
        internal static void FireStartAfterIncorrectShutdown()
        {
            new UserEventBuilder("startAfterIncorrectShutdown").SaveEvent();
        }

        /// <summary>
        /// Records creation of the entities storage, with no attributes.
        /// </summary>
        internal static void FireEntitiesStorageCreated()
        {
            new UserEventBuilder("entitiesStorageCreated").SaveEvent();
        }

        /// <summary>
        /// Stop-list events identify a product by both its name and its id.
        /// </summary>
        internal static void StopListItemAdded(IProduct product)
        {
            new UserEventBuilder("stopListItemAdded")
            .SetAttribute("dish", product.Name)
            .SetAttribute("productId", product.Id)
            .SaveEvent();
        }

        /// <summary>
        /// Reads the product from the balances key, so key.Product must be non-null.
        /// </summary>
        internal static void StopListItemRemoved(IFrontBalancesKey key)
        {
            new UserEventBuilder("stopListItemRemoved")
            .SetAttribute("dish", key.Product.Name)
            .SetAttribute("productId", key.Product.Id)
            .SaveEvent();
        }

        /// <summary>
        /// Saves one stopListItemRemoved event per key through the ForEach extension; an empty
        /// sequence saves nothing.
        /// </summary>
        internal static void StopListItemsRemoved(IEnumerable<IFrontBalancesKey> keys)
        {
            keys.ForEach(StopListItemRemoved);
        }

        /// <summary>
        /// Records that the stop list was printed, with no attributes.
        /// </summary>
        internal static void StopListPrinted()
        {
            new UserEventBuilder("stopListPrinted").SaveEvent();
        }

        /// <summary>
        /// This report event and the fiscalization-setting events below carry only the current
        /// user's name, added by AddCurrentUserName.
        /// </summary>
        internal static void XReportPrinted()
        {
            AddCurrentUserName(new UserEventBuilder("xReportPrinted")).SaveEvent();
        }

        internal static void EnabledEditOrderWithFiscalizationError()
        {
            AddCurrentUserName(new UserEventBuilder("enabledEditOrderWithFiscalizationError")).SaveEvent();
        }

        internal static void DisabledEditOrderWithFiscalizationError()
        {
            AddCurrentUserName(new UserEventBuilder("disabledEditOrderWithFiscalizationError")).SaveEvent();
        }

        /// <summary>
        /// Saved under the event name allSalesReportBuilt.
        /// </summary>
        internal static void ServerExpenseReportBuilt()
        {
            AddCurrentUserName(new UserEventBuilder("allSalesReportBuilt")).SaveEvent();
        }

        /// <summary>
        /// Saved under the event name allSalesReportPrinted.
        /// </summary>
        internal static void ServerExpenseReportPrinted()
        {
            AddCurrentUserName(new UserEventBuilder("allSalesReportPrinted")).SaveEvent();
        }

        /// <summary>
        /// Starts from AddCurrentUserName, so the event carries the logged-in user's name besides
        /// auth and employee; recipientUser.MainRole must be non-null.
        /// </summary>
        internal static void FireSubstitutionCardRegistered(IUser authUser, IUser recipientUser, string cardNumber, string reason)
        {
            AddCurrentUserName(new UserEventBuilder("substitutionCardRegistered"))
            .SetAttribute("auth", authUser)
            .SetAttribute("employee", recipientUser)
            .SetAttribute("roleName", recipientUser.MainRole.Name)
            .SetAttribute("cardNumber", cardNumber)
            .SetAttribute("reason", reason)
            .SaveEvent();
        }

        /// <summary>
        /// Validates before building: customer must be non-null, already flagged InBlackList and
        /// have a non-blank reason; otherwise an argument exception is thrown and no event is
        /// saved.
        /// </summary>
        internal static void FireAddedToBlackList(ICustomer customer)
        {
            if(customer == null) throw new ArgumentNullException(nameof(customer));
            if(!customer.InBlackList) throw new ArgumentException("customer is not in black list", nameof(customer));
            if(customer.BlackListReason.IsNullOrWhiteSpace()) throw new ArgumentException("black list reason cannot be null or empty or whitespace", nameof(customer));

            new UserEventBuilder("addedToBlackList")
            .SetAttribute("blackListReason", customer.BlackListReason)
            .SetAttribute("customer", customer)
            .SaveEvent();
        }

        /// <summary>
        /// Requires the customer to be already off the black list; the reason is still recorded as
        /// it currently stands on the customer.
        /// </summary>
        internal static void FireRemovedFromBlackList(ICustomer customer)
        {
            if(customer == null) throw new ArgumentNullException(nameof(customer));
            if(customer.InBlackList) throw new ArgumentException("customer is in black list", nameof(customer));

            new UserEventBuilder("removedFromBlackList")
            .SetAttribute("blackListReason", customer.BlackListReason)
            .SetAttribute("customer", customer)
            .SaveEvent();
        }

        /// <summary>
        /// Only null is checked here, not black-list state; the customer's current reason is
        /// recorded.
        /// </summary>
        internal static void FireBlackListReasonChanged(ICustomer customer)
        {
            if(customer == null) throw new ArgumentNullException(nameof(customer));

            new UserEventBuilder("blackListReasonChanged")
            .SetAttribute("blackListReason", customer.BlackListReason)
            .SetAttribute("customer", customer)
            .SaveEvent();
        }

        /// <summary>
        /// Builder extension that adds userName from
        /// ServiceFactory.Instance.CurrentUser.ActiveSession, or an empty string when no session is
        /// active, and returns the builder for chaining.
        /// </summary>
        private static IUserEventBuilder AddCurrentUserName(this IUserEventBuilder eventBuilder)
        {
            string userName = string.Empty;
            var userSession = ServiceFactory.Instance.CurrentUser.ActiveSession;
            if(userSession != null)
            {
                userName = userSession.User.Name;
            }

            return eventBuilder.SetAttribute("userName", userName);
        }

        /// <summary>
        /// The flag picks one of two event names, manualCookingTimePeak or manualCookingTimeNormal.
        /// </summary>
        internal static void FireManualCookingTimeChanged(IUser user, ITerminal terminal, bool isTimePeak)
        {
            new UserEventBuilder(isTimePeak ? "manualCookingTimePeak" : "manualCookingTimeNormal")
            .SetAttribute("user", user)
            .SetAttribute("terminal", terminal)
            .SaveEvent();
        }

        /// <summary>
        /// Makes the same peak or normal choice for schedule-driven changes, without user or
        /// terminal.
        /// </summary>
        internal static void FireCookingTimeByScheduleChanged(bool isTimePeak)
        {
            new UserEventBuilder(isTimePeak ? "cookingTimePeakBySchedule" : "cookingTimeNormalBySchedule")
            .SaveEvent();
        }

        /// <summary>
        /// Records a switch to schedule-driven cooking time by a user at a terminal.
        /// </summary>
        internal static void FireCookingTimeModeBySchedule(IUser user, ITerminal terminal)
        {
            new UserEventBuilder("cookingTimeModeBySchedule")
            .SetAttribute("user", user)
            .SetAttribute("terminal", terminal)
            .SaveEvent();
        }

        /// <summary>
        /// cafeSession must be non-null, since its Number and Id are read.
        /// </summary>
        internal static void FireCorrectionChequePrint(IUser user, ITerminal terminal, ICafeSession cafeSession, string comment)
        {
            new UserEventBuilder("correctionChequePrint")
            .SetAttribute("user", user)
            .SetAttribute("terminal", terminal)
            .SetAttribute("session", cafeSession.Number)
            .SetAttribute("sessionId", cafeSession.Id)
            .SetAttribute("comment", comment)
            .SaveEvent();
        }

        /// <summary>
        /// Attaches the group id, both the old and new main terminals, and the user who made the
        /// change.
        /// </summary>
        internal static void FireGroupMainTerminalChanged(Guid groupId, ITerminal oldMainTerminal, ITerminal newMainTerminal, IUser user)
        {
            new UserEventBuilder("groupMainTerminalChanged")
            .SetAttribute("groupId", groupId)
            .SetAttribute("oldMainTerminal", oldMainTerminal)
            .SetAttribute("newMainTerminal", newMainTerminal)
            .SetAttribute("user", user)
            .SaveEvent();
        }

        /// <summary>
        /// Records a kitchen order created through the API by its id and number.
        /// </summary>
        internal static void FireKitchenOrderCreatedViaApi(Guid kitchenOrderId, int kitchenOrderNum)
        {
            new UserEventBuilder("kitchenOrderCreatedViaAPI")
            .SetAttribute("kitchenOrderId", kitchenOrderId)
            .SetAttribute("kitchenOrderNum", kitchenOrderNum)
            .SaveEvent();
        }

        /// <summary>
        /// Records an order counter reset through the API, identified by agent id.
        /// </summary>
        internal static void FireOrderCounterHasBeenResetViaApi(Guid agentId)
        {
            new UserEventBuilder("orderCounterHasBeenResetViaAPI")
            .SetAttribute("agentId", agentId)
            .SaveEvent();
        }

        /// <summary>
        /// Returns the builder without saving; the caller must call SaveEvent, possibly after
        /// adding more attributes. Records the customer's current PersonalDataConsent.
        /// </summary>
        internal static IUserEventBuilder CreateConsentChanged(ICustomer customer)
        {
            return new UserEventBuilder("customerConsentChanged")
            .SetAttribute("customer", customer)
            .SetAttribute("consent", customer.PersonalDataConsent);
        }

        /// <summary>
        /// Old dates come from the caller and new ones from the customer's current properties, so
        /// the customer must already hold the new dates when this is called.
        /// </summary>
        internal static IUserEventBuilder CreateConsentDatesChanged(ICustomer customer, DateTime? oldFromValue, DateTime? oldToValue)
        {
            return new UserEventBuilder("customerConsentDatesChanged")
            .SetAttribute("customer", customer)
            .SetAttribute("consentDateFromOld", oldFromValue)
            .SetAttribute("consentDateToOld", oldToValue)
            .SetAttribute("consentDateFromNew", customer.ConsentDateFrom)
            .SetAttribute("consentDateToNew", customer.ConsentDateTo);
        }

        /// <summary>
        /// Uses the same old-versus-current pattern as CreateConsentDatesChanged, applied to the
        /// processing dates.
        /// </summary>
        internal static IUserEventBuilder CreateProcessingDatesChanged(ICustomer customer, DateTime? oldFromValue, DateTime? oldToValue)
        {
            return new UserEventBuilder("customerProcessingDatesChanged")
            .SetAttribute("customer", customer)
            .SetAttribute("processingDateFromOld", oldFromValue)
            .SetAttribute("processingDateToOld", oldToValue)
            .SetAttribute("processingDateFromNew", customer.ProcessingDateFrom)
            .SetAttribute("processingDateToNew", customer.ProcessingDateTo);
        }

        /// <summary>
        /// The three notification methods share the event name customerReceivesNotificationsChanged
        /// and differ only in which flag attribute they add; none of them saves.
        /// </summary>
        internal static IUserEventBuilder CreateOrderStatusNotificationChanged(ICustomer customer)
        {
            return new UserEventBuilder("customerReceivesNotificationsChanged")
                .SetAttribute("customer", customer)
                .SetAttribute("receivesOrderStatusNotifications", customer.ReceivesOrderStatusNotifications);
        }

        /// <summary>
        /// Adds the loyalty-system notification flag and leaves saving to the caller.
        /// </summary>
        internal static IUserEventBuilder CreateLoyaltyNotificationChanged(ICustomer customer)
        {
            return new UserEventBuilder("customerReceivesNotificationsChanged")
                .SetAttribute("customer", customer)
                .SetAttribute("receivesLoyaltySystemNotifications", customer.ReceivesLoyaltySystemNotifications);
        }

        /// <summary>
        /// Adds the promotional notification flag and leaves saving to the caller.
        /// </summary>
        internal static IUserEventBuilder CreatePromotionalNotificationChanged(ICustomer customer)
        {
            return new UserEventBuilder("customerReceivesNotificationsChanged")
                .SetAttribute("customer", customer)
                .SetAttribute("receivesPromotionalNotifications", customer.ReceivesPromotionalNotifications);
        }

        #endregion
    }
}
