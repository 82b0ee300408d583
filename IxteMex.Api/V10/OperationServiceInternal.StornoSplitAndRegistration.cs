/*
 * Exposes order, product and extension operations to a plugin as explicit
 * IOperationServiceInternal members, each delegating to a same-named overload of this class. Every
 * member records a telemetry counter tagged with the plugin name and version, optionally traces
 * start and end under one call id, checks arguments and permissions, then works inside a
 * PreventDisposing scope. Order operations resolve the IOrder through GetOrderSource and, when
 * credentials are given, the user through GetUser, and turn internal results into API types with a
 * Projector. Registration members pass plugin objects or adapted callbacks to internal registrars,
 * add the returned disposable to plugin resources and return it wrapped in a RemotableDisposable.
 */
namespace IxteMex.Api.V10
{
	#pragma warning disable 0612, 0618, 0640
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.Log;
	using IxteMex.Api.Data.Orders;
	using IxteMex.Api.Data.Security;
	using IxteMex.Api.Data.Payments;
	using IxteMex.Api.Data.DataTransferObjects;
	using IxteMex.Api.Data.Assortment;
	using IxteMex.Api.Exceptions;
	using IxteMex.Api.V10.Data;
	using IxteMex.Api.V10.Helpers;
	using IxteMex.Api.Extensions;
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Telemetry = Brarovo.Telemetry;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region OrdersOperationsDetails

        #pragma warning disable CS0609
        #pragma warning disable CS1591

