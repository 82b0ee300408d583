/*
 * Exposes order, delivery, reserve and stop-list queries and delivery actions to plugins through
 * the V10 API by implementing IOperationServiceInternal explicitly. Every method follows the same
 * sequence: it records a metric tagged with the API version and the plugin's name and version,
 * creates a fresh operation GUID, and writes a start trace. It then runs the real work inside a
 * PreventDisposing() scope and writes an end trace carrying the same GUID. Query results are
 * either turned into API objects by a new Projector or returned as they come. The delivery actions
 * also check their arguments, refuse to run from a notification handler's service, and resolve the
 * plugin's objects and credentials before doing the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IDeliveryCancelCause = IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using IReserve = IxteMex.Api.Data.Brd.IReserve;
using IRestaurantSection = IxteMex.Api.Data.Organization.Sections.IRestaurantSection;

namespace IxteMex.Api.V10
{
	/// <summary>
	/// Сервис операций.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationService Members

		/// <summary>
		/// Returns all orders as API objects; the unqualified GetOrders call below resolves to a
		/// class member rather than to this explicit implementation, so it does not recurse.
		/// </summary>
		IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
		{
			// The metric name is the plain method name, and the tags identify the API version and
			// the calling plugin; every method in this file records the same three tags before
			// doing anything else.
			BrarovoMetrics.RecordWithTags(nameof(GetOrders), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			// A new GUID per call lets the matching start and end trace lines be paired in the log
			// even when several plugins call at once; if the work throws, only the start line is
			// written.
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetOrders from plugin “{0}” with argument(s) includeDeleted=\"{1}\" excludeDeliveryOrders=\"{2}\" ({3})", plugin.Name, includeDeleted, excludeDeliveryOrders, operationId));
			// The work runs inside the scope returned by PreventDisposing(), which is left when
			// the method returns or throws; the metric and start trace above run outside it.
			using(PreventDisposing())
			{
				// A single Projector is shared by all elements of this result list and discarded
				// afterwards; each call builds its own.
				var projector = new Projector();
				// ToList forces the projection to run while still inside the PreventDisposing
				// scope, so no lazy enumeration escapes to the plugin, and Count is then available
				// for the end trace.
				var res = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e=> projector.CreateFrom(e)).ToList();
				Log.Trace(string.Format("End method GetOrders from plugin “{0}” with {1} items ({2})", plugin.Name, res.Count, operationId));
				return res;
			}
		}

		/// <summary>
		/// Same pattern as GetOrders, with only the includeDeleted flag passed through to the inner
		/// query.
		/// </summary>
		IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
		{
			BrarovoMetrics.RecordWithTags(nameof(GetDeliveryOrders), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetDeliveryOrders from plugin “{0}” with argument(s) includeDeleted=\"{1}\" ({2})", plugin.Name, includeDeleted, operationId));
			using(PreventDisposing())
			{
				var projector = new Projector();
				// The cast narrows each projected object to IDeliveryOrder so the list matches the
				// declared element type of the result.
				var res = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder) projector.CreateFrom(e)).ToList();
				Log.Trace(string.Format("End method GetDeliveryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, res.Count, operationId));
				return res;
			}
		}

		/// <summary>
		/// Takes no arguments, so its start trace carries only the plugin name and operation id.
		/// </summary>
		IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
		{
			BrarovoMetrics.RecordWithTags(nameof(GetReserves), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetReserves from plugin “{0}” ({1})", plugin.Name, operationId));
			using(PreventDisposing())
			{
				var projector = new Projector();
				var res = GetReserves().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace(string.Format("End method GetReserves from plugin “{0}” with {1} items ({2})", plugin.Name, res.Count, operationId));
				return res;
			}
		}

		/// <summary>
		/// Looks up organization details by the given id; the inner result is already of the API
		/// type and is returned without projection.
		/// </summary>
		OrganizationDetailsInfo IOperationServiceInternal.GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
		{
			BrarovoMetrics.RecordWithTags(nameof(GetOrganizationDetailsById), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetOrganizationDetailsById from plugin “{0}” with argument(s) eInvoiceOrganizationId=\"{1}\" ({2})", plugin.Name, eInvoiceOrganizationId, operationId));
			using(PreventDisposing())
			{
				var res = GetOrganizationDetailsById(eInvoiceOrganizationId);
				// The end trace formats the result with its ToString form, unlike the list
				// queries, which log only an item count.
				Log.Trace(string.Format("End method GetOrganizationDetailsById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Returns orders changed since revisionFrom; the value and the excludeDeliveryOrders flag
		/// are passed unchanged to the inner method, and its ChangedEntities result is returned
		/// without a Projector.
		/// </summary>
		ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
		{
			BrarovoMetrics.RecordWithTags(nameof(GetChangedOrders), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetChangedOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" excludeDeliveryOrders=\"{2}\" ({3})", plugin.Name, revisionFrom, excludeDeliveryOrders, operationId));
			using(PreventDisposing())
			{
				var res = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
				Log.Trace(string.Format("End method GetChangedOrders from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Delivery-only counterpart of GetChangedOrders; revisionFrom is forwarded unchanged and
		/// not validated here.
		/// </summary>
		ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
		{
			BrarovoMetrics.RecordWithTags(nameof(GetChangedDeliveryOrders), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetChangedDeliveryOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})", plugin.Name, revisionFrom, operationId));
			using(PreventDisposing())
			{
				var res = GetChangedDeliveryOrders(revisionFrom);
				Log.Trace(string.Format("End method GetChangedDeliveryOrders from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Same revision-based pattern for kitchen orders, with the inner result returned directly.
		/// </summary>
		ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
		{
			BrarovoMetrics.RecordWithTags(nameof(GetChangedKitchenOrders), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetChangedKitchenOrders from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})", plugin.Name, revisionFrom, operationId));
			using(PreventDisposing())
			{
				var res = GetChangedKitchenOrders(revisionFrom);
				Log.Trace(string.Format("End method GetChangedKitchenOrders from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Same revision-based pattern for reserves; IReserve here is the alias for the Brd data
		/// type declared in the using directives.
		/// </summary>
		ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
		{
			BrarovoMetrics.RecordWithTags(nameof(GetChangedReserves), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetChangedReserves from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})", plugin.Name, revisionFrom, operationId));
			using(PreventDisposing())
			{
				var res = GetChangedReserves(revisionFrom);
				Log.Trace(string.Format("End method GetChangedReserves from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Returns stop-list changes since revisionFrom as a DTO rather than a ChangedEntities
		/// result, again without projection.
		/// </summary>
		ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom)
		{
			BrarovoMetrics.RecordWithTags(nameof(GetChangedStopListItems), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetChangedStopListItems from plugin “{0}” with argument(s) revisionFrom=\"{1}\" ({2})", plugin.Name, revisionFrom, operationId));
			using(PreventDisposing())
			{
				var res = GetChangedStopListItems(revisionFrom);
				Log.Trace(string.Format("End method GetChangedStopListItems from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// The nameof argument is qualified with the interface because the inner work is done by
		/// IsActiveForDeliveriesImpl, not by a class member of the same name.
		/// </summary>
		bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.IsActiveForDeliveries), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			// The null-conditional Id keeps the start trace from throwing, so a null discountType
			// is logged first and then rejected by the explicit check below.
			Log.Trace(string.Format("Start method IsActiveForDeliveries from plugin “{0}” with argument(s) discountType=\"{1}\" ({2})", plugin.Name, discountType?.Id, operationId));
			if(discountType == null)
			{
				throw new ArgumentNullException(nameof(discountType));
			}

			// The plugin's discount type is mapped to its source object before the
			// PreventDisposing scope is entered, so a failed lookup throws without entering it.
			var discountTypeSource = GetDiscountTypeSource(discountType);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
				var res = IsActiveForDeliveriesImpl(discountTypeSource);
				Log.Trace(string.Format("End method IsActiveForDeliveries from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// The return type is written fully qualified, while the projected workload is built from
		/// the result of the class member CalculateDeliveryTerminalWorkload.
		/// </summary>
		IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
		{
			BrarovoMetrics.RecordWithTags(nameof(CalculateDeliveryTerminalWorkload), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method CalculateDeliveryTerminalWorkload from plugin “{0}” ({1})", plugin.Name, operationId));
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
				// A one-off Projector converts the single workload object; its ToString form is
				// what the end trace records.
				var res = new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
				Log.Trace(string.Format("End method CalculateDeliveryTerminalWorkload from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Like IsActiveForDeliveries, the metric name uses the interface-qualified nameof because
		/// the inner method is GetDeliverySectionImpl.
		/// </summary>
		IRestaurantSection IOperationServiceInternal.GetDeliverySection()
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetDeliverySection), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method GetDeliverySection from plugin “{0}” ({1})", plugin.Name, operationId));
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
				// The section returned by the inner method is projected to the
				// Organization.Sections IRestaurantSection alias declared above.
				var res = new Projector().CreateFrom(GetDeliverySectionImpl());
				Log.Trace(string.Format("End method GetDeliverySection from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Reports whether delivery is active; the unqualified IsDeliveryActive call binds to a
		/// class member, not back to this explicit implementation.
		/// </summary>
		bool IOperationServiceInternal.IsDeliveryActive()
		{
			BrarovoMetrics.RecordWithTags(nameof(IsDeliveryActive), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method IsDeliveryActive from plugin “{0}” ({1})", plugin.Name, operationId));
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
				var res = IsDeliveryActive();
				Log.Trace(string.Format("End method IsDeliveryActive from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Answers for one order by id; the id is passed through without any check for an empty
		/// GUID.
		/// </summary>
		bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
		{
			BrarovoMetrics.RecordWithTags(nameof(IsOrderHasVatInvoice), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method IsOrderHasVatInvoice from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, operationId));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
				var res = IsOrderHasVatInvoice(orderId);
				Log.Trace(string.Format("End method IsOrderHasVatInvoice from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Parameterless flag query following the same metric, trace and PreventDisposing pattern
		/// as IsDeliveryActive.
		/// </summary>
		bool IOperationServiceInternal.IsDeliveryConfirmationActive()
		{
			BrarovoMetrics.RecordWithTags(nameof(IsDeliveryConfirmationActive), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method IsDeliveryConfirmationActive from plugin “{0}” ({1})", plugin.Name, operationId));
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
				var res = IsDeliveryConfirmationActive();
				Log.Trace(string.Format("End method IsDeliveryConfirmationActive from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
				return res;
			}
		}

		/// <summary>
		/// Checks run in a fixed order: credentials, delivery, cancelCause, then the extension
		/// point. With several nulls, the first in that order is reported. A rejected call has
		/// already been counted in metrics and has a start trace but no end trace.
		/// </summary>
		void IOperationServiceInternal.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(CancelNewDelivery), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			// cancelComment is logged as given and may be null; only the three other arguments are
			// required.
			Log.Trace(string.Format("Start method CancelNewDelivery from plugin “{0}” with argument(s) delivery=\"{1}\" cancelCause=\"{2}\" cancelComment=\"{3}\" ({4})", plugin.Name, delivery?.Id, cancelCause?.Id, cancelComment, operationId));
			if(credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if(delivery == null)
			{
				throw new ArgumentNullException(nameof(delivery));
			}
			if(cancelCause == null)
			{
				throw new ArgumentNullException(nameof(cancelCause));
			}
			// Any extension point other than None marks a notification handler's service, and
			// state-changing delivery actions are refused there with the message pointing to the
			// default service.
			if(extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// The plugin's delivery and cancel cause are mapped to their source objects before the
			// PreventDisposing scope, so lookup failures surface without entering it.
			var deliverySource = GetDeliveryOrderSource(delivery);
			var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
			using(PreventDisposing())
			{
				// Credentials are resolved to a user inside the scope, just before the action, and
				// that user is passed as the first argument.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
				// The inner call returns nothing; success is marked only by the end trace, which
				// is skipped if it throws.
				CancelNewDelivery(user, deliverySource, cancelCauseSource, cancelComment);
				Log.Trace(string.Format("End method CancelNewDelivery from plugin “{0}” ({1})", plugin.Name, operationId));
			}
		}

		/// <summary>
		/// Same guards as CancelNewDelivery minus the cancel cause: credentials, then delivery,
		/// then the extension point.
		/// </summary>
		void IOperationServiceInternal.PrepareDeliveryForSending(IDeliveryOrder delivery, ICredentials credentials, bool throwOnChanges)
		{
			BrarovoMetrics.RecordWithTags(nameof(PrepareDeliveryForSending), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method PrepareDeliveryForSending from plugin “{0}” with argument(s) delivery=\"{1}\" throwOnChanges=\"{2}\" ({3})", plugin.Name, delivery?.Id, throwOnChanges, operationId));
			if(credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if(delivery == null)
			{
				throw new ArgumentNullException(nameof(delivery));
			}
			if(extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var deliverySource = GetDeliveryOrderSource(delivery);
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
				// throwOnChanges is forwarded unchanged to the inner method and appears only in
				// the start trace here.
				PrepareDeliveryForSending(user, deliverySource, throwOnChanges);
				Log.Trace(string.Format("End method PrepareDeliveryForSending from plugin “{0}” ({1})", plugin.Name, operationId));
			}
		}

		/// <summary>
		/// Follows the PrepareDeliveryForSending guard order and flow but takes no flag, passing
		/// only the resolved user and delivery source.
		/// </summary>
		void IOperationServiceInternal.SendDelivery(IDeliveryOrder delivery, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(SendDelivery), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method SendDelivery from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery?.Id, operationId));
			if(credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if(delivery == null)
			{
				throw new ArgumentNullException(nameof(delivery));
			}
			if(extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var deliverySource = GetDeliveryOrderSource(delivery);
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
				SendDelivery(user, deliverySource);
				Log.Trace(string.Format("End method SendDelivery from plugin “{0}” ({1})", plugin.Name, operationId));
			}
		}

		/// <summary>
		/// Uses the same guards and flow as SendDelivery, forwarding the resolved user and delivery
		/// source to the inner CancelSend.
		/// </summary>
		void IOperationServiceInternal.CancelSend(IDeliveryOrder delivery, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(CancelSend), new Dictionary<string, object>()
			{
				{ "ApiVersion", "V10" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			var operationId = Guid.NewGuid();
			Log.Trace(string.Format("Start method CancelSend from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery?.Id, operationId));
			if(credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if(delivery == null)
			{
				throw new ArgumentNullException(nameof(delivery));
			}
			if(extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var deliverySource = GetDeliveryOrderSource(delivery);
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);
				CancelSend(user, deliverySource);
				Log.Trace(string.Format("End method CancelSend from plugin “{0}” ({1})", plugin.Name, operationId));
			}
		}

		#endregion

	}
}
