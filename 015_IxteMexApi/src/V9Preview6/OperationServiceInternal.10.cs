/*
 * Plugin-facing V9Preview6 entry points of the operation service, each one an explicit interface
 * member that wraps a same-named member of this class. Every call first records a metric tagged
 * with the API version and the calling plugin's name and version. It then writes a Start trace
 * carrying the arguments and a fresh correlation Guid, and throws ArgumentNullException for
 * missing required arguments. Inside a PreventDisposing scope it logs a debug line and delegates.
 * Add and Register methods hand the returned registration to the shared plugin object and return
 * it wrapped in a RemotableDisposable, while Update methods return nothing. An End trace with the
 * same Guid closes the call.
 */
using System;
using System.Collections.Generic;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using Brarovo.Telemetry;
using IDocument =
    IxteMex.Api.Data.Documents.IDocument;

namespace IxteMex.Api.V9Preview6
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Version V9Preview6

        /// <summary>
        /// Registers a button for the past order screen; the callback later receives the view
        /// manager, the past order and organization details. The caller gets back a disposable
        /// wrapper around the registration.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption,
            RemotableAction<(IViewManager viewManager, PastOrder order, OrganizationDetailsInfo organizationDetailsInfo)
            > callback, string iconGeometry)
        {
            // Per-call correlation id shared by the Start and End trace lines; if the delegate
            // throws, no End line is written, so a Start without a matching End id marks a failed
            // call.
            var id = Guid.NewGuid();
            // The metric is recorded before argument validation, so calls later rejected for a
            // null caption or callback are still counted; a new tag dictionary is built on every
            // call.
            BrarovoMetrics.RecordWithTags(
                nameof(AddButtonToPastOrderScreen),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // String.Format runs before Log.Trace is entered, so the message is built whatever the
            // log level; a null caption or iconGeometry formats as an empty string, and the
            // callback appears through its ToString.
            Log.Trace(String.Format(
                "Start method AddButtonToPastOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                plugin.Name, caption, callback, iconGeometry, id));
            // caption and callback are required, but iconGeometry is passed through unchecked and
            // may be null.
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The using block ensures the scope object from PreventDisposing is disposed even when
            // the delegate or AddResource throws, so the scope covers exactly the delegation and
            // wrapping steps.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
                // An explicit interface member can't be called by simple name, so this binds to
                // another member of this class named AddButtonToPastOrderScreen rather than
                // recursing into this method.
                var result = AddButtonToPastOrderScreen(caption, callback, iconGeometry);
                // The unwrapped registration goes to the plugin object before wrapping; the plugin
                // keeps the inner object while the caller only ever receives the wrapper built on
                // the next line.
                plugin.AddResource(result);
                // Wrapping happens after AddResource, so if AddResource throws, no wrapper is
                // created and the exception reaches the caller.
                var wrappedResult = new RemotableDisposable(result);
                Log.Trace(String.Format(
                    "End method AddButtonToPastOrderScreen from plugin “{0}” with {1} ({2})", plugin.Name, wrappedResult,
                    id));
                // Returning inside the using block still disposes the PreventDisposing scope after
                // the End trace is written.
                return wrappedResult;
            }
        }

        /// <summary>
        /// Registers a button for the products return screen; its callback gets the view manager,
        /// the cash session id and the cash register info, and unlike most Add methods here it
        /// takes no iconGeometry.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption,
            RemotableAction<(IViewManager viewManager, Guid cashSessionId, ICashRegisterInfo cashRegister)> callback)
        {
            // Correlates this call's Start and End trace lines.
            var id = Guid.NewGuid();
            // Counted under the AddButtonToProductsReturnScreen name before any validation can
            // fail.
            BrarovoMetrics.RecordWithTags(
                nameof(AddButtonToProductsReturnScreen),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(String.Format(
                "Start method AddButtonToProductsReturnScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})",
                plugin.Name, caption, callback, id));
            // Both arguments are required; a null value throws after the metric and Start trace
            // are already written.
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Same scope, delegate, AddResource and wrap sequence as the other Add methods; the
            // order matters because the plugin must receive the registration before the wrapper is
            // handed out.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
                // Binds to the class's own two-argument member of the same name.
                var result = AddButtonToProductsReturnScreen(caption, callback);
                plugin.AddResource(result);
                var wrappedResult = new RemotableDisposable(result);
                Log.Trace(String.Format(
                    "End method AddButtonToProductsReturnScreen from plugin “{0}” with {1} ({2})", plugin.Name,
                    wrappedResult, id));
                return wrappedResult;
            }
        }

        /// <summary>
        /// Registers a button for the order edit screen; the callback receives the order, an
        /// IOperationService and the view manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption,
            RemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)>
                callback, string iconGeometry)
        {
            // Per-call correlation Guid for the trace pair.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(AddButtonToOrderEditScreen),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // iconGeometry is logged but not validated; only caption and callback are checked
            // below.
            Log.Trace(String.Format(
                "Start method AddButtonToOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                plugin.Name, caption, callback, iconGeometry, id));
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The delegate, AddResource and wrap steps all run while the PreventDisposing scope is
            // open.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                // Resolves to the class's three-argument member, not to this interface
                // implementation.
                var result = AddButtonToOrderEditScreen(caption, callback, iconGeometry);
                plugin.AddResource(result);
                var wrappedResult = new RemotableDisposable(result);
                Log.Trace(String.Format("End method AddButtonToOrderEditScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name, wrappedResult, id));
                return wrappedResult;
            }
        }

        /// <summary>
        /// Registers a button for the documents screen; the callback's document type is the
        /// IDocument alias declared at the top, which points at the Documents namespace.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption,
            RemotableAction<(IDocument document, IViewManager viewManager)> callback, string iconGeometry)
        {
            // Correlation id for this call's traces.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(AddButtonToDocumentsScreen),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(String.Format(
                "Start method AddButtonToDocumentsScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                plugin.Name, caption, callback, iconGeometry, id));
            // A null caption or callback throws before PreventDisposing is entered, so no scope is
            // opened for rejected calls.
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
                // Delegates to the class member; the plugin then takes the raw result and the
                // caller gets the wrapper.
                var result = AddButtonToDocumentsScreen(caption, callback, iconGeometry);
                plugin.AddResource(result);
                var wrappedResult = new RemotableDisposable(result);
                Log.Trace(String.Format("End method AddButtonToDocumentsScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name, wrappedResult, id));
                return wrappedResult;
            }
        }

        (Guid buttonId, IDisposable unregister) IOperationServiceInternal.AddButtonToPaymentScreen(string caption,
            bool isChecked, bool isEnabled,
            RemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager,
                (Guid buttonId, string caption, bool isChecked, string iconGeometry) state)> callback,
            string iconGeometry)
        {
            // Unlike the plain Add methods, this one returns a tuple: the button id from the
            // delegate plus a wrapped unregister handle; the callback also receives the button's
            // current state tuple.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(AddButtonToPaymentScreen),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // Both booleans are logged with their actual values; only caption and callback are
            // validated below.
            Log.Trace(String.Format(
                "Start method AddButtonToPaymentScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})",
                plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, id));
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Opens the scope before deconstructing the delegate's tuple result.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
                // The delegate returns a (buttonId, registration) pair; the id is what later
                // UpdatePaymentScreenButtonState calls need to address this button.
                var (buttonId, registration) = AddButtonToPaymentScreen(caption,
                    isChecked, isEnabled, callback, iconGeometry);
                // Only the registration is given to the plugin; the Guid needs no cleanup.
                plugin.AddResource(registration);
                // Copies the id unchanged and wraps the registration, for example (id,
                // registration) becomes (id, RemotableDisposable(registration)).
                var (buttonId1, wrappedRegistration) = (buttonId, new RemotableDisposable(registration));
                // The tuple argument formats through ValueTuple.ToString as "(id, wrapper)".
                Log.Trace(String.Format("End method AddButtonToPaymentScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name, (buttonId1, wrappedRegistration), id));
                // Tuple element names are compile-time only; callers receive the same two values
                // in id-then-handle order.
                return (buttonId: buttonId1, unregister: wrappedRegistration);
            }
        }

        /// <summary>
        /// Registers an entry in the Windows service menu; the callback receives only the view
        /// manager, and no icon is taken.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption,
            RemotableAction<IViewManager> callback)
        {
            // Correlates Start and End trace lines for this call.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(AddButtonToWindowsServiceMenu),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(String.Format(
                "Start method AddButtonToWindowsServiceMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})",
                plugin.Name, caption, callback, id));
            // Both arguments are required, as in the other Add methods.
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
                // Binds to the class's two-argument member of the same name.
                var result = AddButtonToWindowsServiceMenu(caption, callback);
                plugin.AddResource(result);
                var wrappedResult = new RemotableDisposable(result);
                Log.Trace(String.Format("End method AddButtonToWindowsServiceMenu from plugin “{0}” with {1} ({2})",
                    plugin.Name, wrappedResult, id));
                return wrappedResult;
            }
        }

        (Guid buttonId, IDisposable unregister) IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption,
            bool isChecked, bool isEnabled,
            RemotableAction<(IViewManager viewManager,
                (Guid buttonId, string caption, bool isChecked, string iconGeometry) state)> callback,
            string iconGeometry)
        {
            // Deliveries screen variant of the stateful button: it returns the button id together
            // with a wrapped unregister handle, and its callback receives the view manager and the
            // state tuple.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(AddButtonToDeliveriesScreen),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // The Start trace is written before validation, so rejected calls still leave a trace
            // line.
            Log.Trace(String.Format(
                "Start method AddButtonToDeliveriesScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})",
                plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, id));
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The delegate, AddResource and wrap steps all run inside the PreventDisposing scope.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                // The returned id is the key later passed to UpdateDeliveriesScreenButtonState.
                var (buttonId, registration) = AddButtonToDeliveriesScreen(
                    caption, isChecked, isEnabled, callback, iconGeometry);
                // Only the registration is handed to the plugin object.
                plugin.AddResource(registration);
                // Pairs the unchanged id with a wrapper around the registration.
                var (buttonId1, wrappedRegistration) = (buttonId, new RemotableDisposable(registration));
                Log.Trace(String.Format("End method AddButtonToDeliveriesScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name, (buttonId1, wrappedRegistration), id));
                // Returns the id first and the handle second.
                return (buttonId: buttonId1, unregister: wrappedRegistration);
            }
        }

        /// <summary>
        /// Changes a previously added deliveries screen button; nothing is validated here, so a
        /// null caption or unknown id goes straight to the delegate.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, string caption, bool? isChecked,
            bool? isEnabled, string iconGeometry)
        {
            // Correlation id; without an End line a thrown delegate shows up as an unmatched
            // Start.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(UpdateDeliveriesScreenButtonState),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // Null nullable booleans and a null caption or icon all format as empty strings in
            // this trace.
            Log.Trace(String.Format(
                "Start method UpdateDeliveriesScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})",
                plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, id));
            // No registration is produced, so there is no AddResource or wrapping step, only the
            // scope around the delegate.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                // Arguments pass through unchanged, nullable booleans included, to the class
                // member.
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled,
                    iconGeometry);
                Log.Trace(String.Format("End method UpdateDeliveriesScreenButtonState from plugin “{0}” ({1})",
                    plugin.Name, id));
            }
        }

        /// <summary>
        /// Payment screen counterpart of the deliveries update; it takes the id returned by
        /// AddButtonToPaymentScreen and also skips argument validation.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked,
            bool? isEnabled, string iconGeometry)
        {
            // Per-call correlation id for the trace pair.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(UpdatePaymentScreenButtonState),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(String.Format(
                "Start method UpdatePaymentScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})",
                plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, id));
            // Only the delegation runs inside the scope; nothing is returned to the caller.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                // Binds to the class's own UpdatePaymentScreenButtonState with identical
                // arguments.
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled,
                    iconGeometry);
                Log.Trace(String.Format("End method UpdatePaymentScreenButtonState from plugin “{0}” ({1})",
                    plugin.Name, id));
            }
        }

        (Guid buttonId, IDisposable unregister) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(
            string caption, bool isChecked, bool isEnabled,
            RemotableAction<(IDeliveryOrder order, IOperationService operationService, IViewManager viewManager,
                (Guid buttonId, string caption, bool isChecked, string iconGeometry) state)> callback,
            string iconGeometry)
        {
            // Correlation id for the delivery order edit screen registration; that method returns
            // an id and handle pair like the payment and deliveries variants.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(AddButtonToDeliveryOrderEditScreen),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // All five inputs are logged before caption and callback are checked.
            Log.Trace(String.Format(
                "Start method AddButtonToDeliveryOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})",
                plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, id));
            if (caption == null)
            {
                throw new ArgumentNullException(nameof(caption));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The same scope, delegate, AddResource and wrap order applies here.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
                // The delegate's id is later used with UpdateDeliveryOrderEditScreenButtonState.
                var (buttonId, registration) = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled,
                    callback, iconGeometry);
                // The plugin receives the raw registration, not the wrapper.
                plugin.AddResource(registration);
                var (buttonId1, wrappedRegistration) = (buttonId, new RemotableDisposable(registration));
                Log.Trace(String.Format("End method AddButtonToDeliveryOrderEditScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name, (buttonId1, wrappedRegistration), id));
                // Returns the id first and the wrapped handle second.
                return (buttonId: buttonId1, unregister: wrappedRegistration);
            }
        }

        /// <summary>
        /// Updates a delivery order edit screen button by id; like the other Update methods it
        /// validates nothing and returns nothing.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption,
            bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            // Correlation id for this call's traces.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(UpdateDeliveryOrderEditScreenButtonState),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(String.Format(
                "Start method UpdateDeliveryOrderEditScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})",
                plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, id));
            // The scope encloses only the delegate call and the End trace.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
                // Passes the id and nullable state values through unchanged.
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled,
                    iconGeometry);
                Log.Trace(String.Format("End method UpdateDeliveryOrderEditScreenButtonState from plugin “{0}” ({1})",
                    plugin.Name, id));
            }
        }

        /// <summary>
        /// Adds a status bar item and returns a disposable wrapper for it; rank is a byte, so it
        /// can only range from 0 to 255, and widthRate is not range-checked here.
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            // Correlates the Start and End traces for this call.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(AddStatusBarInfo),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(String.Format(
                "Start method AddStatusBarInfo from plugin “{0}” with argument(s) text=\"{1}\" isError=\"{2}\" rank=\"{3}\" widthRate=\"{4}\" ({5})",
                plugin.Name, text, isError, rank, widthRate, id));
            // text is the only required argument; isError, rank and widthRate are value types and
            // can't be null.
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                // Delegates with all four values unchanged to the class member of the same name.
                var result = AddStatusBarInfo(text, isError, rank, widthRate);
                // The status bar registration goes to the plugin object, like button
                // registrations.
                plugin.AddResource(result);
                var wrappedResult = new RemotableDisposable(result);
                Log.Trace(String.Format("End method AddStatusBarInfo from plugin “{0}” with {1} ({2})", plugin.Name,
                    wrappedResult, id));
                return wrappedResult;
            }
        }

        /// <summary>
        /// Registers a rounding handler that maps an order to a decimal and returns a disposable
        /// wrapper for the registration.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IOrder, decimal> callback)
        {
            // Per-call correlation id for the trace pair.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(RegisterCustomRoundingHandler),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(String.Format(
                "Start method RegisterCustomRoundingHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})",
                plugin.Name, callback, id));
            // callback is the only argument and it is required.
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                // Binds to the class's own RegisterCustomRoundingHandler.
                var result = RegisterCustomRoundingHandler(callback);
                // The plugin receives the unwrapped handler registration before the caller gets
                // the wrapper.
                plugin.AddResource(result);
                var wrappedResult = new RemotableDisposable(result);
                Log.Trace(String.Format("End method RegisterCustomRoundingHandler from plugin “{0}” with {1} ({2})",
                    plugin.Name, wrappedResult, id));
                return wrappedResult;
            }
        }

        /// <summary>
        /// Registers a handler that receives a cash session id with a Document and returns a
        /// Document; the same metric, trace, check, scope and wrap sequence applies.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(
            RemotableFunc<(Guid cashSessionId, Document document), Document> callback)
        {
            // Correlation id shared by this call's Start and End traces.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                nameof(RegisterBeforeFormatDocumentHandler),
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V9Preview6"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(String.Format(
                "Start method RegisterBeforeFormatDocumentHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})",
                plugin.Name, callback, id));
            // A null callback throws after the metric and Start trace have been written.
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
                // Delegates to the class member; the plugin then takes the raw registration.
                var result = RegisterBeforeFormatDocumentHandler(callback);
                plugin.AddResource(result);
                var wrappedResult = new RemotableDisposable(result);
                Log.Trace(String.Format(
                    "End method RegisterBeforeFormatDocumentHandler from plugin “{0}” with {1} ({2})", plugin.Name,
                    wrappedResult, id));
                // The wrapper is returned, and the PreventDisposing scope is disposed when the
                // using block exits.
                return wrappedResult;
            }
        }

        #endregion
    }
}
