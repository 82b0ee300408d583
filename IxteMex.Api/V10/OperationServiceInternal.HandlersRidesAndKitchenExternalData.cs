/*
 * Exposes operations to a V10 plugin through explicit members of IOperationServiceInternal, and
 * every member follows the same path. It records a metric tagged with the API version and the
 * plugin's name and version, and writes a start trace when trace logging is on. It then checks its
 * arguments and maps any credentials or entity arguments to internal forms. Inside a
 * PreventDisposing scope it calls the same-named inner overload. Disposables returned by handler
 * registrations and status bar entries are registered with the shared plugin field and handed back
 * wrapped in RemotableDisposable. Product and waiter team results go through a new Projector, and
 * other results are returned as they come.
 */
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Helpers;
using Brarovo.Telemetry;
using System;
using System.Collections.Generic;
using Projector = IxteMex.Api.V10.Data.Projector;
namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Adds a status bar entry for the plugin and returns a handle to it. The entry is
		/// registered with the plugin, and the caller gets the same object wrapped for remoting.
		/// </summary>
		IDisposable IOperationServiceInternal.AddStatusBarInfo(String text, Boolean isError, Byte rank, Double widthRate)
		{
			// The level is read once per call, so the Guid and the trace strings are built only
			// when tracing is on. The same identifier is written into the start and end lines so
			// the two can be paired in the log.
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// With tracing off, the identifier stays empty and is never written, so no Guid is
			// made on that path.
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			// The metric is recorded before any argument check, so a call that is later rejected
			// for a null argument is still counted.
			BrarovoMetrics.RecordWithTags("brarovo.api.add_status_bar_info",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method AddStatusBarInfo from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({traceIdentifier})");
			// Only text is checked. isError, rank and widthRate are value types and pass through
			// with whatever values the plugin sent, with no range check here.
			if (text == null) throw new ArgumentNullException(nameof(text));
			// The scope from PreventDisposing is disposed when the block ends, including when the
			// inner call throws.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
				var result = AddStatusBarInfo(
					text: text, 
					isError: isError, 
					rank: rank, 
					widthRate: widthRate 
				);
				// Registration happens only after the inner call returns, so a throwing call
				// leaves nothing registered with the plugin. The plugin holds the raw disposable,
				// while the caller receives the RemotableDisposable wrapper made on the next line.
				plugin.AddResource(result);
				var resultHandle = new RemotableDisposable(result);
				if (traceEnabled)
					Log.Trace($"End method AddStatusBarInfo from plugin “{plugin.Name}” with {resultHandle} ({traceIdentifier})");
				// The end trace is reached only on success, so a start line without a matching end
				// line in the log marks a call that threw.
				return resultHandle;
			}
		}
		/// <summary>
		/// Registers a rounding callback that receives an order and returns a Decimal. The
		/// registration is returned as a remotable disposable that is also tracked by the plugin.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, Decimal> callback)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.register_custom_rounding_handler",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({traceIdentifier})");
			// Checked after the start trace, so a null callback is still logged, with an empty
			// value, before the exception.
			if (callback == null) throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
				// InvokeRemotable adapts the plugin's remotable callback into the handler the
				// inner overload expects. The callback itself is never passed inward.
				var result = RegisterCustomRoundingHandler(
					handler: callback.InvokeRemotable() 
				);
				// Same ownership rule as for status bar entries: the plugin records the
				// registration and the caller gets a wrapper around the same object.
				plugin.AddResource(result);
				var resultHandle = new RemotableDisposable(result);
				if (traceEnabled)
					Log.Trace($"End method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with {resultHandle} ({traceIdentifier})");
				return resultHandle;
			}
		}
		/// <summary>
		/// Registers a callback called with a Guid and Document pair that returns a Document; this
		/// one is the before-format variant. It shares the wrapping and registration steps of the
		/// other Register members.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(IRemotableFunc<ValueTuple<Guid, Document>, Document> callback)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.register_before_format_document_handler",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({traceIdentifier})");
			// Rejected before the scope opens, so a null callback never reaches the inner
			// registration.
			if (callback == null) throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
				var result = RegisterBeforeFormatDocumentHandler(
					handler: callback.InvokeRemotable() 
				);
				plugin.AddResource(result);
				var resultHandle = new RemotableDisposable(result);
				if (traceEnabled)
					Log.Trace($"End method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with {resultHandle} ({traceIdentifier})");
				return resultHandle;
			}
		}
		/// <summary>
		/// The after-format counterpart of the previous member. It has the same callback signature
		/// and differs only in the inner method it calls and in its metric name.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(IRemotableFunc<ValueTuple<Guid, Document>, Document> callback)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.register_after_format_document_handler",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({traceIdentifier})");
			if (callback == null) throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
				// The adapted handler goes to RegisterAfterFormatDocumentHandler rather than the
				// before-format registration, which is the only difference in the path.
				var result = RegisterAfterFormatDocumentHandler(
					handler: callback.InvokeRemotable() 
				);
				plugin.AddResource(result);
				var resultHandle = new RemotableDisposable(result);
				if (traceEnabled)
					Log.Trace($"End method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with {resultHandle} ({traceIdentifier})");
				return resultHandle;
			}
		}
		/// <summary>
		/// Looks up a product by barcode and returns its projection. includeDeleted is passed
		/// straight to the inner lookup.
		/// </summary>
		IProduct IOperationServiceInternal.GetProductByBarcode(String barcode, Boolean includeDeleted)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.get_product_by_barcode",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method GetProductByBarcode from plugin “{plugin.Name}” with argument(s) barcode=\"{barcode}\" includeDeleted=\"{includeDeleted}\" ({traceIdentifier})");
			// Only null is rejected, so an empty barcode string still reaches the lookup.
			if (barcode == null) throw new ArgumentNullException(nameof(barcode));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
				// A new Projector is made for each call, and the inner result goes through
				// CreateFrom before it is traced and returned. What the plugin receives is the
				// projected form, not the inner object.
				var result = new Projector().CreateFrom(GetProductByBarcode(
					barcode: barcode, 
					includeDeleted: includeDeleted 
				));
				if (traceEnabled)
					Log.Trace($"End method GetProductByBarcode from plugin “{plugin.Name}” with {result} ({traceIdentifier})");
				return result;
			}
		}
		/// <summary>
		/// Sets the external courier of a ride on behalf of the user resolved from credentials. The
		/// credentials are left out of the start trace.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, String courierName, String courierPhone, String courierComment, ICredentials credentials)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_external_courier",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method ChangeRideExternalCourier from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" courierName=\"{courierName}\" courierPhone=\"{courierPhone}\" courierComment=\"{courierComment}\" ({traceIdentifier})");
			// credentials is the only argument checked here. courierName, courierPhone and
			// courierComment reach the inner call as given, null included.
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing())
			{
				// Credentials are resolved inside the scope but before the debug line. If GetUser
				// throws, the "is calling" message is never written.
				var user = GetUser(
					credentials: credentials 
				);
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
				// The resolved user is passed as authUser, so the inner call acts as that user
				// rather than as the plugin.
				ChangeRideExternalCourier(
					authUser: user, 
					rideId: rideId, 
					courierName: courierName, 
					courierPhone: courierPhone, 
					courierComment: courierComment 
				);
				if (traceEnabled)
					Log.Trace($"End method ChangeRideExternalCourier from plugin “{plugin.Name}” ({traceIdentifier})");
			}
		}
		/// <summary>
		/// Changes a ride's status as the user resolved from credentials. The parameter
		/// statusDetails is passed on under the name newStatusDetails.
		/// </summary>
		void IOperationServiceInternal.ChangeRideStatus(Guid rideId, RideStatus newStatus, String statusDetails, ICredentials credentials)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_status",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method ChangeRideStatus from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" newStatus=\"{newStatus}\" statusDetails=\"{statusDetails}\" ({traceIdentifier})");
			// statusDetails is not checked, so a null value reaches the inner call unchanged.
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing())
			{
				var user = GetUser(
					credentials: credentials 
				);
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
				ChangeRideStatus(
					authUser: user, 
					rideId: rideId, 
					newStatus: newStatus, 
					newStatusDetails: statusDetails 
				);
				if (traceEnabled)
					Log.Trace($"End method ChangeRideStatus from plugin “{plugin.Name}” ({traceIdentifier})");
			}
		}
		/// <summary>
		/// Sets the external id of a ride. Unlike the other ride members, it takes no credentials
		/// and resolves no user.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, String externalId)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_external_id",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method ChangeRideExternalId from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" externalId=\"{externalId}\" ({traceIdentifier})");
			// No argument is checked before the scope, so both rideId and externalId, including a
			// null externalId, go to the inner call as given.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
				ChangeRideExternalId(
					rideId: rideId, 
					externalId: externalId 
				);
				if (traceEnabled)
					Log.Trace($"End method ChangeRideExternalId from plugin “{plugin.Name}” ({traceIdentifier})");
			}
		}
		/// <summary>
		/// Records visit info for the source and destination points of a ride. It takes no
		/// credentials.
		/// </summary>
		void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_route_point_visit_info",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" sourceInfo=\"{sourceInfo}\" destinationInfo=\"{destinationInfo}\" ({traceIdentifier})");
			// The checks run in this order, so when both arguments are null the exception names
			// sourceInfo.
			if (sourceInfo == null) throw new ArgumentNullException(nameof(sourceInfo));
			if (destinationInfo == null) throw new ArgumentNullException(nameof(destinationInfo));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
				ChangeRideRoutePointVisitInfo(
					rideId: rideId, 
					sourceInfo: sourceInfo, 
					destinationInfo: destinationInfo 
				);
				if (traceEnabled)
					Log.Trace($"End method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” ({traceIdentifier})");
			}
		}
		/// <summary>
		/// Looks up the ride for a delivery order id. The inner result is traced and returned
		/// without going through a Projector.
		/// </summary>
		Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_ride_by_delivery_order_id",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({traceIdentifier})");
			// No argument check precedes the scope, because orderId is a Guid and cannot be null.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
				var result = TryGetRideByDeliveryOrderId(
					orderId: orderId 
				);
				if (traceEnabled)
					Log.Trace($"End method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with {result} ({traceIdentifier})");
				// Returned exactly as the inner call gave it, whether or not a ride was found.
				return result;
			}
		}
		/// <summary>
		/// Looks up the waiter team of a user. The plugin's user is first mapped to its internal
		/// source.
		/// </summary>
		IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IUser user)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_waiter_team_for_user",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({traceIdentifier})");
			if (user == null) throw new ArgumentNullException(nameof(user));
			// The mapping runs before PreventDisposing is entered. If GetUserSource throws, the
			// scope is never opened and no debug line is written.
			var userSource = GetUserSource(user
				
			);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
				// The inner call receives the mapped source, not the plugin's object, and its
				// result goes through a new Projector before it is returned.
				var result = new Projector().CreateFrom(TryGetWaiterTeamForUser(
					user: userSource 
				));
				if (traceEnabled)
					Log.Trace($"End method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with {result} ({traceIdentifier})");
				return result;
			}
		}
		/// <summary>
		/// Registers a callback that gets the order, an optional guest id, the split mode, the
		/// transactions as item id, amount and discount flag, and the current invoice items. It
		/// returns the collection of items to use instead.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(IRemotableFunc<(IOrder order, Guid? guestId, PaymentSplitMode splitMode, IReadOnlyCollection<(Guid? orderItemId, Decimal amount, Boolean isDiscount)> transactions, IReadOnlyCollection<VatInvoiceOrderItem> orderItems), IReadOnlyCollection<VatInvoiceOrderItem>> callback)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.register_build_e_invoice_order_items_handler",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({traceIdentifier})");
			// Only the callback itself is checked. The tuple values it will later receive are not
			// checked here.
			if (callback == null) throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
				// Goes through the same InvokeRemotable, AddResource and RemotableDisposable steps
				// as the other Register members, so the plugin tracks this registration too.
				var result = RegisterBuildEInvoiceOrderItemsHandler(
					handler: callback.InvokeRemotable() 
				);
				plugin.AddResource(result);
				var resultHandle = new RemotableDisposable(result);
				if (traceEnabled)
					Log.Trace($"End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with {resultHandle} ({traceIdentifier})");
				return resultHandle;
			}
		}
		/// <summary>
		/// Both overloads of AddOrUpdateKitchevaldeNexternalData record under the same metric name,
		/// so the metric cannot tell calls by order object from calls by id. Keep the two names
		/// identical if the counts are meant to be compared as one operation.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, String key, ExternalDataItem externalDataItem)
		{
			// Takes a kitchen order object. It is mapped to its internal source before the
			// add-or-update call, unlike the overload that takes an id.
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_kitchen_order_external_data",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({traceIdentifier})");
			// The three checks run in this order, so with several nulls the exception names the
			// first of order, key and externalDataItem.
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (key == null) throw new ArgumentNullException(nameof(key));
			if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));
			// Mapping happens outside the PreventDisposing scope, as in the user lookup, so a
			// mapping failure happens before the scope opens.
			var orderSource = GetKitchenOrderSource(order
				
			);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
				AddOrUpdateKitchevaldeNexternalData(
					order: orderSource, 
					key: key, 
					externalDataItem: externalDataItem 
				);
				if (traceEnabled)
					Log.Trace($"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({traceIdentifier})");
			}
		}
		/// <summary>
		/// Takes the kitchen order by id. No mapping is done, and the id goes to the inner overload
		/// as given, with no check on its value here.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, String key, ExternalDataItem externalDataItem)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_kitchen_order_external_data",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({traceIdentifier})");
			// Only key and externalDataItem can be null here. kitchenOrderId is a Guid, so it is
			// not checked.
			if (key == null) throw new ArgumentNullException(nameof(key));
			if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
				AddOrUpdateKitchevaldeNexternalData(
					kitchenOrderId: kitchenOrderId, 
					key: key, 
					externalDataItem: externalDataItem 
				);
				if (traceEnabled)
					Log.Trace($"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({traceIdentifier})");
			}
		}
		/// <summary>
		/// Removes the external data entry stored under key for a kitchen order. Like the
		/// object-based add-or-update member, it first maps the order to its source.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, String key)
		{
			var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceIdentifier = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			const string apiVersion = "V10";
			BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_external_data",
				new Dictionary<String, Object>
				{
					{ "brarovo.api_version", apiVersion },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (traceEnabled)
				Log.Trace($"Start method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({traceIdentifier})");
			// order is checked before key. The trace above uses order?.Id for the same reason as
			// in the user lookup: it runs before this check.
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (key == null) throw new ArgumentNullException(nameof(key));
			var orderSource = GetKitchenOrderSource(order
				
			);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
				// The mapped order and the key go to the inner delete.
				DeleteKitchevaldeNexternalData(
					order: orderSource, 
					key: key 
				);
				if (traceEnabled)
					Log.Trace($"End method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” ({traceIdentifier})");
			}
		}
	}
}
