extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using AssortmentDataTypes = IxteMexApiV8::IxteMex.Api.Data.Assortment;
using OrdersDataTypes = IxteMexApiV8::IxteMex.Api.Data.Orders;
using PaymentsDataTypes = IxteMexApiV8::IxteMex.Api.Data.Payments;
using SecurityDataTypes = IxteMexApiV8::IxteMex.Api.Data.Security;
using LicensableOperations = IxteMex.Api.Licensing.LicensableOperations;
using DataTransferObjectsTypes = IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using RemotingHelpers = IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        void IOperationServiceInternal.PrintTableReservedCheque(IxteMexApiV8::IxteMex.Api.Data.Brd.IReserve reserve, SecurityDataTypes.ICredentials credentials)
        {
            // The trace check is read once per call, so the start and end lines stay consistent
            // even if the log level changes mid-call. A fresh GUID ties the two lines together in
            // the log. With tracing off, the GUID is never created and parentUid is empty.
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            // The start line is written before the null checks, so it must tolerate a null
            // reserve. It then logs an empty Guid? instead of throwing.
            if (doTraceLogging) Log.Trace($"Start method PrintTableReservedCheque from plugin “{plugin.Name}” with argument(s) reserve=\"{(reserve is null ? default(System.Guid?) : reserve.Id)}\" ({parentUid})");
            // Credentials are checked before reserve, so a call with both null reports
            // credentials.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (reserve == null) throw new ArgumentNullException(nameof(reserve));
            // The reserve is resolved to its entity before the PreventDisposing scope opens, so a
            // resolution failure throws without recording a metric.
            IReserveEntity reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                // The metric is recorded before the user is resolved, so calls that then fail on
                // credentials are still counted.
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_table_reserved_cheque", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                PrintTableReservedCheque(userSource, reserveSource);
                // The end line is written only on normal return. A call that throws leaves a start
                // line with no matching end line for its GUID.
                if (doTraceLogging) Log.Trace($"End method PrintTableReservedCheque from plugin “{plugin.Name}” ({parentUid})");
            }
        }

        void IOperationServiceInternal.PayOrderAndPayOutOnUser(OrdersDataTypes.IOrder order, bool isPaymentLocal, PaymentsDataTypes.IPaymentType paymentType, decimal sum, SecurityDataTypes.ICredentials credentials, PaymentsDataTypes.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method PayOrderAndPayOutOnUser from plugin “{plugin.Name}” with argument(s) order=\"{(order is null ? default(System.Guid?) : order.Id)}\" isPaymentLocal=\"{isPaymentLocal}\" paymentType=\"{(paymentType is null ? default(System.Guid?) : paymentType.Id)}\" sum=\"{sum}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({parentUid})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            // Paying out to a user needs the PaymentExecuting licence flag. Any other set of
            // allowed operations is rejected here, before any order or payment type is resolved.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new Exceptions.LicenseRestrictionException("Method "+"“"+"PayOrderAndPayOutOnUser"+"”"+" isn't licensed.");
            }
            if (extensionPoint != default(ExtensionPoints))
            {
                // The extension-point check comes after the licence check, so an unlicensed plugin
                // gets LicenseRestrictionException even when it calls from a notification handler.
                // Only the default operation service, whose extensionPoint equals
                // default(ExtensionPoints), may pay an order.
                throw new InvalidOperationException(string.Format("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            // Order and payment type are both resolved before the guarded section, so an unknown
            // payment type fails before anything is paid.
            IBaseOrderEntity orderSource = GetOrderSource(order);
            IPaymentType paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.pay_order_and_pay_out_on_user", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                PayOrderAndPayOutOnUser(userSource, orderSource, isPaymentLocal, paymentTypeSource, sum, chequeAdditionalInfo);
                if (doTraceLogging) Log.Trace($"End method PayOrderAndPayOutOnUser from plugin “{plugin.Name}” ({parentUid})");
            }
        }

        void IOperationServiceInternal.PayOrder(OrdersDataTypes.IOrder order, bool isPaymentLocal, SecurityDataTypes.ICredentials credentials, PaymentsDataTypes.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method PayOrder from plugin “{plugin.Name}” with argument(s) order=\"{(order is null ? default(System.Guid?) : order.Id)}\" isPaymentLocal=\"{isPaymentLocal}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({parentUid})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            // Paying an order is allowed only for plugins licensed for PaymentExecuting.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new Exceptions.LicenseRestrictionException("Method "+"“"+"PayOrder"+"”"+" isn't licensed.");
            }
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException(string.Format("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.pay_order", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
                PayOrder(userSource, orderSource, isPaymentLocal, chequeAdditionalInfo);
                if (doTraceLogging) Log.Trace($"End method PayOrder from plugin “{plugin.Name}” ({parentUid})");
            }
        }

        OrdersDataTypes.IOrder IOperationServiceInternal.StornoOrder(OrdersDataTypes.IOrder order, SecurityDataTypes.ICredentials credentials, PaymentsDataTypes.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method StornoOrder from plugin “{plugin.Name}” with argument(s) order=\"{(order is null ? default(System.Guid?) : order.Id)}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({parentUid})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            // Cancelling an order is licence-checked the same way as paying one.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new Exceptions.LicenseRestrictionException("Method "+"“"+"StornoOrder"+"”"+" isn't licensed.");
            }
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException(string.Format("Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.storno_order", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
                // The cancelled order is projected into the API data type inside the
                // PreventDisposing scope, so the plugin receives a projected IOrder as the result.
                OrdersDataTypes.IOrder result = new Data.Projector().CreateFrom(StornoOrder(userSource, orderSource, chequeAdditionalInfo));
                if (doTraceLogging) Log.Trace($"End method StornoOrder from plugin “{plugin.Name}” with {result} ({parentUid})");
                return result;
            }
        }

#if REPEAT_OF_OperationServiceInternal_SplitOrderBetweenCashRegisters // a repeat: OperationServiceInternal.SplitOrderBetweenCashRegisters is built in OperationServiceInternal.SplitOrderAndEditChecks.cs
        IReadOnlyList<OrdersDataTypes.IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(OrdersDataTypes.IOrder order, SecurityDataTypes.ICredentials credentials)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with argument(s) order=\"{(order is null ? default(System.Guid?) : order.Id)}\" ({parentUid})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            // This method checks no licence flag, only the extension point. Any plugin may call it
            // from the default operation service.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException(string.Format("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.split_order_between_cash_registers", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
                var projector = new Data.Projector();
                // ToList runs the projection in full while the PreventDisposing scope is still
                // open. A lazy sequence returned here would be projected after the scope ends.
                List<OrdersDataTypes.IOrder> result =  SplitOrderBetweenCashRegisters(userSource, orderSource).Select(e => projector.CreateFrom(e)).ToList();
                if (doTraceLogging) Log.Trace($"End method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with {result.Count} items ({parentUid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_NeedToSplitOrderBeforePayment // a repeat: OperationServiceInternal.NeedToSplitOrderBeforePayment is built in OperationServiceInternal.SplitOrderAndEditChecks.cs
        /// <summary>
        /// This check takes no credentials and does not resolve a user. Only the order and the
        /// extension point are checked.
        /// </summary>
        DataTransferObjectsTypes.CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(OrdersDataTypes.IOrder order)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with argument(s) order=\"{(order is null ? default(System.Guid?) : order.Id)}\" ({parentUid})");
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException(string.Format("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.need_to_split_order_before_payment", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                // The DTO is returned unchanged, without a Projector step.
                DataTransferObjectsTypes.CheckSplitResultDto result = NeedToSplitOrderBeforePayment(orderSource);
                if (doTraceLogging) Log.Trace($"End method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with {result} ({parentUid})");
                return result;
            }
        }
#endif

        /// <summary>
        /// This method takes no arguments, so it has no null, licence or extension-point checks.
        /// Only the call is recorded and traced.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” ({parentUid})");
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_pay_out_on_user", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // The payment types are projected and materialised inside the guarded scope, for
                // the same reason as in SplitOrderBetweenCashRegisters.
                List<PaymentsDataTypes.IPaymentType> result =  GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
                if (doTraceLogging) Log.Trace($"End method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” with {result.Count} items ({parentUid})");
                return result;
            }
        }

