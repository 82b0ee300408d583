extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Helpers;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_BillOrder // a repeat: OperationServiceInternal.BillOrder is built in OperationServiceInternal.EditSessionsAndBills.cs
        /// <summary>
        /// Validates the arguments and the calling context, then records, resolves the user, logs
        /// and delegates to the internal BillOrder, whose string result is returned unchanged.
        /// </summary>
        string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // None means the default operation service. A handler-bound service may bill only if
            // its extension point includes the OperationCalls flag.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OperationCalls) == ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “BillOrder” cannot be called using operation service of {0} event handler.", extensionPoint));
            // The order is resolved before entering PreventDisposing, so an order that cannot be
            // resolved throws before any metric is recorded.
            var orderSource = GetOrderSource(order);
            // Everything that touches internal state runs inside this scope so the service is not
            // disposed partway through the call.
            using (PreventDisposing())
            {
                // Metrics are recorded only after all argument and context checks pass, so
                // rejected calls are never counted.
                BrarovoMetrics.RecordWithTags("BillOrder", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // The user is resolved after the metric is recorded, so a call with credentials
                // that fail to resolve is still counted.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
                return BillOrder(user, orderSource, tapeWidth);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CancelBill // a repeat: OperationServiceInternal.CancelBill is built in OperationServiceInternal.EditSessionsAndBills.cs
        /// <summary>
        /// Follows the same check, record, resolve and delegate sequence as BillOrder.
        /// </summary>
        void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OperationCalls) == ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “CancelBill” cannot be called using operation service of {0} event handler.", extensionPoint));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CancelBill", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
                CancelBill(user, orderSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_StartCourseCooking // a repeat: OperationServiceInternal.StartCourseCooking is built in OperationServiceInternal.EditSessionsAndBills.cs
        /// <summary>
        /// The course value is passed through as given and is not validated here.
        /// </summary>
        void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OperationCalls) == ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “StartCourseCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("StartCourseCooking", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                StartCourseCooking(user, orderSource, course);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_StartProductsCooking // a repeat: OperationServiceInternal.StartProductsCooking is built in OperationServiceInternal.EditSessionsAndBills.cs
        /// <summary>
        /// The products list is null-checked here, but its items are not. An empty list is
        /// forwarded as is.
        /// </summary>
        void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (products == null)
                throw new ArgumentNullException("products");
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OperationCalls) == ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “StartProductsCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("StartProductsCooking", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                StartProductsCooking(user, orderSource, products);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintBanquet // a repeat: OperationServiceInternal.PrintBanquet is built in OperationServiceInternal.EditSessionsAndBills.cs
        /// <summary>
        /// Has no extension point check, so this method can be called from any event handler's
        /// operation service.
        /// </summary>
        void IOperationServiceInternal.PrintBanquet(IReserve banquet, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (banquet == null)
                throw new ArgumentNullException("banquet");
            // The reserve is resolved before PreventDisposing, just as orders are resolved in the
            // order methods.
            var banquetSource = GetReserveSource(banquet);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PrintBanquet", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                PrintBanquet(user, banquetSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintTableReservedCheque // a repeat: OperationServiceInternal.PrintTableReservedCheque is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Has no extension point check, the same as PrintBanquet.
        /// </summary>
        void IOperationServiceInternal.PrintTableReservedCheque(IReserve reserve, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (reserve == null)
                throw new ArgumentNullException("reserve");
            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PrintTableReservedCheque", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                PrintTableReservedCheque(user, reserveSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PayOrderAndPayOutOnUser // a repeat: OperationServiceInternal.PayOrderAndPayOutOnUser is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Payment methods have two gates. The plugin must hold the OrderService license, and the
        /// call must come through the default operation service, with extensionPoint equal to None.
        /// </summary>
        void IOperationServiceInternal.PayOrderAndPayOutOnUser(IOrder order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            // The license check runs before the context check, so an unlicensed plugin gets
            // LicenseRestrictionException even from a handler service.
            if ((plugin.AllowedOperations & PluginOperations.OrderService) == PluginOperations.None)
                throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
            // This is stricter than the OperationCalls test used for billing: any non-None
            // extension point is rejected.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var orderSource = GetOrderSource(order);
            // The order and the payment type are both resolved before anything is recorded, so a
            // payment type that cannot be resolved aborts the call without a metric.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PayOrderAndPayOutOnUser", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                // The sum and chequeAdditionalInfo are forwarded unchecked. A zero, negative or
                // null value is handled, or rejected, by the internal method.
                PayOrderAndPayOutOnUser(user, orderSource, isPaymentLocal, paymentTypeSource, sum, chequeAdditionalInfo);
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_PayOrder // a repeat: OperationServiceInternal.PayOrder is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Needs the same license and default-service conditions as PayOrderAndPayOutOnUser, but
        /// takes no payment type or sum.
        /// </summary>
        void IOperationServiceInternal.PayOrder(IOrder order, bool isPaymentLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            if ((plugin.AllowedOperations & PluginOperations.OrderService) == PluginOperations.None)
                throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PayOrder", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
                PayOrder(user, orderSource, isPaymentLocal, chequeAdditionalInfo);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_StornoOrder // a repeat: OperationServiceInternal.StornoOrder is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Needs the same license and default-service conditions as PayOrder.
        /// </summary>
        IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            if ((plugin.AllowedOperations & PluginOperations.OrderService) == PluginOperations.None)
                throw new LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("StornoOrder", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
                // The internal result is projected into an API IOrder inside the scope, before the
                // service can be disposed.
                return new Projector().CreateFrom(StornoOrder(user, orderSource, chequeAdditionalInfo));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SplitOrderBetweenCashRegisters // a repeat: OperationServiceInternal.SplitOrderBetweenCashRegisters is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Needs the default service, but unlike the payment methods this one has no license check.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("SplitOrderBetweenCashRegisters", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
                var projector = new Projector();
                // ToList forces the lazy Select to run inside PreventDisposing. If the projection
                // were deferred, it would run after the scope ends.
                return SplitOrderBetweenCashRegisters(user, orderSource).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_NeedToSplitOrderBeforePayment // a repeat: OperationServiceInternal.NeedToSplitOrderBeforePayment is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Takes no credentials, so no user is resolved and no debug line is logged, but the call
        /// is still recorded.
        /// </summary>
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("NeedToSplitOrderBeforePayment", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                return NeedToSplitOrderBeforePayment(orderSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPaymentTypesToPayOutOnUser // a repeat: OperationServiceInternal.GetPaymentTypesToPayOutOnUser is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Needs no arguments, no license and no particular context. Only the projection is done
        /// here.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetPaymentTypesToPayOutOnUser", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var projector = new Projector();
                // The list is materialized inside the scope for the same reason as in
                // SplitOrderBetweenCashRegisters.
                return GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckCanEditOrder // a repeat: OperationServiceInternal.CheckCanEditOrder is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Has no extension point check, so this method can be called from handler-bound services.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CheckCanEditOrder", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // GetUser is called inside the scope, after the metric is recorded.
                return CheckCanEditOrder(GetUser(credentials), orderSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckStopListProductsSellingRestrictions // a repeat: OperationServiceInternal.CheckStopListProductsSellingRestrictions is built in OperationServiceInternal.PayAndStornoOrder.cs
        /// <summary>
        /// Only the credentials are checked here. The dictionary is forwarded to the internal
        /// method as received.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CheckStopListProductsSellingRestrictions", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                return CheckStopListProductsSellingRestrictions(user, productsAndAmount);
            }
        }
#endif

        /// <summary>
        /// This is the only registration method that needs a license flag,
        /// PaymentSystemsRegistration.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            if (paymentProcessor == null)
                throw new ArgumentNullException("paymentProcessor");

            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentProcessing) == IxteMex.Api.Licensing.LicensableOperations.None)
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterPaymentSystem", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
                var registration = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                // The registration is attached to the plugin so it is released together with the
                // plugin's other resources, even if the plugin never disposes the returned handle.
                plugin.AddResource(registration);
                // The registration is wrapped so the plugin can dispose it across the remoting
                // boundary. The same registration is also held by the plugin as a resource.
                return new RemotableDisposable(registration);
            }
        }

        /// <summary>
        /// Has no license or context check. It registers the factory and ties its lifetime to the
        /// plugin, as RegisterPaymentSystem does.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
        {
            if (cashRegisterFactory == null)
                throw new ArgumentNullException("cashRegisterFactory");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
                var registration = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(registration);
                return new RemotableDisposable(registration);
            }
        }

        /// <summary>
        /// Follows the same register, attach and wrap sequence as RegisterCashRegisterFactory.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
        {
            if (scaleFactory == null)
                throw new ArgumentNullException("scaleFactory");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterScaleFactory", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
                var registration = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(registration);
                return new RemotableDisposable(registration);
            }
        }

#if REPEAT_OF_OperationServiceInternal_RegisterChequeTaskProcessor // a repeat: OperationServiceInternal.RegisterChequeTaskProcessor is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Follows the same register, attach and wrap sequence as RegisterCashRegisterFactory.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException("chequeTaskProcessor");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
                var registration = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(registration);
                return new RemotableDisposable(registration);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCourierServicesProvider // a repeat: OperationServiceInternal.RegisterExternalCourierServicesProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// The providerId is only null-checked, so an empty string is passed through.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<ValueTuple<Guid, string>[]> getServicesCallback)
        {
            if (providerId == null)
                throw new ArgumentNullException("providerId");
            if (getServicesCallback == null)
                throw new ArgumentNullException("getServicesCallback");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                // The remote callback is adapted through RemotableCallbackHelper before the
                // internal registration receives it.
                var registration = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable(getServicesCallback));
                plugin.AddResource(registration);
                return new RemotableDisposable(registration);
            }
        }
