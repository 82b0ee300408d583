/*
 * Explicit implementations of the plugin-facing operation interface for one API version, letting a
 * plugin add buttons to several screens and menus, add status bar entries and update some buttons'
 * state. Each interface method records a tagged metric and writes a start trace keyed by a fresh
 * Guid, checks its required arguments, then delegates to the class's own same-named method inside
 * a PreventDisposing scope. Add methods register the returned handle with the plugin through
 * AddResource and hand the caller a RemotableDisposable wrapper instead. The tuple-returning ones
 * also pass back a Guid, which the Update methods take as their buttonId argument type.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9Preview7
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {

        /// <summary>
        /// Template that every Add method below follows. It records the metric, logs the start,
        /// rejects null caption or callback, then runs the inner AddButtonToPluginsMenu within the
        /// PreventDisposing scope. The handle it gets back is tracked by the plugin and returned
        /// wrapped in a RemotableDisposable. The callback tuple carries an IViewManager and an
        /// IReceiptPrinter.
        /// </summary>
        [NotNull] IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(
            [NotNull] string caption, [NotNull] RemotableAction<ValueTuple<IViewManager, IReceiptPrinter>> callback)
        {
            // Per-call correlation id; it appears at the end of both the Start and End trace
            // lines, so interleaved calls from several plugins can be paired in the log.
            var id = Guid.NewGuid();
            // Tags each call with the API version string and the calling plugin's name and
            // version. It runs before the argument checks, so calls later rejected for a null
            // argument are still counted.
            BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // The callback is written through its ToString, so the log shows whatever the
            // remotable wrapper prints rather than the delegate's target.
            Log.Trace($"Start method AddButtonToPluginsMenu from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({id})");
            // The checks come after the metric and start trace. A null argument therefore leaves a
            // Start line with no matching End line for this id.
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The using block releases the PreventDisposing scope on every exit path: normal
            // return, an exception from the inner call, or an exception from AddResource.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
                var res = AddButtonToPluginsMenu(caption, callback);
                // Registration happens only after the inner call succeeds. If that call throws,
                // nothing is added to the plugin and no End trace is written.
                plugin.AddResource(res);
                // The caller receives the wrapper, not the raw handle. The same raw handle is also
                // held by the plugin through AddResource above.
                var r = new RemotableDisposable(res);
                Log.Trace($"End method AddButtonToPluginsMenu from plugin “{plugin.Name}” with {r} ({id})");
                return r;
            }
        }

        /// <summary>
        /// Closed order screen variant. iconGeometry may be null and is passed on unchecked. The
        /// callback receives the view manager, the order and cash register info.
        /// </summary>
        [NotNull] IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(
            [NotNull] string caption, [NotNull] RemotableAction<ValueTuple<IViewManager, IOrder, ICashRegisterInfo>> callback, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                var res = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);
                plugin.AddResource(res);
                var r = new RemotableDisposable(res);
                Log.Trace($"End method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with {r} ({id})");
                return r;
            }
        }

        /// <summary>
        /// Past order screen variant with the same flow. Its callback receives a PastOrder and an
        /// OrganizationDetailsInfo instead of an IOrder and register info.
        /// </summary>
        [NotNull] IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(
            [NotNull] string caption, [NotNull] RemotableAction<ValueTuple<IViewManager, PastOrder, OrganizationDetailsInfo>> callback, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToPastOrderScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
                var res = AddButtonToPastOrderScreen(caption, callback, iconGeometry);
                plugin.AddResource(res);
                var r = new RemotableDisposable(res);
                Log.Trace($"End method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with {r} ({id})");
                return r;
            }
        }

        /// <summary>
        /// Products return screen variant, which takes no icon argument. Its callback receives a
        /// Guid between the view manager and the cash register info.
        /// </summary>
        [NotNull] IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(
            [NotNull] string caption, [NotNull] RemotableAction<ValueTuple<IViewManager, Guid, ICashRegisterInfo>> callback)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
                var res = AddButtonToProductsReturnScreen(caption, callback);
                plugin.AddResource(res);
                var r = new RemotableDisposable(res);
                Log.Trace($"End method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with {r} ({id})");
                return r;
            }
        }

        /// <summary>
        /// Order edit screen variant. Its callback also receives an IOperationService along with
        /// the order and view manager.
        /// </summary>
        [NotNull] IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(
            [NotNull] string caption, [NotNull] RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> callback, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                var res = AddButtonToOrderEditScreen(caption, callback, iconGeometry);
                plugin.AddResource(res);
                var r = new RemotableDisposable(res);
                Log.Trace($"End method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with {r} ({id})");
                return r;
            }
        }

        /// <summary>
        /// Documents screen variant. Its callback receives the IDocument and the view manager;
        /// iconGeometry stays optional.
        /// </summary>
        [NotNull] IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(
            [NotNull] string caption, [NotNull] RemotableAction<ValueTuple<IDocument, IViewManager>> callback, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToDocumentsScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToDocumentsScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
                var res = AddButtonToDocumentsScreen(caption, callback, iconGeometry);
                plugin.AddResource(res);
                var r = new RemotableDisposable(res);
                Log.Trace($"End method AddButtonToDocumentsScreen from plugin “{plugin.Name}” with {r} ({id})");
                return r;
            }
        }

        /// <summary>
        /// Payment screen variant with initial checked and enabled flags. It returns a pair: a Guid
        /// from the inner call, and the disposable handle. The callback's inner tuple of Guid,
        /// string, bool, string is passed through to the inner method as given.
        /// </summary>
        [NotNull] ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToPaymentScreen(
            [NotNull] string caption, bool isChecked, bool isEnabled, [NotNull] RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager, ValueTuple<Guid, string, bool, string>>> callback, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToPaymentScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
                var res = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // Only the disposable half of the pair is registered with the plugin; the Guid is
                // returned as is.
                plugin.AddResource(res.Item2);
                // This intermediate tuple keeps the concrete wrapper type, so the End trace logs
                // the Guid together with the wrapper's text.
                var r = new ValueTuple<Guid, RemotableDisposable>(res.Item1, new RemotableDisposable(res.Item2));
                Log.Trace($"End method AddButtonToPaymentScreen from plugin “{plugin.Name}” with {r} ({id})");
                // The pair is rebuilt with the interface's IDisposable element type, carrying over
                // the same Guid and the same wrapper instance.
                return new ValueTuple<Guid, IDisposable>(r.Item1, r.Item2);
            }
        }

        /// <summary>
        /// Windows service menu variant. Its callback receives only the IViewManager, and it takes
        /// no icon or state flags.
        /// </summary>
        [NotNull] IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu([NotNull] string caption, [NotNull] RemotableAction<IViewManager> callback)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToWindowsServiceMenu from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
                var res = AddButtonToWindowsServiceMenu(caption, callback);
                plugin.AddResource(res);
                var r = new RemotableDisposable(res);
                Log.Trace($"End method AddButtonToWindowsServiceMenu from plugin “{plugin.Name}” with {r} ({id})");
                return r;
            }
        }

        /// <summary>
        /// Deliveries screen variant, shaped like the payment screen one. It returns a Guid with
        /// the handle, and its callback gets the view manager plus the Guid, string, bool, string
        /// tuple.
        /// </summary>
        [NotNull] ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToDeliveriesScreen(
            [NotNull] string caption, bool isChecked, bool isEnabled,
            [NotNull] RemotableAction<ValueTuple<IViewManager, ValueTuple<Guid, string, bool, string>>> callback, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToDeliveriesScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                var res = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // As in the payment variant, only Item2 goes to AddResource.
                plugin.AddResource(res.Item2);
                var r = new ValueTuple<Guid, RemotableDisposable>(res.Item1, new RemotableDisposable(res.Item2));
                Log.Trace($"End method AddButtonToDeliveriesScreen from plugin “{plugin.Name}” with {r} ({id})");
                return new ValueTuple<Guid, IDisposable>(r.Item1, r.Item2);
            }
        }

        /// <summary>
        /// Update methods have no argument checks and return nothing. Null caption or iconGeometry
        /// and null flags go to the inner method exactly as received. buttonId is forwarded without
        /// any lookup here.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(
            Guid buttonId, [CanBeNull] string caption, bool? isChecked, bool? isEnabled, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method UpdateDeliveriesScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({id})");
            // The scope is held only around the inner call. No resource is created or registered,
            // so this method leaves nothing for the plugin to dispose.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace($"End method UpdateDeliveriesScreenButtonState from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Same shape as the deliveries update, forwarding to the payment screen's inner update
        /// method. buttonId has the same type as the Guid returned by AddButtonToPaymentScreen.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(
            Guid buttonId, [CanBeNull] string caption, bool? isChecked, bool? isEnabled, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({id})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace($"End method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Delivery order edit screen variant with initial checked and enabled flags. Its callback
        /// receives an IDeliveryOrder, the operation service, the view manager and the Guid,
        /// string, bool, string tuple.
        /// </summary>
        [NotNull] ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(
            [NotNull] string caption, bool isChecked, bool isEnabled, [NotNull] RemotableAction<ValueTuple<IDeliveryOrder, IOperationService, IViewManager, ValueTuple<Guid, string, bool, string>>> callback, [CanBeNull] string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToDeliveryOrderEditScreen", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
                var res = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // The handle is registered before wrapping, so it is tracked by the plugin even
                // though the caller only holds the RemotableDisposable.
                plugin.AddResource(res.Item2);
                var r = new ValueTuple<Guid, RemotableDisposable>(res.Item1, new RemotableDisposable(res.Item2));
                Log.Trace($"End method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with {r} ({id})");
                return new ValueTuple<Guid, IDisposable>(r.Item1, r.Item2);
            }
        }

        /// <summary>
        /// Unlike the other update methods, caption and iconGeometry carry no CanBeNull annotation.
        /// The code still does not check them, so nulls pass through unchanged.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(
            Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("UpdateDeliveryOrderEditScreenButtonState", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method UpdateDeliveryOrderEditScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({id})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace($"End method UpdateDeliveryOrderEditScreenButtonState from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Adds a status bar entry. Only text is required. rank is a byte, so its type limits it to
        /// 0 through 255. widthRate is a double with no range check here, so values such as 0,
        /// negatives or NaN reach the inner method unchanged.
        /// </summary>
        [NotNull] IDisposable IOperationServiceInternal.AddStatusBarInfo(
            [NotNull] string text, bool isError, byte rank, double widthRate)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddStatusBarInfo", new Dictionary<string, object>
            {
                { "ApiVersion", "V9Preview7" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method AddStatusBarInfo from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({id})");
            // isError, rank and widthRate are value types and cannot be null. Text is therefore
            // the only argument that can be rejected, and it is checked only after the metric and
            // start trace.
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                var res = AddStatusBarInfo(text, isError, rank, widthRate);
                // As with the buttons, the handle is tracked by the plugin before the wrapper is
                // built. If the inner method throws, the exception propagates out of the using
                // block and no End trace is written.
                plugin.AddResource(res);
                var r = new RemotableDisposable(res);
                Log.Trace($"End method AddStatusBarInfo from plugin “{plugin.Name}” with {r} ({id})");
                return r;
            }
        }
    }
}
