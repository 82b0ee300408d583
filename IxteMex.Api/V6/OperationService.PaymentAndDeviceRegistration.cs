extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Unity;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Exceptions;
using Brarovo.Framework.Concurrent;
using Brarovo.Framework.Data;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Api.V6.Data.Brd;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Security;
using IxteMex.Api.V6.Device;
using IxteMex.Api.V6.Editors;
using Brarovo.Pci;
using ICookingOrderItem = Brarovo.CashServer.Services.Data.Orders.ICookingOrderItem;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IProduct = IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct;
using IReserve = Brarovo.CashServer.Services.Data.IReserve;
using IRootOrderItem = Brarovo.CashServer.Services.Data.Orders.IRootOrderItem;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        // a repeat: the built copy stands in OperationService.PaymentAndDeletionHelpers.cs
#if REPEAT_OF_OperationService_7
        ///<summary>Печатает чек по банкетной брони.</summary>
        private static void PrintBanquet(IUser user, IReserveEntity reserve)
        {
            // The reserve is locked so the status, banquet flag and order checks stay valid while
            // the cheque is printed.
            using (var lockHolder = reserve.GetNewLockSilent())
            {
                CheckLock(lockHolder);
                if (reserve.Status != ReserveStatus.New)
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
                if (!reserve.IsBanquet)
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
                // A banquet must have a linked order with at least one included item before its
                // cheque can be printed.
                if (reserve.OrderId == Guid.Empty)
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");

                var order = Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(reserve.OrderId);
                if (Services.Orders.GetIncludedItems(order).IsEmpty())
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");

                PrintManager.PrintBanquetPreliminaryCheque(reserve);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndDeletionHelpers.cs
#if REPEAT_OF_OperationService_7
        ///<summary>Печатает чек по столикам брони.</summary>
        private static void PrintTableReservedCheque(IUser user, IReserve reserve)
        {
            // Only reserves in New status can have a tables cheque printed; no lock is taken here.
            if (reserve.Status != ReserveStatus.New)
                throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);

            PrintManager.PrintTablesReserveInfo(reserve);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        /// <summary>
        /// Validates the order under its lock, then pays it remotely. Throws
        /// PaymentActionFailedException when the possibility check reports anything other than
        /// NoError.
        /// </summary>
        private void PayOrderAndPayOutOnUser(IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, Brarovo.CashServer.Services.Data.IPaymentType paymentType,
                                             decimal sum)
        {
            var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;

            decimal totalSum;
            int orderRevision;

            using (var lockHolder = order.GetNewLockSilent())
            {
                CheckLock(lockHolder);

                var builder = order.CreateBuilder();
                if (paymentType != null)
                    EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, builder);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(
                    builder,
                    OrderTypeFillRequirements.OnPaying);

                // The total is computed while the order is locked, so the possibility check and
                // the remote payment both receive the same sum.
                totalSum = Services.Orders.GetResultSum(order);

                var checkResult = Services.MainCashOrderPayment.CheckPaymentPossibility(order, user, paymentType,
                    sum, totalSum, askCashierForMultiCashRegisterPayment);

                if (checkResult != PayOnWaiterServiceState.NoError)
                    throw new PaymentActionFailedException(checkResult.GetErrorMessage());

                // The revision is captured under the lock so the remote payment call can detect
                // that the order changed after the checks passed.
                orderRevision = order.SyncRevision;
            }

            // The remote payment runs after the lock is released; connection and remote payment
            // failures are rethrown as PaymentActionFailedException so callers handle a single
            // exception type.
            try
            {
                Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(
                    order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum, totalSum, orderRevision, askCashierForMultiCashRegisterPayment);
            }
            catch (Brarovo.CashServer.Services.Exceptions.FrontConnectionException ex)
            {
                throw new PaymentActionFailedException(ex.Message);
            }
            catch (Brarovo.CashServer.Services.Exceptions.RemoteOrderPaymentException ex)
            {
                throw new PaymentActionFailedException(ex.Message);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private void PayOrder(IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
        {
            // A null payment type is sent as Guid.Empty and a zero sum is passed, so the order is
            // paid without a payout to the user.
            PayOrderAndPayOutOnUser(user, order, null, 0);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static bool CheckCanEditOrder(IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrder order)
        {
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

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private ProductsSellingRestrictions CheckProductsSellingRestrictions(IUser user, Dictionary<IProduct, decimal> productsAndAmount)
        {
            // Every requested amount must lie within 0.001 to 999.999 inclusive; zero or negative
            // amounts are rejected. Only the first invalid product is reported in the exception.
            var invalidAmountProducts = productsAndAmount
                .Where(p => p.Value < 0.001m || p.Value > 999.999m).ToList();

            if (invalidAmountProducts.Count > 0)
            {
                var invalidAmountProduct = invalidAmountProducts.First();
                throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.", 
                    invalidAmountProduct.Key.Name, invalidAmountProduct.Key.Id, invalidAmountProduct.Value, 0.001m, 999.999m);
            }

            //В случае, когда случился овердрафт, нужно определить тех продуктов, по которым он вышел, и вернуть информацию по ним в результате.
            var overdraftProducts = productsAndAmount
                .Select(pair =>
                {
                    var product = pair.Key;
                    var requestSaleAmount = pair.Value;
                    // Достаточно чтобы записи не было - если записи нет, значит в стоп-листе отрицательного значения быть не может
                    // стоп-лист работает только на количество в приделах целого и записей с нулевым количеством не бывает
                    var overdraftAmount = requestSaleAmount - Services.StopList.GetAmount(GetProductSource(pair.Key));
                    return new { product, overdraft = overdraftAmount };
                })
                .Where(p => p.overdraft > 0)
                .ToDictionary(p => p.product, p => p.overdraft.Value);

            // With no overdraft the result is NoRestriction. Otherwise, a user with CAN_EDIT_MENU
            // gets CanSaleWithPermission and any other user gets CanKeepSellingWithoutPermission.
            return new ProductsSellingRestrictions(overdraftProducts.Count > 0
                ? user.Allowed(Permission.CAN_EDIT_MENU)
                    ? ProductsSellingPossibility.CanSaleWithPermission
                    : ProductsSellingPossibility.CanKeepSellingWithoutPermission
                : ProductsSellingPossibility.NoRestriction, overdraftProducts);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private IDisposable RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder)
        {
            var paymentSystemKey = paymentProcessor.PaymentSystemKey;
            var paymentSystemName = paymentProcessor.PaymentSystemName;

            // An existing payment system is matched by name against the processor key. An existing
            // internal system blocks registration, while an existing external one is reused
            // without calling the server.
            var paymentSystem = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>()
                .FirstOrDefault(ps => ps.Name == paymentSystemKey);
            if (paymentSystem != null)
            {
                if (!paymentSystem.IsExternal)
                {
                    throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.",
                        paymentSystemKey, paymentSystemName);
                }
            }
            else
            {
                try
                {
                    // When no match exists, the server must register the system; a false result or
                    // a service error becomes PaymentSystemRegistrationException.
                    if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(paymentSystemKey, paymentSystemName).CallSync())
                        throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.",
                            paymentSystemKey, paymentSystemName);
                }
                catch (BrarovoServiceException ex)
                {
                    throw new PaymentSystemRegistrationException(ex.Message);
                }
            }
            
            // The returned IDisposable removes the registration. A second processor with the same
            // key fails with the supplied exception.
            return ApiServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey,
                new Payment.PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder),
                () => new PaymentSystemRegistrationException("Another payment processor with key '{0}' was already registered.", paymentSystemKey));
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private IDisposable RegisterCashRegisterFactory(Devices.ICashRegisterFactory cashRegisterFactory)
        {
            return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory, plugin.AllowedOperations));
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private IDisposable RegisterScaleFactory(Devices.IScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory, plugin.AllowedOperations));
        }
