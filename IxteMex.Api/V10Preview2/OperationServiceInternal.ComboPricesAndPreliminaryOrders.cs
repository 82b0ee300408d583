/*
 * Handles reserve cancellation and lookup, deletion checks for orders, splitting an order between
 * cash registers, price-list lookups for products and combo items, delivery customer opinions, and
 * preliminary orders. Most helpers are thin calls into the static Services facade. The two methods
 * that change several entities, CancelReserve and SplitOrderBetweenCashRegisters, first take a
 * lock with GetLockSilent and check it with CheckLock. They then run every validation before
 * changing anything, and pass lockHolder.LockedObjects to the save or split calls.
 * CheckOrderCanBeDeleted holds the deletion rules, and CancelReserve applies them to a reserve's
 * linked order before cancelling the reserve.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Common.MvcFramework;
using CheckSplitRequiredResult = IxteMexApiV10::IxteMex.Api.Data.Orders.CheckSplitRequiredResult;
using CheckSplitResultDto = IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto;
using IOrderCookingItem = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem;
using PreliminaryOrderItemProduct = IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct;
using ReserveCancelReason = IxteMexApiV10::IxteMex.Api.Data.Brd.ReserveCancelReason;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Cancels a reserve and deletes its linked order, if it has one. Every permission, status
        /// and deletability check runs before the reserve is saved, so a failing check throws and
        /// leaves both the reserve and the order unchanged.
        /// </summary>
        private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
        {
            using (var lockHolder = GetLockSilent(reserve))
            {
                // The lock result is checked before any permission or status check, so validation
                // and the later save happen under the same lock.
                CheckLock(lockHolder);

                EditSessionWriter.CheckReserveEditPermission(user);

                EditSessionWriter.CheckReserveStatusIsNew(
                    reserve.Status);

                // An empty OrderId means the reserve has no order, so order stays null and both
                // order steps below are skipped.
                var order = reserve.OrderId != Guid.Empty
                    ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId)
                    : null;

                if (order != null)
                {
                    // The order is validated here, before the reserve builder is touched. Without
                    // this early check, the reserve could be saved as cancelled while deleting its
                    // order then failed.
                    CheckOrderCanBeDeleted(order, user);
                }

                var reserveBuilder = reserve.CreateBuilder();

                reserveBuilder.Status = Brarovo.CashServer.Services.Data.ReserveStatus.Cancelled;
                // The API-level reason is converted into the server's cancel cause, which is
                // stored next to the Cancelled status.
                reserveBuilder.CancelCause = reason.ConvertCancelCause();

                EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);

                // The reserve is saved before the order is deleted, and both use the locked
                // objects held by lockHolder.
                reserveBuilder.ToReserve()
                    .Save(lockHolder.LockedObjects);

                if (order != null)
                {
                    DeleteOrderImpl(user,
                                    order.CreateBuilder(),
                                    lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Returns null when no reserve has this external id, the reserve when exactly one has it,
        /// and throws when several share it. An empty Guid is rejected first, because many reserves
        /// may carry it.
        /// </summary>
        private IReserveEntity TryGetReserveByExternalId(Guid externalId)
        {
            if (externalId == Guid.Empty)
            {
                throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", "externalId");
            }

            var reserves = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);
            switch (reserves.Count)
            {
                case 0:
                    return null;
                case 1:
                    return reserves.Single();
                default:
                    // The ambiguous case is logged with the calling plugin's name and the clashing
                    // reserves, then reported to the caller. The message names GetReserves, which
                    // returns every match instead of one.
                    Log.Warn(string.Format("Plugin {0} is trying to get reserve by external id {1}, but this call is ambiguous, {2} reserves have the same external id: {3}",
                        plugin.Name, externalId, reserves.Count, reserves.Join(", ", id => id.ToString())));

                    throw new InvalidOperationException(
                        String.Format("There are {0} reserves with external id {1}. Use {2} to find all of them.",
                                      reserves.Count, externalId, nameof(IOperationService.GetReserves)));
            }
        }

        /// <summary>
        /// Runs the deletion checks in a fixed order, and the first one that fails throws: already
        /// deleted, access permission, printed included items, processed payments, station and
        /// session state, the permission for unprinted items, and prepay. Passing checkSession as
        /// false skips only the station and session checks.
        /// </summary>
        private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true)
        {
            if (order.Status == OrderStatus.DELETED)
            {
                throw new Exceptions.EntityUsingException(order.Id, "Cannot delete already deleted order.");
            }

            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // An included item with a print time blocks deletion, whatever permissions the user
            // holds.
            if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime != null))
            {
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
            }

            if (Services.Orders.DoesOrderHaveProcessedPayments(order))
            {
                throw new ConstraintViolationException("Cannot delete order with processed payments.");
            }

            // On this path the order must be deleted from a cash server station, and every cafe
            // session must be open.
            if (NeedToCheckSession(order, checkSession))
            {
                if (Services.LocalDevices.IsWaiterStation)
                {
                    throw new ConstraintViolationException(
                        "Cannot delete order with new or deleted items on waiter station. Need cash server station.");
                }

                if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                {
                    throw new ConstraintViolationException(
                        "Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
                }
            }

            // An item with no print time does not block deletion. It only requires the user to
            // hold CAN_DELETE_NOT_PRINTED_ITEMS.
            if (order.Items.Any(i => i.PrintTime == null))
            {
                EditSessionWriter.CheckPermission(
                    user,
                    "delete order with not printed items",
                    Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            // Any prepay sum above zero blocks deletion, even after all the checks above have
            // passed.
            if (order.GetPrepaySum() > 0)
            {
                throw new Exceptions.ConstraintViolationException("Cannot delete order with prepay.");
            }
        }

        /// <summary>
        /// Decides whether the station and session checks apply. Disabled checking gives false and
        /// a prepaid order gives true. Otherwise it gives true only when the order has current or
        /// removed items and the orders service refuses deletion outside a session. For example, an
        /// order with no items and no removed items gives false.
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

            return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0)
                   && !Services.Orders.CanDeleteOutOfSession(order);
        }

        /// <summary>
        /// Picks the payment types that are not deleted and allow paying out on a waiter.
        /// </summary>
        private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
                   .Where(p => p.IsPayOnWaiterAllowed());
        }

        /// <summary>
        /// Passes null for the fourth price-list argument, so the price depends only on product,
        /// size, price category and time.
        /// </summary>
        private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
        }

        /// <summary>
        /// Builds a combo price-list key from product, size, combo group and combo size id, using a
        /// null size id when comboSize is null. The price is nullable, so a caller can tell a
        /// missing combo price from a zero price.
        /// </summary>
        private static decimal? GetComboItemPrice(IProduct product, IProductSize productSize, Guid comboGroupId,
                                                  IProductSize comboSize, IClientPriceCategory priceCategory,
                                                  DateTime pricingTime)
        {
            var key = new Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey(product, productSize, comboGroupId, comboSize?.Id);
            return Services.PriceList.GetComboItemPrice(key, priceCategory, pricingTime);
        }

        /// <summary>
        /// Uses the same key as GetComboItemPrice. A null result separates "no entry" from an
        /// explicit included or excluded flag.
        /// </summary>
        private static bool? GetComboItemIncludedInMenu(IProduct product, IProductSize productSize, Guid comboGroupId,
                                                        IProductSize comboSize, IClientPriceCategory priceCategory,
                                                        DateTime pricingTime)
        {
            var key = new Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey(product, productSize, comboGroupId, comboSize?.Id);
            return Services.PriceList.GetComboItemIncludedInMenu(key, priceCategory, pricingTime);
        }

        /// <summary>
        /// Unlike the combo lookup, this one takes the restaurant section into account and passes
        /// null for the fifth argument.
        /// </summary>
        private static bool GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory,
            DateTime pricingTime)
        {
            return Services.PriceList.GetIncludedInMenu(product, productSize, restaurantSection, priceCategory, null,
                pricingTime);
        }

        /// <summary>
        /// Matches sizes by reference to the given scale object, not by id, and skips deleted
        /// sizes.
        /// </summary>
        private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
        {
            return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => ReferenceEquals(size.Scale, scale));
        }

        /// <summary>
        /// Groups the order's items by guest, then splits each guest's items into mix groups. Each
        /// item is projected with the prices, discounts and taxes that one shared Projector holds
        /// for this order. The result has one list per mix group, so items of different guests
        /// never share a list.
        /// </summary>
        private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(IBaseOrderEntity order)
        {
            var projector = new Projector();
            return order.Items
                .GroupBy(orderItem => orderItem.GuestId)
                .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>())
                .Select(mixGroup => mixGroup.Select(orderItem => projector.CreateFrom(
                        orderItem,
                        order,
                        projector.OrdersPrices[order],
                        projector.OrdersDiscounts[order],
                        projector.OrdersTaxes[order]))
                    .ToList())
                .ToList();
        }

        /// <summary>
        /// Splits an open, non-delivery order into orders per cash register, under a lock on the
        /// order. When no split applies, the original order comes back alone as a one-element
        /// sequence.
        /// </summary>
        private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                if (order is IDeliveryOrder)
                {
                    throw new ConstraintViolationException("Cannot split delivery order.");
                }

                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // Same early-exit condition as NeedToSplitOrderBeforePayment: a waiter station,
                // split disabled in the group config, or no included items. In each case no split
                // is made.
                if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
                    !Services.Orders.GetIncludedItems(order).Any())
                {
                    return order.AsSequence();
                }

                ICashRegister returnFiscalChequeCashRegister = null;
                // An order fiscalized before payment needs a cash register for its return fiscal
                // cheque before it can be split. If none is found, the split is refused before any
                // order is built.
                if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id))
                {
                    returnFiscalChequeCashRegister = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);

                    if (returnFiscalChequeCashRegister == null)
                    {
                        throw new ConstraintViolationException(string.Format(
                            "Fiscalized order {0} cannot be splited. Cash register for return fiscal cheque is not found.",
                            order.Id));
                    }
                }

                IReadOnlyCollection<OrderPaymentInfo> orders;
                try
                {
                    orders = Services.Orders.GetOrdersList(orderBuilder, user, null, true, lockHolder.LockedObjects,
                        PluginCallerDeterminator.Instance, returnFiscalChequeCashRegister);
                }
                catch (Brarovo.CashServer.Services.Exceptions.CashRegisterOperationException e)
                {
                    // Cash register failures during the split are rethrown as a DeviceException
                    // that keeps the original message and adds the order id.
                    throw new DeviceException($"Fiscalized order {order.Id} cannot be splited. {e.Message}");
                }

                // Each builder is turned into an order while the lock is held, and only then is
                // each OrderPaymentInfo disposed.
                var result = orders.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
                // The OrderPaymentInfo objects are disposed here, before the lock is released on
                // leaving the using block.
                orders.ForEach(o => o.Dispose());
                return result;
            }
        }

        /// <summary>
        /// Reports whether paying this order needs a split, without locking or changing it. Quick
        /// exits return NotRequired with the local default point of sale. Otherwise the included
        /// items are mapped to cash registers by cooking place type.
        /// </summary>
        private CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

            var projector = new Projector();

            if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
                !Services.Orders.GetIncludedItems(order).Any())
            {
                return new CheckSplitResultDto
                {
                    CheckSplitRequiredResult = CheckSplitRequiredResult.NotRequired,
                    PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale)
                };
            }

            var group = Services.Config.Group.Current;
            var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
            var products = Services.Orders.GetIncludedItems(order);
            var productEntries = products.SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));
            var multiCashRegistersPaymentModeSelectionModel = ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(
                group,
                productEntries,
                order);

            // Two or more payment infos means the items belong to different cash registers. The
            // group setting then decides between Required and RequiredWithAsk, and no single point
            // of sale is returned.
            if (multiCashRegistersPaymentModeSelectionModel.PaymentInfos.Count >= 2)
            {
                var checkSplitRequiredResult = group.AskCashierForMultiCashRegisterPayment
                                    ? CheckSplitRequiredResult.RequiredWithAsk
                                    : CheckSplitRequiredResult.Required;

                return new CheckSplitResultDto
                {
                    CheckSplitRequiredResult = checkSplitRequiredResult,
                    PointOfSale = null
                };
            }

            // Reaching this line means fewer than two payment infos. Single expects exactly one
            // and throws otherwise, and its cash register gives the point of sale.
            var cashRegister = multiCashRegistersPaymentModeSelectionModel.PaymentInfos.Single().CashRegister;
            var pointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister);

            return new CheckSplitResultDto
            {
                CheckSplitRequiredResult = CheckSplitRequiredResult.NotRequired,
                PointOfSale = projector.CreateFrom(pointOfSale)
            };
        }

        /// <summary>
        /// Validates every mark before queueing the opinion, so nothing is queued when a check
        /// fails. Marks must lie in 0 to 100 inclusive; for example, a mark of 101 throws with
        /// "&lt;id: …, mark: 101&gt;" in the message. Every key must also be the id of a survey
        /// item that is not deleted.
        /// </summary>
        private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks)
        {
            var incorrectMarks = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
            if (incorrectMarks.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(marks), incorrectMarks.Select(mark => $"<id: {mark.Key}, mark: {mark.Value}>").Join("; "), "There are marks with incorrect values.");
            }

            var allSurveyItemIds = Services.ServerEntities
                .GetAllNotDeleted<ISurveyItem>()
                .Select(si => si.Id);
            // Except also removes duplicate keys, and ids of deleted survey items count as
            // missing.
            var missingSurveyItemIds = marks.Select(mark => mark.Key).Except(allSurveyItemIds).ToArray();
            if (missingSurveyItemIds.Any())
            {
                throw new ArgumentException("Missing survey items: " + missingSurveyItemIds.Select(i => i.ToString()).Join("; ") + ".");
            }

            var customerOpinion = new CustomerOpinion(deliveryId, opinionComment, marks);
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(customerOpinion);
        }

        /// <summary>
        /// Rejects a null type, and returns null when the group's mapping has no point of sale for
        /// this cooking place type.
        /// </summary>
        private static IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleByCookingPlaceType(
            ICookingPlaceType cookingPlaceType)
        {
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }

            if (Services.Config.Group.Current.GetCookingPlaceTypeToPointOfSaleMapping().TryGetValue(
                cookingPlaceType, out var pointOfSale))
            {
                return new Projector().CreateFrom(pointOfSale);
            }

            return null;
        }

        /// <summary>
        /// Only preliminary orders with Deleted false are returned.
        /// </summary>
        private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders()
        {
            return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
        }

        /// <summary>
        /// The throwing variant: a missing or deleted preliminary order raises
        /// EntityNotFoundException, tagged with the API preliminary order interface type.
        /// </summary>
        private static IPreliminaryOrder GetPreliminaryOrderById(Guid id)
        {
            var order = TryGetPreliminaryOrderById(id);
            if (order == null)
            {
                throw new EntityNotFoundException(id, typeof(IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }
            return order;
        }

        /// <summary>
        /// Treats a soft-deleted preliminary order as absent, the same way GetPreliminaryOrders
        /// does.
        /// </summary>
        private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id)
        {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
            if (order == null || order.Deleted)
            {
                return null;
            }
            return order;
        }

        /// <summary>
        /// The number and origin name are checked before the item products are converted, and the
        /// converted items go to the service, which creates the order.
        /// </summary>
        private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName,
                                                         IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            CheckPreliminaryOrderNumber(number);
            CheckPreliminaryOrderOriginName(originName);
            var items = ConvertPreliminaryOrderItems(products);
            return Services.PreliminaryOrders.CreateOrder(number, originName, items);
        }

        /// <summary>
        /// A missing or already deleted preliminary order is ignored without error, so repeated
        /// calls for the same id do nothing after the first.
        /// </summary>
        private static void DeletePreliminaryOrder(Guid orderId)
        {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            if (order == null || order.Deleted)
            {
                return;
            }
            Services.PreliminaryOrders.DeleteOrder(order);
        }
    }
}
