/*
 * Exposes a set of read-only queries to plugins through the V10Preview2 operation service: users,
 * orders, delivery orders, reserves, change sets by revision, organization details and several
 * delivery flags. Each explicit interface method here runs the same wrapper around a same-named
 * member of this partial class. It first checks whether trace logging is on and records a tagged
 * usage metric. It then logs a start line and enters a PreventDisposing scope. Inside that scope
 * it calls the internal member, converts domain objects to API types through a fresh Projector
 * where needed, logs an end line and returns the value.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMex.Api.V10Preview2.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Users;
using Brarovo.Telemetry;
using Brarovo.Framework.Common.Log;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using OrganizationDetailsInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using IReserve = IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve;
using IRestaurantSection = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the users as API objects. fromAllDepartments is passed unchanged to the class's
        /// own GetUsers overload, and each element is converted by the Projector.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Security.IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            // Reads the trace level once at the start, so the start and end messages of one call
            // are either both written or both skipped, even if the logging level changes during
            // the call.
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID is made only when tracing is on, because logId is used only inside
            // trace messages. With tracing on, the start and end lines of one call carry the same
            // id in parentheses, such as "(3f2a…)". That lets a reader pair them when calls from
            // several plugins interleave in the log.
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            // The metric is recorded before any argument check or work, so calls that later throw
            // are still counted. The tags always carry the literal API version "V10Preview2" plus
            // the calling plugin's name and version, so usage can be split by plugin.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_users",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // The argument is written between doubled quotes because this is a verbatim
            // interpolated string, so the log shows fromAllDepartments="True" or "False".
            if (traceLog)
                Log.Trace(
                    $@"Start method GetUsers from plugin “{plugin.Name}” with argument(s) fromAllDepartments=""{fromAllDepartments}"" ({logId})");

            // The data is fetched and projected only while the PreventDisposing scope is held. The
            // scope is released when the using block ends, including when an exception is thrown.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);
                // One Projector instance is created per call and reused for every element of this
                // result. It is not kept between calls.
                var projector = new Projector();
                // Select is lazy, so the ToList here forces the whole query and projection to run
                // inside the PreventDisposing scope rather than after it. The materialized list
                // also gives the Count shown in the end trace line.
                var result = GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();
                if (traceLog)
                    Log.Trace($"End method GetUsers from plugin “{plugin.Name}” with " +
                              $"{result.Count} items ({logId})");
                // The list is returned as IReadOnlyList. An empty source yields an empty list, and
                // the end trace then reports "0 items".
                return result;
            }
        }

        /// <summary>
        /// Returns a full-name value for the given API user. The user is first mapped back to a
        /// source object, and the internal GetUserFullName works on that object.
        /// </summary>
        UserFullName IOperationServiceInternal.GetUserFullName(IxteMexApiV10::IxteMex.Api.Data.Security.IUser user)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_user_full_name",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method GetUserFullName from plugin “{plugin.Name}” with argument(s) user=""{user?.Id}"" ({logId})");

            // The API user is resolved to its source object before the PreventDisposing scope is
            // entered. Any failure in that lookup therefore happens outside the scope, after the
            // metric and start trace have already been written.
            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
                // The result is returned without projection. The end trace line prints it through
                // its ToString.
                var result = GetUserFullName(userSource);
                if (traceLog)
                    Log.Trace($"End method GetUserFullName from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Returns orders as API objects. Both flags are passed unchanged to the internal
        /// GetOrders, which decides whether deleted orders and delivery orders appear in the list.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_orders",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // Unlike several other methods here, this one writes no debug line naming the calling
            // plugin. Only the metric and the optional trace lines record the call.
            if (traceLog)
                Log.Trace(
                    $@"Start method GetOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=""{
                            includeDeleted
                        }"" excludeDeliveryOrders=""{excludeDeliveryOrders}"" ({logId})");

            // As in GetUsers, the query and its projection both run inside this scope, because
            // ToList materializes the list before the block exits.
            using (PreventDisposing())
            {
                var projector = new Projector();
                // Each order from the internal GetOrders is converted one by one with the shared
                // Projector. The order of the source sequence is kept.
                var result = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e))
                    .ToList();
                if (traceLog)
                    Log.Trace($"End method GetOrders from plugin “{plugin.Name}” with " +
                              $"{result.Count} items ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Returns delivery orders as API objects. includeDeleted is passed unchanged to the
        /// internal GetDeliveryOrders.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_orders",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method GetDeliveryOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=""{includeDeleted}"" ({logId})");

            using (PreventDisposing())
            {
                var projector = new Projector();
                // The explicit cast narrows each projected value to IDeliveryOrder. If a projected
                // object did not implement that interface, ToList would throw InvalidCastException
                // inside the scope, and no partial list would be returned.
                var result = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder)projector.CreateFrom(e))
                    .ToList();
                if (traceLog)
                    Log.Trace($"End method GetDeliveryOrders from plugin “{plugin.Name}” with " +
                              $"{result.Count} items ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Returns all reserves as API objects. It takes no arguments, so the start trace line
        /// carries only the plugin name and the call id.
        /// </summary>
        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_reserves",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace($@"Start method GetReserves from plugin “{plugin.Name}” ({logId})");

            using (PreventDisposing())
            {
                var projector = new Projector();
                // The reserves are projected and materialized inside the scope, the same way as
                // for orders.
                var result = GetReserves().Select(e => projector.CreateFrom(e)).ToList();
                if (traceLog)
                    Log.Trace($"End method GetReserves from plugin “{plugin.Name}” with " +
                              $"{result.Count} items ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Looks up organization details by the given id. The value is returned as the internal
        /// method produces it, with no Projector step.
        /// </summary>
        OrganizationDetailsInfo IOperationServiceInternal.GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_organization_details_by_id",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method GetOrganizationDetailsById from plugin “{plugin.Name}” with argument(s) eInvoiceOrganizationId=""{eInvoiceOrganizationId}"" ({logId})");

            using (PreventDisposing())
            {
                // The id is passed unchanged, including Guid.Empty. What is returned for an
                // unknown id is decided by the internal GetOrganizationDetailsById.
                var result = GetOrganizationDetailsById(eInvoiceOrganizationId);
                if (traceLog)
                    Log.Trace($"End method GetOrganizationDetailsById from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the change set of orders for the given revision. The call is passed straight
        /// through: revisionFrom and excludeDeliveryOrders go unchanged to the internal
        /// GetChangedOrders, and its result is not projected here.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom,
            bool excludeDeliveryOrders)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_orders",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method GetChangedOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=""{revisionFrom}"" excludeDeliveryOrders=""{excludeDeliveryOrders}"" ({logId})");

            using (PreventDisposing())
            {
                // revisionFrom is not range-checked here. Zero or negative values reach the
                // internal method as they are.
                var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
                if (traceLog)
                    Log.Trace($"End method GetChangedOrders from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Same pass-through as GetChangedOrders, but for delivery orders. There is no flag to
        /// exclude anything.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_delivery_orders",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method GetChangedDeliveryOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=""{revisionFrom}"" ({logId})");

            using (PreventDisposing())
            {
                // The ChangedEntities value is returned as is. The end trace prints it through
                // ToString, not as an item count like the list-returning methods.
                var result = GetChangedDeliveryOrders(revisionFrom);
                if (traceLog)
                    Log.Trace($"End method GetChangedDeliveryOrders from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Passes revisionFrom to the internal GetChangedKitchenOrders and returns its
        /// kitchen-order change set unchanged.
        /// </summary>
        ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_kitchen_orders",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method GetChangedKitchenOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=""{revisionFrom}"" ({logId})");

            using (PreventDisposing())
            {
                var result = GetChangedKitchenOrders(revisionFrom);
                if (traceLog)
                    Log.Trace($"End method GetChangedKitchenOrders from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Passes revisionFrom to the internal GetChangedReserves and returns its reserve change
        /// set unchanged.
        /// </summary>
        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_reserves",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method GetChangedReserves from plugin “{plugin.Name}” with argument(s) revisionFrom=""{revisionFrom}"" ({logId})");

            using (PreventDisposing())
            {
                var result = GetChangedReserves(revisionFrom);
                if (traceLog)
                    Log.Trace($"End method GetChangedReserves from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Passes revisionFrom to the internal GetChangedStopListItems and returns the resulting
        /// dto unchanged.
        /// </summary>
        ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_stop_list_items",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method GetChangedStopListItems from plugin “{plugin.Name}” with argument(s) revisionFrom=""{revisionFrom}"" ({logId})");

            using (PreventDisposing())
            {
                var result = GetChangedStopListItems(revisionFrom);
                if (traceLog)
                    Log.Trace($"End method GetChangedStopListItems from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Reports whether the given discount type is active for deliveries. A null argument is
        /// rejected with ArgumentNullException.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_active_for_deliveries",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // discountType?.Id lets the start trace line be written even for a null argument, so a
            // rejected call still leaves a start line but no end line.
            if (traceLog)
                Log.Trace($@"Start method IsActiveForDeliveries from plugin “{plugin.Name}” with argument(s) discountType=""{discountType?.Id}"" ({logId})");

            // The null check comes after the metric and start trace, so a null call is counted and
            // traced before it throws. It also comes before GetDiscountTypeSource, which therefore
            // never receives null from this method.
            if (discountType == null)
                throw new ArgumentNullException(nameof(discountType));

            // The API discount type is mapped back to its source object outside the
            // PreventDisposing scope, like the user lookup in GetUserFullName.
            var discountTypeSource = GetDiscountTypeSource(discountType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
                // The work is done by IsActiveForDeliveriesImpl, which takes the resolved source
                // object rather than the API interface.
                var result = IsActiveForDeliveriesImpl(discountTypeSource);
                if (traceLog)
                    Log.Trace($"End method IsActiveForDeliveries from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Computes the delivery terminal workload and returns it as the V10 API interface type.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.calculate_delivery_terminal_workload",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace($@"Start method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” ({logId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
                // A one-off Projector converts the single workload object. The calculation and the
                // conversion both happen inside the scope.
                var result = new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
                if (traceLog)
                    Log.Trace($"End method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the section used for delivery as an API restaurant section.
        /// GetDeliverySectionImpl supplies the source object, and a Projector converts it.
        /// </summary>
        IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_section",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace($@"Start method GetDeliverySection from plugin “{plugin.Name}” ({logId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
                // The conversion happens inside the scope. How a missing delivery section is
                // handled depends on GetDeliverySectionImpl and on the Projector.
                var result = new Projector().CreateFrom(GetDeliverySectionImpl());
                if (traceLog)
                    Log.Trace($"End method GetDeliverySection from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the internal IsDeliveryActive flag unchanged.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_active",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace($@"Start method IsDeliveryActive from plugin “{plugin.Name}” ({logId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
                // This call resolves to the class's own IsDeliveryActive member, not back to this
                // explicit interface method. An explicit implementation cannot be called by its
                // simple name, so this is not recursion.
                var result = IsDeliveryActive();
                if (traceLog)
                    Log.Trace($"End method IsDeliveryActive from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Reports whether the order with the given id has a VAT invoice. The id is passed
        /// unchanged, with no check here for Guid.Empty.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_order_has_vat_invoice",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace(
                    $@"Start method IsOrderHasVatInvoice from plugin “{plugin.Name}” with argument(s) orderId=""{orderId}"" ({logId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
                // The boolean comes straight from the internal IsOrderHasVatInvoice. Whether an
                // unknown id yields false or throws is decided there.
                var result = IsOrderHasVatInvoice(orderId);
                if (traceLog)
                    Log.Trace($"End method IsOrderHasVatInvoice from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the internal IsDeliveryConfirmationActive flag unchanged, wrapped in the same
        /// metric, trace and scope steps.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            var traceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logId = traceLog ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_confirmation_active",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (traceLog)
                Log.Trace($@"Start method IsDeliveryConfirmationActive from plugin “{plugin.Name}” ({logId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
                // As with IsDeliveryActive, the simple name resolves to the class member rather
                // than to this explicit interface method.
                var result = IsDeliveryConfirmationActive();
                if (traceLog)
                    Log.Trace($"End method IsDeliveryConfirmationActive from plugin “{plugin.Name}” with" +
                              $" {result} ({logId})");
                return result;
            }
        }
    }
}
