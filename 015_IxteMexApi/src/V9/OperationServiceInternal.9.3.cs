/*
 * Implements the V9 operation service entry points that plugins call. Each method runs the same
 * steps: it tags a metric with the API version and the calling plugin's identity, writes a Start
 * trace line with its arguments, rejects null arguments, and calls the class's same-named overload
 * inside a PreventDisposing scope. The plugin identity comes from the shared plugin field. The
 * button, status bar and handler registrations return disposables; each is first registered with
 * plugin through AddResource and then returned wrapped in RemotableDisposable. Lookups either
 * return the overload's result as is or convert it with a new V9 Projector.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		(Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IViewManager viewManager, (Guid runningTransactionId, string viewModel, bool isCloseButton, string modeTag) context)> callback, string iconGeometry) {
			// A new Guid is drawn for each call and printed on both the Start and End trace lines,
			// so one invocation's lines can be paired even when several plugin calls interleave.
			var h_9beffd6d_d769_4f30_8ac2_46d7360efb98 = Guid.NewGuid();
			// The metric is recorded before any argument check, so calls later rejected with
			// ArgumentNullException are still counted and tagged with V9 and the plugin's name and
			// version.
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddButtonToDeliveriesScreen), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			// Arguments are logged through string interpolation, so the callback appears through
			// its ToString and a null caption or iconGeometry shows as empty text between the
			// quotes.
			Log.Trace($"Start method {"AddButtonToDeliveriesScreen"} from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({h_9beffd6d_d769_4f30_8ac2_46d7360efb98})");
		
			// Validation runs after the metric and Start trace but before PreventDisposing, so a
			// rejected call never enters that scope; iconGeometry is not checked and is passed on
			// as given.
			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}
		
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
		
			// The scope returned by PreventDisposing ends when the block exits, on normal return
			// and on exception alike, so the overload call and the resource registration both run
			// inside it.
			using ( PreventDisposing())
			{
				// Unlike the Trace lines, this Debug entry names only the plugin and the operation
				// and carries neither arguments nor the correlation Guid.
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "AddButtonToDeliveriesScreen");
				// The overload returns both the new button's id and a disposable belonging to that
				// button.
				var __result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);
				// Only the disposable is registered with the calling plugin, and this happens
				// before wrapping, so the plugin holds the underlying resource and not the
				// remotable wrapper handed back.
				plugin.AddResource(__result.resource);
				// The button id passes through unchanged, while the resource is wrapped in
				// RemotableDisposable before being returned; the End trace prints the tuple's
				// ToString, in the form "(id, wrapper)".
				var r =  (__result.buttonId, new RemotableDisposable(__result.resource));
				// Written only on the success path: an exception from the overload or from
				// AddResource leaves the Start line with no matching End line.
				Log.Trace($"End method {"AddButtonToDeliveriesScreen"} from plugin “{plugin.Name}” with {r} ({h_9beffd6d_d769_4f30_8ac2_46d7360efb98})");
				return r;
			}
		}
		
		/// <summary>
		/// Forwards a state change for an existing button. The nullable isChecked and isEnabled,
		/// like caption and iconGeometry, reach the overload without any check here, so null values
		/// are passed through unchanged.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId,string caption,bool? isChecked,bool? isEnabled,string iconGeometry)
		{
			var h_669dde08_f6d3_449e_8bd8_d52258bbd0ed = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.UpdateDeliveriesScreenButtonState), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"UpdateDeliveriesScreenButtonState"} from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({h_669dde08_f6d3_449e_8bd8_d52258bbd0ed})");
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "UpdateDeliveriesScreenButtonState");
				UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				Log.Trace($"End method {"UpdateDeliveriesScreenButtonState"} from plugin “{plugin.Name}” ({h_669dde08_f6d3_449e_8bd8_d52258bbd0ed})");
			}
		}
		
		/// <summary>
		/// Follows the same metric, trace and scope steps as UpdateDeliveriesScreenButtonState but
		/// calls the payment-screen overload; buttonId is a plain Guid and is not validated here.
		/// </summary>
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId,string caption,bool? isChecked,bool? isEnabled,string iconGeometry)
		{
			var h_a55a6917_5698_42eb_9762_73b3f01ebe36 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.UpdatePaymentScreenButtonState), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"UpdatePaymentScreenButtonState"} from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({h_a55a6917_5698_42eb_9762_73b3f01ebe36})");
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "UpdatePaymentScreenButtonState");
				UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				Log.Trace($"End method {"UpdatePaymentScreenButtonState"} from plugin “{plugin.Name}” ({h_a55a6917_5698_42eb_9762_73b3f01ebe36})");
			}
		}
		
		(Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IDeliveryOrder deliveryOrder, IOperationService operationService, IViewManager viewManager, (Guid runningTransactionId, string viewModel, bool isCloseButton, string modeTag) context)> callback, string iconGeometry) {
			// This callback also receives the delivery order and an operation service, besides the
			// view manager and context tuple that the deliveries-screen variant passes; the
			// wrapping steps are otherwise the same.
			var h_8911511e_f5dc_4c98_8e48_7362daf6c665 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"AddButtonToDeliveryOrderEditScreen"} from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({h_8911511e_f5dc_4c98_8e48_7362daf6c665})");
		
			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}
		
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
		
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "AddButtonToDeliveryOrderEditScreen");
				var __result = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback, iconGeometry);
				// As with the deliveries-screen button, the plugin keeps the raw disposable, and
				// the caller receives a RemotableDisposable wrapped around it.
				plugin.AddResource(__result.resource);
				var r =  (__result.buttonId, new RemotableDisposable(__result.resource));
				Log.Trace($"End method {"AddButtonToDeliveryOrderEditScreen"} from plugin “{plugin.Name}” with {r} ({h_8911511e_f5dc_4c98_8e48_7362daf6c665})");
				return r;
			}
		}
		
		/// <summary>
		/// Same pass-through as the other button-state updates: no argument is checked, and the
		/// nullable flags and strings reach the edit-screen overload as given.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId,string caption,bool? isChecked,bool? isEnabled,string iconGeometry)
		{
			var h_8de2a990_e935_4d13_a781_e7750a0c6898 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"UpdateDeliveryOrderEditScreenButtonState"} from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({h_8de2a990_e935_4d13_a781_e7750a0c6898})");
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "UpdateDeliveryOrderEditScreenButtonState");
				UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				Log.Trace($"End method {"UpdateDeliveryOrderEditScreenButtonState"} from plugin “{plugin.Name}” ({h_8de2a990_e935_4d13_a781_e7750a0c6898})");
			}
		}
		
		/// <summary>
		/// Only text is null-checked. rank is a byte, so its type limits it to 0 to 255, and
		/// widthRate is a double that is passed on without a range check.
		/// </summary>
		IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
		{
			var h_8b4c29b6_0336_41da_b4b5_f1b133ad0540 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddStatusBarInfo), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"AddStatusBarInfo"} from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({h_8b4c29b6_0336_41da_b4b5_f1b133ad0540})");
		
			if (text == null) {
				throw new ArgumentNullException(nameof(text));
			}
		
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "AddStatusBarInfo");
				var __result =  AddStatusBarInfo(text, isError, rank, widthRate);
				// The status bar entry's disposable is registered with the plugin before wrapping,
				// the same order the button and handler registrations use.
				plugin.AddResource(__result);
				var r =  new RemotableDisposable(__result);
				Log.Trace($"End method {"AddStatusBarInfo"} from plugin “{plugin.Name}” with {r} ({h_8b4c29b6_0336_41da_b4b5_f1b133ad0540})");
				return r;
			}
		}
		
		/// <summary>
		/// Registers a callback that maps an order to a decimal. This wrapper never invokes the
		/// callback; it hands it to the overload and manages the registration that comes back.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, decimal> callback)
		{
			var h_c3664030_e0f3_4b75_a828_4180ef1d333d = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.RegisterCustomRoundingHandler), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"RegisterCustomRoundingHandler"} from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({h_c3664030_e0f3_4b75_a828_4180ef1d333d})");
		
			// Rejecting a null callback here keeps the overload from ever receiving a null
			// handler.
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
		
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterCustomRoundingHandler");
				var __result =  RegisterCustomRoundingHandler(callback);
				plugin.AddResource(__result);
				var r =  new RemotableDisposable(__result);
				Log.Trace($"End method {"RegisterCustomRoundingHandler"} from plugin “{plugin.Name}” with {r} ({h_c3664030_e0f3_4b75_a828_4180ef1d333d})");
				return r;
			}
		}
		
		/// <summary>
		/// The before-format and after-format handlers share one signature: the callback gets a
		/// running transaction id and a document and returns a document. The two registration
		/// methods are wrapped the same way and differ only in the overload they call.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(RemotableFunc<(Guid runningTransactionId, IxteMexApiV9::IxteMex.Api.Data.Print.Document item), IxteMexApiV9::IxteMex.Api.Data.Print.Document> callback)
		{
			var h_95671403_747f_4037_82cf_efd51198072b = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.RegisterBeforeFormatDocumentHandler), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"RegisterBeforeFormatDocumentHandler"} from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({h_95671403_747f_4037_82cf_efd51198072b})");
		
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
		
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterBeforeFormatDocumentHandler");
				var __result =  RegisterBeforeFormatDocumentHandler(callback);
				plugin.AddResource(__result);
				var r =  new RemotableDisposable(__result);
				Log.Trace($"End method {"RegisterBeforeFormatDocumentHandler"} from plugin “{plugin.Name}” with {r} ({h_95671403_747f_4037_82cf_efd51198072b})");
				return r;
			}
		}
		
		/// <summary>
		/// Mirrors RegisterBeforeFormatDocumentHandler but forwards to the after-format overload;
		/// the returned registration is added to the plugin and wrapped the same way.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(RemotableFunc<(Guid runningTransactionId, IxteMexApiV9::IxteMex.Api.Data.Print.Document item), IxteMexApiV9::IxteMex.Api.Data.Print.Document> callback)
		{
			var h_7f7e2217_cf26_4ede_8e29_9980e6efaa5a = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.RegisterAfterFormatDocumentHandler), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"RegisterAfterFormatDocumentHandler"} from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({h_7f7e2217_cf26_4ede_8e29_9980e6efaa5a})");
		
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
		
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterAfterFormatDocumentHandler");
				var __result =  RegisterAfterFormatDocumentHandler(callback);
				plugin.AddResource(__result);
				var r =  new RemotableDisposable(__result);
				Log.Trace($"End method {"RegisterAfterFormatDocumentHandler"} from plugin “{plugin.Name}” with {r} ({h_7f7e2217_cf26_4ede_8e29_9980e6efaa5a})");
				return r;
			}
		}
		
		IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct IOperationServiceInternal.GetProductByBarcode(string barcode,bool includeDeleted)
		{
			var h_58597a17_db05_41d5_a0f6_413971685cf6 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetProductByBarcode), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"GetProductByBarcode"} from plugin “{plugin.Name}” with argument(s) barcode=\"{barcode}\" includeDeleted=\"{includeDeleted}\" ({h_58597a17_db05_41d5_a0f6_413971685cf6})");
		
			if (barcode == null) {
				throw new ArgumentNullException(nameof(barcode));
			}
		
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetProductByBarcode");
				// A new Projector instance, created just for this call, converts the overload's
				// product into the V9 data type; only a null barcode is rejected, so an empty
				// string still reaches the lookup.
				var r =  new IxteMex.Api.V9.Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
				Log.Trace($"End method {"GetProductByBarcode"} from plugin “{plugin.Name}” with {r} ({h_58597a17_db05_41d5_a0f6_413971685cf6})");
				return r;
			}
		}
		
		#pragma warning disable 612

		void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId,string courierName,string courierPhone,string courierComment,ICredentials credentials)
		{
			var h_ff3ad6ed_ccdc_4ecd_b086_4a4ec6a89717 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.ChangeRideExternalCourier), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			// The trace lists rideId and the courier fields but leaves credentials out of the
			// logged arguments.
			Log.Trace($"Start method {"ChangeRideExternalCourier"} from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" courierName=\"{courierName}\" courierPhone=\"{courierPhone}\" courierComment=\"{courierComment}\" ({h_ff3ad6ed_ccdc_4ecd_b086_4a4ec6a89717})");
		
			// Only credentials is required; courierName, courierPhone and courierComment are
			// forwarded without checks, so a null in any of them reaches the overload.
			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
		
			using ( PreventDisposing())
			{
				// Credentials are resolved to a user inside the scope, before the Debug line, and
				// the overload receives that user rather than the credentials; if GetUser throws,
				// neither the Debug line nor the End line is written.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "ChangeRideExternalCourier");
				ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);
				Log.Trace($"End method {"ChangeRideExternalCourier"} from plugin “{plugin.Name}” ({h_ff3ad6ed_ccdc_4ecd_b086_4a4ec6a89717})");
			}
		}

		/// <summary>
		/// Handles credentials the same way as ChangeRideExternalCourier: they are required, left
		/// out of the trace, and resolved with GetUser before the status change is forwarded;
		/// statusDetails is not checked.
		/// </summary>
		void IOperationServiceInternal.ChangeRideStatus(Guid rideId,RideStatus newStatus,string statusDetails,ICredentials credentials)
		{
			var h_016ac64b_6a9f_4e61_8721_7b53c76347d4 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.ChangeRideStatus), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"ChangeRideStatus"} from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" newStatus=\"{newStatus}\" statusDetails=\"{statusDetails}\" ({h_016ac64b_6a9f_4e61_8721_7b53c76347d4})");
		
			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
		
			using ( PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "ChangeRideStatus");
				ChangeRideStatus(user, rideId, newStatus, statusDetails);
				Log.Trace($"End method {"ChangeRideStatus"} from plugin “{plugin.Name}” ({h_016ac64b_6a9f_4e61_8721_7b53c76347d4})");
			}
		}

		#pragma warning restore 612
		
		/// <summary>
		/// Takes no credentials and validates neither argument, so externalId, null included, is
		/// forwarded as given.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalId(Guid rideId,string externalId)
		{
			var h_2c912d95_f6d7_4947_9c7e_46faebdc219c = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.ChangeRideExternalId), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"ChangeRideExternalId"} from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" externalId=\"{externalId}\" ({h_2c912d95_f6d7_4947_9c7e_46faebdc219c})");
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "ChangeRideExternalId");
				ChangeRideExternalId(rideId, externalId);
				Log.Trace($"End method {"ChangeRideExternalId"} from plugin “{plugin.Name}” ({h_2c912d95_f6d7_4947_9c7e_46faebdc219c})");
			}
		}
		
		void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId,IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo sourceInfo,IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo destinationInfo)
		{
			var h_2354b625_ba77_4ec1_80f8_7e97123447a6 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.ChangeRideRoutePointVisitInfo), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"ChangeRideRoutePointVisitInfo"} from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" sourceInfo=\"{sourceInfo}\" destinationInfo=\"{destinationInfo}\" ({h_2354b625_ba77_4ec1_80f8_7e97123447a6})");
		
			// Both visit infos are required, and a null in either one rejects the whole call
			// before the scope is entered; rideId is a value type and needs no check.
			if (sourceInfo == null) {
				throw new ArgumentNullException(nameof(sourceInfo));
			}
		
			if (destinationInfo == null) {
				throw new ArgumentNullException(nameof(destinationInfo));
			}
		
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "ChangeRideRoutePointVisitInfo");
				ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
				Log.Trace($"End method {"ChangeRideRoutePointVisitInfo"} from plugin “{plugin.Name}” ({h_2354b625_ba77_4ec1_80f8_7e97123447a6})");
			}
		}
		
		IxteMexApiV9::IxteMex.Api.Data.Brd.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
		{
			var h_02da8d5f_b8ac_463b_a235_c07ced64d833 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetRideByDeliveryOrderId), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"TryGetRideByDeliveryOrderId"} from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({h_02da8d5f_b8ac_463b_a235_c07ced64d833})");
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "TryGetRideByDeliveryOrderId");
				// The overload's ride is returned without a Projector step; if it is null, the End
				// trace shows it as empty text.
				var r =  TryGetRideByDeliveryOrderId(orderId);
				Log.Trace($"End method {"TryGetRideByDeliveryOrderId"} from plugin “{plugin.Name}” with {r} ({h_02da8d5f_b8ac_463b_a235_c07ced64d833})");
				return r;
			}
		}
		
		IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user)
		{
			var h_7bc2b16c_92f3_45bb_b858_178d8e78f3f5 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetWaiterTeamForUser), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			// This trace runs before the null check below, so user?.Id is used: a null user logs
			// as empty text instead of throwing NullReferenceException.
			Log.Trace($"Start method {"TryGetWaiterTeamForUser"} from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({h_7bc2b16c_92f3_45bb_b858_178d8e78f3f5})");
		
			if (user == null) {
				throw new ArgumentNullException(nameof(user));
			}
		
			// GetUserSource turns the API user into the argument the overload takes. It runs
			// before PreventDisposing, whereas the credential lookups in the ride methods run
			// inside the scope.
			var userSource = GetUserSource(user);
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "TryGetWaiterTeamForUser");
				// As with GetProductByBarcode, the overload's waiter team is converted by a new
				// Projector before being returned and traced.
				var r =  new IxteMex.Api.V9.Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
				Log.Trace($"End method {"TryGetWaiterTeamForUser"} from plugin “{plugin.Name}” with {r} ({h_7bc2b16c_92f3_45bb_b858_178d8e78f3f5})");
				return r;
			}
		}
		
		/// <summary>
		/// The callback receives the order, an optional payment id, the split mode, per-payment
		/// amounts with a tax-in-price flag, and the default invoice items, and it returns a
		/// collection of VatInvoiceOrderItem; here the callback is only null-checked and passed on.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(RemotableFunc<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, Guid? paymentId, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid? paymentId, decimal amount, bool taxAmountInPrice)> amountsForPayments, IReadOnlyCollection<VatInvoiceOrderItem> defaultOrderItems), IReadOnlyCollection<VatInvoiceOrderItem>> callback)
		{
			var h_87f6c10b_402f_4ffd_8cd9_b738fa422bb5 = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler), new Dictionary<string, object> {
				{"ApiVersion", "V9"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {"RegisterBuildEInvoiceOrderItemsHandler"} from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({h_87f6c10b_402f_4ffd_8cd9_b738fa422bb5})");
		
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
		
			using ( PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "RegisterBuildEInvoiceOrderItemsHandler");
				var __result =  RegisterBuildEInvoiceOrderItemsHandler(callback);
				// The registration follows the same steps as the other handlers: it is first added
				// to the calling plugin, then wrapped in RemotableDisposable and returned.
				plugin.AddResource(__result);
				var r =  new RemotableDisposable(__result);
				Log.Trace($"End method {"RegisterBuildEInvoiceOrderItemsHandler"} from plugin “{plugin.Name}” with {r} ({h_87f6c10b_402f_4ffd_8cd9_b738fa422bb5})");
				return r;
			}
		}
	}
}
