/*
 * Implements the quick-menu, delivery and helper parts of the internal operation service, and a
 * class that exposes that service through the public operation contract. The internal methods
 * reach orders, entities, settings and printing through the shared `Services` locator. Most
 * delivery-changing methods take a silent lock on the order and check it. They then validate the
 * order type and delivery status, work on a builder created from the order, and hand the locked
 * objects to whatever saves or deletes the order. PrepareDeliveryForSending moves a new courier
 * delivery to Waiting, SendDelivery moves Waiting to OnWay, and CancelSend passes Waiting, OnWay
 * or Delivered deliveries back to the deliveries service. OperationService holds one internal
 * service and forwards each contract member to it.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Remoting.Lifetime;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Data.Assortment;
using IxteMex.Api.V9.Editors;
using EntityUsingException = IxteMexApiV9::IxteMex.Api.Exceptions.EntityUsingException;
using Brarovo.CashServer.Services.Exceptions;
using IxteMex.Api.V9.Extensions;
using ServiceBackgroundRunner = Brarovo.CashServer.Services.Helpers.ServiceBackgroundRunner;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region IOperationServiceInternal members

		#region Fast menu

        /// <summary>
        /// Builds one quick-menu page per configured page name for the given weekday. The day's
        /// label lists are matched to page names by position, and all pages share one projector
        /// created here.
        /// </summary>
        private IReadOnlyList<IQuickMenuPage> GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
            if (restaurantSection == null) {
                throw new ArgumentNullException("restaurantSection");
            }

            // A null result means the section has no quick menu. An empty array is returned
            // instead of null so callers can always enumerate the result.
            var quickLabels = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
            if (quickLabels == null) {
                return Array.Empty<IQuickMenuPage>();
            }

            var projector = new Projector();
            var dayLabels = quickLabels.Labels[dayOfWeek];
            // Page names and day label lists are paired by index: with page names ["Drinks",
            // "Food"], the "Food" page is built from dayLabels[1]. ToList builds every page now
            // rather than lazily on enumeration.
            return quickLabels.PageNames.Select((pageName, index) => CreateQuickMenuPage(pageName, dayLabels[index], projector)).ToList();
        }

        private static IQuickMenuPage CreateQuickMenuPage(string pageName, IReadOnlyCollection<ILabel> labels, Projector projector) {
            if (pageName == null) {
                throw new ArgumentNullException("pageName");
            }
            if (labels == null) {
                throw new ArgumentNullException("labels");
            }
            if (projector == null) {
                throw new ArgumentNullException("projector");
            }

            // Each page is a fixed grid of 8 rows by 3 columns. A label's RowIndex must be 0..7
            // and its ColumnIndex 0..2, or the array access throws IndexOutOfRangeException. Cells
            // with no usable label stay null.
            var pageQuickLabels = new IQuickMenuItem[8, 3];
            foreach (var label in labels) {
                // Labels whose product id does not resolve to an entity, or whose entity is marked
                // deleted, are skipped and leave their cell empty. When two labels name the same
                // cell, the later one in the collection overwrites the earlier.
                var entity = Services.ServerEntities.TryGet<IProductTreeEntity>(label.ProductId);
                if (entity == null || entity.Deleted) continue;
                // Anything that is not a product is cast to a product group, so this code relies
                // on the product tree holding only products and groups. Each entity is converted
                // through the shared projector into the page item type.
                pageQuickLabels[label.RowIndex, label.ColumnIndex] = entity is Brarovo.CashServer.Services.Data.IProduct product
                    ? new QuickMenuProductItem {Product = projector.CreateFrom(product)}
                    : new QuickMenuProductGroupItem { ProductGroup = projector.CreateFrom((Brarovo.CashServer.Services.Data.IProductGroup)entity) };
            }
            return new QuickMenuPage {
                Name = pageName,
                Items = pageQuickLabels
            };
        }

        #endregion

        #region Other

	    /// <summary>
	    /// Returns the product's saved image as bytes. It returns null when the product has no
	    /// image id or the image store has no data for that id.
	    /// </summary>
	    private static byte[] GetProductMenuImage(IProductTreeEntity product) {
	        var imageId = product.ImageId;
	        if (imageId == null) return null;
	        var bitmapData = Services.SavedImages.TryGetImageSource(imageId.Value);
	        return bitmapData?.ToArray();
	    }

        /// <summary>
        /// A discount is active for deliveries only if all three hold: it is active, it applies to
        /// the delivery section, and it applies to pickup or courier delivery. For example, an
        /// active discount allowed in the delivery section but only for courier orders still yields
        /// true.
        /// </summary>
        private static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType)
        {
            if (discountType == null)
            {
                throw new ArgumentNullException("discountType");
            }

            // The delivery section is looked up on every call, so a change to the default table's
            // section is picked up at once.
            var deliverySection = GetDeliverySectionImpl();

            return discountType.IsActive() &&
                   discountType.CanApplyFor(deliverySection) &&
                   (discountType.CanApplyFor(OrderServiceTypes.DeliveryPickup) ||
                    discountType.CanApplyFor(OrderServiceTypes.DeliveryByCourier));
        }

        private static IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload() {
            return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload();
        }

        private static IRestaurantSection GetDeliverySectionImpl() {
            // The delivery section is defined as the section of the orders service's default
            // table.
            return Services.Orders.GetDefaultTable().GetSection();
        }

        private static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders(IDeliveryOrderEntity delivery) {
			// The split orders are copied into a list, so later changes to the deliveries
			// service's grouping do not alter the returned list.
			return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
		}

        private static bool IsDeliveryActive() {
            // Delivery counts as active exactly when the license enables it; no configuration
            // setting is consulted.
            return Services.License.IsDeliveryEnabled;
        }

        /// <summary>
        /// Checks run in this order: invoice info already stored on the order; then per-guest
        /// detailed invoice info in a split mode. Only when the VAT invoice service requires
        /// printing does it then check pending invoice parameters, on the order or per guest. For
        /// an unknown order id, order is null, every null-conditional comparison is false, and the
        /// method returns false.
        /// </summary>
        private static bool IsOrderHasVatInvoice(Guid orderId) {
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
            if (order?.VatInvoiceInfo != null)
                return true;

            // The per-guest check applies only in the SplitByDish and ByGuests split modes. A
            // guest counts when the detailed dictionary has an entry for its id. A missing
            // dictionary yields null, and ?? false turns that into no entry.
            if ((order?.PaymentSplitMode == PaymentSplitMode.SplitByDish ||
                 order?.PaymentSplitMode == PaymentSplitMode.ByGuests)
                && order.Guests.Any(g => (order.DetailedVatInvoiceInfo?.ContainsKey(g.Id)) ?? false)) {
                return true;
            }

            // This branch mirrors the two above for invoice parameters instead of stored info, but
            // is gated on IsNeedPrintVatInvoice. With printing turned off, parameters alone never
            // make the result true.
            return Services.VatInvoice.IsNeedPrintVatInvoice
                   && ((order?.VatInvoiceParameters != null) ||
                       ((order?.PaymentSplitMode == PaymentSplitMode.SplitByDish ||
                         order?.PaymentSplitMode == PaymentSplitMode.ByGuests)
                        && order.Guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false)));
        }

        private static bool IsDeliveryConfirmationActive() {
            // A missing confirmation settings singleton reads as confirmation disabled.
            var settings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            return settings != null && settings.IsConfirmationEnabled;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Turns a failed silent lock into EntityAlreadyInUseException. Each locking method below
        /// calls this first inside its using block, so none of their edits run without the lock.
        /// </summary>
        private static void CheckLock(ILockHolder lockHolder) {
            if (!lockHolder.IsSuccessLock) {
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
            }
        }

        /// <summary>
        /// Only New or Cooking deliveries may be cancelled. The status is checked before the
        /// permission, so any user cancelling a delivery that is already on its way gets the status
        /// exception.
        /// </summary>
        private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user) {
            if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Cooking)) {
                throw new CannotCancelNotNewDeliveryException(order.Id);
            }
            EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
        }

        /// <summary>
        /// A deleted cancel cause is rejected before any lock is taken. Inside the lock, the
        /// delivery-specific checks run before the general order deletion check. The deletion then
        /// receives the builder and the already-locked objects, so it works under this same lock.
        /// </summary>
        private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause, string cancelComment) {
            if (cancelCause.Deleted) {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }
            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);
                CheckDeliveryCanBeCanceled(order, user);
                CheckOrderCanBeDeleted(order, user, true);
                // The cancellation time comes from the local clock at the moment of cancelling.
                var cancellationParams = new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, cancellationParams);
            }
        }

        /// <summary>
        /// Moves a courier delivery from New to Waiting by billing it, and is supported only when
        /// the payment time option is AT_DELIVERY_CLOSE. Checks run in order: lock, not pickup,
        /// status New, at least one live item, all items printed, and permission. After that come
        /// restrictions, auto-addition, billing, and finally the status change and save.
        /// </summary>
        private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, bool throwOnChanges) {
            if (Services.Config.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE) {
                throw new NotSupportedException("Method PrepareDeliveryForSending supported only for DeliveryPaymentTimeOption == BeforeClosing.");
            }

            Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                if (order.IsSelfService()) {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be prepared for sending.");
                }

                if (order.Delivery.Status != DeliveryStatus.New) {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only new deliveries can be prepared for sending.");
                }

                // Only non-deleted root items count, so an order whose items are all deleted is
                // treated as empty.
                var rootItems = order.Items.WhereNotDeleted().ToList();
                if (rootItems.IsEmpty()) {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) is empty. Either cancel the delivery using {nameof(CancelNewDelivery)} method or add products to prepare them for sending.");
                }
                if (rootItems.Any(i => ! i.Printed())) {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) contains non-printed items. Print them using {nameof(PrintOrderItems)} method before preparing delivery for sending.");
                }

                EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Permission.CAN_APPROVE_DELIVERY);

                var orderBuilder = order.CreateBuilder();
                // Failed restrictions do not stop the call when the user passes the bypass
                // permission check. The returned service product id and cost feed the
                // auto-addition step.
                var restrictionsCheckResult = CheckDeliveryRestrictions(orderBuilder, user, "send the delivery");
                var updated = HandleAutoAddition(orderBuilder, user, restrictionsCheckResult.deliveryServiceProductId, restrictionsCheckResult.deliveryCost);
                // When auto-addition changed the order and the caller asked to be told, the
                // changes are saved with the delivery still New and unbilled.
                // EntityModifiedException then asks the caller to call again.
                if (updated && throwOnChanges) {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                    throw new EntityModifiedException(orderBuilder.Id, $"Order #{orderBuilder.Number} ({orderBuilder}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.");
                }

                // Billing failures are rethrown as EntityUsingException with the order id. The
                // status moves to Waiting only after billing succeeds, so a failed bill leaves the
                // delivery New.
                try {
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
                } catch (BillOperationException ex) {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message);
                }
                orderBuilder.Delivery.Status = DeliveryStatus.Waiting;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
            }
        }

        /// <summary>
        /// Moves a waiting courier delivery to OnWay. Checks run in order: lock, not pickup, status
        /// Waiting, courier assigned. The delay prediction event is fired before the builder is
        /// created, and the bill may be printed before the final save.
        /// </summary>
        private void SendDelivery(IUser user, IDeliveryOrderEntity order) {
            Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                if (order.IsSelfService()) {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be sent.");
                }

                if (order.Delivery.Status != DeliveryStatus.Waiting) {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only waiting deliveries can be sent.");
                }

                EditSessionWriter.CheckDeliveryCourierAssigned(order);

                Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);
                var orderBuilder = order.CreateBuilder();
                // The bill is printed here only when the printed bill is no longer current and the
                // print option is not AT_ORDER_PAYMENT. Under AT_ORDER_PAYMENT this step is
                // skipped even for an out-of-date bill. If printing throws, for example on
                // non-printed items, the send stops before the status changes.
                if (!order.Delivery.IsPrintedBillActual && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT) {
                    PrintDeliveryBillInternal(user, orderBuilder);
                }
                // The send time and the OnWay status are written to the builder together and
                // persisted by the single save below.
                orderBuilder.Delivery.LastSendTime = DateTime.Now;
                orderBuilder.Delivery.Status = DeliveryStatus.OnWay;

                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

	    /// <summary>
	    /// Reverses a send, supported only when the payment time option is AT_DELIVERY_CLOSE. The
	    /// permission is checked before the lock is taken, unlike in the methods above. The status
	    /// change itself is left to the deliveries service, which gets the builder and the locked
	    /// objects.
	    /// </summary>
	    private void CancelSend(IUser user, IDeliveryOrderEntity order) {
	        if (Services.Config.DeliverySettings.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE) {
	            throw new NotSupportedException("Method CancelSend supported only for DeliveryPaymentTimeOption == BeforeClosing.");
	        }

	        Log.Debug($"Canceling send delivery #{order.Number} ({order.Id})...");

	        EditSessionWriter.CheckPermission(user, "cancel send", Permission.CAN_APPROVE_DELIVERY);

	        using (var lockHolder = GetLockSilent(order)) {
	            CheckLock(lockHolder);
	            if (order.IsSelfService()) {
	                throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be cancel.");
	            }

	            // Waiting, OnWay and Delivered are accepted. New, Cooking and any other status are
	            // rejected before the deliveries service is called.
	            if (order.Delivery.Status.NotIn(DeliveryStatus.Waiting, DeliveryStatus.OnWay, DeliveryStatus.Delivered)) {
	                throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Can cancel only in statuses: {DeliveryStatus.Waiting}, {DeliveryStatus.OnWay} or {DeliveryStatus.Delivered}.");
	            }

	            Services.Deliveries.CancelSend(order.CreateBuilder(), user, lockHolder.LockedObjects);
	        }
	    }

        /// <summary>
        /// Manual printing is allowed only when the bill print option is MANUALLY. With any
        /// automatic option, the caller is told which option is set.
        /// </summary>
        private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order) {
            var deliveryBillPrintTimeOption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
            if (deliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.MANUALLY) {
                throw new InvalidOperationException($"Cannot print delivery bill manually, because delivery bill print time option is set to {deliveryBillPrintTimeOption.ToApi()}. Use {nameof(DeliveryBillPrintTimeOption)} to check how should delivery bill be printed — manually or automatically.");
            }

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();
                // The order is saved only when the internal print reports true. A false result
                // leaves the builder's changes unsaved.
                if (PrintDeliveryBillInternal(user, orderBuilder)) {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Used by both manual printing and SendDelivery. It rejects Delivered, Cancelled and
        /// Closed deliveries and requires every included item to be printed. Reprinting a bill that
        /// is still actual requires CAN_PRINT_BILL_AGAIN, while a first print needs no permission
        /// here. The deliveries service result is returned, and callers use it to decide whether to
        /// save.
        /// </summary>
        private bool PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order) {
            if (order.Delivery.Status.In(DeliveryStatus.Delivered, DeliveryStatus.Cancelled, DeliveryStatus.Closed)) {
                throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) which delivery status is {order.Delivery.Status}.");
            }
            if (Services.Orders.GetIncludedItems(order).Any(i => ! i.Printed())) {
                throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) with non-printed items. Print items using {nameof(PrintOrderItems)} before printing delivery bill.");
            }
            if (order.Delivery.IsPrintedBillActual) {
                EditSessionWriter.CheckPermission(user, "repeat delivery bill printing", Permission.CAN_PRINT_BILL_AGAIN);
            }
            return Services.Deliveries.PrintDeliveryBill(order);
        }

        /// <summary>
        /// Asks the deliveries service whether the order meets delivery restrictions. If it does
        /// not, the user's bypass permission is checked, with actionString naming the attempted
        /// action. The service product id and delivery cost are returned whatever the outcome.
        /// </summary>
        internal static (Guid? deliveryServiceProductId, decimal? deliveryCost) CheckDeliveryRestrictions(
            IDeliveryOrderBuilder orderBuilder, IUser user, string actionString) {
            var result = Services.Deliveries.CheckDeliveryRestrictions(orderBuilder, ServiceBackgroundRunner.Silent);
            if (!result.Allow) {
                EditSessionWriter.CheckPermission(user, actionString, Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
            }
            return (result.DeliveryServiceProductId, result.DeliveryCost);
        }

        internal static bool HandleAutoAddition(IDeliveryOrderBuilder orderBuilder, IUser user,
            Guid? deliveryServiceProductId, decimal? deliveryCost)
        {
            // The checker accepts a product only if it has a cooking place type and the section
            // has a cooking place for that type and product. Otherwise it throws
            // ConstraintViolationException; it never returns false.
            Func<Brarovo.CashServer.Services.Data.IProduct, IRestaurantSection, bool> productChecker = (product, section) => {
                if (product.CookingPlaceType == null) {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.INVALID_AUTO_ADDED_PRODUCT_COOKING_PLACE_TYPE, $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because the product doesn't have cooking place type.");
                }
                if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null) {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.INVALID_AUTO_ADDED_PRODUCT_COOKING_PLACE_TYPE, $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
                }
                return true;
            };
            // The general auto-addition and delivery-cost step always runs. The web delivery-cost
            // step runs only when a web restrictions provider is registered. The result is true if
            // either step changed the order.
            var updatedByDeliveryCost = Services.Deliveries.HandleAutoAdditionAndDeliveryCost(orderBuilder, deliveryServiceProductId, user, productChecker);
            if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider) {
                updatedByDeliveryCost |= Services.Deliveries.HandleDeliveryCostForWeb(orderBuilder, deliveryServiceProductId, deliveryCost, user, productChecker);
            }
            return updatedByDeliveryCost;
        }

        private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime) {
            // Whether the message is remembered is derived from expireTime through ShouldRemember,
            // so callers control both lifetime and memory with one value.
            Services.Messages.AddErrorMessage(message, sender, expireTime, expireTime.ShouldRemember());
        }

        #endregion
        #endregion
    }
}

namespace IxteMex.Api.V9
{
    using System;
    using System.Collections.Generic;
    using IxteMexApiV9::IxteMex.Api.Data.Brd;
    using IxteMexApiV9::IxteMex.Api.Data.Common;
    using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
    using IxteMexApiV9::IxteMex.Api.Data.Device;
    using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
    using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;
    using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
    using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
    using IxteMexApiV9::IxteMex.Api.Data.Orders;
    using IxteMexApiV9::IxteMex.Api.Data.Organization;
    using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
    using IxteMexApiV9::IxteMex.Api.Data.Payments;
    using IxteMexApiV9::IxteMex.Api.Data.Print;
    using IxteMexApiV9::IxteMex.Api.Data.Security;
    using IxteMexApiV9::IxteMex.Api.Data.Users;
    using IxteMex.Api.Extensions;
    using IOperationService = IxteMexApiV9::IxteMex.Api.IOperationService;
    using IxteMexApiV9::IxteMex.Api.V9;

    /// <summary>
    /// The operation service a plug-in's handler gets (as V10's): it wraps the host's internal operation service
    /// and forwards each contract member to the member of the same name there; disposing it disposes the wrapped service.
    /// </summary>
    internal sealed class OperationService : DisconnectableMarshalByRefObject, IOperationService
    {
        /// <summary>
        /// The wrapped internal service; the constructor rejects null, so it is set for the whole
        /// lifetime of this object.
        /// </summary>
        private readonly IOperationServiceInternal service;

        public OperationService(IOperationServiceInternal service)
        {
            this.service = service ?? throw new ArgumentNullException(nameof(service));
        }

        /// <summary>
        /// The cast makes disposal of the wrapped service depend on it implementing IDisposable.
        /// The base disposal runs afterwards in either case.
        /// </summary>
        public override void Dispose()
        {
            (service as IDisposable)?.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Every member below is an explicit interface implementation, reachable only through an
        /// IOperationService reference. Each passes its arguments through unchanged and returns the
        /// internal result with no validation or conversion.
        /// </summary>
        void IOperationService.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string code, int? volume)> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section) => service.AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, user, section);

        void IOperationService.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid productId, int? barcode, string excise, string productGroupMarking, decimal volume)> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber) => service.AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, user, cashRegisterNumber, shift, chequeNumber);

        /// <summary>
        /// The custom-data members (add or update, get all, try get, try remove, clear) reach the
        /// key/value store held by the internal service. This class keeps no copy, so each call
        /// reads or writes there directly.
        /// </summary>
        void IOperationService.AddOrUpdateCustomData(string key, string value) => service.AddOrUpdateCustomData(key, value);

        /// <summary>
        /// Authentication by PIN or by user yields credentials that many device and order members
        /// below take as their last argument.
        /// </summary>
        ICredentials IOperationService.AuthenticateByPin(string pin) => service.AuthenticateByPin(pin);

        ICredentials IOperationService.AuthenticateByUser(IUser user, Guid clientId) => service.AuthenticateByUser(user, clientId);

        AutosearchDeviceSettingsResult IOperationService.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials) => service.AutosearchSettings(cashRegister, credentials);

        IDeliveryTerminalWorkload IOperationService.CalculateDeliveryTerminalWorkload() => service.CalculateDeliveryTerminalWorkload();

        void IOperationService.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials) => service.CancelNewDeliveryAndHideItemsFromOlap(delivery, cancelCause, credentials);

        void IOperationService.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials) => service.CancelReserve(reserve, reason, credentials);

        DirectIoResult IOperationService.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials) => service.CashRegisterDirectIO(cashRegister, task, credentials);

        bool IOperationService.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials) => service.CashRegisterDrawerIsOpened(cashRegister, credentials);

        void IOperationService.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials) => service.CashRegisterOpenDrawer(cashRegister, ignoreSuspending, credentials);

        void IOperationService.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials) => service.CashRegisterStart(cashRegister, credentials);

        void IOperationService.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials) => service.CashRegisterStop(cashRegister, credentials);

        void IOperationService.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials) => service.ChangeGroupMainTerminal(newTerminal, credentials);

        CheckFfd12MarkingResult IOperationService.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials) => service.CheckFfd12Marking(cashRegister, chequeSale, credentials);

        void IOperationService.ClearCustomData() => service.ClearCustomData();

        void IOperationService.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData) => service.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(order, orderExternalData, itemsExternalData);

        void IOperationService.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys) => service.ComplexDeleteKitchenOrderAndItemsExternalData(order, orderExternalDataKeys, itemsExternalDataKeys);

        ConfigureDeviceSettingsResult IOperationService.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials) => service.ConfigureSettings(cashRegister, settings, credentials);

        PostResult IOperationService.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials) => service.DoZReport(cashRegister, printCashRegisterTape, credentials);

        IReadOnlyList<IStreet> IOperationService.GetActiveStreets() => service.GetActiveStreets();

        IReadOnlyCollection<AlcoholMarkingProduct> IOperationService.GetAlcoholMarkingPluginNomenclature() => service.GetAlcoholMarkingPluginNomenclature();

        IDictionary<string, string> IOperationService.GetAllCustomData() => service.GetAllCustomData();

        IReadOnlyList<IStreet> IOperationService.GetAllStreets() => service.GetAllStreets();

        IReadOnlyList<IAllergenGroup> IOperationService.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem) => service.GetAllergenGroupsByOrderRootItem(orderRootItem);

        IReadOnlyList<KitchenStatusInfo> IOperationService.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) => service.GetAvailableKitchenStatuses(restaurantSection);

        Document IOperationService.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo) => service.GetCashMemoMarkup(pastOrder, printingDeviceInfo);

        PostResult IOperationService.GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials) => service.GetCashRegisterData(cashRegister, credentials);

        CashRegisterStatus IOperationService.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials) => service.GetCashRegisterStatus(cashRegister, statusFields, credentials);

        /// <summary>
        /// The changed-entity members all take a starting revision and pass it on as given; how
        /// revisions are counted is decided by the internal service.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationService.GetChangedDeliveryOrders(int revisionFrom) => service.GetChangedDeliveryOrders(revisionFrom);

        ChangedEntities<IKitchenOrder> IOperationService.GetChangedKitchenOrders(int revisionFrom) => service.GetChangedKitchenOrders(revisionFrom);

        ChangedEntities<IOrder> IOperationService.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders) => service.GetChangedOrders(revisionFrom, excludeDeliveryOrders);

        ChangedEntities<IReserve> IOperationService.GetChangedReserves(int revisionFrom) => service.GetChangedReserves(revisionFrom);

        ChangedStopListItemsDto IOperationService.GetChangedStopListItems(int revisionFrom) => service.GetChangedStopListItems(revisionFrom);

        /// <summary>
        /// A null date is passed through as null; the internal service decides which rates that
        /// means.
        /// </summary>
        Dictionary<IAdditionalCurrency, decimal> IOperationService.GetCurrencyRates(DateTime? date) => service.GetCurrencyRates(date);

        Dictionary<IAdditionalCurrency, decimal> IOperationService.GetCurrencyRatesForOrder(IOrder order) => service.GetCurrencyRatesForOrder(order);

        ICredentials IOperationService.GetDefaultCredentials() => service.GetDefaultCredentials();

        IReadOnlyList<IDeliveryOrder> IOperationService.GetDeliveryOrders(bool includeDeleted) => service.GetDeliveryOrders(includeDeleted);

        IRestaurantSection IOperationService.GetDeliverySection() => service.GetDeliverySection();

        FiscalTagsResult IOperationService.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials) => service.GetDocumentFiscalTags(cashRegister, task, credentials);

        IReadOnlyList<IRestaurantSection> IOperationService.GetHostTerminalRestaurantSections() => service.GetHostTerminalRestaurantSections();

        IReadOnlyList<IOrder> IOperationService.GetOrders(bool includeDeleted, bool excludeDeliveryOrders) => service.GetOrders(includeDeleted, excludeDeliveryOrders);

        OrganizationDetailsInfo IOperationService.GetOrganizationDetailsById(Guid eInvoiceOrganizationId) => service.GetOrganizationDetailsById(eInvoiceOrganizationId);

        PrinterDriverParameters IOperationService.GetPrinterDriverParameters(IPrintingDeviceInfo printer) => service.GetPrinterDriverParameters(printer);

        QueryInfoResult IOperationService.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials) => service.GetQueryInfo(cashRegister, credentials);

        IReadOnlyList<IReserve> IOperationService.GetReserves() => service.GetReserves();

        IReadOnlyList<TaxationSystem> IOperationService.GetTaxationSystemsToStornoPastOrderItems() => service.GetTaxationSystemsToStornoPastOrderItems();

        IUser IOperationService.GetUser(ICredentials credentials) => service.GetUser(credentials);

        UserFullName IOperationService.GetUserFullName(IUser user) => service.GetUserFullName(user);

        IReadOnlyList<IUser> IOperationService.GetUsers(bool fromAllDepartments) => service.GetUsers(fromAllDepartments);

        bool IOperationService.IsActiveForDeliveries(IDiscountType discountType) => service.IsActiveForDeliveries(discountType);

        bool IOperationService.IsConnectedToMainTerminal() => service.IsConnectedToMainTerminal();

        bool IOperationService.IsDeliveryActive() => service.IsDeliveryActive();

        bool IOperationService.IsDeliveryConfirmationActive() => service.IsDeliveryConfirmationActive();

        bool IOperationService.IsOrderHasVatInvoice(Guid orderId) => service.IsOrderHasVatInvoice(orderId);

        PostResult IOperationService.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials) => service.OpenCashRegisterSession(cashRegister, credentials);

        void IOperationService.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials) => service.PrintCashMemoCheque(pastOrder, printer, credentials);

        /// <summary>
        /// Resetting the order counter has no argument or result here; all effects happen in the
        /// internal service.
        /// </summary>
        void IOperationService.ResetOrderCounter() => service.ResetOrderCounter();

        string IOperationService.TryGetCustomData(string key) => service.TryGetCustomData(key);

        IPointOfSale IOperationService.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType) => service.TryGetPointOfSaleByCookingPlaceType(cookingPlaceType);

        /// <summary>
        /// The internal service's result reports whether a key was removed; this member returns
        /// that value unchanged.
        /// </summary>
        bool IOperationService.TryRemoveCustomData(string key) => service.TryRemoveCustomData(key);
    }
}
