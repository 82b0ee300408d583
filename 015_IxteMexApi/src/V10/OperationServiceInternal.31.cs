/*
 * Implements the V10 read operations of IOperationServiceInternal as explicit interface members,
 * each wrapping a class member of the same name or with an Impl suffix. Every wrapper follows one
 * sequence: check once whether trace logging is on, record a usage metric tagged with the plugin's
 * name and version, trace the start, and run the lookup inside the PreventDisposing scope. Where
 * the inner member returns internal entities, the wrapper maps them through a fresh Projector
 * before tracing the end and returning. Start and end trace lines of one call share a Guid so they
 * can be matched in the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;


namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Implementation of IOperationServiceInternal

        /// <summary>
        /// Returns users as plugin-facing IUser objects. The fromAllDepartments flag is passed
        /// unchanged to the inner GetUsers, which decides what it widens.
        /// </summary>
        IReadOnlyList<IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            // The trace level is read once per call, so the start and end lines agree even if
            // logging configuration changes while the call runs.
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh Guid is made only when tracing is on and is used only inside trace messages.
            // Otherwise the string stays empty and no Guid is generated.
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Records a usage metric on every call, whether or not tracing is on, tagged with the
            // API version and the calling plugin's name and version. A new tag dictionary is
            // allocated each time.
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_users", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetUsers from plugin “{plugin.Name}” with argument(s) fromAllDepartments=\"{fromAllDepartments}\" ({logGuid})" );

            // The disposable returned by PreventDisposing wraps the lookup and projection. The
            // using block disposes it on every exit path, including exceptions thrown by the inner
            // call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);

                // A new Projector is created per call, so no projector state is shared between
                // calls or threads.
                var projector = new Projector();
                // Inside an explicit interface implementation, the simple name GetUsers binds to a
                // class member, not to this method, so there is no recursion. ToList forces the
                // lazy Select to run here, inside the using scope, rather than later when the
                // plugin enumerates the result.
                var result = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetUsers from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
                // The List is returned through IReadOnlyList, so an empty source yields an empty
                // list, not null.
                return result;
            }

        }

        /// <summary>
        /// Resolves the plugin's user to an internal source object and returns its full name from
        /// the inner GetUserFullName.
        /// </summary>
        UserFullName IOperationServiceInternal.GetUserFullName(IUser user)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_user_full_name", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetUserFullName from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({logGuid})" );

            // The source lookup runs before the PreventDisposing scope is entered, so an exception
            // it throws leaves before the scope is created or the debug line is written.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);

                // The result is returned as produced, without a Projector step, and the end trace
                // prints it through its ToString.
                var result = GetUserFullName(userSource);

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetUserFullName from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns orders projected to IOrder. Both flags go unchanged to the inner GetOrders,
        /// which does the filtering.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_orders", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=\"{includeDeleted}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({logGuid})" );

            using (PreventDisposing())
            {
                var projector = new Projector();
                // Each order is mapped by the shared per-call projector. ToList makes the result a
                // snapshot taken while the scope is held.
                var result = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).ToList();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetOrders from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns delivery orders projected for plugins. includeDeleted is forwarded as is.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_orders", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetDeliveryOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=\"{includeDeleted}\" ({logGuid})" );

            using (PreventDisposing())
            {
                var projector = new Projector();
                // The explicit cast fixes the list element type to IDeliveryOrder. If a projected
                // value were not one, the cast would throw InvalidCastException when ToList
                // reaches that element.
                var result = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder)projector.CreateFrom(e)).ToList();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetDeliveryOrders from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns all reserves, projected element by element. This call takes no arguments and
        /// filters nothing itself.
        /// </summary>
        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_reserves", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetReserves from plugin “{plugin.Name}” ({logGuid})" );

            using (PreventDisposing())
            {
                var projector = new Projector();
                // Same projection pattern as GetOrders. The result count, not its contents, goes
                // into the end trace.
                var result = GetReserves().Select(e => projector.CreateFrom(e)).ToList();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetReserves from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Looks up organization details by the given id, with no projection step.
        /// </summary>
        OrganizationDetailsInfo IOperationServiceInternal.GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_organization_details_by_id", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetOrganizationDetailsById from plugin “{plugin.Name}” with argument(s) eInvoiceOrganizationId=\"{eInvoiceOrganizationId}\" ({logGuid})" );

            using (PreventDisposing())
            {
                // The id is passed through unvalidated, so Guid.Empty reaches the inner lookup as
                // is.
                var result = GetOrganizationDetailsById(eInvoiceOrganizationId);

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetOrganizationDetailsById from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns orders changed since the given revision, as the ChangedEntities container built
        /// by the inner member. The container is returned without a Projector step.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_orders", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetChangedOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({logGuid})" );

            using (PreventDisposing())
            {
                // revisionFrom and the delivery flag are forwarded as received, with no range
                // check here.
                var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetChangedOrders from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Delivery-order counterpart of GetChangedOrders. The revision number is forwarded
        /// unchanged and the result returned as built.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_delivery_orders", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetChangedDeliveryOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({logGuid})" );

            using (PreventDisposing())
            {
                var result = GetChangedDeliveryOrders(revisionFrom);

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetChangedDeliveryOrders from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns kitchen orders changed since revisionFrom, with the same pass-through shape as
        /// the other GetChanged wrappers.
        /// </summary>
        ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_kitchen_orders", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetChangedKitchenOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({logGuid})" );

            using (PreventDisposing())
            {
                var result = GetChangedKitchenOrders(revisionFrom);

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetChangedKitchenOrders from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns reserves changed since revisionFrom. No projection or validation happens in this
        /// wrapper.
        /// </summary>
        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_reserves", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetChangedReserves from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({logGuid})" );

            using (PreventDisposing())
            {
                var result = GetChangedReserves(revisionFrom);

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetChangedReserves from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns stop-list changes since revisionFrom as the DTO produced by the inner member.
        /// </summary>
        ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_stop_list_items", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetChangedStopListItems from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({logGuid})" );

            using (PreventDisposing())
            {
                var result = GetChangedStopListItems(revisionFrom);

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetChangedStopListItems from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Reports whether the given discount type is active for deliveries, after mapping it to
        /// its internal source.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_active_for_deliveries", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            // Because the metric and the start trace come before the null check, a call with a
            // null discount type is still counted and traced before it throws.
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method IsActiveForDeliveries from plugin “{plugin.Name}” with argument(s) discountType=\"{discountType?.Id}\" ({logGuid})" );

            // Rejects null before GetDiscountTypeSource is reached, so the source lookup never
            // receives null.
            if (discountType == null) throw new ArgumentNullException("discountType");
            // As in GetUserFullName, the source is resolved before the scope is entered.
            var discountTypeSource = GetDiscountTypeSource(discountType);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);

                // Calls the Impl member explicitly, keeping the computation apart from this
                // interface member that wraps it.
                var result = IsActiveForDeliveriesImpl(discountTypeSource);

                if (isLogTraceEnabled)
                    Log.Trace($"End method IsActiveForDeliveries from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Computes the delivery terminal workload and projects it to the plugin-facing interface.
        /// </summary>
        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.calculate_delivery_terminal_workload", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” ({logGuid})" );

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);

                // The variable is named presenter but holds a Projector, used the same way as in
                // the list methods.
                var presenter = new Projector();
                // The inner calculation runs first and its result is mapped once. The whole step
                // happens inside the scope because both calls sit in the using block.
                var result = presenter.CreateFrom(CalculateDeliveryTerminalWorkload());

                if (isLogTraceEnabled)
                    Log.Trace($"End method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns the restaurant section used for delivery, projected for plugins. The fully
        /// qualified return type keeps the Organization.Sections interface from clashing with other
        /// imported namespaces.
        /// </summary>
        Api.Data.Organization.Sections.IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_section", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method GetDeliverySection from plugin “{plugin.Name}” ({logGuid})" );

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);

                var presenter = new Projector();
                // GetDeliverySectionImpl supplies the internal section and CreateFrom maps it. How
                // a null section is handled is left to that overload.
                var result = presenter.CreateFrom(GetDeliverySectionImpl());

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetDeliverySection from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns whether delivery is active, as reported by the inner IsDeliveryActive.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_active", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method IsDeliveryActive from plugin “{plugin.Name}” ({logGuid})" );

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);

                // The simple name binds to the class member, not this explicit implementation, so
                // this is a delegation, not a self-call.
                var result = IsDeliveryActive();

                if (isLogTraceEnabled)
                    Log.Trace($"End method IsDeliveryActive from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Reports whether the order with the given id has a VAT invoice, with the id forwarded
        /// unchanged.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_order_has_vat_invoice", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method IsOrderHasVatInvoice from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({logGuid})" );

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);

                // No existence check on orderId happens here. Whatever the inner member does for
                // an unknown id is what the plugin sees.
                var result = IsOrderHasVatInvoice(orderId);

                if (isLogTraceEnabled)
                    Log.Trace($"End method IsOrderHasVatInvoice from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        /// <summary>
        /// Returns whether delivery confirmation is active, delegating to the same-named class
        /// member.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            bool isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_confirmation_active", new Dictionary<string, object> { {"brarovo.api_version", "V10"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
            if ( isLogTraceEnabled )
                Log.Trace( $"Start method IsDeliveryConfirmationActive from plugin “{plugin.Name}” ({logGuid})" );

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);

                // The boolean is returned directly and also written to the end trace when tracing
                // is on.
                var result = IsDeliveryConfirmationActive();

                if (isLogTraceEnabled)
                    Log.Trace($"End method IsDeliveryConfirmationActive from plugin “{plugin.Name}” with {result} ({logGuid})");
                return result;
            }

        }

        #endregion
    }
}
