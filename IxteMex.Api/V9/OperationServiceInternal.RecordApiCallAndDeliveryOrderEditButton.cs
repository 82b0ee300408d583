extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using log4net.Core;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
	    /// <summary>
	    /// Checked once at the top of each bridge method and kept in a local, so the Start and End
	    /// trace lines of one call are either both written or both skipped, even if the log level
	    /// changes mid-call. The cast assumes Log is an ILoggerWrapper; any other logger type
	    /// throws InvalidCastException on every API call.
	    /// </summary>
	    private bool IsTraceEnabled()
	    {
	        return Log.Logger.IsEnabledFor(Level.Trace);
	    }

	    /// <summary>
	    /// Every bridge method counts itself here before validating its arguments, so calls later
	    /// rejected with ArgumentNullException still appear in telemetry. The tags identify the API
	    /// version and the calling module by name and version.
	    /// </summary>
	    private void RecordApiCall(string metricName)
	    {
	        BrarovoMetrics.RecordWithTags(metricName, new Dictionary<string, object>
	        {
	            { "brarovo.api_version", "V9" },
	            { "brarovo.plugin.name", plugin.Name },
	            { "brarovo.plugin.version", plugin.Version },
	        });
	    }

#if REPEAT_OF_OperationServiceInternal_AddButtonToOrderEditScreen // a repeat: OperationServiceInternal.AddButtonToOrderEditScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
	    /// <summary>
	    /// Adds a button to the order edit screen for the calling module. The pattern shared by
	    /// every Add/Register method below runs in this order: record telemetry, trace the start,
	    /// reject null required arguments, call the internal overload inside PreventDisposing,
	    /// register the returned handle with the module, then wrap it for the remote caller.
	    /// </summary>
	    IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(String caption, IRemotableAction<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager>> callback, String iconGeometry)
    	{
            var traceEnabled = IsTraceEnabled();
            // A GUID is generated only when tracing is on. It pairs the Start and End lines of one
            // call in an interleaved log. With tracing off it stays empty and is never written.
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.add_button_to_order_edit_screen");
            // The start trace is written before the null checks, so a rejected call still leaves
            // its arguments in the log. If the call throws, no End line appears and the unmatched
            // traceId marks the failure.
            if (traceEnabled)
                Log.Trace(string.Format("Start method AddButtonToOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, traceId));
            // Only caption and callback are required. iconGeometry may be null and is passed
            // through unchecked.
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            // The scope covers both the internal call and the AddResource registration. Creating
            // the button and recording it for the module therefore cannot be split by this object
            // being disposed in between.
            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                // InvokeRemotable turns the module's remote action into a local callback for the
                // screen to invoke.
                var result = AddButtonToOrderEditScreen(caption, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.V9.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager>>(callback), iconGeometry);
                // The unwrapped handle is the one tracked for the module, so the module's
                // resources can be released on its side even if the remote caller never disposes
                // the wrapper.
                plugin.AddResource(result);
                // The caller receives a RemotableDisposable wrapper, not the local handle itself.
                var remotableResult = new global::IxteMex.Api.Extensions.RemotableDisposable(result);
                if (traceEnabled)
                    Log.Trace(string.Format("End method AddButtonToOrderEditScreen from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToDocumentsScreen // a repeat: OperationServiceInternal.AddButtonToDocumentsScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
	    /// <summary>
	    /// Same steps as the order edit screen button. The callback receives the document and the
	    /// view manager, not the operation service.
	    /// </summary>
	    IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(String caption, IRemotableAction<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV9::IxteMex.Api.UI.IViewManager>> callback, String iconGeometry)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.add_button_to_documents_screen");
            if (traceEnabled)
                Log.Trace(string.Format("Start method AddButtonToDocumentsScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, traceId));
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
                var result = AddButtonToDocumentsScreen(caption, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV9::IxteMex.Api.UI.IViewManager>>(callback), iconGeometry);
                plugin.AddResource(result);
                var remotableResult = new global::IxteMex.Api.Extensions.RemotableDisposable(result);
                if (traceEnabled)
                    Log.Trace(string.Format("End method AddButtonToDocumentsScreen from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToPaymentScreen // a repeat: OperationServiceInternal.AddButtonToPaymentScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
	    /// <summary>
	    /// Returns a button id together with the removal handle. The id is the key that
	    /// UpdatePaymentScreenButtonState takes later. isChecked and isEnabled are the initial
	    /// state.
	    /// </summary>
	    ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToPaymentScreen(String caption, Boolean isChecked, Boolean isEnabled, IRemotableAction<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager, ValueTuple<Guid, String, Boolean, String>>> callback, String iconGeometry)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.add_button_to_payment_screen");
            if (traceEnabled)
                Log.Trace(string.Format("Start method AddButtonToPaymentScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, traceId));
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
                var result = AddButtonToPaymentScreen(caption, isChecked, isEnabled, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.V9.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager, ValueTuple<Guid, String, Boolean, String>>>(callback), iconGeometry);
                // Only the disposable half of the result is a resource. The Guid is handed back
                // unchanged as the first tuple item.
                plugin.AddResource(result.Item2);
                var remotableResult = new ValueTuple<Guid, IDisposable>(result.Item1, new global::IxteMex.Api.Extensions.RemotableDisposable(result.Item2));
                if (traceEnabled)
                    Log.Trace(string.Format("End method AddButtonToPaymentScreen from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToWindowsServiceMenu // a repeat: OperationServiceInternal.AddButtonToWindowsServiceMenu is built in OperationServiceInternal.PermissionsAndButtons.cs
	    /// <summary>
	    /// Takes no iconGeometry, so caption and callback are the only inputs and both are
	    /// required.
	    /// </summary>
	    IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(String caption, IRemotableAction<IxteMexApiV9::IxteMex.Api.UI.IViewManager> callback)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.add_button_to_windows_service_menu");
            if (traceEnabled)
                Log.Trace(string.Format("Start method AddButtonToWindowsServiceMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, traceId));
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
                var result = AddButtonToWindowsServiceMenu(caption, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<IxteMexApiV9::IxteMex.Api.UI.IViewManager>(callback));
                plugin.AddResource(result);
                var remotableResult = new global::IxteMex.Api.Extensions.RemotableDisposable(result);
                if (traceEnabled)
                    Log.Trace(string.Format("End method AddButtonToWindowsServiceMenu from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToDeliveriesScreen // a repeat: OperationServiceInternal.AddButtonToDeliveriesScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
	    /// <summary>
	    /// Same shape as the payment screen button: an id for later
	    /// UpdateDeliveriesScreenButtonState calls plus a removal handle. The callback receives no
	    /// order.
	    /// </summary>
	    ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToDeliveriesScreen(String caption, Boolean isChecked, Boolean isEnabled, IRemotableAction<ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IViewManager, ValueTuple<Guid, String, Boolean, String>>> callback, String iconGeometry)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.add_button_to_deliveries_screen");
            if (traceEnabled)
                Log.Trace(string.Format("Start method AddButtonToDeliveriesScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, traceId));
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                var result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IViewManager, ValueTuple<Guid, String, Boolean, String>>>(callback), iconGeometry);
                plugin.AddResource(result.Item2);
                var remotableResult = new ValueTuple<Guid, IDisposable>(result.Item1, new global::IxteMex.Api.Extensions.RemotableDisposable(result.Item2));
                if (traceEnabled)
                    Log.Trace(string.Format("End method AddButtonToDeliveriesScreen from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_UpdateDeliveriesScreenButtonState // a repeat: OperationServiceInternal.UpdateDeliveriesScreenButtonState is built in OperationServiceInternal.PermissionsAndButtons.cs
	    /// <summary>
	    /// Unlike the Add methods, this runs no null checks and creates no resource, so nothing is
	    /// registered with the module and nothing is returned. Every argument, including a null
	    /// caption and null isChecked or isEnabled, reaches the internal overload as given. Whether
	    /// null means "leave unchanged" is decided there.
	    /// </summary>
	    void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, String caption, Nullable<Boolean> isChecked, Nullable<Boolean> isEnabled, String iconGeometry)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.update_deliveries_screen_button_state");
            if (traceEnabled)
                Log.Trace(string.Format("Start method UpdateDeliveriesScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, traceId));

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                if (traceEnabled)
                    Log.Trace("End method UpdateDeliveriesScreenButtonState from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_UpdatePaymentScreenButtonState // a repeat: OperationServiceInternal.UpdatePaymentScreenButtonState is built in OperationServiceInternal.PermissionsAndButtons.cs
	    /// <summary>
	    /// Same contract as UpdateDeliveriesScreenButtonState, for ids returned by
	    /// AddButtonToPaymentScreen.
	    /// </summary>
	    void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, String caption, Nullable<Boolean> isChecked, Nullable<Boolean> isEnabled, String iconGeometry)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.update_payment_screen_button_state");
            if (traceEnabled)
                Log.Trace(string.Format("Start method UpdatePaymentScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, traceId));

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                if (traceEnabled)
                    Log.Trace("End method UpdatePaymentScreenButtonState from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
    	}
#endif

	    /// <summary>
	    /// Like the payment screen button, but the callback receives an IDeliveryOrder. The
	    /// returned id is meant for UpdateDeliveryOrderEditScreenButtonState.
	    /// </summary>
	    ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(String caption, Boolean isChecked, Boolean isEnabled, IRemotableAction<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager, ValueTuple<Guid, String, Boolean, String>>> callback, String iconGeometry)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.add_button_to_delivery_order_edit_screen");
            if (traceEnabled)
                Log.Trace(string.Format("Start method AddButtonToDeliveryOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, traceId));
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
                var result = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager, ValueTuple<Guid, String, Boolean, String>>>(callback), iconGeometry);
                plugin.AddResource(result.Item2);
                var remotableResult = new ValueTuple<Guid, IDisposable>(result.Item1, new global::IxteMex.Api.Extensions.RemotableDisposable(result.Item2));
                if (traceEnabled)
                    Log.Trace(string.Format("End method AddButtonToDeliveryOrderEditScreen from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}

#if REPEAT_OF_OperationServiceInternal_UpdateDeliveryOrderEditScreenButtonState // a repeat: OperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
	    /// <summary>
	    /// No argument checks here. Values are forwarded unchanged, as with the other Update
	    /// methods.
	    /// </summary>
	    void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, String caption, Nullable<Boolean> isChecked, Nullable<Boolean> isEnabled, String iconGeometry)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.update_delivery_order_edit_screen_button_state");
            if (traceEnabled)
                Log.Trace(string.Format("Start method UpdateDeliveryOrderEditScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, traceId));

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                if (traceEnabled)
                    Log.Trace("End method UpdateDeliveryOrderEditScreenButtonState from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_AddStatusBarInfo // a repeat: OperationServiceInternal.AddStatusBarInfo is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
	    /// <summary>
	    /// Only text is checked. rank takes any byte value from 0 to 255, and widthRate is
	    /// forwarded with no range check here, so any bounds on either are enforced only by the
	    /// internal overload, if at all. The returned handle removes the entry.
	    /// </summary>
	    IDisposable IOperationServiceInternal.AddStatusBarInfo(String text, Boolean isError, Byte rank, Double widthRate)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.add_status_bar_info");
            if (traceEnabled)
                Log.Trace(string.Format("Start method AddStatusBarInfo from plugin “{0}” with argument(s) text=\"{1}\" isError=\"{2}\" rank=\"{3}\" widthRate=\"{4}\" ({5})", plugin.Name, text, isError, rank, widthRate, traceId));
            if (text == null)
                throw new ArgumentNullException("text");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                var result = AddStatusBarInfo(text, isError, rank, widthRate);
                plugin.AddResource(result);
                var remotableResult = new global::IxteMex.Api.Extensions.RemotableDisposable(result);
                if (traceEnabled)
                    Log.Trace(string.Format("End method AddStatusBarInfo from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterCustomRoundingHandler // a repeat: OperationServiceInternal.RegisterCustomRoundingHandler is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
	    /// <summary>
	    /// The callback maps an order to a decimal. The handle it returns is tracked per module
	    /// like a button, so disposing it ends the registration.
	    /// </summary>
	    IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, Decimal> callback)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.register_custom_rounding_handler");
            if (traceEnabled)
                Log.Trace(string.Format("Start method RegisterCustomRoundingHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, traceId));
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                // The two-type InvokeRemotable overload is used because the callback returns a
                // value.
                var result = RegisterCustomRoundingHandler(IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, Decimal>(callback));
                plugin.AddResource(result);
                var remotableResult = new global::IxteMex.Api.Extensions.RemotableDisposable(result);
                if (traceEnabled)
                    Log.Trace(string.Format("End method RegisterCustomRoundingHandler from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterBeforeFormatDocumentHandler // a repeat: OperationServiceInternal.RegisterBeforeFormatDocumentHandler is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
	    /// <summary>
	    /// The handler receives a Guid paired with a print Document and returns a Document. The
	    /// returned Document is the handler's output.
	    /// </summary>
	    IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(IRemotableFunc<ValueTuple<Guid, IxteMexApiV9::IxteMex.Api.Data.Print.Document>, IxteMexApiV9::IxteMex.Api.Data.Print.Document> callback)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.register_before_format_document_handler");
            if (traceEnabled)
                Log.Trace(string.Format("Start method RegisterBeforeFormatDocumentHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, traceId));
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
                var result = RegisterBeforeFormatDocumentHandler(IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<ValueTuple<Guid, IxteMexApiV9::IxteMex.Api.Data.Print.Document>, IxteMexApiV9::IxteMex.Api.Data.Print.Document>(callback));
                plugin.AddResource(result);
                var remotableResult = new global::IxteMex.Api.Extensions.RemotableDisposable(result);
                if (traceEnabled)
                    Log.Trace(string.Format("End method RegisterBeforeFormatDocumentHandler from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterAfterFormatDocumentHandler // a repeat: OperationServiceInternal.RegisterAfterFormatDocumentHandler is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
	    /// <summary>
	    /// Same contract and tracking as the before-format handler, registered through the separate
	    /// after-format entry point.
	    /// </summary>
	    IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(IRemotableFunc<ValueTuple<Guid, IxteMexApiV9::IxteMex.Api.Data.Print.Document>, IxteMexApiV9::IxteMex.Api.Data.Print.Document> callback)
    	{
            var traceEnabled = IsTraceEnabled();
            var traceId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall("brarovo.api.register_after_format_document_handler");
            if (traceEnabled)
                Log.Trace(string.Format("Start method RegisterAfterFormatDocumentHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, traceId));
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
            	Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
                var result = RegisterAfterFormatDocumentHandler(IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<ValueTuple<Guid, IxteMexApiV9::IxteMex.Api.Data.Print.Document>, IxteMexApiV9::IxteMex.Api.Data.Print.Document>(callback));
                plugin.AddResource(result);
                var remotableResult = new global::IxteMex.Api.Extensions.RemotableDisposable(result);
                if (traceEnabled)
                    Log.Trace(string.Format("End method RegisterAfterFormatDocumentHandler from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, traceId));
                return remotableResult;
            }
    	}
#endif
	}
}
