namespace IxteMex.Api.V10
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.Data.PreliminaryOrders;
    using Brarovo.CashServer.Services.Data.Survey;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Reserves;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Helpers;
    using Brarovo.Data;
    using IxteMex.Api.Data.DataTransferObjects;
    using IxteMex.Api.Data.Orders;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.V10.Extensions;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;
    using IxteMex.Api.Data.Brd;
    using IxteMex.Common.MvcFramework.ModelInterfaces;
    using IxteMex.Api.V10.Data;
    using IxteMex.Api.V10.Editors;
    using IxteMex.Common.MvcFramework;
    using DeviceException = IxteMex.Api.Exceptions.DeviceException;
    using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
    using ReserveStatus = Brarovo.Data.ReserveStatus;
    using ICookingPlaceType = Brarovo.CashServer.Services.Data.ICookingPlaceType;
    using ISurveyItem = Brarovo.CashServer.Services.Data.Survey.ISurveyItem;
    using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
    using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

    /// <summary>
    /// Internal implementation of the <see cref="IOperationService"/>.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {       
        #region Private operation helpers

        // A repeat of CancelReserve, CheckOrderCanBeDeleted, GetPaymentTypesToPayOutOnUser and 2 more: the copy in OperationServiceInternal.DeviceRegistrationAndOrderDeletion.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_DEVICE_REGISTRATION_AND_ORDER_DELETION
        private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
        {
            // The lock is taken silently and then verified by CheckLock, so a failed lock surfaces
            // as an exception only after the using block owns the holder and will release it.
            using (ILockHolder lck = GetLockSilent(reserve))
            {
                CheckLock(lck);

                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // A default OrderId means the reserve has no linked order; only a linked order
                // must pass the deletion checks and is deleted after the reserve is saved.
                var order = reserve.OrderId != default
                    ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId)
                    : null;
                if (order != null)
                {
                    // The order is validated before the reserve is modified, so a refusal leaves
                    // both the reserve and the order untouched.
                    CheckOrderCanBeDeleted(order, user);
                }

                var reserveBuilder = reserve.CreateBuilder();

                reserveBuilder.Status = ReserveStatus.Canceled;
                reserveBuilder.CancelCause = reason.ConvertCancelCause();

                EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);
                // Saving under lck.LockedObjects keeps the reserve write inside the lock taken
                // above; the order deletion below reuses the same lock list.
                reserveBuilder.ToReserve().Save(lck.LockedObjects);

                if (order != null)
                {
                    DeleteOrderImpl(user, order.CreateBuilder(), lck.LockedObjects, reasonForDeletion: null);
                }
            }
        }

        /// <summary>
        /// Returns null when no reserve has this external id and throws when more than one does, so
        /// callers never get an arbitrary match.
        /// </summary>
        private IReserveEntity TryGetReserveByExternalId(Guid externalId)
        {
            // An empty Guid would match every reserve whose external id was never set, so it is
            // rejected up front.
            if (externalId == default)
            {
                throw new ArgumentException(
                    $"Cannot get reserve with empty external id. Specify external id other than {nameof(Guid)}.{nameof(Guid.Empty)}.",
                    nameof(externalId));
            }

            var reserves = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);
            switch (reserves.Count)
            {
                case 0:
                    return null;
                case 1:
                    return reserves.Single();
                default:
                    Log.Warn(
                        $"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, but this call is ambiguous, {reserves.Count} reserves have the same external id: {reserves.Join(", ", id => id.ToString())}");

                    throw new InvalidOperationException($"There are {reserves.Count} reserves with external id {externalId}. Use {nameof(IOperationService.GetReserves)} to find all of them.");
            }
        }

        /// <summary>
        /// Checks run cheapest-first and each throws on its own condition, so the first failing
        /// rule names the reason; checkSession false skips only the waiter-station and cafe-session
        /// checks.
        /// </summary>
        private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true)
        {
            if (order.Status == OrderStatus.DELETED)
            {
                throw new EntityUsingException(order.Id, "Cannot delete already deleted order.");
            }

            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // Only included items are checked for a print time; printed items that were removed
            // from the order do not block deletion.
            if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime != null))
            {
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
            }

            if (Services.Orders.DoesOrderHaveProcessedPayments(order))
            {
                throw new ConstraintViolationException("Cannot delete order with processed payments.");
            }

            if (NeedToCheckSession(order, checkSession))
            {
                if (Services.LocalDevices.IsWaiterStation)
                {
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");
                }

                if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                {
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
                }
            }

            // Unlike the included-items check above, this looks at all items, so any unprinted
            // item requires the extra permission.
            if (order.Items.Any(i => i.PrintTime == null))
            {
                EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            // Any positive prepay sum blocks deletion, even when all earlier checks passed.
            if (order.GetPrepaySum() > decimal.Zero)
            {
                throw new ConstraintViolationException($"Cannot delete order with prepay.");
            }
        }

        /// <summary>
        /// Session checks apply to prepaid orders always, and otherwise only when the order has
        /// current or removed items that Services.Orders says cannot be deleted out of session; an
        /// order with no items and no removed items never needs them.
        /// </summary>
        private static bool NeedToCheckSession(IBaseOrder order, bool checkSession)
        {
            if (!checkSession) return false;

            if (order.WasPrepaid) return true;

            if (order.Items.Count > 0)
            {
                return !Services.Orders.CanDeleteOutOfSession(order);
            }

            if (order.RemovedOrderItems.Count > 0)
            {
                return !Services.Orders.CanDeleteOutOfSession(order);
            }

            return false;
        }

        /// <summary>
        /// Lazily filtered sequence; each enumeration re-reads the not-deleted payment types.
        /// </summary>
        private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            return Services
                .ServerEntities
                .GetAllNotDeleted<IPaymentType>()
                .Where(p => p.IsPayOnWaiterAllowed());
        }
