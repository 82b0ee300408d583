using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview7.Data;
using IxteMex.Api.V9Preview7.Editors;
using IxteMex.Api.V9Preview7.Extensions;
using CashRegisterOperationException = Brarovo.CashServer.Services.Exceptions.CashRegisterOperationException;
using CheckSplitRequiredResult = IxteMex.Api.Data.Orders.CheckSplitRequiredResult;
using CustomerOpinion = Brarovo.Data.CustomerOpinion;
using DeleteOperationException = Brarovo.CashServer.Services.Exceptions.DeleteOperationException;
using IOrderCookingItem = IxteMex.Api.Data.Orders.IOrderCookingItem;
using MvcFramework = IxteMex.Common.MvcFramework;
using OrderPaymentInfo = Brarovo.CashServer.Services.OrderPaymentInfo;
using Permission = Brarovo.Data.Permission;

namespace IxteMex.Api.V9Preview7 {
	/// <summary>
	/// Внутреннее API для операций.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region Методы общие

		/// <summary>
		/// Удаляет заказ.
		/// </summary>
		/// <param name="user">Пользователь, удавший заказ.</param>
		/// <param name="order">Заказ.</param>
		/// <exception cref="ConstraintViolationException">Если нарушается одно из ограничений: 
		/// на заказ, у которого есть непробитые позиции; на заказ, который не был проведен на этой кассе;
		/// для молодожёнов на заказ с предоплатой.</exception>
		/// <exception cref="EntityNotFoundException">Если не удалось найти переданного пользователя.</exception>
		/// <exception cref="EntityUsingException">Если на заказ есть ссылки в других данных или если заказ заблокирован другим пользователем.</exception>
		/// <exception cref="InsufficientPermissionsException">Если пользователь не имеет достаточно прав для удаления заказа.</exception>
		private void DeleteOrder([NotNull] IUser user, [NotNull] IBaseOrderEntity order) {
			// Delivery orders are refused before any lock is taken; they go through the delivery
			// cancellation method.
			if (order is IDeliveryOrder deliveryOrder)
				throw new EntityUsingException(deliveryOrder.Id,
											   "Delivery orders cannot be deleted. Use “{0}” method to cancel them.",
											   nameof(IDeliveryService.CancelNewDelivery));

			// The lock is taken before any check, so the state checks and the delete see the same
			// order and no other user can change it in between.
			using (var orderLock = GetLockSilent(order)) {
				CheckLock(orderLock);
				// An order bound to a live reserve must go through CancelReserve, which deletes
				// the reserve and the order under one lock. An empty ReserveId, or one whose
				// reserve no longer resolves, does not block deletion.
				if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
					throw new EntityUsingException(order.Id,
													"Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.",
													nameof(CancelReserve));
				CheckOrderCanBeDeleted(order, user);

				// The builder is made after all checks pass, and the locked objects from this lock
				// are handed on so the delete runs under the same lock.
				DeleteOrderImpl(user, order.CreateBuilder(), orderLock.LockedObjects);
			}
		}

