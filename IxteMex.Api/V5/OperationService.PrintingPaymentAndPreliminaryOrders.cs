/*
 * Exposes cashier operations to plugins: printing, cooking, payment, order splitting, reserves,
 * preliminary orders, discount cards and order clients. Each entry point follows the same shape,
 * and most methods forward to a same-named internal overload. First it rejects null arguments,
 * then for some calls checks license flags in allowedOperations and whether this instance belongs
 * to an extension point. It resolves API objects into internal sources through the Get…Source
 * helpers, then enters a PreventDisposing scope. Inside that scope it turns credentials into a
 * user through authentication.Value, logs the calling plugin's name and forwards the call.
 * Outgoing data is projected back to API types by a Projector. The extern alias separates the
 * aliased API assembly, named with the IxteMexApiV5:: prefix, from same-named namespaces that are
 * written without it.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.V5.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.PreliminaryOrders;
using IxteMexApiV5::IxteMex.Api.V5.Data.PreliminaryOrders;
using IxteMex.Api.V5.Data.Payments;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using Brarovo.Framework.Common;
using IReserve = IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IReserve;
using IPaymentType = IxteMexApiV5::IxteMex.Api.V5.Data.Payments.IPaymentType;
using IProduct = IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct;
using IDiscountCard = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountCard;

namespace IxteMex.Api.V5
{
    using IOperationService = IxteMexApiV5::IxteMex.Api.V5.IOperationService;
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// Passes null as the timeout, so both overloads share AddNotificationMessageImpl. There is
        /// no extension-point check, so an operation service bound to a notification handler may
        /// also call this.
        /// </summary>
        void IOperationService.AddNotificationMessage(string message, string sender)
        {
            // Arguments are checked before PreventDisposing is entered, so a null argument throws
            // before any scope is opened or any log line is written.
            if (message == null) throw new ArgumentNullException("message");
            if (sender == null) throw new ArgumentNullException("sender");
            // The using block disposes the scope returned by PreventDisposing even if the
            // forwarded call throws, so the scope never outlives the call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", pluginName);
                AddNotificationMessageImpl(message, sender, null);
            }
        }

        /// <summary>
        /// The timeout is passed on unchanged, and no range check is made here; passing null gives
        /// the same call as the two-argument overload.
        /// </summary>
        void IOperationService.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
        {
            if (message == null) throw new ArgumentNullException("message");
            if (sender == null) throw new ArgumentNullException("sender");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", pluginName);
                AddNotificationMessageImpl(message, sender, timeout);
            }
        }

        void IOperationService.PrintOrderItems(ICredentials credentials, IOrder order, IReadOnlyList<IOrderRootItem> orderItems)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (orderItems == null) throw new ArgumentNullException("orderItems");
            // Only an instance whose extensionPoint is ExtensionPoints.None may print. A service
            // created for a notification event handler gets InvalidOperationException before the
            // order is even resolved.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “PrintOrderItems” cannot be called using operation service of notification event handler, use default operation service."));
            // The order is resolved to its internal source outside the disposal scope, so a
            // failure here surfaces before any user lookup or logging.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // Credentials become a user only inside the scope; the forwarded overload works on
                // that user and never sees the raw credentials.
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", pluginName);
                // The item list goes through as received, with no conversion here; an empty list
                // passes the null check.
                PrintOrderItems(user, orderSource, orderItems);
            }
        }

        void IOperationService.PrintBillCheque(ICredentials credentials, IOrder order)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            // Same gating as PrintOrderItems: argument checks, then the extension-point check,
            // then order resolution.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “PrintBillCheque” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", pluginName);
                PrintBillCheque(user, orderSource);
            }
        }

        /// <summary>
        /// Returns the string built by the internal overload. tapeWidth is not range-checked here,
        /// so zero or a negative width reaches the overload unchanged.
        /// </summary>
        string IOperationService.BillOrder(ICredentials credentials, IOrder order, int tapeWidth)
        {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “BillOrder” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", pluginName);
                return BillOrder(user, orderSource, tapeWidth);
            }
        }

        /// <summary>
        /// course has no null check here and is forwarded as given, together with the resolved
        /// order and user.
        /// </summary>
        void IOperationService.StartCourseCooking(ICredentials credentials, IOrder order, OrderItemCourse course)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “StartCourseCooking” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", pluginName);
                StartCourseCooking(user, orderSource, course);
            }
        }

        /// <summary>
        /// products must be non-null, but an empty list is accepted and forwarded; the cooking
        /// items are not converted here.
        /// </summary>
        void IOperationService.StartProductsCooking(ICredentials credentials, IOrder order, IReadOnlyList<IOrderCookingItem> products)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (products == null) throw new ArgumentNullException("products");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “StartProductsCooking” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", pluginName);
                StartProductsCooking(user, orderSource, products);
            }
        }

        /// <summary>
        /// Unlike the order-based printing calls, there is no extension-point check, so a
        /// notification handler's service may print a banquet.
        /// </summary>
        void IOperationService.PrintBanquet(ICredentials credentials, IReserve banquet)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (banquet == null) throw new ArgumentNullException("banquet");
            // The banquet is resolved through the same reserve-source helper that
            // PrintTableReservedCheque uses.
            var banquetSource = this.GetReserveSource(banquet);
            using (PreventDisposing())
            {
                var user = this.authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", this.pluginName);
                PrintBanquet(user, banquetSource);
            }
        }

        /// <summary>
        /// Reserve cheque printing also skips the extension-point check; only the null checks and
        /// reserve resolution come before the scope.
        /// </summary>
        void IOperationService.PrintTableReservedCheque(ICredentials credentials, IReserve reserve)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (reserve == null) throw new ArgumentNullException("reserve");
            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", pluginName);
                PrintTableReservedCheque(user, reserveSource);
            }
        }

        void IOperationService.PayOrderAndPayOutOnUser(ICredentials credentials, IOrder order, IPaymentType paymentType, decimal sum)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            // allowedOperations is a flag set; ANDing it with PaymentExecuting gives zero when
            // that flag is absent. For example, a set holding only PaymentProcessing yields zero,
            // so LicenseRestrictionException is thrown. This runs before the extension-point
            // check, so an unlicensed handler service sees the license error first.
            if ((allowedOperations & Licensing.LicensableOperations.PaymentExecuting) == 0) throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            // Both the order and the payment type are resolved before the scope. sum is not
            // validated here, so zero or a negative amount reaches the overload.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", pluginName);
                PayOrderAndPayOutOnUser(user, orderSource, paymentTypeSource, sum);
            }
        }
        
        void IOperationService.PayOrder(ICredentials credentials, IOrder order)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            // PayOrder needs the same PaymentExecuting flag as PayOrderAndPayOutOnUser, and it is
            // checked before the extension-point check.
            if ((allowedOperations & Licensing.LicensableOperations.PaymentExecuting) == 0) throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", pluginName);
                PayOrder(user, orderSource);
            }
        }

        IReadOnlyList<IOrder> IOperationService.SplitOrderBetweenCashRegisters(ICredentials credentials, IOrder order)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", pluginName);
                // One Projector converts every order that the split returns.
                var projctor = new Projector();
                // ToList forces the projection to run inside the PreventDisposing scope. Returning
                // the lazy Select would run CreateFrom only when the caller enumerates it, after
                // the scope has ended.
                return SplitOrderBetweenCashRegisters(user, orderSource).Select(e => projctor.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Needs no credentials and writes no log line, but it is still barred from notification
        /// handler services.
        /// </summary>
        CheckSplitRequiredResult IOperationService.NeedToSplitOrderBeforePayment(IOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                return NeedToSplitOrderBeforePayment(orderSource);
            }
        }

        /// <summary>
        /// Takes no arguments and does no checks; the internal payment types are projected and
        /// copied into a list while the scope is open.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationService.GetPaymentTypesToPayOutOnUser()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// A read-only permission check: there is no extension-point check and no logging. The bool
        /// comes straight from the internal overload.
        /// </summary>
        bool IOperationService.CheckCanEditOrder(ICredentials credentials, IOrder order)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                return CheckCanEditOrder(user, orderSource);
            }
        }

        /// <summary>
        /// Only credentials are null-checked. The dictionary is forwarded with its API product keys
        /// unconverted, so a null dictionary reaches the internal overload.
        /// </summary>
        ProductsSellingRestrictions IOperationService.CheckProductsSellingRestrictions(ICredentials credentials, Dictionary<IProduct, decimal> productsAndAmount)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                return CheckProductsSellingRestrictions(user, productsAndAmount);
            }
        }

        IDisposable IOperationService.RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor)
        {
            if (paymentProcessor == null) throw new ArgumentNullException("paymentProcessor");
            // Registration is gated by the PaymentProcessing flag, not by PaymentExecuting, so a
            // plugin may be licensed to pay orders without being licensed to register a processor,
            // or the other way round.
            if ((allowedOperations & Licensing.LicensableOperations.PaymentProcessing) == 0) throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", pluginName);
                // The IDisposable that the overload returns goes back to the plugin unchanged.
                return RegisterPaymentSystem(paymentProcessor);
            }
        }

        /// <summary>
        /// Needs no credentials. The product and the payment type are both resolved before the
        /// scope, and the answer comes from the internal overload.
        /// </summary>
        bool IOperationService.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            if (product == null) throw new ArgumentNullException("product");
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                return CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
            }
        }

        void IOperationService.DeleteOrder(ICredentials credentials, IOrder order)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            // Deletion is barred from notification handler services, and the order is resolved
            // before the user is authenticated.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service."));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", pluginName);
                DeleteOrder(user, orderSource);
            }
        }

        void IOperationService.CancelReserve(ICredentials credentials, IReserve reserve, ReserveCancelReason reason)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (reserve == null) throw new ArgumentNullException("reserve");
            // Cancelling a reserve has the extension-point check, unlike printing a reserve;
            // reason is forwarded with no validation here.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service."));
            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", pluginName);
                CancelReserve(user, reserveSource, reason);
            }
        }

        /// <summary>
        /// A plain query with no arguments; the only step added here is the disposal scope.
        /// </summary>
        bool IOperationService.IsAllCafeSessionsOpen()
        {
            using (PreventDisposing())
            {
                return IsAllCafeSessionsOpen();
            }
        }

        /// <summary>
        /// Like IsAllCafeSessionsOpen, it adds only the disposal scope around the internal query.
        /// </summary>
        bool IOperationService.IsMultiCashRegisterConfiguration()
        {
            using (PreventDisposing())
            {
                return IsMultiCashRegisterConfiguration();
            }
        }

        /// <summary>
        /// The nested lists are returned as the internal overload produces them, with no Projector
        /// step.
        /// </summary>
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationService.GetOrderItemProductGroups(IOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                return GetOrderItemProductGroups(orderSource);
            }
        }

        IReadOnlyList<IPreliminaryOrder> IOperationService.GetPreliminaryOrders()
        {
            using (PreventDisposing())
            {
                // The method group new Projector().CreateFrom creates one Projector when the
                // delegate is formed and shares it across all items. ToList completes the
                // projection inside the scope.
                return GetPreliminaryOrders().Select(new Projector().CreateFrom).ToList();
            }
        }

        IPreliminaryOrder IOperationService.GetPreliminaryOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                // Whatever GetPreliminaryOrderById returns is projected directly; any not-found
                // handling lives in that overload.
                return new Projector().CreateFrom(GetPreliminaryOrderById(id));
            }
        }

        IPreliminaryOrder IOperationService.TryGetPreliminaryOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                // The result of TryGetPreliminaryOrderById goes to CreateFrom with no null check
                // here, so a missing order is handled only by the projector.
                return new Projector().CreateFrom(TryGetPreliminaryOrderById(id));
            }
        }

        /// <summary>
        /// Only products is null-checked. number and originName may be null and are forwarded
        /// unchanged, and the DTO items come from the aliased API assembly.
        /// </summary>
        IPreliminaryOrder IOperationService.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects.PreliminaryOrderItemProduct> products)
        {
            if (products == null) throw new ArgumentNullException("products");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", pluginName);
                return new Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
            }
        }

        void IOperationService.DeletePreliminaryOrder(IPreliminaryOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");
            // Despite its name, preliminaryOrderId holds whatever GetPreliminaryOrderSource
            // returns, and the delete overload takes exactly that value.
            var preliminaryOrderId = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", pluginName);
                DeletePreliminaryOrder(preliminaryOrderId);
            }
        }

        /// <summary>
        /// Only the order and the product list are null-checked. newNumber and newOriginName may be
        /// null and are forwarded as given.
        /// </summary>
        void IOperationService.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects.PreliminaryOrderItemProduct> newProducts)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (newProducts == null) throw new ArgumentNullException("newProducts");
            var preliminaryOrderId = GetPreliminaryOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", pluginName);
                ChangePreliminaryOrder(preliminaryOrderId, newNumber, newOriginName, newProducts);
            }
        }

        /// <summary>
        /// No arguments and no license or extension-point check; it logs the plugin name and
        /// forwards the call.
        /// </summary>
        void IOperationService.EnablePreliminaryOrdersScreen()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", pluginName);
                EnablePreliminaryOrdersScreen();
            }
        }

        /// <summary>
        /// cardNumber and ownerName are required, and this call is barred from notification handler
        /// services.
        /// </summary>
        IDiscountCard IOperationService.CreateOrUpdateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            if (cardNumber == null) throw new ArgumentNullException("cardNumber");
            if (ownerName == null) throw new ArgumentNullException("ownerName");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format("Method “CreateOrUpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service."));
            
            // The price category and the discount type are optional and are resolved only when
            // present. For example, a null priceCategory with a given cardDiscountType resolves
            // only the discount type and passes null for the category.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var balanceDiscountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateOrUpdateDiscountCard operation", pluginName);
                // The card returned by the internal overload is projected to the API discount-card
                // type before it is returned.
                return new Projector().CreateFrom(CreateOrUpdateDiscountCard(cardNumber, ownerName, priceCategorySource, balanceDiscountTypeSource));
            }
        }

        /// <summary>
        /// All three arguments are required. The client is resolved through GetClientSource, and
        /// the bool result comes straight from the internal overload.
        /// </summary>
        bool IOperationService.AddClientToOrder(ICredentials credentials, IOrder order, IClient client)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (client == null) throw new ArgumentNullException("client");
            
            // The order and the client are both resolved before the scope, so an unknown client
            // fails before authentication.
            var orderSource = GetOrderSource(order);
            var customerSource = GetClientSource(client);

            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", pluginName);
                return AddClientToOrder(user, orderSource, customerSource);
            }
        }

        /// <summary>
        /// Mirrors AddClientToOrder: the same checks and resolution order, forwarding to the
        /// removal overload.
        /// </summary>
        bool IOperationService.RemoveOrderClient(ICredentials credentials, IOrder order, IClient client)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (client == null) throw new ArgumentNullException("client");

            var orderSource = GetOrderSource(order);
            var customerSource = GetClientSource(client);

            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", pluginName);
                return RemoveOrderClient(user, orderSource, customerSource);
            }
        }

        /// <summary>
        /// The processor is passed on as the plugin's own object and not resolved. Only the
        /// returned payment types are projected.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationService.GetActivePaymentTypes(IExternalPaymentProcessor processor)
        {
            if (processor == null) throw new ArgumentNullException("processor");
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetActivePaymentTypes(processor).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// The capitalised parameter names also appear in the null-check messages. Only the order
        /// is resolved; DiscountItem is forwarded as the API object.
        /// </summary>
        ISelectiveDiscountItemSettings IOperationService.GetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
        {
            if (Order == null) throw new ArgumentNullException("Order");
            if (DiscountItem == null) throw new ArgumentNullException("DiscountItem");

            // No credentials or extension-point check apply here; the settings object from the
            // internal overload is returned without projection.
            var orderSource = GetOrderSource(Order);

            using (PreventDisposing())
            {
                return GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
            }
        }
    }
}
