/*
 * Decides whether the current terminal may close, cancel or finish an order, and edits order
 * builders by adding guests, items and external data. A terminal counts as the owner when one of
 * its local cash registers matches the order's. A refused check returns false and reports through
 * an optional callback instead of throwing; null arguments do throw. Several checks share
 * CreateUseTerminalErrorMessage, which appends to the caller's error text a hint naming the cash
 * register and terminal that own the order. The guest and item adders compute an order rank before
 * inserting, so the rank is based on the collection without the new entry.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using BaseOrderGuest = Brarovo.CashServer.Data.BaseOrderGuest;
using PastOrder = Brarovo.Data.PastOrder;

namespace Brarovo.CashServer.Services
{
	internal sealed partial class OrderService
	{
		/// <summary>
		/// Requires BILL status and returns true only when the order's cafe session runs on one of
		/// this terminal's local cash registers. Otherwise it reports through showMsg and returns
		/// false. The session is first looked up among active sessions by the order's session id.
		/// </summary>
		public bool CheckOrderClosedOnCurrentTerminal(IBaseOrder order, Action<string> showMsg = null, string errorMsg = null)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}

			if (order.Status != OrderStatus.BILL)
			{
				throw new InvalidOperationException(string.Format("Order {0} status must be {1}. Current status is {2}.",
					order.ToLogString(), OrderStatus.BILL, order.Status));
			}

			var orderCafeSessionId = order.SessionId;
			var sessionOrder = Services.CafeSessions.ActiveCafeSessions.FirstOrDefault(s => s.Id == orderCafeSessionId);

			// если сессия не найдена среди активных и включен модуль Болгарии - загружаем прошедший заказ
			if (sessionOrder == null && Services.License.IsBulgarianModuleActive(21071101))
			{
				//пробуем получить прошедщий заказ и если заказ не null и кассовая смена с таким ЗН открыта
				var pastOrder = Services.PastOrders.TryGetPastOrderById(order.Id);
				// In this branch the active session is found by the cash register recorded on the
				// past order rather than by session id. Both outcomes return, so the generic
				// lookup below is skipped.
				sessionOrder = Services.CafeSessions.ActiveCafeSessions
					.FirstOrDefault(x => x.CashRegister.Id == pastOrder?.CashRegister.Id);
				//и текущая касса принадлежит текущему терминалу
				if (sessionOrder != null && Services.LocalDevices.CashRegisters.Contains(sessionOrder.CashRegister))
				{
					//то разрешаем работать с заказом
					return true;
				}
				//иначе мы не можем работать с заказом
				showMsg?.Invoke(CurrentOrdersLocalResources.CannotStornoOrderFromClosedSession);
				return false;
			}

			// если сессию не нашли среди активных, или касса этого заказа - не та, с которой запущена РМС
			if (sessionOrder == null || !Services.LocalDevices.CashRegisters.Contains(sessionOrder.CashRegister))
			{
				// Searches the full entity list so that a session that exists on another register
				// yields a terminal hint. For example, if the order ran on register A and this
				// terminal owns B, the message names A and its terminal rather than saying the
				// session is closed.
				sessionOrder = Services.FrontEntities.TryGet<ICafeSession>(orderCafeSessionId);
				if (sessionOrder == null)
				{
					// если сессия не нашлась даже среди полного списка, даем простую ошибку, что смена закрыта.
					showMsg?.Invoke(AdditionalOperationsLocalResources.CafeSessionIsClosed);
					return false;
				}

				var deviceCashRegister = sessionOrder.CashRegister;

				// даем пользователю инструкции, с какой кассы он сможет работать с заказом
				showMsg?.Invoke(CreateUseTerminalErrorMessage(deviceCashRegister, errorMsg));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Decides whether a past order can be reversed here. Refusals go to showMsg together with
		/// a hint naming the order's register, when that register can still be resolved.
		/// </summary>
		public bool CheckCanStornoPastOrder(PastOrder order, Action<string> showMsg = null, string errorMsg = null)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// совсем нельзя? (сторно чеков, длущихся на другом фискальном терминале)
			if (Services.LocalDevices.FiscalizeOnMainTerminalInstead)
			{
				// When fiscalization runs on the main terminal instead, refusal is unconditional,
				// whatever registers are local.
				var deviceCashRegister = Services.ServerEntities.TryGet<ICashRegister>(order.CashRegister.Id);
				showMsg?.Invoke(CreateUseTerminalErrorMessage(deviceCashRegister, errorMsg));

				return false;
			}

			// Matches registers by Id, whereas CheckOrderClosedOnCurrentTerminal uses Contains on
			// the register objects.
			var hasLocalCashRegisterForOrder = Services.LocalDevices.CashRegisters.Any(cr => cr.Id == order.CashRegister.Id);
			// если заказ делался на касссе, не привязанной к этой РМС (сторно чеков, длящихся на другом фискальном терминале)
			// даем пользователю инструкции, с какой кассы он сможет отменить заказ
			if (!hasLocalCashRegisterForOrder)
			{
				var deviceCashRegister = Services.ServerEntities.TryGet<ICashRegister>(order.CashRegister.Id);
				showMsg?.Invoke(CreateUseTerminalErrorMessage(deviceCashRegister, errorMsg));

				return false;
			}

			return true;
		}

		/// <summary>
		/// Only delivery orders are restricted, and only when the config forbids prepaying and
		/// closing on different terminals. Such an order is refused if some non-local register
		/// holds at least one prepayment.
		/// </summary>
		public bool CheckCanCloseDeliveryOrderOnCurrentTerminal(IBaseOrder order, Action<string, string, string> showMsg = null, string msg = null)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (!(order is IDeliveryOrder) || Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
			{
				return true;
			}

			var localCashRegisters = Services.LocalDevices.CashRegisters;
			// Each dictionary entry pairs a cash register with its prepayments. A foreign register
			// with an empty list does not block closing.
			var foreignCashRegistersWithPrepay = order.GetPrepayDictionary()
				.Where(p => !localCashRegisters.Contains(p.Key) && p.Value.Any())
				.ToList();

			if (foreignCashRegistersWithPrepay.IsEmpty())
			{
				return true;
			}

			// Without a callback, the refusal is recorded only on the telemetry activity.
			if (showMsg == null)
			{
				BrarovoActivity.SetFailureReason("showMsg is null - returned false");
				return false;
			}

			// Only the first foreign register and its first prepayment's type feed the message.
			// showMsg receives the payment type name, the point-of-sale name and the caller's msg,
			// in that order.
			var foreignCashRegisterWithPrepay = foreignCashRegistersWithPrepay.First();
			var paymentTypeName = foreignCashRegisterWithPrepay.Value.First().Type.Name;
			var pointOfSaleName = Services.CashRegister.GetPointOfSaleNameByCashRegister(foreignCashRegisterWithPrepay.Key);
			showMsg(paymentTypeName, pointOfSaleName, msg);
			BrarovoActivity.SetFailureReason($"Message: {msg} - returned false");
			return false;
		}

		public ITimePayServiceOrderItemBuilder TryGetStartedTimePayService(IBaseOrderBuilder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// SingleOrDefault returns null when no started item outside the Added and Served
			// states exists, and throws when more than one matches.
			return order.Items.WhereNotDeleted().OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(
				p => p.IsStarted() && p.CalculateItemState(order.Status).NotIn(OrderProductState.Added, OrderProductState.Served));
		}

		/// <summary>
		/// Links current to parent's group, or unlinks it when parent is null. The group is
		/// parent's own group info when parent is itself additional, otherwise parent's id and
		/// number. So attaching to an additional order keeps pointing at the same group head. The
		/// kitchen is told about the group id before the builder field changes.
		/// </summary>
		public void MarkOrderAsAdditional(IBaseOrderBuilder current, IBaseOrderBuilder parent)
		{
			if (current == null)
			{
				throw new ArgumentNullException(nameof(current));
			}

			if (parent != null)
			{
				var oldValue = parent.GroupOrderInfo ?? new OrderIdAndNum(parent.Id, parent.Number);
				// When current already holds an equal group info, nothing changes and the kitchen
				// is not notified.
				if (current.GroupOrderInfo == oldValue)
				{
					return;
				}

				ServiceFactory.Instance.Kitchen.ChangeGroupKitchenOrderId(current.Id, oldValue.OrderId);
				current.GroupOrderInfo = oldValue;

				Log.Debug($"Order {current.ToLogString()} marked as additional to order {current.GroupOrderInfo.ToLogString()}.");
			}
			else if (current.GroupOrderInfo != null)
			{
				// Logged before clearing, so the message can still show the old group.
				Log.Debug($"Order {current.ToLogString()} unmarked as additional to order {current.GroupOrderInfo.ToLogString()}.");
				current.GroupOrderInfo = null;
				ServiceFactory.Instance.Kitchen.ChangeGroupKitchenOrderId(current.Id, null);
			}
		}

		/// <summary>
		/// Returns the register of a completed full-payment operation for this order, but only when
		/// that operation ran on a local register. Returns null otherwise, or when the register is
		/// deleted.
		/// </summary>
		public ICashRegister TryGetCashRegisterForReturnFiscalChequeBeforePayment(IBaseOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			var localFullPaymentLongRunningOperation =
				TryGetFiscalizeOperationOnLocalCashRegister(order.Id);

			if (localFullPaymentLongRunningOperation == null)
			{
				return null;
			}

			return Services.ServerEntities.GetAllNotDeleted<ICashRegister>(
					x => x.Id == localFullPaymentLongRunningOperation.CashRegisterId)
				.FirstOrDefault();
		}

		private void ConfirmEInvoiceNumberProcessedIfNeeded(IBaseOrderBuilder orderBuilder, bool isEInvoiceNumberSuccessfullyProcessed)
		{
			// Acts only when the Bulgarian module is active, exactly one e-invoice handler is set
			// and the order is an e-invoice. The comparison with true treats missing VAT invoice
			// parameters as not an e-invoice.
			if (!ServiceFactory.Instance.License.IsBulgarianModuleActive(21071101)
				|| !ServiceFactory.Instance.VatInvoice.HasExactlyOneEInvoiceHandlerSet
				|| orderBuilder.VatInvoiceParameters?.IsEInvoice != true)
			{
				return;
			}

			if (ServiceFactory.Instance.ApiExtensions.Notifications.OnConfirmEInvoiceNumberProcessed(orderBuilder.Id, isEInvoiceNumberSuccessfullyProcessed))
			{
				Log.Info($"Successfully confirmed the processing of the EInvoice number via OnConfirmEInvoiceNumberProcessed. Processing result: {isEInvoiceNumberSuccessfullyProcessed}");
				return;
			}

			// Reached when the notification returns false: the user sees an error and the failure
			// is logged with the processing result.
			ServiceFactory.Instance.UserInteraction.SendErrorMessage(CurrentOrdersLocalResources.CannotConfirmEInvoiceNumberProcessed);

			Log.Error($"Failed to confirm the processing of the EInvoice number via OnConfirmEInvoiceNumberProcessed. Processing result: {isEInvoiceNumberSuccessfullyProcessed}");
		}

		/// <summary>
		/// Returns the completed FullPayment operation for the order when it ran on a local cash
		/// register, otherwise null.
		/// </summary>
		private LongRunningOperationSet TryGetFiscalizeOperationOnLocalCashRegister(Guid orderId)
		{
			//Если полная оплата была проведена на локальном терминале
			LongRunningOperationSet localFullPaymentLongRunningOperation =
				Services.LongRunningOperationsHelper.TryGetCompleted(orderId, OperationType.FullPayment);

			if (localFullPaymentLongRunningOperation == null
				|| !Services.LongRunningOperationsHelper.IsLocalCashRegisterOperation(localFullPaymentLongRunningOperation))
			{
				return null;
			}

			return localFullPaymentLongRunningOperation;
		}
		public string CreateUseTerminalErrorMessage(Guid? cashRegisterId, string errorMessage)
		{
			// Resolves the register with Get rather than TryGet. A null id produces the bare error
			// message.
			var deviceCashRegister = cashRegisterId != null ? Services.ServerEntities.Get<ICashRegister>(cashRegisterId.Value) : null;
			return CreateUseTerminalErrorMessage(deviceCashRegister, errorMessage);
		}

		/// <summary>
		/// With no register, the caller's text is returned unchanged. Otherwise the
		/// UseTerminalFormat hint with the register and terminal names is added on a new line, e.g.
		/// "Cannot cancel" followed by that hint.
		/// </summary>
		public string CreateUseTerminalErrorMessage(ICashRegister cashRegister, string errorMessage)
		{
			if (cashRegister == null)
			{
				return errorMessage;
			}

			var terminal = Services.ServerEntities.Get<IAgent>(cashRegister.AgentId);
			var msg1 = String.Format(CurrentOrdersLocalResources.UseTerminalFormat, cashRegister?.Name, terminal?.Name);
			return errorMessage + Environment.NewLine + msg1;
		}

		/// <summary>
		/// The AddGuest overloads fill in a missing id with a new Guid and a missing name with one
		/// generated by the builder. All of them end in the overload that takes a guest instance.
		/// </summary>
		public IBaseOrderGuest AddGuest(IBaseOrderBuilder orderBuilder)
		{
			return AddGuest(orderBuilder, orderBuilder.GenerateNewGuestName());
		}

		public IBaseOrderGuest AddGuest(IBaseOrderBuilder orderBuilder, string name)
		{
			return AddGuest(orderBuilder, Guid.NewGuid(), name);
		}

		public IBaseOrderGuest AddGuest(IBaseOrderBuilder orderBuilder, Guid id)
		{
			return AddGuest(orderBuilder, id, orderBuilder.GenerateNewGuestName());
		}

		public IBaseOrderGuest AddGuest(IBaseOrderBuilder orderBuilder, Guid id, string name)
		{
			// FirstOrderNumber stores the number of the order the guest was created in.
			var guest = new BaseOrderGuest(id, name)
			{
				FirstOrderNumber = orderBuilder.Number
			};
			AddGuest(orderBuilder, guest);
			return guest;
		}

		public void AddGuest(IBaseOrderBuilder orderBuilder, IBaseOrderGuest guest)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (guest == null)
			{
				throw new ArgumentNullException(nameof(guest));
			}

			// The rank is computed before the guest is added, from the existing guests.
			guest.OrderRank = GetNextGuestOrderRank(orderBuilder);

			orderBuilder.Guests.Add(guest);
			// InitialGuestsAmount only grows here. With an amount of 3 and 2 guests present,
			// adding one leaves it at 3; with 3 present it becomes 4.
			orderBuilder.InitialGuestsAmount = Math.Max(orderBuilder.InitialGuestsAmount, orderBuilder.Guests.Count);
		}

		public void AddOrUpdateExternalData(IBaseOrderBuilder orderBuilder, string key, string value, bool isPublic = false)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			// Deleted orders reject external data changes. Assigning through the indexer replaces
			// any existing entry for the key, including its public flag.
			if (orderBuilder.Status == OrderStatus.DELETED)
			{
				throw new InvalidOperationException(string.Format("Cannot change external data of deleted order {0}.", orderBuilder.Id));
			}

			orderBuilder.ExternalData[key] = new ExternalDataItem(isPublic, value);
		}

		public void DeleteExternalData(IBaseOrderBuilder orderBuilder, string key)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			// Same deleted-order guard as AddOrUpdateExternalData, so deletes and writes are
			// refused alike.
			if (orderBuilder.Status == OrderStatus.DELETED)
			{
				throw new InvalidOperationException(string.Format("Cannot change external data of deleted order {0}.", orderBuilder.Id));
			}

			orderBuilder.ExternalData.Remove(key);
		}

		public void RemoveGuest(IBaseOrderBuilder orderBuilder, IBaseOrderGuest guest, bool decrementInitialGuestsAmount = false)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (guest == null)
			{
				throw new ArgumentNullException(nameof(guest));
			}

			// A guest that is not in the order is an argument error, not a silent no-op.
			if (!orderBuilder.Guests.Contains(guest))
			{
				throw new ArgumentOutOfRangeException(nameof(guest), "guest not exists");
			}

			orderBuilder.Guests.Remove(guest);
			// InitialGuestsAmount drops by one when the caller asks for it. It also drops when the
			// license module is present and the order has no group, source or child link.
			if (decrementInitialGuestsAmount || ((Services.License.IsModulePresent(21067001) && orderBuilder.GroupOrderInfo == null
				&& orderBuilder.SourceOrderInfo == null && orderBuilder.ChildOrderInfo == null)))
			{
				orderBuilder.InitialGuestsAmount--;
			}
		}

		public void RenameGuest(IBaseOrderBuilder order, Guid id, string newName)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// Single throws when no guest, or more than one guest, has the given id.
			order.Guests.Single(guest => guest.Id == id).Name = newName;
		}

		public void AddItem(IBaseOrderBuilder orderBuilder, IRootOrderItemBuilder orderItem)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (orderItem == null)
			{
				throw new ArgumentNullException(nameof(orderItem));
			}

			// Combo items must go through the combo methods, so they are rejected here.
			if (orderItem.IsComboItem(orderBuilder))
			{
				throw new InvalidOperationException("To add combo item use AddCombo/UpdateCombo instead.");
			}

			// For markable dishes, the mark code limit is enforced only when the default register
			// reports IsOfdVersion12OrHigher.
			if (orderItem is IDishOrderEntry dish && dish.Dish.CanSetMark())
			{
				var cashRegister = DefaultCashRegister;
				if (cashRegister?.IsOfdVersion12OrHigher == true && orderBuilder.IsCodeLimitReached())
				{
					throw new OrderMarkLimitReachedException();
				}
			}

			// The rank is computed per guest before insertion.
			orderItem.OrderRank = GetNextOrderItemOrderRank(orderBuilder, orderItem.GuestId);
			orderBuilder.Items.Add(orderItem);
			// Prices and VAT are fixed only for NEW orders. Items added in other statuses keep the
			// values they arrive with.
			if (orderBuilder.Status == OrderStatus.NEW)
			{
				FixPricesAndVatForNewItem(orderBuilder, orderItem);
			}
		}
	}
}
