/*
 * Decides whether a staff member's personal session may be closed, and lets an operator pick a
 * waiter who currently has an open personal session. CanClosePersonalSession runs four checks in a
 * fixed order: courier deliveries, opened orders, cash drawer links, then employee debt. The first
 * check that returns false stops the chain, so the dialogs of later checks are not shown. The
 * checks read the shared CafeSetup flag ClosePersonalSessionWithOrdersForbidden, which turns their
 * confirmations into blocking messages. Some order paths delete orders as a side effect of a
 * positive answer.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Реализует функционал, связанный с управлением персоналом.
	/// </summary>
	internal sealed class WaiterOperationsController : OperationsController, IWaiterOperationsController
	{
		/// <summary>
		/// Matches waiters by Name only; frozen once at construction and reused for every search
		/// popup.
		/// </summary>
		private readonly SearchAlgorithm<IWaiterModel> waiterSearchAlgorithm = new SearchAlgorithm<IWaiterModel>()
			.AddProperty(o => o.Name)
			.Freeze();

		public IWaiterModel? SearchWaiter()
		{
			// Ids of users with an open personal session, used to keep only waiters who are
			// currently working.
			var currentUsers = Services.Users.GetAllPersonalSessionsUsers().ToHashSet(u => u.Id);
			var allWaiters = ModelFactory.AllWaiters.Waiters.Where(w => w.CanHaveOrders && currentUsers.Contains(w.Id)).ToList();

			// The third argument yields null for every waiter.
			var matchResult = ViewManager.ShowWaiterSearchPopup(allWaiters, waiterSearchAlgorithm, w => null);

			// Null when the popup returns no match.
			return matchResult?.Object;
		}

		public bool CanClosePersonalSession(IUser user, bool isUserHimself)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			// && short-circuits, so a rejected or cancelled check skips the remaining checks and
			// their dialogs.
			return ValidateDeliveriesBeforeClosePersonalSession(user, isUserHimself) &&
			       ValidateOrdersBeforeClosePersonalSession(user, isUserHimself) &&
			       CheckLinksUserWithCashDrawer(user) &&
			       CheckEmployeeDebtBeforeClosePersonalSession(user, isUserHimself);
		}

		private static bool CheckEmployeeDebtBeforeClosePersonalSession(IUser user, bool isUserHimself)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			// Item1 is compared with the user and Item3 is summed as the amount; no items means
			// nothing to confirm.
			var waiterDebtItems = (from data in Services.PayInOut.GetWaitersDebtItems() where data.Item1 == user select data).ToList();
			if (waiterDebtItems.Count == 0)
				return true;
			var waiterDebt = waiterDebtItems.Sum(d => d.Item3);
			// A positive total selects the debt text; zero or below selects the surplus text with
			// the amount negated, so a total of -150 is shown as 150.
			var messageText = isUserHimself
				? (waiterDebt > 0m
					? string.Format(UserPersonalPageLocalResources.ConfirmIgnoreDebt, CurrencyHelper.MoneyToString(waiterDebt))
					: string.Format(UserPersonalPageLocalResources.ConfirmIgnoreSurplus, CurrencyHelper.MoneyToString(-waiterDebt)))
				: (waiterDebt > 0m
					? string.Format(UserPersonalPageLocalResources.ConfirmIgnoreDebtAnotherUser, user.Name, CurrencyHelper.MoneyToString(waiterDebt))
					: string.Format(UserPersonalPageLocalResources.ConfirmIgnoreSurplusAnotherUser, CurrencyHelper.MoneyToString(-waiterDebt)));
			// The user must confirm, and a CAN_CLOCK_OUT_WITH_DEBT permission check must return
			// non-null; cancelling the first dialog skips the permission prompt.
			return MessageBox.ShowOkCancel(messageText, CommonUILocalResources.Attention) &&
			       MessageBox.ShowCheckPermission(Permission.CAN_CLOCK_OUT_WITH_DEBT) != null;
		}

		private static bool ValidateDeliveriesBeforeClosePersonalSession(IUser user, bool isUserHimself)
		{
			// Only waiting and on-the-way deliveries whose courier's user equals the given user;
			// deliveries without a courier never match.
			var deliveriesCouriered = ModelFactory.Deliveries.GetWaitingAndOnWayDeliveries().Where(c => c.Courier?.User == user).ToList();
			if (deliveriesCouriered.Count == 0)
				return true;

			// Three count-dependent resource strings are passed; the chosen one is formatted with
			// the count and total sum, and the another-user variant puts the name first.
			var message = isUserHimself
				? FormatDeliveriesInfo(
					deliveriesCouriered.Count.SelectWordFormAccordingToCount(
						UserPersonalPageLocalResources.ConfirmIgnoreDeliveries_1,
						UserPersonalPageLocalResources.ConfirmIgnoreDeliveries_2to4,
						UserPersonalPageLocalResources.ConfirmIgnoreDeliveries_5to0), deliveriesCouriered)
				: FormatDeliveriesInfoForAnotherUser(
					deliveriesCouriered.Count.SelectWordFormAccordingToCount(
						UserPersonalPageLocalResources.ConfirmIgnoreDeliveriesAnotherUser_1,
						UserPersonalPageLocalResources.ConfirmIgnoreDeliveriesAnotherUser_2to4,
						UserPersonalPageLocalResources.ConfirmIgnoreDeliveriesAnotherUser_5to0), deliveriesCouriered, user.Name);

			// When closing with orders is forbidden, the user only gets an OK message and the
			// session stays open.
			if (Services.Config.CafeSetup.Instance.ClosePersonalSessionWithOrdersForbidden)
			{
				MessageBox.ShowOk(message, CommonUILocalResources.Attention);
				return false;
			}

			var interrupt = UserPersonalPageLocalResources.ConfirmIgnoreDeliveries;
			// Otherwise the message gets the confirm prompt on a new line, and OK allows closing.
			return MessageBox.ShowOkCancel(string.Join(Environment.NewLine, message, interrupt), CommonUILocalResources.Attention);
		}

		private static bool ValidateOrdersBeforeClosePersonalSession(IUser user, bool isUserHimself)
		{
			var waiter = ModelFactory.AllWaiters.Waiters.TryGetById(user.Id);
			// Нет такого официанта – закрытие всегда разрешено.
			if (waiter == null)
				return true; // Нет такого официанта – закрытие всегда разрешено.

			// The NullWaiter sentinel must never reach this point.
			if (ReferenceEquals(waiter, ModelFactory.NullWaiter))
				throw new ArgumentException("Cannot close personal session for NullWaiter user.", nameof(user));

			var allWaiterOpenedOrders = (from o in ModelFactory.AllOrders.CurrentOpenedOrders where o.Waiter.Id == waiter.Id select o).ToList();
			if (allWaiterOpenedOrders.Count == 0)
				return true;

			// Closing someone else's session always uses the table-service flow, whatever the
			// routine.
			if (!isUserHimself)
				return CanCloseOrdersTableService(false, allWaiterOpenedOrders, waiter.Name);

			// For the user's own session the cash server routine picks the flow; any other routine
			// value throws.
			switch (Routine)
			{
				case CashServerRoutine.FastFood:
					return CanCloseOrdersFastFood(allWaiterOpenedOrders);

				case CashServerRoutine.TableService:
					return CanCloseOrdersTableService(true, allWaiterOpenedOrders, default(string));

				default:
					throw new UnsupportedEnumValueException<CashServerRoutine>(nameof(Routine), Routine);
			}
		}

		private static bool CanCloseOrdersTableService(
			bool isUserHimself, IReadOnlyCollection<IOpenedOrderInfoModel> orders, string? waiterName)
		{
			// Empty fast-food orders that can be deleted are separated so they can be removed
			// without asking.
			orders.Split(o => o.IsDeletableEmptyFastFoodOrder(), out var emptyFastFoodOrders, out var otherOrders);

			var otherOrdersRootsDeleted = false;
			if (emptyFastFoodOrders.Count > 0)
			{
				// If the silent deletion succeeds and nothing else is left, closing is allowed at
				// once.
				otherOrdersRootsDeleted = Controllers.GetOrderOperations().DeleteOrders(emptyFastFoodOrders.ToArray(), showConfirmation: false);
				if (otherOrdersRootsDeleted && otherOrders.Count == 0)
					return true;
			}

			// After a successful deletion the message counts only the remaining orders. Example: 3
			// orders, 1 empty one deleted, the message reports 2. If deletion failed, all orders
			// are reported.
			var message = FormatUnclosedOrdersInfoTableServiceMessage(isUserHimself, otherOrdersRootsDeleted ? otherOrders : orders, waiterName);
			if (Services.Config.CafeSetup.Instance.ClosePersonalSessionWithOrdersForbidden)
			{
				// When forbidden, the first button opens the all-orders screen; either choice
				// keeps the session open.
				if (MessageBox.ShowVariant1Variant2(message, CommonUILocalResources.Attention, CommonUILocalResources.AllOrders, CommonUILocalResources.CANCEL))
					ViewManager.NavigateToCurrentOrdersScreen(showAllOrders: true);
				return false;
			}

			return MessageBox.ShowOkCancel(message, CommonUILocalResources.Attention);
		}

		private static string FormatUnclosedOrdersInfoTableServiceMessage(bool isUserHimself, IReadOnlyCollection<IOpenedOrderInfoModel> orders, string? waiterName)
		{
			string messageText;

			if (isUserHimself)
			{
				messageText = FormatUnclosedOrdersInfo(
					orders.Count.SelectWordFormAccordingToCount(
						UserPersonalPageLocalResources.ConfirmIgnoreOpenedOrders_1,
						UserPersonalPageLocalResources.ConfirmIgnoreOpenedOrders_2to4,
						UserPersonalPageLocalResources.ConfirmIgnoreOpenedOrders_5to0), orders);
			}
			else
			{
				messageText = FormatUnclosedOrdersInfoForAnotherUser(
					orders.Count.SelectWordFormAccordingToCount(
						UserPersonalPageLocalResources.ConfirmIgnoreOpenedOrdersAnotherUser_1,
						UserPersonalPageLocalResources.ConfirmIgnoreOpenedOrdersAnotherUser_2to4,
						UserPersonalPageLocalResources.ConfirmIgnoreOpenedOrdersAnotherUser_5to0), orders, waiterName!);
			}

			// The confirm prompt is appended only when closing is merely confirmed, matching the
			// OK/Cancel branch of the caller.
			if (!Services.Config.CafeSetup.Instance.ClosePersonalSessionWithOrdersForbidden)
			{
				var interrupt = UserPersonalPageLocalResources.ConfirmIgnoreOrders;
				messageText = string.Join(Environment.NewLine, messageText, interrupt);
			}

			return messageText;
		}

		private static bool CheckLinksUserWithCashDrawer(IUser user)
		{
			// Drawers linked to the user are collected across the cash registers of all cafe
			// sessions.
			var cashDrawers = Services.FrontEntities
				.GetAll<ICafeSession>()
				.Select(cafeSession => cafeSession.CashRegister)
				.SelectMany(cashRegister => Services.CashDrawers.GetUserCashDrawers(cashRegister, user))
				.ToList();
			if (cashDrawers.IsEmpty())
				return true;

			// Each drawer becomes a new line with its register and its own text; the lines are
			// concatenated in order.
			var message = cashDrawers
				.Select(cashDrawerHolder => Environment.NewLine + $"{cashDrawerHolder.CashRegister} {cashDrawerHolder}")
				.Aggregate(string.Empty, (current, message) => current + message);

			// Any linked drawer blocks closing: a warning is shown and false returned with no way
			// to confirm.
			MessageBox.ShowWarning(string.Format(UserPersonalPageLocalResources.ConfirmIgnoreLinkUserWithCashDrawer, user.Name, message));
			return false;
		}

		private static bool CanCloseOrdersFastFood(IReadOnlyCollection<IOpenedOrderInfoModel> orders)
		{
			// One order that cannot be deleted switches to the go-to-order path below.
			var undeletableOrder = orders.FirstOrDefault(order => order.CanDelete == false);
			if (undeletableOrder is null)
			{
				// If every order is empty and not fiscalized before payment, they are deleted
				// without asking, and the deletion result decides.
				if (orders.All(order => order.IsEmpty && !order.IsFiscalizedBeforePayment))
					return Controllers.GetOrderOperations().DeleteOrders(orders.ToArray(), showConfirmation: false);

				var message = FormatUnclosedOrdersInfoDeleteOrdersFastFood(orders);
				if (Services.Config.CafeSetup.Instance.ClosePersonalSessionWithOrdersForbidden)
				{
					if (!MessageBox.ShowVariant1Variant2(message, CommonUILocalResources.Attention, CommonUILocalResources.CloseOrders, CommonUILocalResources.CANCEL))
						return false;
				}
				else
				{
					// Three-way answer: null (cancel) keeps the session, false (ignore orders)
					// allows closing without deleting, true falls through to deletion.
					var result = MessageBox.ShowVariant1Variant2Cancel(message, CommonUILocalResources.Attention, CommonUILocalResources.CloseOrders, CommonUILocalResources.IgnoreOrders);
					if (!result.HasValue)
						return false;
					if (!result.Value)
						return true;
				}

				// Each order's current opened-order info is looked up again by Id and passed to
				// deletion without a confirmation.
				return Controllers.GetOrderOperations().DeleteOrders(orders.Select(i => ModelFactory.AllOrders.TryGetOpenedOrderInfoById(i.Id)).ToArray(), showConfirmation: false);
			}

			// Offers to open the first undeletable order; closing is refused either way.
			if (MessageBox.ShowVariant1Variant2(FormatUnclosedOrdersInfoGoToOrderFastFood(orders), CommonUILocalResources.Attention, CommonUILocalResources.GoToOrder, CommonUILocalResources.CANCEL))
				ViewManager.NavigateToOrderEditFastFood(undeletableOrder);

			return false;
		}

		private static string FormatUnclosedOrdersInfoGoToOrderFastFood(IReadOnlyCollection<IOpenedOrderInfoModel> orders)
		{
			return FormatUnclosedOrdersInfo(
				orders.Count.SelectWordFormAccordingToCount(
					UserPersonalPageLocalResources.SessionCloseGoToOrderFastFoodQuestion,
					UserPersonalPageLocalResources.SessionCloseGoToOrderFastFoodQuestionTwoTreeFour,
					UserPersonalPageLocalResources.SessionCloseGoToOrderFastFoodQuestionPlural), orders);
		}

		private static string FormatUnclosedOrdersInfoDeleteOrdersFastFood(IReadOnlyCollection<IOpenedOrderInfoModel> orders)
		{
			return FormatUnclosedOrdersInfo(
				orders.Count.SelectWordFormAccordingToCount(
					UserPersonalPageLocalResources.SessionCloseDeleteOrdersFastFoodQuestion,
					UserPersonalPageLocalResources.SessionCloseDeleteOrdersFastFoodQuestionTwoTreeFour,
					UserPersonalPageLocalResources.SessionCloseDeleteOrdersFastFoodQuestionPlural), orders);
		}

		private static string FormatUnclosedOrdersInfo(string formatString, IReadOnlyCollection<IOpenedOrderInfoModel> orders)
		{
			// Placeholder {0} is the count and {1} the formatted total. Example: orders of 100 and
			// 250 give 2 and 350.
			var number = orders.Count;
			var summ = CurrencyHelper.MoneyToString(orders.Sum(o => o.Sum));
			return string.Format(formatString, number, summ);
		}

		private static string FormatUnclosedOrdersInfoForAnotherUser(string formatString, IReadOnlyCollection<IOpenedOrderInfoModel> orders, string waiterName)
		{
			var number = orders.Count;
			var summ = CurrencyHelper.MoneyToString(orders.Sum(o => o.Sum));
			// The waiter name is placed at {0}, shifting the count to {1} and the sum to {2}.
			return string.Format(formatString, waiterName, number, summ);
		}

		private static string FormatDeliveriesInfo(string formatString, IReadOnlyCollection<IDeliveryInfoModel> deliveries)
		{
			var number = deliveries.Count;
			// Same layout as the orders message, summing each delivery's TotalSum.
			var summ = CurrencyHelper.MoneyToString(deliveries.Sum(d => d.TotalSum));
			return string.Format(formatString, number, summ);
		}

		private static string FormatDeliveriesInfoForAnotherUser(string formatString, IReadOnlyCollection<IDeliveryInfoModel> deliveries, string courierName)
		{
			var number = deliveries.Count;
			var summ = CurrencyHelper.MoneyToString(deliveries.Sum(d => d.TotalSum));
			return string.Format(formatString, courierName, number, summ);
		}
	}
}
