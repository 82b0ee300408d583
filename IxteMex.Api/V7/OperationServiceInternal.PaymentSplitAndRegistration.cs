extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;
using log4net;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Helpers;
using Brarovo.Telemetry;

using ExtensionPoints = IxteMex.Api.ExtensionPoints;
using IFrontPlugin = IxteMexApiV7::IxteMex.Api.Data.Security.IPlugin;
using IProduct = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Pays the order on behalf of the user in the credentials. Arguments are checked first,
        /// then the licence, then the extension point, so a call that fails any of them never
        /// reaches metrics or the payment itself.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        void IOperationServiceInternal.PayOrder([NotNull] ICredentials credentials, [NotNull] IOrder order, ChequeAdditionalInfo chequeAdditionalInfo) {
            // Read the trace level once, so the start and end traces of this call agree even if
            // the level changes while it runs.
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The guid ties a start trace to its end trace when calls from several plugins
            // interleave. It is only generated when tracing is on, so no Guid is allocated
            // otherwise.
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            // This runs before the null checks, which is why it reads order?.Id. A null order then
            // shows up in the trace instead of throwing here, before the proper
            // ArgumentNullException.
            if (shouldTrace)
                Log.Trace($"Start method PayOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({guid})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // AllowedOperations is a flag set. A zero result means this plugin's licence does not
            // include PayOrder.
            if ((plugin.AllowedOperations & AllowedOperations.PayOrder) == 0)
                throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");

            // Only the default operation service may pay. An instance handed to a notification
            // event handler carries a different extension point and is rejected here.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");

            // The plugin-side order is resolved to its server entity before PreventDisposing, so
            // an order that cannot be resolved fails without recording a metric.
            var baseOrderEntity = GetOrderSource(order);

            // Keeps this service from being disposed while the operation runs. Everything that
            // uses the plugin's objects or records usage stays inside this block.
            using (PreventDisposing()) {
                // One usage sample per accepted call, tagged with API version, plugin name and
                // plugin version.
                BrarovoMetrics.RecordWithTags("brarovo.api.pay_order",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                // Credentials are turned into a user only after the licence and extension point
                // checks have passed.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);

                PayOrder(user, baseOrderEntity, chequeAdditionalInfo);

                // There is no end trace when PayOrder throws. A start trace without a matching end
                // trace for the same guid marks a failed call.
                if (shouldTrace)
                    Log.Trace("End method PayOrder from plugin “" + plugin.Name + "” (" + guid + ")");
            }
        }
#endif

        /// <summary>
        /// Splits the order between cash registers and returns the resulting orders projected to
        /// the API model. No licence flag is checked here, only the arguments and the extension
        /// point.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters([NotNull] ICredentials credentials, [NotNull] IOrder order) {
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");

            // Resolved before PreventDisposing, as in PayOrder.
            var baseOrderEntity = GetOrderSource(order);

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.split_order_between_cash_registers",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);

                // A new projector is created for each call, so projections from different calls
                // are never shared.
                var projector = new Projector();
                // ToList materialises the projection while still inside the PreventDisposing
                // block. It also gives the Count used by the end trace.
                var result = SplitOrderBetweenCashRegisters(user, baseOrderEntity).Select(e => projector.CreateFrom(e)).ToList();

                if (shouldTrace)
                    Log.Trace($"End method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with {result.Count} items ({guid})");

                return result;
            }
        }
#endif

        /// <summary>
        /// Asks whether the order has to be split before it can be paid. It takes no credentials
        /// and needs no user, but it is still refused from a notification event handler's service.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment([NotNull] IOrder order) {
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");

            var baseOrderEntity = GetOrderSource(order);

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.need_to_split_order_before_payment",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                // The result is returned unchanged. The end trace relies on its ToString.
                var result = NeedToSplitOrderBeforePayment(baseOrderEntity);

                if (shouldTrace)
                    Log.Trace($"End method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with {result} ({guid})");

                return result;
            }
        }
#endif

        // IPaymentsManipulationOperations

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser() {
            // Takes no arguments, so only the trace and metric steps surround the call. There is
            // no licence or extension point check.
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace("Start method GetPaymentTypesToPayOutOnUser from plugin “" + plugin.Name + "” (" + guid + ")");

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_pay_out_on_user",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                // Each payment type is projected and the list is materialised before leaving the
                // block.
                var projector = new Projector();
                var result = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();

                if (shouldTrace)
                    Log.Trace($"End method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” with {result.Count} items ({guid})");

                return result;
            }
        }
