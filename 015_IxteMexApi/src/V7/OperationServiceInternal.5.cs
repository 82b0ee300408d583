/*
 * Private helpers behind the plugin-facing operation service cover order deletion, reserve
 * cancellation, splitting an order between cash registers, delivery opinions and preliminary
 * orders, with the real work handed to the Services facade. Mutating helpers take a silent lock on
 * the entity, verify it with CheckLock, run permission and state checks, and only then pass the
 * lock's LockedObjects token to the save or delete call, so the write happens under the lock that
 * was checked. DeleteOrder and CancelReserve both end in DeleteOrderImpl. CheckOrderCanBeDeleted
 * gathers the deletion constraints and asks NeedToCheckSession whether session-related rules
 * apply.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Api.V7.Editors;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Organization;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Reserves;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Telemetry;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Common.MvcFramework;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Device;
using IxteMex.Api.V7.Extensions;
using IPreliminaryOrder = Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder;
using PreliminaryOrderItemProduct = IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct;

namespace IxteMex.Api.V7 {
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		private IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor) {
			if (chequeTaskProcessor == null) {
				throw new ArgumentNullException(nameof(chequeTaskProcessor));
			}
			// The processor is wrapped together with the plugin name and Log before registration;
			// the IDisposable handed back is the one the devices integration returns for that
			// registration.
			return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log));
		}

		private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType) {
			if (product == null) {
				throw new ArgumentNullException(nameof(product));
			}
			if (paymentType == null) {
				throw new ArgumentNullException(nameof(paymentType));
			}

			// Null arguments throw before the check; otherwise the product is payable unless the
			// payment type reports itself incompatible with it.
			return !paymentType.IsIncompatibleWithProduct(product);
		}

		private void DeleteOrder(IUser user, IBaseOrderEntity order) {
			var deliveryOrder = order as IDeliveryOrder;
			if (deliveryOrder != null) {
				// Delivery orders are refused before any lock is taken, and the message points
				// callers to CancelNewDelivery instead.
				throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", nameof(CancelNewDelivery));
			}

			// The lock stays held from the lock check through the actual delete, and its token is
			// passed into DeleteOrderImpl so the delete runs under the same lock.
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				CheckOrderCanBeDeleted(order, user, true);
				DeleteOrderImpl(user, order.CreateBuilder(), lockInfo.LockedObjects);
			}
		}

		[Localizable(false)]
		private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null) {
			// Only payments not flagged Prepay are stripped from the builder before deletion, so
			// prepay payments remain on the order being deleted.
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);
			try {
				var permissionChecker = new PluginPermissionChecker(user, PluginNameHelper.InvalidPluginNameException);
				Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionChecker, ServiceBackgroundRunner.Silent, null, PluginCallerDeterminator.Instance);
			}
			catch (DeleteOperationException e) {
				// The service's DeleteOperationException is rethrown as EntityUsingException
				// carrying the order id, with its message prefixed by "Can't delete order. ".
				throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
			}
		}

		private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason) {
			using (var lockInfo = GetLockSilent(reserve)) {
				CheckLock(lockInfo);
				EditSessionWriter.CheckReserveEditPermission(user);
				// Permission and status checks run under the lock, before anything is changed.
				EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

				// Guid.Empty in OrderId means the reserve has no linked order, so no lookup is
				// made.
				var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;
				if (order != null) {
					// The linked order is validated before the reserve is saved, so a failed
					// deletion check leaves the reserve unchanged.
					CheckOrderCanBeDeleted(order, user, true);
				}

				var builder = reserve.CreateBuilder();
				builder.Status = ReserveStatus.Cancelled;
				builder.CancelCause = reason.ConvertCancelCause();
				EditSessionWriter.UpdateReserveModificationInfo(builder, user);
				// The reserve is saved as Cancelled first, then the linked order is deleted, both
				// using the same locked-objects token.
				builder.ToReserve().Save(lockInfo.LockedObjects);

				if (order != null) {
					DeleteOrderImpl(user, order.CreateBuilder(), lockInfo.LockedObjects);
				}
			}
		}

		private IReserveEntity TryGetReserveByExternalId(Guid externalId) {
			// An empty external id is rejected outright rather than matched against reserves.
			if (externalId == Guid.Empty) {
				throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", nameof(externalId));
			}

			var reservesWithSpecifiedExternalId = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);
			// Zero matches give null and one match gives that reserve; any larger count falls
			// through to the warning and exception below.
			switch (reservesWithSpecifiedExternalId.Count) {
				case 0:
					return null;
				case 1:
					return reservesWithSpecifiedExternalId.Single();
			}

			// For example, three reserves sharing one external id are all listed in this warning,
			// and the exception then reports "There are 3 reserves" and suggests GetReserves.
			Log.Warn($"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, but this call is ambiguous, {reservesWithSpecifiedExternalId.Count} reserves have the same external id: "
					 + reservesWithSpecifiedExternalId.Join(", ", id => id.ToString()));
			throw new InvalidOperationException($"There are {reservesWithSpecifiedExternalId.Count} reserves with external id {externalId}. Use {nameof(GetReserves)} to find all of them.");
		}

		/// <summary>
		/// Checks run in a fixed order: access permission, printed included items, processed
		/// payments, session rules, the permission for unprinted items, then prepay; the first
		/// failure throws and stops the rest.
		/// </summary>
		private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true) {
			EditSessionWriter.CheckOrderAccessPermissions(order, user);

			// This rule looks at included items via the orders service, while the unprinted-items
			// rule further down reads order.Items directly.
			if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime.HasValue)) {
				throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
			}

			if (Services.Orders.DoesOrderHaveProcessedPayments(order)) {
				throw new ConstraintViolationException("Cannot delete order with processed payments.");
			}

			// Session rules apply only when NeedToCheckSession says so; they then require a cash
			// server station and all cafe sessions open.
			if (NeedToCheckSession(order, checkSession)) {
				if (Services.LocalDevices.IsWaiterStation) {
					throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");
				}

				if (!Services.CafeSessions.IsAllCafeSessionsOpen) {
					throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
				}
			}

			if (order.Items.Any(i => !i.PrintTime.HasValue)) {
				// Deleting an order that has any unprinted item needs
				// CAN_DELETE_NOT_PRINTED_ITEMS.
				EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
			}

			// Any positive prepay sum blocks deletion, even if every earlier check passed.
			if (order.GetPrepaySum() > 0) {
				throw new ConstraintViolationException("Cannot delete order with prepay.");
			}
		}

		/// <summary>
		/// False whenever the caller disables the check. A prepaid order always needs it. Otherwise
		/// it is needed only when the order has current or removed items and the service says it
		/// cannot be deleted out of session; for example, an unpaid order with no items and no
		/// removed items returns false.
		/// </summary>
		private static bool NeedToCheckSession(IBaseOrder order, bool checkSession) {
			if (!checkSession) {
				return false;
			}

			if (order.WasPrepaid) {
				return true;
			}

			return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order);
		}

		private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser() {
			// Non-deleted payment types that allow paying out on a waiter.
			return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.IsPayOnWaiterAllowed());
		}

		private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime) {
			// The fourth argument of GetPrice is always null here; only product, size, price
			// category and pricing time affect the price.
			return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
		}

		private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale) {
			// Non-deleted sizes whose Scale equals the given scale.
			return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
		}

		/// <summary>
		/// Items are grouped per guest first, so a mix group never spans two guests; each mix group
		/// becomes one inner list of projected items, all built by a single Projector using that
		/// order's prices, discounts and taxes.
		/// </summary>
		private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(IBaseOrderEntity order) {
			var projector = new Projector();
			return order.Items
						.GroupBy(i => i.GuestId)
						.SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>())
						.Select(mixGroup => mixGroup
							.Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])).ToList())
						.ToList();
		}

		private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

				if (order is IDeliveryOrder) {
					throw new ConstraintViolationException("Cannot split delivery order.");
				}

				var orderBuilder = order.CreateBuilder();
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

				// On a waiter station, when group config does not require splitting, or when the
				// order has no included items, the original order comes back unchanged as a
				// one-element sequence.
				if (Services.LocalDevices.IsWaiterStation
					|| !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters
					|| Services.Orders.GetIncludedItems(order).IsEmpty()) {
					return order.AsSequence();
				}

				ICashRegister fiscalCashRegister = null;
				// A fiscal cash register is looked up only for orders fiscalized before payment
				// that the main cash payment service says must be split; if none is found, the
				// split is refused.
				if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id)) {
					fiscalCashRegister = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
					if (fiscalCashRegister == null) {
						throw new ConstraintViolationException($"Fiscalized order {order.Id} cannot be splited. Cash register for return fiscal cheque is not found.");
					}
				}

				IReadOnlyCollection<OrderPaymentInfo> orderPaymentInfos;
				try {
					// The orders service builds the per-register orders from the builder under the
					// held lock; a cash register failure is rethrown as DeviceException naming the
					// order.
					orderPaymentInfos = Services.Orders.GetOrdersList(orderBuilder, user, null, true, lockInfo.LockedObjects, PluginCallerDeterminator.Instance, fiscalCashRegister);
				}
				catch (CashRegisterOperationException ex) {
					throw new DeviceException($"Fiscalized order {order.Id} cannot be splited. {ex.Message}");
				}
				// Each OrderPaymentInfo is disposed, then the result projects each one's
				// OrderBuilder into an order.
				orderPaymentInfos.ForEach(o => o.Dispose());

				return orderPaymentInfos.Select(o => o.OrderBuilder.ToBaseOrder());
			}
		}

		private CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order) {
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
			var projector = new Projector();

			// Same early-out conditions as SplitOrderBetweenCashRegisters; here the answer is No
			// with the station's default point of sale. No lock is taken in this check.
			if (Services.LocalDevices.IsWaiterStation
				|| !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters
				|| Services.Orders.GetIncludedItems(order).IsEmpty()) {
				return new CheckSplitResultDto { CheckSplitRequiredResult = CheckSplitRequiredResult.No, PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale) };
			}

			var group = Services.Config.Group.Current;
			var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
			// Included items are mapped to cash registers through the group's cooking-place-type
			// mapping, and these feed the payment mode selection.
			var cashRegistersWithOrderEntry = Services.Orders.GetIncludedItems(order).SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));
			var multiCashRegistersPaymentModeSelection = ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(group, cashRegistersWithOrderEntry, order);
			// Two or more payment infos mean a split is needed; the group setting decides whether
			// the cashier is asked, and no point of sale is returned.
			if (multiCashRegistersPaymentModeSelection.PaymentInfos.Count >= 2) {
				var checkSplitRequiredResult = group.AskCashierForMultiCashRegisterPayment ? CheckSplitRequiredResult.YesAskCashier : CheckSplitRequiredResult.YesDoNotAskCashier;
				return new CheckSplitResultDto { CheckSplitRequiredResult = checkSplitRequiredResult, PointOfSale = null };
			}

			// With a single payment info, no split is needed and the point of sale of that info's
			// cash register is returned.
			var cashRegister = multiCashRegistersPaymentModeSelection.PaymentInfos.Single().CashRegister;
			var pointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister);
			return new CheckSplitResultDto { CheckSplitRequiredResult = CheckSplitRequiredResult.No, PointOfSale = projector.CreateFrom(pointOfSale) };
		}

		private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks) {
			// Marks must lie in 0..100 inclusive; for example, -1 or 101 is rejected, and the
			// exception lists every bad id/mark pair, not just the first.
			var badMarks = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
			if (badMarks.Any()) {
				throw new ArgumentOutOfRangeException(nameof(marks), badMarks.Select(mark => $"<id: {mark.Key}, mark: {mark.Value}>").Join("; "), "There are marks with incorrect values.");
			}

			var surveyItemIds = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
			// Every mark key must be the id of a non-deleted survey item; unknown keys are all
			// listed in the error.
			var notFoundMarkKeys = marks.Select(mark => mark.Key).Except(surveyItemIds).ToArray();
			if (notFoundMarkKeys.Any()) {
				throw new ArgumentException("Missing survey items: " + notFoundMarkKeys.Select(i => i.ToString()).Join("; ") + ".");
			}

			var opinion = new CustomerOpinion(deliveryId, opinionComment, marks);
			// The opinion is queued for update rather than saved directly, so it is applied later
			// by the update queue.
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(opinion);
		}

		// preliminary orders

		private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders() {
			// Deleted preliminary orders are filtered out.
			return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(o => !o.Deleted);
		}

		[NotNull]
		private static IPreliminaryOrder GetPreliminaryOrderById(Guid id) {
			var order = TryGetPreliminaryOrderById(id);
			if (order == null) {
				throw new EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
			}
			return order;
		}

		[CanBeNull]
		private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id) {
			var order = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(id);
			// A deleted order is treated the same as a missing one.
			if (order == null || order.Deleted) {
				return null;
			}

			return order;
		}
		
		private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products) {
			// Number and origin name are validated before the items are converted, so invalid
			// input fails before any conversion or creation.
			CheckPreliminaryOrderNumber(number);
			CheckPreliminaryOrderOriginName(originName);

			var items = ConvertPreliminaryOrderItems(products);
			var order = Services.PreliminaryOrders.CreateOrder(number, originName, items);

			return order;
		}

		private static void DeletePreliminaryOrder(Guid orderId) {
			var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
			// A missing or already deleted order is a silent no-op, so repeated deletes do not
			// throw.
			if (order == null || order.Deleted) {
				return;
			}
			Services.PreliminaryOrders.DeleteOrder(order);
		}
	}
}
