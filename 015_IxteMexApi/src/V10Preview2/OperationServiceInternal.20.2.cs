/*
 * These explicit interface implementations let a plugin storno a past order or some of its items,
 * list the removal types, payment types and taxation systems that apply to such stornos, start and
 * stop a service on an order, read the organization fingerprint, and set a kitchen order's
 * processing status. Every method follows the same path. It creates a correlation id, records a
 * metric tagged with the API version and the plugin's name and version, and writes a start trace.
 * It then validates arguments and permissions and maps plugin-facing objects to internal sources
 * through the Get…Source helpers. Finally, inside a PreventDisposing scope, it resolves the user
 * from credentials where given and hands off to a same-named overload that takes the internal
 * values.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Telemetry;

// ReSharper disable PossibleMultipleEnumeration
namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Validation runs in a fixed order before any work starts: null checks, then the license
        /// bit, then the source lookups, then the user lookup. The first check that fails decides
        /// which exception the plugin sees.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            // The same id appears in the start and end trace lines so the two can be paired. The
            // end line is written only when the call succeeds, because any exception leaves the
            // method before it.
            var __correlationId__ = Guid.NewGuid();
            // The metric is recorded before any validation, so calls that later fail a null check
            // or the license check are still counted.
            BrarovoMetrics.RecordWithTags("StornoPastOrder",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            // The trace uses ?. on each argument so that logging never throws for a null one. The
            // null checks below, which run after the trace, do the actual rejecting.
            Log.Trace($"Start method StornoPastOrder from plugin “{plugin.Name}” with argument(s) pastOrder=\"{pastOrder}\" paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({__correlationId__})");
            // The credentials check comes first, so if credentials and pastOrder are both null,
            // the exception names "credentials".
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (pastOrder == null) throw new ArgumentNullException("pastOrder");
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            if (removalType == null) throw new ArgumentNullException("removalType");
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            // The call is rejected unless the StornoOrders bit is set in the plugin's allowed
            // operations. If AllowedOperations lacks that bit, the AND yields 0 and
            // LicenseRestrictionException is thrown before any lookup or user resolution.
            // StornoPastOrderItems checks the same bit.
            if ((plugin.AllowedOperations & OperationFlags.StornoOrders) == 0) throw new LicenseRestrictionException("Method “StornoPastOrder” isn't licensed.");
            // The plugin-facing objects are mapped to internal sources here, outside the
            // PreventDisposing scope, so a failing lookup throws before that scope is entered.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // orderType is the only optional lookup: a null orderType passes a null source on
            // instead of throwing. chequeAdditionalInfo, taxationSystem and
            // organizationDetailsInfo are not checked at all and are passed through unchanged.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;
            // The object returned by PreventDisposing is held for the rest of the call and
            // disposed when the block exits, including when the inner call throws.
            using (PreventDisposing())
            {
                // The user context is resolved from the credentials inside the scope, after every
                // argument check and lookup has passed. It is passed as the first argument to the
                // inner operation.
                var userCtx = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                StornoPastOrder(userCtx, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                Log.Trace($"End method StornoPastOrder from plugin “{plugin.Name}” ({__correlationId__})");
            }
        }

        /// <summary>
        /// This mirrors StornoPastOrder but takes a list of past order items instead of a whole
        /// order. It uses the same null checks, license bit and source lookups, in the same order.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("StornoPastOrderItems",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            // The trace logs only the item count. A null list prints "null" rather than throwing,
            // because the conditional is evaluated before Count() would be called.
            Log.Trace($"Start method StornoPastOrderItems from plugin “{plugin.Name}” with argument(s) items within {(items == null ? "null" : items.Count().ToString())} items paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({__correlationId__})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            // Only the list reference is checked. An empty list and null entries inside it are
            // passed to the inner operation without inspection.
            if (items == null) throw new ArgumentNullException("items");
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            if (removalType == null) throw new ArgumentNullException("removalType");
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            if ((plugin.AllowedOperations & OperationFlags.StornoOrders) == 0) throw new LicenseRestrictionException("Method “StornoPastOrderItems” isn't licensed.");
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;
            using (PreventDisposing())
            {
                var userCtx = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
                StornoPastOrderItems(userCtx, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                Log.Trace($"End method StornoPastOrderItems from plugin “{plugin.Name}” ({__correlationId__})");
            }
        }

        /// <summary>
        /// This takes no credentials and performs no license check. Only the metric, the traces and
        /// the PreventDisposing scope surround the lookup.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetRemovalTypesToStornoPastOrderItems",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method GetRemovalTypesToStornoPastOrderItems from plugin “{plugin.Name}” ({__correlationId__})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
                // A new Projector is created on each call and converts every internal removal type
                // into the plugin-facing IRemovalType.
                var projector = new Projector();
                // ToList forces the deferred Select to run here, inside the PreventDisposing
                // scope. Returning the bare query would postpone projection until the plugin
                // enumerates it, after the scope has ended.
                var __result__ = GetRemovalTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetRemovalTypesToStornoPastOrderItems from plugin “{plugin.Name}” with {__result__.Count} items ({__correlationId__})");
                return __result__;
            }
        }

        /// <summary>
        /// This works like GetRemovalTypesToStornoPastOrderItems but projects payment types. It
        /// also has no credentials and no license check.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPaymentTypesToStornoPastOrderItems",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method GetPaymentTypesToStornoPastOrderItems from plugin “{plugin.Name}” ({__correlationId__})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
                var projector = new Projector();
                // The list is materialized inside the scope for the same reason as the
                // removal-type list: the Select must run before the scope ends.
                var __result__ = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetPaymentTypesToStornoPastOrderItems from plugin “{plugin.Name}” with {__result__.Count} items ({__correlationId__})");
                return __result__;
            }
        }

        /// <summary>
        /// The same taxation system values are used on both sides of the call, so unlike the
        /// removal-type and payment-type lists, the result is returned without a Projector.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTaxationSystemsToStornoPastOrderItems",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method GetTaxationSystemsToStornoPastOrderItems from plugin “{plugin.Name}” ({__correlationId__})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                var __result__ = GetTaxationSystemsToStornoPastOrderItems();
                Log.Trace($"End method GetTaxationSystemsToStornoPastOrderItems from plugin “{plugin.Name}” with {__result__} ({__correlationId__})");
                return __result__;
            }
        }

        /// <summary>
        /// StartService and StopService are symmetric. Each requires credentials, order and service
        /// and resolves only the order to an internal source. The service item is passed to the
        /// inner call as given.
        /// </summary>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("StartService",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method StartService from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({__correlationId__})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (service == null) throw new ArgumentNullException("service");
            // An extensionPoint of 0 always passes this check. A nonzero value passes only if the
            // Time bit is set. For example, a value holding only some other flag ANDs with Time to
            // 0, so the call throws, and the message names the current extension point. There is
            // no license check here.
            if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.Time) == 0) throw new InvalidOperationException(string.Format("Method “StartService” cannot be called using operation service of {0} event handler.", extensionPoint));
            // Only the order is looked up; the service object is passed on as received.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var userCtx = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                StartService(userCtx, orderSource, service);
                Log.Trace($"End method StartService from plugin “{plugin.Name}” ({__correlationId__})");
            }
        }

        /// <summary>
        /// Apart from the name used in its metric, trace and exception text, this has the same
        /// checks and flow as StartService, and it calls the stop operation.
        /// </summary>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("StopService",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method StopService from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({__correlationId__})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (service == null) throw new ArgumentNullException("service");
            // This applies the same extensionPoint rule as StartService: 0 passes, and otherwise
            // the Time bit must be set.
            if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.Time) == 0) throw new InvalidOperationException(string.Format("Method “StopService” cannot be called using operation service of {0} event handler.", extensionPoint));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var userCtx = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                StopService(userCtx, orderSource, service);
                Log.Trace($"End method StopService from plugin “{plugin.Name}” ({__correlationId__})");
            }
        }

        /// <summary>
        /// This takes no arguments and no credentials and performs no permission check. The byte
        /// array comes straight from the inner call and is returned unchanged.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetOrganizationFingerprint",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method GetOrganizationFingerprint from plugin “{plugin.Name}” ({__correlationId__})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                var __result__ = GetOrganizationFingerprint();
                Log.Trace($"End method GetOrganizationFingerprint from plugin “{plugin.Name}” with {__result__} ({__correlationId__})");
                return __result__;
            }
        }

        /// <summary>
        /// There are four SetKitchenOrderProcessingStatus overloads. Two take an IKitchenOrder,
        /// which is resolved through GetKitchenOrderSource, and two take a Guid, which is passed on
        /// with no lookup. Two take credentials and resolve a user, and two do not. All four record
        /// their metric under the same name, so the metric does not tell them apart.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("SetKitchenOrderProcessingStatus",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            // newStatus is nullable and is never checked here: null is logged as an empty value
            // and passed to the inner call as is.
            Log.Trace($"Start method SetKitchenOrderProcessingStatus from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" newStatus=\"{newStatus}\" ({__correlationId__})");
            // Only the order is validated, because this overload takes no credentials and resolves
            // no user.
            if (order == null) throw new ArgumentNullException("order");
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(orderSource, newStatus);
                Log.Trace($"End method SetKitchenOrderProcessingStatus from plugin “{plugin.Name}” ({__correlationId__})");
            }
        }

        /// <summary>
        /// This is the same as the previous overload but with a user context. Credentials are
        /// checked before the order, so if both are null the exception names "credentials".
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, ICredentials credentials, KitchenOrderProcessingStatus? newStatus)
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("SetKitchenOrderProcessingStatus",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method SetKitchenOrderProcessingStatus from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" newStatus=\"{newStatus}\" ({__correlationId__})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            // The kitchen order is mapped to its internal source before the scope is entered, so a
            // failing lookup throws before PreventDisposing or GetUser run.
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                var userCtx = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(userCtx, orderSource, newStatus);
                Log.Trace($"End method SetKitchenOrderProcessingStatus from plugin “{plugin.Name}” ({__correlationId__})");
            }
        }

        /// <summary>
        /// This overload performs no argument checks. A Guid cannot be null, and the id goes
        /// straight to the inner call with no lookup.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("SetKitchenOrderProcessingStatus",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method SetKitchenOrderProcessingStatus from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" newStatus=\"{newStatus}\" ({__correlationId__})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);
                Log.Trace($"End method SetKitchenOrderProcessingStatus from plugin “{plugin.Name}” ({__correlationId__})");
            }
        }

        /// <summary>
        /// Only the credentials are checked. The kitchen order id is passed through unchanged
        /// alongside the user context resolved inside the scope.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, ICredentials credentials, KitchenOrderProcessingStatus? newStatus)
        {
            var __correlationId__ = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("SetKitchenOrderProcessingStatus",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method SetKitchenOrderProcessingStatus from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" newStatus=\"{newStatus}\" ({__correlationId__})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                // The user is resolved inside the PreventDisposing scope, as in the other
                // credentialed overloads, and becomes the first argument of the inner call.
                var userCtx = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(userCtx, kitchenOrderId, newStatus);
                Log.Trace($"End method SetKitchenOrderProcessingStatus from plugin “{plugin.Name}” ({__correlationId__})");
            }
        }
    }
}