#endif

        // IOrderAccessOperations

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        bool IOperationServiceInternal.CheckCanEditOrder([NotNull] ICredentials credentials, [NotNull] IOrder order) {
            // Reports whether the user in the credentials may edit the order. There is no
            // extension point check here, so a notification event handler's service may call it
            // too.
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method CheckCanEditOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var baseOrderEntity = GetOrderSource(order);

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.check_can_edit_order",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                // GetUser runs inside the block, after the metric has been recorded, and is passed
                // straight to the check.
                var result = CheckCanEditOrder(GetUser(credentials), baseOrderEntity);

                if (shouldTrace)
                    Log.Trace($"End method CheckCanEditOrder from plugin “{plugin.Name}” with {result} ({guid})");

                return result;
            }
        }
#endif

        // IProductSellingOperations

        ProductsSellingRestrictions IOperationServiceInternal.CheckProductsSellingRestrictions(ICredentials credentials, Dictionary<IProduct, decimal> productsAndAmount) {
            // Checks selling restrictions for products and their amounts on behalf of the user.
            // Only the credentials are checked for null before the call.
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            // The dictionary is traced through its ToString, not its contents.
            if (shouldTrace)
                Log.Trace($"Start method CheckProductsSellingRestrictions from plugin “{plugin.Name}” with argument(s) productsAndAmount=\"{productsAndAmount}\" ({guid})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.check_products_selling_restrictions",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                // The user is resolved after the metric is recorded, so a failed credential lookup
                // still counts as a call.
                var user = GetUser(credentials);

                var result = CheckProductsSellingRestrictions(user, productsAndAmount);

                if (shouldTrace)
                    Log.Trace($"End method CheckProductsSellingRestrictions from plugin “{plugin.Name}” with {result} ({guid})");

                return result;
            }
        }

        // Operations on plugin resources

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(IPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder) {
            // Registers a payment processor for this plugin. Both a null check and the
            // RegisterPaymentSystem licence flag must pass before anything is recorded.
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method RegisterPaymentSystem from plugin “{plugin.Name}” with argument(s) paymentProcessor=\"{paymentProcessor}\" canProcessPaymentReturnWithoutOrder=\"{canProcessPaymentReturnWithoutOrder}\" ({guid})");

            if (paymentProcessor == null)
                throw new ArgumentNullException(nameof(paymentProcessor));

            if ((plugin.AllowedOperations & AllowedOperations.RegisterPaymentSystem) == 0)
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_payment_system",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);

                // canProcessPaymentReturnWithoutOrder is passed through unchanged.
                var result = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder);

                // The plugin keeps the registration as its own resource, so it is tracked by the
                // plugin as well as through the handle returned below.
                plugin.AddResource(result);

                // The registration is wrapped in RemotableDisposable before being handed back, so
                // the plugin receives a disposable it can call across the remoting boundary to end
                // the registration.
                var disposable = new Api.Extensions.RemotableDisposable(result);

                if(shouldTrace)
                    Log.Trace($"End method RegisterPaymentSystem from plugin “{plugin.Name}” with {disposable} ({guid})");

                return disposable;
            }
        }
#endif

        /// <summary>
        /// Registers a cash register factory for this plugin. The steps are the same as
        /// RegisterPaymentSystem without a licence check: register, add it to the plugin's
        /// resources, then return a remotable handle.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory) {
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method RegisterCashRegisterFactory from plugin “{plugin.Name}” with argument(s) cashRegisterFactory=\"{cashRegisterFactory}\" ({guid})");

            if (cashRegisterFactory == null)
                throw new ArgumentNullException(nameof(cashRegisterFactory));

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_cash_register_factory",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);

                var result = RegisterCashRegisterFactory(cashRegisterFactory);

                // Added before the handle is created, so the plugin holds the registration even if
                // it never disposes the handle.
                plugin.AddResource(result);

                var disposable = new Api.Extensions.RemotableDisposable(result);

                if(shouldTrace)
                    Log.Trace($"End method RegisterCashRegisterFactory from plugin “{plugin.Name}” with {disposable} ({guid})");

                return disposable;
            }
        }
