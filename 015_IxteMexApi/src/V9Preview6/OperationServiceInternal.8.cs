/*
 * Explicit implementations of plugin-facing operations that wrap internal overloads of the same
 * name with metrics, tracing and argument checks. Every method records a metric tagged with the
 * API version and the plugin's name and version. It then traces a start line, validates its
 * arguments and sometimes a license flag or the extension point. Finally it calls the internal
 * overload inside the scope returned by PreventDisposing and traces an end line. Both trace lines
 * carry a fresh per-call operation id. Registration methods hand the internal result to
 * plugin.AddResource and return it wrapped in a RemotableDisposable, while query methods convert
 * entities through a Projector.
 */
using Brarovo.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.Common;
using Brarovo.Data.CashServerDataModel;
using Brarovo.Data.CashServerDataModel.Scripting.Functions;
using Brarovo.Data.CashServerDataModel.Scripting.Queries;
using Brarovo.Data.CashServerDataModel.Views;
using IxteMex.Api.Events.EventArguments.HallEventArgs;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.V9Preview6.Data;
using IxteMex.Api.V9Preview6.Extensions;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Events.EventArguments.EntityEventArgs;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.V9Preview6.Data.Brd;
using IxteMex.Api.V9Preview6.Data.Orders;
using IxteMex.Api.V9Preview6.Data.Payments;
using ValueType = Brarovo.Data.ValueType;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.Linq;
using IxteMex.Api.V9Preview6.RemotingHelpers;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9Preview6 {
    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns the payment types from the internal GetPaymentTypesToPayOutOnUser, each
        /// converted by one Projector created for this call. No arguments are checked and no
        /// credentials are needed.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser() {
            // The id exists only to pair this call's Start and End trace lines; a new one is
            // generated on every call, so two concurrent calls never share it.
            var operationId = Guid.NewGuid();
            // The tag dictionary is built anew per call; the metric name is the operation name, so
            // it counts calls per plugin and API version.
            BrarovoMetrics.RecordWithTags("GetPaymentTypesToPayOutOnUser", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” ({operationId})");
            // The work runs inside the PreventDisposing scope, and the using block ends that scope
            // both on normal return and when the internal call throws.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetPaymentTypesToPayOutOnUser");
                var projector = new Projector();
                // ToList forces the projection to run inside the PreventDisposing scope rather
                // than later when the caller enumerates; it also gives a Count for the end trace,
                // e.g. three payment types log "with 3 items". A single projector instance is
                // shared by all elements.
                var result = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                return result;
            }
        }
        /// <summary>
        /// Reports whether the user behind the credentials may edit the given order, by resolving
        /// both to internal sources and delegating to the internal CheckCanEditOrder.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckCanEditOrder", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The trace uses order?.Id so logging happens before validation without throwing on a
            // null order.
            Log.Trace($"Start method CheckCanEditOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({operationId})");
            // Credentials are checked before the order, so when both are null the exception names
            // credentials.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            // The order source is resolved before entering the PreventDisposing scope, while the
            // user is resolved inside it; an order that cannot be resolved fails before the scope
            // is entered.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CheckCanEditOrder");
                var result = CheckCanEditOrder(userSource, orderSource);
                Log.Trace($"End method CheckCanEditOrder from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Passes the product and amount map together with the resolved user to the internal
        /// stop-list check and returns its restrictions result.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckStopListProductsSellingRestrictions", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Interpolating the dictionary writes its ToString, which for Dictionary is the type
            // name, so the trace does not show the individual products or amounts.
            Log.Trace($"Start method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with argument(s) productsAndAmount=\"{productsAndAmount}\" ({operationId})");
            // Only credentials are validated here; productsAndAmount is passed through as given,
            // including null.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CheckStopListProductsSellingRestrictions");
                var result = CheckStopListProductsSellingRestrictions(userSource, productsAndAmount);
                Log.Trace($"End method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Registers a plugin payment processor and returns a handle for it. The two flag arguments
        /// are passed through to the internal RegisterPaymentSystem without checks.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor,
            bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterPaymentSystem", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterPaymentSystem from plugin “{plugin.Name}” with argument(s) paymentProcessor=\"{paymentProcessor}\" " +
                $"canProcessPaymentReturnWithoutOrder=\"{canProcessPaymentReturnWithoutOrder}\" fiscalPaymentTypeGroup=\"{fiscalPaymentTypeGroup}\" ({operationId})");
            if (paymentProcessor == null) {
                throw new ArgumentNullException(nameof(paymentProcessor));
            }
            // This is the only license gate in this file: the bitwise AND isolates the
            // RegisterPaymentSystem bit of AllowedOperations. If that bit is absent the result is
            // None and the call throws LicenseRestrictionException before any scope or
            // registration happens. The null check on paymentProcessor runs first, so a null
            // processor reports ArgumentNullException even for an unlicensed plugin.
            if ((plugin.AllowedOperations & PluginOperations.RegisterPaymentSystem) == PluginOperations.None) {
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterPaymentSystem");
                var operationResult = RegisterPaymentSystem(
                    paymentProcessor,
                    canProcessPaymentReturnWithoutOrder,
                    fiscalPaymentTypeGroup);
                // The same registration object is both recorded as a plugin resource and wrapped
                // for the caller, so the plugin keeps its own reference to it in addition to the
                // RemotableDisposable returned across the remoting boundary.
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterPaymentSystem from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Registers a cash register factory for the plugin. It follows the same null check,
        /// resource recording and RemotableDisposable wrapping as RegisterPaymentSystem, but has no
        /// license check.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterCashRegisterFactory from plugin “{plugin.Name}” with argument(s) cashRegisterFactory=\"{cashRegisterFactory}\" ({operationId})");
            if (cashRegisterFactory == null) {
                throw new ArgumentNullException(nameof(cashRegisterFactory));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterCashRegisterFactory");
                var operationResult = RegisterCashRegisterFactory(cashRegisterFactory);
                // Recording the result as a plugin resource happens before the wrapper is built,
                // so if AddResource throws the caller gets no handle.
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterCashRegisterFactory from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Registers a scale factory. The only precondition is a non-null factory; the internal
        /// result is recorded on the plugin and returned wrapped.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(RemotableScaleFactory scaleFactory) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterScaleFactory", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterScaleFactory from plugin “{plugin.Name}” with argument(s) scaleFactory=\"{scaleFactory}\" ({operationId})");
            if (scaleFactory == null) {
                throw new ArgumentNullException(nameof(scaleFactory));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterScaleFactory");
                var operationResult = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterScaleFactory from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Registers a cheque task processor, with the same null check, resource recording and
        /// wrapping as the other registration methods in this class.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor",
                new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with argument(s) chequeTaskProcessor=\"{chequeTaskProcessor}\" ({operationId})");
            if (chequeTaskProcessor == null) {
                throw new ArgumentNullException(nameof(chequeTaskProcessor));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterChequeTaskProcessor");
                var operationResult = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Overload that registers a courier services provider whose callback returns only an id
        /// and name per service. Both providerId and the callback must be non-null; an empty
        /// providerId string is not rejected here.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotableFunc<(Guid id, string name) []> getServicesCallback) {
            var operationId = Guid.NewGuid();
            // Both RegisterExternalCourierServicesProvider overloads record under the same metric
            // name, so the metric does not tell them apart.
            BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s) providerId=\"{providerId}\" getServicesCallback=\"{getServicesCallback}\" ({operationId})");
            if (providerId == null) {
                throw new ArgumentNullException(nameof(providerId));
            }
            if (getServicesCallback == null) {
                throw new ArgumentNullException(nameof(getServicesCallback));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterExternalCourierServicesProvider");
                var operationResult = RegisterExternalCourierServicesProvider(providerId, getServicesCallback);
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }
        
        /// <summary>
        /// Richer overload: the services callback also returns SMS support, an icon and a
        /// description per service. A second callback receives a delivery point, the chosen service
        /// id and a view manager and returns a DeliveryOfferChooserDialogResult. All three
        /// arguments are checked for null in declaration order, so the first null one is the one
        /// named in the exception.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotableFunc<(Guid id, string name, bool isSmsSupported, byte[] icon, string description) []> getServicesCallback, RemotableFunc<(DeliveryPoint deliveryPoint, Guid selectedServiceId, IViewManager viewManager), DeliveryOfferChooserDialogResult> getOfferCallback) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s) providerId=\"{providerId}\" getServicesCallback=\"{getServicesCallback}\" getOfferCallback=\"{getOfferCallback}\" ({operationId})");
            if (providerId == null) {
                throw new ArgumentNullException(nameof(providerId));
            }
            if (getServicesCallback == null) {
                throw new ArgumentNullException(nameof(getServicesCallback));
            }
            if (getOfferCallback == null) {
                throw new ArgumentNullException(nameof(getOfferCallback));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterExternalCourierServicesProvider");
                // Delegates to the internal overload taking both callbacks. The single returned
                // registration covers the provider and is recorded and wrapped like the other
                // registrations.
                var operationResult = RegisterExternalCourierServicesProvider(providerId, getServicesCallback, getOfferCallback);
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Registers an address search callback. It maps a query string to an array of address
        /// tuples with city, street, coordinates, zip code and a nested tuple of finer address
        /// parts. Only the callback itself is checked; no provider id is involved.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(RemotableFunc<string, (string city, string cityWithType, string street, string streetWithType, decimal latitude, decimal longitude, string zipCode, (string region, string settlementWithType, string area, string house, string housing, string porch, int? flat) address) []> getAddressesCallback) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalAddressSearchProvider", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The callback is logged through its ToString, so the trace shows the remotable
            // wrapper rather than any addresses.
            Log.Trace($"Start method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with argument(s) getAddressesCallback=\"{getAddressesCallback}\" ({operationId})");
            if (getAddressesCallback == null) {
                throw new ArgumentNullException(nameof(getAddressesCallback));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterExternalAddressSearchProvider");
                var operationResult = RegisterExternalAddressSearchProvider(getAddressesCallback);
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Registers a callback mapping a string to ExternalCompanyInfo. A non-null callback is the
        /// only precondition, and the result is recorded on the plugin and returned wrapped.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(RemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalCompanyInfoSearchProvider", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with argument(s) getCompanyInfoCallback=\"{getCompanyInfoCallback}\" ({operationId})");
            if (getCompanyInfoCallback == null) {
                throw new ArgumentNullException(nameof(getCompanyInfoCallback));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterExternalCompanyInfoSearchProvider");
                var operationResult = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback);
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Registers an identifier code handler. It follows the same null check, AddResource call
        /// and RemotableDisposable wrapping as the other registration methods.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(RemotableIdentifierCodeHandler handler) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterIdentifierCodeHandler", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterIdentifierCodeHandler from plugin “{plugin.Name}” with argument(s) handler=\"{handler}\" ({operationId})");
            if(handler == null) {
                throw new ArgumentNullException(nameof(handler));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterIdentifierCodeHandler");
                var operationResult = RegisterIdentifierCodeHandler(handler);
                plugin.AddResource(operationResult);
                var result = new RemotableDisposable(operationResult);
                Log.Trace($"End method RegisterIdentifierCodeHandler from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Asks whether a product may be paid with a payment type, by resolving both to internal
        /// sources and delegating to the internal overload. Unlike most operations here it takes no
        /// credentials, so no user is resolved.
        /// </summary>
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType",
                new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" paymentType=\"{paymentType?.Id}\" ({operationId})");
            // The product is checked before the payment type, so with both null the exception
            // names product.
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }
            // Both sources are resolved before entering the PreventDisposing scope, in
            // product-then-payment-type order.
            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CanProductBePaidWithPaymentType");
                var result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
                Log.Trace($"End method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Deletes an order on behalf of the user behind the credentials. It returns nothing, so
        /// the end trace carries no result value.
        /// </summary>
        void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials) {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("DeleteOrder", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method DeleteOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({operationId})");
            // Validation order is credentials, then order, then extension point, so argument
            // errors take precedence over the extension point restriction.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            // Only the operation service created for the Plugin extension point may delete orders;
            // an instance bound to any other extension point, such as a notification event
            // handler, throws InvalidOperationException.
            if (extensionPoint != ExtensionPoints.Plugin) {
                throw new InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The order source is resolved after all checks pass but before the PreventDisposing
            // scope, so a rejected call never resolves it.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "DeleteOrder");
                DeleteOrder(userSource, orderSource);
                Log.Trace($"End method DeleteOrder from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Cancels a reserve for the user behind the credentials, passing the cancel reason through
        /// unchanged. It has the same check order and extension point restriction as DeleteOrder.
        /// </summary>
        void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CancelReserve", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method CancelReserve from plugin “{plugin.Name}” with argument(s) reserve=\"{reserve?.Id}\" reason=\"{reason}\" ({operationId})");
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }
            if (extensionPoint != ExtensionPoints.Plugin)
            {
                throw new InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The reserve source is resolved outside the PreventDisposing scope; the user is
            // resolved inside it, just before the internal CancelReserve call.
            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CancelReserve");
                CancelReserve(userSource, reserveSource, reason);
                Log.Trace($"End method CancelReserve from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Looks up a reserve by external id and returns it converted by a new Projector. The Guid
        /// argument is not checked, so Guid.Empty is passed through as is.
        /// </summary>
        IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetReserveByExternalId", new Dictionary<string, object>() { { "ApiVersion", "V9Preview6" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method TryGetReserveByExternalId from plugin “{plugin.Name}” with argument(s) externalId=\"{externalId}\" ({operationId})");
            // Like DeleteOrder and CancelReserve, this lookup is refused on instances created for
            // any extension point other than Plugin, and no credentials are taken.
            if (extensionPoint != ExtensionPoints.Plugin)
            {
                throw new InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "TryGetReserveByExternalId");
                var projector = new Projector();
                // Whatever the internal TryGetReserveByExternalId returns is handed straight to
                // the projector, and the projected value is both traced and returned.
                var result = projector.CreateFrom(TryGetReserveByExternalId(externalId));
                Log.Trace($"End method TryGetReserveByExternalId from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }
    }
}
