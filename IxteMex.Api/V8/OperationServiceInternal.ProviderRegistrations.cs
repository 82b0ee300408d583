extern alias IxteMexApiV8;
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Permissions;

    using log4net;

    using AdvancedRpcLib;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Log;

    using IxteMexApiV8::IxteMex.Api.Data.Assortment;
    using IxteMexApiV8::IxteMex.Api.Data.Payments;
    using IxteMexApiV8::IxteMex.Api.Data.Security;
    using IxteMexApiV8::IxteMex.Api.Data.Brd;
    using IxteMex.Api.Extensions;
    using IxteMexApiV8::IxteMex.Api.Extensions;
    using IxteMexApiV8::IxteMex.Api.Data.Orders;
    using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;
    using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
    using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
    using IxteMex.Api.V8.Helpers;

    using IOperationServiceInternal = IxteMexApiV8::IxteMex.Api.IOperationServiceInternal;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Registers a cheque task processor on behalf of the calling plugin and hands back a
        /// remotable handle whose disposal ends the registration.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
        {
            // The trace level is read once per call so the start and end entries agree, and no id
            // is generated when tracing is off.
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The id pairs the start and end trace entries of one call; it stays empty when trace
            // logging is disabled, since nothing would use it.
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with argument(s) chequeTaskProcessor=\"{chequeTaskProcessor}\" ({invocationId})");
            }

            // The start trace entry is written before validation so that calls rejected for a null
            // argument still appear in the trace.
            if (chequeTaskProcessor == null)
            {
                throw new ArgumentNullException("chequeTaskProcessor");
            }

            // Telemetry, the core call and resource tracking all run inside this scope, so the
            // whole registration is guarded by PreventDisposing rather than only the core call.
            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.register_cheque_task_processor",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
                var result = RegisterChequeTaskProcessor(chequeTaskProcessor);
                // The plugin keeps the registration as a resource, so it is released along with
                // the plugin even if the plugin never disposes the returned handle.
                plugin.AddResource(result);
                // The plugin receives a remotable wrapper rather than the registration itself,
                // because the result has to cross the remoting boundary.
                var communicationResource = new RemotableDisposable(result);

                if (isTraceLogging)
                {
                    Log.Trace($"End method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with {communicationResource} ({invocationId})");
                }

                return communicationResource;
            }
        }

        /// <summary>
        /// Registers a courier services provider under the given provider id; both arguments are
        /// required.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, 
            IRemotableFunc<(Guid ServiceId, string ServiceName)[]> getServicesCallback)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s)" +
                          $" providerId=\"{providerId}\" getServicesCallback=\"{getServicesCallback}\" ({invocationId})");
            }

            if (providerId == null)
            {
                throw new ArgumentNullException("providerId");
            }

            if (getServicesCallback == null)
            {
                throw new ArgumentNullException("getServicesCallback");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.register_external_courier_services_provider",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                // The remote callback is wrapped by RemotableCallbackHelper before it reaches the
                // core, so the core sees an ordinary callback and not the remotable interface.
                var result = RegisterExternalCourierServicesProvider(providerId, 
                    RemotableCallbackHelper.InvokeRemotable(getServicesCallback));
                plugin.AddResource(result);
                var communicationResource = new RemotableDisposable(result);

                if (isTraceLogging)
                {
                    Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {communicationResource} ({invocationId})");
                }

                return communicationResource;
            }
        }

#if REPEAT_OF_OperationServiceInternal_RegisterExternalAddressSearchProvider // a repeat: OperationServiceInternal.RegisterExternalAddressSearchProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Registers an address search provider; the callback takes a search string and returns an
        /// array of address tuples.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(
            IRemotableFunc<string, (string PlaceName, string HouseNumber, string BlockNumber, string KremlinCode,
                decimal Latitude, decimal Longitude, string KladrCode, (string Country, string State, string City, string Street) AliasBasedAddressComponents)[]> getAddressesCallback)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with argument(s) getAddressesCallback=\"{getAddressesCallback}\" ({invocationId})");
            }

            if (getAddressesCallback == null)
            {
                throw new ArgumentNullException("getAddressesCallback");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.register_external_address_search_provider",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
                // Wrapped the same way as the courier callback before it is handed to the core.
                var result = RegisterExternalAddressSearchProvider(RemotableCallbackHelper.InvokeRemotable(getAddressesCallback));
                plugin.AddResource(result);
                var communicationResource = new RemotableDisposable(result);

                if (isTraceLogging)
                {
                    Log.Trace($"End method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with {communicationResource} ({invocationId})");
                }

                return communicationResource;
            }
        }
