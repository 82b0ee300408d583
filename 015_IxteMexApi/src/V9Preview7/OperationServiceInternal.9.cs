/*
 * Implements the V9Preview7 operation-service calls that a plugin reaches through the
 * IOperationServiceInternal interface. Each call is an explicit-interface wrapper around a
 * same-named overload that works on internal types. Every wrapper follows one pipeline: record a
 * tagged metric and a start trace under a fresh trace id, validate arguments, translate API
 * objects into internal sources, hold the guard returned by PreventDisposing, resolve the user
 * when credentials are given, run the overload, then log the end and return. Query wrappers
 * project internal results into API objects with a new Projector. Registration wrappers add the
 * created object to the plugin's resources and return it wrapped in a RemotableDisposable.
 */
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview7.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.V9Preview7 {

    /// <summary>
    /// Service that provide operations of front
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Splits an order between cash registers on behalf of a user. The order is checked and
        /// resolved to its internal source, and the credentials become a user. Each internal order
        /// the overload yields is projected back into an IOrder, so the list has one entry per
        /// piece the overload returns, possibly none.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order,
            ICredentials credentials)
        {
            Projector projector;
            // A fresh id per call ties the start and end trace lines together. It is used only in
            // log text, so two concurrent calls from the same plugin can be told apart in the
            // trace.
            var traceOperationId = Guid.NewGuid();
            // The metric is recorded before any argument check, so calls that later throw for a
            // null argument or a wrong extension point are still counted under this method name.
            BrarovoMetrics.RecordWithTags("SplitOrderBetweenCashRegisters",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // order?.Id is used because this trace runs before the null check. A null order is
            // logged with an empty id and then rejected below.
            Log.Trace(
                $"Start method SplitOrderBetweenCashRegisters from plugin “{(plugin.Name)}” with argument(s) order=\"{(order?.Id)}\" ({traceOperationId})");
            // Credentials are checked before the order, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Only an operation service whose extensionPoint is None may run this call. An
            // instance bound to any other extension point throws InvalidOperationException before
            // the order is resolved or the guard is taken.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
            // The order is resolved before PreventDisposing is entered, so any exception from
            // GetOrderSource leaves without the guard having been taken.
            var orderSource = GetOrderSource(order);
            // The using declaration keeps the guard alive until the method returns or throws, so
            // the user lookup, the overload and the projection below all run while it is held.
            using var readLock = PreventDisposing();
            // Credentials are turned into a user inside the guard, after the order source has
            // already been resolved outside it.
            var user = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation",
                plugin.Name);
            projector = new Projector();
            // ToList forces the lazy Select to run here, while the guard is still held. Returning
            // the unevaluated query would defer every CreateFrom call to the caller's enumeration,
            // after the guard was released. It also supplies result.Count for the end trace.
            var result = SplitOrderBetweenCashRegisters(user, orderSource).Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            Log.Trace(
                $"End method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with {result.Count} items ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Asks whether an order must be split before payment. Unlike the split call, it takes no
        /// credentials and resolves no user, but it keeps the same extension-point restriction. The
        /// CheckSplitResultDto from the overload is returned as is, with no projection.
        /// </summary>
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("NeedToSplitOrderBeforePayment",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method NeedToSplitOrderBeforePayment from plugin “{(plugin.Name)}” with argument(s) order=\"{(order?.Id)}\" ({traceOperationId})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");
            var orderSource = GetOrderSource(order);
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation",
                plugin.Name);
            var result = NeedToSplitOrderBeforePayment(orderSource);
            // The end trace interpolates the result object, so what it shows depends on the string
            // form of CheckSplitResultDto.
            Log.Trace(
                            $"End method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Takes no arguments, so there is nothing to validate or resolve and no user is involved.
        /// The guard is taken right after the start trace, and each payment type from the overload
        /// is projected into an IPaymentType while it is held.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            Projector projector;
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPaymentTypesToPayOutOnUser",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method GetPaymentTypesToPayOutOnUser from plugin “{(plugin.Name)}” ({traceOperationId})");
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation",
                plugin.Name);
            projector = new Projector();
            var result = GetPaymentTypesToPayOutOnUser().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            Log.Trace(
                $"End method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” with {result.Count} items ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Reports whether the credentialed user may edit the order. It does the same null checks
        /// and order resolution as the split call, but it has no extension-point check, so
        /// operation services bound to an extension point may call it too.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckCanEditOrder",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method CheckCanEditOrder from plugin “{(plugin.Name)}” with argument(s) order=\"{(order?.Id)}\" ({traceOperationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            var orderSource = GetOrderSource(order);
            using var readLock = PreventDisposing();
            var user = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation",
                plugin.Name);
            var result = CheckCanEditOrder(user, orderSource);
            Log.Trace(
                $"End method CheckCanEditOrder from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Checks stop-list selling restrictions for products and their amounts on behalf of a
        /// user. Only credentials are null-checked here, and productsAndAmount goes to the overload
        /// as given.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(
            Dictionary<Data.Assortment.ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckStopListProductsSellingRestrictions",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // The start trace interpolates the dictionary object itself, so it records the
            // dictionary's string form rather than its entries.
            Log.Trace(
                $"Start method CheckStopListProductsSellingRestrictions from plugin “{(plugin.Name)}” with argument(s) productsAndAmount=\"{(productsAndAmount)}\" ({traceOperationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            using var readLock = PreventDisposing();
            var user = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation",
                plugin.Name);
            var result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);
            Log.Trace(
                $"End method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Registers a payment processor for the plugin, together with whether it can process a
        /// payment return without an order and which fiscal payment type group applies. It is the
        /// only registration here gated by the plugin's allowed operations.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor,
            bool canProcessPaymentReturnWithoutOrder,
            FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterPaymentSystem",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterPaymentSystem from plugin “{(plugin.Name)}” with argument(s) paymentProcessor=\"{(paymentProcessor)}\" canProcessPaymentReturnWithoutOrder=\"{(canProcessPaymentReturnWithoutOrder)}\" fiscalPaymentTypeGroup=\"{(fiscalPaymentTypeGroup)}\" ({traceOperationId})");
            if (paymentProcessor == null)
                throw new ArgumentNullException(nameof(paymentProcessor));
            // AllowedOperations is a flag set, and masking it with RegisterPaymentSystem leaves
            // zero when that bit is clear. For example, a plugin whose flags hold only other
            // operations yields 0 and gets LicenseRestrictionException before the guard is taken
            // or anything is registered.
            if ((plugin.AllowedOperations & OperationFlags.RegisterPaymentSystem) == 0)
                throw new Exceptions.LicenseRestrictionException(
                    $"Method “RegisterPaymentSystem” isn't licensed.");
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation",
                plugin.Name);
            // The overload returns the registration object. It is first added to the plugin's
            // resources and then wrapped for the caller, so the plugin and the returned
            // IDisposable both refer to the same object.
            var marshalByRefObject = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
            plugin.AddResource(marshalByRefObject);
            // RemotableDisposable wraps the registration so the caller receives an IDisposable.
            // The end trace logs this wrapper, not the registered object.
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterPaymentSystem from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Registers a cash-register factory with the same steps as the payment-system
        /// registration, minus the license check: null check, guard, overload, AddResource, then
        /// the wrapper.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(
            RemotableCashRegisterFactory cashRegisterFactory)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterCashRegisterFactory from plugin “{(plugin.Name)}” with argument(s) cashRegisterFactory=\"{(cashRegisterFactory)}\" ({traceOperationId})");
            if (cashRegisterFactory == null)
                throw new ArgumentNullException(nameof(cashRegisterFactory));
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation",
                plugin.Name);
            var marshalByRefObject = RegisterCashRegisterFactory(cashRegisterFactory);
            plugin.AddResource(marshalByRefObject);
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterCashRegisterFactory from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Uses the same registration pipeline for a scale factory. The only precondition is a
        /// non-null factory.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(
            RemotableScaleFactory scaleFactory)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterScaleFactory",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterScaleFactory from plugin “{(plugin.Name)}” with argument(s) scaleFactory=\"{(scaleFactory)}\" ({traceOperationId})");
            if (scaleFactory == null)
                throw new ArgumentNullException(nameof(scaleFactory));
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation",
                plugin.Name);
            var marshalByRefObject = RegisterScaleFactory(scaleFactory);
            plugin.AddResource(marshalByRefObject);
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterScaleFactory from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }
        
        /// <summary>
        /// Uses the same registration pipeline for a cheque task processor, also with no license
        /// check.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(
            RemotableChequeTaskProcessor chequeTaskProcessor)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterChequeTaskProcessor from plugin “{(plugin.Name)}” with argument(s) chequeTaskProcessor=\"{(chequeTaskProcessor)}\" ({traceOperationId})");
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException(nameof(chequeTaskProcessor));
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation",
                plugin.Name);
            var marshalByRefObject = RegisterChequeTaskProcessor(chequeTaskProcessor);
            plugin.AddResource(marshalByRefObject);
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Registers an external courier-services provider under providerId, with a callback that
        /// lists services as id and name pairs. Both arguments must be non-null. providerId is
        /// checked only for null, so an empty string is passed on to the overload.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(
            String providerId,
            RemotableFunc<(System.Guid id, string name)[]> getServicesCallback)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterExternalCourierServicesProvider from plugin “{(plugin.Name)}” with argument(s) providerId=\"{(providerId)}\" getServicesCallback=\"{(getServicesCallback)}\" ({traceOperationId})");
            if (providerId == null)
                throw new ArgumentNullException(nameof(providerId));
            if (getServicesCallback == null)
                throw new ArgumentNullException(nameof(getServicesCallback));
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation",
                plugin.Name);
            var marshalByRefObject = RegisterExternalCourierServicesProvider(providerId, getServicesCallback);
            plugin.AddResource(marshalByRefObject);
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Richer overload of the courier registration. Its services callback also returns
        /// take-away, image and connection fields, and a second callback chooses a delivery offer
        /// from a customer point, a session id and a view manager. All three arguments are
        /// null-checked in parameter order.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(
            String providerId,
            RemotableFunc<(System.Guid id, string name, bool takeAway, byte[] image, string connectionId)[]>
                getServicesCallback,
            RemotableFunc<(DeliveryPoint customerPoint, Guid sessionId, Api.UI.IViewManager viewManager),
                DeliveryOfferChooserDialogResult> getOfferCallback)
        {
            var traceOperationId = Guid.NewGuid();
            // Both courier overloads record under the same metric name and tags, so metrics alone
            // cannot tell which overload a plugin called. Only the start trace differs, by also
            // listing getOfferCallback.
            BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterExternalCourierServicesProvider from plugin “{(plugin.Name)}” with argument(s) providerId=\"{(providerId)}\" getServicesCallback=\"{(getServicesCallback)}\" getOfferCallback=\"{(getOfferCallback)}\" ({traceOperationId})");
            if (providerId == null)
                throw new ArgumentNullException(nameof(providerId));
            if (getServicesCallback == null)
                throw new ArgumentNullException(nameof(getServicesCallback));
            if (getOfferCallback == null)
                throw new ArgumentNullException(nameof(getOfferCallback));
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation",
                plugin.Name);
            var marshalByRefObject = RegisterExternalCourierServicesProvider(providerId,
                getServicesCallback,
                getOfferCallback);
            plugin.AddResource(marshalByRefObject);
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Registers a callback that maps a string to an array of address tuples with region, city,
        /// coordinates, house number and street details. The callback is only null-checked here and
        /// is passed to the overload unchanged.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(
            RemotableFunc<string, (string country, string region, string district, string city, decimal latitude, decimal longitude, String houseNumber, (string city, string cityType, string street, string streetType, String housing, String building, Int32? flat))[]> getAddressesCallback)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalAddressSearchProvider",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterExternalAddressSearchProvider from plugin “{(plugin.Name)}” with argument(s) getAddressesCallback=\"{(getAddressesCallback)}\" ({traceOperationId})");
            if (getAddressesCallback == null)
                throw new ArgumentNullException(nameof(getAddressesCallback));
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation",
                plugin.Name);
            var marshalByRefObject = RegisterExternalAddressSearchProvider(getAddressesCallback);
            plugin.AddResource(marshalByRefObject);
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Registers a callback that maps a string to an ExternalCompanyInfo, following the same
        /// registration pipeline.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(
            RemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterExternalCompanyInfoSearchProvider",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterExternalCompanyInfoSearchProvider from plugin “{(plugin.Name)}” with argument(s) getCompanyInfoCallback=\"{(getCompanyInfoCallback)}\" ({traceOperationId})");
            if (getCompanyInfoCallback == null)
                throw new ArgumentNullException(nameof(getCompanyInfoCallback));
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation",
                plugin.Name);
            var marshalByRefObject = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback);
            plugin.AddResource(marshalByRefObject);
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Registers an identifier-code handler through the same pipeline. The start trace logs the
        /// handler by its string form.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(
            RemotableIdentifierCodeHandler handler)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterIdentifierCodeHandler",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method RegisterIdentifierCodeHandler from plugin “{(plugin.Name)}” with argument(s) handler=\"{(handler)}\" ({traceOperationId})");
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation",
                plugin.Name);
            var marshalByRefObject = RegisterIdentifierCodeHandler(handler);
            plugin.AddResource(marshalByRefObject);
            var result = new RemotableDisposable(marshalByRefObject);
            Log.Trace(
                            $"End method RegisterIdentifierCodeHandler from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }

        /// <summary>
        /// Answers whether a product may be paid with a payment type. No credentials are needed.
        /// The product is null-checked before the payment type, and both are resolved to internal
        /// sources before the guard is taken.
        /// </summary>
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            var traceOperationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9Preview7" },
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                $"Start method CanProductBePaidWithPaymentType from plugin “{(plugin.Name)}” with argument(s) product=\"{(product?.Id)}\" paymentType=\"{(paymentType?.Id)}\" ({traceOperationId})");
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            // The overload receives these internal sources, not the API objects the plugin passed,
            // and they are resolved in this order.
            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using var readLock = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation",
                plugin.Name);
            var result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
            Log.Trace(
                $"End method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with {result} ({traceOperationId})");
            return result;
        }
    }
}
