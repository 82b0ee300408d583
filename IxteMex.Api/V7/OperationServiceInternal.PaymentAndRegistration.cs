/*
 * Provides the plugin-facing order operations of the operation service: checks before cancelling a
 * bill, delayed cooking starts for chosen items or a whole course, banquet and reserve cheque
 * printing, paying an order locally or through the main cash, deleting orders, stop-list checks,
 * and registering payment systems, courier providers, device factories and cheque task processors.
 * Order-changing methods follow one sequence: lock the entity with GetLockSilent, confirm it with
 * CheckLock, validate, create a builder, then pass the builder and the lock's LockedObjects to
 * Services.Orders. Registration methods return the IDisposable handed back by the integration
 * registries.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Common;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Device;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;
using IxteMex.Api.V7.Payment;
using ChequeAdditionalInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using CookingStatus = IxteMexApiV7::IxteMex.Api.Data.Orders.CookingStatus;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using PrintManager = IxteMex.Api.PrintManager;
using ProductsSellingPossibility = IxteMexApiV7::IxteMex.Api.Data.Orders.ProductsSellingPossibility;
using ProductsSellingRestrictions = IxteMexApiV7::IxteMex.Api.Data.Orders.ProductsSellingRestrictions;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
    using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;
    using Brarovo.Common.Localization;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {

        /// <summary>
        /// Runs the bill-cancellation preconditions in a fixed order and throws at the first one
        /// that fails, so the caller sees only the earliest violated rule; it returns nothing and
        /// changes nothing.
        /// </summary>
        private void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation)
        {
            if (orderBuilder is IDeliveryOrderBuilder)
                throw new ConstraintViolationException("Cannot cancel bill for delivery order.");

            // A bill can only be cancelled while the order is in Bill status. Delivery
            // orders are rejected before this point.
            if (orderBuilder.Status != OrderStatus.BILL)
                throw new ConstraintViolationException("Cannot cancel bill for order in status {0}.", orderBuilder.Status);

            // When the cancellation is an unconfirmed one, the CAN_CANCEL_BILL permission is not
            // required; otherwise the exception carries both the permission code and its localized
            // name.
            if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL))
                throw new PermissionDeniedException("Access denied. User must have " + Permission.CAN_CANCEL_BILL.GetLocalName() + " permission to cancel bill.",
                    new[] { Permission.CAN_CANCEL_BILL.Code }, new[] { Permission.CAN_CANCEL_BILL.GetLocalName() });

            // Access and fiscalization checks come after the status and permission checks, so a
            // wrong status is reported even to a user without access.
            EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);

            // A ReserveId of Guid.Empty means the order is not tied to a reserve and the banquet
            // check is skipped; a tied reserve must be in Eating status.
            if (orderBuilder.ReserveId != Guid.Empty)
            {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
                if (reserve.Status != ReserveStatus.Eating)
                    throw new ConstraintViolationException("Cannot cancel bill cheque for banquet in status {0}.",
                        reserve.Status.ToApiReserveStatus());
            }

            // The waiter check runs last and raises InvalidOperationException rather than a
            // constraint violation.
            if (orderBuilder.Waiter == null)
                throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
        }

        /// <summary>
        /// Starts cooking for specific printed items under the order lock, printing the serve
        /// cheque first; if printing throws, StartProductsCooking is never reached.
        /// </summary>
        private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem> products)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                var orderBuilder = order.CreateBuilder();

                // API cooking items are mapped onto items of the fresh builder, so the later
                // checks and the cooking start act on builder state.
                var cookingItems = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();

                // Emptiness is checked after conversion and before the access check, so an empty
                // request fails with ArgumentException even for a user without access.
                if (cookingItems.Count == 0)
                    throw new ArgumentException("Products list is empty", "products");

                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                if (cookingItems.Any(x => x.IsDeleted()))
                    throw new ConstraintViolationException("One or more products are deleted.");

                if (cookingItems.Any(x => x.PrintTime == null))
                    throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");

                if (cookingItems.Any(x => x.CookingStartTime != null))
                    throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");

                // Every item must lie in courses 2 to 20 inclusive: course 1 or 21 rejects the
                // whole request, and no item starts cooking if any single item fails a check.
                if (cookingItems.Any(x => x.Course < 2 || x.Course > 20))
                    throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.", 20);

                PrintManager.Instance.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// As V10's: starts cooking the course's printed items whose cooking has not started, in
        /// the same course range as StartProductsCooking.
        /// </summary>
        private void StartCourseCooking(IUser user, IBaseOrderEntity order, IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemCourse course)
        {
            // The course is range-checked before the lock is taken, so an invalid course fails
            // without locking the order.
            var courseNumber = (int)course;
            if (courseNumber < 2 || courseNumber > 20)
                throw new ConstraintViolationException("Invalid course {0}. Delayed cooking start is supported for courses [2; {1}] only.", courseNumber, 20);

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // Unlike StartProductsCooking, items that are deleted, unprinted or already
                // cooking are skipped rather than rejected; the call fails only if no item of the
                // course qualifies.
                var cookingItems = orderBuilder.Items.OfType<ICookingOrderItemBuilder>()
                    .Where(x => x.Course == courseNumber && !x.IsDeleted() && x.PrintTime.HasValue && x.CookingStartTime == null)
                    .ToList();
                if (cookingItems.Count == 0)
                    throw new ConstraintViolationException("Order has no printed products of course {0} whose cooking hasn't started yet.", courseNumber);

                PrintManager.Instance.PrintProductsServeCheque(order, cookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));
                Services.Orders.StartProductsCooking(orderBuilder, cookingItems, true, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Prints the banquet preliminary cheque under the reserve lock after checking that the
        /// reserve is an eating banquet with an order holding included items.
        /// </summary>
        private void PrintBanquet(IUser user, IReserveEntity reserve)
        {
            using (var lockHolder = GetLockSilent(reserve))
            {
                CheckLock(lockHolder);

                if (reserve.Status != ReserveStatus.Eating)
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);

                if (!reserve.IsBanquet)
                    throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");

                if (reserve.OrderId == Guid.Empty)
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");

                // The reserve's order is loaded only after the Guid.Empty check, so a banquet
                // without an order never reaches this lookup.
                var order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);

                // An order whose included-items list is empty counts as empty even if it contains
                // other items.
                if (Services.Orders.GetIncludedItems(order).IsEmpty())
                    throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");

                PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
            }
        }

        /// <summary>
        /// Takes no lock; the only precondition is that the reserve is in Eating status.
        /// </summary>
        private static void PrintTableReservedCheque(IUser user, IReserve reserve)
        {
            if (reserve.Status != ReserveStatus.Eating)
                throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);

            PrintManager.Instance.PrintTablesReserveInfo(reserve);
        }

        /// <summary>
        /// Validates under the order lock, then pays either inside that lock on the main cash or
        /// through the main cash service after the lock is released. A null payment type skips
        /// every payment-type check, including the delivery rejection.
        /// </summary>
        private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, IPaymentType paymentType, decimal sum, ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // The group setting is read once and passed to both the local and the remote payment
            // call as the restrictions flag.
            var ignoreRestrictions = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;

            var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;

            var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // Delivery orders are refused only when an explicit payment type is given;
                // PayOrder passes null and can therefore pay delivery orders.
                if (paymentType != null)
                {
                    if (order is IDeliveryOrder)
                        throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.");

                    EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);

                    if (!paymentType.IsPayOnWaiterAllowed(false))
                        throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled for remote payment.", paymentType.Name, paymentType.Id);
                }

                EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Bill);

                // Prices and discounts are calculated or taken as fixed only to check
                // bill-cancellation state and result sums; they are not passed to the payment
                // call.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var appliedDiscountItemsToBuilder = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, appliedDiscountItemsToBuilder);

                if (isMainCash)
                {
                    Log.Info($"Local payment of order {order.ToLogString()} is possible.");
                    try
                    {
                        Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, ignoreRestrictions, chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, true);
                    }
                    catch (OperationFaultException<RemotePaymentFailure> e)
                    {
                        // Builds the error text from the fault's message, the RemotePaymentState
                        // name and, when FailureDetails is not blank, a Details suffix, e.g.
                        // "Failed. Reason: X." or "Failed. Reason: X. Details: Y".
                        var message = $"{e.Message} Reason: {(RemotePaymentState)e.Detail.RemotePaymentState}.{(!string.IsNullOrWhiteSpace(e.Detail.FailureDetails) ? " Details: " + e.Detail.FailureDetails : String.Empty)}";

                        Log.Error(message);

                        throw new PaymentActionFailedException(message);
                    }
                    Log.Info($"Local payment of order {order.ToLogString()} completed.");
                }
            }

            // This branch runs after the using block ends, so the remote call is made without the
            // local order lock.
            if (!isMainCash)
            {
                Log.Info($"Remote payment of order {order.ToLogString()} is possible.");
                try
                {
                    // Only identifiers are sent; a null payment type is sent as Guid.Empty.
                    Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType == null ? Guid.Empty : paymentType.Id, sum, ignoreRestrictions, chequeAdditionalInfo, PluginCallerDeterminator.Instance, true);
                }
                catch (FrontConnectionException e)
                {
                    Log.Error($"Remote payment of order {order.ToLogString()} failed. {e.Message}");
                    throw new PaymentActionFailedException(e.Message);
                }
                catch (OperationFaultException<RemotePaymentFailure> e)
                {
                    var message = $"{e.Message} Reason: {(RemotePaymentState)e.Detail.RemotePaymentState}.{(!string.IsNullOrWhiteSpace(e.Detail.FailureDetails) ? " Details: " + e.Detail.FailureDetails : String.Empty)}";
                    Log.Error(message);
                    throw new PaymentActionFailedException(message);
                }
                Log.Info($"Remote payment of order {order.Id} completed.");
            }
        }

        /// <summary>
        /// Pays with no payment type and a zero sum, so all payment-type checks in
        /// PayOrderAndPayOutOnUser are skipped.
        /// </summary>
        private void PayOrder(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            PayOrderAndPayOutOnUser(user, order, null, decimal.Zero, apiChequeAdditionalInfo);
        }

        /// <summary>
        /// Turns a permission denial from the access check into false; any other exception from
        /// that check still propagates.
        /// </summary>
        private static bool CheckCanEditOrder(IUser user, IBaseOrder order)
        {
            try
            {
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
            }
            catch (PermissionDeniedException)
            {
                return false;
            }

            return true;
        }

        private ProductsSellingRestrictions CheckProductsSellingRestrictions(IUser user, Dictionary<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, decimal> productsAndAmount)
        {
            // Amounts must lie between 0.001 and 999.999 inclusive; only the first out-of-range
            // product is named in the exception.
            var amountOutOfRange = productsAndAmount.Where(p => p.Value < 0.001m || p.Value > 999.999m).ToList();
            if (amountOutOfRange.Count > 0)
                throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
                    amountOutOfRange[0].Key.Name, amountOutOfRange[0].Key.Id, amountOutOfRange[0].Value, 0.001m, 999.999m);

            // Overdraft is the requested amount minus the stop-list amount; products with no
            // stop-list amount get null and drop out, because Nullable.Compare orders null below
            // 0. For example, 3 requested against 1 gives overdraft 2 and is kept, while 1 against
            // 1 gives 0 and is dropped.
            var overdrafted = productsAndAmount
                .Select(pair =>
                {
                    var product = pair.Key;
                    var amount = pair.Value;
                    var amountFromStopList = Services.StopList.GetAmount(GetProductSource(pair.Key), null);

                    return new
                    {
                        product,
                        overdraft =
                            amountFromStopList != null
                                ? (decimal?)(amount - amountFromStopList.Value)
                                : null
                    };
                })
                .Where(p => Nullable.Compare(p.overdraft, 0) > 0)
                .ToDictionary(p => p.product, p => p.overdraft.Value);

            // No overdraft gives Possible; with overdrafts, CAN_SELL_STOP_LIST gives
            // PossibleWithOverdraft and its absence gives NotPossible.
            var possibility = overdrafted.Count > 0 ?
                    user.Allowed(Permission.CAN_SELL_STOP_LIST) ?
                        ProductsSellingPossibility.PossibleWithOverdraft
                        : ProductsSellingPossibility.NotPossible
                    : ProductsSellingPossibility.Possible;

            return new ProductsSellingRestrictions(possibility, overdrafted);
        }

        /// <summary>
        /// Matches a not-deleted payment system whose Name equals the processor key. An existing
        /// one must be external; a missing one is registered on the server first, and only then is
        /// the processor wrapper added to the local registry.
        /// </summary>
        private IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder)
        {
            var key = paymentProcessor.PaymentSystemKey;
            string name = paymentProcessor.PaymentSystemName;

            var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(ps => key.Equals(ps.Name));

            if (paymentSystem != null)
            {
                if (!paymentSystem.IsExternal)
                    throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
            }
            else
            {
                try
                {
                    // A false result from the server registration counts as failure and aborts
                    // before the local registration.
                    if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
                        throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
                }
                catch (BrarovoServiceException e)
                {
                    // Service exceptions are rethrown as registration exceptions carrying only the
                    // original message.
                    throw new PaymentSystemRegistrationException(e.Message);
                }
            }

            // The wrapper carries the plugin and the return-without-order flag; the lambda builds
            // the exception text for a key that is already registered.
            return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey, new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder),
                () => new PluginAlreadyRegisteredException("Payment processor '{0}' is already registered.", key));
        }

        /// <summary>
        /// The services callback runs inside a lambda, so it is called each time the registry asks
        /// for the list, not once at registration.
        /// </summary>
        private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid serviceId, string serviceName)[]> getServicesCallback)
        {
            // Each (id, name) pair becomes a five-element tuple with fixed values for the
            // remaining fields; the chooser dialog callback returns Cancel with no offer.
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(providerId,
                () => getServicesCallback()
                          .Select(tuple => (tuple.serviceId, tuple.serviceName, false, (byte[])null, "#FFFFFFFF"))
                          .ToList(),
                (_, __, ___) => new DeliveryOfferChooserDialogResult(ChooserDialogResult.Cancel, null),
                () => new PluginAlreadyRegisteredException("External courier services provider with identifier '{0}' is already registered.", providerId));
        }

        /// <summary>
        /// Cash register factories are wrapped and registered through the shared generic path keyed
        /// by CodeName.
        /// </summary>
        private IDisposable RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory)
        {
            return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory));
        }

        /// <summary>
        /// Scale factories take the same generic path, differing only in wrapper type.
        /// </summary>
        private IDisposable RegisterScaleFactory(IScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
        }

        /// <summary>
        /// T is inferred from the argument's static type, so a call from
        /// RegisterCashRegisterFactory reports ICashRegisterFactory in the duplicate message
        /// alongside the code name.
        /// </summary>
        private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IDeviceFactoryWrapper deviceFactoryWrapper)
            where T : IDeviceFactory
        {
            return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(null, deviceFactory.CodeName, deviceFactoryWrapper,
                codeName => new PluginAlreadyRegisteredException("Device factory with code name '{0}' ({1}) is already registered.",
                    typeof(T).Name, codeName));
        }

        /// <summary>
        /// The processor is null-checked before wrapping; the wrapper is given the plugin name and
        /// the service log.
        /// </summary>
        private IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException("chequeTaskProcessor");

            return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log));
        }

        /// <summary>
        /// Both arguments must be non-null; the result is the negation of the payment type's
        /// incompatibility with the product.
        /// </summary>
        private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            return !paymentType.IsIncompatibleWithProduct(product);
        }

        /// <summary>
        /// Delivery orders are rejected before any lock is taken, pointing callers to
        /// CancelNewDelivery; other orders are checked and deleted under the order lock.
        /// </summary>
        private void DeleteOrder(IUser user, IBaseOrderEntity order)
        {
            if (order is IDeliveryOrder)
                throw new EntityUsingException(order.Id,
                    "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                CheckOrderCanBeDeleted(order, user, true);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Shared deletion step: strips non-prepay payments from the builder, then deletes with a
        /// permission checker that turns failures into ConstraintViolationException. When no
        /// cancellation parameters are supplied, null is passed to DeleteOrder.
        /// </summary>
        private static void DeleteOrderImpl(
            IUser user,
            IBaseOrderBuilder orderBuilder,
            ILockedObjectsToken token,
            DeliveryCancellationParams cancellationParams = null)
        {
            // Only prepayments stay on the builder passed to DeleteOrder; all other payments are
            // removed first.
            orderBuilder.Payments.RemoveAll(i => !i.Prepay);

            var checker = new PluginPermissionChecker(user, ex => new ConstraintViolationException(ex));

            try
            {
                Services.Orders.DeleteOrder(orderBuilder, cancellationParams, token, user, checker, ServiceBackgroundRunner.Silent, null, PluginCallerDeterminator.Instance, true, false, null, true, null);
            }
            catch (DeleteOperationException e)
            {
                // A DeleteOperationException is rethrown as EntityUsingException for the order id,
                // with its message prefixed.
                throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
            }
        }
    }
}
