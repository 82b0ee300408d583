/*
 * Adapts the cash server's services to the V5 plugin API. It checks arguments, reads orders,
 * menus, stop lists, delivery settings and messages through the shared static service factory, and
 * turns server entities into API objects with a Projector. The constructor keeps the plugin name,
 * licensed operations, extension point and locked-objects token. Dispose sets the disposed flag
 * under the write side of disposingLock, and public entry points run their projection inside a
 * PreventDisposing scope. Cancelling a delivery and printing order items first take a silent lock
 * on the order, then check status and permissions, then call the order service with the locked
 * objects.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using log4net;

using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Tables;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V5.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;
using IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Payments;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Controllers.Interfaces;

using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using IGroup = Brarovo.CashServer.Services.Data.IGroup;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using IDeliveryCancelCause = Brarovo.CashServer.Services.Data.IDeliveryCancelCause;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IDeliverySettings = Brarovo.CashServer.Services.Data.IDeliverySettings;
using IDeliveryTerminalWorkload = Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload;

namespace IxteMex.Api.V5
{
	using ServicePrintResultType = Brarovo.CashServer.Services.Data.ServicePrintResultType;
	using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
	using ConstraintViolationException = IxteMexApiV5::IxteMex.Api.V5.Exceptions.ConstraintViolationException;
	using EntityUsingException = IxteMexApiV5::IxteMex.Api.V5.Exceptions.EntityUsingException;
	using PermissionDeniedException = IxteMexApiV5::IxteMex.Api.V5.Exceptions.PermissionDeniedException;
	using EntityAlreadyInUseException = IxteMexApiV5::IxteMex.Api.V5.Exceptions.EntityAlreadyInUseException;
	using CannotUseInactiveEntityException = IxteMexApiV5::IxteMex.Api.V5.Exceptions.CannotUseInactiveEntityException;
	using CannotCancelNotNewDeliveryException = IxteMexApiV5::IxteMex.Api.V5.Exceptions.CannotCancelNotNewDeliveryException;
	using ExternalDataItem = Brarovo.CashServer.Services.Data.ExternalDataItem;
	using EntityNotFoundException = IxteMexApiV5::IxteMex.Api.V5.Exceptions.EntityNotFoundException;
	using IOperationService = IxteMexApiV5::IxteMex.Api.V5.IOperationService;
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
	{
		/// <summary>
		/// The null check runs before GetOrderSource resolves the API order to its server entity.
		/// ToList builds every projected discount while the PreventDisposing scope is still open,
		/// so no projection runs lazily after that scope ends.
		/// </summary>
		IReadOnlyList<IAppliedDiscountItem> IOperationService.GetOrderAppliedDiscounts(IOrder Order)
		{
			if (Order == null)
				throw new ArgumentNullException(nameof(Order));

			IBaseOrderEntity orderSource = GetOrderSource(Order);

			using (PreventDisposing())
			{
				Projector projector = new Projector();
				return GetOrderAppliedDiscounts(orderSource).Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// A null phone throws at once. Whatever TryGetClientByPhone returns is passed to the
		/// Projector inside the PreventDisposing scope.
		/// </summary>
		IClient IOperationService.TryGetClientByPhone(string phone)
		{
			if (phone == null)
				throw new ArgumentNullException(nameof(phone));

			using (PreventDisposing())
				return new Projector().CreateFrom(TryGetClientByPhone(phone));
		}

		/// <summary>
		/// The field is readonly, so this holder and its factory delegate for AuthenticationService
		/// are never replaced after construction.
		/// </summary>
		private readonly LazyObject<AuthenticationService> authentication = new LazyObject<AuthenticationService>(() => new AuthenticationService());

		private int editSessionCounter = int.MinValue;

		/// <summary>
		/// Recursion is allowed, so a thread that already holds this lock can take it again.
		/// Dispose takes the write side, which is exclusive against every other holder.
		/// </summary>
		private readonly ReaderWriterLockSlim disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		/// <summary>
		/// Only pluginName and lockedObjectsToken are null-checked. The licensed operations and the
		/// extension point are stored as given.
		/// </summary>
		public OperationService(
			string pluginName,
			LicensableOperations allowedOperations,
			ExtensionPoints extensionPoint,
			ILockedObjectsToken lockedObjectsToken)
		{
			if (pluginName == null)
				throw new ArgumentNullException(nameof(pluginName));
			if (lockedObjectsToken == null)
				throw new ArgumentNullException(nameof(lockedObjectsToken));

			this.pluginName = pluginName;
			this.allowedOperations = allowedOperations;
			this.extensionPoint = extensionPoint;
			this.lockedObjectsToken = lockedObjectsToken;
		}

		/// <summary>
		/// Setting the flag under the write lock makes Dispose wait until no other holder has the
		/// lock. Calling it again only sets the flag again.
		/// </summary>
		public void Dispose()
		{
			using (disposingLock.GetWriteLock())
				disposed = true;
		}

		/// <summary>
		/// Every static helper below reads through this one factory instance, so they all see the
		/// same configuration, entity stores and service state.
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;

		private static IEnumerable<IPointOfSale> GetCurrentTerminalPointsOfSale() =>
			Services.LocalDevices.PointsOfSale;

		private static IGroup GetCurrentGroup() => Services.Config.Group.Current;

		/// <summary>
		/// SingleInstancePluginsCompatible is true only when this terminal is the main cash
		/// register.
		/// </summary>
		private static IHostTerminal GetHostTerminal()
		{
			return new HostTerminal
			{
				SingleInstancePluginsCompatible = Services.MainCash.IsMainCash
			};
		}

		private static IFrontCorporatedProperties GetCurrentRestaurant() => Services.Config.CorporatedProps;

		private static IDeliverySettings GetDeliverySettings() => Services.Config.DeliverySettings;

		/// <summary>
		/// Sections marked Deleted are left out, so callers only get live sections of the current
		/// group.
		/// </summary>
		private static IEnumerable<IRestaurantSection> GetCurrentGroupSections() =>
			Services.Config.Group.Current.RestaurantSections.Where(rs => !rs.Deleted);

		/// <summary>
		/// The revision bound is exclusive. With revisionFrom 10, orders at revision 11 and above
		/// are returned, and only those whose status passes IsOrderStatusValid.
		/// </summary>
		private static IEnumerable<IDeliveryOrderEntity> GetUpdatedDeliveryOrders(int revisionFrom) =>
			Services.FrontEntities.GetAll<IDeliveryOrderEntity>(
				order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid());

		private static IEnumerable<IBaseOrderEntity> GetOrders() =>
			Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.Status != OrderStatus.DELETED);

		/// <summary>
		/// An order with status DELETED is treated like a missing one and yields null. GetOrderById
		/// relies on this to turn both cases into EntityNotFoundException.
		/// </summary>
		private static IBaseOrderEntity TryGetOrderById(Guid id)
		{
			IBaseOrderEntity order = Services.FrontEntities.TryGet<IBaseOrderEntity>(id);
			return order == null || order.Status == OrderStatus.DELETED ? null : order;
		}

		private IBaseOrderEntity GetOrderById(Guid id)
		{
			IBaseOrderEntity order = TryGetOrderById(id);
			if (order == null)
				throw new EntityNotFoundException(id, typeof(IBaseOrderEntity));
			return order;
		}

		/// <summary>
		/// The key is checked before the order is looked up, so a null key throws even when the
		/// order does not exist. A missing order or a missing key both return null. Unlike
		/// TryGetOrderById, this lookup does not filter out orders with status DELETED.
		/// </summary>
		private static string TryGetOrderExternalDataByKey(Guid orderId, string key)
		{
			if (key == null)
				throw new ArgumentNullException(nameof(key));

			IBaseOrderEntity order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
			if (order == null)
				return null;
			ExternalDataItem externalDataItem;
			order.ExternalData.TryGetValue(key, out externalDataItem);
			return externalDataItem?.Data;
		}

		/// <summary>
		/// The two predefined rounding products are excluded, so they never appear in the menu or
		/// the active product list.
		/// </summary>
		private static IEnumerable<IProduct> GetActiveProducts() =>
			Services.ServerEntities.GetAllNotDeleted<IProduct>(
				product => product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id &&
					product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id);

		/// <summary>
		/// This draws from GetAllProducts, not GetActiveProducts, so the rounding-product exclusion
		/// does not apply to the inactive list.
		/// </summary>
		private static IEnumerable<IProduct> GetInactiveProducts() => GetAllProducts().Where(product => product.Deleted);

		private static IEnumerable<IProduct> GetAllProducts() => Services.ServerEntities.GetAll<IProduct>();

		/// <summary>
		/// Only top-level entries with a null Parent are included, sorted by Position and then by
		/// Name when positions tie. Products come from GetActiveProducts, so the rounding products
		/// never show up here.
		/// </summary>
		private static HierarchicalMenu GetHierarchicalMenu()
		{
			Projector projector = new Projector();

			return new HierarchicalMenu
			{
				ProductGroups = Services.ServerEntities.GetAllNotDeleted<IProductGroup>().Where(
					productGroup => productGroup.Parent == null).OrderBy(
					productGroup => productGroup.Position).ThenBy(
					productGroup => productGroup.Name).Select(
					projector.CreateFrom).ToList(),
				Products = GetActiveProducts().Where(
					product => product.Parent == null).OrderBy(
					product => product.Position).ThenBy(
					product => product.Name).Select(
					projector.CreateFrom).ToList()
			};
		}

		/// <summary>
		/// With no quick labels configured, an empty list comes back instead of null. Each page
		/// name is paired by position with that day's labels: the third page name takes
		/// dayLabels[2].
		/// </summary>
		private List<IQuickMenuPage> GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));

			IQuickLabels quickLabels = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
			if (quickLabels == null)
				return new List<IQuickMenuPage>();

			Projector projector = new Projector();
			IDayLabelsInfo dayLabels = quickLabels.Labels[dayOfWeek];

			return quickLabels.PageNames.Select(
				(pageName, index) => CreateQuickMenuPage(pageName, dayLabels[index], projector)).ToList();
		}

		/// <summary>
		/// Each page is a fixed grid of 8 rows by 3 columns, filled from the labels' row and column
		/// indexes.
		/// </summary>
		private static IQuickMenuPage CreateQuickMenuPage(
			string pageName,
			IReadOnlyCollection<ILabel> labels,
			Projector projector)
		{
			if (pageName == null)
				throw new ArgumentNullException(nameof(pageName));
			if (labels == null)
				throw new ArgumentNullException(nameof(labels));
			if (projector == null)
				throw new ArgumentNullException(nameof(projector));

			// A label whose RowIndex is outside 0 to 7 or whose ColumnIndex is outside 0 to 2
			// makes the assignment below throw IndexOutOfRangeException. A cell with no label
			// stays null.
			IQuickMenuItem[,] items = new IQuickMenuItem[8, 3];

			foreach (ILabel label in labels)
			{
				// An entity that is missing or deleted leaves its cell empty. A later label at the
				// same position overwrites an earlier one.
				IProductTreeEntity item = Services.ServerEntities.TryGet<IProductTreeEntity>(label.ProductId);
				if (item != null && !item.Deleted)
				{
					// Any entity that is not an IProduct is cast to IProductGroup, so an entity of
					// some other type would throw InvalidCastException here.
					items[label.RowIndex, label.ColumnIndex] = item is IProduct ?
						new QuickMenuProductItem
						{
							Product = projector.CreateFrom((IProduct)item)
						} :
                        new QuickMenuProductGroupItem
                        {
                            ProductGroup = projector.CreateFrom((IProductGroup)item)
                        };
				}
			}

			return new QuickMenuPage
			{
				Name = pageName,
				Items = items
			};
		}

		private static Dictionary<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct, decimal> GetProductsRemainingAmounts()
		{
			Projector projector = new Projector();
			// Only products in the stop list appear (their entries without a size, as V6 reads them), each mapped to its remaining amount.
			return Services.StopList.GetStopList().Where(kvp => kvp.Key.ProductSize == null).ToDictionary(x => projector.CreateFrom(x.Key.Product), x => x.Value.Amount);
		}

		private static bool IsProductSellingRestricted(IProduct product)
		{
			return Services.StopList.IsInStopList(product);
		}

		/// <summary>
		/// A discount counts as active for deliveries only if it is active, allowed for the
		/// delivery section, and allowed for courier delivery, pickup, or both.
		/// </summary>
		private static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType)
		{
			if (discountType == null)
				throw new ArgumentNullException(nameof(discountType));

			IRestaurantSection deliverySection = GetDeliverySectionImpl();
			return discountType.IsActive() &&
				discountType.CanApplyFor(deliverySection) &&
				(discountType.CanApplyFor(OrderServiceTypes.DeliveryByCourier) ||
				discountType.CanApplyFor(OrderServiceTypes.DeliveryPickup));
		}

		private static IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload()
		{
			return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload();
		}

		/// <summary>
		/// The delivery section is the section of the default table that the order service returns.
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
			return Services.License.IsDeliveryEnabled;
		}

		/// <summary>
		/// Without a confirmation settings singleton, confirmation counts as off.
		/// </summary>
		private static bool IsDeliveryConfirmationActive()
		{
			IDeliveryConfirmationSettings confirmationSettings =
				Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
			return confirmationSettings != null && confirmationSettings.IsConfirmationEnabled;
		}

		/// <summary>
		/// Only New or Unconfirmed deliveries may be cancelled. Status is checked before
		/// permission, so a delivery in another state fails with
		/// CannotCancelNotNewDeliveryException even for a user without the cancel permission.
		/// </summary>
		private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user)
		{
			if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Unconfirmed))
				throw new CannotCancelNotNewDeliveryException(order.Id);
			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to cancel delivery.",
				Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
		}

		private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
		{
			// A deleted cancel cause is rejected before any lock is taken, so this case never
			// blocks the order.
			if (cancelCause.Deleted)
			{
				throw new CannotUseInactiveEntityException(
					cancelCause.Id,
					"DeliveryCancelCause");
			}

			// The silent lock reports failure through IsSuccessLock rather than throwing. The
			// using block disposes the holder on every exit, including the exceptions thrown
			// below.
			using (var lockHolder = Services.Locks.GetNewLockSilent(order))
			{
				if (!lockHolder.IsSuccessLock)
				{
					throw new EntityAlreadyInUseException("One or more objects used in edit session are " +
						"already in use.");
				}
				// The cancel and delete checks run while the lock is held, so the status they read
				// cannot change before the deletion.
				CheckDeliveryCanBeCanceled(order, user);
				IDeliveryOrderBuilder orderBuilder = order.CreateBuilder();
				CheckOrderCanBeDeleted(order, user);
				// Only prepayments stay on the builder; every other payment is removed before the
				// order is deleted (as V6-V10 do).
				orderBuilder.Payments.RemoveAll(p => !p.Prepay);
				// The cancellation is stamped with local time from DateTime.Now, and its second
				// argument is left null.
				var cancellationParams = new DeliveryCancellationParams(
					cancelCause,
					null,
					DateTime.Now);
				try
				{
					var permissionChecker = new PluginPermissionChecker(
						user,
						s => new PermissionDeniedException(s));
					// The deletion uses the objects locked by this holder, so it works under the
					// same lock taken above.
					Services.Orders.DeleteOrder(
						orderBuilder,
						cancellationParams,
						lockHolder.LockedObjects,
						user,
						permissionChecker,
						ServiceBackgroundRunner.Silent,
						null,
						IxteMex.Api.Common.PluginCallerDeterminator.Instance,
						false);
				}
				catch (DeleteOperationException ex)
				{
					throw new EntityUsingException(
						order.Id,
						"Can't delete order. " + ex.Message);
				}
			}
		}

		private static bool IsAllCafeSessionsOpen()
		{
			return Services.CafeSessions.IsAllCafeSessionsOpen;
		}

		private static bool IsMultiCashRegisterConfiguration()
		{
			return Services.Config.NeedSplitOrderBetweenCashRegisters;
		}

		private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime = null)
		{
			// The expiry is passed on as it is, together with the remember flag that
			// ShouldRemember derives from it. The warning and notification helpers below do the
			// same.
			Services.Messages.AddErrorMessage(message, sender, expireTime, expireTime.ShouldRemember());
		}

		private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime = null)
		{
			Services.Messages.AddWarningMessage(message, sender, expireTime, expireTime.ShouldRemember());
		}

		private static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime = null)
		{
			Services.Messages.AddNotificationMessage(message, sender, expireTime, expireTime.ShouldRemember());
		}

		private static CultureInfo GetHostTerminalCultureInfoImpl()
		{
			return Localizer.Culture.ToApi();
		}

		/// <summary>
		/// Order of checks: take the lock, convert the items, reject an empty or deleted selection,
		/// then check that the order is New, the user's access, and any order type required for
		/// service print. Only then does the print run.
		/// </summary>
		private void PrintOrderItems(
			IUser user,
			IBaseOrderEntity order,
			IEnumerable<IOrderRootItem> orderItems)
		{
			using (var lockHolder = order.GetNewLockSilent())
			{
				if (!lockHolder.IsSuccessLock)
				{
					throw new EntityAlreadyInUseException("One or more objects used in edit session are " +
						"already in use.");
				}
				IBaseOrderBuilder orderBuilder = order.CreateBuilder();
				// ToArray builds the converted items once, so the emptiness and deletion checks
				// and the print task all use the same builders.
				IRootOrderItemBuilder[] productsToPrint = EditSessionWriter.ConvertOrderRootItems(orderItems, orderBuilder).ToArray();
				if (productsToPrint.IsEmpty())
				{
					throw new ArgumentException("Products list is empty.", nameof(orderItems));
				}
				if (productsToPrint.Any(product => product.IsDeleted()))
				{
					throw new ConstraintViolationException("Cannot print deleted items.");
				}
				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnServicePrint);
				// The print runs on the UI dispatcher's scheduler, and this thread blocks on
				// Result until it finishes. An exception inside the task surfaces here wrapped in
				// AggregateException.
				var successfulPrint = Task.Factory.StartNew(
					() => PrintOrderItems(
						orderBuilder,
						productsToPrint,
						new PluginPermissionChecker(user, s => new PermissionDeniedException(s)),
						lockHolder.LockedObjects),
					CancellationToken.None,
					TaskCreationOptions.None,
					UiDispatcher.TaskScheduler).Result;
				// A false result means the server returned something other than Success. It is
				// reported as EntityUsingException for this order.
				if (!successfulPrint)
				{
					throw new EntityUsingException(order.Id, "Order item products print operation failed.");
				}
			}
		}

		private static bool PrintOrderItems(
			IBaseOrderBuilder orderBuilder,
			IReadOnlyCollection<IRootOrderItemBuilder> productsToPrint,
			IPermissionChecker permissionChecker,
			ILockedObjectsToken token)
		{
			// The server's check-and-print, as V7 prints order items.
			var result = Services.Orders.CheckAndPrint(orderBuilder, productsToPrint.ToList(), permissionChecker, token);

			// Only ServicePrintResultType.Success counts as success; every other result type maps
			// to false.
			return result.ResultType == ServicePrintResultType.Success;
		}
	}
}
