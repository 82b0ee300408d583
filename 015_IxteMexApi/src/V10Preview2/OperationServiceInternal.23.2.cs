/*
 * Exposes UI buttons, status-bar entries, rounding and document-format handlers, barcode product
 * lookup, ride edits and waiter-team lookup to a plugin through the V10Preview2 API. The class is
 * a partial, marshal-by-ref class. Every member follows the same sequence: create a per-call GUID,
 * record a metric tagged with API version and plugin identity, write a Start trace, reject null
 * required arguments, then enter a PreventDisposing scope. Inside that scope it calls the class's
 * own same-named method and writes an End trace. Disposables returned by that inner call are also
 * registered on the shared plugin object and returned wrapped in RemotableDisposable.
 */
using System;
using System.Collections.Generic;

using log4net;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Helpers;

namespace IxteMex.Api.V10Preview2 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Returns a RemotableDisposable around the disposable from the inner call rather than that
		/// disposable itself, so the caller gets an object built for crossing the remoting boundary
		/// while the plugin keeps the inner one.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, IRemotableAction<IViewManager> callback) {
			// The same GUID ends both the Start and End trace lines, so one call's pair can be
			// matched when several calls interleave in the log.
			Guid callRequestId = Guid.NewGuid();
			// Runs before argument validation, so a call that later throws ArgumentNullException
			// is still counted in metrics and traced.
			BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			// Arguments are interpolated into the trace, so a null caption appears as an empty
			// value here before the check below rejects it.
			Log.Trace($"Start method AddButtonToWindowsServiceMenu from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({callRequestId})");

			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}

			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}

			// The inner call, resource registration and End trace all run inside this scope; if
			// the inner call throws, the End trace is skipped and the scope is still disposed by
			// the using block.
			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
				// InvokeRemotable adapts the remotable callback into the value the inner method
				// accepts; the null check above keeps this extension from being reached with a
				// null callback.
				IDisposable result = AddButtonToWindowsServiceMenu(caption, callback.InvokeRemotable());
				// The plugin receives the same disposable that is wrapped below, so the resource
				// is held by the plugin as well as handed back to the caller.
				plugin.AddResource(result);

				RemotableDisposable callResult = new RemotableDisposable(result);
				Log.Trace($"End method AddButtonToWindowsServiceMenu from plugin “{plugin.Name}” with {callResult} ({callRequestId})");
				return callResult;
			}
		}

		(Guid, IDisposable) IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IViewManager, (Guid, string, bool, string))> callback, string iconGeometry) {
			// Same pattern as the menu button, but the inner call yields a pair: Item1 is the
			// button's Guid and Item2 its disposable. The Guid is what later calls to
			// UpdateDeliveriesScreenButtonState take as buttonId.
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method AddButtonToDeliveriesScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({callRequestId})");

			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}

			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
				var result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
				// Only the disposable half of the pair goes to the plugin; the Guid is just passed
				// through.
				plugin.AddResource(result.Item2);

				// Builds the tuple first so the End trace logs both the id and the wrapper in one
				// value.
				var callResult = (result.Item1, new RemotableDisposable(result.Item2));
				Log.Trace($"End method AddButtonToDeliveriesScreen from plugin “{plugin.Name}” with {callResult} ({callRequestId})");
				// Deconstructing and rebuilding yields the same two values, so the caller receives
				// exactly what was traced.
				var (buttonId, buttonDisposable) = callResult;
				return (buttonId, buttonDisposable);
			}
		}

		/// <summary>
		/// Has no null checks, so a null caption or iconGeometry, and null isChecked or isEnabled,
		/// go straight to the inner method; a buttonId is expected to come from the matching add
		/// call.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method UpdateDeliveriesScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({callRequestId})");

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
				// Nothing is returned or registered here, so there is no RemotableDisposable step
				// and the End trace carries no result.
				UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

				Log.Trace($"End method UpdateDeliveriesScreenButtonState from plugin “{plugin.Name}” ({callRequestId})");
			}
		}

		/// <summary>
		/// Follows the same unchecked pass-through as UpdateDeliveriesScreenButtonState, but
		/// targets the payment-screen button.
		/// </summary>
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({callRequestId})");

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
				UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

				Log.Trace($"End method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” ({callRequestId})");
			}
		}

		(Guid, IDisposable) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IDeliveryOrder, IOperationService, IViewManager, (Guid, string, bool, string))> callback, string iconGeometry) {
			// Mirrors AddButtonToDeliveriesScreen; the only differences are the target screen and
			// the callback tuple, which also carries an IDeliveryOrder and an IOperationService.
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToDeliveryOrderEditScreen", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({callRequestId})");

			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}

			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
				// The delivery-order callback goes through InvokeRemotable exactly as the other
				// button callbacks do.
				var result = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
				plugin.AddResource(result.Item2);

				// Item1 is the id used by UpdateDeliveryOrderEditScreenButtonState; Item2 is
				// wrapped for the caller after being registered with the plugin above.
				var callResult = (result.Item1, new RemotableDisposable(result.Item2));
				Log.Trace($"End method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with {callResult} ({callRequestId})");
				var (buttonId, buttonDisposable) = callResult;
				return (buttonId, buttonDisposable);
			}
		}

		/// <summary>
		/// No argument is validated; nullable flags and strings reach the inner method unchanged.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("UpdateDeliveryOrderEditScreenButtonState", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method UpdateDeliveryOrderEditScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({callRequestId})");

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
				UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

				Log.Trace($"End method UpdateDeliveryOrderEditScreenButtonState from plugin “{plugin.Name}” ({callRequestId})");
			}
		}

		/// <summary>
		/// rank is a byte (0 to 255) and widthRate a double; neither is range-checked here, only
		/// text is required.
		/// </summary>
		IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddStatusBarInfo", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			// All four arguments, including the double widthRate, are formatted into the trace
			// with the current culture's string conversion.
			Log.Trace($"Start method AddStatusBarInfo from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({callRequestId})");

			if (text == null) {
				throw new ArgumentNullException(nameof(text));
			}

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
				// No callback is involved, so the arguments go straight to the inner method
				// without an InvokeRemotable step.
				IDisposable result = AddStatusBarInfo(text, isError, rank, widthRate);
				plugin.AddResource(result);

				RemotableDisposable callResult = new RemotableDisposable(result);
				Log.Trace($"End method AddStatusBarInfo from plugin “{plugin.Name}” with {callResult} ({callRequestId})");
				return callResult;
			}
		}

		/// <summary>
		/// The callback maps an IOrder to a decimal; disposing the returned wrapper is the handle
		/// the caller holds for this registration.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, decimal> callback) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterCustomRoundingHandler", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({callRequestId})");

			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
				// The disposable that identifies the registration is also added to the plugin's
				// resources.
				IDisposable result = RegisterCustomRoundingHandler(callback.InvokeRemotable());
				plugin.AddResource(result);

				RemotableDisposable callResult = new RemotableDisposable(result);
				Log.Trace($"End method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with {callResult} ({callRequestId})");
				return callResult;
			}
		}

		/// <summary>
		/// The callback takes a (Guid, Document) pair and returns a Document, so a handler can
		/// replace the document object it receives.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(IRemotableFunc<(Guid, Document), Document> callback) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterBeforeFormatDocumentHandler", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({callRequestId})");

			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
				// Registration follows the same sequence as the rounding handler: adapt the
				// callback, register the result with the plugin, then wrap it.
				IDisposable result = RegisterBeforeFormatDocumentHandler(callback.InvokeRemotable());
				plugin.AddResource(result);

				RemotableDisposable callResult = new RemotableDisposable(result);
				Log.Trace($"End method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with {callResult} ({callRequestId})");
				return callResult;
			}
		}

		/// <summary>
		/// Has the same callback shape and the same steps as RegisterBeforeFormatDocumentHandler;
		/// only the inner method differs.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(IRemotableFunc<(Guid, Document), Document> callback) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterAfterFormatDocumentHandler", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({callRequestId})");

			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
				// The before and after handlers each get their own disposable and their own plugin
				// resource entry.
				IDisposable result = RegisterAfterFormatDocumentHandler(callback.InvokeRemotable());
				plugin.AddResource(result);

				RemotableDisposable callResult = new RemotableDisposable(result);
				Log.Trace($"End method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with {callResult} ({callRequestId})");
				return callResult;
			}
		}

		/// <summary>
		/// Returns a projected API object rather than the inner lookup's result; includeDeleted is
		/// passed through unchanged.
		/// </summary>
		IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetProductByBarcode", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method GetProductByBarcode from plugin “{plugin.Name}” with argument(s) barcode=\"{barcode}\" includeDeleted=\"{includeDeleted}\" ({callRequestId})");

			// Only a null barcode is rejected; an empty string still reaches the lookup.
			if (barcode == null) {
				throw new ArgumentNullException(nameof(barcode));
			}

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
				// A new Projector is created per call to convert the inner result into the API's
				// IProduct shape; the returned object is not registered with the plugin.
				var result = new Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
				Log.Trace($"End method GetProductByBarcode from plugin “{plugin.Name}” with {result} ({callRequestId})");
				return result;
			}
		}

		/// <summary>
		/// Requires credentials because the change is made on behalf of a resolved user; the
		/// courier fields themselves may be null.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("ChangeRideExternalCourier", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			// credentials is left out of the Start trace, unlike every other argument.
			Log.Trace($"Start method ChangeRideExternalCourier from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" courierName=\"{courierName}\" courierPhone=\"{courierPhone}\" courierComment=\"{courierComment}\" ({callRequestId})");

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			using (PreventDisposing()) {
				// The user is resolved inside the PreventDisposing scope and before the Debug log,
				// so a failure to resolve stops the call before the inner method runs.
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
				ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);

				Log.Trace($"End method ChangeRideExternalCourier from plugin “{plugin.Name}” ({callRequestId})");
			}
		}

		/// <summary>
		/// Follows the credential pattern of ChangeRideExternalCourier: only credentials is
		/// checked, and statusDetails may be null.
		/// </summary>
		void IOperationServiceInternal.ChangeRideStatus(Guid rideId, IxteMex.Api.Data.Brd.RideStatus newStatus, string statusDetails, ICredentials credentials) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("ChangeRideStatus", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method ChangeRideStatus from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" newStatus=\"{newStatus}\" statusDetails=\"{statusDetails}\" ({callRequestId})");

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			using (PreventDisposing()) {
				// The resolved server-side user, not the credentials, is what the inner method
				// receives.
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
				ChangeRideStatus(user, rideId, newStatus, statusDetails);

				Log.Trace($"End method ChangeRideStatus from plugin “{plugin.Name}” ({callRequestId})");
			}
		}

		/// <summary>
		/// Takes no credentials and checks nothing, so a null externalId reaches the inner method.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("ChangeRideExternalId", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method ChangeRideExternalId from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" externalId=\"{externalId}\" ({callRequestId})");

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
				// rideId is passed unchanged; no lookup of the ride happens at this layer.
				ChangeRideExternalId(rideId, externalId);

				Log.Trace($"End method ChangeRideExternalId from plugin “{plugin.Name}” ({callRequestId})");
			}
		}

		/// <summary>
		/// Both route-point infos are required; unlike the other ride edits, this method has no
		/// user context.
		/// </summary>
		void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("ChangeRideRoutePointVisitInfo", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" sourceInfo=\"{sourceInfo}\" destinationInfo=\"{destinationInfo}\" ({callRequestId})");

			// The checks run after the Start trace, so a rejected call still logs its arguments.
			if (sourceInfo == null) {
				throw new ArgumentNullException(nameof(sourceInfo));
			}

			if (destinationInfo == null) {
				throw new ArgumentNullException(nameof(destinationInfo));
			}

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
				ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);

				Log.Trace($"End method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” ({callRequestId})");
			}
		}

		/// <summary>
		/// Returns the inner result directly with no projection or null check, so whatever the
		/// inner lookup yields, including null, goes to the caller.
		/// </summary>
		Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetRideByDeliveryOrderId", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			Log.Trace($"Start method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({callRequestId})");

			using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
				// No Projector step here, unlike GetProductByBarcode and TryGetWaiterTeamForUser.
				var result = TryGetRideByDeliveryOrderId(orderId);
				Log.Trace($"End method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with {result} ({callRequestId})");
				return result;
			}
		}

		/// <summary>
		/// Converts the API user into the server-side user before the lookup, then projects the
		/// result back into an API IWaiterTeam.
		/// </summary>
		IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMex.Api.Data.Security.IUser user) {
			Guid callRequestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetWaiterTeamForUser", new Dictionary<string, object>{
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
			// Uses user?.Id because this trace runs before the null check below; without the
			// null-conditional operator, a null user would raise NullReferenceException instead of
			// ArgumentNullException.
			Log.Trace($"Start method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({callRequestId})");

			if (user == null) {
				throw new ArgumentNullException(nameof(user));
			}
            
			// GetUserSource runs before the PreventDisposing scope is entered, unlike GetUser in
			// the ride methods, which runs inside it.
			Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);

            using (PreventDisposing()) {

				Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
				// The result is passed through a new Projector, like the barcode lookup, before it
				// is traced and returned.
				var result = new Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
				Log.Trace($"End method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with {result} ({callRequestId})");
				return result;
			}
		}
	}
}
