/*
 * Explicit IOperationServiceInternal members for the V9Preview7 plugin API, each wrapping a
 * same-named overload of this partial class in one fixed sequence. First a usage metric is tagged
 * with the API version and the plugin's name and version. Then a start trace is written under a
 * fresh call id, and reference arguments are checked for null. The work runs inside a
 * PreventDisposing scope, where API objects are turned into internal ones (credentials through
 * GetUser, users and kitchen orders through GetUserSource and GetKitchenOrderSource). Internal
 * results go back through Projector, and handler registrations come back as RemotableDisposable
 * wrappers that are also handed to the plugin through AddResource.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Helpers.Licensing;
using IxteMex.Api.RemotingHelpers;
using RemotableDisposable = IxteMex.Api.Extensions.RemotableDisposable;
using InternalData = Brarovo.CashServer.Services.Data;
using IRidesProcessor = Brarovo.CashServer.Services.Rides.IRidesProcessor;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.UI;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using log4net;
using IxteMex.Api.Data.Tooltips;
using Pump = IxteMex.Api.V9Preview7.Data.Pump;
using Decimal = System.Decimal;
using Double = System.Double;
using Boolean = System.Boolean;
using Int16 = System.Int16;
using Int32 = System.Int32;
using Int64 = System.Int64;
using String = System.String;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;
using Guid = System.Guid;
using Brarovo.Framework.Common.Serialization;
using System.Reactive.Concurrency;
using System.Reactive.Threading.Tasks;
using IxteMex.Api.V9Preview7.Data;
using IxteMex.Api.V9Preview7.Data.Converters;
using Brarovo.Telemetry;


#pragma warning disable 0419, 1570, 1574, 1584, 1591, 1734
namespace IxteMex.Api.V9Preview7
{
    /// <summary>
    /// Work operations
    /// </summary>
    internal sealed partial class OperationServiceInternal :
        DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
/// <summary>
/// Registers a plugin callback that maps an IOrder to a Decimal. The disposable that comes back
/// lets the plugin drop the handler.
/// </summary>
System.IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IOrder,System.Decimal> callback) 
		{
			// The Guid is made once per call so that the Start and End trace lines of the same
			// invocation can be paired in the log. The metric is recorded before any argument
			// check, so calls that are rejected are still counted.
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(RegisterCustomRoundingHandler), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with argument(s) callback=""{callback}"" ({callId})");

			// A null callback throws before the PreventDisposing scope is entered. The Start trace
			// is already written at that point, but no End trace follows.
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			// The using block disposes the scope on every exit path, including when the delegated
			// call throws.
			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
				
				// This unqualified call cannot reach the explicit interface member, which is only
				// reachable through an interface reference. It binds to the class's own overload,
				// so there is no recursion.
				IDisposable result = RegisterCustomRoundingHandler(callback);
				// The same disposable is handed to the plugin's resources and then wrapped for
				// return. If the delegated registration throws, neither step happens.
				plugin.AddResource(result);
				// The wrapper, not the raw disposable, goes back across the remoting boundary, and
				// it is also what the End trace prints.
				var remotableResult = new RemotableDisposable(result);Log.Trace($@"End method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with {remotableResult} ({callId})"); return remotableResult;
			}
		}

/// <summary>
/// Same registration pattern as the rounding handler. The callback receives a tuple of a Guid and a
/// Document and must return a Document.
/// </summary>
System.IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(RemotableFunc<(System.Guid,Document),Document> callback) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(RegisterBeforeFormatDocumentHandler), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=""{callback}"" ({callId})");

			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
				
				// Resolves to the class's overload for the before-format handler, for the same
				// reason as the rounding registration.
				IDisposable result = RegisterBeforeFormatDocumentHandler(callback);
				plugin.AddResource(result);
				var remotableResult = new RemotableDisposable(result);Log.Trace($@"End method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with {remotableResult} ({callId})"); return remotableResult;
			}
		}

/// <summary>
/// Mirrors the before-format registration, with the same tuple-to-Document callback shape, but
/// delegates to the after-format overload.
/// </summary>
System.IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(RemotableFunc<(System.Guid,Document),Document> callback) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(RegisterAfterFormatDocumentHandler), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=""{callback}"" ({callId})");

			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
				
				IDisposable result = RegisterAfterFormatDocumentHandler(callback);
				plugin.AddResource(result);
				// Wrapped and traced exactly like the other registrations, so releasing the
				// returned object on the plugin side goes through RemotableDisposable.
				var remotableResult = new RemotableDisposable(result);Log.Trace($@"End method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with {remotableResult} ({callId})"); return remotableResult;
			}
		}

/// <summary>
/// Looks a product up by barcode. includeDeleted is passed through unchanged, and the internal
/// result is projected into the API IProduct.
/// </summary>
IProduct IOperationServiceInternal.GetProductByBarcode(System.String barcode, System.Boolean includeDeleted) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(GetProductByBarcode), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method GetProductByBarcode from plugin “{plugin.Name}” with argument(s) barcode=""{barcode}"" includeDeleted=""{includeDeleted}"" ({callId})");

			// Only null is rejected. An empty barcode passes this check and reaches the lookup as
			// is.
			if (barcode == null)
			{
				throw new ArgumentNullException(nameof(barcode));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
				
				// A new Projector is built for each call, and its CreateFrom result is returned
				// directly.
				IProduct result = new Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
				Log.Trace($@"End method GetProductByBarcode from plugin “{plugin.Name}” with {result} ({callId})"); return result;
			}
		}

/// <summary>
/// Changes a ride's external courier details on behalf of the user behind the given credentials.
/// </summary>
void IOperationServiceInternal.ChangeRideExternalCourier(System.Guid rideId, System.String courierName, System.String courierPhone, System.String courierComment, ICredentials credentials) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(ChangeRideExternalCourier), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method ChangeRideExternalCourier from plugin “{plugin.Name}” with argument(s) rideId=""{rideId}"" courierName=""{courierName}"" courierPhone=""{courierPhone}"" courierComment=""{courierComment}"" ({callId})");

			// Only credentials are checked. courierName, courierPhone and courierComment may be
			// null and are forwarded unchanged.
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}

			using (PreventDisposing())
			{
				// Unlike GetUserSource in TryGetWaiterTeamForUser, GetUser runs inside the
				// PreventDisposing scope. If it throws, the ride is never touched and no End trace
				// is written.
				InternalData.IUser sourceCredentials = GetUser(credentials);
Log.DebugFormat(@"Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
				
				// The internal overload takes the resolved user first, followed by the same
				// arguments in their original order.
				ChangeRideExternalCourier(sourceCredentials, rideId, courierName, courierPhone, courierComment);
					Log.Trace($@"End method ChangeRideExternalCourier from plugin “{plugin.Name}” ({callId})");
			}
		}

/// <summary>
/// Sets a ride's status on behalf of the credentialed user. statusDetails is not checked and may be
/// null.
/// </summary>
void IOperationServiceInternal.ChangeRideStatus(System.Guid rideId, RideStatus newStatus, System.String statusDetails, ICredentials credentials) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(ChangeRideStatus), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method ChangeRideStatus from plugin “{plugin.Name}” with argument(s) rideId=""{rideId}"" newStatus=""{newStatus}"" statusDetails=""{statusDetails}"" ({callId})");

			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}

			using (PreventDisposing())
			{
				// Credentials are resolved here, inside the scope, before the debug line, matching
				// ChangeRideExternalCourier.
				InternalData.IUser sourceCredentials = GetUser(credentials);
Log.DebugFormat(@"Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
				
				// newStatus is passed unchanged. No conversion between API and internal enum
				// values happens in this method.
				ChangeRideStatus(sourceCredentials, rideId, newStatus, statusDetails);
					Log.Trace($@"End method ChangeRideStatus from plugin “{plugin.Name}” ({callId})");
			}
		}

/// <summary>
/// Has no reference arguments to check except externalId, and that is not checked either, so a null
/// externalId reaches the internal overload.
/// </summary>
void IOperationServiceInternal.ChangeRideExternalId(System.Guid rideId, System.String externalId) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(ChangeRideExternalId), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method ChangeRideExternalId from plugin “{plugin.Name}” with argument(s) rideId=""{rideId}"" externalId=""{externalId}"" ({callId})");

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
				
				// There are no credentials and no user conversion here, so the call goes straight
				// through with the raw Guid.
				ChangeRideExternalId(rideId, externalId);
					Log.Trace($@"End method ChangeRideExternalId from plugin “{plugin.Name}” ({callId})");
			}
		}

/// <summary>
/// Updates visit information for a ride's two route points. Both infos are required.
/// </summary>
void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(System.Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(ChangeRideRoutePointVisitInfo), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” with argument(s) rideId=""{rideId}"" sourceInfo=""{sourceInfo}"" destinationInfo=""{destinationInfo}"" ({callId})");

			// The two checks run in order, so when both infos are null the exception names
			// sourceInfo.
			if (sourceInfo == null)
			{
				throw new ArgumentNullException(nameof(sourceInfo));
			}
if (destinationInfo == null)
			{
				throw new ArgumentNullException(nameof(destinationInfo));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
				
				// Both info objects are forwarded as received, without any projection into
				// internal types.
				ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
					Log.Trace($@"End method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” ({callId})");
			}
		}

/// <summary>
/// Looks up the ride linked to a delivery order id. The internal overload already returns the API
/// Ride type, so no Projector step is needed.
/// </summary>
Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(System.Guid orderId) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(TryGetRideByDeliveryOrderId), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with argument(s) orderId=""{orderId}"" ({callId})");

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
				
				Ride result = TryGetRideByDeliveryOrderId(orderId);
				// Whatever the internal lookup returns is traced and returned unchanged.
				Log.Trace($@"End method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with {result} ({callId})"); return result;
			}
		}

/// <summary>
/// Finds the waiter team for a user and projects it into the API IWaiterTeam.
/// </summary>
IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IUser user) 
		{
			// The Start trace logs user?.Id, so a null user is still traced before the null check
			// below rejects it.
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(TryGetWaiterTeamForUser), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with argument(s) user=""{user?.Id}"" ({callId})");

			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			// The user is converted outside the PreventDisposing scope. A failure here throws
			// before the scope is entered and before the debug log.
			InternalData.IUser sourceUser = GetUserSource(user);
			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
				
				// Same projection step as GetProductByBarcode, applied to the internal team
				// result.
				IWaiterTeam result = new Projector().CreateFrom(TryGetWaiterTeamForUser(sourceUser));
				Log.Trace($@"End method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with {result} ({callId})"); return result;
			}
		}

/// <summary>
/// Registers a callback for building e-invoice order items. It receives the order, an optional
/// Guid, a PaymentSplitMode, a collection of (Guid?, Decimal, Boolean) tuples and the current
/// VatInvoiceOrderItem collection, and returns the item collection to use.
/// </summary>
System.IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(RemotableFunc<(IOrder,System.Guid?,PaymentSplitMode,IReadOnlyCollection<(System.Guid?,Decimal,Boolean)>,IReadOnlyCollection<VatInvoiceOrderItem>),IReadOnlyCollection<VatInvoiceOrderItem>> callback) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(RegisterBuildEInvoiceOrderItemsHandler), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with argument(s) callback=""{callback}"" ({callId})");

			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
				
				// Same registration and resource tracking as the other Register methods, so the
				// returned wrapper is what the plugin later disposes.
				IDisposable result = RegisterBuildEInvoiceOrderItemsHandler(callback);
				plugin.AddResource(result);
				var remotableResult = new RemotableDisposable(result);Log.Trace($@"End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with {remotableResult} ({callId})"); return remotableResult;
			}
		}

/// <summary>
/// Adds or updates external data under a key on a kitchen order passed as an API object.
/// </summary>
void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, System.String key, ExternalDataItem externalDataItem) 
		{
			// nameof gives the bare method name, so this overload and the Guid overload record
			// identical metric names and cannot be told apart in metrics.
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(AddOrUpdateKitchevaldeNexternalData), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" key=""{key}"" externalDataItem=""{externalDataItem}"" ({callId})");

			// All three checks run before the order is converted, in order: order, key,
			// externalDataItem. The first null one names the exception.
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}
if (externalDataItem == null)
			{
				throw new ArgumentNullException(nameof(externalDataItem));
			}

			// The API kitchen order is mapped to its internal source outside the PreventDisposing
			// scope, as in TryGetWaiterTeamForUser.
			InternalData.Kitchen.IKitchenOrder sourceOrder = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
				
				AddOrUpdateKitchevaldeNexternalData(sourceOrder, key, externalDataItem);
					Log.Trace($@"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({callId})");
			}
		}

/// <summary>
/// Overload addressed by kitchen order id. The Guid cannot be null, so only key and
/// externalDataItem are checked.
/// </summary>
void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(System.Guid kitchenOrderId, System.String key, ExternalDataItem externalDataItem) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(AddOrUpdateKitchevaldeNexternalData), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) kitchenOrderId=""{kitchenOrderId}"" key=""{key}"" externalDataItem=""{externalDataItem}"" ({callId})");

			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}
if (externalDataItem == null)
			{
				throw new ArgumentNullException(nameof(externalDataItem));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
				
				// Forwards the id itself. No GetKitchenOrderSource lookup happens in this
				// overload.
				AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
					Log.Trace($@"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({callId})");
			}
		}

/// <summary>
/// Removes the external data stored under a key on a kitchen order.
/// </summary>
void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, System.String key) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(DeleteKitchevaldeNexternalData), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" key=""{key}"" ({callId})");

			// order is checked before key, so when both are null the exception names order.
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			// Converted outside the scope like the other IKitchenOrder overloads. An order that
			// cannot be mapped fails here, before the debug log.
			InternalData.Kitchen.IKitchenOrder sourceOrder = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
				
				DeleteKitchevaldeNexternalData(sourceOrder, key);
					Log.Trace($@"End method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” ({callId})");
			}
		}

/// <summary>
/// Reads the external data string stored under a key on a kitchen order.
/// </summary>
System.String IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, System.String key) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(TryGetKitchevaldeNexternalDataByKey), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" key=""{key}"" ({callId})");

			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			InternalData.Kitchen.IKitchenOrder sourceOrder = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
				
				// The string is returned exactly as the internal overload gives it, and the End
				// trace embeds that value.
				String result = TryGetKitchevaldeNexternalDataByKey(sourceOrder, key);
				Log.Trace($@"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {result} ({callId})"); return result;
			}
		}

/// <summary>
/// Id-based read overload. It checks only key and skips order conversion entirely.
/// </summary>
System.String IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(System.Guid kitchenOrderId, System.String key) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(TryGetKitchevaldeNexternalDataByKey), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) kitchenOrderId=""{kitchenOrderId}"" key=""{key}"" ({callId})");

			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
				
				// Resolves to the internal overload taking a Guid and a String, not back to this
				// interface member.
				String result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
				Log.Trace($@"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {result} ({callId})"); return result;
			}
		}

/// <summary>
/// Adds or updates external data for one item of a kitchen order, identified by baseOrderItemId.
/// </summary>
void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, System.Guid baseOrderItemId, System.String key, ExternalDataItem externalDataItem) 
		{
			var callId = Guid.NewGuid(); BrarovoMetrics.RecordWithTags(nameof(AddOrUpdateKitchenOrderItemExternalData), new Dictionary<string, object>
				{
					{"ApiVersion", "V9Preview7"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});Log.Trace($@"Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" baseOrderItemId=""{baseOrderItemId}"" key=""{key}"" externalDataItem=""{externalDataItem}"" ({callId})");

			// baseOrderItemId is a Guid and gets no check here. Only order, key and
			// externalDataItem are validated.
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}
if (externalDataItem == null)
			{
				throw new ArgumentNullException(nameof(externalDataItem));
			}

			// The order is converted before the scope, while the item id is forwarded untouched
			// for the internal overload to resolve.
			InternalData.Kitchen.IKitchenOrder sourceOrder = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat(@"Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
				
				// The argument order matches the interface signature, with the internal order
				// replacing the API order.
				AddOrUpdateKitchenOrderItemExternalData(sourceOrder, baseOrderItemId, key, externalDataItem);
					Log.Trace($@"End method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” ({callId})");
			}
		}
}
}
#pragma warning restore 0419, 1570, 1574, 1584, 1591, 1734