        #region StornoOrder
        /// <summary>
        /// Cancels (storno) an order on behalf of the plugin and returns the resulting order as an
        /// API object. It needs the PaymentExecuting license bit and the default operation service.
        /// The order is resolved before disposal is prevented and the user after, then the internal
        /// StornoOrder result is projected.
        /// </summary>
        IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            // Read once, so both trace lines and the call id cost nothing when Trace logging is
            // off; the flag is not read again, so a level change mid-call cannot leave a start
            // line without its end line or the reverse.
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID ties the start and end trace lines of one call together; when tracing
            // is off it stays empty, since it is only ever written into trace messages.
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The counter is recorded before any argument, license or extension-point check, so
            // calls that then throw are still counted; the tags carry the API version and the
            // plugin's name and version.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.storno_order", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // Uses order?.Id because the null check on order comes later; a null order logs an
            // empty id here and then fails below.
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method StornoOrder from plugin “{0}” with argument(s) order=\"{1}\" chequeAdditionalInfo=\"{2}\" ({3})", plugin.Name, order?.Id, chequeAdditionalInfo, callID));
            // Credentials are checked before order, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // The AND keeps only the PaymentExecuting bit of AllowedOperations, and the call
            // proceeds only when that bit is set; whatever other bits the plugin holds make no
            // difference.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) != IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting)
                throw new LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
            // Only the operation service whose extension point is None may run this; an instance
            // bound to a notification handler's extension point is refused before any order or
            // user lookup.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");
            // GetOrderSource runs outside the PreventDisposing scope, so a failure here propagates
            // before that scope is entered.
            var orderSource = GetOrderSource(order);
            // The scope is disposed when the block ends, including when GetUser, the operation or
            // the projection throws.
            using (PreventDisposing())
            {
                // The user is resolved from credentials inside the scope, only after every
                // argument, license and extension-point check has passed.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
                // Projector turns the internal order returned by the storno into the IOrder handed
                // back to the plugin.
                var result = new Projector().CreateFrom(StornoOrder(user, orderSource, chequeAdditionalInfo));
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method StornoOrder from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion StornoOrder
        #region SplitOrderBetweenCashRegisters
        /// <summary>
        /// Splits one order into several orders by cash register and returns them all as API
        /// orders. It has the same checks as StornoOrder except that no license bit is required.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.split_order_between_cash_registers", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method SplitOrderBetweenCashRegisters from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, callID));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // As with the other order operations, a notification handler's service instance is
            // refused here.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
                var projector = new Projector();
                // ToList runs every projection while still inside the PreventDisposing scope; a
                // lazy Select would run only after the scope ends. The list also supplies the
                // Count written to the end trace, and one projector serves all items.
                var result = SplitOrderBetweenCashRegisters(user, orderSource).Select(e => projector.CreateFrom(e)).ToList();
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method SplitOrderBetweenCashRegisters from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, callID));
                return result;
            }
        }
        #endregion SplitOrderBetweenCashRegisters
        #region NeedToSplitOrderBeforePayment
        /// <summary>
        /// Reports whether the order must be split before it is paid, as a CheckSplitResultDto
        /// built by the internal overload. It takes no credentials, so no user is resolved; only a
        /// null order and a non-default extension point are refused.
        /// </summary>
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.need_to_split_order_before_payment", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method NeedToSplitOrderBeforePayment from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, callID));
            // This is the only argument check, since the method has no credentials parameter.
            if (order == null)
                throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
                // The internal result is returned as is, with no projection step.
                var result = NeedToSplitOrderBeforePayment(orderSource);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method NeedToSplitOrderBeforePayment from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion NeedToSplitOrderBeforePayment
        #region GetPaymentTypesToPayOutOnUser
        /// <summary>
        /// Lists the payment types that can be used to pay out on a user, projected to API objects.
        /// With no arguments it has no null, license or extension-point checks, so it runs from any
        /// operation service instance.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_pay_out_on_user", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method GetPaymentTypesToPayOutOnUser from plugin “{0}” ({1})", plugin.Name, callID));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
                var projector = new Projector();
                // As in SplitOrderBetweenCashRegisters, the list is built inside the scope; an
                // empty source gives an empty list and a trace count of 0.
                var result = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method GetPaymentTypesToPayOutOnUser from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, callID));
                return result;
            }
        }
        #endregion GetPaymentTypesToPayOutOnUser
        #region CheckCanEditOrder
        /// <summary>
        /// Returns whether the user behind the credentials may edit the order. Unlike the other
        /// order operations it has no license or extension-point check, so a notification handler's
        /// service may also call it.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.check_can_edit_order", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method CheckCanEditOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, callID));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // The order is resolved right after the null checks, with no extension-point test in
            // between.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
                var result = CheckCanEditOrder(user, orderSource);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method CheckCanEditOrder from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion CheckCanEditOrder

        #endregion OrdersOperationsDetails
        #region ProductsOperationsDetails

        #pragma warning disable CS0609
        #pragma warning disable CS1591

        #region CheckStopListProductsSellingRestrictions
        /// <summary>
        /// Checks stop-list selling restrictions for a map from product and size to requested
        /// amount, on behalf of the user behind the credentials. Only credentials are null-checked;
        /// the dictionary goes to the internal overload unchanged.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.check_stop_list_products_selling_restrictions", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method CheckStopListProductsSellingRestrictions from plugin “{0}” with argument(s) productsAndAmount=\"{1}\" ({2})", plugin.Name, productsAndAmount, callID));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
                // The restrictions object from the internal overload is returned without
                // projection.
                var result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method CheckStopListProductsSellingRestrictions from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion CheckStopListProductsSellingRestrictions

        #endregion ProductsOperationsDetails
        #region ExtensionsOperationsDetails

        #pragma warning disable CS0609
        #pragma warning disable CS1591

        #region RegisterPaymentSystem
        /// <summary>
        /// Registers a plugin payment processor; canProcessPaymentReturnWithoutOrder and the fiscal
        /// payment type group are passed to the internal registrar unchanged. It requires the
        /// PaymentProcessing license bit, a different bit from the PaymentExecuting one StornoOrder
        /// tests.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(RemotingHelpers.IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_payment_system", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method RegisterPaymentSystem from plugin “{0}” with argument(s) paymentProcessor=\"{1}\" canProcessPaymentReturnWithoutOrder=\"{2}\" fiscalPaymentTypeGroup=\"{3}\" ({4})", plugin.Name, paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup, callID));
            if (paymentProcessor == null)
                throw new ArgumentNullException("paymentProcessor");
            // Same flag test as in StornoOrder, here on the PaymentProcessing bit; it runs after
            // the null check, so a null processor is reported before a missing license.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentProcessing) != IxteMex.Api.Licensing.LicensableOperations.PaymentProcessing)
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
                // The internal registrar returns the disposable that stands for this registration.
                var disposable = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                // The same disposable is handed to the plugin's resources and wrapped for the
                // caller, so the registration is held both by the plugin and by the returned
                // handle.
                plugin.AddResource(disposable);
                // The plugin receives this wrapper, not the internal disposable itself.
                var result = new IxteMex.Api.Extensions.RemotableDisposable(disposable);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method RegisterPaymentSystem from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion RegisterPaymentSystem
        #region RegisterCashRegisterFactory
        /// <summary>
        /// Registers a plugin cash register factory with the same add-resource-and-wrap steps as
        /// RegisterPaymentSystem, but with no license check.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(RemotingHelpers.IRemotableCashRegisterFactory cashRegisterFactory)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_cash_register_factory", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method RegisterCashRegisterFactory from plugin “{0}” with argument(s) cashRegisterFactory=\"{1}\" ({2})", plugin.Name, cashRegisterFactory, callID));
            if (cashRegisterFactory == null)
                throw new ArgumentNullException("cashRegisterFactory");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
                // The registration disposable from the internal registrar follows the same
                // ownership path as in RegisterPaymentSystem.
                var disposable = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(disposable);
                var result = new IxteMex.Api.Extensions.RemotableDisposable(disposable);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method RegisterCashRegisterFactory from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion RegisterCashRegisterFactory
        #region RegisterScaleFactory
        /// <summary>
        /// Registers a plugin scale factory; only a null factory is refused, with no license or
        /// extension-point check.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(RemotingHelpers.IRemotableScaleFactory scaleFactory)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_scale_factory", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method RegisterScaleFactory from plugin “{0}” with argument(s) scaleFactory=\"{1}\" ({2})", plugin.Name, scaleFactory, callID));
            if (scaleFactory == null)
                throw new ArgumentNullException("scaleFactory");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
                var disposable = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(disposable);
                var result = new IxteMex.Api.Extensions.RemotableDisposable(disposable);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method RegisterScaleFactory from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion RegisterScaleFactory
        #region RegisterChequeTaskProcessor
        /// <summary>
        /// Registers a plugin cheque task processor the same way; only a null processor is refused.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(RemotingHelpers.IRemotableChequeTaskProcessor chequeTaskProcessor)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_cheque_task_processor", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method RegisterChequeTaskProcessor from plugin “{0}” with argument(s) chequeTaskProcessor=\"{1}\" ({2})", plugin.Name, chequeTaskProcessor, callID));
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException("chequeTaskProcessor");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
                var disposable = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(disposable);
                var result = new IxteMex.Api.Extensions.RemotableDisposable(disposable);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method RegisterChequeTaskProcessor from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion RegisterChequeTaskProcessor
        #region RegisterExternalCourierServicesProvider
        /// <summary>
        /// Registers an external courier services provider under providerId, whose callback returns
        /// an array of (Guid, string) pairs. Both overloads record the same metric name, so the
        /// counter does not tell them apart.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotingHelpers.IRemotableFunc<(Guid, string)[]> getServicesCallback)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" ({3})", plugin.Name, providerId, getServicesCallback, callID));
            if (providerId == null)
                throw new ArgumentNullException("providerId");
            if (getServicesCallback == null)
                throw new ArgumentNullException("getServicesCallback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                // The internal overload receives what RemotableCallbackHelper.InvokeRemotable
                // returns for the plugin's remotable callback, not the remotable object itself.
                var disposable = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable(getServicesCallback));
                plugin.AddResource(disposable);
                var result = new IxteMex.Api.Extensions.RemotableDisposable(disposable);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }

        /// <summary>
        /// Richer overload: the services callback returns five-field tuples, and a second callback
        /// maps a delivery point, a Guid and a view manager to a delivery offer chooser result.
        /// Arguments are null-checked in the order providerId, getServicesCallback,
        /// getOfferCallback, so the first null one is named.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotingHelpers.IRemotableFunc<(Guid, string, bool, byte[], string)[]> getServicesCallback, RemotingHelpers.IRemotableFunc<ValueTuple<IxteMex.Api.Data.Brd.DeliveryPoint, Guid, IxteMex.Api.UI.IViewManager>, IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" getOfferCallback=\"{3}\" ({4})", plugin.Name, providerId, getServicesCallback, getOfferCallback, callID));
            if (providerId == null)
                throw new ArgumentNullException("providerId");
            if (getServicesCallback == null)
                throw new ArgumentNullException("getServicesCallback");
            if (getOfferCallback == null)
                throw new ArgumentNullException("getOfferCallback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                // Each callback goes through InvokeRemotable separately before both reach the
                // internal registrar.
                var disposable = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable(getServicesCallback), RemotableCallbackHelper.InvokeRemotable(getOfferCallback));
                plugin.AddResource(disposable);
                var result = new IxteMex.Api.Extensions.RemotableDisposable(disposable);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion RegisterExternalCourierServicesProvider
        #region RegisterExternalAddressSearchProvider
        /// <summary>
        /// Registers an external address search provider whose callback takes a search string and
        /// returns an array of address tuples, each with coordinates and nested building details.
        /// Only a null callback is refused.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(RemotingHelpers.IRemotableFunc<string, (string UnstructuredName, string City, string District, string Street, decimal Longitude, decimal Latitude, string FullName, (string bld, string housing, string SoCode, string BuildingType, string SuggestionName, string PostalIndex, int? HouseType) externalAddressInfo)[]> getAddressesCallback)
        {
            bool logIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callID = logIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_address_search_provider", new Dictionary<string, object> { { "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logIsTraceEnabled)
                Log.Trace(string.Format("Start method RegisterExternalAddressSearchProvider from plugin “{0}” with argument(s) getAddressesCallback=\"{1}\" ({2})", plugin.Name, getAddressesCallback, callID));
            if (getAddressesCallback == null)
                throw new ArgumentNullException("getAddressesCallback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
                // The callback is adapted with InvokeRemotable as in the courier registrations;
                // the resulting registration then follows the shared add-resource-and-wrap steps.
                var disposable = RegisterExternalAddressSearchProvider(RemotableCallbackHelper.InvokeRemotable(getAddressesCallback));
                plugin.AddResource(disposable);
                var result = new IxteMex.Api.Extensions.RemotableDisposable(disposable);
                if (logIsTraceEnabled)
                    Log.Trace(string.Format("End method RegisterExternalAddressSearchProvider from plugin “{0}” with {1} ({2})", plugin.Name, result, callID));
                return result;
            }
        }
        #endregion RegisterExternalAddressSearchProvider

        #endregion ExtensionsOperationsDetails
    }
    #pragma warning restore 0612, 0618, 0640
}
