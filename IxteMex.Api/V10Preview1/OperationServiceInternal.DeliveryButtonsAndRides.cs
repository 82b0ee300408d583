/*
 * Exposes plugin operations through explicit IOperationServiceInternal members: buttons on the
 * payment, deliveries and delivery order edit screens and the service menu, status bar info,
 * rounding and document-format handlers, product lookup by barcode, and ride changes. Every member
 * takes the same path: a fresh operation id, a metric tagged with the API version and the calling
 * plugin's name and version, a Start trace of the arguments, optional null checks, then the work
 * inside a PreventDisposing scope that ends with an End trace. The work goes to a same-named
 * overload on this class. Each disposable it returns is added to the shared plugin via AddResource
 * and handed back wrapped in RemotableDisposable.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using static Brarovo.Framework.Common.ReaderWriterLockSlimExtensions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Telemetry;
using Ride = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride;
using IProduct = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationService

        (Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToPaymentScreen(
            string caption, bool isChecked, bool isEnabled,
            IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonId, string caption, bool isChecked, string buttonTag))> callback,
            string iconGeometry)
        {
            // A fresh id per call appears in both the Start and End trace lines, so lines from
            // calls running at the same time can be paired. It only tags the log and is not passed
            // to the work.
            var operationId = Guid.NewGuid();
            // The metric is recorded before any argument check, so calls later rejected with
            // ArgumentNullException are still counted. Its name comes from nameof on
            // IOperationService, which yields just the member name, e.g.
            // "AddButtonToPaymentScreen". The tags are the fixed version string and the plugin's
            // name and version.
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.AddButtonToPaymentScreen),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // Arguments are written through interpolation, so a null caption shows as empty
            // quotes. The call then throws on the next line, which leaves a Start line with no
            // matching End line for this operation id.
            Log.Trace($"Start method {nameof(IOperationService.AddButtonToPaymentScreen)} from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationId})");
            // Discarding the result of ?? throw checks for null without a local variable. Only
            // caption and callback are checked; iconGeometry is passed on even when null.
            _ = caption ?? throw new ArgumentNullException(nameof(caption));
            _ = callback ?? throw new ArgumentNullException(nameof(callback));
            // The null checks above run first, so a rejected call never enters this scope. The
            // using declaration holds the scope until the method returns. It covers the delegated
            // call, the resource registration and the End trace, and is disposed on exit even if
            // one of them throws.
            using var x = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.AddButtonToPaymentScreen));
            // The remotable callback is converted with InvokeRemotable before it reaches the
            // overload. The overload returns the new button's id together with the resource tied
            // to that button.
            var (buttonId, resource) = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
            // The raw resource is added to the plugin before the caller receives anything. It
            // therefore stays recorded with the plugin even if the caller never disposes the
            // wrapper it gets back.
            plugin.AddResource(resource);
            // The caller gets the same button id, but the resource comes back wrapped in
            // RemotableDisposable rather than as the raw object. The End trace prints the tuple,
            // showing both parts.
            var result = (buttonId, new RemotableDisposable(resource));
            Log.Trace($"End method {nameof(IOperationService.AddButtonToPaymentScreen)} from plugin “{plugin.Name}” with {result} ({operationId})");
            return result;
        }

        /// <summary>
        /// Unlike the screen buttons, this button has no id, check state, enabled flag or icon.
        /// Only the disposable is returned, and the callback receives just the view manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, IRemotableAction<IViewManager> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.AddButtonToWindowsServiceMenu),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.AddButtonToWindowsServiceMenu)} from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({operationId})");
            _ = caption ?? throw new ArgumentNullException(nameof(caption));
            _ = callback ?? throw new ArgumentNullException(nameof(callback));
            // This is a using block that encloses the rest of the method. It gives the scope the
            // same lifetime as the using declaration form used in the button methods.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.AddButtonToWindowsServiceMenu));

                // The same order as the payment-screen button applies: the resource is added to
                // the plugin first and only then wrapped for the caller.
                var resource = AddButtonToWindowsServiceMenu(caption, callback.InvokeRemotable());
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);
                Log.Trace($"End method {nameof(IOperationService.AddButtonToWindowsServiceMenu)} from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        (Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToDeliveriesScreen(
            string caption, bool isChecked, bool isEnabled,
            IRemotableAction<(IViewManager viewManager, (Guid buttonId, string caption, bool isChecked, string buttonTag))> callback,
            string iconGeometry)
        {
            // This follows the payment-screen flow step for step. The difference is the callback's
            // argument, which carries only the view manager and the button data, with no order or
            // operation service.
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.AddButtonToDeliveriesScreen),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.AddButtonToDeliveriesScreen)} from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationId})");
            _ = caption ?? throw new ArgumentNullException(nameof(caption));
            _ = callback ?? throw new ArgumentNullException(nameof(callback));
            using var x = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.AddButtonToDeliveriesScreen));
            // The returned button id is what a plugin later passes to
            // UpdateDeliveriesScreenButtonState to address this button.
            var (buttonId, resource) = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
            plugin.AddResource(resource);
            var result = (buttonId, new RemotableDisposable(resource));
            Log.Trace($"End method {nameof(IOperationService.AddButtonToDeliveriesScreen)} from plugin “{plugin.Name}” with {result} ({operationId})");
            return result;
        }

        /// <summary>
        /// None of the five arguments is validated here; the id, caption, nullable flags and icon
        /// are passed on exactly as received. A null isChecked or isEnabled prints as empty quotes
        /// in the Start trace.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.UpdateDeliveriesScreenButtonState),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.UpdateDeliveriesScreenButtonState)} from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({operationId})");
            // Nothing is returned or created, so no resource is added to the plugin. The scope
            // covers only the delegated call and the End trace.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.UpdateDeliveriesScreenButtonState));
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace($"End method {nameof(IOperationService.UpdateDeliveriesScreenButtonState)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// This mirrors the deliveries-screen update, without checks, for a button id obtained from
        /// AddButtonToPaymentScreen.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.UpdatePaymentScreenButtonState),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.UpdatePaymentScreenButtonState)} from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({operationId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.UpdatePaymentScreenButtonState));
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace($"End method {nameof(IOperationService.UpdatePaymentScreenButtonState)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        (Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(
            string caption, bool isChecked, bool isEnabled,
            IRemotableAction<(IDeliveryOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonId, string caption, bool isChecked, string buttonTag))> callback,
            string iconGeometry)
        {
            // The flow matches the payment-screen button, but the callback receives an
            // IDeliveryOrder in place of an IOrder, together with the operation service, the view
            // manager and the button data.
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.AddButtonToDeliveryOrderEditScreen),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.AddButtonToDeliveryOrderEditScreen)} from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationId})");
            _ = caption ?? throw new ArgumentNullException(nameof(caption));
            _ = callback ?? throw new ArgumentNullException(nameof(callback));
            using var x = PreventDisposing();
            Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.AddButtonToDeliveryOrderEditScreen));
            // The callback is converted with InvokeRemotable just as for the other screens. The id
            // and resource come back from the delivery order edit screen overload.
            var (buttonId, resource) = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
            plugin.AddResource(resource);
            var result = (buttonId, new RemotableDisposable(resource));
            Log.Trace($"End method {nameof(IOperationService.AddButtonToDeliveryOrderEditScreen)} from plugin “{plugin.Name}” with {result} ({operationId})");
            return result;
        }

        /// <summary>
        /// There are no argument checks, the same as the other two update methods; the button id is
        /// expected to come from AddButtonToDeliveryOrderEditScreen.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.UpdateDeliveryOrderEditScreenButtonState),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.UpdateDeliveryOrderEditScreenButtonState)} from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({operationId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.UpdateDeliveryOrderEditScreenButtonState));
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace($"End method {nameof(IOperationService.UpdateDeliveryOrderEditScreenButtonState)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Only text is null-checked. The type of rank limits it to 0–255, and widthRate is not
        /// range-checked here. Interpolation in the trace uses the current culture, so a widthRate
        /// of 0.5 may appear as "0.5" or "0,5".
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.AddStatusBarInfo),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.AddStatusBarInfo)} from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({operationId})");
            _ = text ?? throw new ArgumentNullException(nameof(text));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.AddStatusBarInfo));

                // The returned status bar entry is handled like the button resources: it is added
                // to the plugin, then wrapped in RemotableDisposable for the caller.
                var resource = AddStatusBarInfo(text, isError, rank, widthRate);
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);
                Log.Trace($"End method {nameof(IOperationService.AddStatusBarInfo)} from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// The callback maps an IOrder to a decimal. It is converted with InvokeRemotable before
        /// registration, and the resulting handle is added to the plugin like the button resources.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, decimal> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.RegisterCustomRoundingHandler),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.RegisterCustomRoundingHandler)} from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({operationId})");
            _ = callback ?? throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.RegisterCustomRoundingHandler));

                var resource = RegisterCustomRoundingHandler(callback.InvokeRemotable());
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);
                Log.Trace($"End method {nameof(IOperationService.RegisterCustomRoundingHandler)} from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// The callback receives a tuple of an operation id and a Document and returns a Document.
        /// That tuple's operationId has nothing to do with the local operationId below, which only
        /// tags this call's trace lines.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(
            IRemotableFunc<(Guid operationId, Document document), Document> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.RegisterBeforeFormatDocumentHandler),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.RegisterBeforeFormatDocumentHandler)} from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({operationId})");
            _ = callback ?? throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.RegisterBeforeFormatDocumentHandler));
                
                // The returned handle is added to the plugin first and then returned wrapped, so
                // the registration stays recorded with the plugin even if the caller drops the
                // wrapper.
                var resource = RegisterBeforeFormatDocumentHandler(callback.InvokeRemotable());
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);
                Log.Trace($"End method {nameof(IOperationService.RegisterBeforeFormatDocumentHandler)} from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// This has the same signature and flow as the before-format registration. Only the
        /// overload it delegates to differs.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(
            IRemotableFunc<(Guid operationId, Document document), Document> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.RegisterAfterFormatDocumentHandler),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.RegisterAfterFormatDocumentHandler)} from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({operationId})");
            _ = callback ?? throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.RegisterAfterFormatDocumentHandler));

                var resource = RegisterAfterFormatDocumentHandler(callback.InvokeRemotable());
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);
                Log.Trace($"End method {nameof(IOperationService.RegisterAfterFormatDocumentHandler)} from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Only barcode is null-checked, and includeDeleted is passed through. Nothing disposable
        /// is produced, so nothing is added to the plugin.
        /// </summary>
        IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.GetProductByBarcode),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.GetProductByBarcode)} from plugin “{plugin.Name}” with argument(s) barcode=\"{barcode}\" includeDeleted=\"{includeDeleted}\" ({operationId})");
            _ = barcode ?? throw new ArgumentNullException(nameof(barcode));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetProductByBarcode));

                // A new Projector is created for each call. The caller receives what CreateFrom
                // builds from the overload's product, not the product object itself.
                var result = new Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
                Log.Trace($"End method {nameof(IOperationService.GetProductByBarcode)} from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        #endregion

        #region IOperationServiceInternal

        /// <summary>
        /// The credentials parameter is left out of the Start trace; only the ride id and the three
        /// courier fields are written there.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.ChangeRideExternalCourier),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.ChangeRideExternalCourier)} from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" courierName=\"{courierName}\" courierPhone=\"{courierPhone}\" courierComment=\"{courierComment}\" ({operationId})");

            // Credentials are the only argument checked. The courier name, phone and comment may
            // each be null and are passed on as given.
            _ = credentials ?? throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the scope and before the Debug
                // log line. If GetUser throws, neither the Debug nor the End line is written. The
                // user is then passed to the overload as its first argument.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ChangeRideExternalCourier));
                ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);
                Log.Trace($"End method {nameof(IOperationService.ChangeRideExternalCourier)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// newStatus is not range-checked here. If its value has no defined name, the Start trace
        /// prints it as a number. As in the courier change, credentials are left out of the trace.
        /// </summary>
        void IOperationServiceInternal.ChangeRideStatus(Guid rideId, RideStatus newStatus, string statusDetails, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.ChangeRideStatus),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.ChangeRideStatus)} from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" newStatus=\"{newStatus}\" statusDetails=\"{statusDetails}\" ({operationId})");
            
            _ = credentials ?? throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                // The order matches the courier change: credentials are resolved to a user before
                // the Debug line, and that user leads the overload's arguments.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ChangeRideStatus));
                ChangeRideStatus(user, rideId, newStatus, statusDetails);
                Log.Trace($"End method {nameof(IOperationService.ChangeRideStatus)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// This method takes no credentials and checks nothing. A null externalId prints as empty
        /// quotes and is passed on unchanged.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.ChangeRideExternalId),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.ChangeRideExternalId)} from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" externalId=\"{externalId}\" ({operationId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ChangeRideExternalId));
                ChangeRideExternalId(rideId, externalId);
                Log.Trace($"End method {nameof(IOperationService.ChangeRideExternalId)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Both visit infos must be non-null. Either null throws before the scope is entered, after
        /// the metric and the Start trace are already recorded.
        /// </summary>
        void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.ChangeRideRoutePointVisitInfo),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.ChangeRideRoutePointVisitInfo)} from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" sourceInfo=\"{sourceInfo}\" destinationInfo=\"{destinationInfo}\" ({operationId})");

            // The source is checked first, so if both are null the exception names sourceInfo.
            _ = sourceInfo ?? throw new ArgumentNullException(nameof(sourceInfo));
            _ = destinationInfo ?? throw new ArgumentNullException(nameof(destinationInfo));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ChangeRideRoutePointVisitInfo));
                ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
                Log.Trace($"End method {nameof(IOperationService.ChangeRideRoutePointVisitInfo)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// The Ride from the overload is returned as is, with no Projector step, unlike
        /// GetProductByBarcode. If it is null, the End trace shows an empty value and the caller
        /// gets null.
        /// </summary>
        Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationService.TryGetRideByDeliveryOrderId),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview1" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationService.TryGetRideByDeliveryOrderId)} from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({operationId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.TryGetRideByDeliveryOrderId));
                
                var result = TryGetRideByDeliveryOrderId(orderId);
                Log.Trace($"End method {nameof(IOperationService.TryGetRideByDeliveryOrderId)} from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        #endregion
    }
}