#if REPEAT_OF_OperationServiceInternal_CheckCanEditOrder // a repeat: OperationServiceInternal.CheckCanEditOrder is built in OperationServiceInternal.SplitOrderAndEditChecks.cs
        bool IOperationServiceInternal.CheckCanEditOrder(OrdersDataTypes.IOrder order, SecurityDataTypes.ICredentials credentials)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method CheckCanEditOrder from plugin “{plugin.Name}” with argument(s) order=\"{(order is null ? default(System.Guid?) : order.Id)}\" ({parentUid})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            // This check is licence-free and allowed from any extension point. It still needs
            // credentials, because the edit permission is decided for the resolved user.
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.check_can_edit_order", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                // This call writes no debug line, unlike the cash operations; only the trace lines
                // and the metric record it.
                bool result = CheckCanEditOrder(GetUser(credentials), orderSource);
                if (doTraceLogging) Log.Trace($"End method CheckCanEditOrder from plugin “{plugin.Name}” with {result} ({parentUid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckStopListProductsSellingRestrictions // a repeat: OperationServiceInternal.CheckStopListProductsSellingRestrictions is built in OperationServiceInternal.SplitOrderAndEditChecks.cs
        OrdersDataTypes.ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<AssortmentDataTypes.ProductAndSize, decimal> productsAndAmount, SecurityDataTypes.ICredentials credentials)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with argument(s) productsAndAmount=\"{productsAndAmount}\" ({parentUid})");
            // Only credentials are null-checked here. productsAndAmount goes through to the inner
            // call as given.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.check_stop_list_products_selling_restrictions", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                IUser userSource = GetUser(credentials);
                // The restrictions are returned unchanged, without projection.
                OrdersDataTypes.ProductsSellingRestrictions result = CheckStopListProductsSellingRestrictions(userSource, productsAndAmount);
                if (doTraceLogging) Log.Trace($"End method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with {result} ({parentUid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterPaymentSystem // a repeat: OperationServiceInternal.RegisterPaymentSystem is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(RemotingHelpers.IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, PaymentsDataTypes.FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method RegisterPaymentSystem from plugin “{plugin.Name}” with argument(s) paymentProcessor=\"{paymentProcessor}\" canProcessPaymentReturnWithoutOrder=\"{canProcessPaymentReturnWithoutOrder}\" fiscalPaymentTypeGroup=\"{fiscalPaymentTypeGroup}\" ({parentUid})");
            // Registering a payment processor needs the PaymentProcessing licence flag, not
            // PaymentExecuting.
            if (paymentProcessor == null) throw new ArgumentNullException(nameof(paymentProcessor));
            if ((plugin.AllowedOperations & LicensableOperations.PaymentProcessing) == 0)
            {
                throw new Exceptions.LicenseRestrictionException("Method "+"“"+"RegisterPaymentSystem"+"”"+" isn't licensed.");
            }
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_payment_system", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
                IDisposable result = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                // The plugin keeps the registration as a resource, so it is released together with
                // the plugin even if the plugin never disposes the returned handle.
                plugin.AddResource(result);
                // The registration goes back to the plugin wrapped in a RemotableDisposable,
                // because the caller sits across a .NET Remoting boundary. The result stays
                // registered with the plugin as well, so it has two owners: the returned handle
                // and the plugin's resource list.
                var remotableResult = new Extensions.RemotableDisposable(result);
                if (doTraceLogging) Log.Trace($"End method RegisterPaymentSystem from plugin “{plugin.Name}” with {remotableResult} ({parentUid})");
                return remotableResult;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterCashRegisterFactory // a repeat: OperationServiceInternal.RegisterCashRegisterFactory is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(RemotingHelpers.IRemotableCashRegisterFactory cashRegisterFactory)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method RegisterCashRegisterFactory from plugin “{plugin.Name}” with argument(s) cashRegisterFactory=\"{cashRegisterFactory}\" ({parentUid})");
            // Cash-register factories are registered without any licence check; only a null
            // factory is rejected.
            if (cashRegisterFactory == null) throw new ArgumentNullException(nameof(cashRegisterFactory));
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_cash_register_factory", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
                IDisposable result = RegisterCashRegisterFactory(cashRegisterFactory);
                // Same ownership rule as RegisterPaymentSystem: the plugin keeps the factory
                // registration, and the caller gets a remotable wrapper around the same object.
                plugin.AddResource(result);
                var remotableResult = new Extensions.RemotableDisposable(result);
                if (doTraceLogging) Log.Trace($"End method RegisterCashRegisterFactory from plugin “{plugin.Name}” with {remotableResult} ({parentUid})");
                return remotableResult;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterScaleFactory // a repeat: OperationServiceInternal.RegisterScaleFactory is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        IDisposable IOperationServiceInternal.RegisterScaleFactory(RemotingHelpers.IRemotableScaleFactory scaleFactory)
        {
            bool doTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string parentUid = doTraceLogging ? Guid.NewGuid().ToString() : String.Empty;
            if (doTraceLogging) Log.Trace($"Start method RegisterScaleFactory from plugin “{plugin.Name}” with argument(s) scaleFactory=\"{scaleFactory}\" ({parentUid})");
            if (scaleFactory == null) throw new ArgumentNullException(nameof(scaleFactory));
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_scale_factory", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
                IDisposable result = RegisterScaleFactory(scaleFactory);
                // Same ownership rule as the other Register methods: the plugin keeps the scale
                // factory registration, and the caller gets a remotable wrapper.
                plugin.AddResource(result);
                var remotableResult = new Extensions.RemotableDisposable(result);
                if (doTraceLogging) Log.Trace($"End method RegisterScaleFactory from plugin “{plugin.Name}” with {remotableResult} ({parentUid})");
                return remotableResult;
            }
        }
#endif
    }
}
