namespace IxteMex.Api.V10
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.Framework.Common.Log;
    using IxteMex.Api.Data.Assortment;
    using IxteMex.Api.Data.Brd;
    using IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
    using IxteMex.Api.Data.Common;
    using IxteMex.Api.Data.DataTransferObjects;
    using IxteMex.Api.Data.Orders;
    using IxteMex.Api.Data.Payments;
    using IxteMex.Api.Data.Security;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.RemotingHelpers;
    using IxteMex.Api.UI;
    using IxteMex.Api.V10.Data;
    using IxteMex.Api.V10.Helpers;
    using Brarovo.Telemetry;

    /// <summary>
    /// Operation service available to plugins.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal members

        // A repeat of CheckCanEditOrder, CheckStopListProductsSellingRestrictions, GetPaymentTypesToPayOutOnUser and 7 more: the copy in OperationServiceInternal.StornoSplitAndRegistration.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_STORNO_SPLIT_AND_REGISTRATION
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            // The guid only pairs this call's Start and End trace lines in the log. Interleaved
            // calls from several plugins can then be told apart. The End line is never written
            // when the call throws.
            var id = Guid.NewGuid();
            // Each call is counted under its own method name, tagged with API version V10 and the
            // plugin's name and version. The count is taken before any argument check, so calls
            // rejected for null or licensing are also counted.
            BrarovoMetrics.RecordWithTags("NeedToSplitOrderBeforePayment", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The order is logged through "?." because this line runs before the null check, so a
            // null order logs an empty id instead of throwing here.
            Log.Trace($"Start method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({id})");

            if (order == null) throw new ArgumentNullException("order");

            // Only the default operation service may ask about splitting before payment. An
            // instance created for a notification event handler throws here, after the metric and
            // the start trace are already recorded.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");

            var orderSource = GetOrderSource(order);

            // Every operation runs inside PreventDisposing, and the result is returned from within
            // the block, so the block ends only after the result is built.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
                var result = NeedToSplitOrderBeforePayment(orderSource);
                Log.Trace($"End method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPaymentTypesToPayOutOnUser", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” ({id})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
                // A new Projector is made for each call. Each host payment type is projected into
                // the plugin-facing IPaymentType, and the result is copied into a list, so the
                // plugin receives a finished snapshot and not a lazy query. An empty source gives
                // an empty list.
                var projector = new Projector();
                var result = GetPaymentTypesToPayOutOnUser()
                    .Select(paymentType => projector.CreateFrom(paymentType))
                    .ToList();
                Log.Trace($"End method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” with {result.Count} items ({id})");
                return result;
            }
        }

        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckCanEditOrder", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method CheckCanEditOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({id})");

            // Credentials are checked before the order, so a call with both null reports
            // "credentials". This order is repeated in DeleteOrder.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            // The order is resolved to its source before PreventDisposing is entered. A failure to
            // resolve therefore happens outside that block, with only the metric and the start
            // trace recorded.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the PreventDisposing block,
                // while the order has already been resolved outside it.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
                var result = CheckCanEditOrder(user, orderSource);
                Log.Trace($"End method CheckCanEditOrder from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckStopListProductsSellingRestrictions", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The dictionary is logged through its ToString, so the trace shows the type name and
            // not its contents. No null check is made on productsAndAmount here. Whether null is
            // accepted is decided by the internal CheckStopListProductsSellingRestrictions.
            Log.Trace($"Start method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with argument(s) productsAndAmount=\"{productsAndAmount}\" ({id})");

            // Only credentials are validated here, before the user is resolved inside the block.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
                ProductsSellingRestrictions result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);
                Log.Trace($"End method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Registers new payment system.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterPaymentSystem", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterPaymentSystem from plugin “{plugin.Name}” with argument(s) paymentProcessor=\"{paymentProcessor}\" canProcessPaymentReturnWithoutOrder=\"{canProcessPaymentReturnWithoutOrder}\" fiscalPaymentTypeGroup=\"{fiscalPaymentTypeGroup}\" ({id})");

            if (paymentProcessor == null) throw new ArgumentNullException("paymentProcessor");
            // Only this method checks the plugin's allowed operations before registering. A plugin
            // without the PaymentSystems flag gets LicenseRestrictionException, and nothing is
            // registered or added to its resources. The null check above runs first, so a null
            // processor gives ArgumentNullException even for an unlicensed plugin.
            if ((plugin.AllowedOperations & AllowedOperations.PaymentSystems) == 0) throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
                var subscription = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                // The subscription goes to the plugin's resources before it is wrapped for the
                // caller. This lets the plugin's resource list release the registration even if
                // the plugin never disposes the returned handle. Disposing the returned handle is
                // a second route to the same subscription.
                plugin.AddResource(subscription);
                // The plugin receives a RemotableDisposable around the subscription, never the
                // subscription itself, so the host-side object is not handed across the remoting
                // boundary as is.
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterPaymentSystem from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        /// <summary>
        /// Registers cash register factory.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterCashRegisterFactory from plugin “{plugin.Name}” with argument(s) cashRegisterFactory=\"{cashRegisterFactory}\" ({id})");

            if (cashRegisterFactory == null)
                throw new ArgumentNullException(nameof(cashRegisterFactory));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
                var subscription = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterCashRegisterFactory from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        /// <summary>
        /// Registers scale factory.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterScaleFactory", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterScaleFactory from plugin “{plugin.Name}” with argument(s) scaleFactory=\"{scaleFactory}\" ({id})");

            if (scaleFactory == null)
                throw new ArgumentNullException(nameof(scaleFactory));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
                var subscription = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterScaleFactory from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        /// <summary>
        /// Registers cheque task processor.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with argument(s) chequeTaskProcessor=\"{chequeTaskProcessor}\" ({id})");

            if (chequeTaskProcessor == null)
                throw new ArgumentNullException(nameof(chequeTaskProcessor));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
                var subscription = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        /// <summary>
        /// Registers courier services provider.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<(Guid id, string name)[]> getServicesCallback)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s) providerId=\"{providerId}\" getServicesCallback=\"{getServicesCallback}\" ({id})");

            // Both the provider id and the callback are required. An empty provider id is not
            // rejected here.
            if (providerId == null)
                throw new ArgumentNullException(nameof(providerId));
            if (getServicesCallback == null)
                throw new ArgumentNullException(nameof(getServicesCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                var subscription = RegisterExternalCourierServicesProvider(providerId,
                    RemotableCallbackHelper.InvokeRemotable(getServicesCallback));
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        /// <summary>
        /// Registers courier services provider.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<(Guid id, string name, bool gpsTracking, byte[] image, string externalId)[]> getServicesCallback, IRemotableFunc<(DeliveryPoint deliveryPoint, Guid courierServiceid, IViewManager viewManager), DeliveryOfferChooserDialogResult> getOfferCallback)
        {
            var id = Guid.NewGuid();
            // Both overloads record under the same metric name, so telemetry does not tell apart
            // the provider with offer selection from the one without it.
            BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s) providerId=\"{providerId}\" getServicesCallback=\"{getServicesCallback}\" getOfferCallback=\"{getOfferCallback}\" ({id})");

            if (providerId == null)
                throw new ArgumentNullException(nameof(providerId));
            if (getServicesCallback == null)
                throw new ArgumentNullException(nameof(getServicesCallback));
            // This overload needs all three arguments. The offer callback is what separates it
            // from the services-only overload above.
            if (getOfferCallback == null)
                throw new ArgumentNullException(nameof(getOfferCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                var subscription = RegisterExternalCourierServicesProvider(providerId,
                    RemotableCallbackHelper.InvokeRemotable(getServicesCallback),
                    RemotableCallbackHelper.InvokeRemotable(getOfferCallback));
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        /// <summary>
        /// Registers an external address search provider.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(IRemotableFunc<string, (string id, string uniqueAddressCode, string extendedUniqueAddressCode, string externalId, decimal lon, decimal lat, string displayName, (string country, string city, string street, string streetClassifierCode, string house, string corpus, int? entrance) address)[]> getAddressesCallback)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalAddressSearchProvider", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with argument(s) getAddressesCallback=\"{getAddressesCallback}\" ({id})");

            if (getAddressesCallback == null)
                throw new ArgumentNullException(nameof(getAddressesCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
                // The address callback's tuple shape is passed through unchanged. Only the
                // invocation is wrapped.
                var subscription = RegisterExternalAddressSearchProvider(RemotableCallbackHelper.InvokeRemotable(getAddressesCallback));
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }
#endif

        /// <summary>
        /// Registers an external company info search provider.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IRemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalCompanyInfoSearchProvider", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with argument(s) getCompanyInfoCallback=\"{getCompanyInfoCallback}\" ({id})");

            if (getCompanyInfoCallback == null)
                throw new ArgumentNullException(nameof(getCompanyInfoCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
                var subscription = RegisterExternalCompanyInfoSearchProvider(RemotableCallbackHelper.InvokeRemotable(getCompanyInfoCallback));
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        /// <summary>
        /// Registers web delivery restrictions provider.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider(IRemotableFunc<IDeliveryOrder, CheckConditionResult> handler)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterWebDeliveryRestrictionsProvider", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterWebDeliveryRestrictionsProvider from plugin “{plugin.Name}” with argument(s) handler=\"{handler}\" ({id})");

            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterWebDeliveryRestrictionsProvider operation", plugin.Name);
                var subscription = RegisterWebDeliveryRestrictionsProvider(RemotableCallbackHelper.InvokeRemotable(handler));
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterWebDeliveryRestrictionsProvider from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        /// <summary>
        /// Registers identifier code handler.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterIdentifierCodeHandler", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method RegisterIdentifierCodeHandler from plugin “{plugin.Name}” with argument(s) handler=\"{handler}\" ({id})");

            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", plugin.Name);
                var subscription = RegisterIdentifierCodeHandler(handler);
                plugin.AddResource(subscription);
                var remotable = new RemotableDisposable(subscription);
                Log.Trace($"End method RegisterIdentifierCodeHandler from plugin “{plugin.Name}” with {remotable} ({id})");
                return remotable;
            }
        }

        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" paymentType=\"{paymentType?.Id}\" ({id})");

            if (product == null) throw new ArgumentNullException("product");
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            // Both the product and the payment type are resolved to their sources before
            // PreventDisposing is entered, after both null checks.
            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", plugin.Name);
                var result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
                Log.Trace($"End method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Deletes order.
        /// </summary>
        void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("DeleteOrder", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method DeleteOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({id})");

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            // Deleting an order is refused on a notification handler's operation service, as in
            // NeedToSplitOrderBeforePayment. The check comes after both null checks, so a null
            // argument is reported first.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
                // DeleteOrder returns nothing, so the End trace carries no result. If the deletion
                // throws, the End line is not written.
                DeleteOrder(user, orderSource);
                Log.Trace($"End method DeleteOrder from plugin “{plugin.Name}” ({id})");
            }
        }

        #endregion
    }
}
