/*
 * Exposes version V10 host operations to a plugin as explicit implementations of
 * IOperationServiceInternal. Each method follows the same sequence. It decides once whether
 * tracing is on, records a tagged metric with the API version and the plugin's name and version,
 * and writes a start trace. It then validates arguments and resolves API objects into their
 * cash-server sources. Inside a PreventDisposing scope it calls a server-side counterpart or
 * service, converts the result to API types with a fresh Projector, and writes an end trace. The
 * methods share the class's plugin, extensionPoint and Services state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Data.Assortment;
using IxteMex.Api.V10.Data.Organization;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Data.Payments;
using IxteMex.Api.Data.Settings;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Resolves the API terminals group to its cash-server source, calls this class's overload
        /// that takes that source, and projects each returned section into an API section. An empty
        /// source sequence gives an empty list.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup)
        {
            // The trace flag is read once, so the start and end traces of one call stay paired
            // even if the log level changes meanwhile.
            bool isTraceEnabled = Log.IsTraceEnabled();
            // A Guid is generated only when tracing is on; otherwise requestID stays empty. It is
            // used only to correlate the start and end trace lines of one call.
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            // The metric is recorded before any argument check, so calls that later throw
            // ArgumentNullException are still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_restaurant_sections",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            // The null-conditional ?.Id lets a null group be logged as an empty value instead of
            // raising NullReferenceException before the explicit check below.
            if (isTraceEnabled)
                Log.Trace(String.Format("Start method GetTerminalsGroupRestaurantSections from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup?.Id, requestID));

            // The parameter name is passed as a literal and must match the parameter if it is
            // renamed.
            if (terminalsGroup == null)
                throw new ArgumentNullException("terminalsGroup");

            // Source resolution happens before the PreventDisposing scope is entered, so an
            // exception from it leaves the scope untouched.
            var cashServerTerminalsGroup = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);
                
                // One Projector instance serves every element mapped in this call.
                var projector = new Projector();
#pragma warning disable 618
                // ToList forces the deferred Select to run here, inside the using block. Without
                // it, projection would run only when the caller enumerates, after the scope has
                // ended. Warning CS0618 is silenced because the called member is marked obsolete.
                var result = GetTerminalsGroupRestaurantSections(cashServerTerminalsGroup).Select(e => projector.CreateFrom(e)).ToList();
#pragma warning restore 618
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetTerminalsGroupRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestID));
                
                return result;
            }
        }
        
        /// <summary>
        /// Uses the same path as the restaurant-sections method, but the cash-server overload
        /// returns terminals, which are projected one by one into API terminals.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup)
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_terminals",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            if (isTraceEnabled)
                Log.Trace(String.Format("Start method GetTerminalsGroupTerminals from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup?.Id, requestID));

            // This runs after the start trace and metric, so a null group still produces both
            // before the exception.
            if (terminalsGroup == null)
                throw new ArgumentNullException("terminalsGroup");

            var cashServerTerminalsGroup = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);
                
                var projector = new Projector();
#pragma warning disable 618
                // Materialising with ToList keeps each projector.CreateFrom call inside the
                // PreventDisposing scope.
                var result = GetTerminalsGroupTerminals(cashServerTerminalsGroup).Select(e => projector.CreateFrom(e)).ToList();
#pragma warning restore 618
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetTerminalsGroupTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestID));
                
                return result;
            }
        }

        /// <summary>
        /// Resolves the API terminal to its cash-server terminal and returns the string from the
        /// obsolete server-side TryGetTerminalAddress unchanged, with no projection.
        /// </summary>
        [Obsolete("Use IxteMex.Api.ITerminal.Address (IxteMex.Api.V7.ITerminal.Address or IxteMex.Api.V8.ITerminal.Address)")]
        string IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal)
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_terminal_address",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Format("Start method TryGetTerminalAddress from plugin “{0}” with argument(s) terminal=\"{1}\" ({2})", plugin.Name, terminal?.Id, requestID));

            if (terminal == null)
                throw new ArgumentNullException("terminal");

            // The terminal must map to a cash-server source before the scope opens. Failures from
            // GetTerminalSource surface before the Debug log line.
            var cashServerTerminal = GetTerminalSource(terminal);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);
#pragma warning disable 618
                // The obsolete-member warning is silenced only around this call, not for the whole
                // method.
                var result = TryGetTerminalAddress(cashServerTerminal);
#pragma warning restore 618

                // String.Concat treats a null result as an empty string, so a missing address
                // traces as "with  (" rather than failing.
                if (isTraceEnabled)
                    Log.Trace(String.Concat("End method TryGetTerminalAddress from plugin “", plugin.Name, "” with ", result, " (", requestID, ")"));
                
                return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so there is no validation step. The single host restaurant from the
        /// server-side GetHostRestaurant is projected into one API object.
        /// </summary>
        IRestaurant IOperationServiceInternal.GetHostRestaurant()
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_host_restaurant",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Concat("Start method GetHostRestaurant from plugin “", plugin.Name, "” (", requestID, ")"));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);

                var result = new Projector().CreateFrom(GetHostRestaurant());
                
                // The {1} placeholder prints the projected object's ToString output, not its
                // individual fields.
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetHostRestaurant from plugin “{0}” with {1} ({2})", plugin.Name, result, requestID));

                return result;
            }
        }

        /// <summary>
        /// Like GetHostRestaurant, this projects a single object, here the host's delivery
        /// settings, with no arguments to validate.
        /// </summary>
        IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_host_delivery_settings",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Concat("Start method GetHostDeliverySettings from plugin “", plugin.Name, "” (", requestID, ")"));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);

                // A one-off Projector is enough because only one object is converted.
                var result = new Projector().CreateFrom(GetHostDeliverySettings());
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetHostDeliverySettings from plugin “{0}” with {1} ({2})", plugin.Name, result, requestID));

                return result;
            }
        }

        /// <summary>
        /// Reads the front delivery settings straight from Services.FrontEntities as a singleton
        /// rather than through a server-side helper of this class.
        /// </summary>
        IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_front_delivery_settings",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Concat("Start method GetFrontDeliverySettings from plugin “", plugin.Name, "” (", requestID, ")"));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);

                // The cash-server settings type is written fully qualified because the V10 return
                // type shares the IFrontDeliverySettings name.
                var result = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetFrontDeliverySettings from plugin “{0}” with {1} ({2})", plugin.Name, result, requestID));

                return result;
            }
        }

        /// <summary>
        /// Gets the auto-addition settings from Services.AutoAdditionSettings and converts them
        /// with the Projector.
        /// </summary>
        IAutoAdditionSettings IOperationServiceInternal.TryGetAutoAdditionSettings()
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_auto_addition_settings",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Concat("Start method TryGetAutoAdditionSettings from plugin “", plugin.Name, "” (", requestID, ")"));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetAutoAdditionSettings operation", plugin.Name);
                
                // The result of TryGetAdditionSettings goes to CreateFrom without a check. How
                // CreateFrom handles an absent value therefore decides what this method returns in
                // that case.
                var result = new Projector().CreateFrom(Services.AutoAdditionSettings.TryGetAdditionSettings());

                if (isTraceEnabled)
                    Log.Trace(String.Format("End method TryGetAutoAdditionSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, requestID));

                return result;
            }
        }

        /// <summary>
        /// Stores the given delivery terminal id through Services.DeliveryTerminals and returns
        /// nothing. Guid is a value type, so there is no null check, and Guid.Empty is passed on as
        /// given.
        /// </summary>
        void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.register_delivery_terminal",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });

            // The id itself is traced, since there is no object whose Id must be read.
            if (isTraceEnabled)
                Log.Trace(String.Format("Start method RegisterDeliveryTerminal from plugin “{0}” with argument(s) deliveryTerminalId=\"{1}\" ({2})", plugin.Name, deliveryTerminalId, requestID));
            
            // Only the default operation service, whose extensionPoint is ExtensionPoints.None,
            // may register. Any other extension point throws here, after the metric and start
            // trace but before the scope, so no end trace is written.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “" + "RegisterDeliveryTerminal" + "” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);

                // This is the only side effect in the method. It runs under the PreventDisposing
                // scope like the reads elsewhere in this class.
                Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);

                if (isTraceEnabled)
                    Log.Trace(String.Concat("End method RegisterDeliveryTerminal from plugin “", plugin.Name, "” (", requestID, ")"));
            }
        }

        /// <summary>
        /// Looks up one external-data value of an order by key through the server-side
        /// TryGetOrderExternalDataByKey and returns the string unchanged.
        /// </summary>
        [Obsolete("This method is left for backward compatibility. New plugins should use IxteMex.Api.IOrder.TryGetExternalData.")]
        string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key)
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_order_external_data_by_key",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Format("Start method TryGetOrderExternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})", plugin.Name, order?.Id, key, requestID));

            // The order is checked before the key, so a call with both null reports "order".
            if (order == null)
                throw new ArgumentNullException("order");
            if (key == null)
                throw new ArgumentNullException("key");

            // Only the order needs resolving to a cash-server source; the key string is passed
            // through as given.
            var cashServerOrder = GetOrderSource(order);
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);
                
                var result = TryGetOrderExternalDataByKey(cashServerOrder, key);

                // As in the terminal-address method, String.Concat turns a null result into an
                // empty segment of the trace text.
                if (isTraceEnabled)
                    Log.Trace(String.Concat("End method TryGetOrderExternalDataByKey from plugin “", plugin.Name, "” with ", result, " (", requestID, ")"));
                
                return result;
            }
        }

        /// <summary>
        /// Returns all external data of an order as a read-only dictionary from the server-side
        /// helper. publicDataOnly is forwarded unchanged to filter what it returns.
        /// </summary>
        [Obsolete("This method is left for backward compatibility. New plugins should use IxteMex.Api.IOrder.GetExternalData.")]
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly)
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_order_all_external_data",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10", 
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Format("Start method GetOrderAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" publicDataOnly=\"{2}\" ({3})", plugin.Name, order?.Id, publicDataOnly, requestID));

            // publicDataOnly is a bool and needs no check; only the order can be null.
            if (order == null)
                throw new ArgumentNullException("order");

            var cashServerOrder = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);
                
                // The dictionary is returned as produced, with no Projector step, unlike the
                // list-returning methods.
                var result = GetOrderAllExternalData(cashServerOrder, publicDataOnly);
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetOrderAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, result, requestID));
                
                return result;
            }
        }

        /// <summary>
        /// Lists the non-deleted cash-server removal types whose IsAvailableForManualInFront flag
        /// is set, projected into API removal types.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_active_removal_types",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Concat("Start method GetActiveRemovalTypes from plugin “", plugin.Name, "” (", requestID, ")"));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);
                
                var projector = new Projector();
                // The predicate is applied by GetAllNotDeleted itself. AsEnumerable then makes the
                // projection lambda run as LINQ to objects, whatever sequence type the service
                // returns, and ToList evaluates it inside the scope.
                var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
                                           .AsEnumerable()
                                           .Select(e => projector.CreateFrom(e))
                                           .ToList();
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetActiveRemovalTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestID));
                
                return result;
            }
        }

        /// <summary>
        /// Resolves the order and returns the donation types the server-side
        /// GetDonationTypesCompatibleWith yields for it, each projected into an API donation type.
        /// </summary>
        IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_donation_types_compatible_with",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Format("Start method GetDonationTypesCompatibleWith from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, requestID));

            if (order == null)
                throw new ArgumentNullException("order");

            // A null order is already rejected above, so GetOrderSource always receives a non-null
            // argument here.
            var cashServerOrder = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);
                
                var projector = new Projector();
                // An empty compatible set produces an empty list, and the end trace then reports 0
                // items.
                var result = GetDonationTypesCompatibleWith(cashServerOrder).Select(e => projector.CreateFrom(e)).ToList();
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetDonationTypesCompatibleWith from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestID));
                
                return result;
            }
        }

        /// <summary>
        /// Projects the sequence from the server-side GetActiveProducts into API products. Unlike
        /// most methods here, it writes no Debug "is calling" entry.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_active_products",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Concat("Start method GetActiveProducts from plugin “", plugin.Name, "” (", requestID, ")"));

            using (PreventDisposing())
            {
                var projector = new Projector();
                // A single Projector maps every product, and ToList evaluates them before the
                // scope closes.
                var result = GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetActiveProducts from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestID));
                
                return result;
            }
        }

        /// <summary>
        /// Matches GetActiveProducts in shape but draws from the server-side GetAllProducts. It
        /// also writes no Debug entry.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
        {
            bool isTraceEnabled = Log.IsTraceEnabled();
            string requestID = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_all_products",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (isTraceEnabled)
                Log.Trace(String.Concat("Start method GetAllProducts from plugin “", plugin.Name, "” (", requestID, ")"));

            using (PreventDisposing())
            {
                var projector = new Projector();
                // The item count in the end trace is the length of this materialised list, taken
                // after projection.
                var result = GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
                
                if (isTraceEnabled)
                    Log.Trace(String.Format("End method GetAllProducts from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestID));
                
                return result;
            }
        }
    }
}
