/*
 * Gives the cash-register editor one static, key-based event channel for each setting change
 * (cheque text, courier settlement, customer display, encashment, ports and host, model, tax
 * options, upload scheme) and for each cash-drawer action. Every channel follows the same pattern:
 * a pair of On methods passes a key and a name string to RaiseEvent, a public event subscribes
 * through AddHandler and RemoveHandler, and an internal Preview event subscribes through
 * AddPreviewHandler and RemovePreviewHandler with the same key. Only the first member differs,
 * since it is a lone Preview accessor for the cash-number key. Senders never hold their own
 * delegates, because the key is the only link between raising and subscribing.
 */
using System;
using System.Windows;
using JetBrains.Annotations;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        #region Handling declarations

        /// <summary>
        /// Internal Preview subscription for the cash-number key. It uses the preview helpers, so
        /// it is kept apart from ordinary handlers even though both are filed under the same key.
        /// [CanBeNull] is a JetBrains annotation that tells analysis tools the delegate value may
        /// be null. It adds no runtime check here.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCashNumber
        {
            // The handler is passed through to AddPreviewHandler without a null check or
            // de-duplication at this level. Any such rules belong to the helper.
            add { AddPreviewHandler(CashRegisterEditCashNumberKey, value); }
            // Removal must use the same key as the add accessor, or a handler registered above
            // could not be found again.
            remove { RemovePreviewHandler(CashRegisterEditCashNumberKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditChequeTextAttributes(object sender, RoutedEventArgs e)
        {
            // Forwards the caller's own RoutedEventArgs together with the key and a literal name
            // that repeats the event's name. Renaming the event does not update this string, so
            // both must be changed together.
            RaiseEvent(CashRegisterEditChequeTextAttributesKey, "CashRegisterEditChequeTextAttributes", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditChequeTextAttributes(object sender)
        {
            // Overload for callers that have no arguments to pass. RoutedEventArgsEmpty is
            // supplied instead, so the caller keeps no reference to the arguments and cannot read
            // back anything a handler sets on them.
            RaiseEvent(CashRegisterEditChequeTextAttributesKey, "CashRegisterEditChequeTextAttributes", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditChequeTextAttributes
        {
            // Public subscription goes through AddHandler rather than a compiler-generated field.
            // The delegate is stored under the key, and RaiseEvent finds it there.
            add { AddHandler(CashRegisterEditChequeTextAttributesKey, value); }
            // Unsubscribing needs the same delegate instance and the same key that were used to
            // subscribe.
            remove { RemoveHandler(CashRegisterEditChequeTextAttributesKey, value); }
        }


        /// <summary>
        /// The same key as the public event above, but registered through the preview helpers. Only
        /// code inside this assembly can attach here, because the event is internal.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditChequeTextAttributes
        {
            // Registers the handler under the cheque-text-attributes key in the preview set kept
            // by AddPreviewHandler.
            add { AddPreviewHandler(CashRegisterEditChequeTextAttributesKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditChequeTextAttributesKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditChequeTextChars(object sender, RoutedEventArgs e)
        {
            // Raises the cheque-text-chars channel. Key, name literal, sender and arguments go to
            // RaiseEvent in the same order as in every other On method here.
            RaiseEvent(CashRegisterEditChequeTextCharsKey, "CashRegisterEditChequeTextChars", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditChequeTextChars(object sender)
        {
            // Convenience form of the method above that substitutes RoutedEventArgsEmpty for the
            // arguments.
            RaiseEvent(CashRegisterEditChequeTextCharsKey, "CashRegisterEditChequeTextChars", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditChequeTextChars
        {
            // The cheque-text-chars key ties this subscription to both On overloads above. A
            // handler added here is reached by either of them.
            add { AddHandler(CashRegisterEditChequeTextCharsKey, value); }
            remove { RemoveHandler(CashRegisterEditChequeTextCharsKey, value); }
        }


        /// <summary>
        /// Internal preview counterpart, sharing the cheque-text-chars key with the public event.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditChequeTextChars
        {
            add { AddPreviewHandler(CashRegisterEditChequeTextCharsKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditChequeTextCharsKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCourierSettlementAddress(object sender, RoutedEventArgs e)
        {
            // Courier settlement address channel. The name literal
            // "CashRegisterEditCourierSettlementAddress" matches the event name exactly and is
            // passed alongside the key.
            RaiseEvent(CashRegisterEditCourierSettlementAddressKey, "CashRegisterEditCourierSettlementAddress", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCourierSettlementAddress(object sender)
        {
            // Used when the sender has no RoutedEventArgs of its own. Handlers then see
            // RoutedEventArgsEmpty rather than null.
            RaiseEvent(CashRegisterEditCourierSettlementAddressKey, "CashRegisterEditCourierSettlementAddress", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditCourierSettlementAddress
        {
            // Public subscription keyed by the courier settlement address key. The add and remove
            // accessors must use the same key.
            add { AddHandler(CashRegisterEditCourierSettlementAddressKey, value); }
            remove { RemoveHandler(CashRegisterEditCourierSettlementAddressKey, value); }
        }


        /// <summary>
        /// Preview subscription for the courier settlement address. It is internal, so handlers can
        /// only be attached from this assembly.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCourierSettlementAddress
        {
            add { AddPreviewHandler(CashRegisterEditCourierSettlementAddressKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCourierSettlementAddressKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCourierSettlementPlace(object sender, RoutedEventArgs e)
        {
            // Courier settlement place channel. This key is distinct from the settlement address
            // key, so handlers of one never receive the other's raises.
            RaiseEvent(CashRegisterEditCourierSettlementPlaceKey, "CashRegisterEditCourierSettlementPlace", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCourierSettlementPlace(object sender)
        {
            // Argument-less overload for the settlement place channel. It forwards
            // RoutedEventArgsEmpty.
            RaiseEvent(CashRegisterEditCourierSettlementPlaceKey, "CashRegisterEditCourierSettlementPlace", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditCourierSettlementPlace
        {
            // The handler is stored under the settlement place key through AddHandler.
            add { AddHandler(CashRegisterEditCourierSettlementPlaceKey, value); }
            remove { RemoveHandler(CashRegisterEditCourierSettlementPlaceKey, value); }
        }


        /// <summary>
        /// Preview registration under the same settlement place key, kept apart by the preview
        /// helper pair.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCourierSettlementPlace
        {
            add { AddPreviewHandler(CashRegisterEditCourierSettlementPlaceKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCourierSettlementPlaceKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCustomerDisplayChars(object sender, RoutedEventArgs e)
        {
            // Customer display chars channel. It passes the caller's RoutedEventArgs unchanged to
            // RaiseEvent.
            RaiseEvent(CashRegisterEditCustomerDisplayCharsKey, "CashRegisterEditCustomerDisplayChars", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCustomerDisplayChars(object sender)
        {
            // Same raise with RoutedEventArgsEmpty, for callers that only have a sender.
            RaiseEvent(CashRegisterEditCustomerDisplayCharsKey, "CashRegisterEditCustomerDisplayChars", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditCustomerDisplayChars
        {
            // Public subscription for the customer display chars key.
            add { AddHandler(CashRegisterEditCustomerDisplayCharsKey, value); }
            remove { RemoveHandler(CashRegisterEditCustomerDisplayCharsKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the customer display chars key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCustomerDisplayChars
        {
            add { AddPreviewHandler(CashRegisterEditCustomerDisplayCharsKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCustomerDisplayCharsKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCustomerDisplayRows(object sender, RoutedEventArgs e)
        {
            // Customer display rows channel. Its key is separate from the display chars key, so
            // the two settings raise independently.
            RaiseEvent(CashRegisterEditCustomerDisplayRowsKey, "CashRegisterEditCustomerDisplayRows", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCustomerDisplayRows(object sender)
        {
            // Argument-less overload for the display rows channel.
            RaiseEvent(CashRegisterEditCustomerDisplayRowsKey, "CashRegisterEditCustomerDisplayRows", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditCustomerDisplayRows
        {
            // Subscribes under the display rows key. Removing needs the same delegate instance.
            add { AddHandler(CashRegisterEditCustomerDisplayRowsKey, value); }
            remove { RemoveHandler(CashRegisterEditCustomerDisplayRowsKey, value); }
        }


        /// <summary>
        /// Preview form of the display rows subscription, using the same key through the preview
        /// helpers.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCustomerDisplayRows
        {
            add { AddPreviewHandler(CashRegisterEditCustomerDisplayRowsKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCustomerDisplayRowsKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCloseEncashmentSetup(object sender, RoutedEventArgs e)
        {
            // Channel for the close encashment setup setting, raised with the caller's sender and
            // arguments.
            RaiseEvent(CashRegisterEditCloseEncashmentSetupKey, "CashRegisterEditCloseEncashmentSetup", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditCloseEncashmentSetup(object sender)
        {
            // Sender-only overload. Handlers get RoutedEventArgsEmpty.
            RaiseEvent(CashRegisterEditCloseEncashmentSetupKey, "CashRegisterEditCloseEncashmentSetup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditCloseEncashmentSetup
        {
            // Public subscription tied to the close encashment setup key.
            add { AddHandler(CashRegisterEditCloseEncashmentSetupKey, value); }
            remove { RemoveHandler(CashRegisterEditCloseEncashmentSetupKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the same close encashment setup key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCloseEncashmentSetup
        {
            add { AddPreviewHandler(CashRegisterEditCloseEncashmentSetupKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCloseEncashmentSetupKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditHostPort(object sender, RoutedEventArgs e)
        {
            // Host port channel. The key and the name literal "CashRegisterEditHostPort" both
            // identify it to RaiseEvent.
            RaiseEvent(CashRegisterEditHostPortKey, "CashRegisterEditHostPort", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditHostPort(object sender)
        {
            // Host port raise for callers without arguments.
            RaiseEvent(CashRegisterEditHostPortKey, "CashRegisterEditHostPort", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditHostPort
        {
            // Handlers for host port changes are filed under this key by AddHandler.
            add { AddHandler(CashRegisterEditHostPortKey, value); }
            remove { RemoveHandler(CashRegisterEditHostPortKey, value); }
        }


        /// <summary>
        /// Preview subscription for host port. It shares the key but goes through the preview
        /// helpers.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditHostPort
        {
            add { AddPreviewHandler(CashRegisterEditHostPortKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditHostPortKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditModel(object sender, RoutedEventArgs e)
        {
            // Channel for a model change, forwarding sender and arguments unchanged.
            RaiseEvent(CashRegisterEditModelKey, "CashRegisterEditModel", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditModel(object sender)
        {
            // Model change raise with RoutedEventArgsEmpty.
            RaiseEvent(CashRegisterEditModelKey, "CashRegisterEditModel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditModel
        {
            // Public subscription for the model key.
            add { AddHandler(CashRegisterEditModelKey, value); }
            remove { RemoveHandler(CashRegisterEditModelKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the model key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditModel
        {
            add { AddPreviewHandler(CashRegisterEditModelKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditModelKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditOfdVersion(object sender, RoutedEventArgs e)
        {
            // OfdVersion channel. Its name literal is "CashRegisterEditOfdVersion", matching the
            // event below.
            RaiseEvent(CashRegisterEditOfdVersionKey, "CashRegisterEditOfdVersion", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditOfdVersion(object sender)
        {
            // Sender-only raise for the OfdVersion channel.
            RaiseEvent(CashRegisterEditOfdVersionKey, "CashRegisterEditOfdVersion", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditOfdVersion
        {
            // Subscribes under the OfdVersion key.
            add { AddHandler(CashRegisterEditOfdVersionKey, value); }
            remove { RemoveHandler(CashRegisterEditOfdVersionKey, value); }
        }


        /// <summary>
        /// Preview subscription for the OfdVersion key, limited to this assembly.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditOfdVersion
        {
            add { AddPreviewHandler(CashRegisterEditOfdVersionKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditOfdVersionKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditOposName(object sender, RoutedEventArgs e)
        {
            // OposName channel, raised with the caller's arguments.
            RaiseEvent(CashRegisterEditOposNameKey, "CashRegisterEditOposName", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditOposName(object sender)
        {
            // OposName raise without caller arguments.
            RaiseEvent(CashRegisterEditOposNameKey, "CashRegisterEditOposName", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditOposName
        {
            // Public subscription for the OposName key.
            add { AddHandler(CashRegisterEditOposNameKey, value); }
            remove { RemoveHandler(CashRegisterEditOposNameKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the OposName key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditOposName
        {
            add { AddPreviewHandler(CashRegisterEditOposNameKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditOposNameKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPassword(object sender, RoutedEventArgs e)
        {
            // Password channel. Only the sender and a RoutedEventArgs travel through RaiseEvent,
            // so any value has to be read from the sender by handlers.
            RaiseEvent(CashRegisterEditPasswordKey, "CashRegisterEditPassword", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPassword(object sender)
        {
            // Sender-only raise for the password channel, with RoutedEventArgsEmpty.
            RaiseEvent(CashRegisterEditPasswordKey, "CashRegisterEditPassword", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPassword
        {
            // Public subscription for the password key.
            add { AddHandler(CashRegisterEditPasswordKey, value); }
            remove { RemoveHandler(CashRegisterEditPasswordKey, value); }
        }


        /// <summary>
        /// Preview subscription for the password key, through the preview helper pair.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPassword
        {
            add { AddPreviewHandler(CashRegisterEditPasswordKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPasswordKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPaymentType(object sender, RoutedEventArgs e)
        {
            // Payment type channel, forwarding sender and arguments.
            RaiseEvent(CashRegisterEditPaymentTypeKey, "CashRegisterEditPaymentType", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPaymentType(object sender)
        {
            // Payment type raise for callers with no arguments.
            RaiseEvent(CashRegisterEditPaymentTypeKey, "CashRegisterEditPaymentType", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPaymentType
        {
            // Handlers for payment type changes are stored under this key.
            add { AddHandler(CashRegisterEditPaymentTypeKey, value); }
            remove { RemoveHandler(CashRegisterEditPaymentTypeKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the payment type key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPaymentType
        {
            add { AddPreviewHandler(CashRegisterEditPaymentTypeKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPaymentTypeKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPortNumber(object sender, RoutedEventArgs e)
        {
            // Port number channel. Its key differs from the port type and host port keys, so each
            // setting notifies only its own handlers.
            RaiseEvent(CashRegisterEditPortNumberKey, "CashRegisterEditPortNumber", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPortNumber(object sender)
        {
            // Sender-only raise for port number.
            RaiseEvent(CashRegisterEditPortNumberKey, "CashRegisterEditPortNumber", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPortNumber
        {
            // Public subscription for the port number key.
            add { AddHandler(CashRegisterEditPortNumberKey, value); }
            remove { RemoveHandler(CashRegisterEditPortNumberKey, value); }
        }


        /// <summary>
        /// Preview subscription for the port number key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPortNumber
        {
            add { AddPreviewHandler(CashRegisterEditPortNumberKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPortNumberKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPortType(object sender, RoutedEventArgs e)
        {
            // Port type channel, forwarding the caller's arguments.
            RaiseEvent(CashRegisterEditPortTypeKey, "CashRegisterEditPortType", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPortType(object sender)
        {
            // Port type raise with RoutedEventArgsEmpty.
            RaiseEvent(CashRegisterEditPortTypeKey, "CashRegisterEditPortType", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPortType
        {
            // Public subscription for the port type key.
            add { AddHandler(CashRegisterEditPortTypeKey, value); }
            remove { RemoveHandler(CashRegisterEditPortTypeKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the port type key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPortType
        {
            add { AddPreviewHandler(CashRegisterEditPortTypeKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPortTypeKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPrepayRegisterId(object sender, RoutedEventArgs e)
        {
            // PrepayRegisterId channel, raised under its own key and name literal.
            RaiseEvent(CashRegisterEditPrepayRegisterIdKey, "CashRegisterEditPrepayRegisterId", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPrepayRegisterId(object sender)
        {
            // Sender-only overload for PrepayRegisterId.
            RaiseEvent(CashRegisterEditPrepayRegisterIdKey, "CashRegisterEditPrepayRegisterId", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPrepayRegisterId
        {
            // Public subscription for the PrepayRegisterId key.
            add { AddHandler(CashRegisterEditPrepayRegisterIdKey, value); }
            remove { RemoveHandler(CashRegisterEditPrepayRegisterIdKey, value); }
        }


        /// <summary>
        /// Preview subscription for the PrepayRegisterId key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPrepayRegisterId
        {
            add { AddPreviewHandler(CashRegisterEditPrepayRegisterIdKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPrepayRegisterIdKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPrinter(object sender, RoutedEventArgs e)
        {
            // Printer channel, forwarding sender and arguments unchanged.
            RaiseEvent(CashRegisterEditPrinterKey, "CashRegisterEditPrinter", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditPrinter(object sender)
        {
            // Printer raise for callers without arguments.
            RaiseEvent(CashRegisterEditPrinterKey, "CashRegisterEditPrinter", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPrinter
        {
            // Public subscription for the printer key.
            add { AddHandler(CashRegisterEditPrinterKey, value); }
            remove { RemoveHandler(CashRegisterEditPrinterKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the printer key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPrinter
        {
            add { AddPreviewHandler(CashRegisterEditPrinterKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPrinterKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditRestaurantPrintOption(object sender, RoutedEventArgs e)
        {
            // Restaurant print option channel, raised with the caller's arguments.
            RaiseEvent(CashRegisterEditRestaurantPrintOptionKey, "CashRegisterEditRestaurantPrintOption", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditRestaurantPrintOption(object sender)
        {
            // Sender-only raise for the restaurant print option.
            RaiseEvent(CashRegisterEditRestaurantPrintOptionKey, "CashRegisterEditRestaurantPrintOption", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditRestaurantPrintOption
        {
            // Public subscription for the restaurant print option key.
            add { AddHandler(CashRegisterEditRestaurantPrintOptionKey, value); }
            remove { RemoveHandler(CashRegisterEditRestaurantPrintOptionKey, value); }
        }


        /// <summary>
        /// Preview subscription for the restaurant print option key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditRestaurantPrintOption
        {
            add { AddPreviewHandler(CashRegisterEditRestaurantPrintOptionKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditRestaurantPrintOptionKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditTaxationSystem(object sender, RoutedEventArgs e)
        {
            // Taxation system channel. Its key is distinct from the tax category key, so the two
            // changes are delivered separately.
            RaiseEvent(CashRegisterEditTaxationSystemKey, "CashRegisterEditTaxationSystem", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditTaxationSystem(object sender)
        {
            // Taxation system raise with RoutedEventArgsEmpty.
            RaiseEvent(CashRegisterEditTaxationSystemKey, "CashRegisterEditTaxationSystem", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditTaxationSystem
        {
            // Public subscription for the taxation system key.
            add { AddHandler(CashRegisterEditTaxationSystemKey, value); }
            remove { RemoveHandler(CashRegisterEditTaxationSystemKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the taxation system key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditTaxationSystem
        {
            add { AddPreviewHandler(CashRegisterEditTaxationSystemKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditTaxationSystemKey, value); }
        }


        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditTaxCategory(object sender, RoutedEventArgs e)
        {
            // Tax category channel, forwarding sender and arguments.
            RaiseEvent(CashRegisterEditTaxCategoryKey, "CashRegisterEditTaxCategory", sender, e);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        public static void OnCashRegisterEditTaxCategory(object sender)
        {
            // Sender-only raise for tax category.
            RaiseEvent(CashRegisterEditTaxCategoryKey, "CashRegisterEditTaxCategory", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Смена значения
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditTaxCategory
        {
            // Public subscription for the tax category key.
            add { AddHandler(CashRegisterEditTaxCategoryKey, value); }
            remove { RemoveHandler(CashRegisterEditTaxCategoryKey, value); }
        }


        /// <summary>
        /// Preview subscription for the tax category key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditTaxCategory
        {
            add { AddPreviewHandler(CashRegisterEditTaxCategoryKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditTaxCategoryKey, value); }
        }


        /// <summary>
        ///   Схема выгрузки отдельных смен ККТ в ОФД
        /// </summary>
        public static void OnCashRegisterEditUploadScheme(object sender, RoutedEventArgs e)
        {
            // Upload scheme channel, raised with the caller's arguments under the upload scheme
            // key.
            RaiseEvent(CashRegisterEditUploadSchemeKey, "CashRegisterEditUploadScheme", sender, e);
        }

        /// <summary>
        ///   Схема выгрузки отдельных смен ККТ в ОФД
        /// </summary>
        public static void OnCashRegisterEditUploadScheme(object sender)
        {
            // Upload scheme raise for callers with only a sender.
            RaiseEvent(CashRegisterEditUploadSchemeKey, "CashRegisterEditUploadScheme", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Схема выгрузки отдельных смен ККТ в ОФД
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterEditUploadScheme
        {
            // Public subscription for the upload scheme key.
            add { AddHandler(CashRegisterEditUploadSchemeKey, value); }
            remove { RemoveHandler(CashRegisterEditUploadSchemeKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the upload scheme key. It uses the same key as the
        /// public event.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditUploadScheme
        {
            add { AddPreviewHandler(CashRegisterEditUploadSchemeKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditUploadSchemeKey, value); }
        }


        /// <summary>
        ///   Действие Добавление денежного ящика
        /// </summary>
        public static void OnCashRegisterAddCashDrawer(object sender, RoutedEventArgs e)
        {
            // Cash drawer actions start here. They are raised the same way as the setting changes
            // above, so a subscriber cannot tell actions from changes except by which key it
            // subscribed to.
            RaiseEvent(CashRegisterAddCashDrawerKey, "CashRegisterAddCashDrawer", sender, e);
        }

        /// <summary>
        ///   Действие Добавление денежного ящика
        /// </summary>
        public static void OnCashRegisterAddCashDrawer(object sender)
        {
            // Add-cash-drawer raise with RoutedEventArgsEmpty.
            RaiseEvent(CashRegisterAddCashDrawerKey, "CashRegisterAddCashDrawer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Действие Добавление денежного ящика
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterAddCashDrawer
        {
            // Public subscription for the add-cash-drawer key.
            add { AddHandler(CashRegisterAddCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterAddCashDrawerKey, value); }
        }


        /// <summary>
        /// Preview subscription for the add-cash-drawer key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterAddCashDrawer
        {
            add { AddPreviewHandler(CashRegisterAddCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterAddCashDrawerKey, value); }
        }


        /// <summary>
        ///   Действие Переместить назад денежный ящик
        /// </summary>
        public static void OnCashRegisterMoveDownCashDrawer(object sender, RoutedEventArgs e)
        {
            // Move-down action for a cash drawer. It has its own key, separate from move-up, so a
            // handler must subscribe to each direction it needs.
            RaiseEvent(CashRegisterMoveDownCashDrawerKey, "CashRegisterMoveDownCashDrawer", sender, e);
        }

        /// <summary>
        ///   Действие Переместить назад денежный ящик
        /// </summary>
        public static void OnCashRegisterMoveDownCashDrawer(object sender)
        {
            // Sender-only raise for move-down.
            RaiseEvent(CashRegisterMoveDownCashDrawerKey, "CashRegisterMoveDownCashDrawer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Действие Переместить назад денежный ящик
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterMoveDownCashDrawer
        {
            // Public subscription for the move-down key.
            add { AddHandler(CashRegisterMoveDownCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterMoveDownCashDrawerKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the move-down key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterMoveDownCashDrawer
        {
            add { AddPreviewHandler(CashRegisterMoveDownCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterMoveDownCashDrawerKey, value); }
        }


        /// <summary>
        ///   Действие Переместить вперед денежный ящик
        /// </summary>
        public static void OnCashRegisterMoveUpCashDrawer(object sender, RoutedEventArgs e)
        {
            // Move-up action for a cash drawer, raised under its own key and name literal.
            RaiseEvent(CashRegisterMoveUpCashDrawerKey, "CashRegisterMoveUpCashDrawer", sender, e);
        }

        /// <summary>
        ///   Действие Переместить вперед денежный ящик
        /// </summary>
        public static void OnCashRegisterMoveUpCashDrawer(object sender)
        {
            // Sender-only raise for move-up.
            RaiseEvent(CashRegisterMoveUpCashDrawerKey, "CashRegisterMoveUpCashDrawer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Действие Переместить вперед денежный ящик
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterMoveUpCashDrawer
        {
            // Public subscription for the move-up key.
            add { AddHandler(CashRegisterMoveUpCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterMoveUpCashDrawerKey, value); }
        }


        /// <summary>
        /// Preview subscription for the move-up key.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterMoveUpCashDrawer
        {
            add { AddPreviewHandler(CashRegisterMoveUpCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterMoveUpCashDrawerKey, value); }
        }


        /// <summary>
        ///   Действие Удалить денежный ящик
        /// </summary>
        public static void OnCashRegisterRemoveCashDrawer(object sender, RoutedEventArgs e)
        {
            // Remove-cash-drawer action, forwarding sender and arguments to RaiseEvent.
            RaiseEvent(CashRegisterRemoveCashDrawerKey, "CashRegisterRemoveCashDrawer", sender, e);
        }

        /// <summary>
        ///   Действие Удалить денежный ящик
        /// </summary>
        public static void OnCashRegisterRemoveCashDrawer(object sender)
        {
            // Sender-only raise for removing a cash drawer.
            RaiseEvent(CashRegisterRemoveCashDrawerKey, "CashRegisterRemoveCashDrawer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        ///   Действие Удалить денежный ящик
        /// </summary>
        [CanBeNull]
        public static event EventHandler<RoutedEventArgs> CashRegisterRemoveCashDrawer
        {
            // Public subscription for the remove-cash-drawer key. The remove accessor must use
            // this same key.
            add { AddHandler(CashRegisterRemoveCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterRemoveCashDrawerKey, value); }
        }


        /// <summary>
        /// Internal preview subscription for the remove-cash-drawer key, registered through
        /// AddPreviewHandler like every other preview event here.
        /// </summary>
        [CanBeNull]
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterRemoveCashDrawer
        {
            add { AddPreviewHandler(CashRegisterRemoveCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterRemoveCashDrawerKey, value); }
        }


        #endregion
    }
}
