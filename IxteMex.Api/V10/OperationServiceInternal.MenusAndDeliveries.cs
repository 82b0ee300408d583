/*
 * Helpers for the operation service: menu projections (a hierarchical menu and quick menu pages),
 * product images, discount and VAT invoice checks, and the delivery order state changes. A courier
 * delivery moves from New to Waiting in PrepareDeliveryForSending and from Waiting to OnWay in
 * SendDelivery. CancelSend hands Waiting, OnWay or ASSIGNED orders to the delivery service, and
 * CancelNewDelivery deletes New or Cancelled ones. Each of these four methods takes a silent lock
 * on the order, rejects it through CheckLock if the lock failed, validates the status, changes a
 * builder made from the order and saves it with the locked objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Exceptions;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data.Deliveries;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.V9.Extensions;
using Brarovo.Data.HallModels;
using Brarovo.Common.CertServices;
using Brarovo.Jobs;
using Brarovo.Reftables;
using DayOfWeek = System.DayOfWeek;
using Brarovo.Framework.Maintenance;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using BaseDiscountTypeExtensions = Brarovo.CashServer.Services.Extensions.BaseDiscountTypeExtensions;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Keeps only the schema's simple modifiers that are splittable and pass the product
		/// validity check for the given price category; the filter is lazy and runs only when the
		/// result is enumerated.
		/// </summary>
		private static IEnumerable<ISimpleChoiceBinding> GetSplittableSimpleModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory) {
			if (modifierSchema == null)
				throw new ArgumentNullException(nameof(modifierSchema));
			return modifierSchema.SimpleModifiers.Where(m => m.IsSplittable &&
				Services.Products.IsValid(m, null, priceCategory, null, false));
		}

		/// <summary>
		/// Group-modifier counterpart of the method above, with the same splittable and validity
		/// filter, also evaluated lazily.
		/// </summary>
		private static IEnumerable<IGroupChoiceBinding> GetSplittableGroupModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory) {
			if (modifierSchema == null)
				throw new ArgumentNullException(nameof(modifierSchema));
			return modifierSchema.GroupModifiers.Where(m => m.IsSplittable &&
				Services.Products.IsValid(m, null, priceCategory, null, false));
		}

		/// <summary>
		/// Only root entries (Parent null) are included: product groups that are not deleted and
		/// are visible in the current department, and active products, each sorted by Position and
		/// then by Name, and all projected through one shared Projector.
		/// </summary>
		private static HierarchicalMenu GetHierarchicalMenu() {
			var projector=new Projector();
			var menu=new HierarchicalMenu();
			menu.ProductGroups=Services.ServerEntities.GetAllNotDeleted<IProductGroup>()
				.Where(productGroup => productGroup.Parent == null)
				.Where(productGroup => Services.Products.IsVisibleInCurrentDepartment(productGroup))
				.OrderBy(productGroup => productGroup.Position)
				.ThenBy(productGroup => productGroup.Name)
				.Select(projector.CreateFrom)
				.ToList();
			menu.Products=GetActiveProducts()
				.Where(product => product.Parent == null)
				.OrderBy(product => product.Position)
				.ThenBy(product => product.Name)
				.Select(projector.CreateFrom)
				.ToList();
			return menu;
		}

		/// <summary>
		/// A null quick-label set gives an empty page list instead of an error; otherwise each page
		/// is built from the labels of the requested weekday.
		/// </summary>
		private IReadOnlyList<IQuickMenuPage> GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));

			var quickLabels=Services.Orders.GetFastMenuQuickLabels(restaurantSection);
			if(quickLabels==null)
				return Array.Empty<IQuickMenuPage>();

			var projector=new Projector();
			// Pages are paired with the day's label collections by position, so dayLabels must
			// hold an entry for every index of PageNames; page 0 uses dayLabels[0], page 1 uses
			// dayLabels[1], and so on.
			var dayLabels=quickLabels.Labels[dayOfWeek];
			return quickLabels.PageNames
				.Select((pageName,index)=>CreateQuickMenuPage(pageName,dayLabels[index],projector))
				.ToList();
		}

		/// <summary>
		/// Places each label's entity into a fixed 8-row by 3-column grid at its RowIndex and
		/// ColumnIndex; cells with no label stay null.
		/// </summary>
		private static IQuickMenuPage CreateQuickMenuPage(string pageName, IReadOnlyCollection<ILabel> labels, Projector projector) {
			if(pageName==null)
				throw new ArgumentNullException(nameof(pageName));
			if(labels==null)
				throw new ArgumentNullException(nameof(labels));
			if(projector==null)
				throw new ArgumentNullException(nameof(projector));

			const int rowsCount=8;
			const int columnsCount=3;
			var pageItems=new IQuickMenuItem[rowsCount,columnsCount];
			// Labels whose entity is missing or deleted leave their cell empty; a row index
			// outside 0..7 or a column index outside 0..2 makes the array access throw, and a
			// later label for the same cell overwrites an earlier one.
			foreach(var label in labels) {
				var itemOrGroup=Services.ServerEntities.TryGet<IProductTreeEntity>(label.ProductId);
				// Any entity that is not an IProduct is cast to IProductGroup, so an entity of
				// neither kind would throw InvalidCastException here.
				if(itemOrGroup!=null && !itemOrGroup.Deleted)
					pageItems[label.RowIndex,label.ColumnIndex]=itemOrGroup is IProduct item
						? new Data.Assortment.QuickMenuProductItem() { Product = projector.CreateFrom(item) }
                        : new Data.Assortment.QuickMenuProductGroupItem() { ProductGroup=projector.CreateFrom((IProductGroup)itemOrGroup) };
			}

			return new Data.Assortment.QuickMenuPage {
				Name=pageName,
				Items=pageItems,
			};
		}

		/// <summary>
		/// Returns null when the entity has no image id or no saved image source exists for it;
		/// otherwise returns the image bytes as an array.
		/// </summary>
		private static byte[] GetProductMenuImage(IProductTreeEntity product) {
			var imageId=product.ImageId;
			if(imageId==null)
				return null;

			var imageSource=Services.SavedImages.TryGetImageSource(imageId.Value);
			if(imageSource==null)
				return null;

			return imageSource.ToArray();
		}

		/// <summary>
		/// A discount counts as active for deliveries only if it is active, applies to the delivery
		/// section, and applies to at least one of the two delivery service types, courier or
		/// pickup.
		/// </summary>
		private static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType) {
			if(discountType==null)
				throw new ArgumentNullException(nameof(discountType));

			var deliverySection=GetDeliverySectionImpl();
			return BaseDiscountTypeExtensions.IsActive(discountType) && discountType.CanApplyFor(deliverySection) &&
				(discountType.CanApplyFor(OrderServiceTypes.DeliveryByCourier) || discountType.CanApplyFor(OrderServiceTypes.DeliveryPickup));
		}

		private static Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload() {
			return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload(null);
		}

		/// <summary>
		/// The delivery section is taken as the section of the default table.
		/// </summary>
		private static IRestaurantSection GetDeliverySectionImpl() {
			return Services.Orders.GetDefaultTable().GetSection();
		}

		private static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders(IDeliveryOrderEntity delivery) {
			return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
		}

		private static bool IsDeliveryActive() {
			return Services.License.IsDeliveryEnabled;
		}

		/// <summary>
		/// Any null order yields false, because every check on it goes through null-conditional
		/// access. Stored invoice info, or per-guest detailed info in a split-by-dish or by-guests
		/// order, returns true before the print setting is consulted.
		/// </summary>
		private static bool IsOrderHasVatInvoice(Guid orderId) {
			var order=Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
			if (order?.VatInvoiceInfo != null ||
				((order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish || order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.ByGuests) &&
				order.Guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false)))
				return true;

			// If printing is not required, pending invoice parameters are ignored and only the
			// stored info checked above counts.
			if (!Services.VatInvoice.IsNeedPrintVatInvoice)
				return false;
			
			// Example: a by-guests order with detailed parameters for one guest and printing
			// required returns true here even though it has no order-level VatInvoiceParameters.
			if ((order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish || order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.ByGuests) &&
				order.Guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false))
				return true;

			return order?.VatInvoiceParameters != null;
		}

		/// <summary>
		/// A missing confirmation settings singleton is treated as confirmation disabled.
		/// </summary>
		private static bool IsDeliveryConfirmationActive() {
			var deliveryConfirmationSettings=Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
			return deliveryConfirmationSettings != null && deliveryConfirmationSettings.IsConfirmationEnabled;
		}

		private static void CheckLock(ILockHolder lockHolder) {
			if (!lockHolder.IsSuccessLock)
				throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
		}

		/// <summary>
		/// Only New or Cancelled deliveries pass; the status is checked before the user's cancel
		/// permission.
		/// </summary>
		private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user) {
			if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Cancelled))
				throw new CannotCancelNotNewDeliveryException(order.Id);

			EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
		}

		/// <summary>
		/// A deleted cancel cause is rejected before the lock is taken. The order is then deleted
		/// through DeleteOrderImpl, carrying the cause, the comment and the current local time.
		/// </summary>
		private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause, String cancelComment) {
			if (cancelCause.Deleted)
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");

			using (var lockHolder=GetLockSilent(order)) {
				CheckLock(lockHolder);
				CheckDeliveryCanBeCanceled(order, user);
				CheckOrderCanBeDeleted(order, user);

				var deliveryCancellationParams=new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, deliveryCancellationParams);
			}
		}

		/// <summary>
		/// Requires the payment time option to be AT_DELIVERY_CLOSE. The order must be a New,
		/// non-pickup delivery whose non-deleted items are present and all printed, and the user
		/// needs the approve permission. The order is then checked against delivery restrictions,
		/// auto-added products are applied, the order is billed, and its status is set to Waiting.
		/// </summary>
		private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, Boolean throwOnChanges) {
			if (Services.Config.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
				throw new NotSupportedException("Method PrepareDeliveryForSending supported only for DeliveryPaymentTimeOption == BeforeClosing.");

			Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");
			using (var lockHolder=GetLockSilent(order)) {
				CheckLock(lockHolder);

				if(order.IsSelfService())
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be prepared for sending.");

				if(order.Delivery.Status!=DeliveryStatus.New)
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only new deliveries can be prepared for sending.");

				var items=order.Items.WhereNotDeleted().ToList();
				if(items.IsEmpty())
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) is empty. Either cancel the delivery using {nameof(CancelNewDelivery)} method or add products to prepare them for sending.");

				if(items.Any(i => !i.Printed()))
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) contains non-printed items. Print them using {nameof(PrintOrderItems)} method before preparing delivery for sending.");

				EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Permission.CAN_APPROVE_DELIVERY);

				var builder=order.CreateBuilder();
				// Restriction checking returns the operator id and delivery zone, which
				// auto-addition uses to decide which products to add.
				var (operatorId, deliveryZone)=CheckDeliveryRestrictions(builder, user, "send the delivery");

				var orderChanged=HandleAutoAddition(builder, user, operatorId, deliveryZone);
				// When throwOnChanges is false, auto-added products are accepted silently and the
				// method goes straight on to billing.
				if (orderChanged && throwOnChanges) {
					// We must save this order to make this operation repeatable
					builder.ToBaseOrder().Save(lockHolder.LockedObjects);

					throw new EntityModifiedException(builder.Id, $"Order #{builder.Number} ({builder}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.");
				}

				// A billing failure is rethrown as EntityUsingException carrying the original
				// message; the status change and save below do not run.
				try {
					Services.Orders.Bill(builder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
				} catch (BillOperationException e) {
					throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
				}
				builder.Delivery.Status=DeliveryStatus.Waiting;

				builder.ToBaseOrder().Save(lockHolder.LockedObjects);
				Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
			}
		}

		/// <summary>
		/// Moves a courier delivery from Waiting to OnWay after confirming a courier is assigned
		/// and that no API extension vetoes the send.
		/// </summary>
		private void SendDelivery(IUser user, IDeliveryOrderEntity order) {
			Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");
			using (var lockHolder=GetLockSilent(order)) {
				CheckLock(lockHolder);

				if(order.IsSelfService())
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be sent.");

				if(order.Delivery.Status!=DeliveryStatus.Waiting)
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only waiting deliveries can be sent.");

				EditSessionWriter.CheckDeliveryCourierAssigned(order);

				// Each returned reason is a veto; all of them are joined with newlines into the
				// OperationCanceledException message.
				var reasons=Services.ApiExtensions.Notifications.OnBeforeDeliverySend(order, null);
				if (reasons.Count>0)
					throw new OperationCanceledException(String.Join(Environment.NewLine, reasons));

				Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);
				var builder=order.CreateBuilder();
				// The delivery bill is printed here only if the printed bill is out of date and
				// the configured print time is not AT_ORDER_PAYMENT.
				if(!order.Delivery.IsPrintedBillActual && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption!=DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
					PrintDeliveryBillInternal(user, builder);

				// The send time and the OnWay status are saved together in one save under the same
				// lock.
				builder.Delivery.LastSendTime=DateTime.Now;
				builder.Delivery.Status=DeliveryStatus.OnWay;
				builder.ToBaseOrder().Save(lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// Unlike the other transitions, the permission check runs before the lock is taken, so a
		/// user without rights fails without locking the order.
		/// </summary>
		private void CancelSend(IUser user, IDeliveryOrderEntity order) {
			if (Services.Config.DeliverySettings.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
				throw new NotSupportedException("Method CancelSend supported only for DeliveryPaymentTimeOption == BeforeClosing.");

			Log.Debug($"Canceling send delivery #{order.Number} ({order.Id})...");
			EditSessionWriter.CheckPermission(user, "cancel send", Permission.CAN_APPROVE_DELIVERY);
			using (var lockHolder=GetLockSilent(order)) {
				CheckLock(lockHolder);

				if(order.IsSelfService())
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be cancel.");

				if(order.Delivery.Status.NotIn(DeliveryStatus.Waiting, DeliveryStatus.OnWay, DeliveryStatus.ASSIGNED))
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Can cancel only in statuses: {DeliveryStatus.Waiting}, {DeliveryStatus.OnWay} or {DeliveryStatus.ASSIGNED}.");

				// The actual status rollback is done by the delivery service, using a fresh
				// builder and the locked objects held here.
				Services.Deliveries.CancelSend(order.CreateBuilder(), user, lockHolder.LockedObjects);
			}
		}
	}
}
