/*
 * Explicit implementations of the plugin-facing operation service interface for the V10Preview1
 * API, each wrapping a call into the class's own non-interface members of the same name. Every
 * method follows one sequence: check once whether trace logging is on, make a per-call correlation
 * id, record a tagged usage metric, trace the start, validate and resolve arguments, run the work
 * inside the PreventDisposing scope, project internal entities to API objects through a Projector
 * where needed, then trace the end. All methods share the plugin, Log and extensionPoint members
 * of the class. Metrics are recorded before any argument check, so calls that later throw are
 * still counted.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using log4net.Core;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Users;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using BaseIUser = Brarovo.CashServer.Services.Data.IUser;
using BaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using BaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;
using BaseReserve = Brarovo.CashServer.Services.Data.IReserveEntity;
using DeliveryCancelCauseEntity = Brarovo.CashServer.Services.Data.IDeliveryCancelCause;
using DeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    #region Implementation

    /// <summary>
    /// Operation service representation.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the full name of the given API user by resolving it to its internal source
        /// object and delegating to the class's own GetUserFullName overload that takes that
        /// source.
        /// </summary>
        UserFullName IOperationServiceInternal.GetUserFullName(IUser user)
        {
            // Read once per call so that when Trace is off, both the Guid allocation and the
            // string.Format work for the start and end messages are skipped.
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            // The Guid string tags both the start and end trace lines of one call, so interleaved
            // calls from several plugins can be paired in the log; when tracing is off it is the
            // empty string and is never written.
            var operationLogMessage = logEnabled
                ? Guid.NewGuid().ToString()
                : string.Empty;

            // Recorded before any logging or argument handling, tagged with the API version and
            // the calling plugin's name and version, so every call is counted, including ones that
            // later throw.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_user_full_name", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // The user id is written as a nullable Guid, so a null argument logs as an empty value
            // instead of throwing inside the trace call.
            if (logEnabled)
                Log.Trace(string.Format("Start method GetUserFullName from plugin “{0}” with argument(s) user=\"{1}\" ({2})",
                    plugin.Name,
                    user == null ? (Guid?) null : user.Id,
                    operationLogMessage));
            // Resolution happens before the scope is entered, so an exception thrown while mapping
            // the argument leaves without ever taking the PreventDisposing scope.
            var userSource = GetUserSource(user);
            // The using block disposes the returned scope on every exit path, both the normal
            // return and an exception from the delegated call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
                // Explicit interface members cannot be called by simple name, so this resolves to
                // the class's overload taking the resolved source, not to this method recursively.
                var result = GetUserFullName(userSource);
                // The result is written through string.Format, which uses its ToString
                // representation.
                if (logEnabled)
                    Log.Trace(string.Format("End method GetUserFullName from plugin “{0}” with {1} ({2})",
                        plugin.Name,
                        result,
                        operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Returns all orders as API objects; both flags are forwarded unchanged to the internal
        /// GetOrders, which decides what they filter.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_orders", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format(
                    "Start method GetOrders from plugin “{0}” with argument(s) includeDeleted=\"{1}\" excludeDeliveryOrders=\"{2}\" ({3})",
                    plugin.Name, includeDeleted, excludeDeliveryOrders, operationLogMessage));
            using (PreventDisposing())
            {
                // One Projector serves every element of this call, and a new one is made for each
                // call.
                var projector = new Projector();
                // ToList forces the lazy Select to run here, inside the PreventDisposing scope;
                // returning the bare query would defer enumeration of the internal entities until
                // after the scope is released.
                var result = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).ToList();
                // Only the element count is traced, not the orders themselves, to keep the message
                // short for large lists.
                if (logEnabled)
                    Log.Trace(string.Format("End method GetOrders from plugin “{0}” with {1} items ({2})",
                        plugin.Name, result.Count, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Returns delivery orders as API objects, with includeDeleted forwarded unchanged to the
        /// internal GetDeliveryOrders.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_orders", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format(
                    "Start method GetDeliveryOrders from plugin “{0}” with argument(s) includeDeleted=\"{1}\" ({2})",
                    plugin.Name, includeDeleted, operationLogMessage));
            using (PreventDisposing())
            {
                var projector = new Projector();
                // The explicit cast types the list as IDeliveryOrder; if the projection of an
                // element did not implement IDeliveryOrder, this line would throw
                // InvalidCastException for that element.
                var result = GetDeliveryOrders(includeDeleted)
                    .Select(e => (IDeliveryOrder) projector.CreateFrom(e)).ToList();
                if (logEnabled)
                    Log.Trace(string.Format("End method GetDeliveryOrders from plugin “{0}” with {1} items ({2})",
                        plugin.Name, result.Count, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Returns all reserves projected to API objects, following the same
        /// materialize-inside-the-scope pattern as GetOrders.
        /// </summary>
        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_reserves", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method GetReserves from plugin “{0}” ({1})", plugin.Name, operationLogMessage));
            using (PreventDisposing())
            {
                var projector = new Projector();
                // Materialized with ToList inside the scope for the same reason as in GetOrders.
                var result = GetReserves().Select(e => projector.CreateFrom(e)).ToList();
                if (logEnabled)
                    Log.Trace(string.Format("End method GetReserves from plugin “{0}” with {1} items ({2})",
                        plugin.Name, result.Count, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Looks up organization details by the given id; no null check is needed because Guid is a
        /// value type.
        /// </summary>
        OrganizationDetailsInfo IOperationServiceInternal.GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_organization_details_by_id", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format(
                    "Start method GetOrganizationDetailsById from plugin “{0}” with argument(s) eInvoiceOrganizationId=\"{1}\" ({2})",
                    plugin.Name, eInvoiceOrganizationId, operationLogMessage));
            using (PreventDisposing())
            {
                // The internal result is already an API type, so it is returned as is without a
                // Projector.
                var result = GetOrganizationDetailsById(eInvoiceOrganizationId);
                if (logEnabled)
                    Log.Trace(string.Format("End method GetOrganizationDetailsById from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Returns orders changed since the given revision; revisionFrom and the exclusion flag
        /// pass straight through, and the ChangedEntities result is returned without projection
        /// here.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_orders", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method GetChangedOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" excludeDeliveryOrders=\"{2}\" ({3})",
                    plugin.Name, revisionFrom, excludeDeliveryOrders, operationLogMessage));
            using (PreventDisposing())
            {
                // Any range checking of revisionFrom, for example a negative value, is left to the
                // internal GetChangedOrders.
                var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
                if (logEnabled)
                    Log.Trace(string.Format("End method GetChangedOrders from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Same pass-through pattern as GetChangedOrders, for delivery orders since revisionFrom.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_delivery_orders", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method GetChangedDeliveryOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})",
                    plugin.Name, revisionFrom, operationLogMessage));
            using (PreventDisposing())
            {
                var result = GetChangedDeliveryOrders(revisionFrom);
                if (logEnabled)
                    Log.Trace(string.Format("End method GetChangedDeliveryOrders from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Same pass-through pattern, for kitchen orders changed since revisionFrom.
        /// </summary>
        ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_kitchen_orders", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method GetChangedKitchenOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})",
                    plugin.Name, revisionFrom, operationLogMessage));
            using (PreventDisposing())
            {
                var result = GetChangedKitchenOrders(revisionFrom);
                if (logEnabled)
                    Log.Trace(string.Format("End method GetChangedKitchenOrders from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Same pass-through pattern, for reserves changed since revisionFrom.
        /// </summary>
        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_reserves", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method GetChangedReserves from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})",
                    plugin.Name, revisionFrom, operationLogMessage));
            using (PreventDisposing())
            {
                var result = GetChangedReserves(revisionFrom);
                if (logEnabled)
                    Log.Trace(string.Format("End method GetChangedReserves from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Same pass-through pattern, returning the stop-list change set as the DTO produced by the
        /// internal call.
        /// </summary>
        ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_stop_list_items", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method GetChangedStopListItems from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})",
                    plugin.Name, revisionFrom, operationLogMessage));
            using (PreventDisposing())
            {
                var result = GetChangedStopListItems(revisionFrom);
                if (logEnabled)
                    Log.Trace(string.Format("End method GetChangedStopListItems from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Tells whether the given discount type is active for deliveries by resolving it to its
        /// internal source and delegating to IsActiveForDeliveriesImpl.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_active_for_deliveries", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // The start trace is written before the null check, so a null argument is logged with
            // an empty id just before the exception below is thrown.
            if (logEnabled)
                Log.Trace(string.Format("Start method IsActiveForDeliveries from plugin “{0}” with argument(s) discountType=\"{1}\" ({2})",
                    plugin.Name, discountType == null ? (Guid?) null : discountType.Id, operationLogMessage));
            // Unlike GetUserFullName, a null argument is rejected explicitly with
            // ArgumentNullException, after the metric has been recorded.
            if (discountType == null)
                throw new ArgumentNullException("discountType");
            // Resolved outside the scope, like the user in GetUserFullName.
            var discountTypeSource = GetDiscountTypeSource(discountType);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
                // The call goes to the Impl method rather than to a same-named overload, so no
                // overload resolution is involved.
                var result = IsActiveForDeliveriesImpl(discountTypeSource);
                if (logEnabled)
                    Log.Trace(string.Format("End method IsActiveForDeliveries from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Computes the delivery terminal workload internally and projects it to the API workload
        /// object.
        /// </summary>
        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.calculate_delivery_terminal_workload", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method CalculateDeliveryTerminalWorkload from plugin “{0}” ({1})", plugin.Name, operationLogMessage));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation",
                    plugin.Name);
                // A fresh Projector is made for the single projected value.
                var result = new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
                if (logEnabled)
                    Log.Trace(string.Format("End method CalculateDeliveryTerminalWorkload from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Returns the delivery restaurant section from GetDeliverySectionImpl, projected to an API
        /// section.
        /// </summary>
        IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_section", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method GetDeliverySection from plugin “{0}” ({1})", plugin.Name, operationLogMessage));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
                // Projection happens inside the scope, so the internal section is read before the
                // scope is released.
                var result = new Projector().CreateFrom(GetDeliverySectionImpl());
                if (logEnabled)
                    Log.Trace(string.Format("End method GetDeliverySection from plugin “{0}” with {1} ({2})", plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Reports whether delivery is active; it takes no arguments and does no projection.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_active", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method IsDeliveryActive from plugin “{0}” ({1})", plugin.Name, operationLogMessage));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation",
                    plugin.Name);
                // Resolves to the class's own parameterless IsDeliveryActive, not to this explicit
                // interface member.
                var result = IsDeliveryActive();
                if (logEnabled)
                    Log.Trace(string.Format("End method IsDeliveryActive from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Tells whether the order with the given id has a VAT invoice; the id is passed through
        /// unchecked.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_order_has_vat_invoice", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method IsOrderHasVatInvoice from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})",
                    plugin.Name, orderId, operationLogMessage));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
                // Delegates to the class's same-named member taking the Guid.
                var result = IsOrderHasVatInvoice(orderId);
                if (logEnabled)
                    Log.Trace(string.Format("End method IsOrderHasVatInvoice from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Reports whether delivery confirmation is active, with the same delegation pattern as
        /// IsDeliveryActive.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_confirmation_active", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logEnabled)
                Log.Trace(string.Format("Start method IsDeliveryConfirmationActive from plugin “{0}” ({1})", plugin.Name, operationLogMessage));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation",
                    plugin.Name);
                var result = IsDeliveryConfirmationActive();
                if (logEnabled)
                    Log.Trace(string.Format("End method IsDeliveryConfirmationActive from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, operationLogMessage));
                return result;
            }
        }

        /// <summary>
        /// Cancels a delivery on behalf of the user identified by credentials, after validating
        /// every reference argument, rejecting calls from notification handlers and resolving the
        /// delivery and cause to their internal entities.
        /// </summary>
        void IOperationServiceInternal.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials)
        {
            var logEnabled = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
            var operationLogMessage = logEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.cancel_new_delivery", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // Credentials are not written to the trace; the delivery and cause are logged by id,
            // with null shown as empty, and the comment as given.
            if (logEnabled)
                Log.Trace(string.Format("Start method CancelNewDelivery from plugin “{0}” with argument(s) delivery=\"{1}\" cancelCause=\"{2}\" cancelComment=\"{3}\" ({4})",
                    plugin.Name, delivery == null ? (Guid?) null : delivery.Id, cancelCause == null ? (Guid?) null : cancelCause.Id, cancelComment, operationLogMessage)
                    );
            // The checks run in this order, so when several arguments are null, the exception
            // names credentials first, then delivery, then cancelCause; cancelComment is not
            // checked and may be null.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            if (cancelCause == null)
                throw new ArgumentNullException("cancelCause");
            // Only an operation service whose extensionPoint is Undefined may cancel, so an
            // instance bound to any extension point fails here before anything is resolved.
            if (extensionPoint != ExtensionPoints.Undefined)
                throw new InvalidOperationException(
                    "Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            // The resolved sources are cast to the concrete entity interfaces the internal
            // CancelNewDelivery needs; a source of another type would throw InvalidCastException
            // here, outside the scope.
            var deliverySource = (DeliveryOrderEntity)GetDeliveryOrderSource(delivery);
            var cancelCauseSource = (DeliveryCancelCauseEntity)GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing())
            {
                // Unlike the argument sources, the user is resolved from credentials inside the
                // scope, so a failure there still releases it.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                // The method returns nothing, so the end trace only marks success; if the cancel
                // throws, no end line is written for this correlation id.
                CancelNewDelivery(user, deliverySource, cancelCauseSource, cancelComment);
                if (logEnabled)
                    Log.Trace(string.Format("End method CancelNewDelivery from plugin “{0}” ({1})", plugin.Name,
                        operationLogMessage));
            }
        }
    }
    #endregion
}
