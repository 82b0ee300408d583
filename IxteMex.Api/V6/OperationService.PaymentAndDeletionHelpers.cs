extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using ConstraintViolationException = IxteMexApiV6::IxteMex.Api.Exceptions.ConstraintViolationException;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;

    using IxteMex.Api.Exceptions;
    using IxteMexApiV6::IxteMex.Api.Exceptions;
    using IxteMex.Api.V6.Editors;
    using IxteMex.Api.V6.Extensions;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.DependencyInjection;
    using IxteMex.Api.Common;
    using IxteMex.Api.V6.Payment;

    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        private void PrintBanquet(IUser user, IReserveEntity reserve)
        {
            // Every status check runs while the reserve is locked, so the state cannot change
            // between the checks and the printing.
            using(var lockHolder = GetLockSilent(reserve))
            {
                CheckLock(lockHolder);

                if (reserve.Status != Brarovo.CashServer.Services.Data.ReserveStatus.Confirmed)
                {
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
                }

                if (!reserve.IsBanquet)
                {
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
                }

                // Guid.Empty means the banquet has no order, so it is checked before loading the
                // order.
                if (reserve.OrderId == Guid.Empty)
                {
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
                }

                var order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
                // Only included items count, so an order holding nothing but removed items still
                // counts as empty.
                if (Services.Orders.GetIncludedItems(order).IsEmpty())
                {
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
                }

                PrintManager.PrintBanquetPreliminaryCheque(reserve);
            }
        }

        private static void PrintTableReservedCheque(IUser user, IReserve reserve)
        {
            // No lock is taken here, unlike banquet printing; only the confirmed status is
            // checked.
            if (reserve.Status != Brarovo.CashServer.Services.Data.ReserveStatus.Confirmed)
            {
                throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);
            }

            PrintManager.PrintTablesReserveInfo(reserve);
        }

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, IPaymentType paymentType, decimal sum)
        {
            var askForMultiCashRegister = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
            var isMainCash = Brarovo.CashServer.Services.ServiceFactory.Instance.MainCash.IsMainCash;

            using(var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                // A null payment type means paying with the payments already on the order (see
                // PayOrder), so the type checks below only apply when a type is given. Delivery
                // orders reach the payment path only without a type.
                if (paymentType != null)
                {
                    if (order is IDeliveryOrder)
                    {
                        throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.");
                    }

                    Editors.EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);

                    if (!(paymentType.IsPayOnWaiterAllowed()))
                    {
                        throw new EntityUsingException(paymentType.Id, $"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
                    }
                }

                Editors.EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.PayOrder);

                // Prices and discounts are calculated or read as fixed here so the result sums can
                // be checked before any payment starts.
                var orderPriceInfo = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPriceInfo).ToList();

                Editors.EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPriceInfo, discounts);

                // On the main cash station the payment runs locally while the lock is still held,
                // and the locked objects are handed on so the payment can save the order under the
                // same lock.
                if (isMainCash)
                {
                    Log.Info($"Local payment of order {order.ToLogString()} is possible.");
                    try
                    {
                        Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, askForMultiCashRegister, null, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, true);
                    }
                    catch (FaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> ex)
                    {
                        // The failure state and optional details from the main cash fault are
                        // folded into one message, so the caller gets a single payment failure
                        // exception with the full reason.
                        var message = $"{ex.Message} Reason: {ex.Detail.RemotePaymentState}.{(!String.IsNullOrWhiteSpace(ex.Detail.FailureDetails) ? " Details: " + ex.Detail.FailureDetails : String.Empty)}";
                        Log.Error(message);
                        throw new PaymentActionFailedException(message);
                    }
                    Log.Info($"Local payment of order {order.ToLogString()} completed.");
                }
            }

            // Remote payment runs after the using block has released the lock, so the main cash
            // station can lock and change the order itself; only ids are sent, never the local
            // order object.
            if (!isMainCash)
            {
                Log.Info($"Remote payment of order {order.ToLogString()} is possible.");
                try
                {
                    // A missing payment type is sent as Guid.Empty, which is how PayOrder asks for
                    // payment with the payments already on the order.
                    Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum,
                        askForMultiCashRegister, null, PluginCallerDeterminator.Instance, true);
                }
                catch (Brarovo.CashServer.Services.Exceptions.FrontConnectionException e)
                {
                    Log.Error($"Remote payment of order {order.ToLogString()} failed. " + e.Message);
                    throw new PaymentActionFailedException(e.Message);
                }
                catch (FaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> ex)
                {
                    var message = $"{ex.Message} Reason: {ex.Detail.RemotePaymentState}.{(!String.IsNullOrWhiteSpace(ex.Detail.FailureDetails) ? " Details: " + ex.Detail.FailureDetails : String.Empty)}";
                    Log.Error(message);
                    throw new PaymentActionFailedException(message);
                }
                Log.Info($"Remote payment of order {order.Id} completed.");
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private void PayOrder(IUser user, IBaseOrderEntity order)
        {
            PayOrderAndPayOutOnUser(user, order, null, decimal.Zero);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static bool CheckCanEditOrder(IUser user, IBaseOrder order)
        {
            // A permission denial is turned into false, while any other exception from the check
            // still propagates.
            try
            {
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
                return true;
            }
            catch (PermissionDeniedException)
            {
                return false;
            }
        }
#endif

        private IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingRestrictions CheckProductsSellingRestrictions(IUser user, Dictionary<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct, decimal> productsAndAmount)
        {
            // Amounts outside 0.001..999.999 are rejected before any stock lookup; only the first
            // offending product is named in the message, even when several are out of range.
            var wrongAmountProducts = productsAndAmount.Where(p => p.Value < 0.001M || p.Value > 999.999M).ToList();
            if (wrongAmountProducts.Count > 0)
            {
                throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
                    wrongAmountProducts[0].Key.Name, wrongAmountProducts[0].Key.Id, wrongAmountProducts[0].Value, 0.001M, 999.999M);
            }

            var overdrawingProducts = productsAndAmount
                .Select(pair =>
                {
                    var product = pair.Key;
                    var amount = pair.Value;
                    var availAmount = Services.StopList.GetAmount(GetProductSource(pair.Key), null);
                    // A null amount from the stop list means the product has no stock limit, so it
                    // never counts as overdrawn. Example: amount 5, available 3 gives overdraft 2;
                    // amount 2, available 3 gives -1, which the filter drops.
                    var overdraft = availAmount == null
                        ? (decimal?)null
                        : amount - availAmount.GetValueOrDefault();
                    return new {product, overdraft};
                })
                .Where(p => p.overdraft > 0 && p.overdraft != null)
                .ToDictionary(p => p.product, a => a.overdraft.Value);

            // Any overdraft at all makes the whole request either need confirmation or be denied;
            // a user with the menu editing permission may confirm the overdraft, anyone else is
            // refused.
            var allowed = overdrawingProducts.Count > 0
                ? user.Allowed(Brarovo.Data.Permission.CAN_EDIT_MENU)
                    ? IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingPossibility.RequestingPermissionIsGranted
                    : IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingPossibility.RequestingPermissionIsDenied
                : IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingPossibility.Possible;

            return new IxteMexApiV6::IxteMex.Api.Data.Orders.ProductsSellingRestrictions(allowed, overdrawingProducts);
        }

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private IDisposable RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder)
        {
            var key = paymentProcessor.PaymentSystemKey;
            var name = paymentProcessor.PaymentSystemName;

            // Only a payment system that is not deleted and has the same key counts as already
            // registered; an existing one must be external, or registration stops before anything
            // is registered locally.
            var system = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(s => s.Key == key);
            if (system != null)
            {
                if (!system.IsExternal)
                    throw new PaymentSystemRegistrationException(
                        "Payment processor '{0}' ({1}) already registered as not external.", key, name);
            }
            else
            {
                try
                {
                    // A key not known yet is registered on the server first, and a false result is
                    // treated like a failure there. Service errors are rethrown as registration
                    // errors that keep only the message.
                    if (!Brarovo.Data.ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
                    {
                        throw new PaymentSystemRegistrationException(
                            "Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.",
                            key, name);
                    }
                }
                catch (Brarovo.Data.BrarovoServiceException e)
                {
                    throw new PaymentSystemRegistrationException(e.Message);
                }
            }
            // Local registration fails with the given exception when the key is already
            // registered, and the returned handle is what undoes the registration.
            return Common.ServiceProviderFactory.Integrations.RegisterPaymentProcessor(
                paymentProcessor.PaymentSystemKey,
                new Payment.PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder),
                () => new PaymentSystemRegistrationException(
                    "Payment processor '{0}' ({1}) already registered with key '{2}'.",
                    paymentProcessor.PaymentSystemName, paymentProcessor.PaymentSystemKey, paymentProcessor.PaymentSystemKey));
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private IDisposable RegisterCashRegisterFactory(IxteMexApiV6::IxteMex.Api.Devices.ICashRegisterFactory cashRegisterFactory)
        {
            return RegisterDeviceFactory(cashRegisterFactory, new Device.CashRegisterFactoryWrapper(cashRegisterFactory));
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private IDisposable RegisterScaleFactory(IxteMexApiV6::IxteMex.Api.Devices.IScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new Device.ScaleFactoryWrapper(scaleFactory));
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private IDisposable RegisterChequeTaskProcessor(IxteMexApiV6::IxteMex.Api.Devices.ChequeTaskProcessor.IChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException(nameof(chequeTaskProcessor));

            // The readonly processor check runs first, so an object that implements both readonly
            // and editable interfaces gets the readonly wrapper. Anything else gets the plain
            // wrapper.
            if (chequeTaskProcessor is IxteMexApiV6::IxteMex.Api.Devices.ChequeTaskProcessor.IReadonlyChequeTaskProcessor readonlyProcessor)
                return Common.ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(
                    new Device.ChequeTaskProcessor.ReadonlyChequeTaskProcessorWrapper(plugin.Name, readonlyProcessor));
            if (chequeTaskProcessor is IxteMexApiV6::IxteMex.Api.Devices.ChequeTaskProcessor.IEditableChequeTaskProcessor editableProcessor)
                return Common.ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(
                    new Device.ChequeTaskProcessor.EditableChequeTaskProcessorWrapper(plugin.Name, editableProcessor));
            return Common.ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(
                new Device.ChequeTaskProcessor.ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor));
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            return !paymentType.IsIncompatibleWithProduct(product);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private void DeleteOrder(IUser user, IBaseOrderEntity order)
        {
            if (order is IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");
            }

            using(var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                CheckOrderCanBeDeleted(order, user);

                // The lock token from the held lock is passed on so the deletion saves under the
                // same lock as the checks above.
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static void DeleteOrderImpl(IUser user, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, DeliveryCancellationParams cancellationParams = null)
        {
            // Only prepayments stay on the builder; every other payment is removed before
            // deletion.
            orderBuilder.Payments.RemoveAll(i => !i.Prepay);

            try
            {
                var permissionChecker = new PluginPermissionChecker(user, reason => new InsufficientPermissionsForDeletingOrderException(reason));
                Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, permissionChecker, Brarovo.CashServer.Services.Helpers.ServiceBackgroundRunner.Silent,
                    null, PluginCallerDeterminator.Instance, true, false, null, true, null);
            }
            catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException ex)
            {
                throw new EntityUsingException(orderBuilder.Id, $"Can't delete order. {ex.Message}");
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private void CancelReserve(IUser user, IReserveEntity reserve, IxteMexApiV6::IxteMex.Api.Data.Brd.ReserveCancelReason reason)
        {
            using (var lockHolder = GetLockSilent(reserve))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // Guid.Empty means the reserve has no order; all order checks run before anything
                // is saved, so a refusal leaves the reserve untouched.
                var order = reserve.OrderId == Guid.Empty ? null : Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
                if (order != null)
                {
                    CheckOrderCanBeDeleted(order, user);
                }

                // The reserve is saved as deleted before its order is deleted, both under the same
                // lock. If the order deletion then throws, the reserve stays deleted.
                var builder = reserve.CreateBuilder();
                builder.Status = Brarovo.CashServer.Services.Data.ReserveStatus.Closed;
                builder.CancelCause = reason.ConvertCancelCause();

                EditSessionWriter.UpdateReserveModificationInfo(builder, user);
                builder.ToReserve().Save(lockHolder.LockedObjects);

                if (order != null)
                {
                    DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
                }
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user, bool checkSession = true)
        {
            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // Included items that were already printed block deletion, while printed items that
            // were removed do not.
            if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime != null))
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");

            if (Services.Orders.DoesOrderHaveProcessedPayments(order))
                throw new ConstraintViolationException("Cannot delete order with processed payments.");

            // The station and cafe session checks apply only when the order was prepaid, or when
            // it has items or removed items and cannot be deleted out of session.
            if (NeedToCheckSession(order, checkSession))
            {
                if (Services.LocalDevices.IsWaiterStation)
                    throw new ConstraintViolationException(
                        "Cannot delete order with new or deleted items on waiter station. Need cash server station.");

                if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                    throw new ConstraintViolationException(
                        "Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
            }

            // Unlike the printed check above, this looks at all items on the order, not only
            // included ones.
            if (order.Items.Any(i => i.PrintTime == null))
            {
                EditSessionWriter.CheckPermission(user, "delete order with not printed items", Brarovo.Data.Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            // The prepay check comes last, after all the permission and session checks.
            if (order.GetPrepaySum() > decimal.Zero)
            {
                throw new ConstraintViolationException("Cannot delete order with prepay.");
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static bool NeedToCheckSession(IBaseOrder order, bool checkSession)
        {
            // Callers can skip the session check by passing false; a prepaid order otherwise
            // always needs it.
            if (!checkSession)
                return false;
            if (order.WasPrepaid)
                return true;

            return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0)
                && !Services.Orders.CanDeleteOutOfSession(order);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.IsPayOnWaiterAllowed());
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        /// <summary>
        /// The print manager is resolved from the container on every access, not cached.
        /// </summary>
        private static Front.Controllers.Core.Interfaces.IPrintManager PrintManager => DiHelper.Container.Resolve<Controllers.Core.Interfaces.IPrintManager>();
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
        {
            return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
        }
#endif
    }
}