#endif

        private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IDeviceFactoryWrapper deviceFactoryWrapper) where T : IxteMexApiV6::IxteMex.Api.Devices.IDeviceFactory
        {
            // Device factories are keyed by CodeName; a duplicate key fails with
            // DeviceRegistrationException.
            return ApiServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(null, deviceFactory.CodeName, deviceFactoryWrapper,
                _ => new DeviceRegistrationException("Another device factory with key '{0}' was already registered.", deviceFactory.CodeName));
        }

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static bool CanProductBePaidWithPaymentType(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IPaymentType paymentType)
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
        private void DeleteOrder(IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
        {
            // Delivery orders are rejected before any lock is taken; they go through
            // CancelNewDelivery instead.
            if (order is IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.",
                    Brarovo.Framework.Common.ExpressionHelper.GetMethodName<IOperationService>(o => o.CancelNewDelivery(null, null, null)));
            }

            using (var lockHolder = order.GetNewLockSilent())
            {
                CheckLock(lockHolder);

                CheckOrderCanBeDeleted(order, user);

                // The locked-objects token is passed on so the deletion is saved under the lock
                // already held.
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs (no caller passes exactDelete)
#if REPEAT_OF_OperationService_13
        private static void DeleteOrderImpl(IUser user, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder,
            Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Brarovo.CashServer.Services.Data.Deliveries.DeliveryCancellationParams cancellationParams = null,
            bool exactDelete = false)
        {
            // Only prepay payments are kept on the builder before deletion; every other payment is
            // removed.
            orderBuilder.Payments.RemoveAll(i => !i.Prepay);

            Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, exactDelete);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
        {
            // The reserve is saved as Canceled first and its order is deleted afterwards, both
            // under the same lock. The order is checked for deletability before either change so a
            // failing check leaves the reserve untouched.
            using (var lockHolder = reserve.GetNewLockSilent())
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // Guid.Empty means the reserve has no order, so only the reserve itself is
                // cancelled.
                var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(reserve.OrderId) : null;
                if (order != null)
                    CheckOrderCanBeDeleted(order, user);

                var reserveBuilder = reserve.CreateBuilder();
                reserveBuilder.Status = ReserveStatus.Canceled;
                reserveBuilder.CancelCause = EditSessionWriter.ConvertCancelCause(reason);
                EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);
                reserveBuilder.ToReserve().Save(lockHolder.LockedObjects);

                if (order != null)
                    DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        /// <summary>
        /// The checks run in order: access permissions, printed items, processed payments, session
        /// and station, then not-printed items permission, then prepay. The first failure throws.
        /// </summary>
        private static void CheckOrderCanBeDeleted(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, IUser user, bool checkSession = true)
        {
            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            // Included items that were printed block deletion.
            if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime != null))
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

            // Any item that is still unprinted requires CAN_DELETE_NOT_PRINTED_ITEMS.
            if (order.Items.Any(i => i.PrintTime == null))
            {
                EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to delete order with not printed items.", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            if (order.GetPrepaySum() > 0)
                throw new ConstraintViolationException("Cannot delete order with prepay.");
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        /// <summary>
        /// A prepaid order always needs the session check. Otherwise the check applies only when
        /// the order has current or removed items and cannot be deleted out of session.
        /// </summary>
        private static bool NeedToCheckSession(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, bool checkSession)
        {
            if (!checkSession)
                return false;

            if (order.WasPrepaid)
                return true;

            return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        /// <summary>Возвращает способы оплаты, по которым можно выплатить сумму на пользователя.</summary>
        private static IEnumerable<Brarovo.CashServer.Services.Data.IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                .Where(p => p.IsPayOnWaiterAllowed());
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        /// <summary>
        /// Resolved from the Unity container on every access rather than cached.
        /// </summary>
        private static IxteMex.Controllers.Interfaces.IControllerFactory Controllers
        {
            get { return Brarovo.Framework.Common.UnityHelper.GetFactoryContainer().Resolve<IxteMex.Controllers.Interfaces.IControllerFactory>();}
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static IxteMex.Controllers.Core.Interfaces.IPrintManager PrintManager
        {
            get { return Brarovo.Framework.Common.UnityHelper.GetFactoryContainer().Resolve<IxteMex.Controllers.Core.Interfaces.IPrintManager>(); }
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static decimal GetPrice(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetPrice(product, productSize, priceCategory: priceCategory, orderTime: pricingTime);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static IEnumerable<Brarovo.CashServer.Services.Data.IProductSize> GetProductScaleSizes(Brarovo.CashServer.Services.Data.IProductScale scale)
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>(size => size.Scale == scale);
        }
#endif

        // a repeat: the built copy stands in OperationService.PaymentAndOrderDeletion.cs
#if REPEAT_OF_OperationService_13
        private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
        {
            var projector = new Data.Projector();
            // Items are grouped by guest, then split into mix groups within each guest. Each mix
            // group becomes one list of projected items, all sharing the same projector's prices
            // and discounts for the order.
            var orderItemsProductGroups = (from orderItem in order.Items
                                           group orderItem by orderItem.GuestId
                                               into itemsOfGuest
                                               from mixGroup in itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>()
                                               select mixGroup
                                                   into cookingMixGroup
                                                   select cookingMixGroup
                                                       .Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order]))
                                                       .ToList()).ToList();
            return orderItemsProductGroups;
        }
#endif
    }
}
