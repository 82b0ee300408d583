/*
 * Holds the order-screen steps that a cancel or exit flow runs against a locked order. One step
 * strips payments, deletes prepays, cancels any bill, deletes items and then deletes the order.
 * Others check that cafe sessions are open, choose between paying on the main cash register and
 * splitting payment across registers, print unprinted items when the waiter leaves, and stop a
 * running time-pay service. Methods that take an ILockedObjectsToken pass it to every save and
 * delete they make. Several steps show message boxes, so the outcome can depend on what the user
 * answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
namespace IxteMex.Controllers
{
	internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
	{
		/// <summary>
		/// Runs the cancel steps in order and returns false as soon as one fails. Earlier steps are
		/// not rolled back, so payment removals already saved stay in place. Returns true once the
		/// order entity is gone or DeleteOrder succeeds.
		/// </summary>
		private bool TryFastCancelOpenedOrder(IBaseOrderBuilder orderBuilder, OrderCancelInfo orderCancelInfo, ILockedObjectsToken token)
		{
			List<IPaymentItem> paymentItems = orderBuilder.GetPaymentItems().ToList<IPaymentItem>();
			if (paymentItems.Count > 0)
			{
				// Both queries pick payments that are neither preliminary nor external and need no
				// processing to remove, zero sums first and then non-zero ones. Together they
				// cover every such payment.
				List<IPaymentItem> paymentsToRemove = (from payment in paymentItems
				where !payment.NeedProcessToRemove() && !payment.IsPreliminary && !payment.IsExternal && payment.Sum == 0m
				select payment).ToList<IPaymentItem>();
				paymentsToRemove.AddRange(from payment in paymentItems
				where !payment.IsPreliminary && !payment.IsExternal && !payment.NeedProcessToRemove() && payment.Sum != 0m
				select payment);
				orderBuilder.Payments.Remove(paymentsToRemove);
				// Reloads the list so the loop sees only the remaining items: preliminary,
				// external, or needing processing.
				paymentItems = orderBuilder.GetPaymentItems().ToList<IPaymentItem>();
				foreach (IPaymentItem paymentItem in paymentItems.ToList<IPaymentItem>())
				{
					if (paymentItem.Status == PaymentItemStatus.Processed)
					{
						// A processed item must be exactly one of preliminary or external. Both
						// flags true or both false throws.
						if (paymentItem.IsPreliminary == paymentItem.IsExternal)
						{
							throw new InvalidOperationException("Payment item should be preliminary or external.");
						}
						if (paymentItem.IsPreliminary)
						{
							// The cast throws InvalidCastException if a preliminary payment sits
							// on a builder that is not an IDeliveryOrderBuilder.
							OperationsController.Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder)orderBuilder, paymentItem);
						}
						else if (paymentItem.IsExternal)
						{
							OperationsController.Services.Orders.RemoveExternalPaymentItem(orderBuilder, paymentItem, OperationsController.ViewManager.PermissionChecker);
						}
					}
					else
					{
						// Items that are not yet processed are dropped from the builder directly,
						// with no service call.
						orderBuilder.Payments.Remove(paymentItem);
					}
				}
				// The change time is reset and the order saved only when it had payment items to
				// begin with.
				OperationsController.Services.Orders.ResetLastChangeTimeByWaiterToNow(orderBuilder);
				orderBuilder.ToBaseOrder().Save(token);
			}
			if (OperationsController.Services.Orders.IsPrepaid(orderBuilder))
			{
				// A prepaid order needs at least one return info with a non-null prepayment item
				// list. Otherwise prepays cannot be returned and the cancel stops.
				if (orderCancelInfo.ReturnPaymentInfos == null || orderCancelInfo.ReturnPaymentInfos.Count == 0 || orderCancelInfo.ReturnPaymentInfos.All((ReturnPaymentInfo returnPaymentInfo) => returnPaymentInfo.PrePaymentItemsWithReturnInfo == null))
				{
					Log.Warn("Failed delete prepayment: prePaymentItemsWithReturnInfo must be not null");
					return false;
				}
				IEnumerable<ReturnPaymentInfo> returnInfosWithItems = from returnPaymentInfo in orderCancelInfo.ReturnPaymentInfos
				where returnPaymentInfo.PrePaymentItemsWithReturnInfo != null
				select returnPaymentInfo;
				// Any stops at the first return info whose delete fails. Prepays deleted for
				// earlier return infos stay deleted.
				if (returnInfosWithItems.Any((ReturnPaymentInfo returnPaymentInfo) => !TryFastDeleteAllPrepays(orderBuilder, token, returnPaymentInfo, orderCancelInfo.AuthData)))
				{
					return false;
				}
				// Checks again after deletion, since a prepay may remain that none of the return
				// infos covered.
				if (OperationsController.Services.Orders.IsPrepaid(orderBuilder))
				{
					Log.Warn("Cannot delete order: exist prepay.");
					return false;
				}
			}
			// An order in BILL status has its bill printed through the cash register and then
			// cancelled before its items are deleted.
			if (orderBuilder.Status == OrderStatus.BILL)
			{
				OperationsController.Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, orderCancelInfo.AuthData.User, false, true);
				OperationsController.Services.Orders.CancelBill(orderBuilder, orderCancelInfo.AuthData.User, false, token);
			}
			if (!TryFastDeleteOrderItems(orderBuilder, orderCancelInfo.DeleteOrderItemInfo, orderCancelInfo.AuthData, token))
			{
				return false;
			}
			// TryGet may return null if the entity is already gone. That counts as success.
			IBaseOrderEntity baseOrderEntity = OperationsController.Services.FrontEntities.TryGet<IBaseOrderEntity>(orderBuilder.Id);
			return baseOrderEntity == null || DeleteOrder(baseOrderEntity, false, orderCancelInfo.DeliveryCancellationParams, token, orderCancelInfo.CashRegisterForReturnChequeBeforePayment, orderCancelInfo.ReserveCancelCause);
		}

		/// <summary>
		/// Returns true only when all cafe sessions are open. Otherwise it shows a prompt and
		/// returns false whatever the user answers. When fiscalizing on the main terminal, it only
		/// shows a warning. With a multi-register configuration, a yes switches to additional
		/// operations. Otherwise, a yes plus a granted permission navigates to opening a session on
		/// the default cash register.
		/// </summary>
		private bool CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot(bool isFromDeletePrintedItems)
		{
			if (OperationsController.Services.LocalDevices.FiscalizeOnMainTerminalInstead)
			{
				if (!OperationsController.Services.CafeSessions.IsAllCafeSessionsOpen)
				{
					OperationsController.MessageBox.ShowOk(OrderScreenLocalResources.MainCafeSessionClosedWarning, OrderScreenLocalResources.CafeSessionClosedTitle, false, null, null);
					return false;
				}
			}
			else if (!OperationsController.Services.CafeSessions.IsAllCafeSessionsOpen)
			{
				if (OperationsController.Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
				{
					string message = isFromDeletePrintedItems ? OrderScreenLocalResources.CannotDeleteOrderWithWriteoffMultipleCashRegistersCafeSessionClosed : OrderScreenLocalResources.CafeSessionClosedWarning;
					if (OperationsController.MessageBox.ShowYesNo(message, OrderScreenLocalResources.CafeSessionClosedTitle, null, null))
					{
						Events.OnSwitchToAdditionalOperations(this);
					}
				}
				else
				{
					string message = isFromDeletePrintedItems ? CommonUILocalResources.CannotDeleteOrderWithWriteoffSingleCashRegisterCafeSessionClosed : OrderScreenLocalResources.CafeSessionClosedNeedOpenSessionQuestion;
					if (OperationsController.MessageBox.ShowYesNo(message, OrderScreenLocalResources.CafeSessionClosedTitle, null, null) && OperationsController.MessageBox.ShowCheckPermission(Permission.CAN_OPEN_CAFE_SESSION, false, false, null) != null)
					{
						OperationsController.ViewManager.TryToNavigateToCafeSessionOpen(OperationsController.Services.LocalDevices.DefaultCashRegister, true);
					}
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true to pay on the main register, false to take the split-payment path, and null
		/// when the user cancels. When splitting is disabled the answer is always true. A false
		/// result records a failure reason on the activity first.
		/// </summary>
		public bool? ShouldOrderBePaidOnMainCashRegister(IBaseOrder order)
		{
			IGroup group = OperationsController.Services.Config.Group.Current;
			if (!group.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters)
			{
				return new bool?(true);
			}
			// All, and so this branch, is also true when the group has no points of sale at all.
			if (group.PointsOfSale.All((IPointOfSale pointOfSale) => !pointOfSale.IsDefault))
			{
				BrarovoActivity.SetFailureReason(string.Format("Group {0} contains no default points of sale", group.Id));
				return new bool?(false);
			}
			List<ICashRegister> prepaymentCashRegisters = (from p in order.Payments
			where p.Prepay
			select p.CashRegister).Distinct<ICashRegister>().ToList<ICashRegister>();
			bool? payPrepaysOnMainCashRegister = OrderOperationsController.ShouldRemotePrepaysBePaidOnMainCashRegister(prepaymentCashRegisters, group);
			// A non-null value means the remote-prepay warning was shown. OK gives true, Cancel
			// gives null.
			if (payPrepaysOnMainCashRegister != null)
			{
				if (!payPrepaysOnMainCashRegister.GetValueOrDefault())
				{
					return null;
				}
				return new bool?(true);
			}
			else
			{
				if (!group.AskCashierForMultiCashRegisterPayment)
				{
					BrarovoActivity.SetFailureReason("AskCashierForMultiCashRegisterPayment - returned false");
					return new bool?(false);
				}
				Dictionary<ICookingPlaceType, ICashRegister> cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
				List<Pair<ICashRegister, IDishOrderEntry>> orderCashRegisters = order.Items.SelectMany((IRootOrderItem product) => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister)).ToList<Pair<ICashRegister, IDishOrderEntry>>();
				// If prepays and item cooking places together involve at most one distinct
				// register, there is nothing to split, so the result is false.
				if (prepaymentCashRegisters.Union(from p in orderCashRegisters
				select p.First).Distinct<ICashRegister>().AtMost(1))
				{
					BrarovoActivity.SetFailureReason("All transactions must use the same cash register or no cash register at all");
					return new bool?(false);
				}
				bool? result;
				using (IMultiCashRegistersPaymentModeSelectionModel multiCashRegistersPaymentModeSelection = OperationsController.ModelFactory.GetMultiCashRegistersPaymentModeSelection(group, orderCashRegisters, order))
				{
					// Splitting needs at least two payment options. With zero or one the result is
					// false without showing the popup.
					if (multiCashRegistersPaymentModeSelection.PaymentInfos.Count < 2)
					{
						BrarovoActivity.SetFailureReason(string.Format("Group {0}: Cannot proceed with multi-cash register payment - only {1} payment method(s) available", group.Id, multiCashRegistersPaymentModeSelection.PaymentInfos.Count));
						result = new bool?(false);
					}
					else
					{
						bool? splitPayment = OperationsController.ViewManager.ShowMultiCashRegistersPaymentModeSelectionPopup(multiCashRegistersPaymentModeSelection);
						// The popup answers whether to split, so the value is inverted: true
						// becomes false, false becomes true, and null stays null.
						bool? payOnMainCashRegister = (splitPayment != null) ? new bool?(!splitPayment.GetValueOrDefault()) : null;
						if (payOnMainCashRegister != null && !payOnMainCashRegister.GetValueOrDefault())
						{
							BrarovoActivity.SetFailureReason("ShowMultiCashRegistersPaymentModeSelectionPopup - returned false");
						}
						result = payOnMainCashRegister;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Returns null when the fiscal overrides fit the remote prepays. Otherwise it warns with
		/// the name of the local default point of sale, and Single throws unless exactly one such
		/// point exists. The result is true on OK and false on Cancel.
		/// </summary>
		private static bool? ShouldRemotePrepaysBePaidOnMainCashRegister(ICollection<ICashRegister> prepaymentCashRegisters, IGroup group)
		{
			if (!OrderOperationsController.IsInvalidFiscalGroupOverrideForPrepay(prepaymentCashRegisters, group))
			{
				return null;
			}
			string text = string.Format(OrderScreenLocalResources.RemotePrepayWarningFormat, group.PointsOfSale.Single((IPointOfSale p) => p.CashRegister.IsLocal() && p.IsDefault).Name);
			return new bool?(OperationsController.MessageBox.ShowOkCancel(text, CommonUILocalResources.Warning, null, null));
		}

		/// <summary>
		/// Returns true when prepays came from remote registers and the fiscal group overrides do
		/// not map cleanly onto them. A non-empty filtered row must hold one point of sale per
		/// remote prepay agent plus one more. For example, with two remote agents every row needs
		/// exactly three entries.
		/// </summary>
		private static bool IsInvalidFiscalGroupOverrideForPrepay(ICollection<ICashRegister> prepaymentCashRegisters, IGroup group)
		{
			if (prepaymentCashRegisters.Count == 0)
			{
				return false;
			}
			List<Guid> remotePrepaysAgentsIds = (from p in prepaymentCashRegisters
			where !p.IsLocal()
			select p).Select((ICashRegister cr) => cr.AgentId).Distinct<Guid>().ToList<Guid>();
			if (remotePrepaysAgentsIds.Count == 0)
			{
				return false;
			}
			// Each override row keeps only live points of sale whose register is local or belongs
			// to a remote prepay agent. Rows left empty are dropped.
			List<IPointOfSale[]> overrideRows = (from c in @group.FiscalGroupOverrideByCookingPlaceType
			select (from pos in c.Value ?? Enumerable.Empty<IPointOfSale>()
			where !pos.Deleted && pos.CashRegister != null && (remotePrepaysAgentsIds.Contains(pos.CashRegister.AgentId) || pos.CashRegister.IsLocal())
			select pos).ToArray<IPointOfSale>()).Where((IPointOfSale[] row) => row.Length != 0).ToList<IPointOfSale[]>();
			if (overrideRows.Any((IPointOfSale[] row) => row.Length != remotePrepaysAgentsIds.Count + 1))
			{
				return true;
			}
			HashSet<IPointOfSale> duplicateChecker = new HashSet<IPointOfSale>();
			// Rows the comparer treats as equal are collapsed first, so only a point of sale that
			// appears again in a different row makes Add return false and the overrides invalid.
			return overrideRows.Distinct(OrderOperationsController.RowEqualityComparer).SelectMany((IPointOfSale[] row) => row).Any((IPointOfSale pos) => !duplicateChecker.Add(pos));
		}

		/// <summary>
		/// Does nothing unless the config flag is set. Arguments are checked for null before that
		/// flag is read.
		/// </summary>
		public void ServicePrintOvaldeNexit(IBaseOrderBuilder orderBuilder, bool exitToReserve, ILockedObjectsToken lockedObjectsToken)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException("orderBuilder");
			}
			if (lockedObjectsToken == null)
			{
				throw new ArgumentNullException("lockedObjectsToken");
			}
			if (!OperationsController.Services.Config.ServicePrintOvaldeNexit)
			{
				return;
			}
			// Users on the order's exit-without-print list skip printing only when no item has a
			// kitchen cooking place. With kitchen items present, a rejection message is shown and
			// printing continues.
			if (orderBuilder.ExitNoPrintUsers.Contains(OperationsController.CurrentUser.Id))
			{
				if (!orderBuilder.Items.Any((IRootOrderItemBuilder x) => x.CookingPlace.IsKitchen))
				{
					Log.Info(string.Format("Выход без печати. Заказ: {0}, пользователь: {1}.", orderBuilder.Id, OperationsController.CurrentUser.Id));
					return;
				}
				OperationsController.ViewManager.MessageBox.ShowOk(OrderScreenLocalResources.KitchenProductSelected, OrderScreenLocalResources.ExitNoPrintRejected, false, null, null);
			}
			// Banquet orders print only once their banquet has started (Eating). Other orders skip
			// printing when exiting to a reserve.
			if (orderBuilder.IsBanquetOrder())
			{
				// Get is used rather than TryGet, so a banquet order's reserve is expected to
				// exist.
				IReserve reserve = OperationsController.Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserve.Status != ReserveStatus.Eating)
				{
					return;
				}
			}
			else if (exitToReserve)
			{
				return;
			}
			// CheckAndPrint is called only when the services report unprinted items.
			List<IRootOrderItemBuilder> items = OperationsController.Services.Orders.GetNotPrintedItems(orderBuilder).ToList<IRootOrderItemBuilder>();
			if (items.Count > 0)
			{
				CheckAndPrint(orderBuilder, items, lockedObjectsToken, OperationsController.ViewManager.PermissionChecker, OperationsController.ViewManager.BackgroundRunner, null, true);
			}
		}

		/// <summary>
		/// Returns false only if the user cancels the prompt. With no time-pay service on the
		/// order, it returns true without asking.
		/// </summary>
		public bool StopTimePayProductIfNeed(IOrderModel order, string operationTitle, ILockedObjectsToken token)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (operationTitle == null)
			{
				throw new ArgumentNullException("operationTitle");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}
			IOrderItemTimePayServiceModel timePayWindow = order.StartedTimePayService;
			if (timePayWindow == null)
			{
				return true;
			}
			if (!OperationsController.MessageBox.ShowOkCancel(string.Format(OrderScreenLocalResources.StopTimePayProductFormat, timePayWindow.Name), operationTitle, null, null))
			{
				return false;
			}
			// The service may no longer be running after the prompt. Then nothing is stopped and
			// the result is still true.
			if (timePayWindow.IsStarted)
			{
				// Stops the service, saves the order, and only then fires the manual-stop event,
				// so listeners see the saved state.
				OperationsController.Services.Orders.StopTimePayService(timePayWindow.TimePayServiceOrderItem, order.Builder);
				order.Save(token, true, true);
				OperationsController.Services.FrontEvents.FireServiceManualStopped(order.Builder, timePayWindow.TimePayServiceOrderItem);
			}
			return true;
		}
	}
}
