extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Editors;
using IxteMex.Common;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IOrderCookingItem = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderCookingItem;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
#if REPEAT_OF_OperationServiceInternal_CheckOrderCanBeDeleted // a repeat: OperationServiceInternal.CheckOrderCanBeDeleted is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		/// <summary>
		/// Checks run in a fixed order and the first failing rule throws, so the caller sees only
		/// that one reason. Passing checkSession false skips only the waiter station and cafe
		/// session rules.
		/// </summary>
		private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true)
		{
			IxteMex.Api.V8.Editors.EditSessionWriter.CheckOrderAccessPermissions(order, user);

			// Any included item that has been printed blocks deletion outright, while unprinted
			// items further down only need an extra permission.
			if (Services.Orders.GetIncludedItems(order).Any((IRootOrderItem i) => i.PrintTime != null))
				throw new IxteMexApiV8::IxteMex.Api.Exceptions.ConstraintViolationException("Cannot delete order with not deleted printed items.");

			if (Services.Orders.DoesOrderHaveProcessedPayments(order))
				throw new IxteMexApiV8::IxteMex.Api.Exceptions.ConstraintViolationException("Cannot delete order with processed payments.");

			if (NeedToCheckSession(order, checkSession))
			{
				if (Services.LocalDevices.IsWaiterStation)
					throw new IxteMexApiV8::IxteMex.Api.Exceptions.ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");

				if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					throw new IxteMexApiV8::IxteMex.Api.Exceptions.ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
			}

			// Unprinted items do not block deletion; they require the user to hold the permission
			// to delete them.
			if (order.Items.Any((IRootOrderItem i) => i.PrintTime == null))
				IxteMex.Api.V8.Editors.EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);

			// A positive prepay sum always blocks deletion, even after every other check has
			// passed.
			if (order.GetPrepaySum() > 0)
				throw new IxteMexApiV8::IxteMex.Api.Exceptions.ConstraintViolationException("Cannot delete order with prepay.");
		}
#endif

#if REPEAT_OF_OperationServiceInternal_NeedToCheckSession // a repeat: OperationServiceInternal.NeedToCheckSession is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		/// <summary>
		/// Session checks apply only when asked for, and then always for a prepaid order; otherwise
		/// an order with current or removed items needs them unless the order service allows
		/// deletion out of session.
		/// </summary>
		private static bool NeedToCheckSession(IBaseOrder order, bool checkSession)
		{
			if (!checkSession)
				return false;
			if (order.WasPrepaid)
				return true;

			return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPaymentTypesToPayOutOnUser // a repeat: OperationServiceInternal.GetPaymentTypesToPayOutOnUser is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		private static IEnumerable<Brarovo.CashServer.Services.Data.IPaymentType> GetPaymentTypesToPayOutOnUser()
		{
			return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>().Where(p => p.IsPayOnWaiterAllowed(false));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPrice // a repeat: OperationServiceInternal.GetPrice is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
		{
			return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductScaleSizes // a repeat: OperationServiceInternal.GetProductScaleSizes is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
		{
			return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => ReferenceEquals(size.Scale, scale));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetOrderItemProductGroups // a repeat: OperationServiceInternal.GetOrderItemProductGroups is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
		{
			var projector = new Projector();
			return order.Items.GroupBy(orderItem => orderItem.GuestId)
			                  .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>())
			                  .Select(mixGroup =>
			                          mixGroup.Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order],
			                                                                            projector.OrdersDiscounts[order],
			                                                                            projector.OrdersTaxes[order])).ToList())
			                  .ToList();
		}
#endif

