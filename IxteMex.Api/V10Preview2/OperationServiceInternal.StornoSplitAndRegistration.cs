/*
 * Exposes order, fiscal-cheque, stop-list and device-registration operations to a plugin through
 * explicit IOperationServiceInternal implementations, with types taken from two aliased assemblies
 * (IxteMexApiV10 and IxteMexApiV10Preview2). Every method follows one pipeline: record a tagged
 * usage metric, write a start trace tagged with a fresh correlation id when tracing is on, and
 * validate. It then resolves the order entity and user where the method needs them, calls the
 * same-named private overload inside a PreventDisposing scope, and traces the end. Order and
 * payment-type results are converted to API interfaces with a Projector. Register methods hand
 * their inner disposable to plugin.AddResource and return it wrapped in a RemotableDisposable. The
 * plugin and extensionPoint fields drive the naming, licensing and caller checks.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Helpers;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Prints the fiscal cheque for an order before it is paid, on behalf of the calling
        /// plugin. It needs the PaymentExecuting license and the default operation service. It
        /// returns nothing, so a caller learns of failure only through an exception.
        /// </summary>
        void IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IOrder order, bool doLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            // The trace level is read once per call, so the correlation id and the formatted start
            // and end messages are built only when trace output will actually be written.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // One id per call ties the start and end trace lines together, so concurrent calls
            // from several plugins can be told apart in the log. It is only read inside the trace
            // branches.
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before any argument, license or caller check, so calls that
            // later throw are counted as well.
            BrarovoMetrics.RecordWithTags("brarovo.api.print_fiscal_cheque_before_payment_order",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            // The order id is read through a nullable Guid so that a null order prints as empty
            // here instead of throwing before the explicit null check below.
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method PrintFiscalChequeBeforePaymentOrder from plugin “{0}” with argument(s) order=\"{1}\" doLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})",
                    plugin.Name, (order == null ? (Guid?)null : order.Id), doLocal, chequeAdditionalInfo, correlationId));
            // Credentials are checked before the order, so when both are null the exception names
            // "credentials".
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // AllowedOperations is a flag set: a result of zero after the AND means the
            // PaymentExecuting bit is clear. For example, a plugin licensed only for
            // PaymentProcessing fails here.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");
            }
            // Only an instance whose extensionPoint is None may run this. An instance created with
            // any other extension point always throws, whatever the arguments.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The order is mapped to its internal entity before the PreventDisposing scope opens,
            // so a lookup failure throws without entering that scope.
            var orderEntity = GetOrderSource(order);
            // The using block ends the PreventDisposing scope on both return and exception. The
            // scope variable itself is never read.
            using (var __dpsray = PreventDisposing())
            {
                // The user is resolved inside the scope and after all validation, so invalid calls
                // never reach credential resolution.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
                // The private overload does the actual work, taking the resolved user and entity
                // rather than the plugin's interfaces.
                PrintFiscalChequeBeforePaymentOrder(user, orderEntity, doLocal, chequeAdditionalInfo);
                // The end line is written only on normal completion. A start line without a
                // matching end line for the same correlation id marks a call that threw.
                if (isTraceEnabled)
                    Log.Trace("End method PrintFiscalChequeBeforePaymentOrder from plugin “" + plugin.Name + "” (" + correlationId + ")");
            }
        }

        /// <summary>
        /// Cancels (stornos) an order and returns the order as it stands afterwards. The checks
        /// match PrintFiscalChequeBeforePaymentOrder: credentials, order, the PaymentExecuting
        /// license and the default extension point.
        /// </summary>
        IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.storno_order",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method StornoOrder from plugin “{0}” with argument(s) order=\"{1}\" chequeAdditionalInfo=\"{2}\" ({3})",
                    plugin.Name, (order == null ? (Guid?)null : order.Id), chequeAdditionalInfo, correlationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // The same PaymentExecuting flag as for printing the cheque is required. Registering a
            // payment system checks a different flag.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The order is resolved before the scope, as in the other order methods, so an unknown
            // order fails early.
            var orderEntity = GetOrderSource(order);
            using (var __dpsray = PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
                // The overload returns an internal order entity, which a new Projector turns into
                // the IOrder handed back to the plugin.
                var result = new Projector().CreateFrom(StornoOrder(user, orderEntity, chequeAdditionalInfo));
                // The result is written to the end line through its string conversion.
                if (isTraceEnabled)
                    Log.Trace("End method StornoOrder from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Splits an order into several orders, one list entry per resulting order. There is no
        /// license check here, only the null checks and the default-extension-point rule.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.split_order_between_cash_registers",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method SplitOrderBetweenCashRegisters from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
                    plugin.Name, (order == null ? (Guid?)null : order.Id), correlationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // The extension point is checked after the null checks, so a null argument is reported
            // even from a notification handler's service.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderEntity = GetOrderSource(order);
            using (var __dpsray = PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
                // One Projector instance converts every entity in the result.
                var projector = new Projector();
                // ToList forces the Select to run here, so all projection happens inside the
                // PreventDisposing scope. A lazy sequence would be enumerated by the caller after
                // the scope had closed.
                var result = SplitOrderBetweenCashRegisters(user, orderEntity)
                    .Select(e => projector.CreateFrom(e)).ToList();
                // Only the item count is traced, not the orders themselves.
                if (isTraceEnabled)
                    Log.Trace("End method SplitOrderBetweenCashRegisters from plugin “" + plugin.Name + "” with " + (result.Count) + " items (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Reports whether an order must be split before payment. It takes no credentials, so no
        /// user is resolved and only the order is passed on.
        /// </summary>
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.need_to_split_order_before_payment",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method NeedToSplitOrderBeforePayment from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
                    plugin.Name, (order == null ? (Guid?)null : order.Id), correlationId));
            // The order is the sole argument, so this is the only null check.
            if (order == null)
                throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The entity is looked up before the scope, as in the methods that also take
            // credentials.
            var orderEntity = GetOrderSource(order);
            using (var __dpsray = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
                // The check result is returned to the plugin as is, without a Projector.
                var result = NeedToSplitOrderBeforePayment(orderEntity);
                if (isTraceEnabled)
                    Log.Trace("End method NeedToSplitOrderBeforePayment from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Lists the payment types used for paying out to a user. With no arguments there are no
        /// null, license or extension-point checks, so any operation service instance may call it.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_pay_out_on_user",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace("Start method GetPaymentTypesToPayOutOnUser from plugin “" + plugin.Name + "” (" + correlationId + ")");
            using (var __dpsray = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
                var projector = new Projector();
                // As in the split method, ToList completes the projection inside the scope before
                // the list is returned. An empty source gives an empty list, not null.
                var result = GetPaymentTypesToPayOutOnUser()
                    .Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                    Log.Trace("End method GetPaymentTypesToPayOutOnUser from plugin “" + plugin.Name + "” with " + (result.Count) + " items (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Tells whether the given user may edit the order. No license flag or extension point is
        /// checked, so notification handlers' service instances may call it too.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.check_can_edit_order",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method CheckCanEditOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
                    plugin.Name, (order == null ? (Guid?)null : order.Id), correlationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // The order is still resolved before the scope, so an unknown order throws before
            // credentials are turned into a user.
            var orderEntity = GetOrderSource(order);
            using (var __dpsray = PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
                // The boolean comes straight from the private overload.
                var result = CheckCanEditOrder(user, orderEntity);
                if (isTraceEnabled)
                    Log.Trace("End method CheckCanEditOrder from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Checks stop-list selling restrictions for products paired with sizes, each mapped to a
        /// decimal amount.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.check_stop_list_products_selling_restrictions",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            // The dictionary is formatted with its default string conversion, so the trace shows
            // its type rather than its entries.
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method CheckStopListProductsSellingRestrictions from plugin “{0}” with argument(s) productsAndAmount=\"{1}\" ({2})",
                    plugin.Name, productsAndAmount, correlationId));
            // Only the credentials are null-checked here. The dictionary goes to the overload
            // unchanged, with no order lookup and no extension-point check.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (var __dpsray = PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
                // The restrictions object is returned to the plugin without projection.
                var result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);
                if (isTraceEnabled)
                    Log.Trace("End method CheckStopListProductsSellingRestrictions from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Registers a plugin's payment processor, together with whether it can handle returns
        /// without an order and its fiscal payment type group. It requires the PaymentProcessing
        /// license rather than PaymentExecuting.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.register_payment_system",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method RegisterPaymentSystem from plugin “{0}” with argument(s) paymentProcessor=\"{1}\" canProcessPaymentReturnWithoutOrder=\"{2}\" fiscalPaymentTypeGroup=\"{3}\" ({4})",
                    plugin.Name, paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup, correlationId));
            // Only the processor is null-checked. The flag and group are value arguments that are
            // passed through.
            if (paymentProcessor == null)
                throw new ArgumentNullException("paymentProcessor");
            // The license is tested after the null check, so an unlicensed plugin passing null
            // gets ArgumentNullException rather than LicenseRestrictionException.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentProcessing) == 0)
            {
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
            }
            using (var __dpsray = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
                // The private overload performs the registration and returns a disposable handle
                // for it.
                IDisposable innerResult = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                // The handle is also given to the plugin's resource list, so the plugin object
                // keeps a reference to the registration beside the copy returned to the caller.
                plugin.AddResource(innerResult);
                // The caller receives a RemotableDisposable built around the same handle rather
                // than the handle itself, which lets it travel across the remoting boundary.
                var result = new RemotableDisposable(innerResult);
                if (isTraceEnabled)
                    Log.Trace("End method RegisterPaymentSystem from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Registers a cash register factory using the same register, AddResource and
        /// RemotableDisposable sequence as RegisterPaymentSystem, but with no license check.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.register_cash_register_factory",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method RegisterCashRegisterFactory from plugin “{0}” with argument(s) cashRegisterFactory=\"{1}\" ({2})",
                    plugin.Name, cashRegisterFactory, correlationId));
            if (cashRegisterFactory == null)
                throw new ArgumentNullException("cashRegisterFactory");
            using (var __dpsray = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
                // The inner handle represents the factory registration. The same object is both
                // stored on the plugin and wrapped for the caller.
                IDisposable innerResult = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(innerResult);
                var result = new RemotableDisposable(innerResult);
                if (isTraceEnabled)
                    Log.Trace("End method RegisterCashRegisterFactory from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Registers a scale factory. Apart from the null check, nothing limits which plugin or
        /// extension point may call it.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.register_scale_factory",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method RegisterScaleFactory from plugin “{0}” with argument(s) scaleFactory=\"{1}\" ({2})",
                    plugin.Name, scaleFactory, correlationId));
            if (scaleFactory == null)
                throw new ArgumentNullException("scaleFactory");
            using (var __dpsray = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
                // Registration and resource tracking follow the same order as the other register
                // methods: register, add resource, then wrap.
                IDisposable innerResult = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(innerResult);
                var result = new RemotableDisposable(innerResult);
                if (isTraceEnabled)
                    Log.Trace("End method RegisterScaleFactory from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Registers a cheque task processor, following the same register-and-wrap pattern without
        /// any license or caller restriction.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.register_cheque_task_processor",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method RegisterChequeTaskProcessor from plugin “{0}” with argument(s) chequeTaskProcessor=\"{1}\" ({2})",
                    plugin.Name, chequeTaskProcessor, correlationId));
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException("chequeTaskProcessor");
            using (var __dpsray = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
                // The processor object passed in is given directly to the private overload. Only
                // the returned handle is tracked and wrapped.
                IDisposable innerResult = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(innerResult);
                var result = new RemotableDisposable(innerResult);
                if (isTraceEnabled)
                    Log.Trace("End method RegisterChequeTaskProcessor from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }

        /// <summary>
        /// Registers a provider id along with a remote callback that returns pairs of
        /// service-provider id and name.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<(Guid serviceProviderId, string name)[]> getServicesCallback)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string correlationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" ({3})",
                    plugin.Name, providerId, getServicesCallback, correlationId));
            // Both arguments are reference types and are null-checked in declaration order.
            if (providerId == null)
                throw new ArgumentNullException("providerId");
            if (getServicesCallback == null)
                throw new ArgumentNullException("getServicesCallback");
            using (var __dpsray = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                // RemotableCallbackHelper.InvokeRemotable adapts the remote callback before it
                // reaches the overload, and the overload's result is tracked and wrapped in the
                // same way as the other registrations.
                IDisposable innerResult = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable(getServicesCallback));
                plugin.AddResource(innerResult);
                var result = new RemotableDisposable(innerResult);
                if (isTraceEnabled)
                    Log.Trace("End method RegisterExternalCourierServicesProvider from plugin “" + plugin.Name + "” with " + (result) + " (" + correlationId + ")");
                return result;
            }
        }
    }
}
