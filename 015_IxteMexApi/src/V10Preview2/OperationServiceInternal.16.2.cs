/*
 * Implements the V10Preview2 plugin-facing members of the operation service as explicit interface
 * methods, each wrapping an internal overload of the same name. Every member follows one pattern:
 * it creates a Guid that tags its Start and End trace lines, records a metric tagged with the API
 * version and the plugin name and version, logs the call, validates any arguments, and then runs
 * the internal call inside a using block over PreventDisposing(). Order and credential arguments
 * are turned into internal objects with GetOrderSource and GetUser before the internal call. List
 * results are projected back into API types with a fresh Projector. The Register members pass each
 * returned handle to plugin.AddResource and give the caller a RemotableDisposable wrapping it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Modifiers;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Attributes.Cloneability;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using StateChangeType = Brarovo.CashServer.Services.Data.Orders.ItemState.StateChangeType;
using DiscountInfo = Brarovo.CashServer.Services.Data.Orders.DiscountInfo;
using ISaleItem = IxteMex.Api.Data.Orders.ISaleItem;
using RemoteFieldValue = Brarovo.Data.Reports.Constructor.RemoteFieldValue;
using ReportData = Brarovo.Data.Reports.Constructor.ReportData;
using ReportTable = Brarovo.Data.Reports.Constructor.ReportTable;
using ReportTableField = Brarovo.Data.Reports.Constructor.ReportTableField;
using Brarovo.Framework;

using Brarovo.Telemetry;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ThreadSafeEvents;
using Brarovo.Framework.Common.Log;
using System.Diagnostics;

namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Exposes the internal order split to a plugin. It resolves the order source and the
        /// caller's user, calls the internal SplitOrderBetweenCashRegisters, and returns each
        /// resulting order converted into the V10Preview2 order type. Both arguments are required,
        /// and the call is refused from a notification handler's service.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Orders.IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
        {
            // A fresh Guid per call appears in both the Start and End trace lines, so the two
            // entries of one call can be matched when calls from several plugins interleave in the
            // log.
            var splitOperationId = Guid.NewGuid();
            // Tags sent with the metric. The same three keys are built in every member of this
            // file, so metric consumers can group calls by API version and by plugin name and
            // version.
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            // The metric is recorded before any validation, so calls that later throw for null
            // arguments or a wrong extension point are still counted.
            BrarovoMetrics.RecordWithTags("SplitOrderBetweenCashRegisters", eventAttributes);
            // Uses order?.Id because this trace runs before the null check below. A null order
            // logs an empty id here and then throws ArgumentNullException.
            Log.Trace(string.Format("Start method SplitOrderBetweenCashRegisters from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, splitOperationId));
            // Credentials are checked before the order, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Only the default service, whose extensionPoint equals ExtensionPoints.None, may
            // split orders. A service with any other extension point gets
            // InvalidOperationException before any order or user is resolved.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");

            // The order source is resolved before entering the PreventDisposing scope, so a
            // failure here throws without that scope ever being opened.
            var src = GetOrderSource(order);
            // The using statement disposes the scope returned by PreventDisposing when the block
            // exits, whether by return or by exception, so everything inside runs under that
            // scope.
            using (PreventDisposing())
            {
                // The user is resolved from credentials inside the scope and after the order
                // source, so a credentials failure surfaces only once GetOrderSource has returned.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
                var projector = new IxteMex.Api.V10Preview2.Data.Projector();
                // ToList forces the projection to run now, inside the using block; a lazy Select
                // returned as is would run the projector only after the scope had been disposed.
                // It also gives the Count used in the End trace. For example, a split into two
                // orders yields a list of two projected orders and logs "with 2 items".
                var results = SplitOrderBetweenCashRegisters(user, src).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method SplitOrderBetweenCashRegisters from plugin “{0}” with {1} items ({2})", plugin.Name, results.Count, splitOperationId));
                return results;
            }
        }

        /// <summary>
        /// Asks whether an order must be split before it is paid, returning the internal
        /// CheckSplitResultDto as it comes rather than projecting it. Unlike the split itself it
        /// takes no credentials, so no user is resolved.
        /// </summary>
        IxteMex.Api.Data.DataTransferObjects.CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            var needToSplitOperationId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("NeedToSplitOrderBeforePayment", eventAttributes);
            Log.Trace(string.Format("Start method NeedToSplitOrderBeforePayment from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, needToSplitOperationId));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Same rule as the split: only the default operation service may ask. The check comes
            // after the null check, so a null order reports ArgumentNullException first.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");

            var src = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
                var result = NeedToSplitOrderBeforePayment(src);
                // The End trace formats the result with its ToString, so what the log shows
                // depends on that type.
                Log.Trace(string.Format("End method NeedToSplitOrderBeforePayment from plugin “{0}” with {1} ({2})", plugin.Name, result, needToSplitOperationId));
                return result;
            }
        }

        /// <summary>
        /// Lists the payment types that can be paid out on a user, projected into the V10Preview2
        /// payment type. It has no arguments and no extension point check, so it runs the same way
        /// from any operation service.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            var getpaymentTypesToPayOutOnUserId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("GetPaymentTypesToPayOutOnUser", eventAttributes);
            Log.Trace(string.Format("Start method GetPaymentTypesToPayOutOnUser from plugin “{0}” ({1})", plugin.Name, getpaymentTypesToPayOutOnUserId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
                var projector = new IxteMex.Api.V10Preview2.Data.Projector();
                // As in the split, ToList materializes the projected list inside the scope and
                // supplies the item count for the End trace; an empty internal result gives an
                // empty list and logs "with 0 items".
                var paymentTypes = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetPaymentTypesToPayOutOnUser from plugin “{0}” with {1} items ({2})", plugin.Name, paymentTypes.Count, getpaymentTypesToPayOutOnUserId));
                return paymentTypes;
            }
        }

        /// <summary>
        /// Returns whether the user behind credentials may edit the order, as the internal
        /// CheckCanEditOrder decides. It validates both arguments like the split but has no
        /// extension point check, so it also runs from a notification handler's service.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
        {
            var checkCanEditOrderId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("CheckCanEditOrder", eventAttributes);
            Log.Trace(string.Format("Start method CheckCanEditOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, checkCanEditOrderId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // The order source is resolved outside the scope and the user inside it, the same
            // order of steps as in SplitOrderBetweenCashRegisters.
            var src = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
                var result = CheckCanEditOrder(user, src);
                Log.Trace(string.Format("End method CheckCanEditOrder from plugin “{0}” with {1} ({2})", plugin.Name, result, checkCanEditOrderId));
                return result;
            }
        }

        /// <summary>
        /// Checks the given product-and-size amounts against stop-list selling restrictions for the
        /// user behind credentials, and returns the internal ProductsSellingRestrictions result
        /// directly.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
        {
            var checkStopListProductsSellingRestrictionsId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("CheckStopListProductsSellingRestrictions", eventAttributes);
            // The dictionary is written into the trace through string.Format, so the log shows the
            // dictionary's ToString text, which is its type name, rather than its entries.
            Log.Trace(string.Format("Start method CheckStopListProductsSellingRestrictions from plugin “{0}” with argument(s) productsAndAmount=\"{1}\" ({2})", plugin.Name, productsAndAmount, checkStopListProductsSellingRestrictionsId));
            // Only credentials is checked here; productsAndAmount reaches the internal call as
            // given, whether empty or not.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
                var result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);
                Log.Trace(string.Format("End method CheckStopListProductsSellingRestrictions from plugin “{0}” with {1} ({2})", plugin.Name, result, checkStopListProductsSellingRestrictionsId));
                return result;
            }
        }

        /// <summary>
        /// Registers a plugin payment processor together with its return-without-order flag and
        /// fiscal payment type group, and hands back a disposable wrapping the internal
        /// registration handle. The processor is required and the plugin must pass the license bit
        /// test below.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            var registerPaymentSystemId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterPaymentSystem", eventAttributes);
            Log.Trace(string.Format("Start method RegisterPaymentSystem from plugin “{0}” with argument(s) paymentProcessor=\"{1}\" canProcessPaymentReturnWithoutOrder=\"{2}\" fiscalPaymentTypeGroup=\"{3}\" ({4})", plugin.Name, paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup, registerPaymentSystemId));
            if (paymentProcessor == null)
                throw new ArgumentNullException(nameof(paymentProcessor));
            // AllowedOperations is read as an integer bit set and only its lowest bit is tested. A
            // value of 3 gives 3 & 1 = 1 and passes, while 2 gives 2 & 1 = 0 and throws
            // LicenseRestrictionException. This is the only license check in this file, and it
            // runs after the null check, so a null processor reports ArgumentNullException first.
            if (((int)plugin.AllowedOperations & 1) == 0)
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
                // The internal handle is passed to plugin.AddResource and then wrapped. The caller
                // never receives the handle itself, only the RemotableDisposable around it.
                var handle = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                // The End trace logs the wrapper's ToString, not the internal handle.
                Log.Trace(string.Format("End method RegisterPaymentSystem from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerPaymentSystemId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Registers a plugin cash register factory and returns a RemotableDisposable over the
        /// internal handle. The only check is that the factory is non-null; there is no license or
        /// extension point condition.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
        {
            var registerCashRegisterFactoryId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory", eventAttributes);
            Log.Trace(string.Format("Start method RegisterCashRegisterFactory from plugin “{0}” with argument(s) cashRegisterFactory=\"{1}\" ({2})", plugin.Name, cashRegisterFactory, registerCashRegisterFactoryId));
            if (cashRegisterFactory == null)
                throw new ArgumentNullException(nameof(cashRegisterFactory));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
                // Same handle sequence as RegisterPaymentSystem: internal registration, then
                // plugin.AddResource, then the wrapper returned to the caller.
                var handle = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterCashRegisterFactory from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerCashRegisterFactoryId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Registers a plugin scale factory with the same steps as RegisterCashRegisterFactory:
        /// null check, internal registration, plugin.AddResource on the handle, and a
        /// RemotableDisposable returned.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
        {
            var registerScaleFactoryId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterScaleFactory", eventAttributes);
            Log.Trace(string.Format("Start method RegisterScaleFactory from plugin “{0}” with argument(s) scaleFactory=\"{1}\" ({2})", plugin.Name, scaleFactory, registerScaleFactoryId));
            if (scaleFactory == null)
                throw new ArgumentNullException(nameof(scaleFactory));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
                var handle = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterScaleFactory from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerScaleFactoryId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Registers a plugin cheque task processor. The processor object is passed to the internal
        /// overload as received, with no callback adapter, unlike the members that take
        /// IRemotableFunc callbacks.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
        {
            var registerChequeTaskProcessorId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor", eventAttributes);
            Log.Trace(string.Format("Start method RegisterChequeTaskProcessor from plugin “{0}” with argument(s) chequeTaskProcessor=\"{1}\" ({2})", plugin.Name, chequeTaskProcessor, registerChequeTaskProcessorId));
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException(nameof(chequeTaskProcessor));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
                var handle = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterChequeTaskProcessor from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerChequeTaskProcessorId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Registers a courier services provider by id, with a callback that lists services as
        /// pairs of id and name. Both the id and the callback must be non-null; an empty id string
        /// passes this check.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<(Guid id, string name)[]> getServicesCallback)
        {
            var registerExternalCourierServicesProviderId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", eventAttributes);
            Log.Trace(string.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" ({3})", plugin.Name, providerId, getServicesCallback, registerExternalCourierServicesProviderId));
            if (providerId == null)
                throw new ArgumentNullException(nameof(providerId));
            if (getServicesCallback == null)
                throw new ArgumentNullException(nameof(getServicesCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                // The remote callback is not handed on directly. It goes through
                // Helpers.RemotableCallbackHelper.InvokeRemotable, and the internal overload
                // receives what that helper returns.
                var handle = RegisterExternalCourierServicesProvider(providerId, Helpers.RemotableCallbackHelper.InvokeRemotable(getServicesCallback));
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerExternalCourierServicesProviderId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Richer overload of the courier provider registration. Its services callback also
        /// reports, per service, whether it has a delivery offer chooser dialog, a bitmap and a
        /// description. A second callback takes a delivery point, a courier service id and a view
        /// manager, and returns the dialog result.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<(Guid id, string name, bool hasDeliveryOfferChooserDialog, byte[] bitmap, string description)[]> getServicesCallback, IRemotableFunc<(IxteMex.Api.Data.Brd.DeliveryPoint deliveryPoint, Guid courierServiceId, IViewManager viewManager), IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
        {
            var registerExternalCourierServicesProviderId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            // Both overloads record the metric under the same name, so metric data does not tell
            // them apart. Only the Start trace, which lists getOfferCallback here, shows which
            // overload was called.
            BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", eventAttributes);
            Log.Trace(string.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" getOfferCallback=\"{3}\" ({4})", plugin.Name, providerId, getServicesCallback, getOfferCallback, registerExternalCourierServicesProviderId));
            // The three arguments are checked in declaration order. With several nulls, the
            // exception names the first of providerId, getServicesCallback and getOfferCallback
            // that is null.
            if (providerId == null)
                throw new ArgumentNullException(nameof(providerId));
            if (getServicesCallback == null)
                throw new ArgumentNullException(nameof(getServicesCallback));
            if (getOfferCallback == null)
                throw new ArgumentNullException(nameof(getOfferCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                // Each callback is adapted separately through InvokeRemotable before the internal
                // registration, which returns a single handle.
                var handle = RegisterExternalCourierServicesProvider(providerId, Helpers.RemotableCallbackHelper.InvokeRemotable(getServicesCallback), Helpers.RemotableCallbackHelper.InvokeRemotable(getOfferCallback));
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerExternalCourierServicesProviderId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Registers an address search callback that takes a string and returns an array of address
        /// tuples. Each tuple holds street parts, decimal latitude and longitude, a unique id, and
        /// a nested tuple of locality fields with an optional geo name id.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(IRemotableFunc<string, (string street, string building, string housing, string corpus, decimal latitude, decimal longitude, string uniqueId, (string city, string settlement, string region, string area, string country, string postCode, int? geoNameId))[]> getAddressesCallback)
        {
            var registerExternalAddressSearchProviderId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterExternalAddressSearchProvider", eventAttributes);
            Log.Trace(string.Format("Start method RegisterExternalAddressSearchProvider from plugin “{0}” with argument(s) getAddressesCallback=\"{1}\" ({2})", plugin.Name, getAddressesCallback, registerExternalAddressSearchProviderId));
            if (getAddressesCallback == null)
                throw new ArgumentNullException(nameof(getAddressesCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
                // Same adaptation as the courier providers: the callback is passed through
                // InvokeRemotable, and the resulting handle goes to plugin.AddResource and is
                // wrapped for the caller.
                var handle = RegisterExternalAddressSearchProvider(Helpers.RemotableCallbackHelper.InvokeRemotable(getAddressesCallback));
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterExternalAddressSearchProvider from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerExternalAddressSearchProviderId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Registers a callback that maps a string to an ExternalCompanyInfo. Only a null callback
        /// is rejected.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IRemotableFunc<string, IxteMex.Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
        {
            var registerExternalCompanyInfoSearchProviderId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterExternalCompanyInfoSearchProvider", eventAttributes);
            Log.Trace(string.Format("Start method RegisterExternalCompanyInfoSearchProvider from plugin “{0}” with argument(s) getCompanyInfoCallback=\"{1}\" ({2})", plugin.Name, getCompanyInfoCallback, registerExternalCompanyInfoSearchProviderId));
            if (getCompanyInfoCallback == null)
                throw new ArgumentNullException(nameof(getCompanyInfoCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
                var handle = RegisterExternalCompanyInfoSearchProvider(Helpers.RemotableCallbackHelper.InvokeRemotable(getCompanyInfoCallback));
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterExternalCompanyInfoSearchProvider from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerExternalCompanyInfoSearchProviderId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Registers a callback that maps a delivery order to a web delivery restrictions
        /// CheckConditionResult. The parameter is named handler, so the null check and the trace
        /// use that name.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider(IRemotableFunc<IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler)
        {
            var registerWebDeliveryRestrictionsProviderId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterWebDeliveryRestrictionsProvider", eventAttributes);
            Log.Trace(string.Format("Start method RegisterWebDeliveryRestrictionsProvider from plugin “{0}” with argument(s) handler=\"{1}\" ({2})", plugin.Name, handler, registerWebDeliveryRestrictionsProviderId));
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterWebDeliveryRestrictionsProvider operation", plugin.Name);
                var handle = RegisterWebDeliveryRestrictionsProvider(Helpers.RemotableCallbackHelper.InvokeRemotable(handler));
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterWebDeliveryRestrictionsProvider from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerWebDeliveryRestrictionsProviderId));
                return remotableResult;
            }
        }

        /// <summary>
        /// Registers an identifier code handler. Like RegisterChequeTaskProcessor, it passes the
        /// remotable handler object to the internal overload without InvokeRemotable, then follows
        /// the usual handle steps.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler)
        {
            var registerIdentifierCodeHandlerId = Guid.NewGuid();
            var eventAttributes = new Dictionary<string, object>
            {
                ["ApiVersion"] = "V10Preview2",
                ["Plugin.name"] = plugin.Name,
                ["Plugin.version"] = plugin.Version
            };

            BrarovoMetrics.RecordWithTags("RegisterIdentifierCodeHandler", eventAttributes);
            Log.Trace(string.Format("Start method RegisterIdentifierCodeHandler from plugin “{0}” with argument(s) handler=\"{1}\" ({2})", plugin.Name, handler, registerIdentifierCodeHandlerId));
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", plugin.Name);
                // If the internal registration throws, no handle reaches plugin.AddResource and
                // nothing is returned, but the PreventDisposing scope is still disposed on the way
                // out.
                var handle = RegisterIdentifierCodeHandler(handler);
                plugin.AddResource(handle);
                var remotableResult = new RemotableDisposable(handle);
                Log.Trace(string.Format("End method RegisterIdentifierCodeHandler from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, registerIdentifierCodeHandlerId));
                return remotableResult;
            }
        }
    }
}
