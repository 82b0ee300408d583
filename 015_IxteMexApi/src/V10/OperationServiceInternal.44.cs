/*
 * Exposes V10 plugin operations for past orders, storno, order services, the organization
 * fingerprint and kitchen order status, each as an explicit interface method that delegates to a
 * private overload of the same or similar name. Every method first records a usage metric tagged
 * with the API version and the plugin's name and version. When Trace logging is on, it also writes
 * Start and End lines that share one GUID per call. Methods then validate arguments where they
 * take any and apply licence or extension-point gates. They resolve plugin-facing objects to
 * internal sources before entering the PreventDisposing scope, and only inside that scope look up
 * the user from credentials and do the work. The plugin, extensionPoint and Log members are shared
 * by all methods and only read here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Payments = IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Organization;
using Brarovo.Telemetry;
using TaxationSystem = IxteMex.Api.Data.Device.Tasks.TaxationSystem;

namespace IxteMex.Api.V10 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region Spi.
        /// <summary>
        /// Takes no credentials and does no argument or licence checks: externalNumber, both
        /// optional close-time bounds and isPartOfExternalNumber go unchanged to
        /// GetPastOrderByCloseTimeIntervalAndExternalNumber, so that method alone decides how null
        /// values or a null string filter the result.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber) {
            const string methodName = "GetPastOrdersByExternalNumber";
            const string methodNameWithUnderlines = "get_past_orders_by_external_number";
            // The level check is read once per call, so the GUID and the interpolated trace
            // strings are built only when Trace is enabled; otherwise traceId stays empty and is
            // never logged.
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // A new tag dictionary is built on every call from the plugin field, so metrics always
            // carry the calling plugin's current name and version.
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            // Every call is counted before any validation, so calls that later fail on arguments
            // or licence are still recorded. The metric name is the snake_case method name, for
            // example "brarovo.api.get_past_orders_by_external_number".
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” with argument(s) externalNumber=\"{externalNumber}\" " +
                    $"minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" " +
                    $"isPartOfExternalNumber=\"{isPartOfExternalNumber}\" ({traceId})");
            }
            // The delegated call and the End trace run inside the PreventDisposing scope, which
            // the using statement disposes on normal return and also when the inner call throws.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);
                var result = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);
                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }

        #region Past Order Item Storno

        /// <summary>
        /// Checks run in a fixed order: metric, trace, null checks, licence, source resolution,
        /// then user lookup. orderType, chequeAdditionalInfo, taxationSystem and
        /// organizationDetailsInfo are optional here and may be forwarded as null.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, Payments.OrganizationDetailsInfo organizationDetailsInfo) {
            const string methodName = "StornoPastOrder";
            const string methodNameWithUnderlines = "storno_past_order";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                // Argument ids are read with ?. because this trace runs before the null checks, so
                // a null argument logs an empty value and the throw comes afterwards. Credentials
                // are never written to the trace.
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” with argument(s) pastOrder=\"{pastOrder}\" paymentType=\"{paymentType?.Id}\" " +
                    $"removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" " +
                    $"chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({traceId})");
            }
            // The order of these checks decides which exception a caller sees: with both
            // credentials and pastOrder null, the ArgumentNullException names credentials.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (pastOrder == null) throw new ArgumentNullException(nameof(pastOrder));
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            if (removalType == null) throw new ArgumentNullException(nameof(removalType));
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
            // AllowedOperations is a bit set; masking it with PastOrderModifications gives 0 when
            // that bit is clear, so a plugin licensed only for other operations gets
            // LicenseRestrictionException even with valid arguments.
            if ((plugin.AllowedOperations & Restriction.PastOrderModifications) == 0)
                throw new LicenseRestrictionException($"Method “{methodName}” isn't licensed.");

            // Sources are resolved before the PreventDisposing scope and before GetUser. A
            // payment, removal or section type that cannot be resolved therefore fails before any
            // user lookup.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // An absent order type stays null rather than being resolved, and the null source is
            // passed on to the inner StornoPastOrder.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;

            using (PreventDisposing()) {
                // The user is derived from credentials only inside the scope, after all sources
                // were resolved.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                
                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

        /// <summary>
        /// Same flow as StornoPastOrder, applied to a list of past order items. An empty list
        /// passes the null check and is forwarded as it is; the items themselves are not checked
        /// here.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, Payments.OrganizationDetailsInfo organizationDetailsInfo) {
            const string methodName = "StornoPastOrderItems";
            const string methodNameWithUnderlines = "storno_past_order_items";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                // The count is taken before the null check, so a null list is logged as the text
                // "null" and is rejected only afterwards.
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” with argument(s) items within {(items == null ? "null" : items.Count().ToString())} items " +
                    $"paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" " +
                    $"chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({traceId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (items == null) throw new ArgumentNullException(nameof(items));
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            if (removalType == null) throw new ArgumentNullException(nameof(removalType));
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
            if ((plugin.AllowedOperations & Restriction.PastOrderModifications) == 0)
                throw new LicenseRestrictionException($"Method “{methodName}” isn't licensed.");

            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;

            using (PreventDisposing()) {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                StornoPastOrderItems(user, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                
                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

        /// <summary>
        /// Takes no arguments and applies neither a licence nor an extension-point check. It
        /// converts each internal removal type into the plugin-facing IRemovalType.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems() {
            const string methodName = "GetRemovalTypesToStornoPastOrderItems";
            const string methodNameWithUnderlines = "get_removal_types_to_storno_past_order_items";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” ({traceId})");
            }

            using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                // One Projector instance is created per call and reused for every element of the
                // list.
                var projector = new Projector();
                // ToList runs the deferred Select while still inside the PreventDisposing scope,
                // so every projection finishes before the scope is disposed and the caller
                // receives a fully built list.
                var result = GetRemovalTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Mirrors GetRemovalTypesToStornoPastOrderItems for payment types: no gates, one Projector
        /// per call, and the list is materialized inside the scope.
        /// </summary>
        IReadOnlyList<Payments.IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems() {
            const string methodName = "GetPaymentTypesToStornoPastOrderItems";
            const string methodNameWithUnderlines = "get_payment_types_to_storno_past_order_items";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” ({traceId})");
            }

            using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var projector = new Projector();
                // As with removal types, ToList forces each CreateFrom call to happen before the
                // using block ends.
                var result = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Unlike the removal and payment lookups, nothing is projected here. The inner method
        /// already returns values of the aliased TaxationSystem type, and that list is returned to
        /// the plugin as is.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems() {
            const string methodName = "GetTaxationSystemsToStornoPastOrderItems";
            const string methodNameWithUnderlines = "get_taxation_systems_to_storno_past_order_items";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” ({traceId})");
            }

            using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var result = GetTaxationSystemsToStornoPastOrderItems();
                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }

        #endregion

        #region Services

        /// <summary>
        /// Starting a service has no licence check; access is gated by the extension point instead.
        /// The service item is passed on directly, while the order is resolved to its source first.
        /// </summary>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials) {
            const string methodName = "StartService";
            const string methodNameWithUnderlines = "start_service";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({traceId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (service == null) throw new ArgumentNullException(nameof(service));
            // None means the service was not handed to an event handler, so any
            // caller passes. A handler's service passes only when its extension point includes the
            // OrderEditor flag. Any other handler gets InvalidOperationException before the order is
            // resolved.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException($"Method “{methodName}” cannot be called using operation service of {extensionPoint} event handler.");

            // The order source is resolved after the gate and before the scope, so an order that
            // cannot be resolved fails before GetUser runs.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing()) {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
				// The service argument goes to the inner StartService as the plugin-facing object;
				// only the order is converted.
				StartService(user, orderSource, service);

                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

        /// <summary>
        /// Mirrors StartService with the same null checks and the same extension-point gate, then
        /// delegates to the inner StopService.
        /// </summary>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials) {
            const string methodName = "StopService";
            const string methodNameWithUnderlines = "stop_service";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({traceId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (service == null) throw new ArgumentNullException(nameof(service));
            // Traced cases: with extensionPoint None the first operand is false and the call
            // proceeds; with OrderEditor combined with other flags the masked value is non-zero
            // and it also proceeds. A handler without the OrderEditor flag throws.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException($"Method “{methodName}” cannot be called using operation service of {extensionPoint} event handler.");

            // As in StartService, the order is resolved before the scope and before the user
            // lookup, and the service item is forwarded unconverted.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing()) {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                StopService(user, orderSource, service);

                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

        /// <summary>
        /// Takes no arguments and has no gating. The byte array from the inner method is returned
        /// unchanged; in the End trace, interpolating a byte[] writes its type name, not its
        /// contents.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint() {
            const string methodName = "GetOrganizationFingerprint";
            const string methodNameWithUnderlines = "get_organization_fingerprint";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” ({traceId})");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                // The result is returned as it is, with no copy, so the caller receives the same
                // array the inner method produced.
                var result = GetOrganizationFingerprint();
                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }

        #endregion

        #region Kitchen

        /// <summary>
        /// Only the order is required. No credentials, user lookup, licence or extension-point
        /// check apply here, and a null newStatus is forwarded to the inner method rather than
        /// rejected.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus) {
            const string methodName = "SetKitchenOrderProcessingStatus";
            const string methodNameWithUnderlines = "set_kitchen_order_processing_status";
            var traceIsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            };
            BrarovoMetrics.RecordWithTags("brarovo.api." + methodNameWithUnderlines, tags);
            if (traceIsEnabled) {
                Log.Trace($"Start method {methodName} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" newStatus=\"{newStatus}\" ({traceId})");
            }
            if (order == null) throw new ArgumentNullException(nameof(order));

            // The kitchen order is resolved to its internal source before the scope, so an order
            // that cannot be resolved throws before the status change is attempted.
            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                // The nullable status passes through unchanged, so the inner
                // SetKitchenOrderProcessingStatus decides what a null status means.
                SetKitchenOrderProcessingStatus(orderSource, newStatus);

                if (traceIsEnabled) {
                    Log.Trace($"End method {methodName} from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

        #endregion
        #endregion
	}
}
