/*
 * Exposes terminal-group, terminal, host restaurant, delivery settings, order external data,
 * removal type, donation type and product queries to a plugin through the V10Preview2 operation
 * service. Every method first checks once whether trace logging is on, then records a telemetry
 * metric tagged with the API version and the calling plugin's name and version, and then writes a
 * Start trace entry. Methods that take arguments then reject nulls and turn the plugin-facing
 * object into a source entity. Inside a PreventDisposing scope each method fetches the data,
 * builds API objects with a new Data.Projector, writes an End trace entry and returns. The methods
 * share the plugin and extensionPoint fields and the Services hub.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Builds a list of the group's restaurant sections as API objects. It passes the resolved
        /// source group to the overload of the same name and projects each section it returns.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(
            IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            // The trace level is read once, so the Start entry, the End entry and the trace id all
            // follow the same decision even if the log level changes during the call.
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The id links the Start and End trace entries of one call, so interleaved calls from
            // several plugins can be matched in the log. When tracing is off it is left empty and
            // never written.
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // The metric is recorded before argument validation, so calls that fail on a null
            // argument are still counted.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_restaurant_sections",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                // The null-conditional Id lets a null argument still be logged before the check
                // below throws.
                Log.Trace(string.Format("Start method GetTerminalsGroupRestaurantSections from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name,
                    terminalsGroup?.Id, traceId));
            }

            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            // The conversion to the source group happens before PreventDisposing is entered, so an
            // exception from it is raised outside that scope.
            var group4 = GetTerminalsGroupSource(terminalsGroup);

            // The using block keeps the PreventDisposing scope active while data is fetched and
            // projected. The scope ends both on return and on an exception.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);
                // One projector is created per call and shared by every element of this result.
                var projector = new Data.Projector();
                // Select is lazy, so ToList forces the projection here, inside the scope. For
                // example, a group with three sections yields a list of three, and the End entry
                // reads "with 3 items".
                var result = GetTerminalsGroupRestaurantSections(group4)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetTerminalsGroupRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the group's terminals as API objects. It uses the same resolve, fetch, project
        /// and materialise steps as the restaurant-section query above.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(
            IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_terminals",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method GetTerminalsGroupTerminals from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name,
                    terminalsGroup?.Id, traceId));
            }

            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            // The group is resolved to its source entity before the protected scope, as in the
            // other group query.
            var group4 = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);
                var projector = new Data.Projector();
                // Materialised with ToList so each terminal is projected while PreventDisposing is
                // still in effect.
                var result = GetTerminalsGroupTerminals(group4)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetTerminalsGroupTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the address string directly from the overload taking the source terminal, with
        /// no projection step.
        /// </summary>
        string IOperationServiceInternal.TryGetTerminalAddress(IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_terminal_address",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetTerminalAddress from plugin “{0}” with argument(s) terminal=\"{1}\" ({2})", plugin.Name,
                    terminal?.Id, traceId));
            }

            if (terminal == null)
            {
                throw new ArgumentNullException(nameof(terminal));
            }

            // Despite its name, this variable holds the source entity of the terminal, not a
            // group.
            var group = GetTerminalSource(terminal);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);
                // A null result is passed back to the plugin as is. In the trace concatenation
                // below, null adds nothing, so the entry then reads "with  (" followed by the id.
                var result = TryGetTerminalAddress(group);
                if (traceEnabled)
                {
                    Log.Trace("End method TryGetTerminalAddress from plugin “" + plugin.Name + "” with " + result + " (" + traceId + ")");
                }

                return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so there is no validation or source lookup. The single host
        /// restaurant is projected into its API form.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Organization.IRestaurant IOperationServiceInternal.GetHostRestaurant()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_restaurant",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace("Start method GetHostRestaurant from plugin “" + plugin.Name + "” (" + traceId + ")");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);
                // The projector is created inline because only one object is projected.
                var result = new Data.Projector().CreateFrom(GetHostRestaurant());
                if (traceEnabled)
                {
                    // string.Format writes the projected object through its ToString.
                    Log.Trace(string.Format("End method GetHostRestaurant from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Same single-object pattern as GetHostRestaurant, applied to the host delivery settings.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Organization.IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_delivery_settings",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace("Start method GetHostDeliverySettings from plugin “" + plugin.Name + "” (" + traceId + ")");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);
                // The source settings come from the overload of the same name and are projected
                // once.
                var result = new Data.Projector().CreateFrom(GetHostDeliverySettings());
                if (traceEnabled)
                {
                    Log.Trace("End method GetHostDeliverySettings from plugin “" + plugin.Name + "” with " + result + " (" + traceId + ")");
                }

                return result;
            }
        }

        /// <summary>
        /// Reads the front delivery settings as a singleton entity from FrontEntities rather than
        /// through a helper overload on this class.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Orders.IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_front_delivery_settings",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace("Start method GetFrontDeliverySettings from plugin “" + plugin.Name + "” (" + traceId + ")");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);
                // GetSingleton is asked for the service-side IFrontDeliverySettings type, and the
                // projector maps it to the V10 API interface of the same name.
                var result = new Data.Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
                if (traceEnabled)
                {
                    Log.Trace("End method GetFrontDeliverySettings from plugin “" + plugin.Name + "” with " + result + " (" + traceId + ")");
                }

                return result;
            }
        }

        /// <summary>
        /// Passes whatever the auto-addition settings service returns to the projector and hands
        /// the projected value back to the plugin.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Organization.IAutoAdditionSettings IOperationServiceInternal.TryGetAutoAdditionSettings()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_auto_addition_settings",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetAutoAdditionSettings from plugin “{0}” ({1})", plugin.Name, traceId));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetAutoAdditionSettings operation", plugin.Name);

                // The projection takes the service call's result directly, with no separate check
                // of that result here.
                var result = new Data.Projector().CreateFrom(Services.AutoAdditionSettings.TryGetAdditionSettings());
                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetAutoAdditionSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Stores the given id as the delivery terminal id. It returns nothing and projects
        /// nothing.
        /// </summary>
        void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_delivery_terminal",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method RegisterDeliveryTerminal from plugin “{0}” with argument(s) deliveryTerminalId=\"{1}\" ({2})", plugin.Name, deliveryTerminalId, traceId));
            }

            // Only an operation service created for no extension point may register. Services
            // bound to a notification handler throw here, after the metric and the Start trace
            // entry but before any state changes.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);

                // The id is passed through without any check of its value. The End trace entry is
                // written only if this call returns normally.
                Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);

                if (traceEnabled)
                {
                    Log.Trace("End method RegisterDeliveryTerminal from plugin “" + plugin.Name + "” (" + traceId + ")");
                }
            }
        }

        /// <summary>
        /// Looks up one external data value of an order by key and returns the string unchanged.
        /// </summary>
        string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_order_external_data_by_key",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetOrderExternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})",
                    plugin.Name,
                    order?.Id, key, traceId));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Only null is rejected for the key. Any other string goes to the helper unchanged, so
            // how an unknown key is handled depends on that helper.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // The order is resolved after both arguments pass validation, so a null key never
            // causes an order lookup.
            var entity = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);
                // The lookup runs inside the protected scope, and its result, which may be null,
                // is returned as is.
                var result = TryGetOrderExternalDataByKey(entity, key);
                if (traceEnabled)
                {
                    Log.Trace("End method TryGetOrderExternalDataByKey from plugin “" + plugin.Name + "” with " + result + " (" + traceId + ")");
                }

                return result;
            }
        }

        /// <summary>
        /// Returns an order's external data as a dictionary. The publicDataOnly flag is passed
        /// through to the helper overload, which decides which entries to include.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_order_all_external_data",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method GetOrderAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" publicDataOnly=\"{2}\" ({3})",
                    plugin.Name,
                    order?.Id, publicDataOnly, traceId));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Validation and resolution follow the same order as the single-key lookup above.
            var entity = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);
                // The dictionary from the helper is returned without projection or copying in this
                // method.
                var result = GetOrderAllExternalData(entity, publicDataOnly);
                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetOrderAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Lists the removal types that are not deleted and are marked available for manual use in
        /// front, projected to API objects.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Orders.IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_active_removal_types",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace("Start method GetActiveRemovalTypes from plugin “" + plugin.Name + "” (" + traceId + ")");
            }


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);

                var projector = new Data.Projector();

                // The filter on IsAvailableForManualInFront is passed to GetAllNotDeleted.
                // AsEnumerable fixes the element type as the service removal type, so the Select
                // below runs as LINQ to Objects over that typed sequence.
                var result = Services.ServerEntities
                    .GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
                    .AsEnumerable<Brarovo.CashServer.Services.Data.IRemovalType>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                // The count is taken from the materialised list, so it equals the number of
                // projected removal types.
                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetActiveRemovalTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the donation types that the helper overload reports as compatible with the given
        /// order, each projected to its API form.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_donation_types_compatible_with",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method GetDonationTypesCompatibleWith from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name,
                    order?.Id, traceId));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The order is resolved before the protected scope. A null order has already been
            // rejected above.
            var entity = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);
                var projector = new Data.Projector();
                // As with the other list queries, ToList forces projection inside the scope. An
                // order with no compatible donation types yields an empty list, logged as "with 0
                // items".
                var result = GetDonationTypesCompatibleWith(entity)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetDonationTypesCompatibleWith from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the products from the GetActiveProducts overload as API objects. Unlike the
        /// other methods in this class, it writes no Debug entry naming the plugin.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_active_products",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace("Start method GetActiveProducts from plugin “" + plugin.Name + "” (" + traceId + ")");
            }

            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // The source products are projected one by one with a shared projector and
                // collected while the scope is active.
                var result = GetActiveProducts()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetActiveProducts from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Same shape as GetActiveProducts, but it draws from the GetAllProducts overload. Which
        /// products each list contains depends on those two overloads.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct> IOperationServiceInternal.GetAllProducts()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_all_products",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (traceEnabled)
            {
                Log.Trace("Start method GetAllProducts from plugin “" + plugin.Name + "” (" + traceId + ")");
            }

            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // Materialised inside the scope. The End trace entry reports the number of
                // projected products.
                var result = GetAllProducts()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetAllProducts from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
                }

                return result;
            }
        }
    }
}
