/*
 * Exposes host operations to a plugin, each one an explicit implementation of
 * IOperationServiceInternal tagged with API version V10. Every wrapper creates a per-call
 * operation id, records a tagged metric, writes a Start trace, then calls a same-named class
 * member inside a PreventDisposing scope and writes an End trace; some also reject null arguments
 * or first resolve a user. Wrappers that get disposables back pass them to plugin.AddResource and
 * return them wrapped in RemotableDisposable. Remotable callbacks go through
 * RemotableCallbackHelper.InvokeRemotable first, and some results are converted by Data.Projector
 * before they are returned. The plugin field is shared by all of them for tags, traces and
 * resource registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

using Brarovo.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.Helpers;
using IxteMex.Api.V10.Helpers;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using Brarovo.Telemetry;

using AssortmentCommon = IxteMex.Api.Data.Assortment;
using CardCommon = IxteMex.Api.Data.Card;
using BrdCommon = IxteMex.Api.Data.Brd;
using DeviceCommon = IxteMex.Api.Data.Device;
using SecurityCommon = IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Both caption and callback are required. The inner disposable is passed to
        /// plugin.AddResource, and the caller gets a RemotableDisposable around it instead of the
        /// inner object.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, IRemotableAction<IViewManager> callback)
        {
            // A fresh Guid for each call. It ends both the Start and End trace lines, so the two
            // entries for one call can be paired in a log even when calls from several plugins
            // interleave.
            var operationId = Guid.NewGuid();

            // Recorded before any argument check, so a call that is later rejected for a null
            // argument is still counted. The three tag keys are the same in every wrapper here;
            // only the metric name changes.
            BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            // Written before validation, so a call that fails with ArgumentNullException leaves a
            // Start trace with no matching End trace. The callback appears through its ToString.
            Log.Trace(string.Format("Start method AddButtonToWindowsServiceMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, operationId));
            // The checks come after the trace so the rejected call is still logged. string.Format
            // renders a null argument as empty text, so a null caption shows as caption="".
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");
            // The scope from PreventDisposing is held around the delegated work and is disposed
            // when the block exits, whether it exits normally or by an exception.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
                #pragma warning disable 612, 618
                var result = AddButtonToWindowsServiceMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
                // Registered before the wrapper is made, so the plugin object holds the inner
                // disposable even though the caller only ever sees the wrapper.
                plugin.AddResource(result);
                var mbrResult = new RemotableDisposable(result);
                // The End trace formats the wrapper, not the inner result, so the logged value is
                // the wrapper's ToString.
                Log.Trace(string.Format("End method AddButtonToWindowsServiceMenu from plugin “{0}” with {1} ({2})", plugin.Name, mbrResult, operationId));
                return mbrResult;
                #pragma warning restore 612, 618
            }
        }
        
        (Guid ButtonId, IDisposable Disposable) IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IViewManager ViewManager, (Guid ButtonId, string Caption, bool IsChecked, string IconGeometry) Parameters)> callback, string iconGeometry)
        {
            // Adds a button to the deliveries screen and returns its id together with a removal
            // handle. Only caption and callback are null-checked. The callback is typed to receive
            // the view manager and the button's id, caption, checked state and icon geometry.
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method AddButtonToDeliveriesScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, operationId));
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                #pragma warning disable 612, 618
                // The result is a tuple. Only its Disposable part goes to plugin.AddResource. The
                // ButtonId is returned unchanged, and that is the value
                // UpdateDeliveriesScreenButtonState takes as its first argument.
                var result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                plugin.AddResource(result.Disposable);
                (Guid ButtonId, RemotableDisposable Disposable) mbrResult = (result.ButtonId, new RemotableDisposable(result.Disposable));
                // The whole tuple is formatted, so the End trace shows both the id and the wrapper
                // in the form "(id, wrapper)".
                Log.Trace(string.Format("End method AddButtonToDeliveriesScreen from plugin “{0}” with {1} ({2})", plugin.Name, mbrResult, operationId));
                // The tuple typed with RemotableDisposable converts element by element to the
                // declared (Guid, IDisposable) return type.
                return (mbrResult.ButtonId, mbrResult.Disposable);
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// No argument is null-checked. caption, the nullable flags and iconGeometry go to the
        /// class member unchanged, so what a null value means is decided there. Nothing is
        /// returned, and nothing is registered with the plugin.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            // A null bool? also formats as empty text, so isChecked="" in this trace means the
            // flag was null, while a value of false shows as isChecked="False".
            Log.Trace(string.Format("Start method UpdateDeliveriesScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, operationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                #pragma warning disable 612, 618
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace(string.Format("End method UpdateDeliveriesScreenButtonState from plugin “{0}” ({1})", plugin.Name, operationId));
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// Same shape as UpdateDeliveriesScreenButtonState, but forwarded to the payment-screen
        /// member. buttonId is passed on as given, and Guid.Empty is not rejected here.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method UpdatePaymentScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, operationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                #pragma warning disable 612, 618
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace(string.Format("End method UpdatePaymentScreenButtonState from plugin “{0}” ({1})", plugin.Name, operationId));
                #pragma warning restore 612, 618
            }
        }
        
        (Guid ButtonId, IDisposable Disposable) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IDeliveryOrder Order, IOperationService OperationService, IViewManager ViewManager, (Guid ButtonId, string Caption, bool IsChecked, string IconGeometry) Parameters)> callback, string iconGeometry)
        {
            // Same pattern as AddButtonToDeliveriesScreen, but the callback is typed to also
            // receive the delivery order being edited and an IOperationService, along with the
            // view manager and the button parameters.
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("AddButtonToDeliveryOrderEditScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method AddButtonToDeliveryOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, operationId));
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
                #pragma warning disable 612, 618
                var result = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // As with the deliveries screen, only the Disposable half of the tuple is
                // registered. The id goes back to the caller for later calls to
                // UpdateDeliveryOrderEditScreenButtonState.
                plugin.AddResource(result.Disposable);
                (Guid ButtonId, RemotableDisposable Disposable) mbrResult = (result.ButtonId, new RemotableDisposable(result.Disposable));
                Log.Trace(string.Format("End method AddButtonToDeliveryOrderEditScreen from plugin “{0}” with {1} ({2})", plugin.Name, mbrResult, operationId));
                return (mbrResult.ButtonId, mbrResult.Disposable);
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// Mirrors the other Update*ButtonState wrappers: there are no argument checks, no user is
        /// resolved, and the values pass straight to the edit-screen member.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("UpdateDeliveryOrderEditScreenButtonState", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method UpdateDeliveryOrderEditScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, operationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
                #pragma warning disable 612, 618
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace(string.Format("End method UpdateDeliveryOrderEditScreenButtonState from plugin “{0}” ({1})", plugin.Name, operationId));
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// Only text is checked. rank is a byte, so its range is 0 to 255 by type, and it is
        /// forwarded as is. widthRate is not range-checked here.
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("AddStatusBarInfo", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            // string.Format without a format provider uses the current culture, so a widthRate of
            // 0.5 may appear as "0,5" in the trace, depending on the machine's locale.
            Log.Trace(string.Format("Start method AddStatusBarInfo from plugin “{0}” with argument(s) text=\"{1}\" isError=\"{2}\" rank=\"{3}\" widthRate=\"{4}\" ({5})", plugin.Name, text, isError, rank, widthRate, operationId));
            if (text == null)
                throw new ArgumentNullException("text");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                #pragma warning disable 612, 618
                // The class member returns the disposable for the status bar entry. Like the
                // button wrappers, it is registered with the plugin and then wrapped for the
                // caller.
                var result = AddStatusBarInfo(text, isError, rank, widthRate);
                plugin.AddResource(result);
                var mbrResult = new RemotableDisposable(result);
                Log.Trace(string.Format("End method AddStatusBarInfo from plugin “{0}” with {1} ({2})", plugin.Name, mbrResult, operationId));
                return mbrResult;
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// The callback is typed to take an IOrder and return a decimal. The returned handle wraps
        /// whatever disposable the registration produced, and that disposable is also given to
        /// plugin.AddResource.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, decimal> callback)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("RegisterCustomRoundingHandler", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method RegisterCustomRoundingHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, operationId));
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                #pragma warning disable 612, 618
                // The remotable function is adapted by InvokeRemotable before it is handed to the
                // class member, which takes that adapted form rather than the raw remotable
                // callback.
                var result = RegisterCustomRoundingHandler(RemotableCallbackHelper.InvokeRemotable(callback));
                plugin.AddResource(result);
                var mbrResult = new RemotableDisposable(result);
                Log.Trace(string.Format("End method RegisterCustomRoundingHandler from plugin “{0}” with {1} ({2})", plugin.Name, mbrResult, operationId));
                return mbrResult;
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// The callback is typed to take a pair of an id and a Document and to return a Document.
        /// RegisterAfterFormatDocumentHandler has the identical shape; the two differ only in the
        /// class member they delegate to.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(IRemotableFunc<(Guid Id, Document Document), Document> callback)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("RegisterBeforeFormatDocumentHandler", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method RegisterBeforeFormatDocumentHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, operationId));
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
                #pragma warning disable 612, 618
                var result = RegisterBeforeFormatDocumentHandler(RemotableCallbackHelper.InvokeRemotable(callback));
                plugin.AddResource(result);
                var mbrResult = new RemotableDisposable(result);
                Log.Trace(string.Format("End method RegisterBeforeFormatDocumentHandler from plugin “{0}” with {1} ({2})", plugin.Name, mbrResult, operationId));
                return mbrResult;
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// Same as RegisterBeforeFormatDocumentHandler apart from the delegated member. Each
        /// registration yields its own disposable, and each one is registered separately with the
        /// plugin.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(IRemotableFunc<(Guid Id, Document Document), Document> callback)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("RegisterAfterFormatDocumentHandler", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method RegisterAfterFormatDocumentHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, operationId));
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
                #pragma warning disable 612, 618
                var result = RegisterAfterFormatDocumentHandler(RemotableCallbackHelper.InvokeRemotable(callback));
                plugin.AddResource(result);
                var mbrResult = new RemotableDisposable(result);
                Log.Trace(string.Format("End method RegisterAfterFormatDocumentHandler from plugin “{0}” with {1} ({2})", plugin.Name, mbrResult, operationId));
                return mbrResult;
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// Only barcode is null-checked, so an empty string is still forwarded. includeDeleted is
        /// passed through. Nothing disposable comes back, so plugin.AddResource is not called.
        /// </summary>
        AssortmentCommon.IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetProductByBarcode", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method GetProductByBarcode from plugin “{0}” with argument(s) barcode=\"{1}\" includeDeleted=\"{2}\" ({3})", plugin.Name, barcode, includeDeleted, operationId));
            if (barcode == null)
                throw new ArgumentNullException("barcode");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
                #pragma warning disable 612, 618
                // A new Data.Projector is created for each call. It converts the class member's
                // result into the AssortmentCommon.IProduct that this wrapper returns.
                var result = new Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
                Log.Trace(string.Format("End method GetProductByBarcode from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// credentials are required, but the courier name, phone and comment may be null. The
        /// credentials are left out of the Start trace, which lists only the ride and courier
        /// values.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, SecurityCommon.ICredentials credentials)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("ChangeRideExternalCourier", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method ChangeRideExternalCourier from plugin “{0}” with argument(s) rideId=\"{1}\" courierName=\"{2}\" courierPhone=\"{3}\" courierComment=\"{4}\" ({5})", plugin.Name, rideId, courierName, courierPhone, courierComment, operationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                // The user is resolved inside the scope and before the Debug line. If GetUser
                // throws, neither the Debug line nor the End trace is written.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
                #pragma warning disable 612, 618
                // The resolved user goes first, followed by the ride arguments in the order they
                // were received.
                ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);
                Log.Trace(string.Format("End method ChangeRideExternalCourier from plugin “{0}” ({1})", plugin.Name, operationId));
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// The same credentials pattern as ChangeRideExternalCourier. statusDetails is not checked.
        /// An enum value outside the defined names would format as its number in the trace.
        /// </summary>
        void IOperationServiceInternal.ChangeRideStatus(Guid rideId, BrdCommon.RideStatus newStatus, string statusDetails, SecurityCommon.ICredentials credentials)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("ChangeRideStatus", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method ChangeRideStatus from plugin “{0}” with argument(s) rideId=\"{1}\" newStatus=\"{2}\" statusDetails=\"{3}\" ({4})", plugin.Name, rideId, newStatus, statusDetails, operationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
                #pragma warning disable 612, 618
                ChangeRideStatus(user, rideId, newStatus, statusDetails);
                Log.Trace(string.Format("End method ChangeRideStatus from plugin “{0}” ({1})", plugin.Name, operationId));
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// There are no checks and no user lookup. externalId may be null and is forwarded
        /// unchanged.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("ChangeRideExternalId", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method ChangeRideExternalId from plugin “{0}” with argument(s) rideId=\"{1}\" externalId=\"{2}\" ({3})", plugin.Name, rideId, externalId, operationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
                #pragma warning disable 612, 618
                ChangeRideExternalId(rideId, externalId);
                Log.Trace(string.Format("End method ChangeRideExternalId from plugin “{0}” ({1})", plugin.Name, operationId));
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// Both visit-info objects are required. rideId, a Guid, is forwarded without checks.
        /// </summary>
        void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, BrdCommon.RoutePointVisitInfo sourceInfo, BrdCommon.RoutePointVisitInfo destinationInfo)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("ChangeRideRoutePointVisitInfo", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            // sourceInfo and destinationInfo appear in the trace through their ToString.
            Log.Trace(string.Format("Start method ChangeRideRoutePointVisitInfo from plugin “{0}” with argument(s) rideId=\"{1}\" sourceInfo=\"{2}\" destinationInfo=\"{3}\" ({4})", plugin.Name, rideId, sourceInfo, destinationInfo, operationId));
            if (sourceInfo == null)
                throw new ArgumentNullException("sourceInfo");
            if (destinationInfo == null)
                throw new ArgumentNullException("destinationInfo");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
                ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
                Log.Trace(string.Format("End method ChangeRideRoutePointVisitInfo from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }
        
        /// <summary>
        /// The class member's result is returned as produced: it is not projected and not
        /// registered, and there are no argument checks.
        /// </summary>
        BrdCommon.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("TryGetRideByDeliveryOrderId", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            Log.Trace(string.Format("Start method TryGetRideByDeliveryOrderId from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, operationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
                #pragma warning disable 612, 618
                var result = TryGetRideByDeliveryOrderId(orderId);
                Log.Trace(string.Format("End method TryGetRideByDeliveryOrderId from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
                #pragma warning restore 612, 618
            }
        }
        
        /// <summary>
        /// The user is required. The Start trace records only its Id, and GetUserSource converts
        /// the user before the scope is entered.
        /// </summary>
        DeviceCommon.IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(SecurityCommon.IUser user)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("TryGetWaiterTeamForUser", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });

            // The conditional is evaluated before the null check below. A null user therefore
            // yields a null Guid?, which logs as user="", instead of failing on the IEntity cast.
            Log.Trace(string.Format("Start method TryGetWaiterTeamForUser from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user == null ? (Guid?) null : ((IEntity)user).Id, operationId));
            if (user == null)
                throw new ArgumentNullException("user");
            // Unlike GetUser in the ride wrappers, this lookup runs outside the PreventDisposing
            // scope.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
                #pragma warning disable 612, 618
                // As in GetProductByBarcode, a fresh Projector converts the class member's result
                // into the DeviceCommon.IWaiterTeam that is returned.
                var result = new Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
                Log.Trace(string.Format("End method TryGetWaiterTeamForUser from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
                #pragma warning restore 612, 618
            }
        }
    }
}
