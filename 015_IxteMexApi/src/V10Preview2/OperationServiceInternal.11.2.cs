/*
 * Implements the V10Preview2 plugin-facing operations of the operation service, each as an
 * explicit interface member that wraps a private call of the same name. Every wrapper follows one
 * sequence: create a per-call Guid, record a usage metric tagged with the API version and the
 * calling plugin's name and version, write a start trace, check any arguments, then do the real
 * work inside a PreventDisposing scope. API arguments are turned back into host objects through
 * GetXxxSource lookups before that scope opens. Host results are turned into API objects by a
 * Projector before they are returned. Three of the methods, CancelSend, PrintDeliveryBill and
 * RegisterDeliveryTerminal, refuse to run unless extensionPoint is ExtensionPoints.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using CashServerData = Brarovo.CashServer.Services.Data;


namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class OperationServiceInternal : Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Cancels sending of a delivery for the user resolved from the credentials. The checks run
        /// in a fixed order: null credentials, then null delivery, then the extension-point guard,
        /// so a call with both arguments null reports credentials. The metric and start trace come
        /// before any check, so rejected calls are counted and traced too. That is also why the
        /// trace reads delivery?.Id rather than delivery.Id.
        /// </summary>
        void IOperationServiceInternal.CancelSend(IDeliveryOrder delivery, ICredentials credentials)
        {
            // The invokationId appears only in the trace messages, where it pairs this call's
            // start line with its end line when calls from plugins interleave.
            var invokationId = Guid.NewGuid();
            // The metric name equals the interface method name, and a new tag dictionary is built
            // on every call.
            BrarovoMetrics.RecordWithTags("CancelSend", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method CancelSend from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery?.Id, invokationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            // Only the default operation service may cancel a send. A service handed to a
            // notification event handler carries another extension point and gets
            // InvalidOperationException before any host lookup happens.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(@"Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");
            // Maps the API delivery back to the host order. This lookup runs before the
            // PreventDisposing scope, so if it throws, no scope is ever entered.
            var deliveryOrder = GetDeliveryOrderSource(delivery);
            // The host work stays inside the scope returned by PreventDisposing, and the using
            // disposes that scope on normal exit and on an exception alike.
            using (PreventDisposing())
            {
                // The credentials are resolved to a host user only inside the scope. The private
                // CancelSend takes that user and the host order rather than API types.
                var user = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling CancelSend operation", plugin.Name);
                CancelSend(user, deliveryOrder);
                // This line is reached only when the call returns normally, so an exception leaves
                // a start trace with no matching end for this invokationId.
                Log.Trace(string.Format("End method CancelSend from plugin “{0}” ({1})", plugin.Name, invokationId));
            }
        }

        /// <summary>
        /// Has the same shape as CancelSend: metric and start trace, the credentials and then
        /// delivery null checks, the extension-point guard, the order lookup outside the scope, and
        /// user resolution plus the private PrintDeliveryBill call inside it.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(IDeliveryOrder delivery, ICredentials credentials)
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("PrintDeliveryBill", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method PrintDeliveryBill from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery?.Id, invokationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(@"Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
            var deliveryOrder = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
                PrintDeliveryBill(user, deliveryOrder);
                Log.Trace(string.Format("End method PrintDeliveryBill from plugin “{0}” ({1})", plugin.Name, invokationId));
            }
        }

        /// <summary>
        /// Unlike the two order operations above, this one checks no argument for null, takes no
        /// credentials and has no extension-point guard. It therefore also runs through a
        /// notification handler's service, and its arguments reach the private
        /// ChangeDeliveryOpinion unchanged.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ChangeDeliveryOpinion", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // string.Format writes a null OpinionComment or Marks as an empty string. Marks is
            // formatted through ToString, so for a standard Dictionary the trace shows the type
            // name rather than the marks.
            Log.Trace(string.Format("Start method ChangeDeliveryOpinion from plugin “{0}” with argument(s) DeliveryId=\"{1}\" OpinionComment=\"{2}\" Marks=\"{3}\" ({4})", plugin.Name, DeliveryId, OpinionComment, Marks, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
                Log.Trace(string.Format("End method ChangeDeliveryOpinion from plugin “{0}” ({1})", plugin.Name, invokationId));
            }
        }

        /// <summary>
        /// Returns the Guid from the private GetHostAgentId as it is. A Guid needs no projection,
        /// and its value goes into the end trace.
        /// </summary>
        Guid IOperationServiceInternal.GetHostAgentId()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostAgentId", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostAgentId from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);
                var value = GetHostAgentId();
                Log.Trace(string.Format("End method GetHostAgentId from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Works exactly like GetHostAgentId, but returns the host database id.
        /// </summary>
        Guid IOperationServiceInternal.GetHostDatabaseId()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostDatabaseId", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostDatabaseId from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);
                var value = GetHostDatabaseId();
                Log.Trace(string.Format("End method GetHostDatabaseId from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        /// <summary>
        /// A fresh Projector wraps the host terminal in the API ITerminal. The end trace prints the
        /// projected object's ToString.
        /// </summary>
        ITerminal IOperationServiceInternal.GetHostTerminal()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminal", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostTerminal from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);
                ITerminal value = new Projector().CreateFrom(GetHostTerminal());
                Log.Trace(string.Format("End method GetHostTerminal from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Projects every host terminal into ITerminal. An empty host sequence gives an empty list
        /// and a trace of 0 items.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTerminals", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTerminals from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetTerminals operation", plugin.Name);
                // One projector serves every item of this call, and the Select lambda captures it.
                var projector = new Projector();
                // ToList runs the projection inside the PreventDisposing scope and gives a List
                // that satisfies IReadOnlyList and has a Count for the trace. A lazy Select would
                // run only when the plugin enumerates it, after the scope has been disposed.
                var value = GetTerminals().Select(e => (ITerminal)projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, value.Count, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Uses no projector: the result of the private GetHostTerminalSettings is returned
        /// directly as IHostTerminalSettings.
        /// </summary>
        IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminalSettings", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostTerminalSettings from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);
                IHostTerminalSettings value = GetHostTerminalSettings();
                Log.Trace(string.Format("End method GetHostTerminalSettings from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminalPointsOfSale", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostTerminalPointsOfSale from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);
                var projector = new Projector();
                // Reads the points of sale straight from Services.LocalDevices rather than through
                // a private helper. AsEnumerable<CashServerData.IPointOfSale> types the sequence
                // as the host interface so that each element reaches the projector as a host point
                // of sale. For example, three local points of sale give a three-item list and an
                // end trace of 3 items.
                var value = Services.LocalDevices.PointsOfSale.AsEnumerable<CashServerData.IPointOfSale>().Select(e => (IPointOfSale)projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetHostTerminalPointsOfSale from plugin “{0}” with {1} items ({2})", plugin.Name, value.Count, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Projects the single host terminals group into the API ITerminalsGroup.
        /// </summary>
        ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminalsGroup", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostTerminalsGroup from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);
                ITerminalsGroup value = new Projector().CreateFrom(GetHostTerminalsGroup());
                Log.Trace(string.Format("End method GetHostTerminalsGroup from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Each group-scoped lookup takes an API ITerminalsGroup, rejects null, and turns it back
        /// into the host group with GetTerminalsGroupSource before the scope opens. The host items
        /// for that group are then projected one by one.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupPointsOfSale", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTerminalsGroupPointsOfSale from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup?.Id, invokationId));
            if (terminalsGroup == null)
                throw new ArgumentNullException("terminalsGroup");
            var group = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);
                var projector = new Projector();
                // ToList again forces every projection to happen while the scope is still held.
                var value = GetTerminalsGroupPointsOfSale(group).Select(e => (IPointOfSale)projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetTerminalsGroupPointsOfSale from plugin “{0}” with {1} items ({2})", plugin.Name, value.Count, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetTerminalsGroupPointsOfSale, but projects each host
        /// section into IRestaurantSection.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup)
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupRestaurantSections", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTerminalsGroupRestaurantSections from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup?.Id, invokationId));
            if (terminalsGroup == null)
                throw new ArgumentNullException("terminalsGroup");
            var group = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);
                var projector = new Projector();
                var value = GetTerminalsGroupRestaurantSections(group).Select(e => (IRestaurantSection)projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetTerminalsGroupRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, value.Count, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Follows the same pattern for the terminals of a group, projecting each one into
        /// ITerminal.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup)
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupTerminals", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTerminalsGroupTerminals from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup?.Id, invokationId));
            if (terminalsGroup == null)
                throw new ArgumentNullException("terminalsGroup");
            var group = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);
                var projector = new Projector();
                var value = GetTerminalsGroupTerminals(group).Select(e => (ITerminal)projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetTerminalsGroupTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, value.Count, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Resolves the host terminal through GetTerminalSource after the null check. The string
        /// from the private TryGetTerminalAddress is returned without projection and written as it
        /// is into the end trace.
        /// </summary>
        string IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal)
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetTerminalAddress", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetTerminalAddress from plugin “{0}” with argument(s) terminal=\"{1}\" ({2})", plugin.Name, terminal?.Id, invokationId));
            if (terminal == null)
                throw new ArgumentNullException("terminal");
            var terminalSource = GetTerminalSource(terminal);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);
                string value = TryGetTerminalAddress(terminalSource);
                Log.Trace(string.Format("End method TryGetTerminalAddress from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Projects the host restaurant into the API IRestaurant with a new Projector.
        /// </summary>
        IRestaurant IOperationServiceInternal.GetHostRestaurant()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostRestaurant", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostRestaurant from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);
                IRestaurant value = new Projector().CreateFrom(GetHostRestaurant());
                Log.Trace(string.Format("End method GetHostRestaurant from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Projects the host delivery settings into the API IDeliverySettings.
        /// </summary>
        IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostDeliverySettings", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHostDeliverySettings from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);
                IDeliverySettings value = new Projector().CreateFrom(GetHostDeliverySettings());
                Log.Trace(string.Format("End method GetHostDeliverySettings from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetFrontDeliverySettings", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetFrontDeliverySettings from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);
                // Fetches the front delivery settings as a singleton from Services.FrontEntities,
                // typed as the host IFrontDeliverySettings. It is then projected into the API
                // interface of the same name.
                IFrontDeliverySettings value = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<CashServerData.IFrontDeliverySettings>());
                Log.Trace(string.Format("End method GetFrontDeliverySettings from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        IAutoAdditionSettings IOperationServiceInternal.TryGetAutoAdditionSettings()
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetAutoAdditionSettings", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetAutoAdditionSettings from plugin “{0}” ({1})", plugin.Name, invokationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling TryGetAutoAdditionSettings operation", plugin.Name);
                // Passes the result of TryGetAdditionSettings straight to the projector, so the
                // plugin receives whatever CreateFrom produces for that value.
                IAutoAdditionSettings value = new Projector().CreateFrom(Services.AutoAdditionSettings.TryGetAdditionSettings());
                Log.Trace(string.Format("End method TryGetAutoAdditionSettings from plugin “{0}” with {1} ({2})", plugin.Name, value, invokationId));
                return value;
            }
        }

        /// <summary>
        /// Stores the delivery terminal id through Services.DeliveryTerminals. As with the order
        /// operations, only the default operation service may do this. Guid is a value type, so
        /// there is no null check.
        /// </summary>
        void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
        {
            var invokationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("RegisterDeliveryTerminal", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method RegisterDeliveryTerminal from plugin “{0}” with argument(s) deliveryTerminalId=\"{1}\" ({2})", plugin.Name, deliveryTerminalId, invokationId));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(@"Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);
                Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
                Log.Trace(string.Format("End method RegisterDeliveryTerminal from plugin “{0}” ({1})", plugin.Name, invokationId));
            }
        }
    }
}
