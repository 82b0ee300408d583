#pragma warning disable 1591

namespace IxteMex.Api.V9Preview7
{

    using DataContexts;
    using Extensions;
    using UI;
    using System;
    using Brarovo.Framework.Common.Log;
    using Telemetry = Brarovo.Telemetry;

    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {

        /// <summary>
        /// <para>Добавляет кнопку на экран закрытого заказа.</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        /// <returns>Экземпляр для впоследствии удаления кнопки.</returns>
        System.IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Device.ICashRegisterInfo>> callback, string iconGeometry)
        {
            // The metric is recorded before any argument check, so a call that later throws
            // ArgumentNullException is still counted. Each call builds a new dictionary with three
            // tags. plugin.Name and plugin.Version are read here, so the plugin field has to be
            // set before any interface method is called, or this line throws before the arguments
            // are even looked at.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            // string.Format writes a null argument as empty text, so a null iconGeometry appears
            // as "iconGeometry= ", and callback appears through its ToString. The message is built
            // before Log.Trace is called, whatever log level is active.
            Log.Trace(string.Format("Start method AddButtonToClosedOrderScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));
            // Only caption and callback are checked. An empty caption passes, and iconGeometry may
            // be null and goes on unchanged to the inner call.
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            // The checks run before the guard is taken, so a rejected call never enters it. The
            // using block releases the guard on every exit, by return or by an exception from the
            // inner call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                // Inside an explicit interface implementation the simple name cannot bind back to
                // the interface member, so this resolves to the class's own
                // AddButtonToClosedOrderScreen and does not recurse.
                System.IDisposable __result = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);
                // Registration happens only after the inner call returns. If that call throws,
                // nothing is added to the plugin and the End trace is not written. The plugin gets
                // the original IDisposable, while the caller gets the wrapper built next, so the
                // two hold different references to the same underlying disposable.
                plugin.AddResource(__result);
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                // Concatenation calls the wrapper's ToString, so what the log shows depends on how
                // RemotableDisposable formats itself.
                Log.Trace("End method AddButtonToClosedOrderScreen with " + _result);
                // The wrapper already is an IDisposable, so it is returned with no conversion.
                return _result;
            }
        }

