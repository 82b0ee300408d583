/*
 * Explicit implementations of kitchen-order, reserve, delivery and terminal members of
 * IOperationServiceInternal, each a wrapper that hands the work to a same-named or "Impl" member
 * of this class. Every wrapper checks once whether trace logging is on and, if so, tags the call
 * with a fresh GUID so its Start and End trace lines can be matched. It then validates arguments
 * where it has any, turns plugin-side objects into internal sources, and inside a PreventDisposing
 * scope records a usage metric tagged with "V8" and the plugin's name and version before
 * delegating. Results that the internal members return as internal data go through a new
 * DataV8.Projector to become V8 interface types; other results pass through as they are. The four
 * delivery-changing operations also resolve the acting user from credentials and refuse to run
 * when extensionPoint is not ExtensionPoints.None.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using DeliveryTerminalWorkload = IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload;
using RestaurantSection = IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using DataV8 = IxteMex.Api.V8.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal

		#region Методы

		/// <summary>
		/// Passes revisionFrom unchanged to the internal overload and returns its ChangedEntities
		/// result without projection, so no range check happens at this layer.
		/// </summary>
		ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
		{
			// Read once per call, so the GUID and the string formatting are only paid for when
			// trace output is on; the same flag later gates the End trace, so a call never logs an
			// End line without its Start.
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// With tracing off this stays empty and is never written anywhere, because every trace
			// that uses it is behind isTracingEnabled.
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format("Start method GetChangedKitchenOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})", plugin.Name, revisionFrom, methodUid));
			}
			// The metric, the delegated call and the End trace all run inside the scope returned
			// by PreventDisposing, which the using statement disposes whether the inner call
			// returns or throws.
			using (PreventDisposing())
			{
				// Recorded before delegating, so calls whose internal work throws are still
				// counted; the three tags are identical in every wrapper except for the metric
				// name.
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.get_changed_kitchen_orders",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				// Inside the class, a simple-name call binds to the class's own method: an
				// explicit interface implementation cannot be invoked by simple name, so this does
				// not recurse.
				var result = GetChangedKitchenOrders(revisionFrom);
				if (isTracingEnabled)
				{
					// The result is written through its ToString, so what appears here depends on
					// the ChangedEntities implementation.
					Log.Trace(string.Format("End method GetChangedKitchenOrders from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// Same shape as GetChangedKitchenOrders, delegating to the internal GetChangedReserves and
		/// returning its result unprojected.
		/// </summary>
		ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format("Start method GetChangedReserves from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})", plugin.Name, revisionFrom, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.get_changed_reserves",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var result = GetChangedReserves(revisionFrom);
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method GetChangedReserves from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// The Start trace runs before the null check, so a call with a null discountType still
		/// logs a Start line (with an empty id) before the ArgumentNullException, but no End line
		/// and no metric.
		/// </summary>
		bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format("Start method IsActiveForDeliveries from plugin “{0}” with argument(s) discountType=\"{1}\" ({2})", plugin.Name, (discountType == null) ? (Guid?)null : discountType.Id, methodUid));
			}
			if (discountType == null)
			{
				throw new ArgumentNullException("discountType");
			}
			// Resolution happens before the using block and before the metric, so a discount type
			// that cannot be resolved fails without being counted.
			var discountTypeSource = GetDiscountTypeSource(discountType);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.is_active_for_deliveries",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				// Delegates to the Impl variant with the resolved internal source rather than the
				// plugin's object.
				var result = IsActiveForDeliveriesImpl(discountTypeSource);
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method IsActiveForDeliveries from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// The return type is the V8 workload interface aliased at the top, so the internal result
		/// must be projected before it is handed back.
		/// </summary>
		DeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format(@"Start method {0} from plugin “{1}” ({2})", "CalculateDeliveryTerminalWorkload", plugin.Name, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.calculate_delivery_terminal_workload",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				// A new Projector is built for each call; nothing it holds is shared with other
				// calls.
				var result = new DataV8.Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method CalculateDeliveryTerminalWorkload from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// Reads the section through GetDeliverySectionImpl and projects it to the V8
		/// RestaurantSection type named by the using alias.
		/// </summary>
		RestaurantSection IOperationServiceInternal.GetDeliverySection()
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format(@"Start method {0} from plugin “{1}” ({2})", "GetDeliverySection", plugin.Name, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.get_delivery_section",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var result = new DataV8.Projector().CreateFrom(GetDeliverySectionImpl());
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method GetDeliverySection from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// Takes no arguments, so there is nothing to validate; only tracing and the metric
		/// surround the call.
		/// </summary>
		bool IOperationServiceInternal.IsDeliveryActive()
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format(@"Start method {0} from plugin “{1}” ({2})", "IsDeliveryActive", plugin.Name, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.is_delivery_active",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				// Binds to the class's own parameterless IsDeliveryActive, not to this explicit
				// implementation.
				var result = IsDeliveryActive();
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method IsDeliveryActive from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// orderId is a value type, so there is no null check; Guid.Empty is passed on as is.
		/// </summary>
		bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format("Start method IsOrderHasVatInvoice from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.is_order_has_vat_invoice",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var result = IsOrderHasVatInvoice(orderId);
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method IsOrderHasVatInvoice from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// Same pattern as IsDeliveryActive, returning the internal boolean unchanged.
		/// </summary>
		bool IOperationServiceInternal.IsDeliveryConfirmationActive()
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format(@"Start method {0} from plugin “{1}” ({2})", "IsDeliveryConfirmationActive", plugin.Name, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.is_delivery_confirmation_active",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var result = IsDeliveryConfirmationActive();
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method IsDeliveryConfirmationActive from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// Checks run in a fixed order (credentials, delivery, cancelCause, then extensionPoint),
		/// so a call with both credentials and delivery null reports credentials; cancelComment is
		/// never checked and is forwarded even when null.
		/// </summary>
		void IOperationServiceInternal.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials)
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format("Start method CancelNewDelivery from plugin “{0}” with argument(s) delivery=\"{1}\" cancelCause=\"{2}\" cancelComment=\"{3}\" ({4})", plugin.Name, (delivery == null) ? (Guid?)null : delivery.Id, (cancelCause == null) ? (Guid?)null : cancelCause.Id, cancelComment, methodUid));
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (delivery == null)
			{
				throw new ArgumentNullException("delivery");
			}
			if (cancelCause == null)
			{
				throw new ArgumentNullException("cancelCause");
			}
			// A service created for a notification handler carries a non-None extensionPoint; such
			// a call fails here even when every argument is valid, before any source lookup or
			// metric.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(@"Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			// Both plugin objects are resolved to internal sources outside the scope, so a lookup
			// failure is not counted by the metric.
			var deliverySource = GetDeliveryOrderSource(delivery);
			var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.cancel_new_delivery",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				// The user is resolved after the metric, so calls rejected during credential
				// resolution are still counted.
				var userSource = GetUser(credentials);
				// Logged at debug level on every call, independent of the trace flag.
				Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
				// The internal overload takes the user first, then the delivery, the cause and the
				// raw comment.
				CancelNewDelivery(userSource, deliverySource, cancelCauseSource, cancelComment);
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method CancelNewDelivery from plugin “{0}” ({1})", plugin.Name, methodUid));
				}
			}
		}

		/// <summary>
		/// throwOnChanges is not interpreted here; it is written to the Start trace and forwarded
		/// unchanged as the last argument.
		/// </summary>
		void IOperationServiceInternal.PrepareDeliveryForSending(IDeliveryOrder delivery, ICredentials credentials, bool throwOnChanges)
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format("Start method PrepareDeliveryForSending from plugin “{0}” with argument(s) delivery=\"{1}\" throwOnChanges=\"{2}\" ({3})", plugin.Name, (delivery == null) ? (Guid?)null : delivery.Id, throwOnChanges, methodUid));
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (delivery == null)
			{
				throw new ArgumentNullException("delivery");
			}
			// Same restriction as CancelNewDelivery: only a service whose extensionPoint is None
			// may prepare a delivery.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(@"Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var deliverySource = GetDeliveryOrderSource(delivery);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.prepare_delivery_for_sending",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
				// The order is the same as in the other delivery operations: resolved user,
				// delivery source, then the flag.
				PrepareDeliveryForSending(userSource, deliverySource, throwOnChanges);
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method PrepareDeliveryForSending from plugin “{0}” ({1})", plugin.Name, methodUid));
				}
			}
		}

		/// <summary>
		/// Follows the CancelNewDelivery pattern without a cause: it validates credentials and
		/// delivery, checks extensionPoint, then resolves the source and the user.
		/// </summary>
		void IOperationServiceInternal.SendDelivery(IDeliveryOrder delivery, ICredentials credentials)
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format("Start method SendDelivery from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, (delivery == null) ? (Guid?)null : delivery.Id, methodUid));
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (delivery == null)
			{
				throw new ArgumentNullException("delivery");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(@"Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var deliverySource = GetDeliveryOrderSource(delivery);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.send_delivery",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
				// Returns nothing; any failure from the internal SendDelivery surfaces to the
				// plugin as the thrown exception, after the scope is disposed.
				SendDelivery(userSource, deliverySource);
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method SendDelivery from plugin “{0}” ({1})", plugin.Name, methodUid));
				}
			}
		}

		/// <summary>
		/// Same validation and resolution sequence as SendDelivery, differing only in the internal
		/// call and the metric name.
		/// </summary>
		void IOperationServiceInternal.PrintDeliveryBill(IDeliveryOrder delivery, ICredentials credentials)
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format("Start method PrintDeliveryBill from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, (delivery == null) ? (Guid?)null : delivery.Id, methodUid));
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (delivery == null)
			{
				throw new ArgumentNullException("delivery");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(@"Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var deliverySource = GetDeliveryOrderSource(delivery);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.print_delivery_bill",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
				// The user from credentials is passed along with the delivery source, as in the
				// other delivery-changing operations.
				PrintDeliveryBill(userSource, deliverySource);
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method PrintDeliveryBill from plugin “{0}” ({1})", plugin.Name, methodUid));
				}
			}
		}

		/// <summary>
		/// Unlike the other delivery operations, this one takes no credentials, has no null checks
		/// and no extensionPoint check; DeliveryId, OpinionComment and Marks are forwarded
		/// unchanged, including nulls.
		/// </summary>
		void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, Int32> Marks)
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				// Marks is formatted through its ToString, so the trace shows whatever the
				// dictionary implementation prints, not its entries.
				Log.Trace(string.Format("Start method ChangeDeliveryOpinion from plugin “{0}” with argument(s) DeliveryId=\"{1}\" OpinionComment=\"{2}\" Marks=\"{3}\" ({4})", plugin.Name, DeliveryId, OpinionComment, Marks, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.change_delivery_opinion",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
				ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method ChangeDeliveryOpinion from plugin “{0}” ({1})", plugin.Name, methodUid));
				}
			}
		}

		/// <summary>
		/// The Guid from the internal GetHostAgentId is returned unchanged.
		/// </summary>
		Guid IOperationServiceInternal.GetHostAgentId()
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format(@"Start method {0} from plugin “{1}” ({2})", "GetHostAgentId", plugin.Name, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.get_host_agent_id",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var result = GetHostAgentId();
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method GetHostAgentId from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// The internal terminal is projected to the V8 ITerminal before it is returned.
		/// </summary>
		ITerminal IOperationServiceInternal.GetHostTerminal()
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format(@"Start method {0} from plugin “{1}” ({2})", "GetHostTerminal", plugin.Name, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.get_host_terminal",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var result = new DataV8.Projector().CreateFrom(GetHostTerminal());
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method GetHostTerminal from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// Returns a materialised list of projected terminals; when the internal list is empty, the
		/// result is an empty list.
		/// </summary>
		IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals()
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format(@"Start method {0} from plugin “{1}” ({2})", "GetTerminals", plugin.Name, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.get_terminals",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				// One projector is shared across all items of this call instead of one per
				// terminal.
				var projector = new DataV8.Projector();
				// ToList forces the enumeration and projection to happen here, inside the
				// PreventDisposing scope, rather than later when the caller iterates.
				var result = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();
				if (isTracingEnabled)
				{
					// Only the item count is traced, not the terminals themselves.
					Log.Trace(string.Format("End method GetTerminals from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, methodUid));
				}
				return result;
			}
		}

		/// <summary>
		/// The settings object from the internal GetHostTerminalSettings is returned without
		/// projection.
		/// </summary>
		IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
		{
			bool isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodUid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTracingEnabled)
			{
				Log.Trace(string.Format(@"Start method {0} from plugin “{1}” ({2})", "GetHostTerminalSettings", plugin.Name, methodUid));
			}
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(
					name: "brarovo.api.get_host_terminal_settings",
					tags: new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V8" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});
				var result = GetHostTerminalSettings();
				if (isTracingEnabled)
				{
					Log.Trace(string.Format("End method GetHostTerminalSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, methodUid));
				}
				return result;
			}
		}

		#endregion

		#endregion
	}
}
