/*
 * Private helpers of the V6 operation service build quick-menu pages, read the stop list, check
 * delivery and session settings, forward messages to Services.Messages, and bill, print, cancel or
 * start cooking orders. Most helpers forward directly to the shared Services facade. The
 * order-changing methods share one sequence. Each takes a silent lock on the order inside a using
 * block so the lock is released on return or exception, and fails through CheckLock if the lock
 * was not obtained. It then creates a builder, runs its prechecks and calls the service, passing
 * lockHolder.LockedObjects. The bill operations share PrecheckBillOperation, and CancelBill uses
 * PrecheckCancelBillOperation.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Projections;
using Brarovo.CashServer.Services.EntityBuilders.Authorization.DeliveryBuildArg;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Extensions;
using Brarovo.Framework.Common;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using Brarovo.CashServer.Services.Data.Crm;
using Brarovo.CashServer.Services.Data.Deliveries.Projections;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Authorization;
using Brarovo.CashServer.Services.EntityBuilders.Authorization.OrderBuildArg;
using Brarovo.CashServer.Services.EntityBuilders.Authorization.OrderItemBuildArg;
using Brarovo.CashServer.Services.EntityBuilders.Authorization.PaymentBuildArg;
using Brarovo.CashServer.Services.EntityBuilders.Authorization.ServicePrintArg;
using Brarovo.CashServer.Services.EntityBuilders.Authorization.TableBooking;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Hierarchies;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Interfaces.StaticControllers;
using BaseOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.BaseOrderBuilder;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IRootOrderItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IRootOrderItemBuilder;
using IServiceFactory = Brarovo.CashServer.Services.IServiceFactory;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using RootOrderItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.RootOrderItemBuilder;
using Table = Brarovo.CashServer.Services.Data.Table;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
	/// <summary>
	/// Поставщик методов для работы с операциями.
	/// </summary>
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
	{
		/// <summary>
		/// Builds one page per page name for the given weekday. Pages and label collections are
		/// paired by position: with page names A, B and C, page A gets dayLabels[0] and page C gets
		/// dayLabels[2]. When the section has no quick labels, an empty list is returned instead of
		/// null.
		/// </summary>
		private List<IQuickMenuPage> GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			if (restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}

			var quickLabels = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
			if (quickLabels == null)
			{
				return new List<IQuickMenuPage>();
			}

			// A single projector is shared by every page built below.
			var projector = new Projector();

			var dayLabels = quickLabels.Labels[dayOfWeek];
			return quickLabels.PageNames.Select((pageName, index) => CreateQuickMenuPage(pageName, dayLabels[index], projector)).ToList();
		}

		/// <summary>
		/// Lays the labels out on a fixed grid of 8 rows by 3 columns. Each label fills the cell at
		/// its RowIndex and ColumnIndex. Cells with no label, or whose entity is missing or
		/// deleted, stay null. If two labels name the same cell, the later one wins. A RowIndex of
		/// 8 or a ColumnIndex of 3 throws IndexOutOfRangeException.
		/// </summary>
		private static IQuickMenuPage CreateQuickMenuPage(string pageName, IReadOnlyCollection<ILabel> labels, Projector projector)
		{
			if (pageName == null)
			{
				throw new ArgumentNullException("pageName");
			}
			if (labels == null)
			{
				throw new ArgumentNullException("labels");
			}
			if (projector == null)
			{
				throw new ArgumentNullException("projector");
			}

			var items = new IQuickMenuItem[8, 3];

			foreach (var label in labels)
			{
				var productTreeEntity = Services.ServerEntities.TryGet<IProductTreeEntity>(label.ProductId);
				if (productTreeEntity != null && !productTreeEntity.Deleted)
				{
					// Any entity that is not an IProduct is cast to IProductGroup. That cast
					// throws InvalidCastException if the entity is neither type.
					items[label.RowIndex, label.ColumnIndex] = productTreeEntity is IProduct
						? new QuickMenuProductItem { Product = projector.CreateFrom((IProduct)productTreeEntity) }
						: (IQuickMenuItem) new QuickMenuProductGroupItem { ProductGroup = projector.CreateFrom((IProductGroup)productTreeEntity) };
				}
			}
			return new QuickMenuPage
			{
				Name = pageName,
				Items = items
			};
		}

		/// <summary>
		/// Maps each stop-list entry to its API product, with the remaining amount as the value.
		/// </summary>
		private static Dictionary<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct, decimal> GetProductsRemainingAmounts()
		{
			var projector = new Projector();
			return Services.StopList.GetStopList().ToDictionary(x => projector.CreateFrom(x.Key), x => x.Value.Amount);
		}

		private static bool IsProductSellingRestricted(IProduct product)
		{
			return Services.StopList.IsInStopList(product);
		}

		/// <summary>
		/// An active discount type qualifies only if it applies to the delivery section and to at
		/// least one of the two delivery service types, new or cooked.
		/// </summary>
		private static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType)
		{
			if (discountType == null)
			{
				throw new ArgumentNullException("discountType");
			}

			var restaurantSection = GetDeliverySectionImpl();

			return discountType.IsActive() && discountType.CanApplyFor(restaurantSection) &&
				(discountType.CanApplyFor(OrderServiceTypes.US_DELIVERY_NEW) || discountType.CanApplyFor(OrderServiceTypes.US_DELIVERY_COOKED));
		}

		private static IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload()
		{
			return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload();
		}

		/// <summary>
		/// The delivery section is taken to be the section of the default table.
		/// </summary>
		private static IRestaurantSection GetDeliverySectionImpl()
		{
			return Services.Orders.GetDefaultTable().GetSection();
		}

		private static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders(IDeliveryOrderEntity delivery)
		{
			return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
		}

		private static bool IsDeliveryActive()
		{
			return Services.Config.IsDeliveryEnabled;
		}

		/// <summary>
		/// A missing confirmation settings singleton is treated the same as confirmation being
		/// disabled.
		/// </summary>
		private static bool IsDeliveryConfirmationActive()
		{
			var confirmationSettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
			return (confirmationSettings != null) && confirmationSettings.IsConfirmationEnabled;
		}

		/// <summary>
		/// Called first inside every lock block below, so no check or change runs on an order that
		/// another session holds.
		/// </summary>
		private static void CheckLock(ILockHolder lockHolder)
		{
			if (!lockHolder.IsSuccessLock)
			{
				throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
			}
		}

		/// <summary>
		/// The status check runs before the permission check. A delivery in any status other than
		/// NEW or WAITING is rejected whatever the user's rights.
		/// </summary>
		private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user)
		{
			if (order.Delivery.Status.NotIn(DeliveryStatus.NEW, DeliveryStatus.WAITING))
			{
				throw new CannotCancelNotNewDeliveryException(order.Id);
			}

			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to cancel delivery.", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
		}

		/// <summary>
		/// A deleted cancel cause is rejected before any lock is taken. CheckOrderCanBeDeleted gets
		/// skipAuthorization: true, after CheckDeliveryCanBeCanceled has already checked the
		/// delivery cancel permission.
		/// </summary>
		private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
		{
			if (cancelCause.Deleted)
			{
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
			}

			using (var lockHolder = Services.Locks.GetNewLockSilent(order))
			{
				CheckLock(lockHolder);
				CheckDeliveryCanBeCanceled(order, user);
				CheckOrderCanBeDeleted(order, user, skipAuthorization: true);

				// The cancellation is stamped with local time from DateTime.Now and carries null
				// as its second argument.
				var commonParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);

				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, commonParams, doPrintSystemCancelMessages: false);
			}
		}

		private static bool IsAllCafeSessionsOpen()
		{
			return Services.CafeSessions.IsAllCafeSessionsOpen;
		}

		private static bool IsMultiCashRegisterConfiguration()
		{
			return Services.LocalDevices.IsMultiCashRegisterConfiguration;
		}

		/// <summary>
		/// These six wrappers forward to Services.Messages. The overloads that take expireTime pass
		/// the nullable TimeSpan through unchanged.
		/// </summary>
		private static void AddErrorMessageImpl(string message, string sender)
		{
			Services.Messages.AddErrorMessage(message, sender);
		}

		private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime)
		{
			Services.Messages.AddErrorMessage(message, sender, expireTime);
		}

		private static void AddWarningMessageImpl(string message, string sender)
		{
			Services.Messages.AddWarningMessage(message, sender);
		}

		private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime)
		{
			Services.Messages.AddWarningMessage(message, sender, expireTime);
		}

		private static void AddNotificationMessageImpl(string message, string sender)
		{
			Services.Messages.AddNotificationMessage(message, sender);
		}

		private static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime)
		{
			Services.Messages.AddNotificationMessage(message, sender, expireTime);
		}

		/// <summary>
		/// Returns the culture currently set on the localizer, not a culture stored per terminal.
		/// </summary>
		private static System.Globalization.CultureInfo GetHostTerminalCultureInfoImpl()
		{
			return Brarovo.Framework.Localization.Localizer.Culture;
		}

		/// <summary>
		/// Validates the items, then runs the print on UiDispatcher.TaskScheduler and blocks on
		/// Result while still holding the order lock. An exception thrown inside the task reaches
		/// the caller wrapped in an AggregateException. A false result becomes an
		/// EntityUsingException.
		/// </summary>
		private void PrintOrderItems(IUser user, IBaseOrderEntity order, IEnumerable<IOrderRootItem> orderItems)
		{
			using (var lockHolder = order.GetNewLockSilent())
			{
				CheckLock(lockHolder);

				var orderBuilder = order.CreateBuilder();
				// ToArray materialises the converted builders once, so the checks below and the
				// print task see the same instances.
				var productsToPrint = EditSessionWriter.ConvertOrderRootItems(orderItems, orderBuilder).ToArray();

				if (productsToPrint.IsEmpty())
				{
					throw new ArgumentException("Products list is empty.", "orderItems");
				}

				if (productsToPrint.Any(product => product.IsDeleted()))
				{
					throw new ConstraintViolationException("Cannot print deleted items.");
				}

				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.PrintOrderItemProducts);

				// CancellationToken.None means the print task cannot be cancelled once it is
				// queued.
				var requestResult = Task.Factory.StartNew(
					() => PrintOrderItems(orderBuilder, productsToPrint, new PluginPermissionChecker(user, s => new PermissionDeniedException(s)), lockHolder.LockedObjects),
					System.Threading.CancellationToken.None, TaskCreationOptions.None, UiDispatcher.TaskScheduler).Result;
				if (!requestResult)
				{
					throw new EntityUsingException(order.Id, "Order item products print operation failed.");
				}
			}
		}

		/// <summary>
		/// Returns true only for a Success result type. Any other result type counts as a failed
		/// print.
		/// </summary>
		private static bool PrintOrderItems(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<IRootOrderItemBuilder> productsToPrint, IPermissionChecker permissionChecker, ILockedObjectsToken token)
		{
			return Controllers.GetOrderOperations().Print(orderBuilder, productsToPrint, permissionChecker, token).ResultType == ServicePrintResultType.Success;
		}

		/// <summary>
		/// The billed state is read from the entity before any billing. An order already in
		/// BILL_PRINTED is printed again without being billed a second time. Otherwise it is billed
		/// first, and a billing failure is rethrown as EntityUsingException with the original
		/// message attached.
		/// </summary>
		private void PrintBillCheque(IUser user, IBaseOrderEntity order)
		{
			using (var lockHolder = order.GetNewLockSilent())
			{
				CheckLock(lockHolder);

				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);

				bool isOrderBilled = order.Status == OrderStatus.BILL_PRINTED;

				if (!isOrderBilled)
				{
					try
					{
						Services.Orders.Bill(orderBuilder, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
					}
					catch (BillOperationException e)
					{
						throw new EntityUsingException(order.Id, string.Format("Can't bill order. {0}", e.Message));
					}
				}

				PrintManager.PrintBill(orderBuilder, user, isOrderBilled);
			}
		}

		/// <summary>
		/// Unlike PrintBillCheque, this bills the order unconditionally and returns the cheque text
		/// for the given tape width. An order already in BILL_PRINTED may be billed again only by a
		/// user with CAN_PRINT_BILL_AGAIN.
		/// </summary>
		private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth)
		{
			using (var lockHolder = order.GetNewLockSilent())
			{
				CheckLock(lockHolder);

				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);

				if (orderBuilder.Status == OrderStatus.BILL_PRINTED && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
				{
					throw new PermissionDeniedException(string.Format("Printing bill cheque for order in status {0} requires permission {1}", V6.Data.Orders.OrderStatus.BillPrinted, Permission.CAN_PRINT_BILL_AGAIN));
				}

				try
				{
					Services.Orders.Bill(orderBuilder, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
				}
				catch (BillOperationException e)
				{
					throw new EntityUsingException(order.Id, string.Format("Can't bill order. {0}", e.Message));
				}

				return PrintManager.GetBillChequeText(orderBuilder, user, tapeWidth);
			}
		}

		/// <summary>
		/// The cash register call comes before Services.Orders.CancelBill, while the builder still
		/// has BILL_PRINTED status. Its return value is discarded.
		/// </summary>
		private void CancelBill(IUser user, IBaseOrderEntity order)
		{
			using (var lockHolder = order.GetNewLockSilent())
			{
				CheckLock(lockHolder);

				var orderBuilder = order.CreateBuilder();

				PrecheckCancelBillOperation(user, orderBuilder);

				// Печать операции на фискальном регистраторе
				Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);

				Services.Orders.CancelBill(orderBuilder, user, lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// Checks run in this order: the order is open, it is not a delivery, and billing someone
		/// else's order requires CAN_PRINT_OTHERS_TABLES_BILL. The user's own order gets the access
		/// check instead. Then the order must have at least one included item and no unprinted
		/// items, a linked banquet must be STARTED, a waiter must be set, and the order type must
		/// be filled. With a null waiter, a user lacking the permission gets
		/// PermissionDeniedException before the waiter check is reached.
		/// </summary>
		private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder)
		{
			EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

			if (orderBuilder is IDeliveryOrderBuilder)
			{
				throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
			}

			// ReferenceEquals compares object identity, so an equal but distinct user instance
			// counts as another user.
			if (!ReferenceEquals(user, orderBuilder.Waiter) && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL))
			{
				throw new PermissionDeniedException(string.Format("Access denied. User must have {0} permission to bill others orders.", Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName));
			}

			if (ReferenceEquals(user, orderBuilder.Waiter))
			{
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			}

			if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty())
			{
				throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
			}

			if (Services.Orders.GetNotPrintedItems(orderBuilder).Any())
			{
				throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");
			}

			// Guid.Empty marks an order with no banquet reserve, so the reserve lookup is skipped.
			if (orderBuilder.ReserveId != Guid.Empty)
			{
				IReserveEntity reserveEntity = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserveEntity.Status != ReserveStatus.STARTED)
				{
					throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", reserveEntity.Status.ToApiReserveStatus());
				}
			}

			if (orderBuilder.Waiter == null)
			{
				throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
			}

			EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.BillPrint);
		}

		/// <summary>
		/// The order must already be in BILL_PRINTED and the user must hold CAN_CANCEL_BILL. Unlike
		/// the bill precheck, the access check always runs here, whoever the waiter is. The banquet
		/// and waiter rules are the same as for billing.
		/// </summary>
		private void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder)
		{
			if (orderBuilder is IDeliveryOrderBuilder)
			{
				throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
			}

			if (orderBuilder.Status != OrderStatus.BILL_PRINTED)
			{
				throw new ConstraintViolationException(string.Format("Cannot cancel bill for order in status {0}", orderBuilder.Status));
			}

			if (!user.Allowed(Permission.CAN_CANCEL_BILL))
			{
				throw new PermissionDeniedException(string.Format("Access denied. User must have {0} permission to cancel bill.", Permission.CAN_CANCEL_BILL.LocalName));
			}

			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

			if (orderBuilder.ReserveId != Guid.Empty)
			{
				var reserveEntity = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserveEntity.Status != ReserveStatus.STARTED)
				{
					throw new ConstraintViolationException("Cannot cancel bill cheque for banquet in status {0}.", reserveEntity.Status.ToApiReserveStatus());
				}
			}

			if (orderBuilder.Waiter == null)
			{
				throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
			}
		}

		/// <summary>
		/// Starts delayed cooking for items that were printed earlier. The open-status check runs
		/// on the entity before the builder is created.
		/// </summary>
		private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> products)
		{
			using (var lockHolder = order.GetNewLockSilent())
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

				var orderBuilder = order.CreateBuilder();
				var productsToPrint = EditSessionWriter.ConvertOrderRootItems(products, orderBuilder).ToList();

				// Time-pay items are rejected before the Cast call. Any other item that is not an
				// ICookingOrderItemBuilder would make Cast throw InvalidCastException.
				if (productsToPrint.OfType<ITimePayServiceOrderItem>().Any())
				{
					throw new ConstraintViolationException("One ore more products are time pay service items. Time pay service items cannot be cooked.");
				}

				var productsToCook = productsToPrint.Cast<ICookingOrderItemBuilder>().ToList();

				// The empty check comes after conversion, so an empty input fails here with an
				// ArgumentException.
				if (productsToCook.Count == 0)
				{
					throw new ArgumentException("Products list is empty", "products");
				}

				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

				if (productsToCook.Any(x => x.IsDeleted()))
				{
					throw new ConstraintViolationException("One or more products are deleted.");
				}

				if (productsToCook.Any(x => !x.PrintTime.HasValue))
				{
					throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
				}

				if (productsToCook.Any(x => x.CookingStartTime.HasValue))
				{
					throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");
				}

				// Only courses 2 to 10 inclusive are accepted. Course 1 fails here, while courses
				// 2 and 10 pass.
				if (productsToCook.Any(x => x.Course < 2 || x.Course > 10))
				{
					throw new ConstraintViolationException(string.Format("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.", 10));
				}

				// The counter is created from the builder and passed to the serve cheque print.
				// That print happens before cooking is started in the order service.
				var printCounter = Services.Orders.CreatePrinterCounter(orderBuilder);

				PrintManager.PrintProductsServeCheque(order, productsToCook, printCounter);
				Services.Orders.StartProductsCooking(orderBuilder, productsToCook, true, lockHolder.LockedObjects);
			}
		}
	}
}
