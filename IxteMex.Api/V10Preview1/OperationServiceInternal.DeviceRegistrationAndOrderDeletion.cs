/*
 * Private helpers of the plug-in operation service. One group adapts plug-in callbacks and
 * remotable objects to the cash server's integration registries. Each of these returns the
 * IDisposable given back by ServiceProviderFactory, and disposing it ends the registration. The
 * other group changes orders and reserves, and covers catalog prices, fiscal item groups and order
 * splitting. The order-changing methods share one sequence: lock the entity with GetLockSilent,
 * validate the lock with CheckLock, run permission and state checks, then write through Services
 * with the locked-objects token; DeleteOrderImpl is the deletion step shared by DeleteOrder and
 * CancelReserve.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Device;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Deliveries;
using DeliveryOfferChooserDialogResult = Brarovo.CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult;
using WebDeliveryRestrictions = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using RemotableCashRegisterFactory = IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers.IRemotableCashRegisterFactory;
#pragma warning disable 618  // method was marked as obsolete

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Payments

        /// <summary>
        /// Makes sure an external payment system with the processor's key exists before the
        /// processor is registered. An existing match must be external; with no match, one is
        /// requested from the server.
        /// </summary>
        private IDisposable RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            var key = paymentProcessor.PaymentSystemKey;
            var name = paymentProcessor.PaymentSystemName;
            // The key is compared with each not-deleted system's Name, and FirstOrDefault means
            // only the first of several equally named systems is inspected.
            var paymentSystem = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>().FirstOrDefault(p => key.Equals(p.Name));
            if (paymentSystem != null)
            {
                if (!paymentSystem.IsExternal)
                {
                    // An existing system that is not external cannot be reused for a plug-in
                    // processor, so registration stops here.
                    throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
                }
            }
            else
            {
                try
                {
                    // No local match exists, so the server is asked synchronously; a false answer
                    // raises the same kind of registration exception as the not-external case.
                    if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
                    {
                        throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
                    }
                }
                catch (BrarovoServiceException exception)
                {
                    // Service failures are rethrown as PaymentSystemRegistrationException with the
                    // message kept, matching the exception type of this method's other failures.
                    throw new PaymentSystemRegistrationException(exception.Message);
                }
            }

            // The wrapper carries the processor, the plug-in, the return flag and the converted
            // fiscal group; the last lambda builds the exception used when a processor with the
            // same key is already registered.
            return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey, new Payment.PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType()), () => new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered.", paymentProcessor.PaymentSystemKey, paymentProcessor.PaymentSystemName));
        }

        #endregion

        #region Delivery services

        /// <summary>
        /// Overload for providers that only list services: each (id, name) pair is padded with
        /// false, an empty byte array and an empty string to fit the five-element tuple, and the
        /// offer callback answers with the default chooser value and null.
        /// </summary>
        private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid, string)[]> getServicesCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(providerId, () => getServicesCallback().Select(x => (x.Item1, x.Item2, false, new byte[] { }, "")).ToList(), (_, __, ___) => new DeliveryOfferChooserDialogResult(default(Brarovo.CashServer.Services.Data.Deliveries.ChooserDialogResult), null), () => new PluginRegistrationException("An external courier services provider '{0}' is already registered.", providerId));
        }

        /// <summary>
        /// The service list passes through unchanged; for an offer, the delivery point is converted
        /// to the API type and the third argument is wrapped in a PluginViewManager before the
        /// plug-in is called, and its answer is converted back.
        /// </summary>
        private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid, string, bool, byte[], string)[]> getServicesCallback, Func<(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryPoint, Guid, IViewManager), IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(providerId, () => getServicesCallback().ToList(), (deliveryPoint, deliveryServiceId, setCurrentActionName) => getOfferCallback((deliveryPoint.ConvertToApi(), deliveryServiceId, new PluginViewManager(setCurrentActionName))).ConvertToCahServer(), () => new PluginRegistrationException("An external courier services provider '{0}' is already registered.", providerId));
        }

        #endregion

        #region Address providers

        /// <summary>
        /// The callback is forwarded as is, tagged with the plug-in name; unlike the courier
        /// registrations, no exception factory is passed.
        /// </summary>
        private IDisposable RegisterExternalAddressSearchProvider(Func<string, (string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))[]> getAddressesCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(getAddressesCallback, plugin.Name);
        }

        #endregion

        #region Company info providers

        private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, ExternalCompanyInfo> getCompanyInfoCallback)
        {
            // A null answer from the plug-in is returned as null; only a non-null result goes
            // through ConvertToCashServer.
            return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(s =>
            {
                var result = getCompanyInfoCallback(s);
                if (result == null)
                {
                    return null;
                }

                return result.ConvertToCashServer();
            }, plugin.Name);
        }

        #endregion

        #region Web delivery restrictions

        private IDisposable RegisterWebDeliveryRestrictionsProvider(Func<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder, WebDeliveryRestrictions.CheckConditionResult> handler)
        {
            // The registry hands in either a delivery order entity or a builder. A builder is
            // first turned into a base order, then the order is projected into the API model for
            // the plug-in handler, whose result is converted back.
            var result = ServiceProviderFactory.Integrations.RegisterWebDeliveryRestrictionsProvider(deliveryOrder =>
            {
                var projector = new Projector();
                // An object that is neither an entity nor a builder makes the cast throw
                // InvalidCastException.
                var baseDeliveryOrder = deliveryOrder as Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity ?? ((Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder)deliveryOrder).ToBaseOrder();
                // The default Maybe value is passed for the customer, so the projection gets no
                // customer entity here.
                var deliveryOrderModel = projector.CreateFrom(baseDeliveryOrder, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>));
                return handler(deliveryOrderModel).ConvertFromApi();
            },
            plugin.Name);

            // This registry reports an existing registration by returning null, which is turned
            // into InvalidOperationException here instead of being passed to the caller.
            if (result == null)
            {
                throw new InvalidOperationException("RegisterWebDeliveryRestrictions handler has already been registered.");
            }

            return result;
        }

        #endregion

        #region Device

        /// <summary>
        /// Both device registrations go through RegisterDeviceFactory and differ only in the
        /// wrapper; the cash register wrapper also receives the plug-in.
        /// </summary>
        private IDisposable RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
        {
            return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
        }

        private IDisposable RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
        }

        /// <summary>
        /// The factory code and description are read from the remotable factory itself and
        /// registered together with the wrapper.
        /// </summary>
        private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IxteMex.Api.Devices.IDeviceFactoryWrapper deviceFactoryWrapper) where T : IRemotableDeviceFactory
        {
            return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(deviceFactory.FactoryCode, deviceFactory.Description, deviceFactoryWrapper, ExceptionFactory);
        }

        /// <summary>
        /// The exception a plug-in gets when the factory code it registers is taken already (as V10's).
        /// </summary>
        private static Exception ExceptionFactory(string factoryCode)
        {
            // The factory code is formatted into the message, so code X gives "Device factory X
            // already registered".
            return new DeviceException(string.Format("Device factory {0} already registered", factoryCode));
        }

        private IDisposable RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
        {
            // The null check runs before the wrapper is built, so a missing processor fails with
            // ArgumentNullException and not inside the wrapper.
            if (chequeTaskProcessor == null)
            {
                throw new ArgumentNullException("chequeTaskProcessor");
            }

            // The wrapper gets the plug-in name, the service log and the plug-in object.
            return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log, plugin));
        }

        #endregion

        #region Product-PaymentType

        /// <summary>
        /// Both arguments are required; the answer is the negation of IsIncompatibleWithProduct, so
        /// a payment type is allowed unless that check reports incompatibility.
        /// </summary>
        private static bool CanProductBePaidWithPaymentType(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IPaymentType paymentType)
        {
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }

            return !paymentType.IsIncompatibleWithProduct(product);
        }

        #endregion

        #region Order

        /// <summary>
        /// Deletes a non-delivery order under a lock, refusing orders that are bound to an existing
        /// reserve, and applies the full deletion checks including the session check.
        /// </summary>
        private void DeleteOrder(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
        {
            // Delivery orders are rejected before any lock is taken; the message names
            // CancelNewDelivery instead.
            if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");
            }

            // must be locked before any checks to avoid concurency
            using (var lockInfo = GetLockSilent(order))
            {
                // The lock result from GetLockSilent is validated before any check or write on the
                // order.
                CheckLock(lockInfo);

                // even after lock and check for order binded to reserve, cannot definately avoid concurrent mistakes due to
                // transaction committed in CancelReserve before concurrent transaction binds reserve to order,
                // but that's good enough
                if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
                {
                    // An empty ReserveId, or an id whose reserve no longer resolves, lets deletion
                    // go on; otherwise the caller is sent to CancelReserve, which cancels the
                    // reserve and deletes the order under one lock.
                    throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", nameof(CancelReserve));
                }

                // Passing true forces the session rules; every check runs before DeleteOrderImpl,
                // so a failed check stops before anything is written.
                CheckOrderCanBeDeleted(order, user, true);
                // Deletion works on a builder created from the entity and reuses this method's
                // locked-objects token.
                DeleteOrderImpl(user, order.CreateBuilder(), lockInfo.LockedObjects);
            }
        }

        /// <summary>
        /// Shared deletion step: strips payments not marked as prepay from the builder, then asks
        /// the orders service to delete it with a plug-in permission checker; a
        /// DeleteOperationException becomes EntityUsingException carrying the order id and the
        /// original message.
        /// </summary>
        private static void DeleteOrderImpl(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null)
        {
            // Example: an order with one prepay payment and two regular ones reaches DeleteOrder
            // with only the prepay payment left.
            orderBuilder.Payments.RemoveAll(i => !i.Prepay);

            try
            {
                // Permission failures found by the checker surface as PermissionDeniedException
                // built from the checker's message.
                var permissionChecker = new PluginPermissionChecker(user, s => new PermissionDeniedException(s));

                // Runs with the silent background runner and the plug-in caller determinator; the
                // remaining flags and nulls are passed as fixed values.
                Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionChecker, ServiceBackgroundRunner.Silent, null, PluginCallerDeterminator.Instance, true, false, null, true, null);
            }
            catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException e)
            {
                throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
            }
        }

        #endregion

        #region Reserve

        /// <summary>
        /// Cancels a reserve and deletes its linked order, if any, under one lock taken on the
        /// reserve.
        /// </summary>
        private void CancelReserve(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IReserveEntity reserve, ReserveCancelReason reason)
        {
            using (var lockInfo = GetLockSilent(reserve))
            {
                CheckLock(lockInfo);
                // The user must be allowed to edit reserves and the reserve must be new; both
                // checks run while the lock is held.
                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // A default OrderId means no linked order; when order ends up null, only the
                // reserve is cancelled.
                var order = reserve.OrderId != default ? Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(reserve.OrderId) : null;
                if (order != null)
                {
                    // Uses the default checkSession value of true, so the session rules apply as
                    // in DeleteOrder.
                    CheckOrderCanBeDeleted(order, user);
                }

                // reserve must be marked as cancelled AFTER check that order can be deleted, to avoid reserve cancellation but not
                // order that wasn't deleted due to checks
                var reserveBuilder = reserve.CreateBuilder();
                // The cancel cause is converted from the plug-in's reason, and the modification
                // info is stamped with the user before saving.
                reserveBuilder.Status = Brarovo.CashServer.Services.Data.ReserveStatus.Cancelled;
                reserveBuilder.CancelCause = reason.ConvertCancelCause();
                EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);
                // The reserve is saved with the same locked-objects token that the order deletion
                // below uses.
                reserveBuilder.ToReserve().Save(lockInfo.LockedObjects);

                if (order != null)
                {
                    // The order is deleted last through DeleteOrderImpl, without DeleteOrder's
                    // delivery and reserve-binding checks.
                    DeleteOrderImpl(user, order.CreateBuilder(), lockInfo.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Returns the single reserve with the given external id, null if there is none, and throws
        /// when several share it.
        /// </summary>
        private Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveByExternalId(Guid externalId)
        {
            // An empty id is refused with ArgumentException before any lookup.
            if (externalId == Guid.Empty)
            {
                throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", nameof(externalId));
            }

            var reserves = Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.IReserveEntity>(r => r.ExternalId == externalId);

            switch (reserves.Count)
            {
                case 0:
                    return null;
                case 1:
                    return reserves.Single();
                default:
                    // Example: three matching reserves produce a warning with the plug-in name and
                    // all three listed, then InvalidOperationException naming the count 3.
                    Log.Warn($"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, but this call is ambiguous, {reserves.Count} reserves have the same external id: {reserves.Join(", ", id => id.ToString())}");
                    throw new InvalidOperationException($"There are {reserves.Count} reserves with external id {externalId}. Use GetReserves to find all of them.");
            }
        }

        /// <summary>
        /// Throws on the first rule that fails, in this order: already deleted, no access, printed
        /// included items, processed payments, session rules when required, missing permission for
        /// unprinted items, and a positive prepay sum.
        /// </summary>
        private static void CheckOrderCanBeDeleted(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, Brarovo.CashServer.Services.Data.IUser user, bool checkSession = true)
        {
            if (order.Status == Brarovo.CashServer.Services.Data.OrderStatus.DELETED)
            {
                throw new EntityUsingException(order.Id, "Cannot delete already deleted order.");
            }

            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // Only included items are tested for a print time here, while the unprinted-items
            // permission below looks at order.Items.
            if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime.HasValue))
            {
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
            }

            if (Services.Orders.DoesOrderHaveProcessedPayments(order))
            {
                throw new ConstraintViolationException("Cannot delete order with processed payments.");
            }

            // When the session rules apply, deletion needs a cash server station and every cafe
            // session open.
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

            if (order.Items.Any(i => !i.PrintTime.HasValue))
            {
                EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            // This runs after the permission check, so a user without the permission fails there
            // first on an order that has both prepay and unprinted items.
            if (order.GetPrepaySum() > 0)
            {
                throw new ConstraintViolationException("Cannot delete order with prepay.");
            }
        }

        /// <summary>
        /// Returns false when the caller turns the check off and true for any prepaid order.
        /// Otherwise it is true only if the order has items or removed items and the orders service
        /// says it cannot be deleted out of session. Example: checkSession true, not prepaid, no
        /// items and no removed items gives false.
        /// </summary>
        private static bool NeedToCheckSession(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, bool checkSession)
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

        private static IEnumerable<Brarovo.CashServer.Services.Data.IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            // Not-deleted payment types for which IsPayOnWaiterAllowed, called with false, holds.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>().Where(p => p.IsPayOnWaiterAllowed(false));
        }

        #endregion

        #region Catalog

        private static decimal GetPrice(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            // Delegates to the price list with null as the fourth argument; GetIncludedInMenu
            // below does the same.
            return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
        }

        private static bool GetIncludedInMenu(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize, Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSection, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetIncludedInMenu(product, productSize, restaurantSection, priceCategory, null, pricingTime);
        }

        private static IEnumerable<Brarovo.CashServer.Services.Data.IProductSize> GetProductScaleSizes(Brarovo.CashServer.Services.Data.IProductScale scale)
        {
            // Among not-deleted sizes, only those whose Scale compares equal with == to the given
            // scale are returned.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>(size => size.Scale == scale);
        }

        #endregion

        #region Fiscalization

        /// <summary>
        /// Groups items by guest, splits each guest's items into mix groups, and projects every
        /// item with the order's prices, discounts and taxes, giving one list per mix group.
        /// </summary>
        private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
        {
            // One projector serves all items, so the price, discount and tax lookups for this
            // order come from the same instance.
            Projector projector = new Projector();
            return order.Items.GroupBy(orderItem => orderItem.GuestId)
                .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, Brarovo.CashServer.Services.Data.Orders.ICookingOrderItem>())
                .Select(mixGroup => mixGroup.Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])).ToList())
                .ToList();
        }

        #endregion

        #region Splitting

        /// <summary>
        /// Returns the order itself when no split applies, otherwise the orders built by the orders
        /// service; all of this runs under a lock on the original order.
        /// </summary>
        private IEnumerable<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity> SplitOrderBetweenCashRegisters([NotNull] Brarovo.CashServer.Services.Data.IUser user, [NotNull] Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
        {
            using (var lockInfo = GetLockSilent(order))
            {
                CheckLock(lockInfo);

                // The order must be open, free of fiscalization errors, not a delivery, and
                // accessible to the user before splitting is considered.
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder)
                {
                    throw new ConstraintViolationException("Cannot split delivery order.");
                }

                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // No split happens on a waiter station, when the group setting does not require
                // one, or when the order has no included items; the unchanged order is returned as
                // a one-element sequence.
                if (Services.LocalDevices.IsWaiterStation
                    || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters
                    || !Services.Orders.GetIncludedItems(order).Any())
                {
                    return order.AsSequence();
                }

                var noneFiscalPaymentCashRegister = default(Brarovo.CashServer.Services.Data.ICashRegister);
                // For an order fiscalized before payment that needs splitting, a cash register for
                // the return cheque must be found first, or the split is refused.
                if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id))
                {
                    noneFiscalPaymentCashRegister = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
                    if (noneFiscalPaymentCashRegister == null)
                    {
                        throw new ConstraintViolationException($"Fiscalized order {order.Id} cannot be splited. Cash register for return fiscal cheque is not found.");
                    }
                }

                IReadOnlyCollection<Brarovo.CashServer.Services.OrderPaymentInfo> ordersPaymentInfo;
                try
                {
                    // The register found above, or null, is passed on; cash register failures
                    // become DeviceException with the order id.
                    ordersPaymentInfo = Services.Orders.GetOrdersList(orderBuilder, user, null, true, lockInfo.LockedObjects, PluginCallerDeterminator.Instance, noneFiscalPaymentCashRegister);
                }
                catch(Brarovo.CashServer.Services.Exceptions.CashRegisterOperationException exception)
                {
                    throw new DeviceException($"Fiscalized order {order.Id} cannot be splited. {exception.Message}");
                }

                // The orders are built while the lock is still held, and each payment info is
                // disposed only after that.
                var splitOrders = ordersPaymentInfo.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
                // ToList has already run the lazy Select, so every order is built before its
                // payment info is disposed.
                ordersPaymentInfo.ForEach(o => o.Dispose());

                // The list is already materialized, so enumerating it after the lock is released
                // does not touch the disposed payment infos.
                return splitOrders;
            }
        }

        #endregion
    }
}
