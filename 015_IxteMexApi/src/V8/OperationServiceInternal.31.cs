/*
 * Exposes one group of operations to plugins through explicit IOperationServiceInternal members,
 * each forwarding to an inner overload of the same name. Every member follows the same pipeline:
 * decide once whether trace logging is on, trace the start, validate arguments, map incoming API
 * objects to their source objects with the Get*Source helpers, record a telemetry metric tagged
 * with the API version and the calling plugin's name and version, call the inner overload, trace
 * the end and return. List results are projected into API objects by a fresh Data.Projector and
 * materialized before the PreventDisposing scope closes. The shared fields plugin and
 * extensionPoint identify the caller and decide which members it may use.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Helpers;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            // The trace-level check is made once per call and reused, so the start and end traces
            // either both appear or both are skipped even if the log level changes mid-call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The correlation identifier pairs the start and end trace lines of one call; a new
            // Guid is only generated when tracing is on, otherwise the empty string is kept and
            // never printed.
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            // The start trace runs before any argument validation, so a call that later throws
            // still leaves a start line without a matching end line.
            if (isTraceEnabled)
                Log.Trace($"Start method GetPaymentTypesToStornoPastOrderItems from plugin “{plugin.Name}” ({identifier})");
                
            // The work runs inside the scope returned by PreventDisposing; because it is a using
            // block, the scope is released on every exit path, including exceptions thrown by the
            // inner call or the projection.
            using (PreventDisposing())
            {
                // The metric is recorded on every call that reaches this point, before the
                // operation runs, so failed operations are counted too.
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_storno_past_order_items", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                // One projector serves every element of this call's result.
                var projector = new Data.Projector();
                // ToList forces the Select to run here, inside the PreventDisposing scope; with
                // deferred execution the elements would instead be projected later, after the
                // scope had been released.
                var result = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();

                // The end trace reports only the item count, for example "with 3 items", not the
                // items themselves.
                if (isTraceEnabled)
                    Log.Trace($"End method GetPaymentTypesToStornoPastOrderItems from plugin “{plugin.Name}” with {result.Count} items ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            // Same trace pattern as the other members: one level check, one identifier per call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            if (isTraceEnabled)
                Log.Trace($"Start method GetTaxationSystemsToStornoPastOrderItems from plugin “{plugin.Name}” ({identifier})");
                
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_taxation_systems_to_storno_past_order_items", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                // Unlike the payment-type member, the inner result is returned as it is, with no
                // projection step.
                var result = GetTaxationSystemsToStornoPastOrderItems();

                // The result is interpolated directly, so the trace shows the list's string form
                // rather than an item count.
                if (isTraceEnabled)
                    Log.Trace($"End method GetTaxationSystemsToStornoPastOrderItems from plugin “{plugin.Name}” with {result} ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            // Same per-call trace setup as the rest of the service.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            // Null-conditional access keeps this trace from throwing on null arguments, which are
            // only rejected below.
            if (isTraceEnabled)
                Log.Trace($"Start method StartService from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({identifier})");
                
            // The arguments are checked in this order, so when several are null the exception
            // names credentials first, then order, then service.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // An extensionPoint of zero marks the default operation service and is always
            // accepted; a nonzero value passes only if its UIEvents bit is set, so a handler
            // registered for any other event kinds alone gets this exception.
            if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.UIEvents) == 0)
            {
                throw new InvalidOperationException($"Method “StartService” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // The order is mapped to its source object before the telemetry scope, so an order
            // that cannot be mapped fails without a metric being recorded.
            var objOrder1 = GetOrderSource(order);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.start_service", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                // Credentials are resolved to a user inside the scope and after the metric, so
                // invalid credentials are still counted as a call.
                var user1 = GetUser(credentials);

                // The resolved user, the source order and the service item as received are passed
                // to the inner overload; the service item is not mapped.
                StartService(user1, objOrder1, service);
                                
                if (isTraceEnabled)
                    Log.Trace($"End method StartService from plugin “{plugin.Name}” ({identifier})");
            }
        }

        /// <inheritdoc/>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            // Mirrors StartService step for step; only the metric name, trace text and inner call
            // differ.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            if (isTraceEnabled)
                Log.Trace($"Start method StopService from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({identifier})");
                
            // Checks keep the same order as in StartService: credentials, then order, then
            // service.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // Same rule as StartService: the default service or a handler whose flags include
            // UIEvents.
            if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.UIEvents) == 0)
            {
                throw new InvalidOperationException($"Method “StopService” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // Mapping happens before the PreventDisposing scope, as in StartService.
            var objOrder1 = GetOrderSource(order);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.stop_service", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var user1 = GetUser(credentials);

                // Stops the service through the inner overload using the resolved user and source
                // order.
                StopService(user1, objOrder1, service);
                                
                if (isTraceEnabled)
                    Log.Trace($"End method StopService from plugin “{plugin.Name}” ({identifier})");
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            // Same per-call trace setup; this member takes no arguments, so nothing is validated.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            if (isTraceEnabled)
                Log.Trace($"Start method GetOrganizationFingerprint from plugin “{plugin.Name}” ({identifier})");
                
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_organization_fingerprint", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                // Besides the trace lines, a debug-level entry records which plugin asked for the
                // fingerprint; it is written whenever debug logging is enabled, independent of the
                // trace check.
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);

                // The byte array from the inner overload is returned as it is, without copying or
                // projection.
                var result = GetOrganizationFingerprint();

                if (isTraceEnabled)
                    Log.Trace($"End method GetOrganizationFingerprint from plugin “{plugin.Name}” with {result} ({identifier})");

                // Returns the same array instance that the inner overload produced.
                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            // Same per-call trace setup as the other members.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            // The (object) cast lets the nullable count and the string "null" share one ??
            // expression: a null list prints "null", a list of 3 prints "3".
            if (isTraceEnabled)
                Log.Trace($"Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" cookingItems within {(object)cookingItems?.Count() ?? "null"} items separateModifiers within {(object)separateModifiers?.Count() ?? "null"} items newStatus=\"{newStatus}\" ({identifier})");
                
            // All three references are required, checked as order, then cookingItems, then
            // separateModifiers; empty lists are accepted. No extensionPoint restriction applies
            // to this member.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (cookingItems == null)
            {
                throw new ArgumentNullException(nameof(cookingItems));
            }

            if (separateModifiers == null)
            {
                throw new ArgumentNullException(nameof(separateModifiers));
            }

            // Only the kitchen order is mapped to its source object; both item lists are handed on
            // as received.
            var objOrder1 = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);

                // The boolean from the inner overload is returned unchanged and also appears in
                // the end trace.
                var result = ChangeKitchenOrderItemsProcessingStatus(objOrder1, cookingItems, separateModifiers, newStatus);

                if (isTraceEnabled)
                    Log.Trace($"End method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with {result} ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            // Same per-call trace setup as the other members.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            if (isTraceEnabled)
                Log.Trace($"Start method GetAvailableKitchenStatuses from plugin “{plugin.Name}” with argument(s) restaurantSection=\"{restaurantSection?.Id}\" ({identifier})");
                
            // A section is required; there is no fallback to a default section.
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            // The section is mapped to its source object before entering the scope, so mapping
            // failures skip the metric.
            var objRestaurantSection1 = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_available_kitchen_statuses", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);

                // The statuses come back from the inner overload without projection.
                var result = GetAvailableKitchenStatuses(objRestaurantSection1);

                if (isTraceEnabled)
                    Log.Trace($"End method GetAvailableKitchenStatuses from plugin “{plugin.Name}” with {result} ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            // Same per-call trace setup as the other members.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            // Credentials are deliberately kept out of the trace; only role and user ids are
            // printed.
            if (isTraceEnabled)
                Log.Trace($"Start method OpenPersonalSession from plugin “{plugin.Name}” with argument(s) role=\"{role?.Id}\" user=\"{user?.Id}\" ({identifier})");
                
            // Only credentials are mandatory here; role and user may each be null.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Role and user are mapped only when present, and a null stays null when passed to the
            // inner overload, so the inner call must accept either missing.
            var objRole1 = role != null ? GetRoleSource(role) : null;
            var objUser1 = user != null ? GetUserSource(user) : null;
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.open_personal_session", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                // The credentials are resolved to the acting user, which is distinct from the
                // optional target user passed as objUser1.
                var user1 = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);

                // Opens the session with the acting user, the optional role and the optional
                // target user, returning the inner overload's boolean.
                var result = OpenPersonalSession(user1, objRole1, objUser1);

                if (isTraceEnabled)
                    Log.Trace($"End method OpenPersonalSession from plugin “{plugin.Name}” with {result} ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            // Same per-call trace setup as the other members.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            if (isTraceEnabled)
                Log.Trace($"Start method ClosePersonalSession from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({identifier})");
                
            // As in OpenPersonalSession, credentials are required and the target user is optional.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // A null target user is passed on as null rather than rejected.
            var objUser1 = user != null ? GetUserSource(user) : null;
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.close_personal_session", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var user1 = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);

                // Closes the session with the acting user and the optional target user, returning
                // the inner boolean.
                var result = ClosePersonalSession(user1, objUser1);

                if (isTraceEnabled)
                    Log.Trace($"End method ClosePersonalSession from plugin “{plugin.Name}” with {result} ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            // Same per-call trace setup as the other members.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            if (isTraceEnabled)
                Log.Trace($"Start method GetUserRoles from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({identifier})");
                
            // A user is required; the roles come from that user, not from the caller's
            // credentials, which this member does not take.
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // Mapping to the source user happens before the scope, so an unmappable user throws
            // without a metric.
            var objUser1 = GetUserSource(user);
            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_user_roles", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var projector = new Data.Projector();
                // Unlike most members, this reads GetActiveRoles from the source user directly
                // instead of calling an inner overload; only active roles are returned, each
                // projected, and ToList runs the projection inside the scope.
                var result = objUser1.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();

                if (isTraceEnabled)
                    Log.Trace($"End method GetUserRoles from plugin “{plugin.Name}” with {result.Count} items ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            // Same per-call trace setup as the other members.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            if (isTraceEnabled)
                Log.Trace($"Start method GetAllergenGroupsByOrderRootItem from plugin “{plugin.Name}” with argument(s) orderRootItem=\"{orderRootItem?.Id}\" ({identifier})");
                
            // The root item is required, but it is not mapped through a Get*Source helper; the API
            // object itself goes to the inner overload.
            if (orderRootItem == null)
            {
                throw new ArgumentNullException(nameof(orderRootItem));
            }

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_allergen_groups_by_order_root_item", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var projector = new Data.Projector();
                // Each allergen group is projected and the list is materialized before the scope
                // ends.
                var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();

                if (isTraceEnabled)
                    Log.Trace($"End method GetAllergenGroupsByOrderRootItem from plugin “{plugin.Name}” with {result.Count} items ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            // Same per-call trace setup as the other members.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            // Count() on the array is wrapped like the kitchen lists, printing "null" for a null
            // array and the element count otherwise.
            if (isTraceEnabled)
                Log.Trace($"Start method GetAllergenGroupsByProductIds from plugin “{plugin.Name}” with argument(s) productIds within {(object)productIds?.Count() ?? "null"} items ({identifier})");
                
            // Only null is rejected; an empty array is passed on to the inner overload.
            if (productIds == null)
            {
                throw new ArgumentNullException(nameof(productIds));
            }

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_allergen_groups_by_product_ids", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var projector = new Data.Projector();
                // The id array is forwarded as received, and the resulting groups are projected
                // into a new list.
                var result = GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();

                if (isTraceEnabled)
                    Log.Trace($"End method GetAllergenGroupsByProductIds from plugin “{plugin.Name}” with {result.Count} items ({identifier})");

                return result;
            }
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Remoting API")]
        void IOperationServiceInternal.TryEditCurrentOrder(RemotingHelpers.IRemotableAction<(IOrder orderEntity, IOperationService orderOperations, UI.IViewManager viewManager)> callback)
        {
            // Same per-call trace setup as the other members.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var identifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty ;
            
            // The callback appears in the trace through its string form, since it has no id.
            if (isTraceEnabled)
                Log.Trace($"Start method TryEditCurrentOrder from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({identifier})");
                
            // The callback is required because it is always handed to the inner overload.
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Stricter than StartService and StopService: any nonzero extensionPoint is rejected,
            // including one with UIEvents set, so only the default operation service, where
            // extensionPoint is zero, can edit the current order.
            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_edit_current_order", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);

                // The plugin's callback is wrapped by RemotableCallbackHelper.InvokeRemotable
                // before reaching the inner overload, which receives the wrapper rather than the
                // callback itself.
                TryEditCurrentOrder(RemotableCallbackHelper.InvokeRemotable(callback));
                                
                // The end trace is written only when the inner call returns normally; an exception
                // from it leaves just the start line.
                if (isTraceEnabled)
                    Log.Trace($"End method TryEditCurrentOrder from plugin “{plugin.Name}” ({identifier})");
            }
        }

    }
}
