/*
 * Explicit implementations of the V10 plugin operation service for delivery actions (cancelling a
 * new delivery, preparing, sending, cancelling a send, printing a bill, changing an opinion) and
 * for host terminal queries. Every method first reads the trace level once, records a metric
 * tagged with the API version and the calling plugin's name and version, and writes a start trace.
 * Most methods then validate their arguments and turn V10 API objects into server-side sources
 * through the Get…Source helpers. Inside a PreventDisposing scope they resolve the user from the
 * credentials where there are any, call the same-named overload that takes sources, and project
 * the results back into V10 types with Data.Projector.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using LogExtensions = Brarovo.Framework.Common.Log.ILogExtensions;
using ReaderWriterLockSlimExtensions = Brarovo.Framework.Common.ReaderWriterLockSlimExtensions;
using IxteMex.Api.V10Preview2.Data;
using V7 = IxteMex.Api.V7;
using IxteMex.Api.V7.Data.Organization;
using IxteMex.Api.V8.Data.Organization;
using V9 = IxteMex.Api.V9;
using V9Data = IxteMex.Api.V9.Data;
using V9Security = IxteMex.Api.V9.Data.Security;
using V9Organization = IxteMex.Api.V9.Data.Organization;
using Brarovo.Telemetry;


namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject
		, IOperationServiceInternal
	{
		/// <summary>
		/// Checks its arguments in this order: credentials, delivery, cancelCause. A call with both
		/// credentials and delivery null therefore reports "credentials". cancelComment is never
		/// checked and is passed on as given, null included.
		/// </summary>
		void IOperationServiceInternal.CancelNewDelivery(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, string cancelComment, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// The trace level is read once so the start and end traces of a call agree even if the
			// level changes in between. When tracing is on, the fresh GUID tags both lines of one
			// call so they can be paired in interleaved logs. When it is off, no GUID is made.
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			// The metric is recorded before any validation, so calls rejected for null arguments
			// or a wrong extension point are still counted.
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.cancel_new_delivery",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			// The start trace runs before validation, so it must tolerate null arguments. A null
			// delivery or cancel cause is printed as an empty Guid? instead of dereferencing Id.
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Format("Start method CancelNewDelivery from plugin “{0}” with argument(s) delivery=\"{1}\" cancelCause=\"{2}\" cancelComment=\"{3}\" ({4})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, cancelCause == null ? (Guid?)null : cancelCause.Id, cancelComment, helpString));
			// The credentials check comes before the delivery check, so the order of these throws
			// decides which parameter name a caller sees.
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (delivery == null)
				throw new ArgumentNullException("delivery");
			if (cancelCause == null)
				throw new ArgumentNullException("cancelCause");
			// An extensionPoint other than None marks an operation service handed to a
			// notification event handler. This action is refused there, and the caller must use
			// the default operation service.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");
			// Both conversions to server-side sources happen before the PreventDisposing scope is
			// entered. A failure here leaves no user lookup or operation started.
			var arg1Source = GetDeliveryOrderSource(delivery);
			var arg2Source = GetDeliveryCancelCauseSource(cancelCause);
			{
				// The scope from PreventDisposing spans user lookup, the operation and the end
				// trace. The using disposes it on every exit, including when the operation throws.
				using (var thismethodLock = PreventDisposing())
				{
					// The user is resolved from the credentials only after validation and inside
					// the scope, so rejected calls never look the user up.
					var userSource = GetUser(credentials);
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CancelNewDelivery");
					// This resolves to the overload taking the user and source objects, not to
					// this explicit interface method, so it is not recursion.
					CancelNewDelivery(userSource, arg1Source, arg2Source, cancelComment);
					// The end trace is written only when the operation returns normally. A start
					// line with no matching end line for the same GUID means the call threw.
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Concat("End method ", "CancelNewDelivery", " from plugin “", plugin.Name, "” (", helpString, ")"));
				}
			}
		}

		/// <summary>
		/// The same sequence as CancelNewDelivery with one converted argument. throwOnChanges is
		/// traced and then passed through unchanged to the internal overload.
		/// </summary>
		void IOperationServiceInternal.PrepareDeliveryForSending(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials, bool throwOnChanges)
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.prepare_delivery_for_sending",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Format("Start method PrepareDeliveryForSending from plugin “{0}” with argument(s) delivery=\"{1}\" throwOnChanges=\"{2}\" ({3})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, throwOnChanges, helpString));
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (delivery == null)
				throw new ArgumentNullException("delivery");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");
			// The delivery is converted before the scope. The credentials and delivery checks
			// above ensure a non-null value reaches this conversion.
			var arg1Source = GetDeliveryOrderSource(delivery);
			{
				using (var thismethodLock = PreventDisposing())
				{
					var userSource = GetUser(credentials);
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "PrepareDeliveryForSending");
					// Receives the resolved user, the delivery source and the caller's
					// throwOnChanges flag exactly as given.
					PrepareDeliveryForSending(userSource, arg1Source, throwOnChanges);
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Concat("End method ", "PrepareDeliveryForSending", " from plugin “", plugin.Name, "” (", helpString, ")"));
				}
			}
		}

		/// <summary>
		/// Sends a delivery on behalf of the credentialed user. It is refused for non-default
		/// extension points and rejects null credentials before a null delivery.
		/// </summary>
		void IOperationServiceInternal.SendDelivery(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.send_delivery",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Format("Start method SendDelivery from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, helpString));
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (delivery == null)
				throw new ArgumentNullException("delivery");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");
			var arg1Source = GetDeliveryOrderSource(delivery);
			{
				using (var thismethodLock = PreventDisposing())
				{
					var userSource = GetUser(credentials);
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "SendDelivery");
					// Called with the user resolved inside the scope and the source converted
					// before it. An exception here skips the end trace.
					SendDelivery(userSource, arg1Source);
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Concat("End method ", "SendDelivery", " from plugin “", plugin.Name, "” (", helpString, ")"));
				}
			}
		}

		/// <summary>
		/// Cancels the sending of a delivery. The checks, conversion, scope and tracing are
		/// identical to SendDelivery, and only the internal overload differs.
		/// </summary>
		void IOperationServiceInternal.CancelSend(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.cancel_send",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Format("Start method CancelSend from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, helpString));
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (delivery == null)
				throw new ArgumentNullException("delivery");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");
			var arg1Source = GetDeliveryOrderSource(delivery);
			{
				using (var thismethodLock = PreventDisposing())
				{
					var userSource = GetUser(credentials);
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CancelSend");
					// Dispatches to the internal CancelSend taking the user and the delivery
					// source.
					CancelSend(userSource, arg1Source);
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Concat("End method ", "CancelSend", " from plugin “", plugin.Name, "” (", helpString, ")"));
				}
			}
		}

		/// <summary>
		/// Prints the bill for a delivery. It keeps the same guard order, so credentials are
		/// validated first and notification handlers are refused.
		/// </summary>
		void IOperationServiceInternal.PrintDeliveryBill(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.print_delivery_bill",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Format("Start method PrintDeliveryBill from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, helpString));
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (delivery == null)
				throw new ArgumentNullException("delivery");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
			var arg1Source = GetDeliveryOrderSource(delivery);
			{
				using (var thismethodLock = PreventDisposing())
				{
					var userSource = GetUser(credentials);
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "PrintDeliveryBill");
					// Dispatches to the internal PrintDeliveryBill with the resolved user and the
					// delivery source.
					PrintDeliveryBill(userSource, arg1Source);
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Concat("End method ", "PrintDeliveryBill", " from plugin “", plugin.Name, "” (", helpString, ")"));
				}
			}
		}

		/// <summary>
		/// Unlike the other delivery actions, this one takes no credentials and has no null checks
		/// or extension-point guard, so it can also run from a notification handler's service.
		/// DeliveryId, OpinionComment and Marks go straight to the internal overload, nulls
		/// included.
		/// </summary>
		void IOperationServiceInternal.ChangeDeliveryOpinion(global::System.Guid DeliveryId, global::System.String OpinionComment, global::System.Collections.Generic.IDictionary<global::System.Guid, global::System.Int32> Marks)
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.change_delivery_opinion",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			// Marks is formatted with its own ToString. For a Dictionary this prints the type
			// name, not the key/value pairs, so the trace does not show the individual marks.
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Format("Start method ChangeDeliveryOpinion from plugin “{0}” with argument(s) DeliveryId=\"{1}\" OpinionComment=\"{2}\" Marks=\"{3}\" ({4})", plugin.Name, DeliveryId, OpinionComment, Marks, helpString));
			{
				// No user is resolved here. The scope only covers the debug log, the operation and
				// the end trace.
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "ChangeDeliveryOpinion");
					ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Concat("End method ", "ChangeDeliveryOpinion", " from plugin “", plugin.Name, "” (", helpString, ")"));
				}
			}
		}

		/// <summary>
		/// Takes no arguments and needs no validation or conversion. The Guid from the internal
		/// overload is returned as is and written into the end trace.
		/// </summary>
		global::System.Guid IOperationServiceInternal.GetHostAgentId()
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_host_agent_id",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Concat("Start method GetHostAgentId from plugin “", plugin.Name, "” (", helpString, ")"));
			{
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetHostAgentId");
					var result = GetHostAgentId();
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Format("End method GetHostAgentId from plugin “{0}” with {1} ({2})", plugin.Name, result, helpString));
					return result;
				}
			}
		}

		/// <summary>
		/// Same shape as GetHostAgentId, returning the Guid from the internal GetHostDatabaseId
		/// unchanged.
		/// </summary>
		global::System.Guid IOperationServiceInternal.GetHostDatabaseId()
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_host_database_id",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Concat("Start method GetHostDatabaseId from plugin “", plugin.Name, "” (", helpString, ")"));
			{
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetHostDatabaseId");
					var result = GetHostDatabaseId();
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Format("End method GetHostDatabaseId from plugin “{0}” with {1} ({2})", plugin.Name, result, helpString));
					return result;
				}
			}
		}

		/// <summary>
		/// Returns the host terminal as a V10 ITerminal. The internal result is converted by a new
		/// Projector inside the scope, and the end trace prints the projected object.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal IOperationServiceInternal.GetHostTerminal()
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_host_terminal",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Concat("Start method GetHostTerminal from plugin “", plugin.Name, "” (", helpString, ")"));
			{
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetHostTerminal");
					// A fresh Projector is created for each call, so no projection state is shared
					// between calls.
					var result = new Data.Projector().CreateFrom(GetHostTerminal());
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Format("End method GetHostTerminal from plugin “{0}” with {1} ({2})", plugin.Name, result, helpString));
					return result;
				}
			}
		}

		/// <summary>
		/// Returns all terminals known to the internal service, each projected to a V10 ITerminal.
		/// An empty source yields an empty list, not null.
		/// </summary>
		global::System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminals()
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_terminals",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Concat("Start method GetTerminals from plugin “", plugin.Name, "” (", helpString, ")"));
			{
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetTerminals");
					// A single projector is shared by every element of this call's projection.
					var projector = new Data.Projector();
					// ToList runs the whole projection inside the scope, before the end trace.
					// That lets the trace report Count and gives the caller a list that is not
					// evaluated lazily after the scope is released.
					var result = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Format("End method GetTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, helpString));
					return result;
				}
			}
		}

		/// <summary>
		/// Unlike the terminal methods, the internal result is returned without passing through the
		/// Projector.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Organization.IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_host_terminal_settings",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Concat("Start method GetHostTerminalSettings from plugin “", plugin.Name, "” (", helpString, ")"));
			{
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetHostTerminalSettings");
					// The value from the internal overload goes to the plugin as is and is printed
					// into the end trace through its ToString.
					var result = GetHostTerminalSettings();
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Format("End method GetHostTerminalSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, helpString));
					return result;
				}
			}
		}

		/// <summary>
		/// Reads the host's points of sale directly from Services.LocalDevices.PointsOfSale, not
		/// through an internal overload, and projects each into a V10 IPointOfSale.
		/// </summary>
		global::System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_host_terminal_points_of_sale",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Concat("Start method GetHostTerminalPointsOfSale from plugin “", plugin.Name, "” (", helpString, ")"));
			{
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetHostTerminalPointsOfSale");
					var projector = new Data.Projector();
					// AsEnumerable lets the LINQ Select and ToList run over the collection. The
					// list is built inside the scope, and its Count goes into the end trace.
					var result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Format("End method GetHostTerminalPointsOfSale from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, helpString));
					return result;
				}
			}
		}

		/// <summary>
		/// Returns the host's terminals group, converted from the internal result by a new
		/// Projector, with the projected object shown in the end trace.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_host_terminals_group",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Concat("Start method GetHostTerminalsGroup from plugin “", plugin.Name, "” (", helpString, ")"));
			{
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetHostTerminalsGroup");
					var result = new Data.Projector().CreateFrom(GetHostTerminalsGroup());
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Format("End method GetHostTerminalsGroup from plugin “{0}” with {1} ({2})", plugin.Name, result, helpString));
					return result;
				}
			}
		}

		/// <summary>
		/// Needs only a non-null terminals group. There are no credentials, so no user is resolved,
		/// and there is no extension-point guard, so this query also works from a notification
		/// handler's service.
		/// </summary>
		global::System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
		{
			var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var helpString = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_terminals_group_points_of_sale",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			// The group Id is printed as an empty Guid? when the argument is null, because the
			// trace runs before the null check just below it.
			if (isTracingEnabled)
				LogExtensions.Trace(Log, String.Format("Start method GetTerminalsGroupPointsOfSale from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup == null ? (Guid?)null : terminalsGroup.Id, helpString));
			if (terminalsGroup == null)
				throw new ArgumentNullException("terminalsGroup");
			// The V10 group is converted to its server-side source before entering the scope,
			// matching how the delivery actions convert their arguments.
			var arg1Source = GetTerminalsGroupSource(terminalsGroup);
			{
				using (var thismethodLock = PreventDisposing())
				{
					Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetTerminalsGroupPointsOfSale");
					var projector = new Data.Projector();
					// Each point of sale from the internal overload is projected to a V10 type.
					// ToList forces the work inside the scope so the end trace can report the
					// count.
					var result = GetTerminalsGroupPointsOfSale(arg1Source).Select(e => projector.CreateFrom(e)).ToList();
					if (isTracingEnabled)
						LogExtensions.Trace(Log, String.Format("End method GetTerminalsGroupPointsOfSale from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, helpString));
					return result;
				}
			}
		}
	}
}
