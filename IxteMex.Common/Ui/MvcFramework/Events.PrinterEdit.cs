#pragma warning disable 1591

using System;
using System.Windows;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {

		#region Routed Events Registration

        /// <summary>
        /// Because this event has explicit add and remove accessors, the compiler creates no
        /// backing delegate field for it. A statement such as "ScalesEditTerminal += handler"
        /// becomes a call to AddHandler with ScalesEditTerminalKey. For the same reason the event
        /// cannot be invoked by name inside this class; handlers are reached only through whatever
        /// is stored under the key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ScalesEditTerminal
        {
            // The key, not the event name, ties this subscription to a notification, so every
            // member of one notification must name the same key field. Pointing this at another
            // key would attach subscribers to a different notification without any compiler error.
            add { AddHandler(ScalesEditTerminalKey, value); }
            remove { RemoveHandler(ScalesEditTerminalKey, value); }
        }
        
        /// <summary>
        /// Being internal, the preview side can only be subscribed from code in the same assembly,
        /// while outside code sees just the public event. It reuses ScalesEditTerminalKey, so a
        /// preview handler and a normal handler for this notification differ only in which helper
        /// received them.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditTerminal
        {
            add { AddPreviewHandler(ScalesEditTerminalKey, value); }
            remove { RemovePreviewHandler(ScalesEditTerminalKey, value); }
        }




        /// <summary>
        /// Hands the caller's own arguments object to RaiseEvent unchanged, so anything set on e
        /// before the call reaches the raise. The string literal repeats the event's name, and the
        /// compiler does not keep it in step with the key or the event, so a rename must change all
        /// three together.
        /// </summary>
        public static void OnScalesEditTimeStable(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ScalesEditTimeStableKey, "ScalesEditTimeStable", sender, e);
        }

        /// <summary>
        /// Convenience overload for callers with no arguments of their own. For example,
        /// OnScalesEditTimeStable(this) performs the same call as OnScalesEditTimeStable(this,
        /// RoutedEventArgsEmpty).
        /// </summary>
        public static void OnScalesEditTimeStable(object sender)
        {
            RaiseEvent(ScalesEditTimeStableKey, "ScalesEditTimeStable", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers attached here are stored under ScalesEditTimeStableKey. That is the same key
        /// both OnScalesEditTimeStable overloads raise with, which is what connects them to those
        /// calls.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ScalesEditTimeStable
        {
            add { AddHandler(ScalesEditTimeStableKey, value); }
            remove { RemoveHandler(ScalesEditTimeStableKey, value); }
        }
        
        /// <summary>
        /// Preview subscription for the same key the two raise methods above use. It is internal,
        /// so it cannot be reached from other assemblies.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewScalesEditTimeStable
        {
            add { AddPreviewHandler(ScalesEditTimeStableKey, value); }
            remove { RemovePreviewHandler(ScalesEditTimeStableKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditPortType with caller-built arguments. The key and the literal must
        /// both name PrinterEditPortType; if either were copied from a neighbouring block, the
        /// raise would go to the wrong notification or carry the wrong name.
        /// </summary>
        public static void OnPrinterEditPortType(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditPortTypeKey, "PrinterEditPortType", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty, so handlers of this call receive no caller-specific data in
        /// the arguments.
        /// </summary>
        public static void OnPrinterEditPortType(object sender)
        {
            RaiseEvent(PrinterEditPortTypeKey, "PrinterEditPortType", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public entry point for listening to PrinterEditPortType; add and remove are forwarded
        /// with PrinterEditPortTypeKey, so a handler added here is reached by both
        /// OnPrinterEditPortType overloads.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditPortType
        {
            add { AddHandler(PrinterEditPortTypeKey, value); }
            remove { RemoveHandler(PrinterEditPortTypeKey, value); }
        }
        
        /// <summary>
        /// Internal preview subscription on the same PrinterEditPortTypeKey as the public event
        /// above.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditPortType
        {
            add { AddPreviewHandler(PrinterEditPortTypeKey, value); }
            remove { RemovePreviewHandler(PrinterEditPortTypeKey, value); }
        }




        /// <summary>
        /// Same pattern as the blocks above. PrinterEditNetworkPortNumberKey identifies the
        /// notification, and the literal carries the event's name alongside it.
        /// </summary>
        public static void OnPrinterEditNetworkPortNumber(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditNetworkPortNumberKey, "PrinterEditNetworkPortNumber", sender, e);
        }

        /// <summary>
        /// Equivalent to calling the two-argument overload with RoutedEventArgsEmpty as the
        /// arguments.
        /// </summary>
        public static void OnPrinterEditNetworkPortNumber(object sender)
        {
            RaiseEvent(PrinterEditNetworkPortNumberKey, "PrinterEditNetworkPortNumber", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribe and unsubscribe both go through PrinterEditNetworkPortNumberKey. Removing a
        /// handler therefore targets the same key it was added under.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditNetworkPortNumber
        {
            add { AddHandler(PrinterEditNetworkPortNumberKey, value); }
            remove { RemoveHandler(PrinterEditNetworkPortNumberKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditNetworkPortNumber
        {
            add { AddPreviewHandler(PrinterEditNetworkPortNumberKey, value); }
            remove { RemovePreviewHandler(PrinterEditNetworkPortNumberKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditLegacyPortNumber using the caller's arguments. Changing the key here
        /// without changing the accessors below would separate the raise from its subscribers.
        /// </summary>
        public static void OnPrinterEditLegacyPortNumber(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditLegacyPortNumberKey, "PrinterEditLegacyPortNumber", sender, e);
        }

        public static void OnPrinterEditLegacyPortNumber(object sender)
        {
            RaiseEvent(PrinterEditLegacyPortNumberKey, "PrinterEditLegacyPortNumber", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for PrinterEditLegacyPortNumber are stored under the key shared with the two
        /// raise overloads above.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditLegacyPortNumber
        {
            add { AddHandler(PrinterEditLegacyPortNumberKey, value); }
            remove { RemoveHandler(PrinterEditLegacyPortNumberKey, value); }
        }
        
        /// <summary>
        /// Internal preview counterpart on PrinterEditLegacyPortNumberKey. Outside assemblies
        /// cannot see or subscribe to it.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditLegacyPortNumber
        {
            add { AddPreviewHandler(PrinterEditLegacyPortNumberKey, value); }
            remove { RemovePreviewHandler(PrinterEditLegacyPortNumberKey, value); }
        }




        /// <summary>
        /// Forwards sender and arguments for PrinterEditLegacyBaudRate to RaiseEvent with its key
        /// and name literal.
        /// </summary>
        public static void OnPrinterEditLegacyBaudRate(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditLegacyBaudRateKey, "PrinterEditLegacyBaudRate", sender, e);
        }

        /// <summary>
        /// Argument-free form. It calls RaiseEvent with RoutedEventArgsEmpty, exactly as the
        /// two-argument overload would with that value.
        /// </summary>
        public static void OnPrinterEditLegacyBaudRate(object sender)
        {
            RaiseEvent(PrinterEditLegacyBaudRateKey, "PrinterEditLegacyBaudRate", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditLegacyBaudRate
        {
            add { AddHandler(PrinterEditLegacyBaudRateKey, value); }
            remove { RemoveHandler(PrinterEditLegacyBaudRateKey, value); }
        }
        
        /// <summary>
        /// The preview and normal subscriptions for PrinterEditLegacyBaudRate share one key. Only
        /// the Add/RemovePreviewHandler helpers set this path apart.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditLegacyBaudRate
        {
            add { AddPreviewHandler(PrinterEditLegacyBaudRateKey, value); }
            remove { RemovePreviewHandler(PrinterEditLegacyBaudRateKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditLegacyFlowControl. The literal must stay identical to the event's name
        /// so that the name and the key describe the same notification.
        /// </summary>
        public static void OnPrinterEditLegacyFlowControl(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditLegacyFlowControlKey, "PrinterEditLegacyFlowControl", sender, e);
        }

        public static void OnPrinterEditLegacyFlowControl(object sender)
        {
            RaiseEvent(PrinterEditLegacyFlowControlKey, "PrinterEditLegacyFlowControl", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription point for PrinterEditLegacyFlowControl, keyed by
        /// PrinterEditLegacyFlowControlKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditLegacyFlowControl
        {
            add { AddHandler(PrinterEditLegacyFlowControlKey, value); }
            remove { RemoveHandler(PrinterEditLegacyFlowControlKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditLegacyFlowControl
        {
            add { AddPreviewHandler(PrinterEditLegacyFlowControlKey, value); }
            remove { RemovePreviewHandler(PrinterEditLegacyFlowControlKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditDpi with the caller's arguments passed through untouched.
        /// </summary>
        public static void OnPrinterEditDpi(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditDpiKey, "PrinterEditDpi", sender, e);
        }

        /// <summary>
        /// For example, OnPrinterEditDpi(sender) makes the same RaiseEvent call as
        /// OnPrinterEditDpi(sender, RoutedEventArgsEmpty).
        /// </summary>
        public static void OnPrinterEditDpi(object sender)
        {
            RaiseEvent(PrinterEditDpiKey, "PrinterEditDpi", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditDpi
        {
            add { AddHandler(PrinterEditDpiKey, value); }
            remove { RemoveHandler(PrinterEditDpiKey, value); }
        }
        
        /// <summary>
        /// Internal preview accessors on PrinterEditDpiKey, the key shared with the public event
        /// and both raise overloads.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditDpi
        {
            add { AddPreviewHandler(PrinterEditDpiKey, value); }
            remove { RemovePreviewHandler(PrinterEditDpiKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditEmptyLines; key and literal are paired exactly as in every other raise
        /// method in this class.
        /// </summary>
        public static void OnPrinterEditEmptyLines(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditEmptyLinesKey, "PrinterEditEmptyLines", sender, e);
        }

        public static void OnPrinterEditEmptyLines(object sender)
        {
            RaiseEvent(PrinterEditEmptyLinesKey, "PrinterEditEmptyLines", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Accessors for PrinterEditEmptyLines forward to the key-based helpers, so no delegate
        /// field exists for this event either.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditEmptyLines
        {
            add { AddHandler(PrinterEditEmptyLinesKey, value); }
            remove { RemoveHandler(PrinterEditEmptyLinesKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditEmptyLines
        {
            add { AddPreviewHandler(PrinterEditEmptyLinesKey, value); }
            remove { RemovePreviewHandler(PrinterEditEmptyLinesKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditPrintOrientation with explicit arguments from the caller.
        /// </summary>
        public static void OnPrinterEditPrintOrientation(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditPrintOrientationKey, "PrinterEditPrintOrientation", sender, e);
        }

        public static void OnPrinterEditPrintOrientation(object sender)
        {
            RaiseEvent(PrinterEditPrintOrientationKey, "PrinterEditPrintOrientation", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers added here are the ones reached when either OnPrinterEditPrintOrientation
        /// overload runs, because all three use PrinterEditPrintOrientationKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditPrintOrientation
        {
            add { AddHandler(PrinterEditPrintOrientationKey, value); }
            remove { RemoveHandler(PrinterEditPrintOrientationKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditPrintOrientation
        {
            add { AddPreviewHandler(PrinterEditPrintOrientationKey, value); }
            remove { RemovePreviewHandler(PrinterEditPrintOrientationKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditPageWidth. The notification is kept separate from
        /// PrinterEditPageWidthInMm below, which has its own key and literal.
        /// </summary>
        public static void OnPrinterEditPageWidth(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditPageWidthKey, "PrinterEditPageWidth", sender, e);
        }

        public static void OnPrinterEditPageWidth(object sender)
        {
            RaiseEvent(PrinterEditPageWidthKey, "PrinterEditPageWidth", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditPageWidth
        {
            add { AddHandler(PrinterEditPageWidthKey, value); }
            remove { RemoveHandler(PrinterEditPageWidthKey, value); }
        }
        
        /// <summary>
        /// Internal preview subscription on PrinterEditPageWidthKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditPageWidth
        {
            add { AddPreviewHandler(PrinterEditPageWidthKey, value); }
            remove { RemovePreviewHandler(PrinterEditPageWidthKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditPageHeight with the caller's arguments, under its own key and name.
        /// </summary>
        public static void OnPrinterEditPageHeight(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditPageHeightKey, "PrinterEditPageHeight", sender, e);
        }

        public static void OnPrinterEditPageHeight(object sender)
        {
            RaiseEvent(PrinterEditPageHeightKey, "PrinterEditPageHeight", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for PrinterEditPageHeight; this is a different key from
        /// PrinterEditPageHeightInMm, so subscribing to one does not subscribe to the other.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditPageHeight
        {
            add { AddHandler(PrinterEditPageHeightKey, value); }
            remove { RemoveHandler(PrinterEditPageHeightKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditPageHeight
        {
            add { AddPreviewHandler(PrinterEditPageHeightKey, value); }
            remove { RemovePreviewHandler(PrinterEditPageHeightKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditPageWidthInMm. Because this key is distinct from
        /// PrinterEditPageWidthKey, each of the two page width notifications reaches only its own
        /// subscribers.
        /// </summary>
        public static void OnPrinterEditPageWidthInMm(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditPageWidthInMmKey, "PrinterEditPageWidthInMm", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty when the caller has no arguments to supply.
        /// </summary>
        public static void OnPrinterEditPageWidthInMm(object sender)
        {
            RaiseEvent(PrinterEditPageWidthInMmKey, "PrinterEditPageWidthInMm", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditPageWidthInMm
        {
            add { AddHandler(PrinterEditPageWidthInMmKey, value); }
            remove { RemoveHandler(PrinterEditPageWidthInMmKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditPageWidthInMm
        {
            add { AddPreviewHandler(PrinterEditPageWidthInMmKey, value); }
            remove { RemovePreviewHandler(PrinterEditPageWidthInMmKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditPageHeightInMm using its own key and name literal.
        /// </summary>
        public static void OnPrinterEditPageHeightInMm(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditPageHeightInMmKey, "PrinterEditPageHeightInMm", sender, e);
        }

        public static void OnPrinterEditPageHeightInMm(object sender)
        {
            RaiseEvent(PrinterEditPageHeightInMmKey, "PrinterEditPageHeightInMm", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditPageHeightInMm
        {
            add { AddHandler(PrinterEditPageHeightInMmKey, value); }
            remove { RemoveHandler(PrinterEditPageHeightInMmKey, value); }
        }
        
        /// <summary>
        /// Internal preview counterpart for PrinterEditPageHeightInMm on the shared key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditPageHeightInMm
        {
            add { AddPreviewHandler(PrinterEditPageHeightInMmKey, value); }
            remove { RemovePreviewHandler(PrinterEditPageHeightInMmKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditAutoWidth with the caller's arguments.
        /// </summary>
        public static void OnPrinterEditAutoWidth(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditAutoWidthKey, "PrinterEditAutoWidth", sender, e);
        }

        public static void OnPrinterEditAutoWidth(object sender)
        {
            RaiseEvent(PrinterEditAutoWidthKey, "PrinterEditAutoWidth", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers to PrinterEditAutoWidth are stored under PrinterEditAutoWidthKey by
        /// AddHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditAutoWidth
        {
            add { AddHandler(PrinterEditAutoWidthKey, value); }
            remove { RemoveHandler(PrinterEditAutoWidthKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditAutoWidth
        {
            add { AddPreviewHandler(PrinterEditAutoWidthKey, value); }
            remove { RemovePreviewHandler(PrinterEditAutoWidthKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditAutoHeight; the key and literal follow the same pairing rule as every
        /// other block here.
        /// </summary>
        public static void OnPrinterEditAutoHeight(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditAutoHeightKey, "PrinterEditAutoHeight", sender, e);
        }

        public static void OnPrinterEditAutoHeight(object sender)
        {
            RaiseEvent(PrinterEditAutoHeightKey, "PrinterEditAutoHeight", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditAutoHeight
        {
            add { AddHandler(PrinterEditAutoHeightKey, value); }
            remove { RemoveHandler(PrinterEditAutoHeightKey, value); }
        }
        
        /// <summary>
        /// Preview accessors for PrinterEditAutoHeight are internal and share the public event's
        /// key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditAutoHeight
        {
            add { AddPreviewHandler(PrinterEditAutoHeightKey, value); }
            remove { RemovePreviewHandler(PrinterEditAutoHeightKey, value); }
        }




        /// <summary>
        /// Each of the four margin notifications from here on has its own key, so raising one
        /// margin notification reaches only that notification's subscribers.
        /// </summary>
        public static void OnPrinterEditMarginLeft(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditMarginLeftKey, "PrinterEditMarginLeft", sender, e);
        }

        public static void OnPrinterEditMarginLeft(object sender)
        {
            RaiseEvent(PrinterEditMarginLeftKey, "PrinterEditMarginLeft", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for PrinterEditMarginLeft via PrinterEditMarginLeftKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditMarginLeft
        {
            add { AddHandler(PrinterEditMarginLeftKey, value); }
            remove { RemoveHandler(PrinterEditMarginLeftKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditMarginLeft
        {
            add { AddPreviewHandler(PrinterEditMarginLeftKey, value); }
            remove { RemovePreviewHandler(PrinterEditMarginLeftKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditMarginRight with the caller's arguments.
        /// </summary>
        public static void OnPrinterEditMarginRight(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditMarginRightKey, "PrinterEditMarginRight", sender, e);
        }

        public static void OnPrinterEditMarginRight(object sender)
        {
            RaiseEvent(PrinterEditMarginRightKey, "PrinterEditMarginRight", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditMarginRight
        {
            add { AddHandler(PrinterEditMarginRightKey, value); }
            remove { RemoveHandler(PrinterEditMarginRightKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditMarginRight
        {
            add { AddPreviewHandler(PrinterEditMarginRightKey, value); }
            remove { RemovePreviewHandler(PrinterEditMarginRightKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditMarginTop; the name literal matches the event's name.
        /// </summary>
        public static void OnPrinterEditMarginTop(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditMarginTopKey, "PrinterEditMarginTop", sender, e);
        }

        public static void OnPrinterEditMarginTop(object sender)
        {
            RaiseEvent(PrinterEditMarginTopKey, "PrinterEditMarginTop", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditMarginTop
        {
            add { AddHandler(PrinterEditMarginTopKey, value); }
            remove { RemoveHandler(PrinterEditMarginTopKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditMarginTop
        {
            add { AddPreviewHandler(PrinterEditMarginTopKey, value); }
            remove { RemovePreviewHandler(PrinterEditMarginTopKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditMarginBottom with the caller's arguments.
        /// </summary>
        public static void OnPrinterEditMarginBottom(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditMarginBottomKey, "PrinterEditMarginBottom", sender, e);
        }

        public static void OnPrinterEditMarginBottom(object sender)
        {
            RaiseEvent(PrinterEditMarginBottomKey, "PrinterEditMarginBottom", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditMarginBottom
        {
            add { AddHandler(PrinterEditMarginBottomKey, value); }
            remove { RemoveHandler(PrinterEditMarginBottomKey, value); }
        }
        
        /// <summary>
        /// Internal preview subscription for PrinterEditMarginBottom on its shared key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditMarginBottom
        {
            add { AddPreviewHandler(PrinterEditMarginBottomKey, value); }
            remove { RemovePreviewHandler(PrinterEditMarginBottomKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditLinesCount with the caller's arguments. This is a separate key from
        /// PrinterEditEmptyLines above, so the two notifications do not share handlers.
        /// </summary>
        public static void OnPrinterEditLinesCount(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditLinesCountKey, "PrinterEditLinesCount", sender, e);
        }

        public static void OnPrinterEditLinesCount(object sender)
        {
            RaiseEvent(PrinterEditLinesCountKey, "PrinterEditLinesCount", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditLinesCount
        {
            add { AddHandler(PrinterEditLinesCountKey, value); }
            remove { RemoveHandler(PrinterEditLinesCountKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditLinesCount
        {
            add { AddPreviewHandler(PrinterEditLinesCountKey, value); }
            remove { RemovePreviewHandler(PrinterEditLinesCountKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditSystemPrinterName, passing sender and arguments through to RaiseEvent.
        /// </summary>
        public static void OnPrinterEditSystemPrinterName(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditSystemPrinterNameKey, "PrinterEditSystemPrinterName", sender, e);
        }

        public static void OnPrinterEditSystemPrinterName(object sender)
        {
            RaiseEvent(PrinterEditSystemPrinterNameKey, "PrinterEditSystemPrinterName", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for PrinterEditSystemPrinterName are stored under its key and removed through
        /// the same key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditSystemPrinterName
        {
            add { AddHandler(PrinterEditSystemPrinterNameKey, value); }
            remove { RemoveHandler(PrinterEditSystemPrinterNameKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditSystemPrinterName
        {
            add { AddPreviewHandler(PrinterEditSystemPrinterNameKey, value); }
            remove { RemovePreviewHandler(PrinterEditSystemPrinterNameKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditFontFamily with the caller's arguments.
        /// </summary>
        public static void OnPrinterEditFontFamily(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditFontFamilyKey, "PrinterEditFontFamily", sender, e);
        }

        public static void OnPrinterEditFontFamily(object sender)
        {
            RaiseEvent(PrinterEditFontFamilyKey, "PrinterEditFontFamily", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditFontFamily
        {
            add { AddHandler(PrinterEditFontFamilyKey, value); }
            remove { RemoveHandler(PrinterEditFontFamilyKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditFontFamily
        {
            add { AddPreviewHandler(PrinterEditFontFamilyKey, value); }
            remove { RemovePreviewHandler(PrinterEditFontFamilyKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditFontSize; the key and the literal must both refer to
        /// PrinterEditFontSize.
        /// </summary>
        public static void OnPrinterEditFontSize(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditFontSizeKey, "PrinterEditFontSize", sender, e);
        }

        public static void OnPrinterEditFontSize(object sender)
        {
            RaiseEvent(PrinterEditFontSizeKey, "PrinterEditFontSize", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditFontSize
        {
            add { AddHandler(PrinterEditFontSizeKey, value); }
            remove { RemoveHandler(PrinterEditFontSizeKey, value); }
        }
        
        /// <summary>
        /// Internal preview accessors on PrinterEditFontSizeKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditFontSize
        {
            add { AddPreviewHandler(PrinterEditFontSizeKey, value); }
            remove { RemovePreviewHandler(PrinterEditFontSizeKey, value); }
        }




        /// <summary>
        /// The raw-command notifications from here on each use their own key and literal, so
        /// subscribing to one of them does not subscribe to the others.
        /// </summary>
        public static void OnPrinterEditTextRawCommand(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditTextRawCommandKey, "PrinterEditTextRawCommand", sender, e);
        }

        public static void OnPrinterEditTextRawCommand(object sender)
        {
            RaiseEvent(PrinterEditTextRawCommandKey, "PrinterEditTextRawCommand", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for PrinterEditTextRawCommand through its key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrinterEditTextRawCommand
        {
            add { AddHandler(PrinterEditTextRawCommandKey, value); }
            remove { RemoveHandler(PrinterEditTextRawCommandKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditTextRawCommand
        {
            add { AddPreviewHandler(PrinterEditTextRawCommandKey, value); }
            remove { RemovePreviewHandler(PrinterEditTextRawCommandKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditBarcodeRawCommand with the caller's arguments.
        /// </summary>
        public static void OnPrinterEditBarcodeRawCommand(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditBarcodeRawCommandKey, "PrinterEditBarcodeRawCommand", sender, e);
        }

        public static void OnPrinterEditBarcodeRawCommand(object sender)
        {
            RaiseEvent(PrinterEditBarcodeRawCommandKey, "PrinterEditBarcodeRawCommand", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditBarcodeRawCommand
        {
            add { AddHandler(PrinterEditBarcodeRawCommandKey, value); }
            remove { RemoveHandler(PrinterEditBarcodeRawCommandKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditBarcodeRawCommand
        {
            add { AddPreviewHandler(PrinterEditBarcodeRawCommandKey, value); }
            remove { RemovePreviewHandler(PrinterEditBarcodeRawCommandKey, value); }
        }




        /// <summary>
        /// Raises PrinterEditQrCodeRawCommand under its own key and name literal.
        /// </summary>
        public static void OnPrinterEditQrCodeRawCommand(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrinterEditQrCodeRawCommandKey, "PrinterEditQrCodeRawCommand", sender, e);
        }

        public static void OnPrinterEditQrCodeRawCommand(object sender)
        {
            RaiseEvent(PrinterEditQrCodeRawCommandKey, "PrinterEditQrCodeRawCommand", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> PrinterEditQrCodeRawCommand
        {
            add { AddHandler(PrinterEditQrCodeRawCommandKey, value); }
            remove { RemoveHandler(PrinterEditQrCodeRawCommandKey, value); }
        }
        
        /// <summary>
        /// Internal preview counterpart for PrinterEditQrCodeRawCommand.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrinterEditQrCodeRawCommand
        {
            add { AddPreviewHandler(PrinterEditQrCodeRawCommandKey, value); }
            remove { RemovePreviewHandler(PrinterEditQrCodeRawCommandKey, value); }
        }




        /// <summary>
        /// Callers of this method pass their own RoutedEventArgs. When there is nothing to carry,
        /// passing RoutedEventArgsEmpty gives the same call the one-argument overloads in this
        /// class make.
        /// </summary>
        public static void OnPrinterEditLogoRawCommand(object sender, RoutedEventArgs e)
        {
            // The literal and PrinterEditLogoRawCommandKey must both name the same notification;
            // if one is renamed, the other must change with it.
            RaiseEvent(PrinterEditLogoRawCommandKey, "PrinterEditLogoRawCommand", sender, e);
        }



		#endregion

    }
}
#pragma warning restore 1591