#if REPEAT_OF_OperationServiceInternal_SplitOrderBetweenCashRegisters // a repeat: OperationServiceInternal.SplitOrderBetweenCashRegisters is built in OperationServiceInternal.RegistrationAndOrderHelpers.cs
		/// <summary>
		/// Returns the order itself as a single-element sequence when no split applies; otherwise
		/// one order per cash register. All work happens while the order lock is held.
		/// </summary>
		private IEnumerable<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
		{
			using (var locker = GetLockSilent(order))
			{
				CheckLock(locker);

				IxteMex.Api.V8.Editors.EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				IxteMex.Api.V8.Editors.EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
				if (order is IDeliveryOrder)
					throw new IxteMexApiV8::IxteMex.Api.Exceptions.ConstraintViolationException("Cannot split delivery order.");

				var orderBuilder = order.CreateBuilder();
				IxteMex.Api.V8.Editors.EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

				// Waiter stations, a disabled split setting and an order with no included items
				// all leave the order whole.
				if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters || Services.Orders.GetIncludedItems(order).IsEmpty())
					return order.AsSequence();

				ICashRegister fiscalCashRegister = null;
				// A fiscalized order that must be split needs a register to return its fiscal
				// cheque; without one the split is refused before any orders are built.
				if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id))
				{
					fiscalCashRegister = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
					if (fiscalCashRegister == null)
						throw new IxteMexApiV8::IxteMex.Api.Exceptions.ConstraintViolationException(string.Format("Fiscalized order {0} cannot be splited. Cash register for return fiscal cheque is not found.", order.Id));
				}
				IReadOnlyCollection<OrderPaymentInfo> paymentInfos;
				try
				{
					paymentInfos = Services.Orders.GetOrdersList(orderBuilder, user, null, true,
					                                         locker.LockedObjects,
					                                         PluginCallerDeterminator.Instance,
					                                         fiscalCashRegister);
				}
				catch (CashRegisterOperationException e)
				{
					throw new IxteMexApiV8::IxteMex.Api.Exceptions.DeviceException(string.Format("Fiscalized order {0} cannot be splited. {1}", order.Id, e.Message));
				}

				// The order builders are read into orders while the lock is held, and the
				// per-register payment infos are disposed only after that.
				var splitOrders = paymentInfos.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
				paymentInfos.ForEach(o => o.Dispose());

				return splitOrders;
			}
		}
