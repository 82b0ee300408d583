/*
 * Declares the hardware, device and scales editing events of the static Events hub. Each event is
 * identified by a key field. Subscribers attach through AddHandler, or through AddPreviewHandler
 * for the internal Preview variants, always under the event's key. The On* methods raise an event
 * by passing that key, the event name as a string, the sender and an argument object to RaiseEvent
 * or RaiseRoutedEvent. Events that carry a model (IHardwareListInfo, DeviceItem or
 * IChangeModelInfo) have three raise overloads: one wraps the model in ModelEventArgs<T>, one
 * forwards RoutedEventArgs through RaiseRoutedEvent<T>, and one passes RoutedEventArgsEmpty.
 * Events without a model take RoutedEventArgs directly.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

namespace IxteMex.Common.Ui.MvcFramework {
    public static partial class Events {
        #region BuyChequeTypeClick
        /// <summary>
        /// Internal preview subscription under BuyChequeTypeClickKey; handlers are typed for plain
        /// RoutedEventArgs, and because the event is internal, only code in this assembly can
        /// attach them.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBuyChequeTypeClick {
            add { AddPreviewHandler(BuyChequeTypeClickKey, value); }
            remove { RemovePreviewHandler(BuyChequeTypeClickKey, value); }
        }

        #endregion
        #region HardwareEdit

        /// <summary>
        /// Wraps the given list entry in ModelEventArgs&lt;IHardwareListInfo&gt;, which is the
        /// argument type HardwareEdit subscribers are declared with. The entry is passed through as
        /// given, with no null check in this method.
        /// </summary>
        public static void OnHardwareEdit(object sender, IHardwareListInfo e) {
            RaiseEvent(HardwareEditKey, "HardwareEdit", sender, new ModelEventArgs<IHardwareListInfo>(e));
        }

        /// <summary>
        /// Has the (object, RoutedEventArgs) shape of a WPF routed handler, so it can be attached
        /// directly to a control event. The type argument IHardwareListInfo matches the
        /// ModelEventArgs&lt;IHardwareListInfo&gt; that HardwareEdit handlers expect.
        /// </summary>
        public static void OnHardwareEdit(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IHardwareListInfo>(HardwareEditKey, "HardwareEdit", sender, e);
        }

        /// <summary>
        /// Sender-only form. RaiseEvent receives RoutedEventArgsEmpty rather than a
        /// ModelEventArgs&lt;IHardwareListInfo&gt;, so no hardware entry travels with this call.
        /// </summary>
        public static void OnHardwareEdit(object sender) {
            RaiseEvent(HardwareEditKey, "HardwareEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for HardwareEdit. Add and remove both go through HardwareEditKey,
        /// the same key that all three OnHardwareEdit overloads raise with, so a handler must be
        /// registered under that key to be reached by them.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IHardwareListInfo>> HardwareEdit {
            add { AddHandler(HardwareEditKey, value); }
            remove { RemoveHandler(HardwareEditKey, value); }
        }

        /// <summary>
        /// Preview list for the same HardwareEditKey, with the same handler type as the public
        /// event, so preview handlers receive the same ModelEventArgs&lt;IHardwareListInfo&gt;
        /// shape.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IHardwareListInfo>> PreviewHardwareEdit {
            add { AddPreviewHandler(HardwareEditKey, value); }
            remove { RemovePreviewHandler(HardwareEditKey, value); }
        }

        #endregion
        #region HardwareStartStop

        /// <summary>
        /// Same pattern as HardwareEdit, but under HardwareStartStopKey. A list entry passed here
        /// is wrapped in ModelEventArgs&lt;IHardwareListInfo&gt;, which is what HardwareStartStop
        /// subscribers are typed for.
        /// </summary>
        public static void OnHardwareStartStop(object sender, IHardwareListInfo e) {
            RaiseEvent(HardwareStartStopKey, "HardwareStartStop", sender, new ModelEventArgs<IHardwareListInfo>(e));
        }

        /// <summary>
        /// Routed path for start/stop. RaiseRoutedEvent is given IHardwareListInfo as the model
        /// type, so a control's routed handler can forward straight here without building model
        /// args first.
        /// </summary>
        public static void OnHardwareStartStop(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IHardwareListInfo>(HardwareStartStopKey, "HardwareStartStop", sender, e);
        }

        /// <summary>
        /// No entry and no UI arguments are supplied; RoutedEventArgsEmpty is the argument object
        /// handed to RaiseEvent.
        /// </summary>
        public static void OnHardwareStartStop(object sender) {
            RaiseEvent(HardwareStartStopKey, "HardwareStartStop", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by HardwareStartStopKey, the key shared with the three raise
        /// overloads above and with the preview event below.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IHardwareListInfo>> HardwareStartStop {
            add { AddHandler(HardwareStartStopKey, value); }
            remove { RemoveHandler(HardwareStartStopKey, value); }
        }

        /// <summary>
        /// Internal preview registration under HardwareStartStopKey, with the same delegate type as
        /// the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IHardwareListInfo>> PreviewHardwareStartStop {
            add { AddPreviewHandler(HardwareStartStopKey, value); }
            remove { RemovePreviewHandler(HardwareStartStopKey, value); }
        }

        #endregion
        #region HardwareTest

        /// <summary>
        /// Raises HardwareTest under HardwareTestKey, with the list entry wrapped in
        /// ModelEventArgs&lt;IHardwareListInfo&gt;, the same model type that edit and start/stop
        /// use.
        /// </summary>
        public static void OnHardwareTest(object sender, IHardwareListInfo e) {
            RaiseEvent(HardwareTestKey, "HardwareTest", sender, new ModelEventArgs<IHardwareListInfo>(e));
        }

        /// <summary>
        /// Routed form of HardwareTest. The IHardwareListInfo type argument has to stay in step
        /// with the handler type declared on the HardwareTest event further down.
        /// </summary>
        public static void OnHardwareTest(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IHardwareListInfo>(HardwareTestKey, "HardwareTest", sender, e);
        }

        /// <summary>
        /// Sender-only raise under HardwareTestKey that passes RoutedEventArgsEmpty instead of a
        /// model.
        /// </summary>
        public static void OnHardwareTest(object sender) {
            RaiseEvent(HardwareTestKey, "HardwareTest", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public HardwareTest subscription; add and remove both target HardwareTestKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IHardwareListInfo>> HardwareTest {
            add { AddHandler(HardwareTestKey, value); }
            remove { RemoveHandler(HardwareTestKey, value); }
        }

        /// <summary>
        /// Internal preview handlers for HardwareTestKey, typed like the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IHardwareListInfo>> PreviewHardwareTest {
            add { AddPreviewHandler(HardwareTestKey, value); }
            remove { RemovePreviewHandler(HardwareTestKey, value); }
        }

        #endregion
        #region HardwareEditSave

        /// <summary>
        /// HardwareEditSave carries a DeviceItem from the hardware data namespace rather than an
        /// IHardwareListInfo entry. The device passed in is wrapped in
        /// ModelEventArgs&lt;DeviceItem&gt; for subscribers.
        /// </summary>
        public static void OnHardwareEditSave(object sender, DeviceItem e) {
            RaiseEvent(HardwareEditSaveKey, "HardwareEditSave", sender, new ModelEventArgs<DeviceItem>(e));
        }

        /// <summary>
        /// RaiseRoutedEvent&lt;DeviceItem&gt; ties the routed path to the DeviceItem model type of
        /// HardwareEditSave. Using IHardwareListInfo here would not match that event's
        /// ModelEventArgs&lt;DeviceItem&gt; handler type.
        /// </summary>
        public static void OnHardwareEditSave(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<DeviceItem>(HardwareEditSaveKey, "HardwareEditSave", sender, e);
        }

        /// <summary>
        /// Sender-only save raise under HardwareEditSaveKey; RoutedEventArgsEmpty goes in place of
        /// a DeviceItem model.
        /// </summary>
        public static void OnHardwareEditSave(object sender) {
            RaiseEvent(HardwareEditSaveKey, "HardwareEditSave", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public save subscription; handlers get ModelEventArgs&lt;DeviceItem&gt;, keyed by
        /// HardwareEditSaveKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<DeviceItem>> HardwareEditSave {
            add { AddHandler(HardwareEditSaveKey, value); }
            remove { RemoveHandler(HardwareEditSaveKey, value); }
        }

        /// <summary>
        /// Preview registration under HardwareEditSaveKey, sharing the DeviceItem argument type
        /// with the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<DeviceItem>> PreviewHardwareEditSave {
            add { AddPreviewHandler(HardwareEditSaveKey, value); }
            remove { RemovePreviewHandler(HardwareEditSaveKey, value); }
        }

        #endregion
        #region HardwareDeviceAdd

        /// <summary>
        /// HardwareDeviceAdd carries no model: the caller's RoutedEventArgs is forwarded unchanged
        /// to RaiseEvent, matching the EventHandler&lt;RoutedEventArgs&gt; type of its subscribers.
        /// </summary>
        public static void OnHardwareDeviceAdd(object sender, RoutedEventArgs e) {
            RaiseEvent(HardwareDeviceAddKey, "HardwareDeviceAdd", sender, e);
        }

        /// <summary>
        /// Sender-only add, raised with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnHardwareDeviceAdd(object sender) {
            RaiseEvent(HardwareDeviceAddKey, "HardwareDeviceAdd", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public add subscription keyed by HardwareDeviceAddKey; handlers receive RoutedEventArgs,
        /// not a device model.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> HardwareDeviceAdd {
            add { AddHandler(HardwareDeviceAddKey, value); }
            remove { RemoveHandler(HardwareDeviceAddKey, value); }
        }

        /// <summary>
        /// Internal preview registration for HardwareDeviceAddKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewHardwareDeviceAdd {
            add { AddPreviewHandler(HardwareDeviceAddKey, value); }
            remove { RemovePreviewHandler(HardwareDeviceAddKey, value); }
        }

        #endregion
        #region ScalesEditSaveClick

        /// <summary>
        /// Save click for the scales editor. Only the sender and routed args are passed, so a
        /// handler that needs the edited values has to obtain them some other way, for example from
        /// the sender.
        /// </summary>
        public static void OnScalesEditSaveClick(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditSaveClickKey, "ScalesEditSaveClick", sender, e);
        }

        /// <summary>
        /// Sender-only click, raised with RoutedEventArgsEmpty under ScalesEditSaveClickKey.
        /// </summary>
        public static void OnScalesEditSaveClick(object sender) {
            RaiseEvent(ScalesEditSaveClickKey, "ScalesEditSaveClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under ScalesEditSaveClickKey, typed for RoutedEventArgs.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ScalesEditSaveClick {
            add { AddHandler(ScalesEditSaveClickKey, value); }
            remove { RemoveHandler(ScalesEditSaveClickKey, value); }
        }

        /// <summary>
        /// Preview registration under ScalesEditSaveClickKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditSaveClick {
            add { AddPreviewHandler(ScalesEditSaveClickKey, value); }
            remove { RemovePreviewHandler(ScalesEditSaveClickKey, value); }
        }

        #endregion
        #region ExternalScalesEditSaveClick

        /// <summary>
        /// Raised under ExternalScalesEditSaveClickKey, a separate field from
        /// ScalesEditSaveClickKey, with its own name string. Its subscribers attach through
        /// ExternalScalesEditSaveClick rather than ScalesEditSaveClick.
        /// </summary>
        public static void OnExternalScalesEditSaveClick(object sender, RoutedEventArgs e) {
            RaiseEvent(ExternalScalesEditSaveClickKey, "ExternalScalesEditSaveClick", sender, e);
        }

        /// <summary>
        /// Sender-only external scales save click, raised with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnExternalScalesEditSaveClick(object sender) {
            RaiseEvent(ExternalScalesEditSaveClickKey, "ExternalScalesEditSaveClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by ExternalScalesEditSaveClickKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ExternalScalesEditSaveClick {
            add { AddHandler(ExternalScalesEditSaveClickKey, value); }
            remove { RemoveHandler(ExternalScalesEditSaveClickKey, value); }
        }

        /// <summary>
        /// Internal preview registration for ExternalScalesEditSaveClickKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewExternalScalesEditSaveClick {
            add { AddPreviewHandler(ExternalScalesEditSaveClickKey, value); }
            remove { RemovePreviewHandler(ExternalScalesEditSaveClickKey, value); }
        }

        #endregion
        #region PrinterEditSaveClick

        /// <summary>
        /// Printer save click follows the model-less click shape: the given RoutedEventArgs is
        /// forwarded under PrinterEditSaveClickKey.
        /// </summary>
        public static void OnPrinterEditSaveClick(object sender, RoutedEventArgs e) {
            RaiseEvent(PrinterEditSaveClickKey, "PrinterEditSaveClick", sender, e);
        }

        /// <summary>
        /// Sender-only printer save click, raised with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPrinterEditSaveClick(object sender) {
            RaiseEvent(PrinterEditSaveClickKey, "PrinterEditSaveClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public printer save subscription; add and remove share PrinterEditSaveClickKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditSaveClick {
            add { AddHandler(PrinterEditSaveClickKey, value); }
            remove { RemoveHandler(PrinterEditSaveClickKey, value); }
        }

        /// <summary>
        /// Preview registration for PrinterEditSaveClickKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditSaveClick {
            add { AddPreviewHandler(PrinterEditSaveClickKey, value); }
            remove { RemovePreviewHandler(PrinterEditSaveClickKey, value); }
        }

        #endregion
        #region CashRegisterEditSaveClick

        /// <summary>
        /// Cash register save click, forwarded with its RoutedEventArgs under
        /// CashRegisterEditSaveClickKey.
        /// </summary>
        public static void OnCashRegisterEditSaveClick(object sender, RoutedEventArgs e) {
            RaiseEvent(CashRegisterEditSaveClickKey, "CashRegisterEditSaveClick", sender, e);
        }

        /// <summary>
        /// Sender-only cash register save click, raised with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnCashRegisterEditSaveClick(object sender) {
            RaiseEvent(CashRegisterEditSaveClickKey, "CashRegisterEditSaveClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by CashRegisterEditSaveClickKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditSaveClick {
            add { AddHandler(CashRegisterEditSaveClickKey, value); }
            remove { RemoveHandler(CashRegisterEditSaveClickKey, value); }
        }

        /// <summary>
        /// Internal preview registration for CashRegisterEditSaveClickKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditSaveClick {
            add { AddPreviewHandler(CashRegisterEditSaveClickKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditSaveClickKey, value); }
        }

        #endregion
        #region HardwareChangeModel

        /// <summary>
        /// HardwareChangeModel carries an IChangeModelInfo, wrapped in
        /// ModelEventArgs&lt;IChangeModelInfo&gt;. HardwareChangeModelClick further down uses a
        /// separate key and carries only RoutedEventArgs.
        /// </summary>
        public static void OnHardwareChangeModel(object sender, IChangeModelInfo e) {
            RaiseEvent(HardwareChangeModelKey, "HardwareChangeModel", sender, new ModelEventArgs<IChangeModelInfo>(e));
        }

        /// <summary>
        /// Routed form of HardwareChangeModel; the IChangeModelInfo type argument matches the
        /// handler type of this event.
        /// </summary>
        public static void OnHardwareChangeModel(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IChangeModelInfo>(HardwareChangeModelKey, "HardwareChangeModel", sender, e);
        }

        /// <summary>
        /// Sender-only raise under HardwareChangeModelKey, passing RoutedEventArgsEmpty with no
        /// IChangeModelInfo.
        /// </summary>
        public static void OnHardwareChangeModel(object sender) {
            RaiseEvent(HardwareChangeModelKey, "HardwareChangeModel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for HardwareChangeModel; handlers are typed for
        /// ModelEventArgs&lt;IChangeModelInfo&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IChangeModelInfo>> HardwareChangeModel {
            add { AddHandler(HardwareChangeModelKey, value); }
            remove { RemoveHandler(HardwareChangeModelKey, value); }
        }

        /// <summary>
        /// Preview registration under HardwareChangeModelKey, typed like the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IChangeModelInfo>> PreviewHardwareChangeModel {
            add { AddPreviewHandler(HardwareChangeModelKey, value); }
            remove { RemovePreviewHandler(HardwareChangeModelKey, value); }
        }

        #endregion

        #region HardwareChangeModelClick

        /// <summary>
        /// Click counterpart of HardwareChangeModel, under its own key HardwareChangeModelClickKey.
        /// It forwards the RoutedEventArgs without any model.
        /// </summary>
        public static void OnHardwareChangeModelClick(object sender, RoutedEventArgs e) {
            RaiseEvent(HardwareChangeModelClickKey, "HardwareChangeModelClick", sender, e);
        }

        /// <summary>
        /// Sender-only change-model click, raised with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnHardwareChangeModelClick(object sender) {
            RaiseEvent(HardwareChangeModelClickKey, "HardwareChangeModelClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by HardwareChangeModelClickKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> HardwareChangeModelClick {
            add { AddHandler(HardwareChangeModelClickKey, value); }
            remove { RemoveHandler(HardwareChangeModelClickKey, value); }
        }

        /// <summary>
        /// Internal preview registration for HardwareChangeModelClickKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewHardwareChangeModelClick {
            add { AddPreviewHandler(HardwareChangeModelClickKey, value); }
            remove { RemovePreviewHandler(HardwareChangeModelClickKey, value); }
        }

        #endregion

        #region HardwareDeviceRemove

        /// <summary>
        /// HardwareDeviceRemove carries a DeviceItem wrapped in ModelEventArgs&lt;DeviceItem&gt;,
        /// the same payload type as HardwareEditSave but under HardwareDeviceRemoveKey.
        /// </summary>
        public static void OnHardwareDeviceRemove(object sender, DeviceItem e) {
            RaiseEvent(HardwareDeviceRemoveKey, "HardwareDeviceRemove", sender, new ModelEventArgs<DeviceItem>(e));
        }

        /// <summary>
        /// Routed form of device removal; RaiseRoutedEvent is given DeviceItem as the model type,
        /// in line with the event's handler type.
        /// </summary>
        public static void OnHardwareDeviceRemove(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<DeviceItem>(HardwareDeviceRemoveKey, "HardwareDeviceRemove", sender, e);
        }

        /// <summary>
        /// Sender-only removal raise; RoutedEventArgsEmpty is passed and no DeviceItem.
        /// </summary>
        public static void OnHardwareDeviceRemove(object sender) {
            RaiseEvent(HardwareDeviceRemoveKey, "HardwareDeviceRemove", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public removal subscription; handlers receive ModelEventArgs&lt;DeviceItem&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<DeviceItem>> HardwareDeviceRemove {
            add { AddHandler(HardwareDeviceRemoveKey, value); }
            remove { RemoveHandler(HardwareDeviceRemoveKey, value); }
        }

        /// <summary>
        /// Preview registration under HardwareDeviceRemoveKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<DeviceItem>> PreviewHardwareDeviceRemove {
            add { AddPreviewHandler(HardwareDeviceRemoveKey, value); }
            remove { RemovePreviewHandler(HardwareDeviceRemoveKey, value); }
        }

        #endregion

        #region HardwareDeviceRemoveClick

        /// <summary>
        /// Remove click has no model. Of the two removal events, only HardwareDeviceRemove carries
        /// a DeviceItem; this one forwards RoutedEventArgs.
        /// </summary>
        public static void OnHardwareDeviceRemoveClick(object sender, RoutedEventArgs e) {
            RaiseEvent(HardwareDeviceRemoveClickKey, "HardwareDeviceRemoveClick", sender, e);
        }

        /// <summary>
        /// Sender-only remove click, raised with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnHardwareDeviceRemoveClick(object sender) {
            RaiseEvent(HardwareDeviceRemoveClickKey, "HardwareDeviceRemoveClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by HardwareDeviceRemoveClickKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> HardwareDeviceRemoveClick {
            add { AddHandler(HardwareDeviceRemoveClickKey, value); }
            remove { RemoveHandler(HardwareDeviceRemoveClickKey, value); }
        }

        /// <summary>
        /// Internal preview registration for HardwareDeviceRemoveClickKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewHardwareDeviceRemoveClick {
            add { AddPreviewHandler(HardwareDeviceRemoveClickKey, value); }
            remove { RemovePreviewHandler(HardwareDeviceRemoveClickKey, value); }
        }

        #endregion
        #region ScalesEditBaud

        /// <summary>
        /// The ScalesEdit* setting events from here on share one shape: a RoutedEventArgs overload
        /// and a sender-only overload, each under its own key and name string, with no model
        /// payload.
        /// </summary>
        public static void OnScalesEditBaud(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditBaudKey, "ScalesEditBaud", sender, e);
        }

        /// <summary>
        /// Sender-only ScalesEditBaud raise, passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnScalesEditBaud(object sender) {
            RaiseEvent(ScalesEditBaudKey, "ScalesEditBaud", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by ScalesEditBaudKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ScalesEditBaud {
            add { AddHandler(ScalesEditBaudKey, value); }
            remove { RemoveHandler(ScalesEditBaudKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditBaud {
            add { AddPreviewHandler(ScalesEditBaudKey, value); }
            remove { RemovePreviewHandler(ScalesEditBaudKey, value); }
        }

        #endregion
        #region ScalesEditDescriptionWidth

        /// <summary>
        /// Forwards the routed args under ScalesEditDescriptionWidthKey; the name string matches
        /// the event name, as it does in every block of this class.
        /// </summary>
        public static void OnScalesEditDescriptionWidth(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditDescriptionWidthKey, "ScalesEditDescriptionWidth", sender, e);
        }

        /// <summary>
        /// Sender-only ScalesEditDescriptionWidth raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnScalesEditDescriptionWidth(object sender) {
            RaiseEvent(ScalesEditDescriptionWidthKey, "ScalesEditDescriptionWidth", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditDescriptionWidth {
            add { AddHandler(ScalesEditDescriptionWidthKey, value); }
            remove { RemoveHandler(ScalesEditDescriptionWidthKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditDescriptionWidth {
            add { AddPreviewHandler(ScalesEditDescriptionWidthKey, value); }
            remove { RemovePreviewHandler(ScalesEditDescriptionWidthKey, value); }
        }

        #endregion
        #region ScalesEditDriverType

        /// <summary>
        /// Forwards routed args under ScalesEditDriverTypeKey, without a model.
        /// </summary>
        public static void OnScalesEditDriverType(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditDriverTypeKey, "ScalesEditDriverType", sender, e);
        }

        public static void OnScalesEditDriverType(object sender) {
            RaiseEvent(ScalesEditDriverTypeKey, "ScalesEditDriverType", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditDriverType {
            add { AddHandler(ScalesEditDriverTypeKey, value); }
            remove { RemoveHandler(ScalesEditDriverTypeKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditDriverType {
            add { AddPreviewHandler(ScalesEditDriverTypeKey, value); }
            remove { RemovePreviewHandler(ScalesEditDriverTypeKey, value); }
        }

        #endregion
        #region ScalesEditLocalUpd

        /// <summary>
        /// ScalesEditLocalUpd raise. The name is used exactly as it stands in both the key field
        /// and the string literal.
        /// </summary>
        public static void OnScalesEditLocalUpd(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditLocalUpdKey, "ScalesEditLocalUpd", sender, e);
        }

        public static void OnScalesEditLocalUpd(object sender) {
            RaiseEvent(ScalesEditLocalUpdKey, "ScalesEditLocalUpd", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditLocalUpd {
            add { AddHandler(ScalesEditLocalUpdKey, value); }
            remove { RemoveHandler(ScalesEditLocalUpdKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditLocalUpd {
            add { AddPreviewHandler(ScalesEditLocalUpdKey, value); }
            remove { RemovePreviewHandler(ScalesEditLocalUpdKey, value); }
        }

        #endregion
        #region ScalesEditPortNumber

        /// <summary>
        /// Port number setting event, forwarded under ScalesEditPortNumberKey.
        /// </summary>
        public static void OnScalesEditPortNumber(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditPortNumberKey, "ScalesEditPortNumber", sender, e);
        }

        public static void OnScalesEditPortNumber(object sender) {
            RaiseEvent(ScalesEditPortNumberKey, "ScalesEditPortNumber", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditPortNumber {
            add { AddHandler(ScalesEditPortNumberKey, value); }
            remove { RemoveHandler(ScalesEditPortNumberKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditPortNumber {
            add { AddPreviewHandler(ScalesEditPortNumberKey, value); }
            remove { RemovePreviewHandler(ScalesEditPortNumberKey, value); }
        }

        #endregion
        #region ScalesEditPortTimeout

        /// <summary>
        /// Port timeout setting event, forwarded under ScalesEditPortTimeoutKey.
        /// </summary>
        public static void OnScalesEditPortTimeout(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditPortTimeoutKey, "ScalesEditPortTimeout", sender, e);
        }

        public static void OnScalesEditPortTimeout(object sender) {
            RaiseEvent(ScalesEditPortTimeoutKey, "ScalesEditPortTimeout", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditPortTimeout {
            add { AddHandler(ScalesEditPortTimeoutKey, value); }
            remove { RemoveHandler(ScalesEditPortTimeoutKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditPortTimeout {
            add { AddPreviewHandler(ScalesEditPortTimeoutKey, value); }
            remove { RemovePreviewHandler(ScalesEditPortTimeoutKey, value); }
        }

        #endregion
        #region ScalesEditPriceFormat

        /// <summary>
        /// Price format setting event, forwarded under ScalesEditPriceFormatKey.
        /// </summary>
        public static void OnScalesEditPriceFormat(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditPriceFormatKey, "ScalesEditPriceFormat", sender, e);
        }

        public static void OnScalesEditPriceFormat(object sender) {
            RaiseEvent(ScalesEditPriceFormatKey, "ScalesEditPriceFormat", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditPriceFormat {
            add { AddHandler(ScalesEditPriceFormatKey, value); }
            remove { RemoveHandler(ScalesEditPriceFormatKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditPriceFormat {
            add { AddPreviewHandler(ScalesEditPriceFormatKey, value); }
            remove { RemovePreviewHandler(ScalesEditPriceFormatKey, value); }
        }

        #endregion
        #region ScalesEditPortType

        /// <summary>
        /// Port type setting event, forwarded under ScalesEditPortTypeKey.
        /// </summary>
        public static void OnScalesEditPortType(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditPortTypeKey, "ScalesEditPortType", sender, e);
        }

        public static void OnScalesEditPortType(object sender) {
            RaiseEvent(ScalesEditPortTypeKey, "ScalesEditPortType", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditPortType {
            add { AddHandler(ScalesEditPortTypeKey, value); }
            remove { RemoveHandler(ScalesEditPortTypeKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditPortType {
            add { AddPreviewHandler(ScalesEditPortTypeKey, value); }
            remove { RemovePreviewHandler(ScalesEditPortTypeKey, value); }
        }

        #endregion
        #region ScalesEditRemoteTcp

        /// <summary>
        /// ScalesEditRemoteTcp raise, forwarding the routed args under its own key.
        /// </summary>
        public static void OnScalesEditRemoteTcp(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditRemoteTcpKey, "ScalesEditRemoteTcp", sender, e);
        }

        public static void OnScalesEditRemoteTcp(object sender) {
            RaiseEvent(ScalesEditRemoteTcpKey, "ScalesEditRemoteTcp", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditRemoteTcp {
            add { AddHandler(ScalesEditRemoteTcpKey, value); }
            remove { RemoveHandler(ScalesEditRemoteTcpKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditRemoteTcp {
            add { AddPreviewHandler(ScalesEditRemoteTcpKey, value); }
            remove { RemovePreviewHandler(ScalesEditRemoteTcpKey, value); }
        }

        #endregion
        #region ScalesEditRemoteUpd

        /// <summary>
        /// ScalesEditRemoteUpd raise, under a separate key from ScalesEditLocalUpd.
        /// </summary>
        public static void OnScalesEditRemoteUpd(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditRemoteUpdKey, "ScalesEditRemoteUpd", sender, e);
        }

        public static void OnScalesEditRemoteUpd(object sender) {
            RaiseEvent(ScalesEditRemoteUpdKey, "ScalesEditRemoteUpd", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ScalesEditRemoteUpd {
            add { AddHandler(ScalesEditRemoteUpdKey, value); }
            remove { RemoveHandler(ScalesEditRemoteUpdKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditRemoteUpd {
            add { AddPreviewHandler(ScalesEditRemoteUpdKey, value); }
            remove { RemovePreviewHandler(ScalesEditRemoteUpdKey, value); }
        }

        #endregion
        #region ScalesEditTerminal

        /// <summary>
        /// ScalesEditTerminal raise with the caller's routed args under ScalesEditTerminalKey; in
        /// this class it has raise methods but no add/remove event accessors.
        /// </summary>
        public static void OnScalesEditTerminal(object sender, RoutedEventArgs e) {
            RaiseEvent(ScalesEditTerminalKey, "ScalesEditTerminal", sender, e);
        }

        /// <summary>
        /// Sender-only ScalesEditTerminal raise, passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnScalesEditTerminal(object sender) {
            RaiseEvent(ScalesEditTerminalKey, "ScalesEditTerminal", sender, RoutedEventArgsEmpty);
        }
        #endregion
    }
}
