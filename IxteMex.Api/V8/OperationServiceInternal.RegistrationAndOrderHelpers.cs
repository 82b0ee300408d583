/*
 * Holds the plugin operation service's helpers for three jobs: permission checks, registering
 * plugin-supplied integrations, and changing orders and reserves. Payment processors, courier and
 * address providers, company-info search, device factories and cheque task processors are each
 * adapted to the cash server's types and handed to the integrations registry, and the registry's
 * handle is returned to the caller. Order deletion, reserve cancellation and order splitting all
 * follow the same sequence: take a lock with GetLockSilent, confirm it with CheckLock, run the
 * checks, and then save or delete. The locked-objects token from that lock is passed into every
 * save or delete the lock covers.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Collections;
using System.Data.Common;
using System.Runtime.InteropServices;
using Brarovo.CashServer;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.Reservations;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Settings;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Customers;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Misc;
using Brarovo.CashServer.Services.Providers;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using Brarovo.CashServer.Services.Data.Employees;
using Brarovo.CashServer.Services.Data.Cooking;
using IxteMex.Api.V8.Device;
using IxteMex.Api.V8.Payment;
using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMex.Common;

namespace IxteMex.Api.V8
{
    using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
    using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;
    using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
    using IxteMexApiV8::IxteMex.Api;
    /// <summary>
    /// Provides methods for plugin's operations.
    /// </summary>
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Turns a PermissionDeniedException from the access check into false and a passing check
        /// into true; any other exception thrown by the check still propagates to the caller.
        /// </summary>
        private static bool CheckCanEditOrder(Brarovo.CashServer.Services.Data.IUser user, IBaseOrder order)
        {
            bool canEditOrder;
            try
            {
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
                canEditOrder = true;
            }
            catch (PermissionDeniedException)
            {
                canEditOrder = false;
            }

            return canEditOrder;
        }

        /// <summary>
        /// Ensures a payment system with this key exists as an external one before registering the
        /// processor locally. It looks up a not-deleted payment system whose Name equals the
        /// processor key; a match that is not external is rejected. With no match, it asks the
        /// front update service to register it, and a false answer is treated as failure.
        /// </summary>
        private IDisposable RegisterPaymentSystem(
            RemotablePaymentProcessor paymentProcessor,
            bool canProcessPaymentReturnWithoutOrder,
            IxteMexApiV8::IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            var key = paymentProcessor.PaymentSystemKey;
            var name = paymentProcessor.PaymentSystemName;

            var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(p => p.Name == key);
            if (paymentSystem != null)
            {
                if (!paymentSystem.IsExternal)
                    throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
            }
            else
            {
                try
                {
                    // A false result covers both a failed registration and an existing
                    // non-external system, so the exception text names both cases.
                    if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
                        throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
                }
                catch (BrarovoServiceException e)
                {
                    // Only the service exception's message is carried over; the original exception
                    // is not attached as an inner exception.
                    throw new PaymentSystemRegistrationException(e.Message);
                }
            }

            // The wrapper gets the plugin, the return-without-order flag and the fiscal type group
            // converted to the cash server's enum. The lambda builds the exception used when this
            // key is already registered locally.
            var paymentProcessorWrapper = new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType());
            return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey, paymentProcessorWrapper,
                () => new PaymentSystemRegistrationException("Payment system already registered: {0}.", key));
        }

        private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid Key, string Value)[]> getServicesCallback)
        {
            // Each (Key, Value) pair from the plugin becomes a five-field tuple with the flag set
            // to true, an empty byte array and an empty string. The offer chooser ignores its
            // arguments and returns a Closed result with a null string, so no offer is ever chosen
            // here.
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
                providerId,
                () => getServicesCallback().Select(pair => (pair.Key, pair.Value, true, Array.Empty<byte>(), "")).ToList(),
                (point, serviceId, _) => new DeliveryOfferChooserDialogResult(ChooserDialogResult.Closed, default(string)),
                () => new InvalidOperationException($"Courier services provider {providerId} already registered"));
        }

        private IDisposable RegisterExternalAddressSearchProvider(Func<string, (string Key, string Value, string FlatNumber, string Street, decimal Latitude, decimal Longitude, string City, string RegionName, string DistrictName, string LocalityName, string AreaName)[]> getAddressesCallback)
        {
            // Each plugin address is widened to the registry's tuple: the region, district,
            // locality and area names go into a nested tuple padded with two null strings and a
            // null int. The provider is registered under the plugin's name.
            return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(
                searchString => getAddressesCallback(searchString).Select(r => (r.Key, r.Value, r.FlatNumber, r.Street, r.Latitude, r.Longitude, r.City, (r.RegionName, r.DistrictName, r.LocalityName, r.AreaName, (string)null, (string)null, default(int?)))).ToList(),
                plugin.Name);
        }

        private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, IxteMexApiV8::IxteMex.Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
        {
            // The null-conditional call means a null company info from the plugin is passed on as
            // null and not converted.
            return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
                searchString => getCompanyInfoCallback(searchString)?.ConvertToCashServer(),
                plugin.Name);
        }

        private IDisposable RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
        {
            return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory));
        }

        private IDisposable RegisterScaleFactory(RemotableScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
        }

        /// <summary>
        /// Shared by the cash register and scale registrations: the registry is keyed by the
        /// factory code, and the exception factory receives the clashing code for its message.
        /// </summary>
        private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IDeviceFactoryWrapper deviceFactoryWrapper) where T : IRemotableDeviceFactory
        {
            return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(
                deviceFactory.FactoryCode,
                deviceFactory.Description,
                deviceFactoryWrapper,
                factoryCode => new IxteMexApiV8::IxteMex.Api.Exceptions.DeviceException("Device factory {0} already registered", factoryCode));
        }

        private IDisposable RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
        {
            // Rejects a null processor before a wrapper is built; the wrapper receives the plugin
            // name and the service log.
            if(chequeTaskProcessor == null)
                throw new ArgumentNullException(nameof(chequeTaskProcessor));
            return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log));
        }

        /// <summary>
        /// Both arguments are required. The product is payable with the type unless the payment
        /// type marks itself incompatible with it.
        /// </summary>
        private static bool CanProductBePaidWithPaymentType(IProduct product, Brarovo.CashServer.Services.Data.IPaymentType paymentType)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            return !paymentType.IsIncompatibleWithProduct(product);
        }

        private void DeleteOrder(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderEntity order)
        {
            // Delivery orders are rejected before any lock is taken and are pointed at the
            // delivery cancellation method.
            if (order is IDeliveryOrder)
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", nameof(IOperationService.CancelNewDelivery));

            using (var operationApiLockHolder = GetLockSilent(order))
            {
                CheckLock(operationApiLockHolder);
                CheckOrderCanBeDeleted(order, user);
                // Deletion works on a fresh builder and uses the locked objects of the lock held
                // in this block.
                DeleteOrderImpl(user, order.CreateBuilder(), operationApiLockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Before deletion, every payment that is not a prepay is removed from the builder, so only
        /// prepay payments go into the delete call. Permission failures inside the delete surface
        /// as PermissionDeniedException through the plugin checker. A DeleteOperationException
        /// becomes an EntityUsingException carrying the builder's id and the original message.
        /// </summary>
        private static void DeleteOrderImpl(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null)
        {
            orderBuilder.Payments.RemoveAll(i => !i.Prepay);

            try
            {
                var permissionResolver = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));

                Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionResolver, ServiceBackgroundRunner.Silent, null, PluginCallerDeterminator.Instance, true);
            }
            catch (DeleteOperationException e)
            {
                throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
            }
        }

        private void CancelReserve(Brarovo.CashServer.Services.Data.IUser user, IReserveEntity reserve, ReserveCancelReason reason)
        {
            using (var operationApiLockHolder = GetLockSilent(reserve))
            {
                // Checks are ordered lock, reserve edit permission, then status New, so a reserve
                // that is not New is refused before any order lookup.
                CheckLock(operationApiLockHolder);

                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // Guid.Empty in OrderId means the reserve has no linked order, and the lookup is
                // skipped.
                var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;
                if (order != null)
                    CheckOrderCanBeDeleted(order, user);

                var reserveBuilder = reserve.CreateBuilder();

                // The reserve is saved as Cancelled with the converted cause and updated
                // modification info before the linked order is deleted under the same locked
                // objects.
                reserveBuilder.Status = ReserveStatus.Cancelled;
                reserveBuilder.CancelCause = reason.ConvertCancelCause();

                EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);

                reserveBuilder.ToReserve().Save(operationApiLockHolder.LockedObjects);

                if (order != null)
                    DeleteOrderImpl(user, order.CreateBuilder(), operationApiLockHolder.LockedObjects);
            }
        }

        private IReserveEntity TryGetReserveByExternalId(Guid externalId)
        {
            // Guid.Empty is refused, because it cannot identify a single external reserve.
            if (externalId == Guid.Empty)
                throw new ArgumentException("Cannot get reserve with empty external id. Specify external id other than Guid.Empty.", nameof(externalId));

            var reserves = Services.FrontEntities.GetAll<IReserveEntity>(r => r.ExternalId == externalId);

            // Zero matches returns null and one match returns that reserve. Two or more are logged
            // with all their ids and then rejected; for example, three reserves sharing an id
            // produce "There are 3 reserves with external id …".
            switch (reserves.Count)
            {
                case 0: return null;
                case 1: return reserves.Single();
                default:
                    Log.Warn($"Plugin {plugin.Name} is trying to get reserve by external id {externalId}, but this call is ambiguous, {reserves.Count} reserves have the same external id: {reserves.Join(", ", id => id.ToString())}");

                    throw new InvalidOperationException($"There are {reserves.Count} reserves with external id {externalId}. Use {nameof(GetReserves)} to find all of them.");
            }
        }

        /// <summary>
        /// Runs the checks in this order: access, printed items, processed payments, session state,
        /// permission for unprinted items, and prepay. The first failing check throws. Passing
        /// checkSession as false skips only the session block.
        /// </summary>
        private static void CheckOrderCanBeDeleted(IBaseOrder order, Brarovo.CashServer.Services.Data.IUser user, bool checkSession = true)
        {
            EditSessionWriter.CheckOrderAccessPermissions(order, user);
            // Any included item that has been printed blocks deletion, regardless of the user's
            // permissions.
            if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime.HasValue))
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");

            if (Services.Orders.DoesOrderHaveProcessedPayments(order))
                throw new ConstraintViolationException("Cannot delete order with processed payments.");

            if (NeedToCheckSession(order, checkSession))
            {
                if (Services.LocalDevices.IsWaiterStation)
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");
                if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
            }

            // The CAN_DELETE_NOT_PRINTED_ITEMS permission is demanded only when at least one item
            // has no print time.
            if (order.Items.Any(i => !i.PrintTime.HasValue))
                EditSessionWriter.CheckPermission(user, "delete order with not printed items", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);

            // Only a prepay sum above zero blocks deletion, so a prepay sum of 0 passes.
            if (order.GetPrepaySum() > 0)
                throw new ConstraintViolationException("Cannot delete order with prepay.");
        }

        /// <summary>
        /// When checkSession is true, a prepaid order always needs the session check. Otherwise the
        /// check is needed only if the order has items or removed items and the orders service says
        /// it cannot be deleted out of session. An order with no items and no removed items returns
        /// false.
        /// </summary>
        private static bool NeedToCheckSession(IBaseOrder order, bool checkSession)
        {
            if (!checkSession)
                return false;
            if (order.WasPrepaid)
                return true;

            return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order);
        }

        private static IEnumerable<Brarovo.CashServer.Services.Data.IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            // Lists the not-deleted payment types that allow paying on a waiter; the filter is
            // lazy and runs again on each enumeration.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                .Where(p => p.IsPayOnWaiterAllowed());
        }

        private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            // Passes the arguments straight to the price list, with the pricing time given by
            // name.
            return Services.PriceList.GetPrice(product, productSize, priceCategory, pricingTime: pricingTime);
        }

        private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
        {
            // Sizes are matched by reference equality with the given scale, and deleted sizes are
            // excluded.
            return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
        }

        private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(IBaseOrderEntity order)
        {
            // A single projector serves all items, so prices, discounts and taxes are looked up
            // per order through its dictionaries.
            var projector = new Projector();
            return
                order.Items.GroupBy(orderItem => orderItem.GuestId)
                    .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, Brarovo.CashServer.Services.Data.Orders.ICookingOrderItem>())
                    .Select(mixGroup => mixGroup.Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])).ToList())
                    .ToList();
        }
        
        private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderEntity order)
        {
            using (var operationApiLockHolder = GetLockSilent(order))
            {
                // Before any splitting, the order must be locked, open, free of fiscalization
                // errors, not a delivery, and accessible to the user.
                CheckLock(operationApiLockHolder);
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                if (order is IDeliveryOrder)
                    throw new ConstraintViolationException("Cannot split delivery order.");
                
                var orderBuilder = order.CreateBuilder();

                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // No split is made on a waiter station, when the group setting does not require
                // splitting, or when the order has no included items. In those cases the original
                // order is returned as a one-element sequence.
                if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters || !Services.Orders.GetIncludedItems(order).Any())
                    return order.AsSequence();

                var cashRegister = default(Brarovo.CashServer.Services.Data.ICashRegister);
                // An order fiscalized before payment that the main cash service marks for
                // splitting needs a cash register for the return cheque. If none is found, the
                // split is refused.
                if (order.IsFiscalizedBeforePayment() && Services.MainCashOrderPayment.NeedToSplit(order.Id))
                {
                    cashRegister = Services.Orders.TryGetCashRegisterForReturnFiscalChequeBeforePayment(order);
                    if (cashRegister == null)
                    {
                        throw new ConstraintViolationException($"Fiscalized order {order.Id} cannot be splited. Cash register for return fiscal cheque is not found.");
                    }
                }

                IReadOnlyCollection<OrderPaymentInfo> payedOrders;
                try
                {
                    // The orders service builds one payment info per resulting order under the
                    // held lock. A cash register failure is rethrown as a DeviceException with the
                    // order id.
                    payedOrders = Services.Orders.GetOrdersList(orderBuilder, user, null, true, operationApiLockHolder.LockedObjects, PluginCallerDeterminator.Instance, cashRegister);
                }

                catch (CashRegisterOperationException e)
                {
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.DeviceException($"Fiscalized order {order.Id} cannot be splited. {e.Message}");
                }

                // The order builders are read into orders while the lock is held, and the
                // payment infos are disposed only after that.
                var splitOrders = payedOrders.Select(p => p.OrderBuilder.ToBaseOrder()).ToList();
                payedOrders.ForEach(payedOrder => payedOrder.Dispose());

                return splitOrders;
            }
        }
    }
}
