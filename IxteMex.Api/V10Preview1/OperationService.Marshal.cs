extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Data;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
using IWaiterTeam = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam;
using PaymentSplitMode = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.PaymentSplitMode;
using Ride = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride;
using VatInvoiceOrderItem = IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem;
using IProduct = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		// These members are built from OperationServiceInternal.DeliveryButtonsAndRides.cs (TryGetWaiterTeamForUser from .KitchenExternalDataAndTabs.cs), whose tuple names are the interface's: this copy stays out of the build.
#if REPEAT_OF_OPERATION_SERVICE_INTERNAL_DELIVERY_BUTTONS_AND_RIDES
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
		{
			// The id is created only when trace logging is on; otherwise it stays empty. Its one
			// job is to pair the Start and End trace lines of a single call, so that overlapping
			// calls from several plugins can be told apart in the log. Every method below follows
			// the same pattern.
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any argument check. Calls that are later rejected for
			// a null argument are still counted.
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.update_payment_screen_button_state",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({debugSessionId})");
			// The operation runs inside the PreventDisposing scope, and the End trace line is
			// written inside that scope too. If the operation throws, there is a Start line with
			// no End line, and that gap is how a failed call shows up in the trace.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
				// There are no null checks here, so caption and iconGeometry go through as given.
				// The nullable flags are passed on unchanged.
				UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” ({debugSessionId})");
			}
		}

		(Guid buttonId, IDisposable button) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IDeliveryOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonId, string order, bool areDangerousActionsAllowed, string barcode))> callback, string iconGeometry)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_delivery_order_edit_screen",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({debugSessionId})");
			// The checks come after the Start trace line but before the guarded scope. A null
			// argument therefore leaves a Start line with no End line, and it never enters
			// PreventDisposing.
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
				// The remotable callback is turned into a local delegate before it is handed to
				// the screen. The button's own disposable comes back as Item2.
				var (Item1, Item2) = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
				// The raw disposable is recorded on the plugin before it is wrapped. This way the
				// button stays tied to the plugin even if the caller never disposes the wrapper it
				// gets back.
				plugin.AddResource(Item2);
                // The plugin gets a remotable wrapper instead of the local disposable, because the
                // local object cannot be returned across the boundary as it is.
                var result = (Item1, new RemotableDisposable(Item2));
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with {result} ({debugSessionId})");
				// The tuple is rebuilt from its parts so that it matches the element names
				// declared in the return type.
				return (result.Item1, result.Item2);
			}
		}

		void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.update_delivery_order_edit_screen_button_state",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method UpdateDeliveryOrderEditScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({debugSessionId})");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
				// As with the payment screen button, the nullable flags and the null strings are
				// passed through without checks.
				UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method UpdateDeliveryOrderEditScreenButtonState from plugin “{plugin.Name}” ({debugSessionId})");
			}
		}

		IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_status_bar_info",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method AddStatusBarInfo from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({debugSessionId})");
			// Only text is checked. rank and widthRate are passed on without range checks.
			if (text == null)
				throw new ArgumentNullException(nameof(text));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
				var result = AddStatusBarInfo(text, isError, rank, widthRate);
				// The order is: register with the plugin first, then wrap. Swapping these steps
				// would hand out a wrapper for something the plugin does not track.
				plugin.AddResource(result);
                var r = new RemotableDisposable(result);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method AddStatusBarInfo from plugin “{plugin.Name}” with {r} ({debugSessionId})");
				return r;
			}
		}

		IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, decimal> callback)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_custom_rounding_handler",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({debugSessionId})");
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
				// The handler receives the converted delegate. Disposing the returned wrapper is
				// the way to unregister it.
				var result = RegisterCustomRoundingHandler(callback.InvokeRemotable());
				// Recording the handler on the plugin ties its lifetime to the plugin as well as
				// to the returned wrapper.
				plugin.AddResource(result);
                var r = new RemotableDisposable(result);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with {r} ({debugSessionId})");
				return r;
			}
		}

		IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(IRemotableFunc<(Guid orderId, Document document), Document> callback)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_before_format_document_handler",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({debugSessionId})");
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
				// This follows the same register, record and wrap order as the rounding handler.
				// The callback gets the order id and the document, and returns a document.
				var result = RegisterBeforeFormatDocumentHandler(callback.InvokeRemotable());
				plugin.AddResource(result);
                var r = new RemotableDisposable(result);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with {r} ({debugSessionId})");
				return r;
			}
		}

		IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(IRemotableFunc<(Guid orderId, Document document), Document> callback)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_after_format_document_handler",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({debugSessionId})");
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
				// This is the same as the before-format registration, but for the after-format
				// stage.
				var result = RegisterAfterFormatDocumentHandler(callback.InvokeRemotable());
				plugin.AddResource(result);
                var r = new RemotableDisposable(result);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with {r} ({debugSessionId})");
				return r;
			}
		}

		IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_product_by_barcode",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method GetProductByBarcode from plugin “{plugin.Name}” with argument(s) barcode=\"{barcode}\" includeDeleted=\"{includeDeleted}\" ({debugSessionId})");
			if (barcode == null)
				throw new ArgumentNullException(nameof(barcode));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
				// The raw product is projected into the API-facing type before it is returned. The
				// raw object never reaches the plugin.
				var result = new Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method GetProductByBarcode from plugin “{plugin.Name}” with {result} ({debugSessionId})");
				return result;
			}
		}

		void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_external_courier",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			// The credentials are left out of the trace line on purpose. Only the ride and courier
			// fields are logged.
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method ChangeRideExternalCourier from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" courierName=\"{courierName}\" courierPhone=\"{courierPhone}\" courierComment=\"{courierComment}\" ({debugSessionId})");
			// Only credentials are checked. The courier name, phone and comment may be null and
			// are passed on as given.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing())
			{
				// The user is resolved from the credentials inside the guarded scope, before the
				// operation runs. If resolution fails, the ride is left unchanged and no Debug
				// line is written.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
				ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method ChangeRideExternalCourier from plugin “{plugin.Name}” ({debugSessionId})");
			}
		}

		void IOperationServiceInternal.ChangeRideStatus(Guid rideId, RideStatus newStatus, string statusDetails, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_status",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method ChangeRideStatus from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" newStatus=\"{newStatus}\" statusDetails=\"{statusDetails}\" ({debugSessionId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing())
			{
				// The user is resolved first, exactly as in ChangeRideExternalCourier, so the
				// status change is made on behalf of that user.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
				// statusDetails is not checked and may be null.
				ChangeRideStatus(user, rideId, newStatus, statusDetails);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method ChangeRideStatus from plugin “{plugin.Name}” ({debugSessionId})");
			}
		}

		void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_external_id",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method ChangeRideExternalId from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" externalId=\"{externalId}\" ({debugSessionId})");
			// This method takes no credentials and checks no arguments. externalId is passed on as
			// given, including null.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
				ChangeRideExternalId(rideId, externalId);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method ChangeRideExternalId from plugin “{plugin.Name}” ({debugSessionId})");
			}
		}

		void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo)
		{
			var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_route_point_visit_info",
				new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace($"Start method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" sourceInfo=\"{sourceInfo}\" destinationInfo=\"{destinationInfo}\" ({debugSessionId})");
			// Both visit infos are required, and each is checked separately so that the exception
			// names the missing one.
			if (sourceInfo == null)
				throw new ArgumentNullException(nameof(sourceInfo));
			if (destinationInfo == null)
				throw new ArgumentNullException(nameof(destinationInfo));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
				ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
				if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
					Log.Trace($"End method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” ({debugSessionId})");
			}
		}

    Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
    {
      var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
      Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_ride_by_delivery_order_id",
        new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
      if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
        Log.Trace($"Start method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({debugSessionId})");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
        // No argument check is needed here because the order id is a value type.
        Ride result = TryGetRideByDeliveryOrderId(orderId);
        if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
          Log.Trace($"End method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with {result} ({debugSessionId})");
        return result;
      }
    }

    IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser user)
    {
      var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
      Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_waiter_team_for_user",
                new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
      if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
        Log.Trace($"Start method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({debugSessionId})");
      if (user == null)
        throw new ArgumentNullException(nameof(user));
      // The user source is resolved outside the guarded scope, after the null check. An exception
      // from this step happens before PreventDisposing is entered.
      var userSource = GetUserSource(user);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
        // The team is projected like the product lookup, so the plugin receives the API-facing
        // type.
        var result = new Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
        if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
          Log.Trace($"End method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with {result} ({debugSessionId})");
        return result;
      }
    }
#endif

    IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(IRemotableFunc<(IOrder source, Guid? methodId, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid? groupId, decimal paySum, bool isPrintFiscal)> groups, IReadOnlyCollection<VatInvoiceOrderItem> defaultItems), IReadOnlyCollection<VatInvoiceOrderItem>> callback)
    {
      var debugSessionId = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
      Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_build_e_invoice_order_items_handler",
        new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
      if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
        Log.Trace($"Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({debugSessionId})");
      if (callback == null)
        throw new ArgumentNullException(nameof(callback));
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
        // The callback receives the order, the payment method id, the split mode, the payment
        // groups and the default items. It returns the items to use.
        var result = RegisterBuildEInvoiceOrderItemsHandler(callback.InvokeRemotable());
        // This follows the same register-then-wrap order as the other handlers. The plugin keeps
        // the raw handle, and the caller gets the remotable wrapper.
        plugin.AddResource(result);
        RemotableDisposable r = new RemotableDisposable(result);
        if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
          Log.Trace($"End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with {r} ({debugSessionId})");
        return r;
      }
    }
  }
}