		/// <summary>
		/// Удаляет заказ.
		/// </summary>
		/// <param name="user">Пользователь, удавший заказ.</param>
		/// <param name="orderBuilder">Билдер заказа.</param>
		/// <param name="cancellationParams">Параметры аннулирования заказа.</param>
		/// <param name="token">Заблокированные объекты</param>
		/// <exception cref="ConstraintViolationException">Если нарушается одно из ограничений: 
		/// на заказ, у которого есть непробитые позиции; на заказ, который не был проведен на этой кассе;
		/// для молодожёнов на заказ с предоплатой.</exception>
		/// <exception cref="EntityNotFoundException">Если не удалось найти переданного пользователя.</exception>
		/// <exception cref="EntityUsingException">Если на заказ есть ссылки в других данных или если заказ заблокирован другим пользователем.</exception>
		/// <exception cref="InsufficientPermissionsException">Если пользователь не имеет достаточно прав для удаления заказа.</exception>
		private static void DeleteOrderImpl([NotNull] IUser user, [NotNull] IBaseOrderBuilder orderBuilder,
										   [NotNull] ILockedObjectsToken token, 
										   [CanBeNull] DeliveryCancellationParams cancellationParams = null) {
			// Only prepayments stay on the builder; other payments are dropped before deletion, so
			// a prepay is never lost with the order.
			orderBuilder.Payments.RemoveAll(i => !i.Prepay);
			try {
				var permissionChecker = new PluginPermissionChecker(user, PluginContext.Native.CreateExceptionMessage);
				Api.Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionChecker,
												ServiceBackgroundRunner.Silent, null, PluginCallerDeterminator.Instance,
												true, false, null, true, null);
			} catch (DeleteOperationException exc) {
				// The service's delete failure is rethrown as the plugin-facing
				// EntityUsingException, with the service message kept after a fixed prefix.
				throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + exc.Message);
			}
		}

		/// <summary>
		/// Удаляет резерв.
		/// </summary>
		/// <param name="user">Пользователь, удаляющий резерв.</param>
		/// <param name="reserve">Резерв.</param>
		/// <param name="reason">Причина отмены резерва.</param>
		/// <exception cref="EntityUsingException">Если резерв или заказ заблокирован другим пользователем.</exception>
		/// <exception cref="EntityNotFoundException">Если не удалось найти переданный пользователь.</exception>
		/// <exception cref="ArgumentNullException">Если переданные reserve или user == null.</exception>
		/// <exception cref="ConstraintViolationException">Если нарушается одно из ограничений: 
		/// резерв был кем-то изменён, пока {user} редактировал его, резерв находится не в статусе Новый, на заказ,
		/// к которому привязан резерв, есть ссылки на других действиях, заказ заблокирован другим пользователем,
		/// заказ проведен, на заказ, у которого есть непробитые позиции, на заказ, который не был проведен на этой кассе, для молодожёнов на заказ с предоплатой.</exception>
		/// <exception cref="InsufficientPermissionsException">Если у пользователя недостаточно прав.</exception>
		private void CancelReserve([NotNull] IUser user, [NotNull] IReserveEntity reserve, ReserveCancelReason reason) {
			using (var reserveLock = GetLockSilent(reserve)) {
				CheckLock(reserveLock);
				EditSessionWriter.CheckReserveEditPermission(user);
				EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);
				// A reserve with an empty OrderId has no order, and only the reserve is cancelled.
				var order = reserve.OrderId != Guid.Empty
								? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId)
								: null;
				// The order checks run before the reserve is saved as Deleted, so a refused order
				// leaves the reserve untouched.
				if (order != null)
					CheckOrderCanBeDeleted(order, user);

				var builder = reserve.CreateBuilder();
				builder.Status = ReserveStatus.Closed;
				builder.CancelCause = reason.ConvertCancelCause();
				EditSessionWriter.UpdateReserveModificationInfo(builder, user);
				// The reserve is saved before the order is deleted, and both use this one reserve
				// lock token.
				builder.ToReserve().Save(reserveLock.LockedObjects);
				if (order != null)
					DeleteOrderImpl(user, order.CreateBuilder(), reserveLock.LockedObjects);
			}
		}

		/// <summary>
		/// Пытается получить бронь по внешнему идентификатору.
		/// </summary>
		/// <param name="externalId">Внешний идентификатор брони.</param>
		/// <returns>Найденная бронь или null, если таковая не обнаружена.</returns>
		private IReserveEntity TryGetReserveByExternalId(Guid externalId) {
			// Guid.Empty is refused here rather than searched for.
			if (externalId == Guid.Empty) {
				throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.",
											nameof(externalId));
			}
			var reserves = Api.Services.FrontEntities.GetAll((IReserveEntity r) => r.ExternalId == externalId);
			// Zero matches give null and one match gives that reserve. Two or more are logged and
			// then refused, because an external id must name a single reserve here.
			switch (reserves.Count) {
				case 0: return null;
				case 1: return reserves.Single();
				default:
					Log.Warn(string.Format("Plugin {0} is trying to get reserve by external id {1}, "
										 + "but this call is ambiguous, {2} reserves have the same external id: {3}",
											plugin.Name, externalId, reserves.Count,
											reserves.Join(", ", id => id.ToString())));
					throw new InvalidOperationException(
						string.Format("There are {0} reserves with external id {1}. Use {2} to find all of them.",
									  reserves.Count, externalId, nameof(IReserveService.GetReserves)));
			}
		}

		/// <summary>
		/// Проверяет, можно ли удалить заказ.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="user">Пользователь.</param>
		/// <param name="checkSession">True, если нужно проверять, что касса в режиме "Касса", иначе false.</param>
		/// <exception cref="ConstraintViolationException">Если нарушается одно из ограничений: 
		/// на заказ, у которого есть непробитые позиции; на заказ, который не был проведен на этой кассе;
		/// для молодожёнов на заказ с предоплатой.</exception>
		private static void CheckOrderCanBeDeleted([NotNull] IBaseOrder order, [NotNull] IUser user, bool checkSession = true) {
			// This check comes first, so deleting an order twice fails as EntityUsingException and
			// not as a constraint error.
			if (order.Status == OrderStatus.Deleted)
				throw new EntityUsingException(order.Id, "Cannot delete already deleted order.");

			EditSessionWriter.CheckOrderAccessPermissions(order, user);
			// Any included item that is already printed blocks deletion outright, whatever the
			// user's permissions.
			if (Api.Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime.HasValue))
				throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
			if (Api.Services.Orders.DoesOrderHaveProcessedPayments(order))
				throw new ConstraintViolationException("Cannot delete order with processed payments.");
			// When the order needs the session check, deletion runs only on a cash server station
			// with every cafe session open.
			if (NeedToCheckSession(order, checkSession)) {
				if (Services.LocalDevices.IsWaiterStation)
					throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");
				if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
			}
			// Unprinted items only need the CAN_DELETE_NOT_PRINTED_ITEMS permission. Printed ones
			// were refused above.
			if (order.Items.Any(i => !i.PrintTime.HasValue)) //если есть неотпечатанные продукты, то прав CAN_DELETE_NOT_PRINTED_ITEMS должно быть достаточно
				EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);

			// A positive prepay sum blocks deletion even though DeleteOrderImpl keeps prepayments.
			if (order.GetPrepaySum() > 0)
				throw new ConstraintViolationException("Cannot delete order with prepay.");
		}

		/// <summary>
		/// Проверяет необходимость проверки кассовой привязки (режима кассы).
		/// </summary>
		/// <param name="order">Проверяемый заказ.</param>
		/// <param name="checkSession">Флаг, показывающий, нужно ли проверять наличие на <see cref="order"/> ДМ и УД позиций.</param>
		/// <returns>True - нужно проверить кассовую привязку, false - не нужно.</returns>
		private static bool NeedToCheckSession([NotNull] IBaseOrder order, bool checkSession) {
			if (!checkSession)
				return false;
			// A prepaid order always needs the session check. Otherwise it is needed only if the
			// order has current or removed items and the order service says it cannot be deleted
			// out of session. An order with no items in either list skips the check.
			return order.WasPrepaid ||
				   (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) &&
				   !Api.Services.Orders.CanDeleteOutOfSession(order);
		}

		#endregion

		#region Методы с привязанной сущностью

		/// <summary>
		/// Возвращает типы оплат, которые можно выплачивать на официанта.
		/// </summary>
		/// <returns>Список типов оплат.</returns>
		private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser() {
			return Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
						   .Where(p => p.IsPayOnWaiterAllowed(false));
		}

		/// <summary>
		/// Получает цену на продукт в случае оптового клиента.
		/// </summary>
		/// <param name="product">Продукт.</param>
		/// <param name="productSize">Размер продукта.</param>
		/// <param name="priceCategory">Категория продуктовых цен.</param>
		/// <param name="pricingTime">Время расчёта цены.</param>
		/// <returns>Цена на продукт в случае оптового клиента.</returns>
		private static decimal GetPrice([NotNull] IProduct product, [NotNull] IProductSize productSize, [NotNull] IClientPriceCategory priceCategory, DateTime pricingTime) {
			// The null argument is passed straight to the price list service alongside the price
			// category and pricing time.
			return Api.Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
		}

		/// <summary>
		/// Определяет, входит ли продукт в меню.
		/// </summary>
		/// <param name="product">Продукт.</param>
		/// <param name="productSize">Размер продукта.</param>
		/// <param name="restaurantSection">Ресторанный раздел, в котором искать.</param>
		/// <param name="priceCategory">Категория цен.</param>
		/// <param name="pricingTime">Время расчёта цены.</param>
		/// <returns>True, если входит в меню, иначе false.</returns>
		private static bool GetIncludedInMenu([NotNull] IProduct product, [NotNull] IProductSize productSize, [NotNull] IRestaurantSection restaurantSection, [NotNull] IClientPriceCategory priceCategory, DateTime pricingTime) {
			return Api.Services.PriceList.GetIncludedInMenu(product, productSize, restaurantSection, priceCategory, null, pricingTime);
		}

		/// <summary>
		/// Получает список размеров, которые относятеся к данной весовой шкале.
		/// </summary>
		/// <param name="scale">Весовая шкала.</param>
		/// <returns>Список размеров, которые относятеся к данной весовой шкале.</returns>
		private static IEnumerable<IProductSize> GetProductScaleSizes([NotNull] IProductScale scale) {
			return Services.ServerEntities
						   .GetAllNotDeleted((IProductSize size) => size.Scale == scale);
		}

		/// <summary>
		/// Группирует позиции заказа по гостям и смешанным группам.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <returns>Список смешанных заказанных продуктов.</returns>
		private static List<List<IOrderCookingItem>> GetOrderItemProductGroups([NotNull] IBaseOrderEntity order) {
			var projector = new Projector();
			// Items are grouped by guest first, so a mix group never spans two guests. Each inner
			// list is one mix group projected with the order's prices and discounts.
			return order.Items.GroupBy(orderItem => orderItem.GuestId)
                        .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups())
						.Select(mixGroup => mixGroup.Select(orderItem => projector.CreateFrom(orderItem,
																							  order,
																							  projector.OrdersPrices[order],
																							  projector.OrdersDiscounts[order]))
													.ToList())
						.ToList();
		}

		/// <summary>
		/// Разбивает счет по кассам. Если группа настроена на разбивку чека по кассам, создаются отдельные чеки для каждой кассы.
		/// </summary>
		/// <param name="user">Пользователь</param>
		/// <param name="order">Счет</param>
		/// <returns>Возвращает список счетов</returns>
		private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order) {
			// The order stays locked for the whole split, so the split orders are saved under the
			// same token.
			using (var orderLock = GetLockSilent(order)) {
				CheckLock(orderLock);
				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

				if (order is IDeliveryOrder)
					throw new ConstraintViolationException("Cannot split delivery order.");

				var builder = order.CreateBuilder();
				EditSessionWriter.CheckOrderAccessPermissions(builder, user);

				// Any of these three conditions leaves the order whole: a waiter station, the
				// group setting turned off, or an order with no included items. The single
				// original order is returned and nothing is saved.
				if (Services.LocalDevices.IsWaiterStation ||
					!Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
					Api.Services.Orders.GetIncludedItems(order).IsEmpty()) {
					return order.AsSequence();
				}

				ICashRegister cashRegister = null;
				// Only an order fiscalized before payment that must be split needs a register for
				// the return cheque. Without one the split is refused before any order is built.
				if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id)) {
					cashRegister = Api.Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
					if (cashRegister == null)
						throw new ConstraintViolationException($"Fiscalized order {order.Id} cannot be splited. Cash register for return fiscal cheque is not found.");
				}

				IReadOnlyCollection<OrderPaymentInfo> ordersPaidList;

				try {
					// Register failures during the split surface as DeviceException to the plugin.
					ordersPaidList = Api.Services.Orders.GetOrdersList(builder, user, null, true, orderLock.LockedObjects, PluginCallerDeterminator.Instance, cashRegister);
				} catch (CashRegisterOperationException exception) {
					throw new DeviceException($"Fiscalized order {order.Id} cannot be splited. {exception.Message}");
				}

				// Every resulting order is saved under the held lock before the sequence is
				// returned.
				ordersPaidList.ForEach(o => o.Order.Save(orderLock.LockedObjects));
				return ordersPaidList.Select(o => o.Order);
			}
		}

		/// <summary>
		/// Определяет, разделяется ли счет и список точек продаж по всем кассам (если разделяется) или возвращает ссылку на точку продажи.
		/// </summary>
		/// <param name="order">Счет</param>
		/// <returns>Ссылка на точку продажи или разделение счета/точек продаж по всем кассам</returns>
		private CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order) {
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

			var projector = new Projector();
			// These are the same no-split conditions as in SplitOrderBetweenCashRegisters, so both
			// methods agree on when an order stays whole. The default point of sale is returned
			// here.
			if (Services.LocalDevices.IsWaiterStation ||
				!Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
				Api.Services.Orders.GetIncludedItems(order).IsEmpty()) {

				return new CheckSplitResultDto {
					CheckSplitRequiredResult = CheckSplitRequiredResult.NotSplitting,
					PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale)
				};
			}
			var group = Services.Config.Group.Current;
			var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();

			var baseOrderItemsWithCashRegisters = Api.Services.Orders.GetIncludedItems(order).SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));
			var multicashRegistersPaymentModeSelection = MvcFramework.ModelFactoryForApi.Instance
																	.GetMultiCashRegistersPaymentModeSelectionForApi(group, baseOrderItemsWithCashRegisters, order);

			// Two or more payment infos mean a split. The group setting decides whether the
			// cashier is asked, and no point of sale is returned.
			if (multicashRegistersPaymentModeSelection.PaymentInfos.Count >= 2) {
				var result = group.AskCashierForMultiCashRegisterPayment ? CheckSplitRequiredResult.Splitting : CheckSplitRequiredResult.SplittingWithoutCashierAsking;
				return new CheckSplitResultDto {
					CheckSplitRequiredResult = result,
					PointOfSale = null
				};
			}
			// Single throws if PaymentInfos is empty. Exactly one info gives that register's point
			// of sale, which may be null if none is found.
			var cashRegister = multicashRegistersPaymentModeSelection.PaymentInfos.Single().CashRegister;
			var pointOfSale = Api.Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister);
			return new CheckSplitResultDto {
				CheckSplitRequiredResult = CheckSplitRequiredResult.NotSplitting,
				PointOfSale = projector.CreateFrom(pointOfSale)
			};
		}

		/// <summary>
		/// Обновление оценок и отзыва.
		/// </summary>
		/// <param name="deliveryId">Идентификатор заказа доставки.</param>
		/// <param name="opinionComment">Отзыв.</param>
		/// <param name="marks">Оценки.</param>
		/// <exception cref="ArgumentException">Отсутствует оценка по одному из пунктов опроса.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Значение оценки не попадает в диапазон с 0 до 100.</exception>
		private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks) {
			// Проверяем, что значения оценок входят в диапазон [0, 100].
			var errors = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
			// All out-of-range marks are reported together; for example, marks of -1 and 101 both
			// appear in one message.
			if (errors.Any()) {
				throw new ArgumentOutOfRangeException("marks", errors.Select(mark => string.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value)).Join("; "), "There are marks with incorrect values.");
			}

			var surveyItemIds = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
			// Mark keys must be ids of not-deleted survey items. Survey items without a mark are
			// not checked here.
			var missingIds = marks.Select(mark => mark.Key).Except(surveyItemIds).ToArray();

			if (missingIds.Any()) {
				throw new ArgumentException("Missing survey items: " + missingIds.Select(i => i.ToString()).Join("; ") + ".");
			}

			var opinion = new CustomerOpinion(deliveryId, opinionComment, marks);
			// The opinion is queued for update rather than saved here.
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(opinion);
		}

		/// <summary>
		/// Метод возвращает <see cref="IPointOfSale" />, связанную с <see cref="ICookingPlaceType" />. Если связь не обнаружена, возвращается null.
		/// </summary>
		/// <param name="cookingPlaceType">Место приготовления</param>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="cookingPlaceType" /> не указан</exception>
		/// <returns><see cref="IPointOfSale" />, связанную с <see cref="ICookingPlaceType" /> или null.</returns>
		private static Api.Data.Organization.IPointOfSale TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType) {
			if (cookingPlaceType == null)
				throw new ArgumentNullException("cookingPlaceType");

			IPointOfSale result;

			// A cooking place type with no mapping gives null rather than an exception.
			return !Services.Config.Group.Current.GetCookingPlaceTypeToPointOfSaleMapping().TryGetValue(cookingPlaceType, out result)
				? null
				: new Projector().CreateFrom(result);
		}

		/// <summary>
		/// Получает предварительные заказы.
		/// </summary>
		/// <returns>Предварительные заказы.</returns>
		private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders() {
			return Services.FrontEntities.GetAll((IPreliminaryOrder o) => !o.Deleted);
		}

		/// <summary>
		/// Возвращает предварительный заказ по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор предварительного заказа.</param>
		/// <returns>Предварительный заказ.</returns>
		/// <exception cref="EntityNotFoundException">Если предварительный заказ не обнаружен.</exception>
		private static IPreliminaryOrder GetPreliminaryOrderById(Guid id) {
			var po = TryGetPreliminaryOrderById(id);
			if (po == null) {
				throw new EntityNotFoundException(id, typeof(Api.Data.PreliminaryOrders.IPreliminaryOrder));
			}
			return po;
		}

		/// <summary>
		/// Пытается вернуть предварительный заказ по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор предварительного заказа.</param>
		/// <returns>Предварительный заказ или null.</returns>
		private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id) {
			var po = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
			// A soft-deleted preliminary order is treated the same as a missing one, so
			// GetPreliminaryOrderById throws EntityNotFoundException for it.
			return po == null || po.Deleted ? null : po;
		}

		#endregion
	}
}
