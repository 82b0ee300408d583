/*
 * Lets a plugin place buttons on several host screens and menus, and change the state of buttons
 * it has already placed. Each method follows the same steps. It records a tagged telemetry metric
 * for the calling plugin and writes a Trace start line when that level is on. It then checks the
 * required arguments. Inside a PreventDisposing scope, it calls the class's own method of the same
 * name, with the remote callback wrapped by RemotableCallbackHelper.InvokeRemotable. The ten add
 * methods register the returned disposable with the shared plugin field and give the caller a
 * RemotableDisposable around it, paired with a Guid in three of them, while the three update
 * methods return nothing.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Добавление кнопки в меню плагинов

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToPluginsMenu"/>
        System.IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(
            string caption,
            RemotingHelpers.IRemotableAction<(UI.IViewManager, IReceiptPrinter)> callback)
        {
            // The Trace check is read once and used for both the start and end lines. The end line
            // can therefore appear only when the start line was written, even if the log level
            // changes during the call. When Trace is off, none of the interpolated strings are
            // built.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID links a start line to its end line in the trace log, so a start id with no
            // matching end id marks a call that threw. When Trace is off, no GUID is generated,
            // because the id appears only inside Trace lines.
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before the argument checks, so calls that then fail with
            // ArgumentNullException are still counted. The tags are the fixed API version string
            // and the calling plugin's name and version.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_plugins_menu",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            // This branch runs before validation, so even a call with invalid arguments leaves a
            // start line.
            if (isTraceLogEnabled)
            {
                // Each argument is formatted with its ToString, and a null string interpolates as
                // empty text. A call with a null caption therefore logs caption="" just before the
                // exception below is thrown.
                Log.Trace(
                    $"Start method {nameof(AddButtonToPluginsMenu)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"({traceId})");
            }

            // Only caption and callback are required. A throw here happens after the metric and
            // the start line, so it leaves no end line and never enters the PreventDisposing
            // scope.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            // Checked second, so when both arguments are null the exception names caption.
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            // The scope returned by PreventDisposing covers the inner call, the resource
            // registration and the wrapping. It is disposed when the block exits, by return or by
            // exception.
            using (PreventDisposing())
            {
                // This line is logged at Debug level and does not depend on the Trace flag, so it
                // can appear when the Trace lines do not.
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddButtonToPluginsMenu));

                // This call binds to the class's own AddButtonToPluginsMenu and not back to this
                // explicit interface member, because explicit implementations cannot be called by
                // simple name, so it does not recurse. The remote callback is passed through
                // InvokeRemotable rather than handed over directly.
                var result = AddButtonToPluginsMenu(caption, Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                // The raw inner disposable is registered with the plugin. What the plugin holds is
                // the same object that the returned wrapper encloses.
                plugin.AddResource(result);
                // The caller receives a RemotableDisposable around the result, never the raw
                // object.
                var actualResult = new IxteMex.Api.Extensions.RemotableDisposable(result);

                // The end line is reached only on normal completion, and its text uses the
                // wrapper's ToString.
                if (isTraceLogEnabled)
                {
                    Log.Trace(
                        $"End method {nameof(AddButtonToPluginsMenu)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // Returning from inside the using block still disposes the PreventDisposing scope
                // once the value has been taken.
                return actualResult;
            }
        }

        #endregion

        #region Добавление кнопки на экран закрытого заказа

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToClosedOrderScreen"/>
        System.IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(
            string caption,
            RemotingHelpers.IRemotableAction<(UI.IViewManager, IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Device.ICashRegisterInfo)> callback,
            string iconGeometry)
        {
            // Follows the same steps as AddButtonToPluginsMenu, with an extra iconGeometry
            // argument. The callback's tuple carries a view manager, an order and cash register
            // information.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // Only the metric name changes from method to method; the tag set is the same
            // throughout the file.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_closed_order_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                // iconGeometry is logged but, unlike caption, never checked, so a null value is
                // logged as empty text and passed on unchanged.
                Log.Trace(
                    $"Start method {nameof(AddButtonToClosedOrderScreen)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // The same two required arguments as the other add methods, checked in the same order.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            // The inner call and registration run inside the scope, as in every method of the
            // file.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToClosedOrderScreen));

                // Arguments keep their order and iconGeometry goes last, untouched. Only the
                // callback is transformed before the call.
                var result = AddButtonToClosedOrderScreen(caption,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // As in the other add methods, the raw result is registered and only the wrapper
                // leaves this method.
                plugin.AddResource(result);
                var actualResult = new IxteMex.Api.Extensions.RemotableDisposable(result);

                if (isTraceLogEnabled)
                {
                    // Logged only when the call completed, paired with the start line by traceId.
                    Log.Trace(
                        $"End method {nameof(AddButtonToClosedOrderScreen)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // The scope is released after the wrapper is chosen as the return value.
                return actualResult;
            }
        }

        #endregion

        #region Добавление кнопки на экран просмотра прошедшего заказа

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToPastOrderScreen"/>
        System.IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(
            string caption,
            RemotingHelpers.IRemotableAction<(UI.IViewManager, IxteMex.Api.Data.Orders.PastOrder, IxteMex.Api.Data.Payments.OrganizationDetailsInfo)> callback,
            string iconGeometry)
        {
            // The same flow as AddButtonToClosedOrderScreen. Only the callback tuple differs: it
            // gives a PastOrder and OrganizationDetailsInfo instead of an order interface and cash
            // register information.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // Counted under its own metric name before any validation.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_past_order_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                Log.Trace(
                    $"Start method {nameof(AddButtonToPastOrderScreen)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // When both caption and callback are null, the exception names caption, because
            // caption is checked first.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            // Work inside this block is bracketed by the PreventDisposing scope, which is released
            // even if the inner call throws.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToPastOrderScreen));

                // Binds to the class's own method of the same name; the wrapped callback replaces
                // the remote one.
                var result = AddButtonToPastOrderScreen(caption,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // Registration happens before wrapping. If the inner call throws, nothing is
                // registered and no wrapper is created.
                plugin.AddResource(result);
                var actualResult = new IxteMex.Api.Extensions.RemotableDisposable(result);

                if (isTraceLogEnabled)
                {
                    Log.Trace(
                        $"End method {nameof(AddButtonToPastOrderScreen)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // The caller must dispose this wrapper to release the button through the remote
                // boundary, since it is the only handle returned.
                return actualResult;
            }
        }

        #endregion

        #region Добавление кнопки на экран возврата товаров

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToProductsReturnScreen"/>
        System.IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(
            string caption,
            RemotingHelpers.IRemotableAction<(UI.IViewManager, Guid, IxteMex.Api.Data.Device.ICashRegisterInfo)> callback)
        {
            // This method takes no iconGeometry, and its callback tuple includes a bare Guid in
            // place of an order object. Otherwise it follows the same steps as
            // AddButtonToPluginsMenu.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_products_return_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                Log.Trace(
                    $"Start method {nameof(AddButtonToProductsReturnScreen)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"({traceId})");
            }

            // Only caption and callback are required; there is no optional argument here.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToProductsReturnScreen));

                // Two arguments only: caption and the wrapped callback.
                var result = AddButtonToProductsReturnScreen(caption,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                // The raw result is registered with the plugin, and the wrapper built next is what
                // the caller sees.
                plugin.AddResource(result);
                var actualResult = new IxteMex.Api.Extensions.RemotableDisposable(result);

                if (isTraceLogEnabled)
                {
                    Log.Trace(
                        $"End method {nameof(AddButtonToProductsReturnScreen)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // Returns the wrapper and releases the scope.
                return actualResult;
            }
        }

        #endregion

        #region Добавление кнопки на экран редактирования заказов из закрытой смены

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToOrderEditScreen"/>
        System.IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(
            string caption,
            RemotingHelpers.IRemotableAction<(IxteMex.Api.Data.Orders.IOrder, IOperationService, UI.IViewManager)> callback,
            string iconGeometry)
        {
            // Here the callback tuple carries an IOperationService alongside the order and the
            // view manager; the registration and wrapping steps are unchanged.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_order_edit_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                // iconGeometry is logged, but it is not among the checked arguments.
                Log.Trace(
                    $"Start method {nameof(AddButtonToOrderEditScreen)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // Validation runs after the metric and the start line, as in the other add methods.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToOrderEditScreen));

                // iconGeometry is forwarded without a check and may be null.
                var result = AddButtonToOrderEditScreen(caption,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // As elsewhere, the plugin registers the inner disposable, not the wrapper.
                plugin.AddResource(result);
                var actualResult = new IxteMex.Api.Extensions.RemotableDisposable(result);

                if (isTraceLogEnabled)
                {
                    Log.Trace(
                        $"End method {nameof(AddButtonToOrderEditScreen)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // The wrapper is the only handle given back.
                return actualResult;
            }
        }

        #endregion

        #region Добавление кнопки на экран редактирования документов

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToDocumentsScreen"/>
        System.IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(
            string caption,
            RemotingHelpers.IRemotableAction<(IxteMex.Api.Data.Documents.IDocument, UI.IViewManager)> callback,
            string iconGeometry)
        {
            // The callback receives a document and a view manager. Argument handling, registration
            // and wrapping match the other single-result add methods.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_documents_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                Log.Trace(
                    $"Start method {nameof(AddButtonToDocumentsScreen)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // Only caption and callback are required here.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToDocumentsScreen));

                // Binds to the class's own same-named method with the wrapped callback;
                // iconGeometry is passed through untouched.
                var result = AddButtonToDocumentsScreen(caption,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                plugin.AddResource(result);
                // The wrapper encloses the same object just registered with the plugin.
                var actualResult = new IxteMex.Api.Extensions.RemotableDisposable(result);

                if (isTraceLogEnabled)
                {
                    Log.Trace(
                        $"End method {nameof(AddButtonToDocumentsScreen)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // Returns the wrapper and releases the scope.
                return actualResult;
            }
        }

        #endregion

        #region Добавление кнопки на экран оплаты заказа

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToPaymentScreen"/>
        (Guid, System.IDisposable) IOperationServiceInternal.AddButtonToPaymentScreen(
            string caption,
            bool isChecked,
            bool isEnabled,
            RemotingHelpers.IRemotableAction<(IxteMex.Api.Data.Orders.IOrder, IOperationService, UI.IViewManager, (Guid, string, bool, string))> callback,
            string iconGeometry)
        {
            // This is one of three add methods that take isChecked and isEnabled and return a
            // (Guid, IDisposable) pair. The two bools are logged and forwarded but need no check,
            // since they cannot be null.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_payment_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                // The bools interpolate as True or False through their ToString.
                Log.Trace(
                    $"Start method {nameof(AddButtonToPaymentScreen)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(isChecked)}=\"{isChecked}\" " +
                        $"{nameof(isEnabled)}=\"{isEnabled}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // As before, only caption and callback are checked; iconGeometry and the bools pass
            // unchecked.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToPaymentScreen));

                // The inner method returns a pair: Item1 is a Guid and Item2 the disposable.
                var result = AddButtonToPaymentScreen(caption, isChecked, isEnabled,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // Only Item2 is registered with the plugin; the Guid is a plain value and is not a
                // resource.
                plugin.AddResource(result.Item2);
                // The Guid passes through unchanged while Item2 is wrapped. For example, an inner
                // result (g, d) becomes (g, RemotableDisposable(d)), with d itself registered on
                // the plugin.
                var actualResult = (result.Item1, new IxteMex.Api.Extensions.RemotableDisposable(result.Item2));

                if (isTraceLogEnabled)
                {
                    // The pair interpolates through ValueTuple.ToString, producing text shaped
                    // like "(guid, wrapper)".
                    Log.Trace(
                        $"End method {nameof(AddButtonToPaymentScreen)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // The returned Guid has the same type as the buttonId taken by
                // UpdatePaymentScreenButtonState.
                return actualResult;
            }
        }

        #endregion

        #region Добавление кнопки в меню сервиса Windows

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToWindowsServiceMenu"/>
        System.IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(
            string caption,
            RemotingHelpers.IRemotableAction<UI.IViewManager> callback)
        {
            // The callback receives only a UI.IViewManager, not a tuple. Otherwise it is identical
            // to AddButtonToPluginsMenu, including the absence of iconGeometry.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_windows_service_menu",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                Log.Trace(
                    $"Start method {nameof(AddButtonToWindowsServiceMenu)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"({traceId})");
            }

            // The same two required arguments as the other add methods.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToWindowsServiceMenu));

                // Binds to the class's own method with the wrapped callback.
                var result = AddButtonToWindowsServiceMenu(caption,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                // The raw result is registered with the plugin before it is wrapped for the
                // caller.
                plugin.AddResource(result);
                var actualResult = new IxteMex.Api.Extensions.RemotableDisposable(result);

                if (isTraceLogEnabled)
                {
                    Log.Trace(
                        $"End method {nameof(AddButtonToWindowsServiceMenu)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // Returns the wrapper and releases the scope.
                return actualResult;
            }
        }

        #endregion

        #region Добавление кнопки на экран просмотра доставок

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToDeliveriesScreen"/>
        (Guid, System.IDisposable) IOperationServiceInternal.AddButtonToDeliveriesScreen(
            string caption,
            bool isChecked,
            bool isEnabled,
            RemotingHelpers.IRemotableAction<(UI.IViewManager, (Guid, string, bool, string))> callback,
            string iconGeometry)
        {
            // Returns a (Guid, IDisposable) pair like AddButtonToPaymentScreen. The callback tuple
            // pairs a view manager with a (Guid, string, bool, string) value.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_deliveries_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                // Logs all five arguments, including both bools, before any validation.
                Log.Trace(
                    $"Start method {nameof(AddButtonToDeliveriesScreen)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(isChecked)}=\"{isChecked}\" " +
                        $"{nameof(isEnabled)}=\"{isEnabled}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // Only caption and callback are checked; iconGeometry and the bools go through
            // unchecked.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToDeliveriesScreen));

                // The inner call returns the Guid and the disposable together.
                var result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // Only the disposable half is registered with the plugin.
                plugin.AddResource(result.Item2);
                // Item1 is returned as-is; Item2 is wrapped so that the caller holds a
                // RemotableDisposable.
                var actualResult = (result.Item1, new IxteMex.Api.Extensions.RemotableDisposable(result.Item2));

                if (isTraceLogEnabled)
                {
                    Log.Trace(
                        $"End method {nameof(AddButtonToDeliveriesScreen)} " +
                        $"from plugin “{plugin.Name}” with {actualResult} " +
                        $"({traceId})");
                }

                // The returned Guid has the same type as the buttonId taken by
                // UpdateDeliveriesScreenButtonState.
                return actualResult;
            }
        }

        #endregion

        #region Обновление состояния кнопки на экране просмотра доставок

        /// <summary>
        /// Passes on a state change for a deliveries-screen button. Every argument except buttonId
        /// is nullable, and none is checked here, so nulls reach the inner method as given. No
        /// resource is registered and nothing is returned.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(
            Guid buttonId,
            string? caption,
            bool? isChecked,
            bool? isEnabled,
            string? iconGeometry)
        {
            // The same telemetry and Trace steps as the add methods, under this method's own
            // metric name.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Counted before forwarding, so every call is recorded even if the inner method
            // throws.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.update_deliveries_screen_button_state",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                // A null nullable value interpolates as empty text. For example, isChecked="" in
                // this line means no value was passed for isChecked.
                Log.Trace(
                    $"Start method {nameof(UpdateDeliveriesScreenButtonState)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(buttonId)}=\"{buttonId}\" " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(isChecked)}=\"{isChecked}\" " +
                        $"{nameof(isEnabled)}=\"{isEnabled}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // The scope is still taken even though nothing is registered, so the inner call runs
            // inside it.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(UpdateDeliveriesScreenButtonState));

                // Binds to the class's own method of the same name rather than this explicit
                // implementation, and passes every argument through unchanged.
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

                if (isTraceLogEnabled)
                {
                    // The end line has no result to report, only the plugin name and the trace id.
                    Log.Trace(
                        $"End method {nameof(UpdateDeliveriesScreenButtonState)} " +
                            $"from plugin “{plugin.Name}” " +
                            $"({traceId})");
                }
            }
        }

        #endregion

        #region Обновление состояния кнопки на экране оплаты заказа

        /// <summary>
        /// The same shape as UpdateDeliveriesScreenButtonState, for the payment screen. Its
        /// buttonId has the same type as the Guid returned by AddButtonToPaymentScreen.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(
            Guid buttonId,
            string? caption,
            bool? isChecked,
            bool? isEnabled,
            string? iconGeometry)
        {
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Recorded under this method's own metric name, before any forwarding.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.update_payment_screen_button_state",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                // Logs buttonId and each nullable argument, with nulls shown as empty text.
                Log.Trace(
                    $"Start method {nameof(UpdatePaymentScreenButtonState)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(buttonId)}=\"{buttonId}\" " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(isChecked)}=\"{isChecked}\" " +
                        $"{nameof(isEnabled)}=\"{isEnabled}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // The inner update runs inside the PreventDisposing scope, like every other call in
            // the file.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(UpdatePaymentScreenButtonState));

                // No argument, nullable or not, is validated before this call.
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

                if (isTraceLogEnabled)
                {
                    // Written only after the inner update has returned normally.
                    Log.Trace(
                        $"End method {nameof(UpdatePaymentScreenButtonState)} " +
                            $"from plugin “{plugin.Name}” " +
                            $"({traceId})");
                }
            }
        }

        #endregion

        #region Добавление кнопки на экран редактирования заказа доставки

        /// <inheritdoc cref="IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen"/>
        (Guid, System.IDisposable) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(
            string caption,
            bool isChecked,
            bool isEnabled,
            RemotingHelpers.IRemotableAction<(IxteMex.Api.Data.Orders.IDeliveryOrder, IOperationService, UI.IViewManager, (Guid, string, bool, string))> callback,
            string iconGeometry)
        {
            // The third add method that returns a pair. Its callback tuple carries an
            // IDeliveryOrder, an IOperationService, a view manager and a (Guid, string, bool,
            // string) value.
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_delivery_order_edit_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                // Logs all arguments, with the bools shown as True or False.
                Log.Trace(
                    $"Start method {nameof(AddButtonToDeliveryOrderEditScreen)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(isChecked)}=\"{isChecked}\" " +
                        $"{nameof(isEnabled)}=\"{isEnabled}\" " +
                        $"{nameof(callback)}=\"{callback}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // Only caption and callback are checked, in that order.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(AddButtonToDeliveryOrderEditScreen));

                // Binds to the class's own same-named method; the bools and iconGeometry are
                // forwarded untouched.
                var result = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled,
                    Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // Registers only the disposable half of the inner result.
                plugin.AddResource(result.Item2);
                // The Guid is kept and the disposable is wrapped, the same transformation as in
                // AddButtonToPaymentScreen.
                var actualResult = (result.Item1, new IxteMex.Api.Extensions.RemotableDisposable(result.Item2));

                if (isTraceLogEnabled)
                {
                    Log.Trace(
                        $"End method {nameof(AddButtonToDeliveryOrderEditScreen)} " +
                            $"from plugin “{plugin.Name}” with {actualResult} " +
                            $"({traceId})");
                }

                // The Guid returned here has the same type as the buttonId taken by
                // UpdateDeliveryOrderEditScreenButtonState.
                return actualResult;
            }
        }

        #endregion

        #region Обновление состояния кнопки на экране редактирования заказа доставки

        /// <summary>
        /// Passes on a state change for a button on the delivery order edit screen. Its nullable
        /// arguments go through unchecked, and nothing is returned or registered.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(
            Guid buttonId,
            string? caption,
            bool? isChecked,
            bool? isEnabled,
            string? iconGeometry)
        {
            var isTraceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Recorded under this method's own metric name with the standard tag set.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.update_delivery_order_edit_screen_button_state",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceLogEnabled)
            {
                Log.Trace(
                    $"Start method {nameof(UpdateDeliveryOrderEditScreenButtonState)} " +
                        $"from plugin “{plugin.Name}” with argument(s) " +
                        $"{nameof(buttonId)}=\"{buttonId}\" " +
                        $"{nameof(caption)}=\"{caption}\" " +
                        $"{nameof(isChecked)}=\"{isChecked}\" " +
                        $"{nameof(isEnabled)}=\"{isEnabled}\" " +
                        $"{nameof(iconGeometry)}=\"{iconGeometry}\" " +
                        $"({traceId})");
            }

            // The scope is taken around the inner update, as in the other update methods.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(UpdateDeliveryOrderEditScreenButtonState));

                // Binds to the class's own method with the arguments unchanged.
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

                if (isTraceLogEnabled)
                {
                    // Marks completion for the traceId written in the start line.
                    Log.Trace(
                        $"End method {nameof(UpdateDeliveryOrderEditScreenButtonState)} " +
                        $"from plugin “{plugin.Name}” " +
                        $"({traceId})");
                }
            }
        }

        #endregion
    }
}
