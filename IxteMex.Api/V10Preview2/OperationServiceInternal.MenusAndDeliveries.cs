/*
 * Builds menu views for the API and moves courier delivery orders through their lifecycle. Menu
 * building reads server entities and turns them into projected DTOs through a shared Projector.
 * The delivery operations (cancel a new delivery, prepare for sending, send, cancel sending) all
 * follow the same pattern: they take a silent lock on the order and check it with CheckLock. They
 * then validate order type, delivery status and permissions, edit a builder created from the
 * order, and save it with the locked objects. The status checks enforce New to Waiting to OnWay,
 * with CancelSend stepping back from Waiting, OnWay or ASSIGNED.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Data.Assortment;
using IxteMex.Api.V10Preview2.Editors;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IQuickMenuItem = IxteMexApiV10::IxteMex.Api.Data.Assortment.IQuickMenuItem;
using IQuickMenuPage = IxteMexApiV10::IxteMex.Api.Data.Assortment.IQuickMenuPage;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    // ReSharper disable SuspiciousTypeConversion.Global

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        /// <summary>
        /// Keeps simple modifiers that are splittable and that Services.Products.IsValid accepts
        /// for the given price category, with the remaining arguments null or false. The null check
        /// runs at call time, but Where is deferred, so the validity filter runs again on every
        /// enumeration.
        /// </summary>
        private static IEnumerable<ISimpleChoiceBinding> GetSplittableSimpleModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory) {
            if (modifierSchema == null) throw new ArgumentNullException(nameof(modifierSchema));
            return modifierSchema.SimpleModifiers.Where(m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        /// <summary>
        /// Same filter as the simple-modifier version, applied to group modifiers.
        /// </summary>
        private static IEnumerable<IGroupChoiceBinding> GetSplittableGroupModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory) {
            if (modifierSchema == null) throw new ArgumentNullException(nameof(modifierSchema));
            return modifierSchema.GroupModifiers.Where(m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        /// <summary>
        /// Only root entries are returned: groups and products whose Parent is null, sorted by
        /// Position with Name breaking ties. One Projector is shared by both lists.
        /// </summary>
        private static HierarchicalMenu /*!*/ GetHierarchicalMenu() {
            var projector = new Projector();
            // Groups must be not deleted and visible in the current department; products come from
            // GetActiveProducts.
            return new HierarchicalMenu
                {
                    ProductGroups = Services.ServerEntities.GetAllNotDeleted<IProductGroup>()
                                              .Where(productGroup => productGroup.Parent == null)
                                              .Where(productGroup => Services.Products.IsVisibleInCurrentDepartment(productGroup))
                                              .OrderBy(productGroup => productGroup.Position)
                                              .ThenBy(productGroup => productGroup.Name)
                                              .Select(projector.CreateFrom)
                                              .ToList(),
                    Products = GetActiveProducts().Where(product => product.Parent == null)
                                               .OrderBy(product => product.Position)
                                               .ThenBy(product => product.Name)
                                               .Select(projector.CreateFrom)
                                               .ToList()
                };
        }

        /// <summary>
        /// Builds one page per fast-menu page name for the given weekday, or an empty array when
        /// the section has no quick labels.
        /// </summary>
        private IReadOnlyList<IQuickMenuPage> /*!*/ GetQuickMenu(IRestaurantSection /*!*/ restaurantSection, DayOfWeek dayOfWeek) {
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
            var labels = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
            if (labels == null)
                return Array.Empty<IQuickMenuPage>();
            var projector = new Projector();
            // Labels for a weekday are indexed by page position, so dayLabels must hold at least
            // as many entries as PageNames. For example, with two page names, dayLabels[0] and
            // dayLabels[1] are read.
            var dayLabels = labels.Labels[dayOfWeek];
            return labels.PageNames.Select((pageName, index) => CreateQuickMenuPage(pageName, dayLabels[index], projector)).ToList();
        }

        /// <summary>
        /// Places each label's product or group into a fixed grid and wraps the grid with the page
        /// name.
        /// </summary>
        private static IQuickMenuPage CreateQuickMenuPage(string pageName, IReadOnlyCollection<ILabel> labels, Projector projector) {
            if (pageName == null) throw new ArgumentNullException(nameof(pageName));
            if (labels == null) throw new ArgumentNullException(nameof(labels));
            if (projector == null) throw new ArgumentNullException(nameof(projector));

            // The grid is 8 rows by 3 columns. A label with RowIndex outside 0..7 or ColumnIndex
            // outside 0..2 throws IndexOutOfRangeException. Cells without a usable label stay
            // null.
            var grid = new IQuickMenuItem[8, 3];

            // Labels are applied in collection order, so a later label for the same cell replaces
            // an earlier one.
            foreach (var label in labels) {
                var entity = Services.ServerEntities.TryGet<IProductTreeEntity>(label.ProductId);
                // A label pointing at a missing or deleted entity is skipped, leaving its cell
                // null.
                if (entity == null || entity.Deleted)
                    continue;

                // Any entity that is not an IProduct is cast to IProductGroup, so the product tree
                // is expected to hold only these two kinds.
                grid[label.RowIndex, label.ColumnIndex] = entity is IProduct product
                    ? new QuickMenuProductItem { Product = projector.CreateFrom(product) }
                    : new QuickMenuProductGroupItem {ProductGroup = projector.CreateFrom((IProductGroup) entity)};
            }

            return new QuickMenuPage {
                Name = pageName,
                Items = grid
            };
        }

        /// <summary>
        /// Returns null when the entity has no image id or no saved image source exists for it;
        /// otherwise returns the source's bytes as an array.
        /// </summary>
        private static byte[] GetProductMenuImage(IProductTreeEntity product) {
            var imageId = product.ImageId;
            if (imageId == null) return null;
            var imageSource = Services.SavedImages.TryGetImageSource(imageId.Value);
            return imageSource == null ? null : imageSource.ToArray();
        }

        /// <summary>
        /// A discount counts for deliveries only if it is active, applies to the delivery section,
        /// and applies to pre-orders or delivery orders.
        /// </summary>
        private static bool IsActiveForDeliveriesImpl(IBaseDiscountType /*!*/ discountType) {
            if (discountType == null) throw new ArgumentNullException(nameof(discountType));
            var courierDeliverySection = GetDeliverySectionImpl();
            return discountType.IsActive() && discountType.CanApplyFor(courierDeliverySection) &&
                   (discountType.CanApplyFor(OrderServiceTypes.PreOrder) || discountType.CanApplyFor(OrderServiceTypes.DeliveryOrder));
        }
        
        private static IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload() {
            return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload();
        }

        /// <summary>
        /// The delivery section is taken as the section of the default table.
        /// </summary>
        private static IRestaurantSection GetDeliverySectionImpl() {
            return Services.Orders.GetDefaultTable().GetSection();
        }

        /// <summary>
        /// Materialises the split delivery orders so callers can enumerate or index them
        /// repeatedly.
        /// </summary>
        private static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders(IDeliveryOrderEntity delivery) {
            return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
        }

        private static bool IsDeliveryActive() {
            return Services.License.IsDeliveryEnabled;
        }

        /// <summary>
        /// Returns false for an unknown order id, because every check then sees null. Order of
        /// checks: existing invoice info, then per-guest invoice info on split orders, then the
        /// auto-print setting, then per-guest parameters on split orders, and finally the order's
        /// own parameters.
        /// </summary>
        private static bool IsOrderHasVatInvoice(Guid orderId) {
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
            if (order?.VatInvoiceInfo != null) {
                return true;
            }
            // Split orders are those with PaymentSplitMode ByGuests or SplitByDish; the guest's Id
            // is the key looked up in the detailed dictionaries.
            if ((order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.ByGuests ||
                order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish)
                && order.Guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false)) {
                // если инвойс есть в любом под-заказе на разделении по позициям и оплате то просто считаем что он есть
                return true;
            }
            // автоматически инвойс печатается только при закрытии заказа
            if (!Services.VatInvoice.IsNeedPrintVatInvoice) {
                return false;
            }
            if ((order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.ByGuests || 
                order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish)
                && order.Guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false)) {
                // если мы на разделении по позициям и оплате, то смотрим настройки инвойса по сплитнутым оплатам
                return true;
            }
            // иначе смотрим настройки заказа
            return order?.VatInvoiceParameters != null;
        }

        /// <summary>
        /// A missing settings singleton is treated as confirmation disabled.
        /// </summary>
        private static bool IsDeliveryConfirmationActive() {
            var settings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            return settings != null && settings.IsConfirmationEnabled;
        }

        /// <summary>
        /// Fails immediately with EntityAlreadyInUseException instead of waiting when the silent
        /// lock did not succeed.
        /// </summary>
        private static void CheckLock(ILockHolder lockHolder) {
            if (!lockHolder.IsSuccessLock)
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
        }

        /// <summary>
        /// Only New or Unconfirmed deliveries qualify. The status is checked before permission, so
        /// a user without the cancel permission still gets CannotCancelNotNewDeliveryException for
        /// a wrong status.
        /// </summary>
        private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user) {
            if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Unconfirmed))
                throw new CannotCancelNotNewDeliveryException(order.Id);

            EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
        }

        /// <summary>
        /// Cancels by deleting the order together with cancellation parameters that carry the
        /// cause, the comment and the local current time.
        /// </summary>
        private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order,
                                       IDeliveryCancelCause cancelCause, string /*!*/ cancelComment) {
            // A deleted cancel cause is rejected before any lock is taken.
            if (cancelCause.Deleted)
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);
                CheckDeliveryCanBeCanceled(order, user);
                // Besides the delivery-specific rules, the general order deletion rules must also
                // pass while the lock is held.
                CheckOrderCanBeDeleted(order, user, true);

                var deliveryCancellationParams = new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, deliveryCancellationParams);
            }
        }
        
        /// <summary>
        /// Moves a courier delivery from New to Waiting by billing it. Lock, order type, status,
        /// item and permission checks all run before the order is changed.
        /// </summary>
        private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, bool throwOnChanges) {
            if (Services.Config.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
                throw new NotSupportedException("Method PrepareDeliveryForSending supported only for DeliveryPaymentTimeOption == BeforeClosing.");

            Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");
            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                if (order.IsSelfService())
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). " +
                                                        "Only courier orders can be prepared for sending.");

                if (order.Delivery.Status != DeliveryStatus.New)
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. " +
                                                        "Only new deliveries can be prepared for sending.");

                // Deleted items are ignored, so an order whose items are all deleted counts as
                // empty.
                var items = order.Items.WhereNotDeleted().ToList();
                if (items.IsEmpty())
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) is empty. " +
                                                        "Either cancel the delivery using CancelNewDelivery method or add products to prepare them for sending.");

                // All remaining items must already be printed.
                if (items.Any(i => !i.Printed()))
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) contains non-printed items. " +
                                                        "Print them using PrintOrderItems method before preparing delivery for sending.");

                EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Permission.CAN_APPROVE_DELIVERY);

                var orderBuilder = order.CreateBuilder();

                // The restriction check returns a pair whose two items are passed straight to
                // HandleAutoAddition.
                var restrictionCheckResult = CheckDeliveryRestrictions(orderBuilder, user, "send the delivery");
                // When auto-addition changed the order and throwOnChanges is set, the changes are
                // saved and EntityModifiedException is thrown without billing, so a repeated call
                // finds the order already adjusted. With throwOnChanges false, billing goes on
                // with the modified builder.
                if (HandleAutoAddition(orderBuilder, user, restrictionCheckResult.Item1, restrictionCheckResult.Item2) && throwOnChanges) {
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                    throw new EntityModifiedException(orderBuilder.Id, $"Order #{orderBuilder.Number} ({orderBuilder}) has been changed according to the product auto-addition settings. " +
                                                                       "Call this method again if you are ok with that changes.");
                }

                try {
                    // A BillOperationException is rethrown as EntityUsingException with its
                    // message. The status is not saved in that case, so the order stays New.
                    Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects, null, null, null, null, true);
                }
                catch (BillOperationException ex) {
                    throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message);
                }

                // Waiting is set only after billing succeeded and is saved under the same lock.
                orderBuilder.Delivery.Status = DeliveryStatus.Waiting;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
            }
        }

        /// <summary>
        /// Moves a courier delivery from Waiting to OnWay once a courier is assigned and no
        /// extension objects.
        /// </summary>
        private void SendDelivery(IUser user, IDeliveryOrderEntity order) {
            Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");
            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                if (order.IsSelfService())
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). " +
                                                        "Only courier orders can be sent.");

                if (order.Delivery.Status != DeliveryStatus.Waiting)
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. " +
                                                        "Only waiting deliveries can be sent.");

                EditSessionWriter.CheckDeliveryCourierAssigned(order);

                // Any message returned by extension notifications aborts the send with
                // OperationCanceledException; all messages are joined with newlines.
                var msgs = Services.ApiExtensions.Notifications.OnBeforeDeliverySend(order, null);
                if (msgs.Count > 0)
                    throw new OperationCanceledException(string.Join(Environment.NewLine, msgs));

                // Runs before the bill print and the save, so it has already happened if either of
                // those later fails.
                Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);

                var orderBuilder = order.CreateBuilder();

                // The bill is reprinted only when the printed bill is marked not actual and bill
                // printing is not configured for order payment time.
                if (order.Delivery.IsPrintedBillActual == false && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT) {
                    PrintDeliveryBillInternal(user, orderBuilder);
                }

                // The send time uses local time and is saved together with the OnWay status.
                orderBuilder.Delivery.LastSendTime = DateTime.Now;
                orderBuilder.Delivery.Status = DeliveryStatus.OnWay;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Reverts a sent or waiting courier delivery by handing the order builder to
        /// Services.Deliveries.CancelSend. Unlike the preparation step, the permission here is
        /// checked before the lock is taken.
        /// </summary>
        private void CancelSend(IUser user, IDeliveryOrderEntity order) {
            if (Services.Config.DeliverySettings.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
                throw new NotSupportedException("Method CancelSend supported only for DeliveryPaymentTimeOption == BeforeClosing.");

            Log.Debug($"Canceling send delivery #{order.Number} ({order.Id})...");

            EditSessionWriter.CheckPermission(user, "cancel send", Permission.CAN_APPROVE_DELIVERY);

            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);

                if (order.IsSelfService())
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). " +
                                                        "Only courier orders can be cancel.");

                // Only Waiting, OnWay and ASSIGNED deliveries can have sending cancelled; any
                // other status throws InvalidOperationException naming the allowed statuses.
                if (order.Delivery.Status.NotIn(DeliveryStatus.Waiting, DeliveryStatus.OnWay, 
                        DeliveryStatus.ASSIGNED))
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. " +
                                                        $"Can cancel only in statuses: {DeliveryStatus.Waiting}, {DeliveryStatus.OnWay} or {DeliveryStatus.ASSIGNED}.");

                // The locked objects are passed on so the delivery service saves under this
                // method's lock.
                Services.Deliveries.CancelSend(order.CreateBuilder(), user, lockHolder.LockedObjects);
            }
        }
    }
}
