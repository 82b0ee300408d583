extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.V9;
namespace IxteMex.Api.V9
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using Brarovo.Framework.Attributes.JetBrains;
    using Brarovo.Framework.Common.Log;
    using IxteMexApiV9::IxteMex.Api.Data.Assortment;
    using IxteMexApiV9::IxteMex.Api.Data.Brd;
    using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
    using IxteMexApiV9::IxteMex.Api.Data.Orders;
    using IxteMexApiV9::IxteMex.Api.Data.Payments;
    using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;
    using IxteMexApiV9::IxteMex.Api.Data.Security;
    using IxteMex.Api.Extensions;
    using IxteMexApiV9::IxteMex.Api.RemotingHelpers;

    using CSPreliminaryOrders = Brarovo.CashServer.Services.Data.PreliminaryOrders;

    [UsedImplicitly]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_RegisterExternalAddressSearchProvider // a repeat: OperationServiceInternal.RegisterExternalAddressSearchProvider is built in OperationServiceInternal.ProviderRegistrations.cs
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(
            RemotableFunc<string, (string, string, string?, string?, decimal, decimal, string, (string, string?, string?, string?, string?, string?, int?))[]> getAddressesCallback)
        {
            Log.Trace($"Start method RegisterExternalAddressSearchProvider with argument(s) getAddressesCallback={getAddressesCallback} ");

            if (getAddressesCallback == null) throw new ArgumentNullException("getAddressesCallback");

            // The call runs inside the PreventDisposing scope, and the using block releases that
            // scope on both return and exception. Registering, attaching to the plugin and
            // wrapping all happen inside it, so none of these steps runs outside the scope.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
                var registration = RegisterExternalAddressSearchProvider(getAddressesCallback);
                // The registration is added to the plugin's resources before it goes back to the
                // caller. The plugin then holds it as well as the returned wrapper. Keep this call
                // ahead of the return so no registration reaches the caller without being held by
                // the plugin.
                plugin.AddResource(registration);
                // The caller gets a RemotableDisposable that wraps the same registration the
                // plugin holds. No separate copy is made here.
                var result = new RemotableDisposable(registration);
                Log.Trace($"End method RegisterExternalAddressSearchProvider with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCompanyInfoSearchProvider // a repeat: OperationServiceInternal.RegisterExternalCompanyInfoSearchProvider is built in OperationServiceInternal.ProviderRegistrations.cs
        System.IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(RemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
        {
            Log.Trace($"Start method RegisterExternalCompanyInfoSearchProvider with argument(s) getCompanyInfoCallback={getCompanyInfoCallback} ");

            if (getCompanyInfoCallback == null) throw new ArgumentNullException("getCompanyInfoCallback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
                var registration = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback);
                plugin.AddResource(registration);
                var result = new RemotableDisposable(registration);
                Log.Trace($"End method RegisterExternalCompanyInfoSearchProvider with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterIdentifierCodeHandler // a repeat: OperationServiceInternal.RegisterIdentifierCodeHandler is built in OperationServiceInternal.ProviderRegistrations.cs
        IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(RemotableIdentifierCodeHandler handler)
        {
            Log.Trace($"Start method RegisterIdentifierCodeHandler with argument(s) handler={handler} ");

            if (handler == null) throw new ArgumentNullException("handler");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", plugin.Name);
                var registration = RegisterIdentifierCodeHandler(handler);
                plugin.AddResource(registration);
                var result = new RemotableDisposable(registration);
                Log.Trace($"End method RegisterIdentifierCodeHandler with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CanProductBePaidWithPaymentType // a repeat: OperationServiceInternal.CanProductBePaidWithPaymentType is built in OperationServiceInternal.ProviderRegistrations.cs
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            Log.Trace($"Start method CanProductBePaidWithPaymentType with argument(s) product={product} paymentType={paymentType} ");

            if (product == null) throw new ArgumentNullException("product");

            if (paymentType == null) throw new ArgumentNullException("paymentType");

            // Both arguments are turned into their sources before the PreventDisposing scope is
            // entered. A product or payment type that cannot be resolved therefore fails before
            // any plugin log line is written and before the scope is taken.
            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", plugin.Name);
                bool result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
                Log.Trace($"End method CanProductBePaidWithPaymentType with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrder // a repeat: OperationServiceInternal.DeleteOrder is built in OperationServiceInternal.ProviderRegistrations.cs
        void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
        {
            // Only the order is written to the trace. The credentials argument is never logged,
            // here or in the end line.
            Log.Trace($"Start method DeleteOrder with argument(s) order={order} ");

            if (credentials == null) throw new ArgumentNullException("credentials");

            if (order == null) throw new ArgumentNullException("order");

            // This check comes after the null checks and before any source lookup. A call made
            // through a notification handler's operation service is refused before the order is
            // resolved or credentials are read. Only the default service, where extensionPoint is
            // None, gets past this point.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");

            var source = GetOrderSource(order);

            using (PreventDisposing())
            {
                // Credentials are turned into a user only inside the scope and after all argument
                // and extension point checks. A bad order or a refused call never reaches GetUser.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
                DeleteOrder(userSource, source);
                Log.Trace($"End method DeleteOrder");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CancelReserve // a repeat: OperationServiceInternal.CancelReserve is built in OperationServiceInternal.ProviderRegistrations.cs
        void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
        {
            Log.Trace($"Start method CancelReserve with argument(s) reserve={reserve} reason={reason} ");

            if (credentials == null) throw new ArgumentNullException("credentials");

            if (reserve == null) throw new ArgumentNullException("reserve");

            // As with DeleteOrder, notification handler services are refused before the reserve is
            // resolved.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");

            var source = GetReserveSource(reserve);

            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
                CancelReserve(userSource, source, reason);
                Log.Trace($"End method CancelReserve");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetReserveByExternalId // a repeat: OperationServiceInternal.TryGetReserveByExternalId is built in OperationServiceInternal.ProviderRegistrations.cs
        IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
        {
            Log.Trace($"Start method TryGetReserveByExternalId with argument(s) externalId={externalId} ");

            // This method takes no object arguments, yet it is still refused from notification
            // handlers. The extension point check is the only guard before the scope.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
                // The projector is applied to whatever the lookup returns, and that result is what
                // gets traced and returned.
                var result = new Data.Projector().CreateFrom(TryGetReserveByExternalId(externalId));
                Log.Trace($"End method TryGetReserveByExternalId with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsAllCafeSessionsOpen // a repeat: OperationServiceInternal.IsAllCafeSessionsOpen is built in OperationServiceInternal.ProviderRegistrations.cs
        bool IOperationServiceInternal.IsAllCafeSessionsOpen()
        {
            Log.Trace($"Start method IsAllCafeSessionsOpen");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", plugin.Name);
                // Read-only status checks like this one take no arguments and have no extension
                // point guard, so they work from any operation service.
                bool result = IsAllCafeSessionsOpen();
                Log.Trace($"End method IsAllCafeSessionsOpen with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsAllCafeSessionsClosed // a repeat: OperationServiceInternal.IsAllCafeSessionsClosed is built in OperationServiceInternal.ProviderRegistrations.cs
        bool IOperationServiceInternal.IsAllCafeSessionsClosed()
        {
            Log.Trace($"Start method IsAllCafeSessionsClosed");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", plugin.Name);
                bool result = IsAllCafeSessionsClosed();
                Log.Trace($"End method IsAllCafeSessionsClosed with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsMultiCashRegisterConfiguration // a repeat: OperationServiceInternal.IsMultiCashRegisterConfiguration is built in OperationServiceInternal.ProviderRegistrations.cs
        bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
        {
            Log.Trace($"Start method IsMultiCashRegisterConfiguration");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", plugin.Name);
                bool result = IsMultiCashRegisterConfiguration();
                Log.Trace($"End method IsMultiCashRegisterConfiguration with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetOrderItemProductGroups // a repeat: OperationServiceInternal.GetOrderItemProductGroups is built in OperationServiceInternal.ProviderRegistrations.cs
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
        {
            Log.Trace($"Start method GetOrderItemProductGroups with argument(s) order={order} ");

            if (order == null) throw new ArgumentNullException("order");

            // The order source is resolved outside the scope, so an order that cannot be mapped
            // fails before the debug log line.
            var source = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
                var result = GetOrderItemProductGroups(source);
                Log.Trace($"End method GetOrderItemProductGroups with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrders // a repeat: OperationServiceInternal.GetPreliminaryOrders is built in OperationServiceInternal.DiscountCardsAndClients.cs
        IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
        {
            Log.Trace("Start method GetPreliminaryOrders");
            using (PreventDisposing())
            {
                // One projector instance is shared by every item in the list, rather than one per
                // element as in the single-item methods.
                var projector = new Data.Projector();
                // ToList forces the whole projection inside the scope. A lazy sequence would
                // otherwise be enumerated after the scope had been released.
                var items =
                    GetPreliminaryOrders()
                        .Select<CSPreliminaryOrders.IPreliminaryOrder, IPreliminaryOrder>(
                            e => projector.CreateFrom(e))
                        .ToList();
                // Only the item count is traced here, not the items themselves.
                Log.Trace($"End method GetPreliminaryOrders with {items.Count} items");
                return items;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrderById // a repeat: OperationServiceInternal.GetPreliminaryOrderById is built in OperationServiceInternal.DiscountCardsAndClients.cs
        IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
        {
            Log.Trace($"Start method GetPreliminaryOrderById with argument(s) id={id} ");

            using (PreventDisposing())
            {
                // This method and TryGetPreliminaryOrderById differ only in the inner lookup they
                // call. Neither has an extension point check, so both can be called from
                // notification handlers.
                var result = new Data.Projector().CreateFrom(GetPreliminaryOrderById(id));
                Log.Trace($"End method GetPreliminaryOrderById with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPreliminaryOrderById // a repeat: OperationServiceInternal.TryGetPreliminaryOrderById is built in OperationServiceInternal.DiscountCardsAndClients.cs
        IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
        {
            Log.Trace($"Start method TryGetPreliminaryOrderById with argument(s) id={id} ");

            using (PreventDisposing())
            {
                var result = new Data.Projector().CreateFrom(TryGetPreliminaryOrderById(id));
                Log.Trace($"End method TryGetPreliminaryOrderById with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CreatePreliminaryOrder // a repeat: OperationServiceInternal.CreatePreliminaryOrder is built in OperationServiceInternal.DiscountCardsAndClients.cs
        IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(
            string number,
            string? originName,
            IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            Log.Trace($"Start method CreatePreliminaryOrder with argument(s) number={number} originName={originName} products within {products.Count()} items ");

            if (products == null) throw new ArgumentNullException("products");

            using (PreventDisposing())
            {
                // The debug line names the calling plugin, so every state-changing call can be
                // traced back to the add-in that made it.
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                var result = new Data.Projector().CreateFrom(CreatePreliminaryOrder(number, originName!, products));
                Log.Trace($"End method CreatePreliminaryOrder with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeletePreliminaryOrder // a repeat: OperationServiceInternal.DeletePreliminaryOrder is built in OperationServiceInternal.DiscountCardsAndClients.cs
        void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
        {
            Log.Trace($"Start method DeletePreliminaryOrder with argument(s) order={order} ");

            if (order == null) throw new ArgumentNullException("order");

            // The preliminary order is turned into its source before the scope is entered. Later
            // code uses only that source, not the plugin-side object.
            var id = GetPreliminaryOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                DeletePreliminaryOrder(id);
                Log.Trace("End method DeletePreliminaryOrder");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ChangePreliminaryOrder // a repeat: OperationServiceInternal.ChangePreliminaryOrder is built in OperationServiceInternal.DiscountCardsAndClients.cs
        void IOperationServiceInternal.ChangePreliminaryOrder(
            IPreliminaryOrder order,
            string newNumber,
            string? newOriginName,
            IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            Log.Trace($"Start method ChangePreliminaryOrder with argument(s) order={order} newNumber={newNumber} newOriginName={newOriginName} newProducts within {newProducts.Count()} items ");

            if (order == null) throw new ArgumentNullException("order");

            if (newProducts == null) throw new ArgumentNullException("newProducts");

            // The order is resolved to its source only after both null checks pass. newNumber and
            // newOriginName are passed through without checks.
            var id = GetPreliminaryOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                ChangePreliminaryOrder(id, newNumber, newOriginName, newProducts);
                Log.Trace("End method ChangePreliminaryOrder");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_EnablePreliminaryOrdersScreen // a repeat: OperationServiceInternal.EnablePreliminaryOrdersScreen is built in OperationServiceInternal.DiscountCardsAndClients.cs
        /// <summary>
        /// This method has no arguments, no checks and no extension point guard. It only logs and
        /// forwards the call inside the scope.
        /// </summary>
        void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
        {
            Log.Trace("Start method EnablePreliminaryOrdersScreen");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();
                Log.Trace("End method EnablePreliminaryOrdersScreen");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SearchDiscountCardByNumber // a repeat: OperationServiceInternal.SearchDiscountCardByNumber is built in OperationServiceInternal.DiscountCardsAndClients.cs
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
        {
            Log.Trace($"Start method SearchDiscountCardByNumber with argument(s) cardNumber={cardNumber} ");

            // A null card number is rejected, but an empty one is passed on as it is.
            if (cardNumber == null) throw new ArgumentNullException("cardNumber");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
                var result = new Data.Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
                Log.Trace($"End method SearchDiscountCardByNumber with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CreateDiscountCard // a repeat: OperationServiceInternal.CreateDiscountCard is built in OperationServiceInternal.DiscountCardsAndClients.cs
        IDiscountCard IOperationServiceInternal.CreateDiscountCard(
            string cardNumber,
            string ownerName,
            IPriceCategory? priceCategory,
            IDiscountType? discountType)
        {
            Log.Trace($"Start method CreateDiscountCard with argument(s) cardNumber={cardNumber} ownerName={ownerName} priceCategory={priceCategory} discountType={discountType} ");

            if (cardNumber == null) throw new ArgumentNullException("cardNumber");

            if (ownerName == null) throw new ArgumentNullException("ownerName");

            // Card creation is refused from notification handlers. The guard sits after the null
            // checks on number and owner and before the optional sources are resolved.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");

            // Optional arguments that are null stay null and are never passed to the source
            // lookups. Only values that are present are resolved.
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            var discountTypeSource = discountType == null ? null : GetDiscountTypeSource(discountType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                var result = new Data.Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
                Log.Trace($"End method CreateDiscountCard with {result}");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_UpdateDiscountCard // a repeat: OperationServiceInternal.UpdateDiscountCard is built in OperationServiceInternal.DiscountCardsAndClients.cs
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(
            Guid id,
            string ownerName,
            IPriceCategory? priceCategory,
            IDiscountType? cardDiscountType)
        {
            Log.Trace($"Start method UpdateDiscountCard with argument(s) id={id} ownerName={ownerName} priceCategory={priceCategory} cardDiscountType={cardDiscountType} ");

            // The card id is a Guid and is not checked. Only ownerName is required, and the price
            // category and discount type may be null.
            if (ownerName == null) throw new ArgumentNullException("ownerName");

            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");

            // Same rule as in CreateDiscountCard: a null optional argument is forwarded as null
            // without a lookup.
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            var discountTypeSource = cardDiscountType == null ? null : GetDiscountTypeSource(cardDiscountType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
                var result = new Data.Projector().CreateFrom(UpdateDiscountCard(id, ownerName, priceCategorySource, discountTypeSource));
                Log.Trace($"End method UpdateDiscountCard with {result}");
                return result;
            }
        }
#endif

        bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
        {
            Log.Trace($"Start method AddClientToOrder with argument(s) order={order} client={client} ");

            // Credentials are checked first, then order, then client. When several are null, the
            // exception names the first in that order.
            if (credentials == null) throw new ArgumentNullException("credentials");

            if (order == null) throw new ArgumentNullException("order");

            if (client == null) throw new ArgumentNullException("client");

            // Both order and client are resolved before the scope, so an unmappable argument fails
            // before the user is looked up.
            var source = GetOrderSource(order);
            var clientSource = GetClientSource(client);

            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
                // The bool from the inner call is returned to the plugin unchanged.
                bool result = AddClientToOrder(userSource, source, clientSource);
                Log.Trace($"End method AddClientToOrder with {result}");
                return result;
            }
        }

        bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
        {
            Log.Trace($"Start method RemoveOrderClient with argument(s) order={order} client={client} ");

            if (credentials == null) throw new ArgumentNullException("credentials");

            if (order == null) throw new ArgumentNullException("order");

            if (client == null) throw new ArgumentNullException("client");

            // Same ordering as AddClientToOrder: sources are resolved first, and the user is read
            // inside the scope.
            var source = GetOrderSource(order);
            var clientSource = GetClientSource(client);

            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
                bool result = RemoveOrderClient(userSource, source, clientSource);
                Log.Trace($"End method RemoveOrderClient with {result}");
                return result;
            }
        }

#if REPEAT_OF_OperationServiceInternal_AddBraratroCardReferrerToOrder // a repeat: OperationServiceInternal.AddBraratroCardReferrerToOrder is built in OperationServiceInternal.DiscountCardsAndClients.cs
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
        {
            Log.Trace($"Start method AddBraratroCardReferrerToOrder with argument(s) order={order} referrerId={referrerId} ");

            if (order == null) throw new ArgumentNullException("order");

            // Refused from notification handlers. The referrer id is a Guid and is forwarded
            // without checks.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");

            // Unlike DeleteOrder, this call takes no credentials, so no user is resolved before
            // the inner call.
            var source = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
                AddBraratroCardReferrerToOrder(source, referrerId);
                Log.Trace($"End method AddBraratroCardReferrerToOrder");
            }
        }
#endif
    }
}
