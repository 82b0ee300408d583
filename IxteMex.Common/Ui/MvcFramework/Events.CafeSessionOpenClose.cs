/*
 * Declares a set of named, process-wide static events for the mark-scanning, session open/close,
 * terminal-lock and product-search screens, and gives callers methods to raise them. Each event
 * name has one key that ties together its raise methods, its public event and its internal Preview
 * event. Subscriptions go to AddHandler or AddPreviewHandler under that key instead of to a
 * delegate field, and each raise call hands the key, a string equal to the event's name, the
 * sender and the arguments to RaiseEvent or RaiseRoutedEvent. Most events take an overload that
 * accepts RoutedEventArgs and an overload that accepts only a sender.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;
using Brarovo.Framework.Common.Barcodes;

namespace IxteMex.Common.Ui.MvcFramework {
    public static partial class Events {
        /// <summary>
        /// This event has a single raise method, with no sender-only form, so callers must always
        /// build the argument object themselves. That object pairs an IBarcode with a bool, and it
        /// goes to RaiseEvent unchanged.
        /// </summary>
        public static void OnBelarusMarkBarcodeScanned(object sender, Brarovo.Framework.Common.EventArgsWithResult<IBarcode, bool> e) { 
            RaiseEvent(BelarusMarkBarcodeScannedKey, "BelarusMarkBarcodeScanned", sender, e);
        }

        /// <summary>
        /// The add and remove accessors keep no delegate of their own. Storage and removal are
        /// handled by AddHandler and RemoveHandler under BelarusMarkBarcodeScannedKey, so any
        /// handler registered here is looked up by that key when OnBelarusMarkBarcodeScanned raises
        /// the event.
        /// </summary>
        public static event EventHandler<Brarovo.Framework.Common.EventArgsWithResult<IBarcode, bool>> BelarusMarkBarcodeScanned {
            add { AddHandler(BelarusMarkBarcodeScannedKey, value); }
            remove { RemoveHandler(BelarusMarkBarcodeScannedKey, value); }
        }

        /// <summary>
        /// Being internal, this Preview variant can be subscribed only from inside this assembly.
        /// It uses the same key as the public event but different registration methods, so the two
        /// subscriber lists stay apart while still referring to one event.
        /// </summary>
        internal static event EventHandler<Brarovo.Framework.Common.EventArgsWithResult<IBarcode, bool>> PreviewBelarusMarkBarcodeScanned {
            add { AddPreviewHandler(BelarusMarkBarcodeScannedKey, value); }
            remove { RemovePreviewHandler(BelarusMarkBarcodeScannedKey, value); }
        }

        /// <summary>
        /// The (object, RoutedEventArgs) signature fits the WPF RoutedEventHandler shape, so this
        /// method can be attached directly to a control event, such as button.Click +=
        /// Events.OnMarkPackagingAmountPlus. The event args the control supplies are then forwarded
        /// unchanged.
        /// </summary>
        public static void OnMarkPackagingAmountPlus(object sender, RoutedEventArgs e) { 
            RaiseEvent(MarkPackagingAmountPlusKey, "MarkPackagingAmountPlus", sender, e);
        }

        /// <summary>
        /// Use this from code that has no routed event at hand. It calls the same RaiseEvent with
        /// the same key and name as the two-argument form, but passes RoutedEventArgsEmpty instead
        /// of constructing new arguments for each call.
        /// </summary>
        public static void OnMarkPackagingAmountPlus(object sender) {
            RaiseEvent(MarkPackagingAmountPlusKey, "MarkPackagingAmountPlus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Renaming this event means also changing the "MarkPackagingAmountPlus" string in both
        /// raise methods. The string is typed separately from the member name and is not checked by
        /// the compiler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MarkPackagingAmountPlus {
            add { AddHandler(MarkPackagingAmountPlusKey, value); }
            remove { RemoveHandler(MarkPackagingAmountPlusKey, value); }
        }

        /// <summary>
        /// The Preview event is registered under MarkPackagingAmountPlusKey, like the public one.
        /// If that key's value ever changed, both events would move with it.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMarkPackagingAmountPlus {
            add { AddPreviewHandler(MarkPackagingAmountPlusKey, value); }
            remove { RemovePreviewHandler(MarkPackagingAmountPlusKey, value); }
        }

        /// <summary>
        /// This mirrors the Plus pair but uses its own MarkPackagingAmountMinusKey. A handler
        /// attached to one of the two events is therefore never registered under the other's key.
        /// </summary>
        public static void OnMarkPackagingAmountMinus(object sender, RoutedEventArgs e) { 
            RaiseEvent(MarkPackagingAmountMinusKey, "MarkPackagingAmountMinus", sender, e);
        }

        /// <summary>
        /// The sender-only overload passes RoutedEventArgsEmpty, just as the Plus and the other
        /// parameterless forms do. Handlers that need the routed source or Handled flag from a real
        /// WPF event get neither here.
        /// </summary>
        public static void OnMarkPackagingAmountMinus(object sender) {
            RaiseEvent(MarkPackagingAmountMinusKey, "MarkPackagingAmountMinus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The handler type is EventHandler&lt;RoutedEventArgs&gt;, so a subscriber receives either
        /// forwarded WPF args or RoutedEventArgsEmpty, depending on which raise overload the caller
        /// used.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MarkPackagingAmountMinus {
            add { AddHandler(MarkPackagingAmountMinusKey, value); }
            remove { RemoveHandler(MarkPackagingAmountMinusKey, value); }
        }

        /// <summary>
        /// This is internal like the other Preview events in this class, so code outside the
        /// assembly sees only the public MarkPackagingAmountMinus event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMarkPackagingAmountMinus {
            add { AddPreviewHandler(MarkPackagingAmountMinusKey, value); }
            remove { RemovePreviewHandler(MarkPackagingAmountMinusKey, value); }
        }

        /// <summary>
        /// The key, the name string and the argument pass-through follow the same pattern as the
        /// mark-amount raise methods above. Only the key and the string "MarkInfoClear" set this
        /// event apart.
        /// </summary>
        public static void OnMarkInfoClear(object sender, RoutedEventArgs e) { 
            RaiseEvent(MarkInfoClearKey, "MarkInfoClear", sender, e);
        }

        /// <summary>
        /// Both OnMarkInfoClear overloads reach the same key. A subscriber cannot tell which one
        /// was used, other than by comparing e with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnMarkInfoClear(object sender) {
            RaiseEvent(MarkInfoClearKey, "MarkInfoClear", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Removal goes through RemoveHandler with the same key used to add, so an unsubscribe must
        /// pass the same delegate that was subscribed in order to match it.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MarkInfoClear {
            add { AddHandler(MarkInfoClearKey, value); }
            remove { RemoveHandler(MarkInfoClearKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewMarkInfoClear {
            add { AddPreviewHandler(MarkInfoClearKey, value); }
            remove { RemovePreviewHandler(MarkInfoClearKey, value); }
        }

        /// <summary>
        /// This forwards the caller's routed args under SetMarkManuallyKey. The caller's own e
        /// object reaches the subscribers unchanged.
        /// </summary>
        public static void OnSetMarkManually(object sender, RoutedEventArgs e) { 
            RaiseEvent(SetMarkManuallyKey, "SetMarkManually", sender, e);
        }

        /// <summary>
        /// This is the parameterless raise for SetMarkManually, for code-driven triggers rather
        /// than control events.
        /// </summary>
        public static void OnSetMarkManually(object sender) {
            RaiseEvent(SetMarkManuallyKey, "SetMarkManually", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> SetMarkManually {
            add { AddHandler(SetMarkManuallyKey, value); }
            remove { RemoveHandler(SetMarkManuallyKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewSetMarkManually {
            add { AddPreviewHandler(SetMarkManuallyKey, value); }
            remove { RemovePreviewHandler(SetMarkManuallyKey, value); }
        }

        /// <summary>
        /// This raises SkipMarkScan with the caller's args. Like every raise method in this class,
        /// it returns void, so any outcome must be reported through the args object or elsewhere.
        /// </summary>
        public static void OnSkipMarkScan(object sender, RoutedEventArgs e) { 
            RaiseEvent(SkipMarkScanKey, "SkipMarkScan", sender, e);
        }

        /// <summary>
        /// This is the sender-only raise for SkipMarkScan and supplies RoutedEventArgsEmpty.
        /// </summary>
        public static void OnSkipMarkScan(object sender) {
            RaiseEvent(SkipMarkScanKey, "SkipMarkScan", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> SkipMarkScan {
            add { AddHandler(SkipMarkScanKey, value); }
            remove { RemoveHandler(SkipMarkScanKey, value); }
        }

        /// <summary>
        /// The Preview registration shares SkipMarkScanKey with the public SkipMarkScan event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSkipMarkScan {
            add { AddPreviewHandler(SkipMarkScanKey, value); }
            remove { RemovePreviewHandler(SkipMarkScanKey, value); }
        }

        /// <summary>
        /// Although its name reads like a query, this is declared like the other notifications: it
        /// returns void and carries plain RoutedEventArgs. Any answer would have to travel by other
        /// means.
        /// </summary>
        public static void OnCanChangePackagingAmount(object sender, RoutedEventArgs e) { 
            RaiseEvent(CanChangePackagingAmountKey, "CanChangePackagingAmount", sender, e);
        }

        /// <summary>
        /// The sender-only form of CanChangePackagingAmount takes the same key and name as the
        /// overload above.
        /// </summary>
        public static void OnCanChangePackagingAmount(object sender) {
            RaiseEvent(CanChangePackagingAmountKey, "CanChangePackagingAmount", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CanChangePackagingAmount {
            add { AddHandler(CanChangePackagingAmountKey, value); }
            remove { RemoveHandler(CanChangePackagingAmountKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCanChangePackagingAmount {
            add { AddPreviewHandler(CanChangePackagingAmountKey, value); }
            remove { RemovePreviewHandler(CanChangePackagingAmountKey, value); }
        }

        /// <summary>
        /// This raises FrontStatusCopyToClipboard with the routed args from the triggering control.
        /// The method itself does no clipboard work; it only passes the event on.
        /// </summary>
        public static void OnFrontStatusCopyToClipboard(object sender, RoutedEventArgs e) { 
            RaiseEvent(FrontStatusCopyToClipboardKey, "FrontStatusCopyToClipboard", sender, e);
        }

        /// <summary>
        /// This is the parameterless raise for FrontStatusCopyToClipboard.
        /// </summary>
        public static void OnFrontStatusCopyToClipboard(object sender) {
            RaiseEvent(FrontStatusCopyToClipboardKey, "FrontStatusCopyToClipboard", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> FrontStatusCopyToClipboard {
            add { AddHandler(FrontStatusCopyToClipboardKey, value); }
            remove { RemoveHandler(FrontStatusCopyToClipboardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewFrontStatusCopyToClipboard {
            add { AddPreviewHandler(FrontStatusCopyToClipboardKey, value); }
            remove { RemovePreviewHandler(FrontStatusCopyToClipboardKey, value); }
        }

        /// <summary>
        /// EmergencySessionClose is raised through the same RaiseEvent path as the ordinary
        /// navigation events. It gets no special arguments or return value.
        /// </summary>
        public static void OnEmergencySessionClose(object sender, RoutedEventArgs e) { 
            RaiseEvent(EmergencySessionCloseKey, "EmergencySessionClose", sender, e);
        }

        /// <summary>
        /// The sender-only form lets non-UI code trigger EmergencySessionClose without building
        /// RoutedEventArgs.
        /// </summary>
        public static void OnEmergencySessionClose(object sender) {
            RaiseEvent(EmergencySessionCloseKey, "EmergencySessionClose", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> EmergencySessionClose {
            add { AddHandler(EmergencySessionCloseKey, value); }
            remove { RemoveHandler(EmergencySessionCloseKey, value); }
        }

        /// <summary>
        /// Internal Preview registration for EmergencySessionClose, under the shared key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEmergencySessionClose {
            add { AddPreviewHandler(EmergencySessionCloseKey, value); }
            remove { RemovePreviewHandler(EmergencySessionCloseKey, value); }
        }

        /// <summary>
        /// This forwards routed args under RefreshManualLocksResetTerminalsListKey. The name string
        /// must stay identical to the event member name, which is long and easy to mistype.
        /// </summary>
        public static void OnRefreshManualLocksResetTerminalsList(object sender, RoutedEventArgs e) { 
            RaiseEvent(RefreshManualLocksResetTerminalsListKey, "RefreshManualLocksResetTerminalsList", sender, e);
        }

        /// <summary>
        /// This is the parameterless raise for RefreshManualLocksResetTerminalsList.
        /// </summary>
        public static void OnRefreshManualLocksResetTerminalsList(object sender) {
            RaiseEvent(RefreshManualLocksResetTerminalsListKey, "RefreshManualLocksResetTerminalsList", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> RefreshManualLocksResetTerminalsList {
            add { AddHandler(RefreshManualLocksResetTerminalsListKey, value); }
            remove { RemoveHandler(RefreshManualLocksResetTerminalsListKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewRefreshManualLocksResetTerminalsList {
            add { AddPreviewHandler(RefreshManualLocksResetTerminalsListKey, value); }
            remove { RemovePreviewHandler(RefreshManualLocksResetTerminalsListKey, value); }
        }

        /// <summary>
        /// This overload takes the model itself and wraps it in a new
        /// ModelEventArgs&lt;ITerminalLocksModel&gt;, which matches the handler type of
        /// ResetTerminalLocks. Calling OnResetTerminalLocks(sender, null) does not compile, because
        /// a null literal fits both this overload and the RoutedEventArgs one.
        /// </summary>
        public static void OnResetTerminalLocks(object sender, ITerminalLocksModel e) { 
            RaiseEvent(ResetTerminalLocksKey, "ResetTerminalLocks", sender, new ModelEventArgs<ITerminalLocksModel>(e));
        }

        /// <summary>
        /// Instead of wrapping anything, this passes the routed args to RaiseRoutedEvent with
        /// ITerminalLocksModel as the type argument. That matches the
        /// ModelEventArgs&lt;ITerminalLocksModel&gt; type that subscribers to this event declare.
        /// </summary>
        public static void OnResetTerminalLocks(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ITerminalLocksModel>(ResetTerminalLocksKey, "ResetTerminalLocks", sender, e);
        }

        /// <summary>
        /// Unlike the two overloads above, this one sends RoutedEventArgsEmpty and no model at all,
        /// through plain RaiseEvent.
        /// </summary>
        public static void OnResetTerminalLocks(object sender) {
            RaiseEvent(ResetTerminalLocksKey, "ResetTerminalLocks", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers receive ModelEventArgs&lt;ITerminalLocksModel&gt; rather than
        /// RoutedEventArgs, because the event carries the terminal-lock model that the model
        /// overload wraps.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITerminalLocksModel>> ResetTerminalLocks {
            add { AddHandler(ResetTerminalLocksKey, value); }
            remove { RemoveHandler(ResetTerminalLocksKey, value); }
        }

        /// <summary>
        /// The Preview handlers take the same ModelEventArgs&lt;ITerminalLocksModel&gt; type and
        /// the same key as the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITerminalLocksModel>> PreviewResetTerminalLocks {
            add { AddPreviewHandler(ResetTerminalLocksKey, value); }
            remove { RemovePreviewHandler(ResetTerminalLocksKey, value); }
        }

        /// <summary>
        /// This is the first of four open-session steps, Forward, Back, RepeatPrint and Finish.
        /// Each has its own key, so a handler for one step is not called for another.
        /// </summary>
        public static void OnOpenCafeSessionForward(object sender, RoutedEventArgs e) { 
            RaiseEvent(OpenCafeSessionForwardKey, "OpenCafeSessionForward", sender, e);
        }

        /// <summary>
        /// This is the sender-only raise for OpenCafeSessionForward.
        /// </summary>
        public static void OnOpenCafeSessionForward(object sender) {
            RaiseEvent(OpenCafeSessionForwardKey, "OpenCafeSessionForward", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> OpenCafeSessionForward {
            add { AddHandler(OpenCafeSessionForwardKey, value); }
            remove { RemoveHandler(OpenCafeSessionForwardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenCafeSessionForward {
            add { AddPreviewHandler(OpenCafeSessionForwardKey, value); }
            remove { RemovePreviewHandler(OpenCafeSessionForwardKey, value); }
        }

        /// <summary>
        /// Back uses OpenCafeSessionBackKey. Nothing here enforces any order among the open-session
        /// steps; order is left to whatever raises them.
        /// </summary>
        public static void OnOpenCafeSessionBack(object sender, RoutedEventArgs e) { 
            RaiseEvent(OpenCafeSessionBackKey, "OpenCafeSessionBack", sender, e);
        }

        /// <summary>
        /// This is the parameterless raise for OpenCafeSessionBack.
        /// </summary>
        public static void OnOpenCafeSessionBack(object sender) {
            RaiseEvent(OpenCafeSessionBackKey, "OpenCafeSessionBack", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> OpenCafeSessionBack {
            add { AddHandler(OpenCafeSessionBackKey, value); }
            remove { RemoveHandler(OpenCafeSessionBackKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenCafeSessionBack {
            add { AddPreviewHandler(OpenCafeSessionBackKey, value); }
            remove { RemovePreviewHandler(OpenCafeSessionBackKey, value); }
        }

        /// <summary>
        /// This raises OpenCafeSessionRepeatPrint with forwarded routed args.
        /// </summary>
        public static void OnOpenCafeSessionRepeatPrint(object sender, RoutedEventArgs e) { 
            RaiseEvent(OpenCafeSessionRepeatPrintKey, "OpenCafeSessionRepeatPrint", sender, e);
        }

        /// <summary>
        /// This is the sender-only raise for OpenCafeSessionRepeatPrint.
        /// </summary>
        public static void OnOpenCafeSessionRepeatPrint(object sender) {
            RaiseEvent(OpenCafeSessionRepeatPrintKey, "OpenCafeSessionRepeatPrint", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> OpenCafeSessionRepeatPrint {
            add { AddHandler(OpenCafeSessionRepeatPrintKey, value); }
            remove { RemoveHandler(OpenCafeSessionRepeatPrintKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenCafeSessionRepeatPrint {
            add { AddPreviewHandler(OpenCafeSessionRepeatPrintKey, value); }
            remove { RemovePreviewHandler(OpenCafeSessionRepeatPrintKey, value); }
        }

        /// <summary>
        /// Finish forwards the caller's args under OpenCafeSessionFinishKey, in the same form as
        /// the other open-session steps.
        /// </summary>
        public static void OnOpenCafeSessionFinish(object sender, RoutedEventArgs e) { 
            RaiseEvent(OpenCafeSessionFinishKey, "OpenCafeSessionFinish", sender, e);
        }

        /// <summary>
        /// This is the parameterless raise for OpenCafeSessionFinish.
        /// </summary>
        public static void OnOpenCafeSessionFinish(object sender) {
            RaiseEvent(OpenCafeSessionFinishKey, "OpenCafeSessionFinish", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> OpenCafeSessionFinish {
            add { AddHandler(OpenCafeSessionFinishKey, value); }
            remove { RemoveHandler(OpenCafeSessionFinishKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenCafeSessionFinish {
            add { AddPreviewHandler(OpenCafeSessionFinishKey, value); }
            remove { RemovePreviewHandler(OpenCafeSessionFinishKey, value); }
        }

        /// <summary>
        /// This begins the close-session group: Cancel, Forward, Back, Print, the three GoTo
        /// navigations and PersonalSessionClick, each with its own key.
        /// </summary>
        public static void OnCloseCafeSessionCancel(object sender, RoutedEventArgs e) { 
            RaiseEvent(CloseCafeSessionCancelKey, "CloseCafeSessionCancel", sender, e);
        }

        /// <summary>
        /// This is the sender-only raise for CloseCafeSessionCancel.
        /// </summary>
        public static void OnCloseCafeSessionCancel(object sender) {
            RaiseEvent(CloseCafeSessionCancelKey, "CloseCafeSessionCancel", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CloseCafeSessionCancel {
            add { AddHandler(CloseCafeSessionCancelKey, value); }
            remove { RemoveHandler(CloseCafeSessionCancelKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionCancel {
            add { AddPreviewHandler(CloseCafeSessionCancelKey, value); }
            remove { RemovePreviewHandler(CloseCafeSessionCancelKey, value); }
        }

        /// <summary>
        /// This raises CloseCafeSessionForward with the caller's routed args.
        /// </summary>
        public static void OnCloseCafeSessionForward(object sender, RoutedEventArgs e) { 
            RaiseEvent(CloseCafeSessionForwardKey, "CloseCafeSessionForward", sender, e);
        }

        /// <summary>
        /// This is the parameterless raise for CloseCafeSessionForward.
        /// </summary>
        public static void OnCloseCafeSessionForward(object sender) {
            RaiseEvent(CloseCafeSessionForwardKey, "CloseCafeSessionForward", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CloseCafeSessionForward {
            add { AddHandler(CloseCafeSessionForwardKey, value); }
            remove { RemoveHandler(CloseCafeSessionForwardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionForward {
            add { AddPreviewHandler(CloseCafeSessionForwardKey, value); }
            remove { RemovePreviewHandler(CloseCafeSessionForwardKey, value); }
        }

        /// <summary>
        /// Back during close has its own key, separate from OpenCafeSessionBackKey, so open and
        /// close screens can subscribe independently.
        /// </summary>
        public static void OnCloseCafeSessionBack(object sender, RoutedEventArgs e) { 
            RaiseEvent(CloseCafeSessionBackKey, "CloseCafeSessionBack", sender, e);
        }

        /// <summary>
        /// This is the sender-only raise for CloseCafeSessionBack.
        /// </summary>
        public static void OnCloseCafeSessionBack(object sender) {
            RaiseEvent(CloseCafeSessionBackKey, "CloseCafeSessionBack", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CloseCafeSessionBack {
            add { AddHandler(CloseCafeSessionBackKey, value); }
            remove { RemoveHandler(CloseCafeSessionBackKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionBack {
            add { AddPreviewHandler(CloseCafeSessionBackKey, value); }
            remove { RemovePreviewHandler(CloseCafeSessionBackKey, value); }
        }

        /// <summary>
        /// The print step for closing is separate from OpenCafeSessionRepeatPrint and uses
        /// CloseCafeSessionPrintKey.
        /// </summary>
        public static void OnCloseCafeSessionPrint(object sender, RoutedEventArgs e) { 
            RaiseEvent(CloseCafeSessionPrintKey, "CloseCafeSessionPrint", sender, e);
        }

        /// <summary>
        /// This is the parameterless raise for CloseCafeSessionPrint.
        /// </summary>
        public static void OnCloseCafeSessionPrint(object sender) {
            RaiseEvent(CloseCafeSessionPrintKey, "CloseCafeSessionPrint", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CloseCafeSessionPrint {
            add { AddHandler(CloseCafeSessionPrintKey, value); }
            remove { RemoveHandler(CloseCafeSessionPrintKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionPrint {
            add { AddPreviewHandler(CloseCafeSessionPrintKey, value); }
            remove { RemovePreviewHandler(CloseCafeSessionPrintKey, value); }
        }

        /// <summary>
        /// This forwards routed args for the orders navigation from the close-session screen.
        /// </summary>
        public static void OnCloseCafeSessionGoToOrders(object sender, RoutedEventArgs e) { 
            RaiseEvent(CloseCafeSessionGoToOrdersKey, "CloseCafeSessionGoToOrders", sender, e);
        }

        /// <summary>
        /// This is the sender-only raise for CloseCafeSessionGoToOrders.
        /// </summary>
        public static void OnCloseCafeSessionGoToOrders(object sender) {
            RaiseEvent(CloseCafeSessionGoToOrdersKey, "CloseCafeSessionGoToOrders", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CloseCafeSessionGoToOrders {
            add { AddHandler(CloseCafeSessionGoToOrdersKey, value); }
            remove { RemoveHandler(CloseCafeSessionGoToOrdersKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionGoToOrders {
            add { AddPreviewHandler(CloseCafeSessionGoToOrdersKey, value); }
            remove { RemovePreviewHandler(CloseCafeSessionGoToOrdersKey, value); }
        }

        /// <summary>
        /// This forwards routed args for the debts navigation, under its own key.
        /// </summary>
        public static void OnCloseCafeSessionGoToDebts(object sender, RoutedEventArgs e) { 
            RaiseEvent(CloseCafeSessionGoToDebtsKey, "CloseCafeSessionGoToDebts", sender, e);
        }

        /// <summary>
        /// This is the sender-only raise for CloseCafeSessionGoToDebts.
        /// </summary>
        public static void OnCloseCafeSessionGoToDebts(object sender) {
            RaiseEvent(CloseCafeSessionGoToDebtsKey, "CloseCafeSessionGoToDebts", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CloseCafeSessionGoToDebts {
            add { AddHandler(CloseCafeSessionGoToDebtsKey, value); }
            remove { RemoveHandler(CloseCafeSessionGoToDebtsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionGoToDebts {
            add { AddPreviewHandler(CloseCafeSessionGoToDebtsKey, value); }
            remove { RemovePreviewHandler(CloseCafeSessionGoToDebtsKey, value); }
        }

        /// <summary>
        /// This forwards routed args for the deliveries navigation, under its own key.
        /// </summary>
        public static void OnCloseCafeSessionGoToDeliveries(object sender, RoutedEventArgs e) { 
            RaiseEvent(CloseCafeSessionGoToDeliveriesKey, "CloseCafeSessionGoToDeliveries", sender, e);
        }

        /// <summary>
        /// This is the sender-only raise for CloseCafeSessionGoToDeliveries.
        /// </summary>
        public static void OnCloseCafeSessionGoToDeliveries(object sender) {
            RaiseEvent(CloseCafeSessionGoToDeliveriesKey, "CloseCafeSessionGoToDeliveries", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CloseCafeSessionGoToDeliveries {
            add { AddHandler(CloseCafeSessionGoToDeliveriesKey, value); }
            remove { RemoveHandler(CloseCafeSessionGoToDeliveriesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionGoToDeliveries {
            add { AddPreviewHandler(CloseCafeSessionGoToDeliveriesKey, value); }
            remove { RemovePreviewHandler(CloseCafeSessionGoToDeliveriesKey, value); }
        }

        /// <summary>
        /// This wraps the clicked IPersonalSessionCloseInfoModel in a new ModelEventArgs, so
        /// handlers get the item itself and do not have to look it up from the sender.
        /// </summary>
        public static void OnCloseCafeSessionPersonalSessionClick(object sender, IPersonalSessionCloseInfoModel e) { 
            RaiseEvent(CloseCafeSessionPersonalSessionClickKey, "CloseCafeSessionPersonalSessionClick", sender, new ModelEventArgs<IPersonalSessionCloseInfoModel>(e));
        }

        /// <summary>
        /// This passes the routed args through RaiseRoutedEvent with IPersonalSessionCloseInfoModel
        /// as the type argument, the same pattern as OnResetTerminalLocks.
        /// </summary>
        public static void OnCloseCafeSessionPersonalSessionClick(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IPersonalSessionCloseInfoModel>(CloseCafeSessionPersonalSessionClickKey, "CloseCafeSessionPersonalSessionClick", sender, e);
        }

        /// <summary>
        /// This overload sends RoutedEventArgsEmpty and no personal-session model, even though the
        /// event's handler type is ModelEventArgs&lt;IPersonalSessionCloseInfoModel&gt;.
        /// </summary>
        public static void OnCloseCafeSessionPersonalSessionClick(object sender) {
            RaiseEvent(CloseCafeSessionPersonalSessionClickKey, "CloseCafeSessionPersonalSessionClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The handler type carries the personal-session model, which fits the model-taking raise
        /// overload above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPersonalSessionCloseInfoModel>> CloseCafeSessionPersonalSessionClick {
            add { AddHandler(CloseCafeSessionPersonalSessionClickKey, value); }
            remove { RemoveHandler(CloseCafeSessionPersonalSessionClickKey, value); }
        }

        /// <summary>
        /// This internal Preview event uses the same model args type and key as
        /// CloseCafeSessionPersonalSessionClick.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IPersonalSessionCloseInfoModel>> PreviewCloseCafeSessionPersonalSessionClick {
            add { AddPreviewHandler(CloseCafeSessionPersonalSessionClickKey, value); }
            remove { RemovePreviewHandler(CloseCafeSessionPersonalSessionClickKey, value); }
        }

        /// <summary>
        /// This raises ProductSearchOk with forwarded routed args from the confirming control.
        /// </summary>
        public static void OnProductSearchOk(object sender, RoutedEventArgs e) { 
            RaiseEvent(ProductSearchOkKey, "ProductSearchOk", sender, e);
        }

        /// <summary>
        /// This is the parameterless raise for ProductSearchOk.
        /// </summary>
        public static void OnProductSearchOk(object sender) {
            RaiseEvent(ProductSearchOkKey, "ProductSearchOk", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ProductSearchOk {
            add { AddHandler(ProductSearchOkKey, value); }
            remove { RemoveHandler(ProductSearchOkKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewProductSearchOk {
            add { AddPreviewHandler(ProductSearchOkKey, value); }
            remove { RemovePreviewHandler(ProductSearchOkKey, value); }
        }

        /// <summary>
        /// This wraps the chosen IProductItemSearchModel in ModelEventArgs before raising, so
        /// subscribers receive the selected product model directly.
        /// </summary>
        public static void OnProductSearchProductClick(object sender, IProductItemSearchModel e) { 
            RaiseEvent(ProductSearchProductClickKey, "ProductSearchProductClick", sender, new ModelEventArgs<IProductItemSearchModel>(e));
        }

        /// <summary>
        /// This forwards routed args through RaiseRoutedEvent typed for IProductItemSearchModel,
        /// under ProductSearchProductClickKey.
        /// </summary>
        public static void OnProductSearchProductClick(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IProductItemSearchModel>(ProductSearchProductClickKey, "ProductSearchProductClick", sender, e);
        }

        /// <summary>
        /// This sends RoutedEventArgsEmpty under the same key, with no product model attached.
        /// </summary>
        public static void OnProductSearchProductClick(object sender) {
            RaiseEvent(ProductSearchProductClickKey, "ProductSearchProductClick", sender, RoutedEventArgsEmpty);
        }
    }
}
