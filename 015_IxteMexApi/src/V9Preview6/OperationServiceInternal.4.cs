/*
 * Implements order, reserve and preliminary-order operations for the plugin API. These cover
 * deleting orders, cancelling reserves, splitting an order between cash registers, checking
 * whether a split is needed, recording delivery opinions, and price and menu lookups. Each
 * mutating operation takes a lock with GetLockSilent, checks it with CheckLock, runs permission
 * and state checks, then writes through builders using the holder's LockedObjects, and disposes
 * the holder in finally. DeleteOrder and CancelReserve share CheckOrderCanBeDeleted and
 * DeleteOrderImpl, so direct deletion and deletion of a reserve's bound order obey the same rules.
 * Read-only helpers delegate to the Services facade and, where API types are returned, convert
 * results with Projector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data.Exceptions;
using Brarovo.Framework.Security;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Configuration.Orders;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.DataTransferObjects.PaymentItem;
using IxteMex.Api.Data.Display;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.View.Selectors;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Data.Reports;
using Brarovo.Data.Security;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.V9Preview6.Data;
using IxteMex.Api.V9Preview6.Editors;
using IxteMex.Api.V9Preview6.Extensions;
using IxteMex.Common;
using IxteMex.Common.MarkupSource;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;

namespace IxteMex.Api.V9Preview6
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Deletes a non-delivery order that is not bound to an existing reserve. All checks run
        /// under the order's lock before DeleteOrderImpl writes anything.
        /// </summary>
        private void DeleteOrder(IUser user, IBaseOrderEntity order)
        {
            // Rejected before any lock is taken, so delivery orders never reach the lock or
            // deletion checks.
            if (order is IDeliveryOrder)
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", nameof(CancelNewDelivery));

            // The finally block disposes with a null-conditional call, so it only disposes a
            // holder that was actually returned.
            ILockHolder lockHolder = GetLockSilent(order);
            try
            {
                CheckLock(lockHolder);

                // Both conditions must hold. An order whose ReserveId points to a reserve that can
                // no longer be found is still deleted directly.
                if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
                    throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", nameof(CancelReserve));

                CheckOrderCanBeDeleted(order, user);

                // Passing the held LockedObjects token makes the service delete run under the lock
                // taken above, not under a new one.
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
            finally
            {
                lockHolder?.Dispose();
            }
        }

        /// <summary>
        /// Shared delete step for DeleteOrder and CancelReserve. The caller supplies the builder
        /// and lock token. A DeleteOperationException from the order service is rethrown as
        /// EntityUsingException carrying the order id. cancellationParams defaults to null for
        /// plain deletions.
        /// </summary>
        private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token,
            DeliveryCancellationParams cancellationParams = null)
        {
            // Only prepay payments stay on the builder. For example, one prepay and two regular
            // payments leave just the prepay before the service delete is called.
            orderBuilder.Payments.RemoveAll(i => !i.Prepay);

            try
            {
                // Permission failures raised through this checker surface as
                // PermissionDeniedException with the checker's message.
                var permissionChecker = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));
                Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token,
                    user, permissionChecker, ServiceBackgroundRunner.Silent, null,
                    PluginCallerDeterminator.Instance, true, false, null, true, null);
            }
            catch (DeleteOperationException e)
            {
                // Prefixes the service message so the caller sees both the operation and the
                // cause.
                throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
            }
        }

        /// <summary>
        /// Cancels a reserve that is still in New status and deletes its bound order, if it has
        /// one, under the same lock token. Every check, including whether the order can be deleted,
        /// runs before any write. If that order cannot be deleted, the reserve is left unchanged.
        /// </summary>
        private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
        {
            ILockHolder lockHolder = GetLockSilent(reserve);
            try
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // An empty OrderId means the reserve has no bound order, and no lookup is made.
                var order = reserve.OrderId == Guid.Empty
                    ? null
                    : Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
                if (order != null)
                {
                    CheckOrderCanBeDeleted(order, user);
                }

                var builder = reserve.CreateBuilder();
                builder.Status = ReserveStatus.Cancelled;
                // Converts the API cancel reason into the reserve's own cancel cause value.
                builder.CancelCause = reason.ConvertCancelCause();
                EditSessionWriter.UpdateReserveModificationInfo(builder, user);

                // The reserve is saved as Cancelled before the order is deleted. If
                // DeleteOrderImpl then throws, the reserve has already been saved.
                builder.ToReserve().Save(lockHolder.LockedObjects);

                if (order != null)
                {
                    DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
                }
            }
            finally
            {
                lockHolder?.Dispose();
            }
        }

        /// <summary>
        /// Looks up reserves by external id. It returns null for no match and the reserve for
        /// exactly one match. For two or more matches it logs a warning listing them, then throws
        /// InvalidOperationException pointing to GetReserves. An empty external id is rejected up
        /// front with ArgumentException.
        /// </summary>
        private IReserveEntity TryGetReserveByExternalId(Guid externalId)
        {
            if (externalId == Guid.Empty)
                throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", nameof(externalId));

            var reserves = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);
            switch (reserves.Count)
            {
                case 0:
                    return null;
                case 1:
                    return reserves.Single();
                default:
                    Log.Warn($"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, " +
                        $"but this call is ambiguous, {reserves.Count} reserves have the same external id: " +
                        $"{reserves.Join(", ", id => id.ToString())}");
                    throw new InvalidOperationException($"There are {reserves.Count} reserves with external id {externalId}. Use {nameof(GetReserves)} to find all of them.");
            }
        }

        /// <summary>
        /// Throws on the first failed rule, in this order: already deleted, no access, printed
        /// included items, processed payments, session rules, missing permission for unprinted
        /// items, then a positive prepay sum. Passing checkSession as false skips only the station
        /// and cafe-session rules.
        /// </summary>
        private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true)
        {
            if (order.Status == OrderStatus.Deleted)
                throw new EntityUsingException(order.Id, "Cannot delete already deleted order.");
            
            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // Only included items are checked here. Any included item with a print time blocks
            // deletion outright.
            if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime.HasValue))
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");

            if (Services.Orders.DoesOrderHaveProcessedPayments(order))
                throw new ConstraintViolationException("Cannot delete order with processed payments.");

            // The waiter-station and cafe-session rules apply only when NeedToCheckSession returns
            // true.
            if (NeedToCheckSession(order, checkSession))
            {
                if (Services.LocalDevices.IsWaiterStation)
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");

                if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
            }

            // This checks order.Items rather than included items. A single unprinted item requires
            // the CAN_DELETE_NOT_PRINTED_ITEMS permission.
            if(order.Items.Any(i => !i.PrintTime.HasValue)) EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);

            // Because this check comes last, a prepaid order that also breaks an earlier rule
            // reports that earlier rule instead.
            if (order.GetPrepaySum() > 0)
                throw new ConstraintViolationException("Cannot delete order with prepay.");
        }

        /// <summary>
        /// Returns false when checkSession is false. Otherwise it returns true for any prepaid
        /// order, and for other orders only when they have current or removed items and the order
        /// service says they cannot be deleted out of session. For example, an unpaid order with no
        /// items and no removed items needs no session check.
        /// </summary>
        private static bool NeedToCheckSession(IBaseOrder order, bool checkSession)
        {
            if (!checkSession)
            {
                return false;
            }
            if (order.WasPrepaid)
            {
                return true;
            }
            return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order);
        }

        /// <summary>
        /// Payment types that are not deleted and for which IsPayOnWaiterAllowed(false) holds.
        /// </summary>
        private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.IsPayOnWaiterAllowed(false));
        }

        /// <summary>
        /// Price from the price list at the given time for the product, size and client price
        /// category. No price-list override is passed, so the service picks the price list itself.
        /// </summary>
        private static decimal GetPrice(
            IProduct product,
            IProductSize productSize,
            IClientPriceCategory priceCategory,
            DateTime pricingTime)
        {
            return Services.PriceList.GetPrice(
                product: product,
                productSize: productSize,
                clientPriceCategory: priceCategory,
                priceListIdOverride: null,
                pricingTime: pricingTime);
        }

        /// <summary>
        /// Same lookup pattern as GetPrice, but it answers whether the product and size are in the
        /// menu for the given restaurant section.
        /// </summary>
        private static bool GetIncludedInMenu(
                IProduct product,
                IProductSize productSize,
                IRestaurantSection restaurantSection,
                IClientPriceCategory priceCategory,
                DateTime pricingTime)
        {
            return Services.PriceList.GetIncludedInMenu(
                product: product,
                productSize: productSize,
                restaurantSection: restaurantSection,
                clientPriceCategory: priceCategory,
                priceListIdOverride: null,
                pricingTime: pricingTime);
        }

        /// <summary>
        /// Not-deleted product sizes whose Scale is the given scale.
        /// </summary>
        private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
        {
            return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
        }

        /// <summary>
        /// Groups the order's items by guest, splits each guest's items into mix groups, and
        /// projects every item in a mix group into an API cooking item. The result has one inner
        /// list per mix group across all guests. One Projector supplies the order's prices and
        /// discounts for every item.
        /// </summary>
        private static List<List<Api.Data.Orders.IOrderCookingItem>> GetOrderItemProductGroups([NotNull] IBaseOrderEntity order)
        {
            var projector = new Projector();
            return (from itemsOfGuest in order.Items.GroupBy(orderItem => orderItem.GuestId)
                from mixGroup in itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>()
                select mixGroup.Select(orderItem => projector.CreateFrom(
                    orderItem,
                    order,
                    projector.OrdersPrices[order],
                    projector.OrdersDiscounts[order])).ToList()).ToList();
        }


        /// <summary>
        /// Splits an open, non-delivery order into one order per cash register. It returns the
        /// original order unchanged on a waiter station, when the group does not require splitting,
        /// or when there are no included items. Otherwise each resulting payment's new preliminary
        /// order is saved under the held lock, and the resulting orders are returned.
        /// </summary>
        private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order)
        {
            ILockHolder lockHolder = GetLockSilent(order);
            try
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                // Delivery orders are refused only after the lock, status and fiscalization checks
                // have passed.
                if (order is IDeliveryOrder)
                    throw new ConstraintViolationException($"Cannot split delivery order.");

                var baseOrderBuilder = order.CreateBuilder();
                // Access is checked on the builder, which is also the object handed to
                // GetOrdersList.
                EditSessionWriter.CheckOrderAccessPermissions(baseOrderBuilder, user);

                if (Services.LocalDevices.IsWaiterStation ||
                    !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
                    Services.Orders.GetIncludedItems(order).IsEmpty())
                {
                    return order.AsSequence();
                }

                ICashRegister cashRegister = null;
                // A return cash register is needed only for an order fiscalized before payment
                // that must be split. It stays null otherwise.
                if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id))
                {
                    cashRegister = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
                    if (cashRegister == null)
                    {
                        throw new ConstraintViolationException(
                            $"Fiscalized order {order.Id} cannot be splited. Cash register for return fiscal cheque is not found.");
                    }
                }

                IReadOnlyCollection<OrderPaymentInfo> payments;
                try
                {
                    payments = Services.Orders.GetOrdersList(
                        baseOrderBuilder,
                        user,
                        null,
                        true,
                        lockHolder.LockedObjects,
                        PluginCallerDeterminator.Instance,
                        cashRegister);
                }
                catch (CashRegisterOperationException e)
                {
                    // Cash-register failures during the split are reported as DeviceException
                    // naming the order.
                    throw new DeviceException($"Fiscalized order {order.Id} cannot be splited. {e.Message}");
                }

                // Saves each new preliminary order with the held lock token before the lock is
                // released in finally.
                payments.ForEach(p => Services.PreliminaryOrders.Save(p.NewPreliminaryOrder, lockHolder.LockedObjects));
                return payments.Select(p => p.Order);
            }
            finally
            {
                lockHolder?.Dispose();
            }
        }

        /// <summary>
        /// Decides whether paying the order requires a split, without changing anything. The three
        /// short-circuit conditions are the same as in SplitOrderBetweenCashRegisters and give
        /// NotRequired with the station's default point of sale. Otherwise included items are
        /// mapped to cash registers through the cooking-place-type mapping. Two or more payment
        /// infos mean a split is needed; exactly one gives NotRequired with that register's point
        /// of sale.
        /// </summary>
        private CheckSplitResultDto NeedToSplitOrderBeforePayment([NotNull] IBaseOrder order)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

            var projector = new Projector();

            if (Services.LocalDevices.IsWaiterStation ||
                !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
                Services.Orders.GetIncludedItems(order).IsEmpty())
            {
                return new CheckSplitResultDto
                {
                    CheckSplitRequiredResult = Api.Data.Orders.CheckSplitRequiredResult.NotRequired,
                    PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale),
                };
            }

            var group = Services.Config.Group.Current;

            var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
            var productCashRegisters = Services.Orders.GetIncludedItems(order).SelectMany(product =>
                    product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));

            var multiCashRegistersPaymentModeSelectionModel = ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(
                group, productCashRegisters, order);

            // With two or more registers, the group setting chooses between asking the cashier and
            // always splitting, and no point of sale is returned.
            if (multiCashRegistersPaymentModeSelectionModel.PaymentInfos.Count >= 2)
            {
                var result = group.AskCashierForMultiCashRegisterPayment
                    ? Api.Data.Orders.CheckSplitRequiredResult.AskMulticheckPaymentMode
                    : Api.Data.Orders.CheckSplitRequiredResult.AlwaysSplit;
                return new CheckSplitResultDto
                {
                    CheckSplitRequiredResult = result,
                    PointOfSale = null,
                };
            }

            // Single throws if the model has no payment infos, and this line is reached only when
            // the count is below two.
            var cashRegister = multiCashRegistersPaymentModeSelectionModel.PaymentInfos.Single().CashRegister;
            // The lookup may yield no point of sale for the register; whatever it returns is
            // passed to the projector as is.
            var pointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister);
            return new CheckSplitResultDto
            {
                CheckSplitRequiredResult = Api.Data.Orders.CheckSplitRequiredResult.NotRequired,
                PointOfSale = projector.CreateFrom(pointOfSale),
            };
        }

        /// <summary>
        /// Validates and queues a customer opinion for a delivery. Every mark must be between 0 and
        /// 100 inclusive; for example, -1 and 101 are both rejected, and all bad marks are listed
        /// in the exception. Every mark key must be the id of a survey item that is not deleted.
        /// The opinion is then added to the update queue rather than saved here.
        /// </summary>
        private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks)
        {
            var wrongMark = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
            if (wrongMark.Any())
            {
                throw new ArgumentOutOfRangeException(
                    nameof(marks),
                    wrongMark.Select(mark => $"<id: {mark.Key}, mark: {mark.Value}>").Join("; "),
                    "There are marks with incorrect values.");
            }

            var surveys = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);

            var surveyItems = marks.Select(mark => mark.Key).ToArray();

            // Except leaves the keys that match no non-deleted survey item; any such key fails the
            // call.
            var missingSurveys = surveyItems.Except(surveys).ToArray();
            if (missingSurveys.Any())
            {
                throw new ArgumentException("Missing survey items: " + missingSurveys.Select(i => i.ToString()).Join("; ") + ".");
            }

            var customerOpinion = new CustomerOpinion(deliveryId, opinionComment, marks);
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(customerOpinion);
        }

        [CanBeNull]
        private static Api.Data.Organization.IPointOfSale TryGetPointOfSaleByCookingPlaceType(
            [NotNull] ICookingPlaceType cookingPlaceType)
        {
            // Looks up the point of sale mapped to the cooking place type in the current group. It
            // returns null when there is no mapping, and the projected point of sale otherwise.
            if (cookingPlaceType == null) { throw new ArgumentNullException(nameof(cookingPlaceType)); }

            return Services.Config.Group.Current.GetCookingPlaceTypeToPointOfSaleMapping().TryGetValue(cookingPlaceType, out IPointOfSale pointOfSale)
                ? new Projector().CreateFrom(pointOfSale)
                : null;
        }

        /// <summary>
        /// Preliminary orders not marked deleted.
        /// </summary>
        private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders()
        {
            return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
        }

        private static IPreliminaryOrder GetPreliminaryOrderById(Guid id)
        {
            IPreliminaryOrder preliminaryOrder = TryGetPreliminaryOrderById(id);

            // Missing and deleted preliminary orders both end in EntityNotFoundException.
            return preliminaryOrder ?? throw new EntityNotFoundException(id, typeof(Api.Data.PreliminaryOrders.IPreliminaryOrder));
        }

        /// <summary>
        /// Returns null both when no preliminary order has the id and when it is marked deleted, so
        /// deleted ones look absent to callers.
        /// </summary>
        [CanBeNull]
        private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id)
        {
            var preliminaryOrder = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
            return preliminaryOrder == null || preliminaryOrder.Deleted ? null : preliminaryOrder;
        }
    }
}
