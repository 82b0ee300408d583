/*
 * Implements the delivery, host-terminal and organization members of IOperationServiceInternal for
 * the V9 plugin API. Each explicit interface method records a metric tagged with the API version
 * and the calling plugin's name and version, then writes a start trace and checks its arguments.
 * Where an argument is given, the API-side object is turned into its server-side counterpart
 * through a GetXxxSource helper. The method then calls a same-named method that takes the
 * server-side objects, inside a PreventDisposing scope. Query results are turned back into V9 API
 * types with a Projector. The delivery operations also resolve the acting user from the
 * credentials, and they refuse to run unless extensionPoint is ExtensionPoints.None.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.V9.Data;
using Brarovo.Telemetry;
using IHostTerminalSettings = IxteMexApiV9::IxteMex.Api.Data.Organization.IHostTerminalSettings;
using IDeliverySettings = IxteMexApiV9::IxteMex.Api.Data.Organization.IDeliverySettings;
using IFrontDeliverySettings = IxteMexApiV9::IxteMex.Api.Data.Orders.IFrontDeliverySettings;
using AutoAdditionSettings = IxteMexApiV9::IxteMex.Api.Data.Organization.IAutoAdditionSettings;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal Members

        /// <summary>
        /// Cancels a delivery order with a cause and a free-text comment, acting as the user
        /// resolved from the credentials. The comment is the only argument that is not
        /// null-checked, so a null comment reaches the server-side call unchanged.
        /// </summary>
        void IOperationServiceInternal.CancelNewDelivery(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials)
        {
            // The same metric block opens every method here: the first argument names the
            // operation, and the tags identify the API version and the calling plugin.
            BrarovoMetrics.RecordWithTags("CancelNewDelivery",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace(
                $"Start method CancelNewDelivery with argument(s) delivery={delivery} cancelCause={cancelCause} cancelComment={cancelComment} ");

            // The checks run in a fixed order, so a call with both credentials and delivery null
            // reports "credentials". All of them run before any conversion or user lookup, so bad
            // input fails without touching server state.
            if (credentials == null) { throw new ArgumentNullException("credentials"); }
            if (delivery == null) { throw new ArgumentNullException("delivery"); }
            if (cancelCause == null) { throw new ArgumentNullException("cancelCause"); }
            // These operations may only run through the default operation service. An instance
            // created for a notification handler has a different extensionPoint and is rejected
            // here, before any lookup.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service."); }
            
            // The API delivery and cancel cause are mapped to server-side entities outside the
            // PreventDisposing scope. A failed mapping therefore throws before the guard is taken.
            IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);
            Brarovo.CashServer.Services.Data.IDeliveryCancelCause cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            // The using block keeps the object returned by PreventDisposing alive for the whole
            // server-side call and disposes it even when that call throws.
            using (PreventDisposing())
            {
                // The user is resolved inside the scope, just before the operation that acts on
                // its behalf, unlike the entity mappings above.
                Brarovo.CashServer.Services.Data.IUser userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);

                CancelNewDelivery(userSource, deliveryOrderSource, cancelCauseSource, cancelComment);

                // This end trace is written only on success. An exception from the call skips it,
                // leaving a start trace with no matching end trace in the log.
                Log.Trace("End method CancelNewDelivery");
            }
        }

        /// <summary>
        /// Prepares a delivery for sending, acting as the credential's user. throwOnChanges is
        /// passed through unchanged to the server-side overload, which decides what it controls.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, ICredentials credentials, bool throwOnChanges)
        {
            BrarovoMetrics.RecordWithTags("PrepareDeliveryForSending",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace(
                $"Start method PrepareDeliveryForSending with argument(s) delivery={delivery} throwOnChanges={throwOnChanges} ");
            
            if (credentials == null) { throw new ArgumentNullException("credentials"); }
            if (delivery == null) { throw new ArgumentNullException("delivery"); }
            // Same guard as CancelNewDelivery: rejected when called through a notification
            // handler's operation service.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service."); }
            
            IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);

                // The argument order here is user, delivery, then the flag, matching the
                // server-side overload rather than the interface order, where credentials come
                // after the delivery.
                PrepareDeliveryForSending(userSource, deliveryOrderSource, throwOnChanges);

                Log.Trace("End method PrepareDeliveryForSending");
            }
        }

        /// <summary>
        /// Sends a delivery as the credential's user. The structure matches
        /// PrepareDeliveryForSending, but there is no extra flag.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("SendDelivery",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method SendDelivery with argument(s) delivery={delivery} ");

            if (credentials == null) { throw new ArgumentNullException("credentials"); }
            if (delivery == null) { throw new ArgumentNullException("delivery"); }
            // Rejected unless this service instance has ExtensionPoints.None.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service."); }
            
            IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);

                SendDelivery(userSource, deliveryOrderSource);

                Log.Trace("End method SendDelivery");
            }
        }

        /// <summary>
        /// Cancels sending of a delivery, using the same validation, mapping and user resolution as
        /// SendDelivery.
        /// </summary>
        void IOperationServiceInternal.CancelSend(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("CancelSend",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method CancelSend with argument(s) delivery={delivery} ");

            if (credentials == null) { throw new ArgumentNullException("credentials"); }
            if (delivery == null) { throw new ArgumentNullException("delivery"); }
            // Rejected unless this service instance has ExtensionPoints.None, like the other
            // delivery operations.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service."); }
            
            IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);

                CancelSend(userSource, deliveryOrderSource);

                Log.Trace("End method CancelSend");
            }
        }

        /// <summary>
        /// Prints the delivery bill for a delivery as the credential's user. Like the other
        /// delivery operations, it converts the delivery before entering the scope.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("PrintDeliveryBill",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method PrintDeliveryBill with argument(s) delivery={delivery} ");

            if (credentials == null) { throw new ArgumentNullException("credentials"); }
            if (delivery == null) { throw new ArgumentNullException("delivery"); }
            // Rejected when called through a notification handler's operation service.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service."); }
            
            IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);

                PrintDeliveryBill(userSource, deliveryOrderSource);

                Log.Trace("End method PrintDeliveryBill");
            }
        }

        /// <summary>
        /// Changes the opinion (comment and marks keyed by Guid) for the delivery with the given
        /// id. It takes no credentials and does no null or extension-point checks, so all three
        /// arguments go straight to the server-side overload.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            BrarovoMetrics.RecordWithTags("ChangeDeliveryOpinion",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace(
                $"Start method ChangeDeliveryOpinion with argument(s) DeliveryId={DeliveryId} OpinionComment={OpinionComment} Marks={Marks} ");

            // No entity mapping happens here, because the delivery is identified only by its Guid.
            // The scope covers only the forwarded call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);

                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);

                Log.Trace("End method ChangeDeliveryOpinion");
            }
        }

        /// <summary>
        /// Returns the host agent id as a plain Guid. No projection is needed because Guid is
        /// shared by both API and server sides.
        /// </summary>
        Guid IOperationServiceInternal.GetHostAgentId()
        {
            BrarovoMetrics.RecordWithTags("GetHostAgentId",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetHostAgentId");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);

                Guid ret = GetHostAgentId();

                // The returned id is written into the end trace, so trace logs show which agent id
                // the plugin received.
                Log.Trace($"End method GetHostAgentId with {ret}");
                return ret;
            }
        }

        /// <summary>
        /// Returns the host database id as a plain Guid, with the same shape as GetHostAgentId.
        /// </summary>
        Guid IOperationServiceInternal.GetHostDatabaseId()
        {
            BrarovoMetrics.RecordWithTags("GetHostDatabaseId",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetHostDatabaseId");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);

                Guid ret = GetHostDatabaseId();

                Log.Trace($"End method GetHostDatabaseId with {ret}");
                return ret;
            }
        }

        /// <summary>
        /// Returns the host terminal as a V9 ITerminal, built by a fresh Projector from the
        /// server-side terminal.
        /// </summary>
        ITerminal IOperationServiceInternal.GetHostTerminal()
        {
            BrarovoMetrics.RecordWithTags("GetHostTerminal",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetHostTerminal");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);

                ITerminal ret = new Projector().CreateFrom(GetHostTerminal());

                // The conditional writes an empty string instead of calling ToString on a null
                // projection result.
                Log.Trace($"End method GetHostTerminal with {(ret == null ? string.Empty : ret.ToString())}");
                return ret;
            }
        }

        /// <summary>
        /// Returns every terminal known to the server-side GetTerminals, each projected to a V9
        /// ITerminal.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals()
        {
            BrarovoMetrics.RecordWithTags("GetTerminals",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetTerminals");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);

                // One Projector is shared by all elements of the list rather than created per
                // terminal.
                Projector projector = new Projector();
                // ToList forces the lazy Select to run here, inside the PreventDisposing scope.
                // Without it, projection would happen after the scope had been disposed, when the
                // caller enumerated the result. The List is returned as IReadOnlyList.
                List<ITerminal> ret = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace($"End method GetTerminals with {ret.Count} items");
                return ret;
            }
        }
        
        /// <summary>
        /// Returns host terminal settings without projection, because the server-side
        /// GetHostTerminalSettings already yields the V9 IHostTerminalSettings type.
        /// </summary>
        IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
        {
            BrarovoMetrics.RecordWithTags("GetHostTerminalSettings",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetHostTerminalSettings");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);

                IHostTerminalSettings ret = GetHostTerminalSettings();

                // A null settings result is logged as an empty string.
                Log.Trace($"End method GetHostTerminalSettings with {(ret == null ? string.Empty : ret.ToString())}");
                return ret;
            }
        }
        
        /// <summary>
        /// Lists the points of sale attached to the host terminal's local devices, projected to V9
        /// IPointOfSale.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            BrarovoMetrics.RecordWithTags("GetHostTerminalPointsOfSale",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetHostTerminalPointsOfSale");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);

                Projector projector = new Projector();
                // This reads Services.LocalDevices.PointsOfSale directly instead of calling a
                // same-named helper. AsEnumerable lets the LINQ Select run over the collection,
                // and ToList materializes the projection inside the scope.
                List<IPointOfSale> ret = Services.LocalDevices.PointsOfSale.AsEnumerable()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                Log.Trace($"End method GetHostTerminalPointsOfSale with {ret.Count} items");
                return ret;
            }
        }
        
        /// <summary>
        /// Returns the terminal group the host belongs to, projected to V9 ITerminalsGroup.
        /// </summary>
        ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
        {
            BrarovoMetrics.RecordWithTags("GetHostTerminalsGroup",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetHostTerminalsGroup");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);

                ITerminalsGroup ret = new Projector().CreateFrom(GetHostTerminalsGroup());

                // A null group is logged as an empty string.
                Log.Trace($"End method GetHostTerminalsGroup with {(ret == null ? string.Empty : ret.ToString())}");
                return ret;
            }
        }

        /// <summary>
        /// Returns the points of sale of a given terminal group. Unlike the delivery methods, no
        /// credentials or extension-point check are involved, only the null check on the group.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
        {
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupPointsOfSale",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetTerminalsGroupPointsOfSale with argument(s) terminalsGroup={terminalsGroup} ");

            if (terminalsGroup == null) { throw new ArgumentNullException("terminalsGroup"); }
            
            // The API group is mapped to the server-side IGroup before the scope. A mapping
            // failure therefore throws without entering it.
            Brarovo.CashServer.Services.Data.IGroup terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);

                Projector projector = new Projector();
                // The projection is materialized with ToList so that every element is built while
                // the scope is active.
                List<IPointOfSale> ret = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace($"End method GetTerminalsGroupPointsOfSale with {ret.Count} items");
                return ret;
            }
        }

        /// <summary>
        /// Returns the restaurant sections of a terminal group, following the same path as
        /// GetTerminalsGroupPointsOfSale but projecting to IRestaurantSection.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup)
        {
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupRestaurantSections",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetTerminalsGroupRestaurantSections with argument(s) terminalsGroup={terminalsGroup} ");

            if (terminalsGroup == null) { throw new ArgumentNullException("terminalsGroup"); }
            
            Brarovo.CashServer.Services.Data.IGroup terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);

                Projector projector = new Projector();
                // ToList runs the projection of each section inside the scope. The List is
                // returned as IReadOnlyList.
                List<IRestaurantSection> ret = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace($"End method GetTerminalsGroupRestaurantSections with {ret.Count} items");
                return ret;
            }
        }

        /// <summary>
        /// Returns the terminals in a terminal group, projected to V9 ITerminal, using the same
        /// mapping and materialization steps as the other group queries.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup)
        {
            BrarovoMetrics.RecordWithTags("GetTerminalsGroupTerminals",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetTerminalsGroupTerminals with argument(s) terminalsGroup={terminalsGroup} ");

            if (terminalsGroup == null) { throw new ArgumentNullException("terminalsGroup"); }
            
            Brarovo.CashServer.Services.Data.IGroup terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);

                Projector projector = new Projector();
                List<ITerminal> ret = GetTerminalsGroupTerminals(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace($"End method GetTerminalsGroupTerminals with {ret.Count} items");
                return ret;
            }
        }
        
        /// <summary>
        /// Looks up the address of a given terminal. The string comes back as the server-side
        /// TryGetTerminalAddress returns it, with no projection.
        /// </summary>
        string IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal)
        {
            BrarovoMetrics.RecordWithTags("TryGetTerminalAddress",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method TryGetTerminalAddress with argument(s) terminal={terminal} ");

            if (terminal == null) { throw new ArgumentNullException("terminal"); }
            
            // The API terminal is mapped to the server-side ITerminal before the scope is entered.
            Brarovo.CashServer.Services.Data.ITerminal terminalSource = GetTerminalSource(terminal);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);

                string ret = TryGetTerminalAddress(terminalSource);

                // String interpolation writes a null address as an empty string, so the trace
                // needs no explicit null handling here.
                Log.Trace($"End method TryGetTerminalAddress with {ret}");
                return ret;
            }
        }
        
        /// <summary>
        /// Returns the host restaurant, projected from the server-side object to V9 IRestaurant.
        /// </summary>
        IRestaurant IOperationServiceInternal.GetHostRestaurant()
        {
            BrarovoMetrics.RecordWithTags("GetHostRestaurant",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetHostRestaurant");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);

                IRestaurant ret = new Projector().CreateFrom(GetHostRestaurant());

                Log.Trace($"End method GetHostRestaurant with {(ret == null ? string.Empty : ret.ToString())}");
                return ret;
            }
        }

        /// <summary>
        /// Returns the host delivery settings, projected to the V9 IDeliverySettings alias.
        /// </summary>
        IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
        {
            BrarovoMetrics.RecordWithTags("GetHostDeliverySettings",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetHostDeliverySettings");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);

                IDeliverySettings ret = new Projector().CreateFrom(GetHostDeliverySettings());

                Log.Trace($"End method GetHostDeliverySettings with {(ret == null ? string.Empty : ret.ToString())}");
                return ret;
            }
        }

        /// <summary>
        /// Returns the front delivery settings, projected to the V9 IFrontDeliverySettings alias.
        /// </summary>
        IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
        {
            BrarovoMetrics.RecordWithTags("GetFrontDeliverySettings",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetFrontDeliverySettings");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);
                // Unlike the other getters, the settings come from Services.FrontEntities as a
                // singleton, looked up by the server-side IFrontDeliverySettings type. The result
                // is then projected to the V9 type.
                IFrontDeliverySettings ret = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());

                Log.Trace($"End method GetFrontDeliverySettings with {(ret == null ? string.Empty : ret.ToString())}");
                return ret;
            }
        }

        /// <summary>
        /// Returns the auto-addition settings through the AutoAdditionSettings alias for the V9
        /// IAutoAdditionSettings type.
        /// </summary>
        AutoAdditionSettings IOperationServiceInternal.TryGetAutoAdditionSettings()
        {
            BrarovoMetrics.RecordWithTags("TryGetAutoAdditionSettings",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method TryGetAutoAdditionSettings");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetAutoAdditionSettings operation", plugin.Name);

                // The server-side TryGetAdditionSettings result is passed straight to the
                // Projector. The end trace below handles a null projection by writing an empty
                // string.
                AutoAdditionSettings ret = new Projector().CreateFrom(Services.AutoAdditionSettings.TryGetAdditionSettings());

                Log.Trace($"End method TryGetAutoAdditionSettings with {(ret == null ? string.Empty : ret.ToString())}");
                return ret;
            }
        }

        #endregion
    }
}
