/*
 * Declares application-wide static events for payment split modes, plugin buttons, barcode and
 * mark scans, packaging amount, session actions and terminal locks, with raise methods for most of
 * them. Subscription goes through the class's AddHandler and RemoveHandler with a key per event.
 * Every event except the last also has an internal Preview twin that registers through
 * AddPreviewHandler under that same key. Callers fire an event with its On method, which passes
 * the key, the event name as a string, the sender and an args object to RaiseEvent or
 * RaiseRoutedEvent. No fields are declared here.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.Common.MVCFramework.ModelInterfaces.Maintenance;
using IxteMex.Common.MVCFramework.ModelInterfaces.Payment;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        /// <summary>
        /// Используется "внутренний" обработчик, реализующий алгоритм в случае изменения суммы за элемент разделённой оплаты.
        /// Эта область плохо поддаётся рефакторингу, поэтому "усовершенствование" обработки->обработчика в части событий вызвало необходимость пойти на "костыли".
        /// В ходе рефакторингов использование этого обработчика станет избыточным. Сейчас данный обработчик нельзя удалить.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ISplitByPriceInfo>> SplitByPriceItemSelected
        {
            // Stores the handler under SplitByPriceItemSelectedKey. The preview event below uses
            // this same key, so which list a handler joins depends only on whether AddHandler or
            // AddPreviewHandler is called.
            add { AddHandler(SplitByPriceItemSelectedKey, value); }
            remove { RemoveHandler(SplitByPriceItemSelectedKey, value); }
        }

        /// <summary>
        /// Internal, so only code inside this assembly can subscribe on the preview side, and
        /// outside code reaches only the public event above. The same public and internal split
        /// holds for every Preview event here.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ISplitByPriceInfo>> PreviewSplitByPriceItemSelected
        {
            add { AddPreviewHandler(SplitByPriceItemSelectedKey, value); }
            remove { RemovePreviewHandler(SplitByPriceItemSelectedKey, value); }
        }

        /// <summary>
        /// Wraps the model in a new ModelEventArgs&lt;ISplitByPriceInfo&gt;, the args type the
        /// GuestChangePriceAmount handlers are declared with. Nothing here checks e, so a null
        /// model is wrapped and raised as it is. The string literal is the event's own name, as it
        /// is in every raise method here.
        /// </summary>
        public static void OnGuestChangePriceAmount(object sender, ISplitByPriceInfo e)
        {
            RaiseEvent(GuestChangePriceAmountKey, "GuestChangePriceAmount", sender, new ModelEventArgs<ISplitByPriceInfo>(e));
        }

        /// <summary>
        /// Used for a UI routed event. The args are not wrapped here but go to RaiseRoutedEvent,
        /// with ISplitByPriceInfo as the type argument, which is the same model type the event
        /// declares.
        /// </summary>
        public static void OnGuestChangePriceAmount(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ISplitByPriceInfo>(GuestChangePriceAmountKey, "GuestChangePriceAmount", sender, e);
        }

        /// <summary>
        /// Used when there is no model and no UI args. Unlike the routed overload above, this calls
        /// plain RaiseEvent with the shared RoutedEventArgsEmpty, so the args passed on carry no
        /// split-by-price model.
        /// </summary>
        public static void OnGuestChangePriceAmount(object sender)
        {
            RaiseEvent(GuestChangePriceAmountKey, "GuestChangePriceAmount", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription point for GuestChangePriceAmount. Its handlers take
        /// ModelEventArgs&lt;ISplitByPriceInfo&gt;, the type the first raise overload builds.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ISplitByPriceInfo>> GuestChangePriceAmount
        {
            add { AddHandler(GuestChangePriceAmountKey, value); }
            remove { RemoveHandler(GuestChangePriceAmountKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ISplitByPriceInfo>> PreviewGuestChangePriceAmount
        {
            add { AddPreviewHandler(GuestChangePriceAmountKey, value); }
            remove { RemovePreviewHandler(GuestChangePriceAmountKey, value); }
        }

        /// <summary>
        /// The split-mode events carry no model. Both overloads pass RoutedEventArgs straight to
        /// RaiseEvent, and the caller's object is forwarded as it is, not wrapped.
        /// </summary>
        public static void OnPaymentSplitModeWholeOrderSelected(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PaymentSplitModeWholeOrderSelectedKey, "PaymentSplitModeWholeOrderSelected", sender, e);
        }

        /// <summary>
        /// Used to raise from code that has no UI event at hand. RoutedEventArgsEmpty is passed as
        /// the args, the same shared value every sender-only overload here uses.
        /// </summary>
        public static void OnPaymentSplitModeWholeOrderSelected(object sender)
        {
            RaiseEvent(PaymentSplitModeWholeOrderSelectedKey, "PaymentSplitModeWholeOrderSelected", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PaymentSplitModeWholeOrderSelected
        {
            add { AddHandler(PaymentSplitModeWholeOrderSelectedKey, value); }
            remove { RemoveHandler(PaymentSplitModeWholeOrderSelectedKey, value); }
        }

        /// <summary>
        /// Typed EventHandler&lt;RoutedEventArgs&gt;, the same args type that both raise overloads
        /// above pass for this key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPaymentSplitModeWholeOrderSelected
        {
            add { AddPreviewHandler(PaymentSplitModeWholeOrderSelectedKey, value); }
            remove { RemovePreviewHandler(PaymentSplitModeWholeOrderSelectedKey, value); }
        }

        /// <summary>
        /// By-dish mode repeats the whole-order pattern with its own key: two raise overloads, a
        /// public event and an internal preview event, and all four name
        /// PaymentSplitModeByDishSelectedKey.
        /// </summary>
        public static void OnPaymentSplitModeByDishSelected(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PaymentSplitModeByDishSelectedKey, "PaymentSplitModeByDishSelected", sender, e);
        }

        public static void OnPaymentSplitModeByDishSelected(object sender)
        {
            RaiseEvent(PaymentSplitModeByDishSelectedKey, "PaymentSplitModeByDishSelected", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PaymentSplitModeByDishSelected
        {
            add { AddHandler(PaymentSplitModeByDishSelectedKey, value); }
            remove { RemoveHandler(PaymentSplitModeByDishSelectedKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPaymentSplitModeByDishSelected
        {
            add { AddPreviewHandler(PaymentSplitModeByDishSelectedKey, value); }
            remove { RemovePreviewHandler(PaymentSplitModeByDishSelectedKey, value); }
        }

        /// <summary>
        /// By-price mode raises under PaymentSplitModeByPriceSelectedKey. This is a separate field
        /// from GuestChangePriceAmountKey and SplitByPriceItemSelectedKey, which the split-by-price
        /// amount events above use.
        /// </summary>
        public static void OnPaymentSplitModeByPriceSelected(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PaymentSplitModeByPriceSelectedKey, "PaymentSplitModeByPriceSelected", sender, e);
        }

        public static void OnPaymentSplitModeByPriceSelected(object sender)
        {
            RaiseEvent(PaymentSplitModeByPriceSelectedKey, "PaymentSplitModeByPriceSelected", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PaymentSplitModeByPriceSelected
        {
            add { AddHandler(PaymentSplitModeByPriceSelectedKey, value); }
            remove { RemoveHandler(PaymentSplitModeByPriceSelectedKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPaymentSplitModeByPriceSelected
        {
            add { AddPreviewHandler(PaymentSplitModeByPriceSelectedKey, value); }
            remove { RemovePreviewHandler(PaymentSplitModeByPriceSelectedKey, value); }
        }

        /// <summary>
        /// Wraps the clicked plugin button in ModelEventArgs&lt;IPluginButton&gt;. Like
        /// GuestChangePriceAmount, this event has a model overload, a routed overload and a
        /// sender-only overload, and all three raise under PluginButtonClickKey.
        /// </summary>
        public static void OnPluginButtonClick(object sender, IPluginButton e)
        {
            RaiseEvent(PluginButtonClickKey, "PluginButtonClick", sender, new ModelEventArgs<IPluginButton>(e));
        }

        /// <summary>
        /// Routed form. RaiseRoutedEvent gets IPluginButton as its type argument, matching the
        /// event's ModelEventArgs&lt;IPluginButton&gt;.
        /// </summary>
        public static void OnPluginButtonClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPluginButton>(PluginButtonClickKey, "PluginButtonClick", sender, e);
        }

        public static void OnPluginButtonClick(object sender)
        {
            RaiseEvent(PluginButtonClickKey, "PluginButtonClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for plugin button clicks. Handlers are declared for
        /// ModelEventArgs&lt;IPluginButton&gt;, the type the model overload builds.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPluginButton>> PluginButtonClick
        {
            add { AddHandler(PluginButtonClickKey, value); }
            remove { RemoveHandler(PluginButtonClickKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IPluginButton>> PreviewPluginButtonClick
        {
            add { AddPreviewHandler(PluginButtonClickKey, value); }
            remove { RemovePreviewHandler(PluginButtonClickKey, value); }
        }

        /// <summary>
        /// Each barcode event takes EventArgsWithResult&lt;IBarcode, bool&gt; and has a single
        /// raise method. The caller's args instance goes to RaiseEvent unwrapped, so the caller
        /// still holds its own reference to that object after the call returns.
        /// </summary>
        public static void OnBarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(BarcodeReceivedKey, "BarcodeReceived", sender, e);
        }

        /// <summary>
        /// Handlers are typed to the same EventArgsWithResult&lt;IBarcode, bool&gt; that the raise
        /// method receives, with no ModelEventArgs wrapper in between.
        /// </summary>
        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> BarcodeReceived
        {
            add { AddHandler(BarcodeReceivedKey, value); }
            remove { RemoveHandler(BarcodeReceivedKey, value); }
        }

        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewBarcodeReceived
        {
            add { AddPreviewHandler(BarcodeReceivedKey, value); }
            remove { RemovePreviewHandler(BarcodeReceivedKey, value); }
        }

        /// <summary>
        /// Plugin barcode path. It uses the same args type as BarcodeReceived, but every member of
        /// this event names PluginBarcodeReceivedKey and the PluginBarcodeReceived string instead.
        /// </summary>
        public static void OnPluginBarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(PluginBarcodeReceivedKey, "PluginBarcodeReceived", sender, e);
        }

        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> PluginBarcodeReceived
        {
            add { AddHandler(PluginBarcodeReceivedKey, value); }
            remove { RemoveHandler(PluginBarcodeReceivedKey, value); }
        }

        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewPluginBarcodeReceived
        {
            add { AddPreviewHandler(PluginBarcodeReceivedKey, value); }
            remove { RemovePreviewHandler(PluginBarcodeReceivedKey, value); }
        }

        /// <summary>
        /// Mark scans use EgaisMarkBarcodeScannedKey. The new-format variant below has its own key,
        /// event and raise method, so a caller chooses which of the two to raise.
        /// </summary>
        public static void OnEgaisMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(EgaisMarkBarcodeScannedKey, "EgaisMarkBarcodeScanned", sender, e);
        }

        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> EgaisMarkBarcodeScanned
        {
            add { AddHandler(EgaisMarkBarcodeScannedKey, value); }
            remove { RemoveHandler(EgaisMarkBarcodeScannedKey, value); }
        }

        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewEgaisMarkBarcodeScanned
        {
            add { AddPreviewHandler(EgaisMarkBarcodeScannedKey, value); }
            remove { RemovePreviewHandler(EgaisMarkBarcodeScannedKey, value); }
        }

        public static void OnEgaisMarkNewFormatBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(EgaisMarkNewFormatBarcodeScannedKey, "EgaisMarkNewFormatBarcodeScanned", sender, e);
        }

        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> EgaisMarkNewFormatBarcodeScanned
        {
            add { AddHandler(EgaisMarkNewFormatBarcodeScannedKey, value); }
            remove { RemoveHandler(EgaisMarkNewFormatBarcodeScannedKey, value); }
        }

        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewEgaisMarkNewFormatBarcodeScanned
        {
            add { AddPreviewHandler(EgaisMarkNewFormatBarcodeScannedKey, value); }
            remove { RemovePreviewHandler(EgaisMarkNewFormatBarcodeScannedKey, value); }
        }

        /// <summary>
        /// Tobacco mark scans have the same args type and the same single-raise shape as the other
        /// mark events.
        /// </summary>
        public static void OnTobaccoMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(TobaccoMarkBarcodeScannedKey, "TobaccoMarkBarcodeScanned", sender, e);
        }

        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> TobaccoMarkBarcodeScanned
        {
            // These are expression-bodied accessors. They call the same helpers with the same key
            // as the brace-bodied form used elsewhere, so they behave the same way.
            add => AddHandler(TobaccoMarkBarcodeScannedKey, value);
            remove => RemoveHandler(TobaccoMarkBarcodeScannedKey, value);
        }

        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewTobaccoMarkBarcodeScanned
        {
            add => AddPreviewHandler(TobaccoMarkBarcodeScannedKey, value);
            remove => RemovePreviewHandler(TobaccoMarkBarcodeScannedKey, value);
        }

        /// <summary>
        /// Raises under UkraineMarkBarcodeScannedKey with the caller's args. Like the tobacco
        /// event, its accessors below are expression-bodied.
        /// </summary>
        public static void OnUkraineMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(UkraineMarkBarcodeScannedKey, "UkraineMarkBarcodeScanned", sender, e);
        }

        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> UkraineMarkBarcodeScanned
        {
            add => AddHandler(UkraineMarkBarcodeScannedKey, value);
            remove => RemoveHandler(UkraineMarkBarcodeScannedKey, value);
        }

        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewUkraineMarkBarcodeScanned
        {
            add => AddPreviewHandler(UkraineMarkBarcodeScannedKey, value);
            remove => RemovePreviewHandler(UkraineMarkBarcodeScannedKey, value);
        }

        /// <summary>
        /// Packaging amount increase, with a routed overload and a sender-only overload, both under
        /// MarkPackagingAmountPlusKey. The minus event below mirrors it with its own key.
        /// </summary>
        public static void OnMarkPackagingAmountPlus(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MarkPackagingAmountPlusKey, "MarkPackagingAmountPlus", sender, e);
        }

        public static void OnMarkPackagingAmountPlus(object sender)
        {
            RaiseEvent(MarkPackagingAmountPlusKey, "MarkPackagingAmountPlus", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> MarkPackagingAmountPlus
        {
            add { AddHandler(MarkPackagingAmountPlusKey, value); }
            remove { RemoveHandler(MarkPackagingAmountPlusKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewMarkPackagingAmountPlus
        {
            add { AddPreviewHandler(MarkPackagingAmountPlusKey, value); }
            remove { RemovePreviewHandler(MarkPackagingAmountPlusKey, value); }
        }

        /// <summary>
        /// Decrease counterpart of MarkPackagingAmountPlus, raised under its own
        /// MarkPackagingAmountMinusKey field.
        /// </summary>
        public static void OnMarkPackagingAmountMinus(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MarkPackagingAmountMinusKey, "MarkPackagingAmountMinus", sender, e);
        }

        public static void OnMarkPackagingAmountMinus(object sender)
        {
            RaiseEvent(MarkPackagingAmountMinusKey, "MarkPackagingAmountMinus", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> MarkPackagingAmountMinus
        {
            add { AddHandler(MarkPackagingAmountMinusKey, value); }
            remove { RemoveHandler(MarkPackagingAmountMinusKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewMarkPackagingAmountMinus
        {
            add { AddPreviewHandler(MarkPackagingAmountMinusKey, value); }
            remove { RemovePreviewHandler(MarkPackagingAmountMinusKey, value); }
        }

        /// <summary>
        /// MarkInfoClear carries no model. Both overloads send RoutedEventArgs under
        /// MarkInfoClearKey.
        /// </summary>
        public static void OnMarkInfoClear(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MarkInfoClearKey, "MarkInfoClear", sender, e);
        }

        public static void OnMarkInfoClear(object sender)
        {
            RaiseEvent(MarkInfoClearKey, "MarkInfoClear", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> MarkInfoClear
        {
            add { AddHandler(MarkInfoClearKey, value); }
            remove { RemoveHandler(MarkInfoClearKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewMarkInfoClear
        {
            add { AddPreviewHandler(MarkInfoClearKey, value); }
            remove { RemovePreviewHandler(MarkInfoClearKey, value); }
        }

        /// <summary>
        /// SetMarkManually has the same shape with two overloads and routed args only, under
        /// SetMarkManuallyKey.
        /// </summary>
        public static void OnSetMarkManually(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SetMarkManuallyKey, "SetMarkManually", sender, e);
        }

        public static void OnSetMarkManually(object sender)
        {
            RaiseEvent(SetMarkManuallyKey, "SetMarkManually", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> SetMarkManually
        {
            add { AddHandler(SetMarkManuallyKey, value); }
            remove { RemoveHandler(SetMarkManuallyKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewSetMarkManually
        {
            add { AddPreviewHandler(SetMarkManuallyKey, value); }
            remove { RemovePreviewHandler(SetMarkManuallyKey, value); }
        }

        /// <summary>
        /// CanChangePackagingAmount is raised like the commands around it. It uses plain
        /// RoutedEventArgs and no result-carrying args type, unlike the barcode events, which use
        /// EventArgsWithResult.
        /// </summary>
        public static void OnCanChangePackagingAmount(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CanChangePackagingAmountKey, "CanChangePackagingAmount", sender, e);
        }

        public static void OnCanChangePackagingAmount(object sender)
        {
            RaiseEvent(CanChangePackagingAmountKey, "CanChangePackagingAmount", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CanChangePackagingAmount
        {
            add { AddHandler(CanChangePackagingAmountKey, value); }
            remove { RemoveHandler(CanChangePackagingAmountKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCanChangePackagingAmount
        {
            add { AddPreviewHandler(CanChangePackagingAmountKey, value); }
            remove { RemovePreviewHandler(CanChangePackagingAmountKey, value); }
        }

        /// <summary>
        /// These raise methods only forward to RaiseEvent under FrontStatusCopyToClipboardKey.
        /// Nothing here touches the clipboard.
        /// </summary>
        public static void OnFrontStatusCopyToClipboard(object sender, RoutedEventArgs e)
        {
            RaiseEvent(FrontStatusCopyToClipboardKey, "FrontStatusCopyToClipboard", sender, e);
        }

        public static void OnFrontStatusCopyToClipboard(object sender)
        {
            RaiseEvent(FrontStatusCopyToClipboardKey, "FrontStatusCopyToClipboard", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> FrontStatusCopyToClipboard
        {
            add { AddHandler(FrontStatusCopyToClipboardKey, value); }
            remove { RemoveHandler(FrontStatusCopyToClipboardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewFrontStatusCopyToClipboard
        {
            add { AddPreviewHandler(FrontStatusCopyToClipboardKey, value); }
            remove { RemovePreviewHandler(FrontStatusCopyToClipboardKey, value); }
        }

        /// <summary>
        /// These methods only raise the event under EmergencySessionCloseKey and do no session work
        /// themselves.
        /// </summary>
        public static void OnEmergencySessionClose(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EmergencySessionCloseKey, "EmergencySessionClose", sender, e);
        }

        public static void OnEmergencySessionClose(object sender)
        {
            RaiseEvent(EmergencySessionCloseKey, "EmergencySessionClose", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> EmergencySessionClose
        {
            add { AddHandler(EmergencySessionCloseKey, value); }
            remove { RemoveHandler(EmergencySessionCloseKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewEmergencySessionClose
        {
            add { AddPreviewHandler(EmergencySessionCloseKey, value); }
            remove { RemovePreviewHandler(EmergencySessionCloseKey, value); }
        }

        /// <summary>
        /// Raised with routed or empty args only, so no model type is tied to this event. This
        /// differs from ResetTerminalLocks below, which carries ITerminalLocksModel.
        /// </summary>
        public static void OnRefreshManualLocksResetTerminalsList(object sender, RoutedEventArgs e)
        {
            RaiseEvent(RefreshManualLocksResetTerminalsListKey, "RefreshManualLocksResetTerminalsList", sender, e);
        }

        public static void OnRefreshManualLocksResetTerminalsList(object sender)
        {
            RaiseEvent(RefreshManualLocksResetTerminalsListKey, "RefreshManualLocksResetTerminalsList", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> RefreshManualLocksResetTerminalsList
        {
            add { AddHandler(RefreshManualLocksResetTerminalsListKey, value); }
            remove { RemoveHandler(RefreshManualLocksResetTerminalsListKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewRefreshManualLocksResetTerminalsList
        {
            add { AddPreviewHandler(RefreshManualLocksResetTerminalsListKey, value); }
            remove { RemovePreviewHandler(RefreshManualLocksResetTerminalsListKey, value); }
        }

        /// <summary>
        /// The PublicAPI attribute from JetBrains.Annotations marks this overload as used from
        /// outside, so code analysis does not report it as unused. It wraps the terminal locks
        /// model in ModelEventArgs&lt;ITerminalLocksModel&gt;.
        /// </summary>
        [PublicAPI]
        public static void OnResetTerminalLocks(object sender, ITerminalLocksModel e)
        {
            RaiseEvent(ResetTerminalLocksKey, "ResetTerminalLocks", sender, new ModelEventArgs<ITerminalLocksModel>(e));
        }

        /// <summary>
        /// Routed form, with ITerminalLocksModel as the type argument to RaiseRoutedEvent so that
        /// it matches the event's args type.
        /// </summary>
        public static void OnResetTerminalLocks(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ITerminalLocksModel>(ResetTerminalLocksKey, "ResetTerminalLocks", sender, e);
        }

        /// <summary>
        /// Sender-only form. It calls plain RaiseEvent with RoutedEventArgsEmpty and passes no
        /// terminal locks model.
        /// </summary>
        public static void OnResetTerminalLocks(object sender)
        {
            RaiseEvent(ResetTerminalLocksKey, "ResetTerminalLocks", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<ITerminalLocksModel>> ResetTerminalLocks
        {
            add { AddHandler(ResetTerminalLocksKey, value); }
            remove { RemoveHandler(ResetTerminalLocksKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ITerminalLocksModel>> PreviewResetTerminalLocks
        {
            add { AddPreviewHandler(ResetTerminalLocksKey, value); }
            remove { RemovePreviewHandler(ResetTerminalLocksKey, value); }
        }

        /// <summary>
        /// OpenCafeSessionForward, Back and RepeatPrint each have a routed and a sender-only raise
        /// overload with no model, and each uses its own key.
        /// </summary>
        public static void OnOpenCafeSessionForward(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OpenCafeSessionForwardKey, "OpenCafeSessionForward", sender, e);
        }

        public static void OnOpenCafeSessionForward(object sender)
        {
            RaiseEvent(OpenCafeSessionForwardKey, "OpenCafeSessionForward", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers of OpenCafeSessionForward are EventHandler&lt;RoutedEventArgs&gt;. The preview
        /// twin below registers under the same key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenCafeSessionForward
        {
            add { AddHandler(OpenCafeSessionForwardKey, value); }
            remove { RemoveHandler(OpenCafeSessionForwardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenCafeSessionForward
        {
            add { AddPreviewHandler(OpenCafeSessionForwardKey, value); }
            remove { RemovePreviewHandler(OpenCafeSessionForwardKey, value); }
        }

        /// <summary>
        /// Back raises under OpenCafeSessionBackKey, a separate field from the forward key above.
        /// </summary>
        public static void OnOpenCafeSessionBack(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OpenCafeSessionBackKey, "OpenCafeSessionBack", sender, e);
        }

        public static void OnOpenCafeSessionBack(object sender)
        {
            RaiseEvent(OpenCafeSessionBackKey, "OpenCafeSessionBack", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> OpenCafeSessionBack
        {
            add { AddHandler(OpenCafeSessionBackKey, value); }
            remove { RemoveHandler(OpenCafeSessionBackKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenCafeSessionBack
        {
            add { AddPreviewHandler(OpenCafeSessionBackKey, value); }
            remove { RemovePreviewHandler(OpenCafeSessionBackKey, value); }
        }

        /// <summary>
        /// RepeatPrint follows the same raise shape under OpenCafeSessionRepeatPrintKey.
        /// </summary>
        public static void OnOpenCafeSessionRepeatPrint(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OpenCafeSessionRepeatPrintKey, "OpenCafeSessionRepeatPrint", sender, e);
        }

        public static void OnOpenCafeSessionRepeatPrint(object sender)
        {
            RaiseEvent(OpenCafeSessionRepeatPrintKey, "OpenCafeSessionRepeatPrint", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is the only event here declared without an internal Preview twin. Its handlers
        /// register through AddHandler under OpenCafeSessionRepeatPrintKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenCafeSessionRepeatPrint
        {
            add { AddHandler(OpenCafeSessionRepeatPrintKey, value); }
            remove { RemoveHandler(OpenCafeSessionRepeatPrintKey, value); }
        }
    }
}
