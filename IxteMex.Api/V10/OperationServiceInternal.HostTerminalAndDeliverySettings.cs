/*
 * Exposes host, terminal, terminal group, restaurant, delivery settings and order data operations
 * to plugins through the V10 API, each as an explicit IOperationServiceInternal member that wraps
 * an internal overload or a service call. Each wrapper runs the same sequence: make a per-call
 * invocation GUID, record a tagged metric, trace the start with its arguments, validate arguments,
 * convert plugin-supplied entities to their source objects, then do the work inside a
 * PreventDisposing scope and trace the end. Most results are turned into API objects by a fresh
 * Projector, and list results are materialized with ToList inside that scope. Two operations
 * refuse to run unless extensionPoint is ExtensionPoints.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;


namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {

        /// <summary>
        /// Validates the credentials and the delivery, resolves the delivery to its source object,
        /// then prints through the internal PrintDeliveryBill with the user resolved from the
        /// credentials.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(IDeliveryOrder delivery, ICredentials credentials)
        {
            // A fresh GUID per call appears in both the start and end trace lines, so the two
            // lines of one invocation can be matched in an interleaved log.
            var invocationId = Guid.NewGuid();
            // The metric is recorded before any argument check, so calls that are later rejected
            // with an exception are still counted, tagged with the API version and the calling
            // plugin's name and version.
            BrarovoMetrics.RecordWithTags("PrintDeliveryBill", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The delivery id is passed as a nullable Guid so a null delivery can still be logged;
            // string.Format renders the null as an empty string, giving delivery="" in the start
            // line before the null check below throws.
            Log.Trace(string.Format("Start method PrintDeliveryBill from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery != null ? (Guid?)delivery.Id : null, invocationId));
            // Credentials are checked before the delivery, so a call with both arguments null
            // reports "credentials" as the missing parameter.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            // Only the default operation service, whose extensionPoint is ExtensionPoints.None,
            // may print; a service handed to a notification event handler gets
            // InvalidOperationException here, before any work is done.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
            // The plugin-facing delivery is converted to its source object before the
            // PreventDisposing scope opens, so a failure in this conversion surfaces before the
            // guarded section is entered.
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);
            // The user lookup, the print call and the end trace all run inside the
            // PreventDisposing scope; the scope is left whether the call returns or throws.
            using (PreventDisposing())
            {
                // The credentials are resolved to a user inside the scope, and that user is what
                // the internal print call receives instead of the raw credentials.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
    	        PrintDeliveryBill(user, deliveryOrderSource);
                // The end trace is written only when the print returns normally; if it throws, the
                // log holds a start line with no matching end line for this invocation id.
                Log.Trace(string.Format("End method PrintDeliveryBill from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
		}

        /// <summary>
        /// Forwards the delivery id, comment and marks to the internal ChangeDeliveryOpinion. No
        /// argument checks or extension point check are made here, so null values are passed on
        /// unchanged.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ChangeDeliveryOpinion", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Marks is formatted with its own ToString, so the trace shows whatever the
            // dictionary's type produces rather than its individual entries.
            Log.Trace(string.Format("Start method ChangeDeliveryOpinion from plugin “{0}” with argument(s) DeliveryId=\"{1}\" OpinionComment=\"{2}\" Marks=\"{3}\" ({4})", plugin.Name, DeliveryId, OpinionComment, Marks, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
    	        // The parameters keep their capitalised names and are passed straight through to
    	        // the internal overload of the same name.
    	        ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
                Log.Trace(string.Format("End method ChangeDeliveryOpinion from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
		}

        /// <summary>
        /// Returns the Guid produced by the internal GetHostAgentId; being a value type, it needs
        /// no projection and is logged directly in the end trace.
        /// </summary>
        Guid IOperationServiceInternal.GetHostAgentId()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostAgentId", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostAgentId from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);
    	        // The result is held in a local so it can be written to the end trace before being
    	        // returned from inside the scope.
    	        var result = GetHostAgentId();
                Log.Trace(string.Format("End method GetHostAgentId from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Same wrapper shape as GetHostAgentId, returning the Guid from the internal
        /// GetHostDatabaseId without projection.
        /// </summary>
        Guid IOperationServiceInternal.GetHostDatabaseId()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostDatabaseId", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostDatabaseId from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);
    	        var result = GetHostDatabaseId();
                Log.Trace(string.Format("End method GetHostDatabaseId from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Fetches the host terminal from the internal overload and converts it into the API's
        /// ITerminal with a new Projector.
        /// </summary>
        IxteMex.Api.Data.Organization.ITerminal IOperationServiceInternal.GetHostTerminal()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminal", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostTerminal from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);
    	        // The projection runs inside the PreventDisposing scope, so the source terminal is
    	        // read while that scope is held.
    	        var result = new Projector().CreateFrom(GetHostTerminal());
                Log.Trace(string.Format("End method GetHostTerminal from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Returns every terminal from the internal GetTerminals, each projected to the API's
        /// ITerminal.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminals()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTerminals", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTerminals from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);
                var projector = new Projector();
    	        // One Projector is shared by all items of this call; ToList forces the projection
    	        // to finish inside the scope instead of deferring it until the caller enumerates.
    	        var result = GetTerminals().Select(_ => projector.CreateFrom(_)).ToList();
                // Only the item count is traced for list results; for example, three terminals
                // give "with 3 items".
                Log.Trace(string.Format("End method GetTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Unlike its neighbours, the value from the internal GetHostTerminalSettings is returned
        /// as is, with no Projector step.
        /// </summary>
        IxteMex.Api.Data.Organization.IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminalSettings", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostTerminalSettings from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);
    	        // The result is written to the end trace through its ToString before being
    	        // returned.
    	        var result = GetHostTerminalSettings();
                Log.Trace(string.Format("End method GetHostTerminalSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Reads the points of sale straight from Services.LocalDevices rather than from an
        /// internal overload, and projects each one to IPointOfSale.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminalPointsOfSale", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostTerminalPointsOfSale from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);
                var projector = new Projector();
    	        // AsEnumerable followed by ToList copies the projected points of sale into a new
    	        // list while the scope is held; the count traced below is that list's size.
    	        var result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(_ => projector.CreateFrom(_)).ToList();
                Log.Trace(string.Format("End method GetHostTerminalPointsOfSale from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Fetches the host terminals group through the internal overload and projects it to the
        /// API's ITerminalsGroup.
        /// </summary>
        IxteMex.Api.Data.Organization.ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminalsGroup", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostTerminalsGroup from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);
    	        var result = new Projector().CreateFrom(GetHostTerminalsGroup());
                Log.Trace(string.Format("End method GetHostTerminalsGroup from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Validates the group, resolves it to its source object and returns that group's points of
        /// sale, each projected to IPointOfSale.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupPointsOfSale", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTerminalsGroupPointsOfSale from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup != null ? (Guid?)terminalsGroup.Id : null, invocationId));
            // A null group is still logged by the start trace as terminalsGroup="" before this
            // check throws ArgumentNullException.
            if (terminalsGroup == null)
                throw new ArgumentNullException("terminalsGroup");
            // The group source lookup happens before the PreventDisposing scope, as in the other
            // entity-taking wrappers.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);
                var projector = new Projector();
    	        // The internal overload works on the resolved source, not on the plugin's object;
    	        // a group with no points of sale yields an empty list and "with 0 items".
    	        var result = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(_ => projector.CreateFrom(_)).ToList();
                Log.Trace(string.Format("End method GetTerminalsGroupPointsOfSale from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Same sequence as GetTerminalsGroupPointsOfSale, but lists the group's restaurant
        /// sections, projected to IRestaurantSection.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupRestaurantSections", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTerminalsGroupRestaurantSections from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup != null ? (Guid?)terminalsGroup.Id : null, invocationId));
            if (terminalsGroup == null)
                throw new ArgumentNullException("terminalsGroup");
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);
                var projector = new Projector();
    	        var result = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(_ => projector.CreateFrom(_)).ToList();
                Log.Trace(string.Format("End method GetTerminalsGroupRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Same sequence again, listing the terminals that belong to the given group, each
        /// projected to ITerminal.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupTerminals", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTerminalsGroupTerminals from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup != null ? (Guid?)terminalsGroup.Id : null, invocationId));
            if (terminalsGroup == null)
                throw new ArgumentNullException("terminalsGroup");
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);
                var projector = new Projector();
    	        var result = GetTerminalsGroupTerminals(terminalsGroupSource).Select(_ => projector.CreateFrom(_)).ToList();
                Log.Trace(string.Format("End method GetTerminalsGroupTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Validates the terminal, resolves it to its source object and returns the string from the
        /// internal TryGetTerminalAddress without projection.
        /// </summary>
        string IOperationServiceInternal.TryGetTerminalAddress(IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetTerminalAddress", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // As with the other entity arguments, only the terminal's id is logged, and a null
            // terminal shows as terminal="".
            Log.Trace(string.Format("Start method TryGetTerminalAddress from plugin “{0}” with argument(s) terminal=\"{1}\" ({2})", plugin.Name, terminal != null ? (Guid?)terminal.Id : null, invocationId));
            if (terminal == null)
                throw new ArgumentNullException("terminal");
            var terminalSource = GetTerminalSource(terminal);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);
    	        // Whatever string the internal overload returns, including null, is traced and
    	        // returned unchanged.
    	        var result = TryGetTerminalAddress(terminalSource);
                Log.Trace(string.Format("End method TryGetTerminalAddress from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Fetches the host restaurant through the internal overload and projects it to the API's
        /// IRestaurant.
        /// </summary>
        IxteMex.Api.Data.Organization.IRestaurant IOperationServiceInternal.GetHostRestaurant()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostRestaurant", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostRestaurant from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);
    	        var result = new Projector().CreateFrom(GetHostRestaurant());
                Log.Trace(string.Format("End method GetHostRestaurant from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Fetches the host delivery settings through the internal overload and projects them to
        /// IDeliverySettings.
        /// </summary>
        IxteMex.Api.Data.Organization.IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostDeliverySettings", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostDeliverySettings from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);
    	        var result = new Projector().CreateFrom(GetHostDeliverySettings());
                Log.Trace(string.Format("End method GetHostDeliverySettings from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Reads the front delivery settings singleton from Services.FrontEntities and projects it
        /// to the API's IFrontDeliverySettings.
        /// </summary>
        IxteMex.Api.Data.Orders.IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetFrontDeliverySettings", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetFrontDeliverySettings from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);
                // The singleton is requested by the cash server's own IFrontDeliverySettings type,
                // which is a different interface from the Orders interface this method returns;
                // the Projector maps one to the other.
                var result = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
                Log.Trace(string.Format("End method GetFrontDeliverySettings from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Asks Services.AutoAdditionSettings for its settings and passes the answer to a new
        /// Projector, whose result is returned to the plugin.
        /// </summary>
        IxteMex.Api.Data.Organization.IAutoAdditionSettings IOperationServiceInternal.TryGetAutoAdditionSettings()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetAutoAdditionSettings", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetAutoAdditionSettings from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetAutoAdditionSettings operation", plugin.Name);
                // TryGetAdditionSettings is called inside the scope and its result goes to
                // CreateFrom without any check in this method.
                var result = new Projector().CreateFrom(Services.AutoAdditionSettings.TryGetAdditionSettings());
                Log.Trace(string.Format("End method TryGetAutoAdditionSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}

        /// <summary>
        /// Stores the given id as the delivery terminal id through Services.DeliveryTerminals,
        /// under the same extension point rule as PrintDeliveryBill.
        /// </summary>
        void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterDeliveryTerminal", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method RegisterDeliveryTerminal from plugin “{0}” with argument(s) deliveryTerminalId=\"{1}\" ({2})", plugin.Name, deliveryTerminalId, invocationId));
            // Notification event handlers receive an operation service whose extensionPoint is not
            // None; such a service cannot register a delivery terminal and throws before the id is
            // set.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);
    	        // Guid is a value type, so no null check exists for the id; Guid.Empty passes
    	        // through to SetDeliveryTerminalId as is.
    	        Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
                Log.Trace(string.Format("End method RegisterDeliveryTerminal from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
		}

        /// <summary>
        /// Validates the order and key, resolves the order to its source object and returns the
        /// external data string stored under that key through the internal overload.
        /// </summary>
        string IOperationServiceInternal.TryGetOrderExternalDataByKey(IxteMex.Api.Data.Orders.IOrder order, string key)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetOrderExternalDataByKey", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetOrderExternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})", plugin.Name, order != null ? (Guid?)order.Id : null, key, invocationId));
            // The order is checked before the key, so when both are null the exception names
            // "order".
            if (order == null)
                throw new ArgumentNullException("order");
            // Only null is rejected; an empty key passes this check and goes on to the internal
            // lookup.
            if (key == null)
                throw new ArgumentNullException("key");
            // The order is converted to its source object before the PreventDisposing scope opens,
            // matching the other entity-taking wrappers.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);
    	        // The returned string, possibly null, is traced with the invocation id and
    	        // returned to the plugin without projection.
    	        var result = TryGetOrderExternalDataByKey(orderSource, key);
                Log.Trace(string.Format("End method TryGetOrderExternalDataByKey from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
		        return result;
            }
		}
    }
}