#endif

        #region Price list

        // A repeat of GetPrice: the copy in OperationServiceInternal.DeviceRegistrationAndOrderDeletion.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_DEVICE_REGISTRATION_AND_ORDER_DELETION
        /// <summary>
        /// The null argument is passed through to the price list in the same position for both
        /// price and menu inclusion lookups here.
        /// </summary>
        private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
        }
#endif

        /// <summary>
        /// A null comboSize builds the key with a null size id; the nullable result lets callers
        /// tell a missing combo price from a zero price.
        /// </summary>
        private static decimal? GetComboItemPrice(
            IProduct product,
            IProductSize productSize,
            Guid comboGroupId,
            IProductSize comboSize,
            IClientPriceCategory priceCategory,
            DateTime pricingTime)
        {
            return Services.PriceList.GetComboItemPrice(
                new PriceListItemKey(product, productSize, comboGroupId, comboSize?.Id),
                priceCategory,
                pricingTime);
        }

        private static bool? GetComboItemIncludedInMenu(IProduct product,
            IProductSize productSize,
            Guid comboGroupId,
            IProductSize comboSize,
            IClientPriceCategory priceCategory,
            DateTime pricingTime)
        {
            return Services.PriceList.GetComboItemIncludedInMenu(
                new PriceListItemKey(product, productSize, comboGroupId, comboSize?.Id),
                priceCategory,
                pricingTime);
        }

        // A repeat of GetIncludedInMenu: the copy in OperationServiceInternal.DeviceRegistrationAndOrderDeletion.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_DEVICE_REGISTRATION_AND_ORDER_DELETION
        private static bool GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetIncludedInMenu(product, productSize, restaurantSection, priceCategory, null, pricingTime);
        }
