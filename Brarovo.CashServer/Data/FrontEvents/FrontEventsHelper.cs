/*
 * Records front-office audit events. Each method creates a UserEventBuilder under a fixed event
 * key and attaches attributes taken from its arguments or from shared service state reached
 * through ServiceFactory.Instance (current user session, cash register, cafe sessions, orders).
 * Most methods finish by calling SaveEvent, so one call writes one event. The Create methods at
 * the end return the builder without saving it, which leaves further attributes and the save to
 * the caller. Several methods pass their builder through the private AddCurrentUserName extension,
 * which stamps the active user's name before saving.
 */
using Brarovo.Common.Localization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using System;
using System.Linq;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.Orders;
using FrontBalancesKey = Brarovo.CashServer.Services.Data.FrontBalancesKey;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data.FrontEvents
{
	/// <summary>
	/// Static and stateless: the class has no fields. Any state it reads comes from
	/// ServiceFactory.Instance at the moment of the call, so results depend on who is logged in and
	/// which sessions are open then.
	/// </summary>
	public static class FrontEventsHelper
	{
		/// <summary>
		/// Records the register object itself, while FireDrawerOpened records only its
		/// FriendlyName. The session is identified both by its number and by its Guid.
		/// </summary>
		public static void FireCashAutoCorrectionMade(decimal sum, ICashRegister cashRegister, int sessionNumber, Guid sessionId)
		{
			new UserEventBuilder("cashAutoCorrection")
				.SetAttribute("session", sessionNumber)
				.SetAttribute("sessionId", sessionId)
				.SetAttribute("cashRegister", cashRegister)
				.SetAttribute("sum", sum)
				.SaveEvent();
		}

		/// <summary>
		/// cashRegister must not be null, because FriendlyName is read from it directly.
		/// </summary>
		public static void FireDrawerOpened(ICashRegister cashRegister, int sessionNumber, Guid sessionId, string drawerName)
		{
			new UserEventBuilder("drawerOpened")
				.SetAttribute("session", sessionNumber)
				.SetAttribute("sessionId", sessionId)
				.SetAttribute("name", cashRegister.FriendlyName)
				.SetAttribute("drawerName", drawerName)
				.SaveEvent();
		}

		/// <summary>
		/// Bound and unbound events carry the same attributes and differ only in the key. The
		/// register name is read through cashDrawerHolder.CashRegister, so the holder and its
		/// register must both be non-null.
		/// </summary>
		public static void FireCashDrawerBound(ICashDrawerHolder cashDrawerHolder, IUser manager, IUser cashier)
		{
			new UserEventBuilder("drawerBound")
				.SetAttribute("name", cashDrawerHolder.CashRegister.FriendlyName)
				.SetAttribute("drawerName", cashDrawerHolder.Name)
				.SetAttribute("manager", manager)
				.SetAttribute("user", cashier)
				.SaveEvent();
		}

		public static void FireCashDrawerUnbound(ICashDrawerHolder cashDrawerHolder, IUser manager, IUser cashier)
		{
			new UserEventBuilder("drawerUnbound")
				.SetAttribute("name", cashDrawerHolder.CashRegister.FriendlyName)
				.SetAttribute("drawerName", cashDrawerHolder.Name)
				.SetAttribute("manager", manager)
				.SetAttribute("user", cashier)
				.SaveEvent();
		}

		/// <summary>
		/// The same user is stored under both "auth" and "user". A null role is recorded as an
		/// empty roleName instead of failing.
		/// </summary>
		public static void FirePersonalSessionOpened(IUser user, IRole role, ITerminal terminal)
		{
			new UserEventBuilder("persSessionOpened")
				.SetAttribute("auth", user)
				.SetAttribute("user", user)
				.SetAttribute("terminal", terminal)
				.SetAttribute("roleName", role == null ? string.Empty : role.Name)
				.SaveEvent();
		}

		/// <summary>
		/// The caller supplies dateOpened, and it is recorded beside the close event. As on open, a
		/// null role becomes an empty roleName.
		/// </summary>
		public static void FirePersonalSessionClosed(IUser user, DateTime dateOpened, IRole role, ITerminal terminal)
		{
			new UserEventBuilder("persSessionClosed")
				.SetAttribute("dateOpened", dateOpened)
				.SetAttribute("terminal", terminal)
				.SetAttribute("user", user)
				.SetAttribute("roleName", role == null ? string.Empty : role.Name)
				.SaveEvent();
		}

		/// <summary>
		/// Unlike the personal-session methods, role is not null-checked here, so a null role
		/// throws when Name is read.
		/// </summary>
		public static void FireRoleChanged(IUser user, IRole role, ITerminal terminal)
		{
			new UserEventBuilder("roleChanged")
				.SetAttribute("user", user)
				.SetAttribute("terminal", terminal)
				.SetAttribute("roleName", role.Name)
				.SaveEvent();
		}

		/// <summary>
		/// Passes openDate to the builder constructor instead of using the single-argument form.
		/// The responsible manager is stored as both "manager" and "auth", and openedUser is stored
		/// as "cashier".
		/// </summary>
		internal static void FireSessionOpened(DateTime openDate, IUser openedUser, IUser responsibleManager, int sessionNumber, Guid sessionId)
		{
			new UserEventBuilder("sessionOpened", openDate)
				.SetAttribute("session", sessionNumber)
				.SetAttribute("sessionId", sessionId)
				.SetAttribute("manager", responsibleManager)
				.SetAttribute("auth", responsibleManager)
				.SetAttribute("cashier", openedUser)
				.SaveEvent();
		}

		public static void FireTerminalDeliveryDurationChanged(string deliveryDurationInfo)
		{
			new UserEventBuilder("terminalDeliveryDurationChanged")
				.SetAttribute("comment", deliveryDurationInfo)
				.SaveEvent();
		}

		internal static void FireSessionClosed(ICafeSession cafeSession)
		{
			// The builder is filled step by step instead of as one chain, because several
			// attributes are written only when close info, a user or a cashier is present.
			var userEventBuilder = new UserEventBuilder("sessionClosed");

			var sessionCloseInfo = cafeSession.CloseInfo;
			// Prefers the user who closed the session, taken from CloseInfo. If there is no close
			// info, or it names no user, it falls back to the current active session's user. Both
			// can be absent, and then no "user" attribute is written.
			var user = sessionCloseInfo?.CloseParameters.LoggedUser ?? ServiceFactory.Instance.CurrentUser.ActiveSession?.User;
			
			if (user != null)
			{
				userEventBuilder.SetAttribute("user", user);
			}
			
			// Falls back to the resolved user when the register reports no cashier for this
			// session. If both are null, "cashier" is omitted.
			var cashier = ServiceFactory.Instance.CashRegister.TryGetCashier(cafeSession) ?? user; //closed sessions do not have a cashier
			if (cashier != null)
			{
				userEventBuilder.SetAttribute("cashier", cashier);
			}

			// The session number is written twice, under "session" and "sessionNumber".
			// cafeSession.CashRegister must be non-null because its Number is read.
			userEventBuilder.SetAttribute("session", cafeSession.Number)
				.SetAttribute("sessionId", cafeSession.Id)
				.SetAttribute("cashRegNumber", cafeSession.CashRegister.Number)
				.SetAttribute("sessionStartCash", cafeSession.StartCash)
				.SetAttribute("sessionNumber", cafeSession.Number)
				.SetAttribute("openDate", cafeSession.OpenDate)
				.SetAttribute("manager", cafeSession.ResponsibleManager);

			// closeDate is the current clock time when the event is built, not a stored close
			// time. It and responsibleUser are written only once close info exists.
			if (sessionCloseInfo != null)
			{
				userEventBuilder.SetAttribute("closeDate", DateTime.Now)
					.SetAttribute("responsibleUser", sessionCloseInfo.CloseParameters.LoggedUser);
			}

			// Payment transactions for the session are gathered into an amount map keyed by
			// transaction type. Only the cash, card and credit totals are then recorded, so other
			// types in the map do not appear in the event.
			var map = new AmountMap<TransactionType>();
			map.AddAll(CafeSession.GetPaymentTransactionsMap(cafeSession.Id));
			userEventBuilder
				.SetAttribute("salesCash", map.GetAmount(TransactionType.CASH))
				.SetAttribute("salesCard", map.GetAmount(TransactionType.CARD))
				.SetAttribute("salesCredit", map.GetAmount(TransactionType.CREDIT));

			// Buckets the session's pay-in/out transactions by type, treating a null Sum as zero
			// and ignoring any other type. Example: PAYIN 100, PAYIN with null sum, PAYOUT 30
			// gives payIn 100, payOut 30, payIncome 0. Note that PAY_COLLECTION totals go to
			// "payIncome".
			decimal payIn = 0, payOut = 0, payIncome = 0;
			foreach (PayInOutTransaction payInOutTransaction in cafeSession.GetPayInOutTransactions())
			{
				if (payInOutTransaction.Type == TransactionType.PAYIN)
				{
					payIn += payInOutTransaction.Sum ?? 0;
				}
				else if (payInOutTransaction.Type == TransactionType.PAYOUT)
				{
					payOut += payInOutTransaction.Sum ?? 0;
				}
				else if (payInOutTransaction.Type == TransactionType.PAY_COLLECTION)
				{
					payIncome += payInOutTransaction.Sum ?? 0;
				}
			}

			// payOrders is the sum of each closed order's full sum as computed by the orders
			// service. With no closed orders, the LINQ Sum gives zero.
			userEventBuilder.SetAttribute("payOrders", 
					cafeSession.GetClosedOrders().Sum(order => ServiceFactory.Instance.Orders.GetFullSum(order)))
				.SetAttribute("payIn", payIn)
				.SetAttribute("payIncome", payIncome)
				.SetAttribute("payOut", payOut);

			if (sessionCloseInfo != null)
			{
				ISessionCloseParameters closeParams = sessionCloseInfo.CloseParameters;
				// cashDiff = BookCash − CashTaking − CashRest. For example, book cash 5000, taken
				// 3000 and left 1900 gives 100. The result is positive when book cash exceeds what
				// was taken plus what was left in the drawer.
				userEventBuilder
					.SetAttribute("cashRemain", sessionCloseInfo.BookCash)
					.SetAttribute("cashDiff",
						sessionCloseInfo.BookCash - closeParams.CashTaking - closeParams.CashRest);
			}

			// Saved last, so every attribute set above, including the conditional ones, is part of
			// the event.
			userEventBuilder.SaveEvent();
		}

		/// <summary>
		/// The cashier is always recorded. The acting "user" comes from the current active session
		/// and is added only when one exists.
		/// </summary>
		internal static void FireCashierSessionClosed(DateTime dateOpened, int sessionNumber, Guid sessionId,
			IUser cashier)
		{
			var builder = new UserEventBuilder("cashierSessionClosed")
				.SetAttribute("session", sessionNumber)
				.SetAttribute("sessionId", sessionId)
				.SetAttribute("dateOpened", dateOpened)
				.SetAttribute("cashier", cashier);

			var user = ServiceFactory.Instance.CurrentUser.ActiveSession?.User;
			if (user != null)
			{
				builder.SetAttribute("user", user);
			}

			builder.SaveEvent();
		}

		/// <summary>
		/// The success flag records the outcome passed in by the caller, whatever it was.
		/// </summary>
		public static void FireCancelLastWeldelixOperation(string comment, bool result)
		{
			new UserEventBuilder("cancelLastWeldelixOperation")
				.SetAttribute("comment", comment)
				.SetAttribute("success", result)
				.SaveEvent();
		}

		/// <summary>
		/// The card's Slip is stored under the "pin" attribute, so card must be non-null.
		/// </summary>
		public static void FireCardAuthorization(IUser user, Card card)
		{
			new UserEventBuilder("cardAuthorization")
				.SetAttribute("pin", card.Slip)
				.SetAttribute("user", user)
				.SaveEvent();
		}

		/// <summary>
		/// Same attributes as FireCardAuthorization; only the event key differs.
		/// </summary>
		public static void FireKeyAuthorization(IUser user, Card card)
		{
			new UserEventBuilder("keyAuthorization")
				.SetAttribute("pin", card.Slip)
				.SetAttribute("user", user)
				.SaveEvent();
		}

		public static void FireKDSSCreenAuthorization(IUser user)
		{
			new UserEventBuilder("kdsScreenAuthorization")
				.SetAttribute("user", user)
				.SaveEvent();
		}

		/// <summary>
		/// The checked user is stored under "permissionUser", not "user".
		/// </summary>
		public static void FirePermissionChecked(IUser user, string permissionsDescription, bool isSuccessful)
		{
			new UserEventBuilder("permissionChecked")
				.SetAttribute("permissionUser", user)
				.SetAttribute("permissionName", permissionsDescription)
				.SetAttribute("success", isSuccessful)
				.SaveEvent();
		}

		/// <summary>
		/// The event key depends on the transaction type. Any type other than pay-in, pay-out or
		/// collection throws BrarovoException before anything is built or saved.
		/// </summary>
		internal static void FirePayInOutMade(IPayInOutEvent payInOut)
		{
			UserEventBuilder eventBuilder;
			TransactionType transactionType = payInOut.Type;
			if (transactionType == TransactionType.PAYIN)
			{
				eventBuilder = new UserEventBuilder("payInMade");
			}
			else if (transactionType == TransactionType.PAYOUT)
			{
				eventBuilder = new UserEventBuilder("payOutMade");
			}
			else if (transactionType == TransactionType.PAY_COLLECTION)
			{
				eventBuilder = new UserEventBuilder("payCollectionMade");
			}
			else
			{
				throw new BrarovoException("Illegal payment type: " + transactionType._Value);
			}

			// Session attributes are added only when the operation has a register. The session
			// looked up for that register is dereferenced directly, so it must exist.
			if (payInOut.CashRegister != null)
			{
				var cafeSession = ServiceFactory.Instance.CafeSessions[payInOut.CashRegister];
				eventBuilder.SetAttribute("session", cafeSession.Number);
				eventBuilder.SetAttribute("sessionId", cafeSession.Id);
			}
			
			// The type is recorded by its localized name. counterAgent is set even when null,
			// while paymentOwner below depends on it.
			eventBuilder
				.SetAttribute("type", payInOut.Type.GetLocalName())
				.SetAttribute("cashier", payInOut.Cashier)
				.SetAttribute("cashRegister", payInOut.CashRegister)
				.SetAttribute("sum", payInOut.PaymentSum)
				.SetAttribute("counterAgent", payInOut.Counteragent);
			if (payInOut.Counteragent != null)
			{
				eventBuilder.SetAttribute("paymentOwner", payInOut.Counteragent.Name);
			}
			// The null-conditional makes a missing PayInOutType behave like a blank name, so
			// "name" is written only for a type with a non-whitespace name.
			if (!string.IsNullOrWhiteSpace(payInOut.PayInOutType?.Name))
			{
				eventBuilder.SetAttribute("name", payInOut.PayInOutType.Name);
			}
			// The reason is one fixed localized resource string, the same for every pay-in/out
			// event.
			eventBuilder
				.SetAttribute("reason", CashServerLocalResources.PayInOutTransactionReasonAttributeValue)
				.SetAttribute("comment", payInOut.Comment)
				.SetAttribute("account", payInOut.Account)
				.SaveEvent();
		}

		public static void FirePinAuthorization(IUser user)
		{
			new UserEventBuilder("pinAuthorization")
				.SetAttribute("user", user)
				.SaveEvent();
		}

		/// <summary>
		/// Carries no attributes at all, not even the user.
		/// </summary>
		public static void FireUserLogout()
		{
			new UserEventBuilder("frontLogout")
				.SaveEvent();
		}

		/// <summary>
		/// user may be null: "user" and "auth" are still set, but "userName" is added only when a
		/// user is present.
		/// </summary>
		public static void FireShutdownTerminalRun(IUser user)
		{
			var builder = new UserEventBuilder("shutdownTerminalRun")
				.SetAttribute("user", user)
				.SetAttribute("auth", user);
			if (user != null)
			{
				builder.SetAttribute("userName", user.Name);
			}
			builder.SaveEvent();
		}

		public static void FireStartAfterIncorrectShutdown()
		{
			new UserEventBuilder("startAfterIncorrectShutdown")
				.SaveEvent();
		}

		public static void FireEntitiesStorageCreated()
		{
			new UserEventBuilder("entitiesStorageCreated")
				.SaveEvent();
		}

		public static void StopListItemAdded(IProduct product)
		{
			new UserEventBuilder("stopListItemAdded")
				.SetAttribute("dish", product.Name)
				.SetAttribute("productId", product.Id)
				.SaveEvent();
		}

		/// <summary>
		/// key.Product must be non-null, because both its name and id are read.
		/// </summary>
		public static void StopListItemRemoved(FrontBalancesKey key)
		{
			new UserEventBuilder("stopListItemRemoved")
				.SetAttribute("dish", key.Product.Name)
				.SetAttribute("productId", key.Product.Id)
				.SaveEvent();
		}
		
		/// <summary>
		/// Hands each key to StopListItemRemoved through ForEach, producing one separate event per
		/// key.
		/// </summary>
		public static void StopListItemsRemoved(System.Collections.Generic.IEnumerable<FrontBalancesKey> keys)
		{
			keys.ForEach(StopListItemRemoved);
		}

		public static void StopListPrinted()
		{
			new UserEventBuilder("stopListPrinted")
				.SaveEvent();
		}

		/// <summary>
		/// Paired with the shift-open variant below; the two differ only in the event key.
		/// </summary>
		public static void StopListClearedOnCashRegisterShiftClose(IUser user)
		{
			new UserEventBuilder("stopListClearedOnCashRegisterShiftClose")
				.SetAttribute("user", user)
				.SaveEvent();
		}

		public static void StopListClearedOnCashRegisterShiftOpen(IUser user)
		{
			new UserEventBuilder("stopListClearedOnCashRegisterShiftOpen")
				.SetAttribute("user", user)
				.SaveEvent();
		}

		/// <summary>
		/// Records only the current user's name, which is empty when no session is active.
		/// </summary>
		public static void XReportPrinted()
		{
			AddCurrentUserName(new UserEventBuilder("xReportPrinted"))
				.SaveEvent();
		}
		
		public static void EnabledEditOrderWithFiscalizationError()
		{
			AddCurrentUserName(new UserEventBuilder("enabledEditOrderWithFiscalizationError"))
				.SaveEvent();
		}

		public static void DisabledEditOrderWithFiscalizationError()
		{
			AddCurrentUserName(new UserEventBuilder("disabledEditOrderWithFiscalizationError"))
				.SaveEvent();
		}

		/// <summary>
		/// The event is written under the "allSalesReport" keys, as is the printed variant below.
		/// </summary>
		public static void ServerExpenseReportBuilt()
		{
			AddCurrentUserName(new UserEventBuilder("allSalesReportBuilt"))
				.SaveEvent();
		}

		public static void ServerExpenseReportPrinted()
		{
			AddCurrentUserName(new UserEventBuilder("allSalesReportPrinted"))
				.SaveEvent();
		}

		/// <summary>
		/// recipientUser.MainRole must be non-null for roleName. The current session user's name is
		/// added alongside the authorizing user.
		/// </summary>
		public static void FireSubstitutionCardRegistered(IUser authUser, IUser recipientUser, string cardNumber, string reason)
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
		/// All three checks run before the builder is created, so an invalid customer throws and
		/// writes no event. The customer must already be flagged as blacklisted and have a
		/// non-blank reason.
		/// </summary>
		public static void FireAddedToBlackList(ICustomer customer)
		{
			if (customer == null) { throw new ArgumentNullException(nameof(customer)); }
			if (!customer.InBlackList) { throw new ArgumentException("customer is not in black list", nameof(customer)); }
			if (customer.BlackListReason.IsNullOrWhiteSpace()) { throw new ArgumentException("black list reason cannot be null or empty or whitespace", nameof(customer)); }

			new UserEventBuilder("addedToBlackList")
					.SetAttribute("blackListReason", customer.BlackListReason)
					.SetAttribute("customer", customer)
					.SaveEvent();
		}

		/// <summary>
		/// Requires the customer to be already out of the black list. The reason recorded is
		/// whatever value the customer still holds, which may be empty.
		/// </summary>
		public static void FireRemovedFromBlackList(ICustomer customer)
		{
			if (customer == null) { throw new ArgumentNullException(nameof(customer)); }
			if (customer.InBlackList) { throw new ArgumentException("customer is in black list", nameof(customer)); }

			new UserEventBuilder("removedFromBlackList")
					.SetAttribute("blackListReason", customer.BlackListReason)
					.SetAttribute("customer", customer)
					.SaveEvent();
		}

		/// <summary>
		/// Only null is rejected; the black-list flag and the reason are not checked.
		/// </summary>
		public static void FireBlackListReasonChanged(ICustomer customer)
		{
			if (customer == null) { throw new ArgumentNullException(nameof(customer)); }

			new UserEventBuilder("blackListReasonChanged")
					.SetAttribute("blackListReason", customer.BlackListReason)
					.SetAttribute("customer", customer)
					.SaveEvent();
		}

		/// <summary>
		/// The local named user actually holds the active session, and its User's name is read.
		/// With no active session the attribute is still written, as an empty string.
		/// </summary>
		private static IUserEventBuilder AddCurrentUserName(this IUserEventBuilder eventBuilder)
		{
			var userName = string.Empty;
			var user = ServiceFactory.Instance.CurrentUser.ActiveSession;
			if (user != null)
			{
				userName = user.User.Name;
			}

			return eventBuilder.SetAttribute("userName", userName);
		}

		public static void FireManualCookingTimeChanged(IUser user, ITerminal terminal, bool isTimePeak)
		{
			// The flag picks between two event keys; the attributes are the same for both.
			new UserEventBuilder(isTimePeak ? "manualCookingTimePeak" : "manualCookingTimeNormal")
					.SetAttribute("user", user)
					.SetAttribute("terminal", terminal)
					.SaveEvent();
		}

		public static void FireCookingTimeByScheduleChanged(bool isTimePeak)
		{
			// A schedule-driven change records no user or terminal.
			new UserEventBuilder(isTimePeak ? "cookingTimePeakBySchedule" : "cookingTimeNormalBySchedule")
					.SaveEvent();
		}

		public static void FireCookingTimeModeBySchedule(IUser user, ITerminal terminal)
		{
			new UserEventBuilder("cookingTimeModeBySchedule")
					.SetAttribute("user", user)
					.SetAttribute("terminal", terminal)
					.SaveEvent();
		}

		public static void FireCorrectionChequePrint(IUser user, ITerminal terminal, ICafeSession cafeSession,
			string comment, int? orderNumber, decimal paymentsSum, string addedPayments, string dishes)
		{
			// cafeSession must be non-null, because its number and id are read.
			var builder = new UserEventBuilder("correctionChequePrint")
					.SetAttribute("user", user)
					.SetAttribute("terminal", terminal)
					.SetAttribute("session", cafeSession.Number)
					.SetAttribute("sessionId", cafeSession.Id)
					.SetAttribute("comment", comment)
					.SetAttribute("sum", paymentsSum)
					.SetAttribute("addedPayments", addedPayments);

			// orderNum is written only when an order number is given, and dishes only when the
			// string is non-empty.
			if (orderNumber != null)
			{
			    builder.SetAttribute("orderNum", orderNumber.Value);
			}

			if (!string.IsNullOrEmpty(dishes))
			{
				builder.SetAttribute("dishes", dishes);
			}

			builder.SaveEvent();
		}

		public static void FireBuyChequePrint(IUser cashier, ICafeSession cafeSession, decimal sum, string comment, string paymentTypeName, bool isBuy)
		{
			// isBuy picks the key. The same sum is stored under both "sum" and
			// "orderSumAfterDiscount", and the payment type name goes under "addedPayments".
			new UserEventBuilder(isBuy ? "buyChequePrint" : "buyRefundChequePrint")
				.SetAttribute("cashier", cashier)
				.SetAttribute("session", cafeSession.Number)
				.SetAttribute("sessionId", cafeSession.Id)
				.SetAttribute("sum", sum)
				.SetAttribute("orderSumAfterDiscount", sum)
				.SetAttribute("addedPayments", paymentTypeName)
				.SetAttribute("comment", comment)
				.SaveEvent();
		}
		
		public static void FireGroupMainTerminalChanged(Guid groupId, ITerminal oldMainTerminal, ITerminal newMainTerminal, IUser user)
		{
			new UserEventBuilder("groupMainTerminalChanged")
				.SetAttribute("groupId", groupId)
				.SetAttribute("oldMainTerminal", oldMainTerminal)
				.SetAttribute("newMainTerminal", newMainTerminal)
				.SetAttribute("user", user)
				.SaveEvent();
		}

		/// <summary>
		/// The kitchen order is identified by both its id and its number.
		/// </summary>
		public static void FireKitchenOrderCreatedViaApi(Guid kitchenOrderId, int kitchenOrderNum)
		{
			new UserEventBuilder("kitchenOrderCreatedViaAPI")
				.SetAttribute("kitchenOrderId", kitchenOrderId)
				.SetAttribute("kitchenOrderNum", kitchenOrderNum)
				.SaveEvent();
		}
		
		public static void FireOrderCounterHasBeenResetViaApi(Guid agentId)
		{
			new UserEventBuilder("orderCounterHasBeenResetViaAPI")
				.SetAttribute("agentId", agentId)
				.SaveEvent();
		}

		/// <summary>
		/// Returns the builder unsaved; SaveEvent is left to the caller. The consent value is read
		/// from the customer at call time.
		/// </summary>
		public static IUserEventBuilder CreateConsentChanged(ICustomer customer)
		{
			return new UserEventBuilder("customerConsentChanged")
				.SetAttribute("customer", customer)
				.SetAttribute("consent", customer.PersonalDataConsent);
		}

		public static IUserEventBuilder CreateConsentDatesChanged(ICustomer customer, DateTime? oldFromValue, DateTime? oldToValue)
		{
			// Old values come from the caller and new ones are read from the customer now, so the
			// customer must already hold the updated dates.
			return new UserEventBuilder("customerConsentDatesChanged")
				.SetAttribute("customer", customer)
				.SetAttribute("consentDateFromOld", oldFromValue)
				.SetAttribute("consentDateToOld", oldToValue)
				.SetAttribute("consentDateFromNew", customer.ConsentDateFrom)
				.SetAttribute("consentDateToNew", customer.ConsentDateTo);
		}

		public static IUserEventBuilder CreateProcessingDatesChanged(ICustomer customer, DateTime? oldFromValue, DateTime? oldToValue)
		{
			return new UserEventBuilder("customerProcessingDatesChanged")
				.SetAttribute("customer", customer)
				.SetAttribute("processingDateFromOld", oldFromValue)
				.SetAttribute("processingDateToOld", oldToValue)
				.SetAttribute("processingDateFromNew", customer.ProcessingDateFrom)
				.SetAttribute("processingDateToNew", customer.ProcessingDateTo);
		}

		/// <summary>
		/// This method and the next two share the key "customerReceivesNotificationsChanged". They
		/// differ only in which notification flag they attach.
		/// </summary>
		public static IUserEventBuilder CreateOrderStatusNotificationChanged(ICustomer customer)
		{
			return new UserEventBuilder("customerReceivesNotificationsChanged")
				.SetAttribute("customer", customer)
				.SetAttribute("receivesOrderStatusNotifications", customer.ReceivesOrderStatusNotifications);
		}

		public static IUserEventBuilder CreateLoyaltyNotificationChanged(ICustomer customer)
		{
			return new UserEventBuilder("customerReceivesNotificationsChanged")
				.SetAttribute("customer", customer)
				.SetAttribute("receivesLoyaltySystemNotifications", customer.ReceivesLoyaltySystemNotifications);
		}

		public static IUserEventBuilder CreatePromotionalNotificationChanged(ICustomer customer)
		{
			return new UserEventBuilder("customerReceivesNotificationsChanged")
				.SetAttribute("customer", customer)
				.SetAttribute("receivesPromotionalNotifications", customer.ReceivesPromotionalNotifications);
		}
	}
}
