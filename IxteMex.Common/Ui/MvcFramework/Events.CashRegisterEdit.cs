/*
 * Exposes static events and matching static raiser methods on the partial Events class for printer
 * and cash-register edit actions, with one set per key such as PrinterEditFontBoldKey. Each On...
 * method hands a key, the event's own name as a string, the sender and an argument object to a
 * shared raise helper. Each public event and its internal Preview twin store and drop
 * subscriptions through add/remove helpers under that same key, so the key is the only link
 * between a raiser and its subscribers. Most events carry RoutedEventArgs, but three code-page
 * events carry ModelEventArgs wrapping an ICodePageListInfo. This part holds no state of its own:
 * the keys, the helpers and RoutedEventArgsEmpty live elsewhere in the class.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.Hardware;
using ModelEventArgs = IxteMex.Common.Ui.MvcFramework.ModelEventArgs<Brarovo.CashServer.Services.Data.Hardware.ICodePageListInfo>;
using ModelEventHandler = System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<Brarovo.CashServer.Services.Data.Hardware.ICodePageListInfo>>;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        /// <summary>
        /// This key has only a sender-only raiser, so every raise of PrinterEditLogoRawCommand from
        /// here carries the shared RoutedEventArgsEmpty instance and handlers learn nothing beyond
        /// the sender.
        /// </summary>
        public static void OnPrinterEditLogoRawCommand(object sender)
        {
            // The string literal equals the event's name, as it does in every raiser in this file;
            // when renaming a member, keep the two in step.
            RaiseEvent(PrinterEditLogoRawCommandKey, "PrinterEditLogoRawCommand", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// With custom accessors, no delegate field backs this event in this class. AddHandler
        /// stores each subscription and RemoveHandler drops it under PrinterEditLogoRawCommandKey,
        /// the same key the raiser above passes.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditLogoRawCommand
        {
            add { AddHandler(PrinterEditLogoRawCommandKey, value); }
            remove { RemoveHandler(PrinterEditLogoRawCommandKey, value); }
        }

        /// <summary>
        /// This preview twin uses the separate preview helpers but the same key as the public
        /// event, and being internal, only code in this assembly can attach to it.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditLogoRawCommand
        {
            add { AddPreviewHandler(PrinterEditLogoRawCommandKey, value); }
            remove { RemovePreviewHandler(PrinterEditLogoRawCommandKey, value); }
        }

        /// <summary>
        /// This overload takes caller-supplied args, so a handler that already holds a
        /// RoutedEventArgs can pass it on, with whatever it carries, instead of the shared empty
        /// instance.
        /// </summary>
        public static void OnPrinterEditBellRawCommand(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditBellRawCommandKey, "PrinterEditBellRawCommand", sender, e);
        }

        /// <summary>
        /// This convenience overload is for callers with no args of their own; it differs from the
        /// one above only by passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPrinterEditBellRawCommand(object sender)
        {
            RaiseEvent(PrinterEditBellRawCommandKey, "PrinterEditBellRawCommand", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers of the bell command are stored under PrinterEditBellRawCommandKey; both
        /// raiser overloads above reach them only through that key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditBellRawCommand
        {
            add { AddHandler(PrinterEditBellRawCommandKey, value); }
            remove { RemoveHandler(PrinterEditBellRawCommandKey, value); }
        }

        /// <summary>
        /// This preview registration for the bell command goes through AddPreviewHandler, not
        /// AddHandler, so it lives in a separate handler set from the public event under the same
        /// key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditBellRawCommand
        {
            add { AddPreviewHandler(PrinterEditBellRawCommandKey, value); }
            remove { RemovePreviewHandler(PrinterEditBellRawCommandKey, value); }
        }

        /// <summary>
        /// Example: OnPrinterEditPulseRawCommand(this, args) becomes
        /// RaiseEvent(PrinterEditPulseRawCommandKey, "PrinterEditPulseRawCommand", this, args), and
        /// args reaches the helper unchanged.
        /// </summary>
        public static void OnPrinterEditPulseRawCommand(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditPulseRawCommandKey, "PrinterEditPulseRawCommand", sender, e);
        }

        /// <summary>
        /// Calling this with a sender alone is the same as calling the overload above with
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPrinterEditPulseRawCommand(object sender)
        {
            RaiseEvent(PrinterEditPulseRawCommandKey, "PrinterEditPulseRawCommand", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Because add and remove both go through the key, a handler is dropped only by passing the
        /// same delegate to remove; how duplicates are treated is up to AddHandler and
        /// RemoveHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditPulseRawCommand
        {
            add { AddHandler(PrinterEditPulseRawCommandKey, value); }
            remove { RemoveHandler(PrinterEditPulseRawCommandKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditPulseRawCommand
        {
            add { AddPreviewHandler(PrinterEditPulseRawCommandKey, value); }
            remove { RemovePreviewHandler(PrinterEditPulseRawCommandKey, value); }
        }

        /// <summary>
        /// Raises the bold-font edit for a printer; the caller's args object is forwarded unchanged
        /// to RaiseEvent.
        /// </summary>
        public static void OnPrinterEditFontBold(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditFontBoldKey, "PrinterEditFontBold", sender, e);
        }

        /// <summary>
        /// The bold-font raise without args reuses the single RoutedEventArgsEmpty instance instead
        /// of allocating new args on each call.
        /// </summary>
        public static void OnPrinterEditFontBold(object sender)
        {
            RaiseEvent(PrinterEditFontBoldKey, "PrinterEditFontBold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers take EventHandler&lt;RoutedEventArgs&gt;, matching the args type both raisers
        /// above pass.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditFontBold
        {
            add { AddHandler(PrinterEditFontBoldKey, value); }
            remove { RemoveHandler(PrinterEditFontBoldKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditFontBold
        {
            add { AddPreviewHandler(PrinterEditFontBoldKey, value); }
            remove { RemovePreviewHandler(PrinterEditFontBoldKey, value); }
        }

        /// <summary>
        /// Forwards the product-id edit with the caller's args; the name string
        /// "PrinterEditProductId" is passed alongside the key on every raise.
        /// </summary>
        public static void OnPrinterEditProductId(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditProductIdKey, "PrinterEditProductId", sender, e);
        }

        public static void OnPrinterEditProductId(object sender)
        {
            RaiseEvent(PrinterEditProductIdKey, "PrinterEditProductId", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The public subscription point for product-id edits, keyed by PrinterEditProductIdKey
        /// like both of its raisers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditProductId
        {
            add { AddHandler(PrinterEditProductIdKey, value); }
            remove { RemoveHandler(PrinterEditProductIdKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditProductId
        {
            add { AddPreviewHandler(PrinterEditProductIdKey, value); }
            remove { RemovePreviewHandler(PrinterEditProductIdKey, value); }
        }

        /// <summary>
        /// Raises the vertical-margin edit with the caller's RoutedEventArgs.
        /// </summary>
        public static void OnPrinterEditVerticalMargin(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditVerticalMarginKey, "PrinterEditVerticalMargin", sender, e);
        }

        public static void OnPrinterEditVerticalMargin(object sender)
        {
            RaiseEvent(PrinterEditVerticalMarginKey, "PrinterEditVerticalMargin", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The key links this event to both OnPrinterEditVerticalMargin overloads; if a raiser used
        /// a different key, these subscribers would never be reached.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditVerticalMargin
        {
            add { AddHandler(PrinterEditVerticalMarginKey, value); }
            remove { RemoveHandler(PrinterEditVerticalMarginKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditVerticalMargin
        {
            add { AddPreviewHandler(PrinterEditVerticalMarginKey, value); }
            remove { RemovePreviewHandler(PrinterEditVerticalMarginKey, value); }
        }

        /// <summary>
        /// Raises the spooler ping-interval edit; only the sender and args go out, so any new
        /// interval value has to be read by handlers from elsewhere, since none is passed here.
        /// </summary>
        public static void OnPrinterEditSpoolerPingInterval(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditSpoolerPingIntervalKey, "PrinterEditSpoolerPingInterval", sender, e);
        }

        public static void OnPrinterEditSpoolerPingInterval(object sender)
        {
            RaiseEvent(PrinterEditSpoolerPingIntervalKey, "PrinterEditSpoolerPingInterval", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditSpoolerPingInterval
        {
            add { AddHandler(PrinterEditSpoolerPingIntervalKey, value); }
            remove { RemoveHandler(PrinterEditSpoolerPingIntervalKey, value); }
        }

        /// <summary>
        /// Code in this assembly can subscribe to this preview channel for ping-interval edits,
        /// which is kept apart from the public event by the preview helpers.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditSpoolerPingInterval
        {
            add { AddPreviewHandler(PrinterEditSpoolerPingIntervalKey, value); }
            remove { RemovePreviewHandler(PrinterEditSpoolerPingIntervalKey, value); }
        }

        /// <summary>
        /// Raises the spooler task-expiry edit with the caller's args under
        /// PrinterEditSpoolerTaskExpiryDurationKey.
        /// </summary>
        public static void OnPrinterEditSpoolerTaskExpiryDuration(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditSpoolerTaskExpiryDurationKey, "PrinterEditSpoolerTaskExpiryDuration", sender, e);
        }

        public static void OnPrinterEditSpoolerTaskExpiryDuration(object sender)
        {
            RaiseEvent(PrinterEditSpoolerTaskExpiryDurationKey, "PrinterEditSpoolerTaskExpiryDuration", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditSpoolerTaskExpiryDuration
        {
            add { AddHandler(PrinterEditSpoolerTaskExpiryDurationKey, value); }
            remove { RemoveHandler(PrinterEditSpoolerTaskExpiryDurationKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditSpoolerTaskExpiryDuration
        {
            add { AddPreviewHandler(PrinterEditSpoolerTaskExpiryDurationKey, value); }
            remove { RemovePreviewHandler(PrinterEditSpoolerTaskExpiryDurationKey, value); }
        }

        /// <summary>
        /// Adding a code page uses plain RoutedEventArgs, unlike the remove and encoding events
        /// below: no ICodePageListInfo is passed, since the item does not yet exist at this point.
        /// </summary>
        public static void OnPrinterAddCodePage(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterAddCodePageKey, "PrinterAddCodePage", sender, e);
        }

        public static void OnPrinterAddCodePage(object sender)
        {
            RaiseEvent(PrinterAddCodePageKey, "PrinterAddCodePage", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers to code-page additions use the plain RoutedEventArgs handler type, not
        /// ModelEventHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterAddCodePage
        {
            add { AddHandler(PrinterAddCodePageKey, value); }
            remove { RemoveHandler(PrinterAddCodePageKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrinterAddCodePage
        {
            add { AddPreviewHandler(PrinterAddCodePageKey, value); }
            remove { RemovePreviewHandler(PrinterAddCodePageKey, value); }
        }

        /// <summary>
        /// This model overload wraps the given ICodePageListInfo in a new ModelEventArgs and calls
        /// the generic RaiseEvent, so handlers receive the code page through their args. The item
        /// is wrapped as it is, with no null check here.
        /// </summary>
        public static void OnPrinterEditEncoding(object sender, ICodePageListInfo e)
        {
            RaiseEvent<ICodePageListInfo>(PrinterEditEncodingKey, "PrinterEditEncoding", sender, new ModelEventArgs(e));
        }

        /// <summary>
        /// This routed overload passes existing RoutedEventArgs to
        /// RaiseRoutedEvent&lt;ICodePageListInfo&gt; without wrapping anything, so it supplies no
        /// ICodePageListInfo of its own.
        /// </summary>
        public static void OnPrinterEditEncoding(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICodePageListInfo>(PrinterEditEncodingKey, "PrinterEditEncoding", sender, e);
        }

        /// <summary>
        /// The sender-only overload takes the non-generic RaiseEvent path with
        /// RoutedEventArgsEmpty, the same path the plain events use, so no code page is attached
        /// even though the subscribers below are typed as ModelEventHandler.
        /// </summary>
        public static void OnPrinterEditEncoding(object sender)
        {
            RaiseEvent(PrinterEditEncodingKey, "PrinterEditEncoding", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This event is typed with the ModelEventHandler alias, which is
        /// EventHandler&lt;ModelEventArgs&lt;ICodePageListInfo&gt;&gt;, so a handler written for
        /// RoutedEventArgs will not compile against it.
        /// </summary>
        public static event ModelEventHandler PrinterEditEncoding
        {
            add { AddHandler(PrinterEditEncodingKey, value); }
            remove { RemoveHandler(PrinterEditEncodingKey, value); }
        }

        /// <summary>
        /// The preview twin of the encoding event shares the ModelEventHandler type and the
        /// PrinterEditEncodingKey key.
        /// </summary>
        internal static event ModelEventHandler PreviewPrinterEditEncoding
        {
            add { AddPreviewHandler(PrinterEditEncodingKey, value); }
            remove { RemovePreviewHandler(PrinterEditEncodingKey, value); }
        }

        /// <summary>
        /// Same three-overload shape as the encoding event. Example:
        /// OnPrinterEditAutoCharsetCommand(view, page) builds new ModelEventArgs(page) and raises
        /// it under PrinterEditAutoCharsetCommandKey.
        /// </summary>
        public static void OnPrinterEditAutoCharsetCommand(object sender, ICodePageListInfo e)
        {
            RaiseEvent<ICodePageListInfo>(PrinterEditAutoCharsetCommandKey, "PrinterEditAutoCharsetCommand", sender, new ModelEventArgs(e));
        }

        /// <summary>
        /// Forwards existing routed args to the typed RaiseRoutedEvent helper; nothing is wrapped.
        /// </summary>
        public static void OnPrinterEditAutoCharsetCommand(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICodePageListInfo>(PrinterEditAutoCharsetCommandKey, "PrinterEditAutoCharsetCommand", sender, e);
        }

        /// <summary>
        /// Raises the auto-charset command with only a sender, through the non-generic helper and
        /// the shared empty args.
        /// </summary>
        public static void OnPrinterEditAutoCharsetCommand(object sender)
        {
            RaiseEvent(PrinterEditAutoCharsetCommandKey, "PrinterEditAutoCharsetCommand", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;ICodePageListInfo&gt;, which matches what the model
        /// overload above builds.
        /// </summary>
        public static event ModelEventHandler PrinterEditAutoCharsetCommand
        {
            add { AddHandler(PrinterEditAutoCharsetCommandKey, value); }
            remove { RemoveHandler(PrinterEditAutoCharsetCommandKey, value); }
        }

        internal static event ModelEventHandler PreviewPrinterEditAutoCharsetCommand
        {
            add { AddPreviewHandler(PrinterEditAutoCharsetCommandKey, value); }
            remove { RemovePreviewHandler(PrinterEditAutoCharsetCommandKey, value); }
        }

        /// <summary>
        /// The removal event carries the code page being removed, wrapped in a fresh
        /// ModelEventArgs, so handlers can tell which list entry is meant.
        /// </summary>
        public static void OnPrinterRemoveCodePage(object sender, ICodePageListInfo e)
        {
            RaiseEvent<ICodePageListInfo>(PrinterRemoveCodePageKey, "PrinterRemoveCodePage", sender, new ModelEventArgs(e));
        }

        /// <summary>
        /// Routed-args form of the removal raise, forwarded to
        /// RaiseRoutedEvent&lt;ICodePageListInfo&gt;.
        /// </summary>
        public static void OnPrinterRemoveCodePage(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICodePageListInfo>(PrinterRemoveCodePageKey, "PrinterRemoveCodePage", sender, e);
        }

        /// <summary>
        /// A removal raised with only a sender names no entry; RoutedEventArgsEmpty goes through
        /// the non-generic helper.
        /// </summary>
        public static void OnPrinterRemoveCodePage(object sender)
        {
            RaiseEvent(PrinterRemoveCodePageKey, "PrinterRemoveCodePage", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Removal subscribers share the ModelEventHandler type with the encoding and auto-charset
        /// events.
        /// </summary>
        public static event ModelEventHandler PrinterRemoveCodePage
        {
            add { AddHandler(PrinterRemoveCodePageKey, value); }
            remove { RemoveHandler(PrinterRemoveCodePageKey, value); }
        }

        internal static event ModelEventHandler PreviewPrinterRemoveCodePage
        {
            add { AddPreviewHandler(PrinterRemoveCodePageKey, value); }
            remove { RemovePreviewHandler(PrinterRemoveCodePageKey, value); }
        }

        /// <summary>
        /// Raises the max-buffer-size edit with the caller's args; like the other printer settings
        /// here, the value itself is not part of the call.
        /// </summary>
        public static void OnPrinterEditMaxBufferSize(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditMaxBufferSizeKey, "PrinterEditMaxBufferSize", sender, e);
        }

        public static void OnPrinterEditMaxBufferSize(object sender)
        {
            RaiseEvent(PrinterEditMaxBufferSizeKey, "PrinterEditMaxBufferSize", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditMaxBufferSize
        {
            add { AddHandler(PrinterEditMaxBufferSizeKey, value); }
            remove { RemoveHandler(PrinterEditMaxBufferSizeKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditMaxBufferSize
        {
            add { AddPreviewHandler(PrinterEditMaxBufferSizeKey, value); }
            remove { RemovePreviewHandler(PrinterEditMaxBufferSizeKey, value); }
        }

        /// <summary>
        /// The cash-register events start here and follow the same pattern as the printer events,
        /// with their own keys. This overload forwards the caller's args for the baud-rate edit.
        /// </summary>
        public static void OnCashRegisterEditBaudRate(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditBaudRateKey, "CashRegisterEditBaudRate", sender, e);
        }

        public static void OnCashRegisterEditBaudRate(object sender)
        {
            RaiseEvent(CashRegisterEditBaudRateKey, "CashRegisterEditBaudRate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers to baud-rate edits, stored under CashRegisterEditBaudRateKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditBaudRate
        {
            add { AddHandler(CashRegisterEditBaudRateKey, value); }
            remove { RemoveHandler(CashRegisterEditBaudRateKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditBaudRate
        {
            add { AddPreviewHandler(CashRegisterEditBaudRateKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditBaudRateKey, value); }
        }

        /// <summary>
        /// Raises the cash-drawer edit with the caller's args.
        /// </summary>
        public static void OnCashRegisterEditCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditCashDrawerKey, "CashRegisterEditCashDrawer", sender, e);
        }

        public static void OnCashRegisterEditCashDrawer(object sender)
        {
            RaiseEvent(CashRegisterEditCashDrawerKey, "CashRegisterEditCashDrawer", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditCashDrawer
        {
            add { AddHandler(CashRegisterEditCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterEditCashDrawerKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCashDrawer
        {
            add { AddPreviewHandler(CashRegisterEditCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCashDrawerKey, value); }
        }

        /// <summary>
        /// The COM-port and Cr-port drawer edits below use two separate keys, so subscribing to one
        /// never delivers raises of the other.
        /// </summary>
        public static void OnCashRegisterEditCashDrawerComPort(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditCashDrawerComPortKey, "CashRegisterEditCashDrawerComPort", sender, e);
        }

        public static void OnCashRegisterEditCashDrawerComPort(object sender)
        {
            RaiseEvent(CashRegisterEditCashDrawerComPortKey, "CashRegisterEditCashDrawerComPort", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditCashDrawerComPort
        {
            add { AddHandler(CashRegisterEditCashDrawerComPortKey, value); }
            remove { RemoveHandler(CashRegisterEditCashDrawerComPortKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCashDrawerComPort
        {
            add { AddPreviewHandler(CashRegisterEditCashDrawerComPortKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCashDrawerComPortKey, value); }
        }

        /// <summary>
        /// Raises the Cr-port drawer edit under CashRegisterEditCashDrawerCrPortKey, distinct from
        /// the COM-port key above.
        /// </summary>
        public static void OnCashRegisterEditCashDrawerCrPort(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditCashDrawerCrPortKey, "CashRegisterEditCashDrawerCrPort", sender, e);
        }

        public static void OnCashRegisterEditCashDrawerCrPort(object sender)
        {
            RaiseEvent(CashRegisterEditCashDrawerCrPortKey, "CashRegisterEditCashDrawerCrPort", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditCashDrawerCrPort
        {
            add { AddHandler(CashRegisterEditCashDrawerCrPortKey, value); }
            remove { RemoveHandler(CashRegisterEditCashDrawerCrPortKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCashDrawerCrPort
        {
            add { AddPreviewHandler(CashRegisterEditCashDrawerCrPortKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCashDrawerCrPortKey, value); }
        }

        /// <summary>
        /// Raises the drawer-options edit with the caller's args.
        /// </summary>
        public static void OnCashRegisterEditCashDrawerOptions(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditCashDrawerOptionsKey, "CashRegisterEditCashDrawerOptions", sender, e);
        }

        public static void OnCashRegisterEditCashDrawerOptions(object sender)
        {
            RaiseEvent(CashRegisterEditCashDrawerOptionsKey, "CashRegisterEditCashDrawerOptions", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditCashDrawerOptions
        {
            add { AddHandler(CashRegisterEditCashDrawerOptionsKey, value); }
            remove { RemoveHandler(CashRegisterEditCashDrawerOptionsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCashDrawerOptions
        {
            add { AddPreviewHandler(CashRegisterEditCashDrawerOptionsKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCashDrawerOptionsKey, value); }
        }

        /// <summary>
        /// Raises the cash-number edit; the sender is forwarded as given.
        /// </summary>
        public static void OnCashRegisterEditCashNumber(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditCashNumberKey, "CashRegisterEditCashNumber", sender, e);
        }

        public static void OnCashRegisterEditCashNumber(object sender)
        {
            RaiseEvent(CashRegisterEditCashNumberKey, "CashRegisterEditCashNumber", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditCashNumber
        {
            add { AddHandler(CashRegisterEditCashNumberKey, value); }
            remove { RemoveHandler(CashRegisterEditCashNumberKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCashNumber
        {
            add { AddPreviewHandler(CashRegisterEditCashNumberKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCashNumberKey, value); }
        }

        /// <summary>
        /// Raises the cheque text-attributes edit with the caller's args.
        /// </summary>
        public static void OnCashRegisterEditChequeTextAttributes(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditChequeTextAttributesKey, "CashRegisterEditChequeTextAttributes", sender, e);
        }

        public static void OnCashRegisterEditChequeTextAttributes(object sender)
        {
            RaiseEvent(CashRegisterEditChequeTextAttributesKey, "CashRegisterEditChequeTextAttributes", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditChequeTextAttributes
        {
            add { AddHandler(CashRegisterEditChequeTextAttributesKey, value); }
            remove { RemoveHandler(CashRegisterEditChequeTextAttributesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditChequeTextAttributes
        {
            add { AddPreviewHandler(CashRegisterEditChequeTextAttributesKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditChequeTextAttributesKey, value); }
        }

        /// <summary>
        /// Raises the cheque text-chars edit; this uses a different key from the attributes edit
        /// above, so handlers of one do not see the other.
        /// </summary>
        public static void OnCashRegisterEditChequeTextChars(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditChequeTextCharsKey, "CashRegisterEditChequeTextChars", sender, e);
        }

        public static void OnCashRegisterEditChequeTextChars(object sender)
        {
            RaiseEvent(CashRegisterEditChequeTextCharsKey, "CashRegisterEditChequeTextChars", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditChequeTextChars
        {
            add { AddHandler(CashRegisterEditChequeTextCharsKey, value); }
            remove { RemoveHandler(CashRegisterEditChequeTextCharsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditChequeTextChars
        {
            add { AddPreviewHandler(CashRegisterEditChequeTextCharsKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditChequeTextCharsKey, value); }
        }

        /// <summary>
        /// Raises the courier settlement-address edit with the caller's args.
        /// </summary>
        public static void OnCashRegisterEditCourierSettlementAddress(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditCourierSettlementAddressKey, "CashRegisterEditCourierSettlementAddress", sender, e);
        }

        public static void OnCashRegisterEditCourierSettlementAddress(object sender)
        {
            RaiseEvent(CashRegisterEditCourierSettlementAddressKey, "CashRegisterEditCourierSettlementAddress", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditCourierSettlementAddress
        {
            add { AddHandler(CashRegisterEditCourierSettlementAddressKey, value); }
            remove { RemoveHandler(CashRegisterEditCourierSettlementAddressKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCourierSettlementAddress
        {
            add { AddPreviewHandler(CashRegisterEditCourierSettlementAddressKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCourierSettlementAddressKey, value); }
        }

        /// <summary>
        /// Raises the courier settlement-place edit; its key is separate from the
        /// settlement-address key.
        /// </summary>
        public static void OnCashRegisterEditCourierSettlementPlace(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditCourierSettlementPlaceKey, "CashRegisterEditCourierSettlementPlace", sender, e);
        }

        public static void OnCashRegisterEditCourierSettlementPlace(object sender)
        {
            RaiseEvent(CashRegisterEditCourierSettlementPlaceKey, "CashRegisterEditCourierSettlementPlace", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CashRegisterEditCourierSettlementPlace
        {
            add { AddHandler(CashRegisterEditCourierSettlementPlaceKey, value); }
            remove { RemoveHandler(CashRegisterEditCourierSettlementPlaceKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCourierSettlementPlace
        {
            add { AddPreviewHandler(CashRegisterEditCourierSettlementPlaceKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCourierSettlementPlaceKey, value); }
        }

        /// <summary>
        /// Raises the customer-display chars edit with the caller's args, the last cash-register
        /// setting in this part.
        /// </summary>
        public static void OnCashRegisterEditCustomerDisplayChars(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterEditCustomerDisplayCharsKey, "CashRegisterEditCustomerDisplayChars", sender, e);
        }

        public static void OnCashRegisterEditCustomerDisplayChars(object sender)
        {
            RaiseEvent(CashRegisterEditCustomerDisplayCharsKey, "CashRegisterEditCustomerDisplayChars", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers to customer-display chars edits; as with every event here, the accessors
        /// store nothing in this class and defer to the helpers under the key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditCustomerDisplayChars
        {
            add { AddHandler(CashRegisterEditCustomerDisplayCharsKey, value); }
            remove { RemoveHandler(CashRegisterEditCustomerDisplayCharsKey, value); }
        }

        /// <summary>
        /// The internal preview channel for customer-display chars edits, registered through the
        /// preview helpers under the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCustomerDisplayChars
        {
            add { AddPreviewHandler(CashRegisterEditCustomerDisplayCharsKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCustomerDisplayCharsKey, value); }
        }
    }
}