#endif

        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(IRemotableFunc<string, ValueTuple<string, string, string, string, decimal, decimal, string, ValueTuple<string, string, string, string>>[]> getAddressesCallback)
        {
            if (getAddressesCallback == null)
                throw new ArgumentNullException("getAddressesCallback");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterExternalAddressSearchProvider", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
                // The remote callback is adapted before registration, the same as for the courier
                // provider.
                var registration = RegisterExternalAddressSearchProvider(RemotableCallbackHelper.InvokeRemotable(getAddressesCallback));
                plugin.AddResource(registration);
                return new RemotableDisposable(registration);
            }
        }

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCompanyInfoSearchProvider // a repeat: OperationServiceInternal.RegisterExternalCompanyInfoSearchProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IRemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
        {
            if (getCompanyInfoCallback == null)
                throw new ArgumentNullException("getCompanyInfoCallback");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterExternalCompanyInfoSearchProvider", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
                // The remote callback is adapted before registration, the same as for the courier
                // provider.
                var registration = RegisterExternalCompanyInfoSearchProvider(RemotableCallbackHelper.InvokeRemotable(getCompanyInfoCallback));
                plugin.AddResource(registration);
                return new RemotableDisposable(registration);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CanProductBePaidWithPaymentType // a repeat: OperationServiceInternal.CanProductBePaidWithPaymentType is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Has no credentials, context or license check. Both objects are resolved before anything
        /// is recorded.
        /// </summary>
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                return CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrder // a repeat: OperationServiceInternal.DeleteOrder is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Needs the default service. There is no license check.
        /// </summary>
        void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteOrder", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
                DeleteOrder(user, orderSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CancelReserve // a repeat: OperationServiceInternal.CancelReserve is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (reserve == null)
                throw new ArgumentNullException("reserve");
            // Only the default service may cancel reserves. The reason value is forwarded without
            // validation.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CancelReserve", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
                CancelReserve(user, reserveSource, reason);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetReserveByExternalId // a repeat: OperationServiceInternal.TryGetReserveByExternalId is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Needs the default service. The externalId is not checked, so Guid.Empty is forwarded as
        /// is.
        /// </summary>
        IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetReserveByExternalId", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // Whatever the internal lookup returns is passed straight to Projector.CreateFrom.
                return new Projector().CreateFrom(TryGetReserveByExternalId(externalId));
            }
        }
#endif
    }
}