#endif

		/// <summary>
		/// Mirrors the early exits of SplitOrderBetweenCashRegisters so the answer matches what a
		/// split would do. With no split, the point of sale is the local default.
		/// </summary>
		private IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order)
		{
			IxteMex.Api.V8.Editors.EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			IxteMex.Api.V8.Editors.EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

			var projector = new Projector();
			if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters || Services.Orders.GetIncludedItems(order).IsEmpty())
				return new IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto()
						   {
							   CheckSplitRequiredResult = IxteMexApiV8::IxteMex.Api.Data.Orders.CheckSplitRequiredResult.Unsplit,
							   PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale)
						   };

			var group = Services.Config.Group.Current;
			var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();

			var dishEntries = Services.Orders.GetIncludedItems(order).SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));

			var model = ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(group, dishEntries, order);
			// Two or more payment infos mean the order spans registers; whether the cashier is
			// asked first depends on the group setting, and no point of sale is returned.
			if (model.PaymentInfos.Count >= 2)
				return new IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto()
						   {
							   CheckSplitRequiredResult = group.AskCashierForMultiCashRegisterPayment
								   ? IxteMexApiV8::IxteMex.Api.Data.Orders.CheckSplitRequiredResult.ChooseDefaultPaymentType
								   : IxteMexApiV8::IxteMex.Api.Data.Orders.CheckSplitRequiredResult.Split,
							   PointOfSale = null
						   };

			// Exactly one payment info is expected here; Single throws if the model returns none.
			var cashRegister = model.PaymentInfos.Single().CashRegister;
			// The point of sale may be absent for this register, and the result then carries
			// whatever the projector makes of that.
			var pointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister);

			return new IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto()
					   {
						   CheckSplitRequiredResult = IxteMexApiV8::IxteMex.Api.Data.Orders.CheckSplitRequiredResult.Unsplit,
						   PointOfSale = projector.CreateFrom(pointOfSale)
					   };
		}

		/// <summary>
		/// Every mark must lie in 0 to 100 inclusive, and every key must name a survey item that is
		/// not deleted. All bad entries are listed in one exception before anything is queued.
		/// </summary>
		private static void ChangeDeliveryOpinion(System.Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks)
		{
			var incorrectMarks = marks.Where(mark => (mark.Value < 0) || (mark.Value > 100)).ToArray();
			if (incorrectMarks.Any())
				throw new ArgumentOutOfRangeException("marks",
													  incorrectMarks.Select(mark => string.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value)).Join("; "),
													  "There are marks with incorrect values.");

			// Survey item ids are compared by Except, so duplicate keys are irrelevant and each
			// missing id is reported once.
			var allSurveyItems = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
			var missingSurveyItems = marks.Select(mark => mark.Key).Except(allSurveyItems).ToArray();
			if (missingSurveyItems.Any())
				throw new ArgumentException("Missing survey items: " +
											missingSurveyItems.Select(i => i.ToString()).Join("; ") + ".");

			var customerOpinion = new CustomerOpinion(deliveryId, opinionComment, marks);

			// The opinion is queued for the update task manager rather than saved here.
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(customerOpinion);
		}

		private static IEnumerable<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder> GetPreliminaryOrders()
		{
			return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(o => !o.Deleted);
		}

		private static Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder GetPreliminaryOrderById(Guid id)
		{
			var order = TryGetPreliminaryOrderById(id);
			if (order == null)
				throw new EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));

			return order;
		}

		/// <summary>
		/// A deleted order is treated the same as one that does not exist.
		/// </summary>
		private static Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder TryGetPreliminaryOrderById(Guid id)
		{
			var order = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(id);
			if (order == null || order.Deleted)
				return null;

			return order;
		}

		private Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
		{
			CheckPreliminaryOrderNumber(number);
			CheckPreliminaryOrderOriginName(originName);
			var serviceItems = ConvertPreliminaryOrderItems(products);
			var orderService = Services.PreliminaryOrders.CreateOrder(number, originName, serviceItems);

			return orderService;
		}

		/// <summary>
		/// Deleting an order that is missing or already deleted does nothing, so repeated calls are
		/// harmless.
		/// </summary>
		private static void DeletePreliminaryOrder(Guid orderId)
		{
			var orderService = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(orderId);
			if (orderService == null || orderService.Deleted)
				return;

			Services.PreliminaryOrders.DeleteOrder(orderService);
		}

		private void ChangePreliminaryOrder(Guid orderId, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
			var orderService = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(orderId);
			if (orderService == null || orderService.Deleted)
				throw new EntityNotFoundException(orderId, typeof(IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));

			CheckPreliminaryOrderNumber(newNumber);
			CheckPreliminaryOrderOriginName(newOriginName);
			var serviceItems = ConvertPreliminaryOrderItems(newProducts);

			// Service exceptions are mapped to API exceptions. An order deleted concurrently reads
			// as not found, and a missing product or remote failure reads as a temporary condition
			// the caller may retry.
			try
			{
				Services.PreliminaryOrders.ChangeOrder(orderService, newNumber, newOriginName, serviceItems);
			}
			catch (OrderWasDeletedException)
			{
				throw new EntityNotFoundException(orderService.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
			}
			catch (ProductNotFoundException e)
			{
				throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
			}
			catch (RemoteCallException e)
			{
				throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
			}
		}

		private static Guid GetPreliminaryOrderSource(IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order)
		{
			return order.Id;
		}

		/// <summary>
		/// A null number passes; at 51 characters or more it throws.
		/// </summary>
		private static void CheckPreliminaryOrderNumber(string number)
		{
			if (number?.Length > 50)
				throw new ConstraintViolationException(
					"Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
					50, number, number.Length);
		}

		/// <summary>
		/// A null origin name is allowed, but a blank one is rejected; the maximum length is 20
		/// characters.
		/// </summary>
		private static void CheckPreliminaryOrderOriginName(string originName)
		{
			if (originName == null)
				return;

			if (string.IsNullOrWhiteSpace(originName))
				throw new ConstraintViolationException("Origin name must be non-empty string.");

			if (originName.Length > 20)
				throw new ConstraintViolationException(
					"Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
					20, originName, originName.Length);
		}

		/// <summary>
		/// The output keeps the input order, one converted item per product; an empty list yields
		/// an empty array.
		/// </summary>
		private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(
			IReadOnlyList<PreliminaryOrderItemProduct> productsItems)
		{
			if (productsItems == null)
				throw new ArgumentNullException(nameof(productsItems));

			var serviceItems = new PreliminaryOrderProductItem[productsItems.Count];
			for (var i = 0; i < productsItems.Count; i++)
				serviceItems[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
			return serviceItems;
		}
	}
}
