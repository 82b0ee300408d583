/*
 * Handles reserve cancellation and lookup, the rules for deleting an order, splitting an order
 * between cash registers, delivery opinions and preliminary orders, as one part of a partial
 * operation service class. Reserve cancellation and order splitting each take a lock on the entity
 * with GetLockSilent and confirm it with CheckLock. They then run permission and status checks,
 * and only after that build and save changes, passing the locked objects. CheckOrderCanBeDeleted
 * and NeedToCheckSession together decide whether an order may be removed, and reserve cancellation
 * reuses them for the order a reserve is bound to. The preliminary order methods check the number
 * and origin-name lengths and convert item lists before calling Services.PreliminaryOrders,
 * turning its exceptions into API exceptions.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using ILockable = Brarovo.CashServer.Services.Data.LockInfo.ILockable;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using OrderPaymentInfo = Brarovo.CashServer.Services.OrderPaymentInfo;
using IPreliminaryOrder = Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
    using DeviceException = IxteMexApiV7::IxteMex.Api.Exceptions.DeviceException;
    using ISurveyItem = Brarovo.CashServer.Services.Data.Survey.ISurveyItem;
    internal sealed partial class OperationServiceInternal :
        Api.Extensions.DisconnectableMarshalByRefObject,
        IOperationServiceInternal {

        /// <summary>
        /// Closes the reserve with the converted cancel cause and, if it is bound to an order,
        /// deletes that order, all under one lock on the reserve. Every check runs before anything
        /// is saved: the lock, the reserve edit permission, the reserve still being new, and the
        /// deletion rules for the linked order. So a failed check leaves both the reserve and the
        /// order untouched. The reserve is saved first, then the order is deleted, and both steps
        /// use the same locked objects.
        /// </summary>
        private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason) {
            using(var lockHolder = GetLockSilent(new ILockable[] { reserve })) {
                CheckLock(lockHolder);
                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // An OrderId of Guid.Empty means the reserve has no order, so the lookup is
                // skipped and order stays null.
                IBaseOrderEntity order = 
                    reserve.OrderId == Guid.Empty ? null : Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
                if(order != null) {
                    // Checking the order here, before the reserve is saved, keeps a reserve from
                    // being closed while its order cannot be removed.
                    CheckOrderCanBeDeleted(order, user);
                }

                var builder = reserve.CreateBuilder();
                builder.Status = ReserveStatus.Closed;
                builder.CancelCause = reason.ConvertCancelCause();
                EditSessionWriter.UpdateReserveModificationInfo(builder, user);
                builder.ToReserve().Save(lockHolder.LockedObjects);

                if(order != null) {
                    DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Returns null when no reserve has this external id and the reserve itself when exactly
        /// one does. When two or more share the id, it logs a warning listing all of them and
        /// throws InvalidOperationException. Guid.Empty is rejected up front with
        /// ArgumentException, before any lookup.
        /// </summary>
        private IReserveEntity TryGetReserveByExternalId(Guid externalId) {
            if(externalId == Guid.Empty) {
                throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", "externalId");
            }

            var reservesWithSameExternalId = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);
            switch(reservesWithSameExternalId.Count) {
            case 0:
                return null;
            case 1:
                return reservesWithSameExternalId.Single();
            default:
                Log.Warn(string.Format("Plugin {0} is trying to get reserve by external id {1}, but this call is ambiguous, {2} reserves have the same external id: {3}",
                    plugin.Name, externalId, reservesWithSameExternalId.Count, reservesWithSameExternalId.Join(", ", id => id.ToString())));
                throw new InvalidOperationException(string.Format("There are {0} reserves with external id {1}. Use {2} to find all of them.",
                    reservesWithSameExternalId.Count, externalId, "GetReserves"));
            }
        }

        /// <summary>
        /// Throws on the first rule that fails, in this order: access permissions, printed included
        /// items, processed payments, station and cafe-session conditions, the permission for
        /// unprinted items, and finally prepay. Passing checkSession as false skips only the
        /// waiter-station and cafe-session checks.
        /// </summary>
        private static void CheckOrderCanBeDeleted([NotNull] IBaseOrder order, [NotNull] IUser user, bool checkSession = true) {
            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // Only included items are checked here, so an order whose printed items have all been
            // removed gets past this rule.
            if(Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime.HasValue)) {
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
            }

            if(Services.Orders.DoesOrderHaveProcessedPayments(order)) {
                throw new ConstraintViolationException("Cannot delete order with processed payments.");
            }

            // NeedToCheckSession decides whether the order has state that ties deletion to an open
            // session on the cash server station.
            if(NeedToCheckSession(order, checkSession)) {
                if(Services.LocalDevices.IsWaiterStation) {
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");
                }

                if(!Services.CafeSessions.IsAllCafeSessionsOpen) {
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
                }
            }

            // Unprinted items do not block deletion by themselves, but they require the
            // CAN_DELETE_NOT_PRINTED_ITEMS permission. This check uses order.Items, not the
            // included-items query used above.
            if(order.Items.Any(i => !i.PrintTime.HasValue)) {
                EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            // Any prepay sum above zero blocks deletion; an order with a prepay sum of exactly 0
            // passes this rule.
            if(order.GetPrepaySum() > 0m) {
                throw new ConstraintViolationException("Cannot delete order with prepay.");
            }
        }

        /// <summary>
        /// Returns false when the caller turned the check off, and true for any prepaid order
        /// whatever its items. Otherwise it returns true only if the order has current or removed
        /// items and the orders service says it cannot be deleted outside a session. For example,
        /// an order that is not prepaid and has no items and no removed items returns false, so the
        /// station and session checks are skipped.
        /// </summary>
        private static bool NeedToCheckSession([NotNull] IBaseOrder order, bool checkSession) {
            if(!checkSession) {
                return false;
            }

            if(order.WasPrepaid) {
                return true;
            }

            return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order);
        }

        /// <summary>
        /// Returns the non-deleted payment types for which IsPayOnWaiterAllowed(false) is true.
        /// </summary>
        private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser() {
            return
                Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
                    .Where(p => p.IsPayOnWaiterAllowed(false));
        }

        private static decimal GetPrice(
            [NotNull] IProduct product, [CanBeNull] IProductSize productSize, [CanBeNull] IClientPriceCategory priceCategory, DateTime pricingTime) {
            // Passes null as the fourth argument of PriceList.GetPrice; every other argument is
            // forwarded unchanged.
            return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
        }

        [NotNull, ItemNotNull]
        private static IEnumerable<IProductSize> GetProductScaleSizes([NotNull] IProductScale scale) {
            // Sizes are matched to the scale with ReferenceEquals, so the caller must pass the
            // same scale instance the entity store returns; a different object with equal data
            // matches no size.
            return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => ReferenceEquals(size.Scale, scale));
        }

        [NotNull, ItemNotNull]
        private static List<List<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem>> GetOrderItemProductGroups([NotNull] IBaseOrderEntity order) {
            // Items are first grouped by guest and then split into mix groups within each guest,
            // so items of different guests never share an inner list. Each cooking item is
            // projected using the projector's prices, discounts and taxes for this order, and the
            // result holds one inner list per mix group.
            var projector = new Projector();
            return
                order.Items
                    .GroupBy(orderItem => orderItem.GuestId)
                    .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>())
                    .Select(
                        (mixGroup) =>
                            mixGroup
                                .Select(
                                    (ICookingOrderItem orderItem) =>
                                        projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]))
                                .ToList())
                    .ToList();
        }

        /// <summary>
        /// Returns the order itself as the only element when splitting does not apply: on a waiter
        /// station, when the group configuration does not ask for a split, or when the order has no
        /// included items. Otherwise it gets the payment info list from the orders service under
        /// the lock and turns each builder into an order. Orders that are not open, that have a
        /// fiscalization error, or that are delivery orders are rejected before any of this.
        /// </summary>
        private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order) {
            using(var lockHolder = GetLockSilent(new ILockable[] { order })) {
                CheckLock(lockHolder);
                
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                if(order is IDeliveryOrder) {
                    throw new ConstraintViolationException("Cannot split delivery order.");
                }

                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                if(Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters || Services.Orders.GetIncludedItems(order).IsEmpty()) {
                    return order.AsSequence();
                }
                ICashRegister cashRegisterForReturnFiscalCheque = null;
                // An order fiscalized before payment that still needs a split must have a cash
                // register for the return fiscal cheque, or the split is refused. In every other
                // case null is passed on as the register.
                if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id)) {
                    cashRegisterForReturnFiscalCheque = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
                    if (cashRegisterForReturnFiscalCheque == null) {
                        throw new ConstraintViolationException($"Fiscalized order {order.Id} cannot be splited. " +
                                                               "Cash register for return fiscal cheque is not found.");
                    }
                }

                IReadOnlyCollection<OrderPaymentInfo> ordersPaymentInfo;

                try {
                    ordersPaymentInfo = Services.Orders.GetOrdersList(orderBuilder, user, null, true, lockHolder.LockedObjects, Common.PluginCallerDeterminator.Instance,
                                                                      cashRegisterForReturnFiscalCheque);
                } catch (CashRegisterOperationException err) {
                    throw new DeviceException($"Fiscalized order {order.Id} cannot be splited. {err.Message}");
                }

                // The orders are built while the lock taken at the start of this method is still
                // held; the payment locks of the resulting orders are released after that.
                var splitOrders = ordersPaymentInfo.Select(pi => pi.OrderBuilder.ToBaseOrder()).ToList();
                ordersPaymentInfo.ForEach(pi => pi.Dispose());
                return splitOrders;
            }
        }

        /// <summary>
        /// Runs the same status checks as the split method but takes no lock and changes nothing.
        /// The three short-circuit conditions match the split method and return CheckIsNotRequired
        /// with the default point of sale. Otherwise the included items are mapped to cash
        /// registers through the cooking-place-type mapping, and the model factory builds the
        /// payment infos from that mapping.
        /// </summary>
        private CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order) {

            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            var projector = new Projector();
            if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters || Services.Orders.GetIncludedItems(order).IsEmpty()) {
                return new CheckSplitResultDto() { CheckSplitRequiredResult = CheckSplitRequiredResult.CheckIsNotRequired, PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale) };
            }

            var group = Services.Config.Group.Current;
            var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
            var productToCashRegisterMapping = Services.Orders.GetIncludedItems(order).SelectMany(
                    product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));


            var paymentMultiselectModel = ModelFactoryForApi.Instance
                                                            .GetMultiCashRegistersPaymentModeSelectionForApi(group,
                                                                                                             productToCashRegisterMapping, order);

            // Two or more payment infos mean the payment spans several registers, so no single
            // point of sale is returned. The group setting decides whether the cashier is asked to
            // choose or multi-register payment is used directly.
            if (paymentMultiselectModel.PaymentInfos.Count >= 2) {
                CheckSplitRequiredResult result = group.AskCashierForMultiCashRegisterPayment
                                                                          ? CheckSplitRequiredResult.CashierSelectionRequired
                                                                          : CheckSplitRequiredResult.UseMultiCashregisterPayment;
                return new CheckSplitResultDto() {CheckSplitRequiredResult = result, PointOfSale = null};
            }
            else {
                // Single() throws if the model has no payment infos, so this branch expects
                // exactly one.
                var singleCashRegister = paymentMultiselectModel.PaymentInfos.Single().CashRegister;
                var pointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(singleCashRegister);
                return new CheckSplitResultDto() { CheckSplitRequiredResult = CheckSplitRequiredResult.CheckIsNotRequired, PointOfSale = projector.CreateFrom(pointOfSale) };
            }
        }

        /// <summary>
        /// Checks that every mark lies between 0 and 100 inclusive and that every key is the id of
        /// a non-deleted survey item. It then queues a CustomerOpinion for update instead of saving
        /// it directly. All invalid marks are reported together; for example, a mark of 101 throws
        /// ArgumentOutOfRangeException whose value lists "&lt;id: …, mark: 101&gt;". The delivery
        /// id itself is not checked here.
        /// </summary>
        private static void ChangeDeliveryOpinion(Guid deliveryId, [NotNull] string opinionComment, [NotNull] IDictionary<Guid, int> marks) {
            var incorrectMarks = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
            if(incorrectMarks.Any()) {
                throw new ArgumentOutOfRangeException("marks", incorrectMarks.Select(mark => string.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value)).Join("; "), "There are marks with incorrect values.");
            }

            var surveyItemsIds = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
            var incorrectSurveyItemsIds = marks.Select(mark => mark.Key).Except(surveyItemsIds).ToArray();
            if(incorrectSurveyItemsIds.Any()) {
                throw new ArgumentException("Missing survey items: " + incorrectSurveyItemsIds.Select(i => i.ToString()).Join("; ") + ".");
            }

            var opinion = new CustomerOpinion(deliveryId, opinionComment, marks);
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(opinion);
        }

        private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders() {
            // Orders flagged as deleted are filtered out, so the result holds only live
            // preliminary orders.
            return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
        }

        /// <summary>
        /// A missing or deleted order throws EntityNotFoundException, which is tagged with the API
        /// preliminary-order interface type.
        /// </summary>
        private static IPreliminaryOrder GetPreliminaryOrderById(Guid id) {
            var order = TryGetPreliminaryOrderById(id);

            if(order == null) {
                throw new EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }

            return order;
        }

        [CanBeNull]
        private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id) {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
            // A deleted order is treated the same as a missing one and gives null.
            return order == null || order.Deleted ? null : order;
        }

        /// <summary>
        /// Number and origin name are checked before the items are converted, so a bad name fails
        /// even when the product list is null. A null product list throws ArgumentNullException
        /// from the conversion, while a null number or origin name passes the checks.
        /// </summary>
        private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products) {
            CheckPreliminaryOrderNumber(number);
            CheckPreliminaryOrderOriginName(originName);

            var productItems = ConvertPreliminaryOrderItems(products);

            var order = Services.PreliminaryOrders.CreateOrder(number, originName, productItems);

            return order;
        }

        /// <summary>
        /// Deleting an order that is missing or already deleted returns quietly, so repeated calls
        /// do not fail.
        /// </summary>
        private static void DeletePreliminaryOrder(Guid orderId) {
            var cashServerEntity = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);

            if(cashServerEntity == null || cashServerEntity.Deleted) {
                return;
            }

            Services.PreliminaryOrders.DeleteOrder(cashServerEntity);
        }

        /// <summary>
        /// Unlike deletion, a missing or deleted order throws EntityNotFoundException.
        /// OrderWasDeletedException from the service means the order was deleted after the lookup
        /// and is reported as not found. ProductNotFoundException and RemoteCallException become
        /// PreliminaryOrderEditTemporaryUnavailableException, which keeps the original message.
        /// </summary>
        private void ChangePreliminaryOrder(Guid orderId, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts) {
            var cashServerEntity = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);

            if(cashServerEntity == null || cashServerEntity.Deleted) {
                throw new EntityNotFoundException(orderId, typeof(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }

            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);

            var productItems = ConvertPreliminaryOrderItems(newProducts);

            try {
                Services.PreliminaryOrders.ChangeOrder(cashServerEntity, newNumber, newOriginName, productItems);
            } catch (OrderWasDeletedException) {
                throw new EntityNotFoundException(cashServerEntity.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            } catch (ProductNotFoundException e) {
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            } catch (RemoteCallException e) {
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            }
        }

        private static Guid GetPreliminaryOrderSource(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order) {
            // The source of a preliminary order is its own Id.
            return order.Id;
        }

        private static void CheckPreliminaryOrderNumber([CanBeNull] string number) {
            // With a null number, number?.Length is null and the comparison is false, so null
            // passes. The limit is inclusive: 50 characters pass and 51 throw.
            if(number?.Length > 50) {
                throw new ConstraintViolationException(
                    "Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
                    50, number, number.Length);
            }
        }

        private static void CheckPreliminaryOrderOriginName([CanBeNull] string originName) {
            // Null means no origin name and is allowed, but an empty or whitespace-only string is
            // rejected. At most 20 characters are allowed, so 21 throws.
            if(originName == null) {
                return;
            }

            if(string.IsNullOrWhiteSpace(originName)) {
                throw new ConstraintViolationException("Origin name must be non-empty string.");
            }

            if(originName.Length > 20) {
                throw new ConstraintViolationException(
                    "Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
                    20, originName, originName.Length);
            }
        }

        /// <summary>
        /// Each input item is converted into the same index of the result, so an empty list gives
        /// an empty array; a null list throws ArgumentNullException.
        /// </summary>
        private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(IReadOnlyList<PreliminaryOrderItemProduct> productsItems) {
            if(productsItems == null) {
                throw new ArgumentNullException("productsItems");
            }

            var result = new PreliminaryOrderProductItem[productsItems.Count];

            for(var i = 0; i < productsItems.Count; i++) {
                result[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
            }

            return result;
        }
    }
}