#endif

        #endregion

        // A repeat of ChangeDeliveryOpinion, GetOrderItemProductGroups, GetProductScaleSizes and 3 more: the copy in OperationServiceInternal.DeviceRegistrationAndOrderDeletion.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_DEVICE_REGISTRATION_AND_ORDER_DELETION
        private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
        {
            return Services
                .ServerEntities
                .GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
        }

        /// <summary>
        /// <para>1. Groups <see cref="IRootOrderItem"/> by <see cref="IRootOrderItem.GuestId"/>.</para>
        /// <para>2. Creates cooking groups according to relative position and <see cref="IDishOrderEntry.IsSeparateCooking"/>.</para>
        /// <para>3. Wraps <see cref="ICookingOrderItem"/> to <see cref="IOrderCookingItem"/>.</para>
        /// </summary>
        /// <returns>List of groups. Items in each group shares the same <see cref="ICookingOrderItem.GuestId"/>. Each group can be cooked in one place.</returns>
        private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(IBaseOrderEntity order)
        {
            // One projector serves every item so the per-order price, discount and tax lookups are
            // shared across all groups of this order.
            var projector = new Projector();
            // Guests are grouped first, so a cooking group never mixes items of different guests.
            return order.Items
                .GroupBy(orderItem => orderItem.GuestId)
                .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups())
                .Select(mixGroup => mixGroup.Select(orderItem => projector.CreateFrom(
                    orderItem,
                    order,
                    projector.OrdersPrices[order],
                    projector.OrdersDiscounts[order],
                    projector.OrdersTaxes[order])).ToList()
                ).ToList();
        }

        /// <returns>Collection of orders. Each one contains only one cash register group.</returns>
        private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order)
        {
            // Splitting rewrites the order, so every check and the split itself run while the
            // order is locked.
            using (ILockHolder lck = GetLockSilent(order))
            {
                CheckLock(lck);

                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                // Delivery orders are refused before a builder is created or permissions are
                // checked.
                if (order is IDeliveryOrder)
                    throw new ConstraintViolationException("Cannot split delivery order.");

                var orderBuilder = order.CreateBuilder();

                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // On a waiter station, when splitting is disabled in the group config, or when the
                // order has no included items, the order is returned unsplit as a one-element
                // sequence.
                if (Services.LocalDevices.IsWaiterStation ||
                    !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
                    Services.Orders.GetIncludedItems(order).IsEmpty())
                {
                    return order.AsSequence();
                }

                ICashRegister splitOrderCashRegister = null;
                // An order fiscalized before payment that still needs splitting must have a cash
                // register for the return cheque; without one the split is refused rather than
                // leaving a fiscal document unreturned.
                if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id))
                {
                    splitOrderCashRegister = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
                    if (splitOrderCashRegister == null)
                    {
                        throw new ConstraintViolationException(
                            $"Fiscalized order {order.Id} cannot be splited. Cash register for return fiscal cheque is not found.");
                    }
                }

                IReadOnlyCollection<OrderPaymentInfo> ordersPaymentsInfo;
                try
                {
                    ordersPaymentsInfo = Services.Orders.GetOrdersList(orderBuilder, user, payloadCashRegister: null, needToSplit: true, actualLockList: lck.LockedObjects, requestSource: PluginCallerDeterminator.Instance, orderingCashRegister: splitOrderCashRegister);
                }
                catch (CashRegisterOperationException ex)
                {
                    // Cash register failures are rethrown as DeviceException with only the message
                    // kept.
                    throw new DeviceException($"Fiscalized order {order.Id} cannot be splited. {ex.Message}");
                }

                // Each builder is turned into an order while the lock is held, and only then is
                // each payment info disposed.
                var result = ordersPaymentsInfo.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
                ordersPaymentsInfo.ForEach(o => o.Dispose());

                return result;
            }
        }

        /// <summary>
        /// Mirrors the early exits of SplitOrderBetweenCashRegisters without taking a lock or
        /// changing the order; it only reports whether a split is needed and for which point of
        /// sale.
        /// </summary>
        private CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order)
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
                           CheckSplitRequiredResult = CheckSplitRequiredResult.NotRequired,
                           PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale)
                       };
            }

            var g = Services.Config.Group.Current;
            var map = g.GetCookingPlaceTypeToCashRegisterMapping();
            var ccrPairs = Services.Orders.GetIncludedItems(order)
                .SelectMany(product => product.GetCashRegistersWithOrderEntry(map));

            var multiCashRegistersPaymentModeSelectionModel =
                ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(g, ccrPairs, order);

            // Two or more payment infos mean items map to different cash registers, so no single
            // point of sale can be reported and PointOfSale stays null.
            if (multiCashRegistersPaymentModeSelectionModel.PaymentInfos.Count >= 2)
            {
                var splitRequiredResult = g.AskCashierForMultiCashRegisterPayment
                    ? CheckSplitRequiredResult.RequiredWithAsk
                    : CheckSplitRequiredResult.Required;

                return new CheckSplitResultDto
                {
                    CheckSplitRequiredResult = splitRequiredResult,
                    PointOfSale = null
                };
            }

            // Single throws if there are no payment infos; the earlier empty-items exit is
            // expected to keep that case out.
            var orderingCashRegister = multiCashRegistersPaymentModeSelectionModel.PaymentInfos.Single().CashRegister;
            var orderingPointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(orderingCashRegister);

            return new CheckSplitResultDto
            {
                CheckSplitRequiredResult = CheckSplitRequiredResult.NotRequired,
                PointOfSale = projector.CreateFrom(orderingPointOfSale)
            };
        }
        
        private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks)
        {
            // Marks must lie in 0..100 inclusive; every out-of-range mark is listed in the
            // exception, not just the first.
            var invalidMarks = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
            if (invalidMarks.Any())
            {
                throw new ArgumentOutOfRangeException(
                    nameof(marks),
                    invalidMarks.Select(mark => $"<id: {mark.Key}, mark: {mark.Value}>").Join("; "),
                    "There are marks with incorrect values.");
            }

            var surveyItemIds = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
            // Mark keys must all be ids of not-deleted survey items; an empty marks dictionary
            // passes both checks.
            var missingSurveyItemIds = marks.Select(mark => mark.Key).Except(surveyItemIds).ToArray();
            if (missingSurveyItemIds.Any())
            {
                throw new ArgumentException($"Missing survey items: {missingSurveyItemIds.Select(i => i.ToString()).Join("; ")}.");
            }

            CustomerOpinion customerOpinion = new CustomerOpinion(deliveryId, opinionComment, marks);
            // The opinion is queued for update rather than written directly, so this returns
            // before the change is applied.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(customerOpinion);
        }

        private static IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
        {
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }

            var mapping = Services.Config.Group.Current.GetCookingPlaceTypeToPointOfSaleMapping();
            // A cooking place type with no mapped point of sale yields null, not an exception.
            if (!mapping.TryGetValue(cookingPlaceType, out var posResult))
            {
                return null;
            }

            var projector = new Projector();
            return projector.CreateFrom(posResult);
        }
#endif

        #endregion
        
        private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders()
        {
            return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
        }

        private static IPreliminaryOrder GetPreliminaryOrderById(Guid id)
        {
            var order = TryGetPreliminaryOrderById(id);

            if (order == null)
            {
                throw new EntityNotFoundException(id, typeof(IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }

            return order;
        }

        private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id)
        {
            // Deleted preliminary orders are treated as absent, so lookups never return them.
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
            if (order == null || order.Deleted)
            {
                return null;
            }

            return order;
        }

        private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            // Number and origin name are validated before items are converted, so bad headers fail
            // before any product conversion work.
            CheckPreliminaryOrderNumber(number);
            CheckPreliminaryOrderOriginName(originName);

            var items = ConvertPreliminaryOrderItems(products);

            return Services.PreliminaryOrders.CreateOrder(number, originName, items);
        }

        private static void DeletePreliminaryOrder(Guid orderId)
        {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            // Deleting a missing or already deleted order is a no-op, which makes repeated
            // deletion calls harmless.
            if (order == null || order.Deleted)
            {
                return;
            }

            Services.PreliminaryOrders.DeleteOrder(order);
        }
    }
}