#endif

        /// <summary>
        /// Registers a scale factory, following the same register, add resource, wrap sequence.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        IDisposable IOperationServiceInternal.RegisterScaleFactory(IScaleFactory scaleFactory) {
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method RegisterScaleFactory from plugin “{plugin.Name}” with argument(s) scaleFactory=\"{scaleFactory}\" ({guid})");

            if (scaleFactory == null)
                throw new ArgumentNullException(nameof(scaleFactory));

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_scale_factory",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);

                var result = RegisterScaleFactory(scaleFactory);

                plugin.AddResource(result);

                var disposable = new Api.Extensions.RemotableDisposable(result);

                if (shouldTrace)
                    Log.Trace($"End method RegisterScaleFactory from plugin “{plugin.Name}” with {disposable} ({guid})");

                return disposable;
            }
        }
#endif

        /// <summary>
        /// Registers a cheque task processor, following the same register, add resource, wrap
        /// sequence.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor) {
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with argument(s) chequeTaskProcessor=\"{chequeTaskProcessor}\" ({guid})");

            if (chequeTaskProcessor == null)
                throw new ArgumentNullException(nameof(chequeTaskProcessor));

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_cheque_task_processor",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);

                var result = RegisterChequeTaskProcessor(chequeTaskProcessor);

                plugin.AddResource(result);

                var disposable = new Api.Extensions.RemotableDisposable(result);

                if (shouldTrace)
                    Log.Trace($"End method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with {disposable} ({guid})");

                return disposable;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        /// <summary>
        /// Registers a courier services provider under providerId. Its services are supplied by a
        /// callback that lives in the plugin.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<(Guid, string)[]> getServicesCallback) {
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s) providerId=\"{providerId}\" getServicesCallback=\"{getServicesCallback}\" ({guid})");

            // Only null is rejected. An empty providerId passes this check.
            if (providerId == null)
                throw new ArgumentNullException(nameof(providerId));

            if (getServicesCallback == null)
                throw new ArgumentNullException(nameof(getServicesCallback));

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);

                // The plugin's remotable callback is adapted by
                // RemotableCallbackHelper.InvokeRemotable before registration. Each time the
                // services are read, the callback supplies pairs of a Guid and a string.
                var result = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable(getServicesCallback));

                plugin.AddResource(result);

                var disposable = new Api.Extensions.RemotableDisposable(result);

                if (shouldTrace)
                    Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {disposable} ({guid})");

                return disposable;
            }
        }
#endif

        // ICheckingProductOperations

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.RegistrationReservesAndPreliminaryOrders.cs
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType([NotNull] IProduct product, [NotNull] IPaymentType paymentType) {
            // Checks whether the product may be paid with the payment type. No credentials,
            // licence or extension point checks apply.
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" paymentType=\"{paymentType?.Id}\" ({guid})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            // Both plugin-side objects are resolved to server entities before PreventDisposing, so
            // an unresolvable argument fails before any metric is recorded.
            var productEntity = GetProductSource(product);
            var paymentTypeEntity = GetPaymentTypeSource(paymentType);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.can_product_be_paid_with_payment_type",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                var result = CanProductBePaidWithPaymentType(productEntity, paymentTypeEntity);

                if (shouldTrace)
                    Log.Trace($"End method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with {result} ({guid})");

                return result;
            }
        }
#endif

        // IOrdersDeletingOperation

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        void IOperationServiceInternal.DeleteOrder([NotNull] ICredentials credentials, [NotNull] IOrder order) {
            // Deletes the order on behalf of the user. It is refused from a notification event
            // handler's service, and unlike PayOrder there is no licence flag check.
            bool shouldTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = shouldTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (shouldTrace)
                Log.Trace($"Start method DeleteOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");

            var baseOrderEntity = GetOrderSource(order);

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.delete_order",
                                            new Dictionary<string, object> {{"brarovo.api_version", "V7"},
                                                                            {"brarovo.plugin.name", plugin.Name},
                                                                            {"brarovo.plugin.version", plugin.Version}});
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);

                // Like PayOrder, it returns nothing. A thrown exception skips the end trace below.
                DeleteOrder(user, baseOrderEntity);

                if (shouldTrace)
                    Log.Trace("End method DeleteOrder from plugin “" + plugin.Name + "” (" + guid + ")");
            }
        }
#endif
    }
}
