/*
 * Gives plugins delivery actions (prepare, send, print the bill, change the opinion), the host's
 * agent and terminal identity, terminals, terminal groups, points of sale, restaurant sections,
 * the restaurant, delivery settings, delivery terminal registration and order external data,
 * through explicit IOperationServiceInternal members. Each member takes a fresh Guid so its Start
 * and End trace lines can be matched, checks its arguments, and turns any API object passed in
 * into an internal source with GetDeliveryOrderSource, GetTerminalsGroupSource or GetOrderSource.
 * Inside a PreventDisposing scope it then records a metric tagged with the API version and the
 * plugin's name and version, and forwards to a private overload or service of the same name.
 * Internal entities go through a Projector before they are returned, and lists are built with
 * ToList. PrepareDeliveryForSending, SendDelivery, PrintDeliveryBill and RegisterDeliveryTerminal
 * throw when extensionPoint is anything but None.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMex.Api.V7.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V7 {
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {

		/// <summary>
		/// Validates, resolves the plugin's delivery object to its internal source, maps
		/// credentials to a user, and forwards to the private PrepareDeliveryForSending with
		/// throwOnChanges unchanged.
		/// </summary>
		void IOperationServiceInternal.PrepareDeliveryForSending ( ICredentials credentials, IDeliveryOrder delivery, Boolean throwOnChanges ) {
			var callGuid = Guid.NewGuid();
			// The Start line is written before any argument check, so rejected calls are traced as
			// well. The conditional logs a null id for a null delivery instead of dereferencing it
			// ahead of the null check below.
			Log.Trace( string.Format( "Start method PrepareDeliveryForSending from plugin “{0}” with argument(s) delivery=\"{1}\" throwOnChanges=\"{2}\" ({3})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, throwOnChanges, callGuid ) );
			if ( credentials == null ) throw new ArgumentNullException( "credentials" );
			if ( delivery == null ) throw new ArgumentNullException( "delivery" );
			// Operation services handed to notification handlers carry an extensionPoint other
			// than None, and this call is refused through them. The check runs before any source
			// lookup or metric, so a refused call leaves only its Start trace.
			if ( extensionPoint != ExtensionPoints.None ) throw new InvalidOperationException( string.Format( "Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service." ) );
			// The source is resolved outside the PreventDisposing scope. If the lookup throws, no
			// metric is recorded and no user is looked up.
			var deliverycache = GetDeliveryOrderSource( delivery );
			// The metric, the user lookup and the forwarded call all run while this scope is held,
			// and it is released on both the normal and the exceptional path.
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "PrepareDeliveryForSending", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				// The credentials are turned into a user only after the metric is recorded, so a
				// call that fails here still counts in the metric.
				var source = GetUser( credentials );
				Log.DebugFormat( "Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name );
				PrepareDeliveryForSending( source, deliverycache, throwOnChanges );
				// Reached only when the forwarded call returns normally. A Start line with no End
				// line for the same callGuid marks a call that threw.
				Log.Trace( string.Format( "End method PrepareDeliveryForSending from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			}
		}


		/// <summary>
		/// Uses the same guard, source lookup and user lookup as PrepareDeliveryForSending, then
		/// forwards the user and the internal delivery to the private SendDelivery. There is no
		/// throwOnChanges flag here.
		/// </summary>
		void IOperationServiceInternal.SendDelivery ( ICredentials credentials, IDeliveryOrder delivery ) {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method SendDelivery from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, callGuid ) );
			if ( credentials == null ) throw new ArgumentNullException( "credentials" );
			if ( delivery == null ) throw new ArgumentNullException( "delivery" );
			// A notification-handler operation service gets InvalidOperationException here, before
			// the delivery is resolved.
			if ( extensionPoint != ExtensionPoints.None ) throw new InvalidOperationException( string.Format( "Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service." ) );
			var deliverycache = GetDeliveryOrderSource( delivery );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "SendDelivery", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var source = GetUser( credentials );
				Log.DebugFormat( "Plugin “{0}” is calling SendDelivery operation", plugin.Name );
				// The delivery passed on is the internal source from GetDeliveryOrderSource, not
				// the plugin's IDeliveryOrder.
				SendDelivery( source, deliverycache );
				Log.Trace( string.Format( "End method SendDelivery from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			}
		}


		/// <summary>
		/// Follows the SendDelivery pattern exactly and forwards to the private PrintDeliveryBill
		/// with the resolved user and delivery source.
		/// </summary>
		void IOperationServiceInternal.PrintDeliveryBill ( ICredentials credentials, IDeliveryOrder delivery ) {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method PrintDeliveryBill from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, callGuid ) );
			if ( credentials == null ) throw new ArgumentNullException( "credentials" );
			if ( delivery == null ) throw new ArgumentNullException( "delivery" );
			if ( extensionPoint != ExtensionPoints.None ) throw new InvalidOperationException( string.Format( "Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service." ) );
			var deliverycache = GetDeliveryOrderSource( delivery );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "PrintDeliveryBill", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var source = GetUser( credentials );
				Log.DebugFormat( "Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name );
				// Anything the private PrintDeliveryBill throws propagates to the plugin, and the
				// End trace below is skipped.
				PrintDeliveryBill( source, deliverycache );
				Log.Trace( string.Format( "End method PrintDeliveryBill from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			}
		}


		/// <summary>
		/// Unlike the other delivery actions, this takes no credentials, has no extensionPoint
		/// guard, checks no arguments and resolves no source. The raw id, comment and marks are
		/// forwarded to the private ChangeDeliveryOpinion.
		/// </summary>
		void IOperationServiceInternal.ChangeDeliveryOpinion ( Guid DeliveryId, String OpinionComment, IDictionary<Guid, Int32> Marks ) {
			var callGuid = Guid.NewGuid();
			// string.Format writes a null OpinionComment or Marks as empty text, so logging cannot
			// fail on them. Marks is written through its ToString, not entry by entry.
			Log.Trace( string.Format( "Start method ChangeDeliveryOpinion from plugin “{0}” with argument(s) DeliveryId=\"{1}\" OpinionComment=\"{2}\" Marks=\"{3}\" ({4})", plugin.Name, DeliveryId, OpinionComment, Marks, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "ChangeDeliveryOpinion", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				Log.DebugFormat( "Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name );
				ChangeDeliveryOpinion( DeliveryId, OpinionComment, Marks );
				Log.Trace( string.Format( "End method ChangeDeliveryOpinion from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			}
		}


		/// <summary>
		/// Returns the Guid from the private GetHostAgentId as is. It is a value type, so no
		/// Projector step is needed.
		/// </summary>
		Guid IOperationServiceInternal.GetHostAgentId () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetHostAgentId from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetHostAgentId", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var result = GetHostAgentId();
				// The returned id is also written into the End trace.
				Log.Trace( string.Format( "End method GetHostAgentId from plugin “{0}” with {1} ({2})", plugin.Name, result, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Fetches the host terminal and converts it into the API's ITerminal with a Projector
		/// created for this call only.
		/// </summary>
		ITerminal IOperationServiceInternal.GetHostTerminal () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetHostTerminal from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetHostTerminal", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				// The Projector runs inside the PreventDisposing scope, so the conversion happens
				// while the scope is still held.
				var result = new Projector().CreateFrom( GetHostTerminal() );
				Log.Trace( string.Format( "End method GetHostTerminal from plugin “{0}” with {1} ({2})", plugin.Name, result, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Returns every terminal from the private GetTerminals, each projected to ITerminal.
		/// </summary>
		IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetTerminals from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetTerminals", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				// A single Projector is reused for every element of the list.
				var projector = new Projector();
				// Select is lazy. ToList forces the whole projection to run here, inside the
				// PreventDisposing scope, rather than later when the plugin enumerates. It also
				// gives the Count used in the End trace. An empty source yields an empty list.
				var result = GetTerminals().Select( e => projector.CreateFrom( e ) ).ToList();
				Log.Trace( string.Format( "End method GetTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Returns the private GetHostTerminalSettings result directly, with no Projector step,
		/// unlike the neighbouring getters.
		/// </summary>
		IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetHostTerminalSettings from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetHostTerminalSettings", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var result = GetHostTerminalSettings();
				Log.Trace( string.Format( "End method GetHostTerminalSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Reads points of sale straight from Services.LocalDevices instead of through a private
		/// helper, and projects each one to IPointOfSale.
		/// </summary>
		IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetHostTerminalPointsOfSale from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetHostTerminalPointsOfSale", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var projector = new Projector();
				// AsEnumerable turns the collection into a LINQ sequence, and ToList completes the
				// projection before the scope ends.
				var result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select( e => projector.CreateFrom( e ) ).ToList();
				Log.Trace( string.Format( "End method GetHostTerminalPointsOfSale from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Returns the host's terminal group, converted by a fresh Projector.
		/// </summary>
		ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetHostTerminalsGroup from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetHostTerminalsGroup", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var result = new Projector().CreateFrom( GetHostTerminalsGroup() );
				Log.Trace( string.Format( "End method GetHostTerminalsGroup from plugin “{0}” with {1} ({2})", plugin.Name, result, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Lists the points of sale of a terminal group that the plugin passes in.
		/// </summary>
		IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale ( ITerminalsGroup terminalsGroup ) {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetTerminalsGroupPointsOfSale from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup == null ? (Guid?)null : terminalsGroup.Id, callGuid ) );
			// The group is null-checked before GetTerminalsGroupSource is called, so the lookup
			// never receives null from here.
			if ( terminalsGroup == null ) throw new ArgumentNullException( "terminalsGroup" );
			// The plugin's ITerminalsGroup is replaced by its internal source, which is what the
			// private overload needs. The lookup runs before the PreventDisposing scope and before
			// the metric.
			var terminalsgroupcache = GetTerminalsGroupSource( terminalsGroup );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetTerminalsGroupPointsOfSale", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var projector = new Projector();
				// The projection is materialized inside the scope, as in GetTerminals.
				var result = GetTerminalsGroupPointsOfSale( terminalsgroupcache ).Select( e => projector.CreateFrom( e ) ).ToList();
				Log.Trace( string.Format( "End method GetTerminalsGroupPointsOfSale from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Same as GetTerminalsGroupPointsOfSale, but returns the group's restaurant sections
		/// projected to IRestaurantSection.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections ( ITerminalsGroup terminalsGroup ) {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetTerminalsGroupRestaurantSections from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup == null ? (Guid?)null : terminalsGroup.Id, callGuid ) );
			if ( terminalsGroup == null ) throw new ArgumentNullException( "terminalsGroup" );
			var terminalsgroupcache = GetTerminalsGroupSource( terminalsGroup );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetTerminalsGroupRestaurantSections", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var projector = new Projector();
				// ToList makes the projection run while the scope is held and gives the Count that
				// is logged.
				var result = GetTerminalsGroupRestaurantSections( terminalsgroupcache ).Select( e => projector.CreateFrom( e ) ).ToList();
				Log.Trace( string.Format( "End method GetTerminalsGroupRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Same pattern again, returning the group's terminals projected to ITerminal.
		/// </summary>
		IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals ( ITerminalsGroup terminalsGroup ) {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetTerminalsGroupTerminals from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup == null ? (Guid?)null : terminalsGroup.Id, callGuid ) );
			if ( terminalsGroup == null ) throw new ArgumentNullException( "terminalsGroup" );
			var terminalsgroupcache = GetTerminalsGroupSource( terminalsGroup );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetTerminalsGroupTerminals", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var projector = new Projector();
				// Each internal terminal of the group becomes one ITerminal in the same order,
				// through the shared Projector.
				var result = GetTerminalsGroupTerminals( terminalsgroupcache ).Select( e => projector.CreateFrom( e ) ).ToList();
				Log.Trace( string.Format( "End method GetTerminalsGroupTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Returns the host restaurant, converted by a Projector created for this call.
		/// </summary>
		IRestaurant IOperationServiceInternal.GetHostRestaurant () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetHostRestaurant from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetHostRestaurant", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var result = new Projector().CreateFrom( GetHostRestaurant() );
				Log.Trace( string.Format( "End method GetHostRestaurant from plugin “{0}” with {1} ({2})", plugin.Name, result, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Returns the host delivery settings, converted by a Projector created for this call.
		/// </summary>
		IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetHostDeliverySettings from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetHostDeliverySettings", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				var result = new Projector().CreateFrom( GetHostDeliverySettings() );
				Log.Trace( string.Format( "End method GetHostDeliverySettings from plugin “{0}” with {1} ({2})", plugin.Name, result, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Projects the front delivery settings singleton held by the cash server's front entities
		/// into the API's IFrontDeliverySettings.
		/// </summary>
		IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings () {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method GetFrontDeliverySettings from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "GetFrontDeliverySettings", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				// The singleton is fetched by the internal
				// Brarovo.CashServer.Services.Data.IFrontDeliverySettings type. Its fully
				// qualified name keeps it apart from the API interface of the same name that this
				// method returns.
				var result = new Projector().CreateFrom( Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>() );
				Log.Trace( string.Format( "End method GetFrontDeliverySettings from plugin “{0}” with {1} ({2})", plugin.Name, result, callGuid ) );
				return result;
			}
		}


		/// <summary>
		/// Stores the given id as the delivery terminal id. Like the delivery actions, it is
		/// refused through a notification handler's operation service.
		/// </summary>
		void IOperationServiceInternal.RegisterDeliveryTerminal ( Guid deliveryTerminalId ) {
			var callGuid = Guid.NewGuid();
			Log.Trace( string.Format( "Start method RegisterDeliveryTerminal from plugin “{0}” with argument(s) deliveryTerminalId=\"{1}\" ({2})", plugin.Name, deliveryTerminalId, callGuid ) );
			// The guard runs before the metric, so refused calls are not counted.
			if ( extensionPoint != ExtensionPoints.None ) throw new InvalidOperationException( string.Format( "Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service." ) );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "RegisterDeliveryTerminal", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				// The id is passed on exactly as given, with no further checks in this method.
				Services.DeliveryTerminals.SetDeliveryTerminalId( deliveryTerminalId );
				Log.Trace( string.Format( "End method RegisterDeliveryTerminal from plugin “{0}” ({1})", plugin.Name, callGuid ) );
			}
		}


		/// <summary>
		/// Looks up an order's external data value by key through the private
		/// TryGetOrderExternalDataByKey and returns it as a string.
		/// </summary>
		string IOperationServiceInternal.TryGetOrderExternalDataByKey ( IOrder order, string key ) {
			var callGuid = Guid.NewGuid();
			// The order id is logged null-safely, because order is not null-checked in this
			// method.
			Log.Trace( string.Format( "Start method TryGetOrderExternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})", plugin.Name, order == null ? (Guid?)null : order.Id, key, callGuid ) );
			// Only key is checked here. The order goes to GetOrderSource as given.
			if ( key == null ) throw new ArgumentNullException( "key" );
			var ordercache = GetOrderSource( order );
			using ( PreventDisposing() ) {
				BrarovoMetrics.RecordWithTags( "TryGetOrderExternalDataByKey", new Dictionary<string, object>() {
							{"ApiVersion", "V7"},
							{"Plugin.name", plugin.Name},
							{"Plugin.version", plugin.Version}
						} );
				// The internal order source and the key are forwarded. Whatever string comes back
				// is logged and returned unchanged.
				var result = TryGetOrderExternalDataByKey( ordercache, key );
				Log.Trace( string.Format( "End method TryGetOrderExternalDataByKey from plugin “{0}” with {1} ({2})", plugin.Name, result, callGuid ) );
				return result;
			}
		}
	}
}
