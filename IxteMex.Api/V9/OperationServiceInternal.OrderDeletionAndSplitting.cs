extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Devices;
using IxteMexApiV9::IxteMex.Api.Devices;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Device;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using ReserveCancelReason = IxteMexApiV9::IxteMex.Api.Data.Brd.ReserveCancelReason;
using IOrderCookingItem = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItem;
using CheckSplitRequiredResult = IxteMexApiV9::IxteMex.Api.Data.Orders.CheckSplitRequiredResult;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IDeviceFactoryWrapper deviceFactoryWrapper)
            where T : IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableDeviceFactory
        {
            // A factory code that is registered already is refused with a DeviceException
            // naming the code.
            return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(
                deviceFactory.FactoryCode,
                deviceFactory.Description,
                deviceFactoryWrapper,
                factoryCode => new DeviceException(string.Format("Device factory {0} already registered", factoryCode))
            );
        }

#if REPEAT_OF_OperationServiceInternal_RegisterChequeTaskProcessor // a repeat: RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor), the form the explicit member calls, is built in OperationServiceInternal.PaymentSystemAndDeviceFactories.cs
        private IDisposable RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException(nameof(chequeTaskProcessor));

            return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name,
                chequeTaskProcessor, Log, plugin));
        }
#endif

        private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            return !paymentType.IsIncompatibleWithProduct(product);
        }

        private void DeleteOrder(
            IUser user,
            IBaseOrderEntity order)
        {
            // Delivery orders have their own cancel path and are rejected here before any lock is
            // taken.
            if (order is IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");
            }

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // An order bound to an existing reserve must be removed through CancelReserve.
                // That way the reserve and the order change together under one lock. A ReserveId
                // pointing to a reserve that no longer exists does not block deletion.
                if (order.ReserveId != Guid.Empty
                    && order.TryGetReserve() != null)
                {
                    throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", "CancelReserve");
                }

                CheckOrderCanBeDeleted(order, user);

                // The same lock token is passed down, so the delete runs inside the lock checked
                // above.
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Deletes the order through the cash server and maps its delete failure to
        /// EntityUsingException. The caller must already hold the lock whose token is passed in.
        /// cancellationParams stays null for the plugin delete and reserve-cancel paths shown here.
        /// </summary>
        private static void DeleteOrderImpl(
            IUser user,
            IBaseOrderBuilder orderBuilder,
            ILockedObjectsToken token,
            [CanBeNull] DeliveryCancellationParams cancellationParams = null)
        {
            // Only prepay payments are kept on the builder. Every other payment line is dropped
            // before the delete is handed to the cash server.
            orderBuilder.Payments.RemoveAll(i => !i.Prepay);

            try
            {
                // Permission failures raised during the delete reach the plugin as
                // PermissionDeniedException.
                var checker = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));
                Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, checker, ServiceBackgroundRunner.Silent, null,
                    PluginCallerDeterminator.Instance, true, false, null, true, null);
            }
            catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException ex)
            {
                throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + ex.Message);
            }
        }

        /// <summary>
        /// Cancels a reserve and deletes its bound order under the single lock taken on the
        /// reserve. The order is validated before anything is saved. This way a failing order check
        /// leaves the reserve unchanged.
        /// </summary>
        private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
        {
            using (var lockHolder = GetLockSilent(reserve))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // An empty OrderId means the reserve has no order, so only the reserve is
                // cancelled.
                var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;
                if (order != null)
                {
                    CheckOrderCanBeDeleted(order, user);
                }

                var reserveBuilder = reserve.CreateBuilder();
                reserveBuilder.Status = ReserveStatus.Cancelled;
                reserveBuilder.CancelCause = reason.ConvertCancelCause();

                EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);

                // The reserve is saved as Canceled before the order is deleted. If DeleteOrderImpl
                // then throws, the reserve stays cancelled while the order remains.
                reserveBuilder.ToReserve().Save(lockHolder.LockedObjects);

                if (order != null)
                {
                    DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Returns null when no reserve has this external id. Throws when more than one matches, so
        /// the caller never silently gets an arbitrary one.
        /// </summary>
        private IReserveEntity TryGetReserveByExternalId(Guid externalId)
        {
            if (externalId == Guid.Empty)
            {
                throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", nameof(externalId));
            }

            var entities = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);
            switch (entities.Count)
            {
                case 0:
                    return null;
                case 1:
                    return entities.Single();
                default:
                {
                    Log.Warn($"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, but this call is ambiguous, {entities.Count} reserves have the same external id: {entities.Join(", ", id => id.ToString())}");
                    throw new InvalidOperationException($"There are {entities.Count} reserves with external id {externalId}. Use {nameof(GetReserves)} to find all of them.");
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order, so the first broken rule decides the exception the
        /// plugin sees. For example, an already deleted order reports that before any permission
        /// failure.
        /// </summary>
        private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true)
        {
            if (order.Status == OrderStatus.DELETED)
            {
                throw new EntityUsingException(order.Id, "Cannot delete already deleted order.");
            }

            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // Only included items count here. A printed item that is not included does not block
            // deletion.
            if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime.HasValue))
            {
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
            }

            if (Services.Orders.DoesOrderHaveProcessedPayments(order))
            {
                throw new ConstraintViolationException("Cannot delete order with processed payments.");
            }

            // The session checks apply only when NeedToCheckSession is true. The other checks
            // always run.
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

            // Having any unprinted item is enough to require the separate permission, even when
            // the other items are printed.
            if (order.Items.Any(i => i.PrintTime == null))
            {
                EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            if (order.GetPrepaySum() > decimal.Zero)
            {
                throw new ConstraintViolationException("Cannot delete order with prepay.");
            }
        }

        /// <summary>
        /// The session check is needed when the order was prepaid. It is also needed when the order
        /// has current or removed items and cannot be deleted out of session. An order with no
        /// items and no removed items that was never prepaid skips it. A false checkSession always
        /// skips it.
        /// </summary>
        private static bool NeedToCheckSession(IBaseOrder order, bool checkSession)
        {
            return checkSession
                && (order.WasPrepaid
                    || ((order.Items.Count > 0 || order.RemovedOrderItems.Count > 0)
                        && !Services.Orders.CanDeleteOutOfSession(order)));
        }

        private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.IsPayOnWaiterAllowed());
        }

        private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
        }

        private static bool GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetIncludedInMenu(product, productSize, restaurantSection, priceCategory, null, pricingTime);
        }

        private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
        {
            return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
        }

        /// <summary>
        /// Items are grouped by guest first, so a mix group never spans two guests. Each resulting
        /// inner list is one mix group, projected with the order's prices and discounts.
        /// </summary>
        private static List<List<IOrderCookingItem>> GetOrderItemProductGroups([NotNull] IBaseOrderEntity order)
        {
            // One projector is shared across all items, so OrdersPrices and OrdersDiscounts are
            // looked up on the same instance for this order.
            var projector = new Projector();
            return
                order.Items.GroupBy(orderItem => orderItem.GuestId)
                    .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>())
                    .Select(mixGroup => mixGroup.Select(orderItem =>
                            projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])).ToList())
                    .ToList();
        }

        /// <summary>
        /// Returns the order itself when no split applies. Otherwise it returns the orders produced
        /// by the cash server split. All of them are created under the lock held on the source
        /// order.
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

                //Удобства ради делаем билдера, чтобы все вызовы функций, собирающих информацию с заказа, не прерывали работу метода
                var orderBuilder = order.CreateBuilder();

                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                if (Services.LocalDevices.IsWaiterStation //Поскольку на вейтере смены всегда закрыты, то настройка групы AllowFiscalGroupOverride на вейтере не влияет (Баг FY-187)
                    || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters //Не режим доп. касс
                    || !Services.Orders.GetIncludedItems(order).Any()) //Проверка, что в заказе не только депозиты и подарочные карты
                {
                    // Nothing to split here, so the original order is returned as the only
                    // element.
                    return order.AsSequence();
                }

                //Если заказ уже фискализован, то чеки прихода и расхода должны быть распечатаны на одной и той же кассе,
                //поэтому нам нужно выбрать ту же кассу. Если заказ не фискализован, то можно спокойно выбрать другую кассу
                var firstCashRegisterForOrder = default(Brarovo.CashServer.Services.Data.ICashRegister);
                if (order.IsFiscalizedBeforePayment() //Фискализированный заказ
                    && Services.MainCashOrderPayment.NeedToSplit(order.Id)) //Заказ будет распиливаться между кассами
                {
                    // This cash register is passed to GetOrdersList as the first register, so the
                    // return cheque goes to the register that fiscalized the order.
                    firstCashRegisterForOrder = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
                    if (firstCashRegisterForOrder == null)
                    {
                        throw new ConstraintViolationException($"Fiscalized order {order.Id} cannot be splited. Cash register for return fiscal cheque is not found.");
                    }
                }

                IReadOnlyCollection<OrderPaymentInfo> newOrdersOrPaymentInfos;

                try
                {
                    newOrdersOrPaymentInfos = Services.Orders.GetOrdersList(orderBuilder, user, null, true, lockHolder.LockedObjects,
                        PluginCallerDeterminator.Instance,
                        firstCashRegisterForOrder);
                }
                catch (Brarovo.CashServer.Services.Exceptions.CashRegisterOperationException ex)
                {
                    throw new DeviceException($"Fiscalized order {order.Id} cannot be splited. {ex.Message}");
                }

                // The split orders arrive with their own lock tokens; they are read first and
                // released here, while the lock on the source order is released when the using
                // block ends.
                var splitOrders = newOrdersOrPaymentInfos.Select(op => op.OrderBuilder.ToBaseOrder()).ToList();
                newOrdersOrPaymentInfos.ForEach(op => op.Dispose());
                return splitOrders;
            }
        }

        /// <summary>
        /// Reports whether a split is needed without changing the order. CantSplit always carries a
        /// point of sale. AskUser and SplitNotByDefault always carry null.
        /// </summary>
        private CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

            var projector = new Projector();

            if (Services.LocalDevices.IsWaiterStation
                //Не режим доп. касс
                || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters
                //Проверка, что в заказе не только депозиты и подарочные карты
                || !Services.Orders.GetIncludedItems(order).Any())
            {
                return new CheckSplitResultDto
                {
                    CheckSplitRequiredResult = CheckSplitRequiredResult.CantSplit,
                    PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale)
                };
            }

            var group = Services.Config.Group.Current;
            var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();

            //Получили блюда с определенными для них кассами
            IEnumerable<Pair<Brarovo.CashServer.Services.Data.ICashRegister, IDishOrderEntry>> dishOrderEntries =
                Services.Orders.GetIncludedItems(order).SelectMany(product =>
                    product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));

            var multiModelBase = ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(group,
                dishOrderEntries, order);

            // Two or more payment infos means the dishes map to several cash registers.
            if (multiModelBase.PaymentInfos.Count >= 2)
            {
                //В заказе есть блюда на нескольких точках пробития чека
                var checkSplitResult = group.AskCashierForMultiCashRegisterPayment
                        ? CheckSplitRequiredResult.AskUser
                        : CheckSplitRequiredResult.SplitNotByDefault;

                return new CheckSplitResultDto
                {
                    CheckSplitRequiredResult = checkSplitResult,
                    //В этом случае кассир должен сам выбрать, на какую кассу распиливать.
                    PointOfSale = null
                };
            }

            // Single() assumes the model returns exactly one payment info when there are fewer
            // than two. Zero payment infos would throw InvalidOperationException here.
            var cashRegister = multiModelBase.PaymentInfos.Single().CashRegister;
            var pointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister);

            return new CheckSplitResultDto
            {
                CheckSplitRequiredResult = CheckSplitRequiredResult.CantSplit,
                PointOfSale = projector.CreateFrom(pointOfSale)
            };
        }

        /// <summary>
        /// Every mark must lie in 0..100 inclusive and refer to an existing, not deleted survey
        /// item. For example, a mark of 101 or -1 is rejected, and 0 and 100 are accepted.
        /// Validation runs before the update is queued, so an invalid call queues nothing.
        /// </summary>
        private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks)
        {
            var wrongMarks = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
            if (wrongMarks.Any())
            {
                throw new ArgumentOutOfRangeException("marks", wrongMarks.Select(mark => $"<id: {mark.Key}, mark: {mark.Value}>").Join("; "), "There are marks with incorrect values.");
            }
            var surveyItems = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
            // Except compares distinct ids. Each unknown id is therefore listed once in the error
            // message.
            var missedItems = marks.Select(mark => mark.Key).Except(surveyItems).ToArray();
            if (missedItems.Any())
            {
                throw new ArgumentException("Missing survey items: " + missedItems.Select(i => i.ToString()).Join("; ") + ".");
            }
            var customerOpinion = new CustomerOpinion(deliveryId, opinionComment, marks);
            // The opinion is queued for update rather than written directly, so the change is not
            // applied by the time this method returns.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(customerOpinion);
        }

        /// <summary>
        /// Try to get point of sale, linked to the specified cooking place type.
        /// Note that returned point of sale may be null and corresponded mapping may be not present in the config.
        /// </summary>
        /// <param name="cookingPlaceType">Object, point of sale will be get for.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cookingPlaceType"/> is null.</exception>
        /// <returns>Point of sale, linked to the specified cooking place type.</returns>
        private static IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
        {
            if (cookingPlaceType == null)
                throw new ArgumentNullException(nameof(cookingPlaceType));

            if (!Services.Config.Group.Current.GetCookingPlaceTypeToPointOfSaleMapping().TryGetValue(cookingPlaceType,
                    out var pointOfSale))
                return null;

            return new Projector().CreateFrom(pointOfSale);
        }
    }
}