#endif

        /// <summary>
        /// Registers a company info search provider; the callback maps a string to an
        /// ExternalCompanyInfo.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IRemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with argument(s)" +
                          $" getCompanyInfoCallback=\"{getCompanyInfoCallback}\" ({invocationId})");
            }

            if (getCompanyInfoCallback == null)
            {
                throw new ArgumentNullException("getCompanyInfoCallback");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.register_external_company_info_search_provider",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V8" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                });

                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
                var result = RegisterExternalCompanyInfoSearchProvider(RemotableCallbackHelper.InvokeRemotable(getCompanyInfoCallback));
                    // As with the other registrations, the plugin keeps the result as a resource,
                    // which releases it when the plugin is torn down.
                    plugin.AddResource(result);
                var communicationResource = new RemotableDisposable(result);

                if (isTraceLogging)
                {
                    Log.Trace($"End method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with {communicationResource} ({invocationId})");
                }

                return communicationResource;
            }
        }

#if REPEAT_OF_OperationServiceInternal_CanProductBePaidWithPaymentType // a repeat: OperationServiceInternal.CanProductBePaidWithPaymentType is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Answers whether the product may be paid with the payment type; both arguments are
        /// required.
        /// </summary>
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                // Only the ids are traced, and the null-conditional access keeps this entry from
                // failing before the null checks below run.
                Log.Trace($"Start method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with argument(s)" +
                          $" product=\"{product?.Id}\" paymentType=\"{paymentType?.Id}\" ({invocationId})");
            }

            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }

            // Plugin-side objects are resolved to their core counterparts before the disposal
            // guard is entered, so a lookup failure throws before telemetry records the call.
            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.can_product_be_paid_with_payment_type",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                var result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
                if (isTraceLogging)
                {
                    Log.Trace($"End method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrder // a repeat: OperationServiceInternal.DeleteOrder is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Deletes the order as the user identified by the credentials.
        /// </summary>
        void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                // Credentials are deliberately left out of the trace entry; only the order id is
                // logged.
                Log.Trace($"Start method DeleteOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({invocationId})");
            }

            // Credentials are checked before the order, so when both are null the exception names
            // "credentials".
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            // Only the default operation service may delete orders; an instance bound to a
            // notification extension point rejects the call before any lookup or telemetry.
            if (extensionPoint != ExtensionPoints.Unknown)
            {
                throw new InvalidOperationException(
                    $"Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The order is resolved after the extension point check, so a call from a notification
            // handler never reaches the lookup.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.delete_order",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                // The user is resolved inside the guarded scope and after telemetry, so a
                // credentials failure still counts as a call in the metric.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
                DeleteOrder(userSource, orderSource);

                if (isTraceLogging)
                {
                    Log.Trace($"End method DeleteOrder from plugin “{plugin.Name}” ({invocationId})");
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CancelReserve // a repeat: OperationServiceInternal.CancelReserve is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Cancels the reserve for the given reason as the user identified by the credentials; the
        /// same argument order and extension point rules apply as in DeleteOrder.
        /// </summary>
        void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method CancelReserve from plugin “{plugin.Name}” with argument(s) reserve=\"{reserve?.Id}\" reason=\"{reason}\" ({invocationId})");
            }

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (reserve == null)
            {
                throw new ArgumentNullException("reserve");
            }

            if (extensionPoint != ExtensionPoints.Unknown)
            {
                throw new InvalidOperationException(
                    $"Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The reserve is resolved only after the extension point check has passed.
            var reserveSource = GetReserveSource(reserve);

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.cancel_reserve",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
                CancelReserve(userSource, reserveSource, reason);

                if (isTraceLogging)
                {
                    Log.Trace($"End method CancelReserve from plugin “{plugin.Name}” ({invocationId})");
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetReserveByExternalId // a repeat: OperationServiceInternal.TryGetReserveByExternalId is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Looks up a reserve by its external id, and is limited to the default operation service.
        /// </summary>
        IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method TryGetReserveByExternalId from plugin “{plugin.Name}” with argument(s) externalId=\"{externalId}\" ({invocationId})");
            }

            if (extensionPoint != ExtensionPoints.Unknown)
            {
                throw new InvalidOperationException(
                    $"Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.try_get_reserve_by_external_id",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                // The core lookup result is projected into the API data model before it is
                // returned. The method name suggests a miss, which the projector receives as it
                // is.
                var result = new Data.Projector().CreateFrom(TryGetReserveByExternalId(externalId));
                if (isTraceLogging)
                {
                    Log.Trace($"End method TryGetReserveByExternalId from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal_IsAllCafeSessionsOpen // a repeat: OperationServiceInternal.IsAllCafeSessionsOpen is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Reports whether every cafe session is open. It is not the negation of
        /// IsAllCafeSessionsClosed, because a mix of open and closed sessions makes both false.
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsOpen()
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method IsAllCafeSessionsOpen from plugin “{plugin.Name}” ({invocationId})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.is_all_cafe_sessions_open",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                var result = IsAllCafeSessionsOpen();
                if (isTraceLogging)
                {
                    Log.Trace($"End method IsAllCafeSessionsOpen from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsAllCafeSessionsClosed // a repeat: OperationServiceInternal.IsAllCafeSessionsClosed is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Reports whether every cafe session is closed; see IsAllCafeSessionsOpen for the mixed
        /// case.
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsClosed()
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method IsAllCafeSessionsClosed from plugin “{plugin.Name}” ({invocationId})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.is_all_cafe_sessions_closed",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                var result = IsAllCafeSessionsClosed();
                if (isTraceLogging)
                {
                    Log.Trace($"End method IsAllCafeSessionsClosed from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsMultiCashRegisterConfiguration // a repeat: OperationServiceInternal.IsMultiCashRegisterConfiguration is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Reports whether the front runs with more than one cash register.
        /// </summary>
        bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method IsMultiCashRegisterConfiguration from plugin “{plugin.Name}” ({invocationId})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.is_multi_cash_register_configuration",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                var result = IsMultiCashRegisterConfiguration();
                if (isTraceLogging)
                {
                    Log.Trace($"End method IsMultiCashRegisterConfiguration from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal_GetOrderItemProductGroups // a repeat: OperationServiceInternal.GetOrderItemProductGroups is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Returns the order's cooking items grouped by product group, as a list of lists.
        /// </summary>
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method GetOrderItemProductGroups from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({invocationId})");
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.get_order_item_product_groups",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                // Unlike the projected lookups, this result is returned exactly as the core
                // produces it.
                var result = GetOrderItemProductGroups(orderSource);
                if (isTraceLogging)
                {
                    Log.Trace($"End method GetOrderItemProductGroups from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrders // a repeat: OperationServiceInternal.GetPreliminaryOrders is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Returns every pre-order, projected into the API model.
        /// </summary>
        IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method GetPreliminaryOrders from plugin “{plugin.Name}” ({invocationId})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.get_preliminary_orders",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                // A single projector is reused for every element rather than created per item.
                var projector = new Data.Projector();
                // ToList materialises the projection inside the guarded scope, so no deferred
                // enumeration runs after PreventDisposing has ended.
                var result =
                    GetPreliminaryOrders().Select(entity => projector.CreateFrom(entity)).ToList();
                if (isTraceLogging)
                {
                    // Only the item count is traced, so large lists stay out of the log.
                    Log.Trace($"End method GetPreliminaryOrders from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrderById // a repeat: OperationServiceInternal.GetPreliminaryOrderById is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// Fetches a pre-order by id. This is the strict variant; its counterpart
        /// TryGetPreliminaryOrderById differs only in the core call it makes.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method GetPreliminaryOrderById from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({invocationId})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.get_preliminary_order_by_id",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                var result = new Data.Projector().CreateFrom(GetPreliminaryOrderById(id));
                if (isTraceLogging)
                {
                    Log.Trace($"End method GetPreliminaryOrderById from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPreliminaryOrderById // a repeat: OperationServiceInternal.TryGetPreliminaryOrderById is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        /// <summary>
        /// The tolerant variant of GetPreliminaryOrderById; the core result is projected as it is.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                Log.Trace($"Start method TryGetPreliminaryOrderById from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({invocationId})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.try_get_preliminary_order_by_id",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                var result = new Data.Projector().CreateFrom(TryGetPreliminaryOrderById(id));
                if (isTraceLogging)
                {
                    Log.Trace($"End method TryGetPreliminaryOrderById from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CreatePreliminaryOrder // a repeat: OperationServiceInternal.CreatePreliminaryOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        /// <summary>
        /// Creates a pre-order from the given number, origin name and products. Only products is
        /// required; number and originName are passed on even when null.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(
            string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            bool isTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceLogging)
            {
                // The product count is guarded against null here because this entry is written
                // before the null check below.
                Log.Trace($"Start method CreatePreliminaryOrder from plugin “{plugin.Name}” with argument(s) number=\"{number}\" originName=\"{originName}\" products" +
                          $" within {(products == null ? "null" : products.Count().ToString())} items ({invocationId})");
            }

            if (products == null)
            {
                throw new ArgumentNullException("products");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
                    "brarovo.api.create_preliminary_order",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    });

                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                // The newly created core entity is projected before it is returned, like the other
                // pre-order reads.
                var result = new Data.Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
                if (isTraceLogging)
                {
                    Log.Trace($"End method CreatePreliminaryOrder from plugin “{plugin.Name}” with {result} ({invocationId})");
                }

                return result;
            }
        }
#endif
    }
}