        /// <summary>
        /// <para>Добавляет кнопку на экран просмотра чека из архива.</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        /// <returns>Экземпляр для впоследствии удаления кнопки.</returns>
        System.IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, IxteMex.Api.Data.Orders.PastOrder, IxteMex.Api.Data.Payments.OrganizationDetailsInfo>> callback, string iconGeometry)
        {
            // The metric name is a string literal, not derived from the method, so renaming the
            // method leaves the counted name unchanged. This callback gets a tuple of view
            // manager, PastOrder and OrganizationDetailsInfo instead of an IOrder and
            // ICashRegisterInfo.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToPastOrderScreen", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method AddButtonToPastOrderScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));
            // A null caption or callback throws before the guard is taken or anything is
            // registered with the plugin.
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
                // Binds to the class's own member of this name. The interface method adds only the
                // metric, logging, checks and resource registration around it.
                System.IDisposable __result = AddButtonToPastOrderScreen(caption, callback, iconGeometry);
                // The plugin keeps the original object; the caller receives only the
                // RemotableDisposable that wraps it.
                plugin.AddResource(__result);
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                Log.Trace("End method AddButtonToPastOrderScreen with " + _result);
                return _result;
            }
        }

        /// <summary>
        /// <para>Добавляет кнопку на экран возврата блюд.</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <returns>Экземпляр для впоследствии удаления кнопки.</returns>
        System.IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, System.Guid, IxteMex.Api.Data.Device.ICashRegisterInfo>> callback)
        {
            // This method takes no iconGeometry, so the metric, trace and inner call carry only
            // caption and callback. Its callback tuple holds a Guid in the middle position instead
            // of an order object.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            // Two format items, {0} and {1}, match the two arguments. Adding a parameter means
            // extending both the format string and the argument list: a format index with no
            // matching argument makes string.Format throw FormatException, and an argument with no
            // index is silently left out of the log.
            Log.Trace(string.Format("Start method AddButtonToProductsReturnScreen with argument(s) caption={0} callback={1} ", caption, callback));
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            // Entered only after both checks pass.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
                // Forwarded with the same two arguments. An exception here skips registration and
                // the End trace, and the using block still releases the guard.
                System.IDisposable __result = AddButtonToProductsReturnScreen(caption, callback);
                plugin.AddResource(__result);
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                // Logged only on a normal return, so a missing End line in the trace points to an
                // exception in the inner call.
                Log.Trace("End method AddButtonToProductsReturnScreen with " + _result);
                return _result;
            }
        }

        /// <summary>
        /// <para>Добавляет кнопку на страницу редактирования заказа.</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        /// <returns>Экземпляр для впоследствии удаления кнопки.</returns>
        System.IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager>> callback, string iconGeometry)
        {
            // The literal "V9Preview7" is repeated in every method's tags, so a change of API
            // version tag has to be made in each method separately.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method AddButtonToOrderEditScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));
            // ArgumentNullException is given the parameter name as a string literal, so it has to
            // be kept in step with the parameter if the parameter is renamed.
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                // The order edit screen callback receives the order, an IOperationService and the
                // view manager, in that order within the tuple.
                System.IDisposable __result = AddButtonToOrderEditScreen(caption, callback, iconGeometry);
                // The disposable is registered with the plugin before it is wrapped, so the
                // registration exists even if the caller drops the returned wrapper.
                plugin.AddResource(__result);
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                Log.Trace("End method AddButtonToOrderEditScreen with " + _result);
                return _result;
            }
        }

        /// <summary>
        /// <para>Добавляет кнопку на страницу редактирования документов.</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        /// <returns>Экземпляр для впоследствии удаления кнопки.</returns>
        System.IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.UI.IViewManager>> callback, string iconGeometry)
        {
            // Same sequence as the other button methods. The documents-screen callback receives a
            // two-item tuple of IDocument and view manager.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToDocumentsScreen", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method AddButtonToDocumentsScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
                // An exception from this call propagates unchanged to the caller after the guard
                // is released.
                System.IDisposable __result = AddButtonToDocumentsScreen(caption, callback, iconGeometry);
                plugin.AddResource(__result);
                // Each call creates its own wrapper and registration, so adding two buttons with
                // the same caption gives two separate entries. Nothing here detects duplicates.
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                Log.Trace("End method AddButtonToDocumentsScreen with " + _result);
                return _result;
            }
        }

        /// <summary>
        /// <para>Добавляет кнопку на экран оплаты.</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="isChecked">Признак отжатой/вдавленной кнопки.</param>
        /// <param name="isEnabled">Признак доступности кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        /// <returns>Кортеж со значениями: идентификатор новой кнопки, объект для последующего удаления кнопки.</returns>
        System.ValueTuple<System.Guid, System.IDisposable> IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager, System.ValueTuple<System.Guid, string, bool, string>>> callback, string iconGeometry)
        {
            // Unlike the plain button methods, this returns a Guid together with the disposable.
            // That Guid is the buttonId that UpdatePaymentScreenButtonState takes later.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            // isChecked and isEnabled are bools and are logged as True or False. Being value
            // types, they need no null check.
            Log.Trace(string.Format("Start method AddButtonToPaymentScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
                // The inner member returns a (Guid, IDisposable) pair. Only Item2 is a resource;
                // Item1 is passed through to the caller unchanged.
                System.ValueTuple<System.Guid, System.IDisposable> __result = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // Only the disposable half of the pair is registered with the plugin.
                plugin.AddResource(__result.Item2);
                // A tuple typed with RemotableDisposable is built first so that the End trace
                // shows the wrapper. ValueTuple.ToString formats it as "(id, wrapper)".
                System.ValueTuple<System.Guid, IxteMex.Api.Extensions.RemotableDisposable> _result = new System.ValueTuple<System.Guid, IxteMex.Api.Extensions.RemotableDisposable>(__result.Item1, new IxteMex.Api.Extensions.RemotableDisposable(__result.Item2));
                Log.Trace("End method AddButtonToPaymentScreen with " + _result);
                // The pair is rebuilt as (Guid, IDisposable) to match the declared return type.
                // The caller gets the inner member's Guid and the same wrapper instance that was
                // traced.
                return new System.ValueTuple<System.Guid, System.IDisposable>(_result.Item1, _result.Item2);
            }
        }

        /// <summary>
        /// <para>Добавляет кнопку в служебное меню Windows-службы. При нажатии на кнопку будет запущен экземпляр плагина-GUI в контексте Windows-службы.</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <returns>Экземпляр для впоследствии удаления кнопки.</returns>
        System.IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<IxteMex.Api.UI.IViewManager> callback)
        {
            // The Windows-service menu callback takes the view manager alone, not a tuple.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method AddButtonToWindowsServiceMenu with argument(s) caption={0} callback={1} ", caption, callback));
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
                // Forwarded with caption and callback only; this method has no icon parameter.
                System.IDisposable __result = AddButtonToWindowsServiceMenu(caption, callback);
                // Registered with the plugin in the same way as the screen buttons.
                plugin.AddResource(__result);
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                Log.Trace("End method AddButtonToWindowsServiceMenu with " + _result);
                return _result;
            }
        }

        /// <summary>
        /// <para>Добавляет кнопку на экран Доставки и на экран оплаты доставки.</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="isChecked">Признак отжатой/вдавленной кнопки.</param>
        /// <param name="isEnabled">Признак доступности кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        /// <returns>Кортеж со значениями: идентификатор новой кнопки, объект для последующего удаления кнопки.</returns>
        System.ValueTuple<System.Guid, System.IDisposable> IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, System.ValueTuple<System.Guid, string, bool, string>>> callback, string iconGeometry)
        {
            // Same shape as the payment-screen method. The returned Guid is the buttonId that
            // UpdateDeliveriesScreenButtonState expects.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method AddButtonToDeliveriesScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));
            // isChecked, isEnabled and iconGeometry are not checked and are forwarded as given.
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                // The inner member decides the Guid; this method neither creates nor checks it.
                System.ValueTuple<System.Guid, System.IDisposable> __result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // Only Item2 goes to the plugin, as in the payment-screen method.
                plugin.AddResource(__result.Item2);
                System.ValueTuple<System.Guid, IxteMex.Api.Extensions.RemotableDisposable> _result = new System.ValueTuple<System.Guid, IxteMex.Api.Extensions.RemotableDisposable>(__result.Item1, new IxteMex.Api.Extensions.RemotableDisposable(__result.Item2));
                Log.Trace("End method AddButtonToDeliveriesScreen with " + _result);
                // Rebuilt to the declared (Guid, IDisposable) type; the caller needs the Guid for
                // later state updates.
                return new System.ValueTuple<System.Guid, System.IDisposable>(_result.Item1, _result.Item2);
            }
        }

        /// <summary>
        /// <para>Обновляет состояние кнопки на экрана Доставки и на экране оплаты доставки.</para>
        /// </summary>
        /// <param name="buttonId">Идентификатор кнопки.</param>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="isChecked">Признак отжатой/вдавленной кнопки.</param>
        /// <param name="isEnabled">Признак доступности кнопки.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(System.Guid buttonId, string caption, System.Nullable<bool> isChecked, System.Nullable<bool> isEnabled, string iconGeometry)
        {
            // Update methods do no argument checks. buttonId may be Guid.Empty, caption and
            // iconGeometry may be null, and the nullable flags may have no value. All of these are
            // forwarded as received, and the inner member decides what they mean.
            Telemetry.BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            // A Nullable<bool> with no value formats as empty text, so an unset isChecked appears
            // in the trace as "isChecked= ".
            Log.Trace(string.Format("Start method UpdateDeliveriesScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));
            // The guard is taken here too, even though this method returns and registers nothing.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                // There is no return value, so there is no AddResource call and no wrapper. An
                // update adds nothing to the plugin's resources.
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                // Reached only if the inner call returns normally.
                Log.Trace("End method UpdateDeliveriesScreenButtonState");
            }
        }

        /// <summary>
        /// <para>Обновляет состояние кнопки на экране оплаты.</para>
        /// </summary>
        /// <param name="buttonId">Идентификатор кнопки.</param>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="isChecked">Признак отжатой/вдавленной кнопки.</param>
        /// <param name="isEnabled">Признак доступности кнопки.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(System.Guid buttonId, string caption, System.Nullable<bool> isChecked, System.Nullable<bool> isEnabled, string iconGeometry)
        {
            // Mirrors the deliveries update for the payment screen. buttonId is the Guid that
            // AddButtonToPaymentScreen returned.
            Telemetry.BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method UpdatePaymentScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                // Forwarded unchanged, including null caption or iconGeometry and unset flags.
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdatePaymentScreenButtonState");
            }
        }

        /// <summary>
        /// <para>Добавляет кнопку на страницу редактирования заказа на доставку.</para>
        /// <para>Обратите внимание: переданные в обработчик контрол UI и колбэк могут быть null</para>
        /// </summary>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="isChecked">Признак отжатой/вдавленной кнопки.</param>
        /// <param name="isEnabled">Признак доступности кнопки.</param>
        /// <param name="callback">Обработчик нажатия на кнопку.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        /// <returns>Кортеж со значениями: идентификатор новой кнопки, объект для последующего удаления кнопки.</returns>
        System.ValueTuple<System.Guid, System.IDisposable> IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.Data.Orders.IDeliveryOrder, IOperationService, IxteMex.Api.UI.IViewManager, System.ValueTuple<System.Guid, string, bool, string>>> callback, string iconGeometry)
        {
            // The summary's note about null values concerns what the handler is given when the
            // button is pressed. The caption and callback passed in here must still be non-null.
            Telemetry.BrarovoMetrics.RecordWithTags("AddButtonToDeliveryOrderEditScreen", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method AddButtonToDeliveryOrderEditScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));
            if (caption == null)
            {
                throw new System.ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
                // The callback tuple here carries an IDeliveryOrder rather than an IOrder.
                // Otherwise the call matches the payment and deliveries variants.
                System.ValueTuple<System.Guid, System.IDisposable> __result = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // The disposable half is registered with the plugin; the Guid is only returned.
                plugin.AddResource(__result.Item2);
                System.ValueTuple<System.Guid, IxteMex.Api.Extensions.RemotableDisposable> _result = new System.ValueTuple<System.Guid, IxteMex.Api.Extensions.RemotableDisposable>(__result.Item1, new IxteMex.Api.Extensions.RemotableDisposable(__result.Item2));
                Log.Trace("End method AddButtonToDeliveryOrderEditScreen with " + _result);
                // The returned Guid is the buttonId for UpdateDeliveryOrderEditScreenButtonState.
                return new System.ValueTuple<System.Guid, System.IDisposable>(_result.Item1, _result.Item2);
            }
        }

        /// <summary>
        /// <para>Обновляет состояние кнопки на странице редактирования заказа на доставку.</para>
        /// </summary>
        /// <param name="buttonId">Идентификатор кнопки.</param>
        /// <param name="caption">Текст кнопки.</param>
        /// <param name="isChecked">Признак отжатой/вдавленной кнопки.</param>
        /// <param name="isEnabled">Признак доступности кнопки.</param>
        /// <param name="iconGeometry">Гометрия иконки кнопки, задается в формате ресурсов XAML XPS.</param>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(System.Guid buttonId, string caption, System.Nullable<bool> isChecked, System.Nullable<bool> isEnabled, string iconGeometry)
        {
            // No checks, as in the other Update methods. Whatever buttonId the caller passes,
            // including one that no add call returned, goes to the inner member.
            Telemetry.BrarovoMetrics.RecordWithTags("UpdateDeliveryOrderEditScreenButtonState", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method UpdateDeliveryOrderEditScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
                // Any exception from the inner call propagates after the guard is released, and
                // the End trace is skipped.
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdateDeliveryOrderEditScreenButtonState");
            }
        }

        /// <summary>
        /// <para>Добавляет блок с информацией на статус-бар FrontOffice.</para>
        /// </summary>
        /// <param name="text">Текст блока.</param>
        /// <param name="isError">Признак отображения блока как ошибки.</param>
        /// <param name="rank">Важность сообщения.</param>
        /// <param name="widthRate">Процент заполнения статус-бара, максимальное значение &gt;= 1.0</param>
        /// <returns>Экземпляр для впоследствии удаления блока.</returns>
        System.IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            // Only text is checked. isError, rank and widthRate are value types forwarded without
            // range checks, so a widthRate of 0, a negative value or NaN reaches the inner member
            // as given. rank is a byte, so its type alone limits it to 0 through 255.
            Telemetry.BrarovoMetrics.RecordWithTags("AddStatusBarInfo", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            // Numbers are formatted with the current culture, so a widthRate of 0.5 may appear as
            // "0,5" in the trace.
            Log.Trace(string.Format("Start method AddStatusBarInfo with argument(s) text={0} isError={1} rank={2} widthRate={3} ", text, isError, rank, widthRate));
            // An empty string passes this check; only null is rejected.
            if (text == null)
            {
                throw new System.ArgumentNullException("text");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                System.IDisposable __result = AddStatusBarInfo(text, isError, rank, widthRate);
                // The status-bar block is registered with the plugin like the buttons. Disposing
                // the returned wrapper is the caller's way to remove it.
                plugin.AddResource(__result);
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                Log.Trace("End method AddStatusBarInfo with " + _result);
                return _result;
            }
        }

        /// <summary>
        /// <para>Регистрирует в системе обработчик округления для блюд в заказе.</para>
        /// </summary>
        /// <param name="callback">Обработчик округления блюд в заказе.</param>
        /// <returns>Экземпляр для впоследствии очистки обработчика.</returns>
        System.IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.Data.Orders.IOrder, decimal> callback)
        {
            // The rounding handler is a RemotableFunc mapping an IOrder to a decimal. This method
            // only checks that it is non-null and hands it on; it never invokes it.
            Telemetry.BrarovoMetrics.RecordWithTags("RegisterCustomRoundingHandler", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method RegisterCustomRoundingHandler with argument(s) callback={0} ", callback));
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                // Each call creates its own registration and disposable. Calling this twice gives
                // two registrations, and nothing here replaces or looks for an earlier one.
                System.IDisposable __result = RegisterCustomRoundingHandler(callback);
                // Registered with the plugin before wrapping, as with the buttons.
                plugin.AddResource(__result);
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                Log.Trace("End method RegisterCustomRoundingHandler with " + _result);
                return _result;
            }
        }

        /// <summary>
        /// <para>Регистрирует в системе обработчик перед печатью документов.</para>
        /// </summary>
        /// <param name="callback">Обработчик события перед печатью документов.</param>
        /// <returns>Экземпляр для впоследствии очистки обработчика.</returns>
        System.IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(IxteMex.Api.RemotingHelpers.RemotableFunc<System.ValueTuple<System.Guid, IxteMex.Api.Data.Print.Document>, IxteMex.Api.Data.Print.Document> callback)
        {
            // The before-format handler maps a (Guid, Document) pair to a Document. Like the
            // rounding handler, it is only forwarded here, not invoked.
            Telemetry.BrarovoMetrics.RecordWithTags("RegisterBeforeFormatDocumentHandler", new System.Collections.Generic.Dictionary<string, object> { ["ApiVersion"] = "V9Preview7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
            Log.Trace(string.Format("Start method RegisterBeforeFormatDocumentHandler with argument(s) callback={0} ", callback));
            if (callback == null)
            {
                throw new System.ArgumentNullException("callback");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
                // The callback goes to the class's own member unchanged; that member decides when
                // it runs.
                System.IDisposable __result = RegisterBeforeFormatDocumentHandler(callback);
                // If the inner call throws, no registration is added and the exception reaches the
                // caller.
                plugin.AddResource(__result);
                IxteMex.Api.Extensions.RemotableDisposable _result = new IxteMex.Api.Extensions.RemotableDisposable(__result);
                Log.Trace("End method RegisterBeforeFormatDocumentHandler with " + _result);
                // The caller receives the wrapper, not the object the plugin registered.
                return _result;
            }
        }
    }
}

#pragma warning restore 1591
