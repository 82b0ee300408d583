/*
 * Declares a group of events on the static, partial Events class: order screens, numpads, date
 * stepping, table selection and compound items. None of them stores delegates in a field. Every
 * event has custom add and remove accessors that pass the subscriber and a per-event key to
 * AddHandler or RemoveHandler. Most events have an internal Preview twin registered through
 * AddPreviewHandler under that same key, plus On… methods that call RaiseEvent with the key and
 * the event's name. Events that carry a value use ModelEventArgs handlers: a decimal, an
 * ICashRegister, or an order builder paired with a lock token. Their extra overloads either wrap a
 * bare value or forward existing RoutedEventArgs to RaiseRoutedEvent with the payload type.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        #region OrderGoToBanquet

        /// <summary>
        /// Only subscription is declared in this region. The add and remove accessors forward the
        /// delegate to AddHandler and RemoveHandler under OrderGoToBanquetKey, so no
        /// compiler-generated backing field exists. Both accessors must keep using the same key, or
        /// a later remove would not reach what add registered.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderGoToBanquet
        {
            add { AddHandler(OrderGoToBanquetKey, value); }
            remove { RemoveHandler(OrderGoToBanquetKey, value); }
        }

        /// <summary>
        /// Internal, so only code in this assembly can attach a preview handler. It passes the same
        /// OrderGoToBanquetKey as the public event, and that shared key is what ties the preview
        /// and normal registrations of one event together.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOrderGoToBanquet
        {
            add { AddPreviewHandler(OrderGoToBanquetKey, value); }
            remove { RemovePreviewHandler(OrderGoToBanquetKey, value); }
        }

        #endregion

        #region OrderSwitchTopCookingPriority

        /// <summary>
        /// Hands the caller's RoutedEventArgs straight to RaiseEvent, together with the key and the
        /// event name. nameof keeps that string equal to the event identifier if the event is
        /// renamed, which a hand-typed literal would not.
        /// </summary>
        public static void OnOrderSwitchTopCookingPriority(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrderSwitchTopCookingPriorityKey, nameof(OrderSwitchTopCookingPriority), sender, e);
        }

        /// <summary>
        /// Overload for callers that have no arguments object. It passes RoutedEventArgsEmpty
        /// rather than building new arguments at the call site.
        /// </summary>
        public static void OnOrderSwitchTopCookingPriority(Object sender)
        {
            RaiseEvent(OrderSwitchTopCookingPriorityKey, nameof(OrderSwitchTopCookingPriority), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers get plain RoutedEventArgs, which is the type both raise overloads above supply,
        /// so no extra payload is typed into this event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderSwitchTopCookingPriority
        {
            add { AddHandler(OrderSwitchTopCookingPriorityKey, value); }
            remove { RemoveHandler(OrderSwitchTopCookingPriorityKey, value); }
        }

        /// <summary>
        /// Preview subscription goes through AddPreviewHandler rather than AddHandler, but with the
        /// same OrderSwitchTopCookingPriorityKey. Changing the key on only one of the two events
        /// would split them apart.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOrderSwitchTopCookingPriority
        {
            add { AddPreviewHandler(OrderSwitchTopCookingPriorityKey, value); }
            remove { RemovePreviewHandler(OrderSwitchTopCookingPriorityKey, value); }
        }

        #endregion

        #region GoBackFromOrder

        /// <summary>
        /// Same shape as the other payload-less events. Supplying e lets the caller choose the
        /// arguments; the one-argument overload below substitutes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnGoBackFromOrder(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoBackFromOrderKey, nameof(GoBackFromOrder), sender, e);
        }

        public static void OnGoBackFromOrder(Object sender)
        {
            RaiseEvent(GoBackFromOrderKey, nameof(GoBackFromOrder), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The event name and the key are separate identifiers. A new event copied from this region
        /// needs its own key in all four accessors and both raise calls, or it would share
        /// registrations with GoBackFromOrder.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoBackFromOrder
        {
            add { AddHandler(GoBackFromOrderKey, value); }
            remove { RemoveHandler(GoBackFromOrderKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoBackFromOrder
        {
            add { AddPreviewHandler(GoBackFromOrderKey, value); }
            remove { RemovePreviewHandler(GoBackFromOrderKey, value); }
        }

        #endregion

        #region LockUIFromOrder

        /// <summary>
        /// Raises LockUIFromOrder with whatever RoutedEventArgs the caller built; nothing here
        /// inspects or changes e before RaiseEvent receives it.
        /// </summary>
        public static void OnLockUIFromOrder(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(LockUIFromOrderKey, nameof(LockUIFromOrder), sender, e);
        }

        public static void OnLockUIFromOrder(Object sender)
        {
            RaiseEvent(LockUIFromOrderKey, nameof(LockUIFromOrder), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> LockUIFromOrder
        {
            add { AddHandler(LockUIFromOrderKey, value); }
            remove { RemoveHandler(LockUIFromOrderKey, value); }
        }

        /// <summary>
        /// Internal preview hook for LockUIFromOrder, keyed identically to the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewLockUIFromOrder
        {
            add { AddPreviewHandler(LockUIFromOrderKey, value); }
            remove { RemovePreviewHandler(LockUIFromOrderKey, value); }
        }

        #endregion

        #region SwitchToAdditionalOperationsFromOrder

        /// <summary>
        /// Forwards e unchanged, so any state the caller set on it is what RaiseEvent receives.
        /// </summary>
        public static void OnSwitchToAdditionalOperationsFromOrder(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(SwitchToAdditionalOperationsFromOrderKey, nameof(SwitchToAdditionalOperationsFromOrder), sender, e);
        }

        public static void OnSwitchToAdditionalOperationsFromOrder(Object sender)
        {
            RaiseEvent(SwitchToAdditionalOperationsFromOrderKey, nameof(SwitchToAdditionalOperationsFromOrder), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> SwitchToAdditionalOperationsFromOrder
        {
            add { AddHandler(SwitchToAdditionalOperationsFromOrderKey, value); }
            remove { RemoveHandler(SwitchToAdditionalOperationsFromOrderKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewSwitchToAdditionalOperationsFromOrder
        {
            add { AddPreviewHandler(SwitchToAdditionalOperationsFromOrderKey, value); }
            remove { RemovePreviewHandler(SwitchToAdditionalOperationsFromOrderKey, value); }
        }

        #endregion

        #region OpenDeliveryFromOrder

        /// <summary>
        /// Same raise pattern as the events above, with OpenDeliveryFromOrderKey and the
        /// OpenDeliveryFromOrder name.
        /// </summary>
        public static void OnOpenDeliveryFromOrder(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(OpenDeliveryFromOrderKey, nameof(OpenDeliveryFromOrder), sender, e);
        }

        public static void OnOpenDeliveryFromOrder(Object sender)
        {
            RaiseEvent(OpenDeliveryFromOrderKey, nameof(OpenDeliveryFromOrder), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> OpenDeliveryFromOrder
        {
            add { AddHandler(OpenDeliveryFromOrderKey, value); }
            remove { RemoveHandler(OpenDeliveryFromOrderKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenDeliveryFromOrder
        {
            add { AddPreviewHandler(OpenDeliveryFromOrderKey, value); }
            remove { RemovePreviewHandler(OpenDeliveryFromOrderKey, value); }
        }

        #endregion

        #region GoToLastClosedOrder

        /// <summary>
        /// Raises GoToLastClosedOrder with the caller's args. The event signature carries no order,
        /// so handlers receive only sender and RoutedEventArgs.
        /// </summary>
        public static void OnGoToLastClosedOrder(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoToLastClosedOrderKey, nameof(GoToLastClosedOrder), sender, e);
        }

        public static void OnGoToLastClosedOrder(Object sender)
        {
            RaiseEvent(GoToLastClosedOrderKey, nameof(GoToLastClosedOrder), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> GoToLastClosedOrder
        {
            add { AddHandler(GoToLastClosedOrderKey, value); }
            remove { RemoveHandler(GoToLastClosedOrderKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoToLastClosedOrder
        {
            add { AddPreviewHandler(GoToLastClosedOrderKey, value); }
            remove { RemovePreviewHandler(GoToLastClosedOrderKey, value); }
        }

        #endregion

        #region GoToCurrentOrders

        /// <summary>
        /// Raises GoToCurrentOrders under its own key with the caller's arguments.
        /// </summary>
        public static void OnGoToCurrentOrders(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoToCurrentOrdersKey, nameof(GoToCurrentOrders), sender, e);
        }

        public static void OnGoToCurrentOrders(Object sender)
        {
            RaiseEvent(GoToCurrentOrdersKey, nameof(GoToCurrentOrders), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> GoToCurrentOrders
        {
            add { AddHandler(GoToCurrentOrdersKey, value); }
            remove { RemoveHandler(GoToCurrentOrdersKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoToCurrentOrders
        {
            add { AddPreviewHandler(GoToCurrentOrdersKey, value); }
            remove { RemovePreviewHandler(GoToCurrentOrdersKey, value); }
        }

        #endregion

        #region OrderPrepay

        /// <summary>
        /// OrderPrepay is typed as plain RoutedEventArgs. OrderEmergencyPrepay below carries an
        /// ICashRegister instead.
        /// </summary>
        public static void OnOrderPrepay(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrderPrepayKey, nameof(OrderPrepay), sender, e);
        }

        public static void OnOrderPrepay(Object sender)
        {
            RaiseEvent(OrderPrepayKey, nameof(OrderPrepay), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> OrderPrepay
        {
            add { AddHandler(OrderPrepayKey, value); }
            remove { RemoveHandler(OrderPrepayKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOrderPrepay
        {
            add { AddPreviewHandler(OrderPrepayKey, value); }
            remove { RemovePreviewHandler(OrderPrepayKey, value); }
        }

        #endregion
        
        #region OrderEmergencyPrepay

        /// <summary>
        /// Wraps the given cash register in a new ModelEventArgs&lt;ICashRegister&gt;, so
        /// subscribers read the register from the arguments rather than from sender. Nothing here
        /// checks the register for null before wrapping it.
        /// </summary>
        public static void OnOrderEmergencyPrepay(Object sender, ICashRegister e)
        {
            RaiseEvent(OrderEmergencyPrepayKey, nameof(OrderEmergencyPrepay), sender, new ModelEventArgs<ICashRegister>(e));
        }
        
        /// <summary>
        /// For callers that already hold RoutedEventArgs. RaiseRoutedEvent receives ICashRegister
        /// as its type argument, which matches the ModelEventArgs&lt;ICashRegister&gt; handler type
        /// declared below. This overload supplies no register value of its own.
        /// </summary>
        public static void OnOrderEmergencyPrepay(Object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICashRegister>(OrderEmergencyPrepayKey, nameof(OrderEmergencyPrepay), sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty and no register object.
        /// </summary>
        public static void OnOrderEmergencyPrepay(Object sender)
        {
            RaiseEvent(OrderEmergencyPrepayKey, nameof(OrderEmergencyPrepay), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Unlike most events here, handlers take ModelEventArgs&lt;ICashRegister&gt;. The internal
        /// preview event below uses the same argument type and the same key, so preview and normal
        /// handlers see the same payload type.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICashRegister>> OrderEmergencyPrepay
        {
            add { AddHandler(OrderEmergencyPrepayKey, value); }
            remove { RemoveHandler(OrderEmergencyPrepayKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ICashRegister>> PreviewOrderEmergencyPrepay
        {
            add { AddPreviewHandler(OrderEmergencyPrepayKey, value); }
            remove { RemovePreviewHandler(OrderEmergencyPrepayKey, value); }
        }

        #endregion

        #region EInvoiceOrganizationDetailsEdit

        /// <summary>
        /// Raises EInvoiceOrganizationDetailsEdit with the caller's RoutedEventArgs. No
        /// organization data is typed into the event, so any details must come from elsewhere.
        /// </summary>
        public static void OnEInvoiceOrganizationDetailsEdit(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(EInvoiceOrganizationDetailsEditKey, nameof(EInvoiceOrganizationDetailsEdit), sender, e);
        }

        public static void OnEInvoiceOrganizationDetailsEdit(Object sender)
        {
            RaiseEvent(EInvoiceOrganizationDetailsEditKey, nameof(EInvoiceOrganizationDetailsEdit), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> EInvoiceOrganizationDetailsEdit
        {
            add { AddHandler(EInvoiceOrganizationDetailsEditKey, value); }
            remove { RemoveHandler(EInvoiceOrganizationDetailsEditKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewEInvoiceOrganizationDetailsEdit
        {
            add { AddPreviewHandler(EInvoiceOrganizationDetailsEditKey, value); }
            remove { RemovePreviewHandler(EInvoiceOrganizationDetailsEditKey, value); }
        }

        #endregion

        #region OrderClosed

        /// <summary>
        /// The only raise method for OrderClosed takes a ModelEventArgs holding both an
        /// IBaseOrderBuilder and an ILockedObjectsToken. Every raise through it therefore carries
        /// the builder and the token together, and no overload fills in defaults.
        /// </summary>
        public static void OnOrderClosed(Object sender, ModelEventArgs<IBaseOrderBuilder, ILockedObjectsToken> e)
        {
            RaiseEvent(OrderClosedKey, nameof(OrderClosed), sender, e);
        }

        /// <summary>
        /// Handlers receive both payload parts in one ModelEventArgs, typed the same as the raise
        /// method above and the preview event below.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IBaseOrderBuilder, ILockedObjectsToken>> OrderClosed
        {
            add { AddHandler(OrderClosedKey, value); }
            remove { RemoveHandler(OrderClosedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IBaseOrderBuilder, ILockedObjectsToken>> PreviewOrderClosed
        {
            add { AddPreviewHandler(OrderClosedKey, value); }
            remove { RemovePreviewHandler(OrderClosedKey, value); }
        }

        #endregion

        #region ExitNoPrintClick

        /// <summary>
        /// Raises ExitNoPrintClick with caller-supplied arguments; the one-argument form below uses
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnExitNoPrintClick(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(ExitNoPrintClickKey, nameof(ExitNoPrintClick), sender, e);
        }

        public static void OnExitNoPrintClick(Object sender)
        {
            RaiseEvent(ExitNoPrintClickKey, nameof(ExitNoPrintClick), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ExitNoPrintClick
        {
            add { AddHandler(ExitNoPrintClickKey, value); }
            remove { RemoveHandler(ExitNoPrintClickKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewExitNoPrintClick
        {
            add { AddPreviewHandler(ExitNoPrintClickKey, value); }
            remove { RemovePreviewHandler(ExitNoPrintClickKey, value); }
        }

        #endregion

        #region GoToNextSlotGroupClick

        /// <summary>
        /// GoToNextSlotGroupClick and GoToPreviousSlotGroupClick carry no index or step size.
        /// Direction is conveyed only by which of the two events is raised.
        /// </summary>
        public static void OnGoToNextSlotGroupClick(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoToNextSlotGroupClickKey, nameof(GoToNextSlotGroupClick), sender, e);
        }

        public static void OnGoToNextSlotGroupClick(Object sender)
        {
            RaiseEvent(GoToNextSlotGroupClickKey, nameof(GoToNextSlotGroupClick), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> GoToNextSlotGroupClick
        {
            add { AddHandler(GoToNextSlotGroupClickKey, value); }
            remove { RemoveHandler(GoToNextSlotGroupClickKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoToNextSlotGroupClick
        {
            add { AddPreviewHandler(GoToNextSlotGroupClickKey, value); }
            remove { RemovePreviewHandler(GoToNextSlotGroupClickKey, value); }
        }

        #endregion

        #region GoToPreviousSlotGroupClick

        /// <summary>
        /// Mirror of the next-slot-group raise, using GoToPreviousSlotGroupClickKey.
        /// </summary>
        public static void OnGoToPreviousSlotGroupClick(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoToPreviousSlotGroupClickKey, nameof(GoToPreviousSlotGroupClick), sender, e);
        }

        public static void OnGoToPreviousSlotGroupClick(Object sender)
        {
            RaiseEvent(GoToPreviousSlotGroupClickKey, nameof(GoToPreviousSlotGroupClick), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> GoToPreviousSlotGroupClick
        {
            add { AddHandler(GoToPreviousSlotGroupClickKey, value); }
            remove { RemoveHandler(GoToPreviousSlotGroupClickKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoToPreviousSlotGroupClick
        {
            add { AddPreviewHandler(GoToPreviousSlotGroupClickKey, value); }
            remove { RemovePreviewHandler(GoToPreviousSlotGroupClickKey, value); }
        }

        #endregion

        #region GenericNumpadAmountSelected

        /// <summary>
        /// Wraps a bare amount. For example, OnGenericNumpadAmountSelected(this, 250.50m) raises
        /// the event with new ModelEventArgs&lt;decimal&gt;(250.50m). Because the type is decimal,
        /// 250.50 reaches handlers without binary floating-point rounding.
        /// </summary>
        public static void OnGenericNumpadAmountSelected(Object sender, decimal e)
        {
            RaiseEvent(GenericNumpadAmountSelectedKey, nameof(GenericNumpadAmountSelected), sender, new ModelEventArgs<decimal>(e));
        }
        
        public static void OnGenericNumpadAmountSelected(Object sender, RoutedEventArgs e)
        {
            // Used when the caller already has RoutedEventArgs. RaiseRoutedEvent is told the
            // payload type is decimal so the raise matches the ModelEventArgs<decimal> handlers.
            RaiseRoutedEvent<decimal>(GenericNumpadAmountSelectedKey, nameof(GenericNumpadAmountSelected), sender, e);
        }

        public static void OnGenericNumpadAmountSelected(Object sender)
        {
            // Passes RoutedEventArgsEmpty with no amount attached.
            RaiseEvent(GenericNumpadAmountSelectedKey, nameof(GenericNumpadAmountSelected), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers take ModelEventArgs&lt;decimal&gt;. The same key is used by the internal
        /// preview event below.
        /// </summary>
        public static event EventHandler<ModelEventArgs<decimal>> GenericNumpadAmountSelected
        {
            add { AddHandler(GenericNumpadAmountSelectedKey, value); }
            remove { RemoveHandler(GenericNumpadAmountSelectedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<decimal>> PreviewGenericNumpadAmountSelected
        {
            add { AddPreviewHandler(GenericNumpadAmountSelectedKey, value); }
            remove { RemovePreviewHandler(GenericNumpadAmountSelectedKey, value); }
        }

        #endregion

        #region DateNumpadValueSelected

        /// <summary>
        /// Unlike GenericNumpadAmountSelected, this numpad event is typed as plain RoutedEventArgs,
        /// so the chosen value is not part of the handler signature.
        /// </summary>
        public static void OnDateNumpadValueSelected(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(DateNumpadValueSelectedKey, nameof(DateNumpadValueSelected), sender, e);
        }

        public static void OnDateNumpadValueSelected(Object sender)
        {
            RaiseEvent(DateNumpadValueSelectedKey, nameof(DateNumpadValueSelected), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> DateNumpadValueSelected
        {
            add { AddHandler(DateNumpadValueSelectedKey, value); }
            remove { RemoveHandler(DateNumpadValueSelectedKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDateNumpadValueSelected
        {
            add { AddPreviewHandler(DateNumpadValueSelectedKey, value); }
            remove { RemovePreviewHandler(DateNumpadValueSelectedKey, value); }
        }

        #endregion

        #region ShowGenericNumpadClick

        /// <summary>
        /// Raises ShowGenericNumpadClick. The amount itself later arrives through
        /// GenericNumpadAmountSelected, which is a separate event with its own key.
        /// </summary>
        public static void OnShowGenericNumpadClick(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowGenericNumpadClickKey, nameof(ShowGenericNumpadClick), sender, e);
        }

        public static void OnShowGenericNumpadClick(Object sender)
        {
            RaiseEvent(ShowGenericNumpadClickKey, nameof(ShowGenericNumpadClick), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ShowGenericNumpadClick
        {
            add { AddHandler(ShowGenericNumpadClickKey, value); }
            remove { RemoveHandler(ShowGenericNumpadClickKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowGenericNumpadClick
        {
            add { AddPreviewHandler(ShowGenericNumpadClickKey, value); }
            remove { RemovePreviewHandler(ShowGenericNumpadClickKey, value); }
        }

        #endregion

        #region AdditionalOrderSelected

        /// <summary>
        /// Raises AdditionalOrderSelected with the caller's args; no order object is typed into the
        /// event.
        /// </summary>
        public static void OnAdditionalOrderSelected(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(AdditionalOrderSelectedKey, nameof(AdditionalOrderSelected), sender, e);
        }

        public static void OnAdditionalOrderSelected(Object sender)
        {
            RaiseEvent(AdditionalOrderSelectedKey, nameof(AdditionalOrderSelected), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> AdditionalOrderSelected
        {
            add { AddHandler(AdditionalOrderSelectedKey, value); }
            remove { RemoveHandler(AdditionalOrderSelectedKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewAdditionalOrderSelected
        {
            add { AddPreviewHandler(AdditionalOrderSelectedKey, value); }
            remove { RemovePreviewHandler(AdditionalOrderSelectedKey, value); }
        }

        #endregion

        #region DateTimeChangeDate

        /// <summary>
        /// Raises DateTimeChangeDate with the caller's RoutedEventArgs; the signature holds no date
        /// value.
        /// </summary>
        public static void OnDateTimeChangeDate(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(DateTimeChangeDateKey, nameof(DateTimeChangeDate), sender, e);
        }

        public static void OnDateTimeChangeDate(Object sender)
        {
            RaiseEvent(DateTimeChangeDateKey, nameof(DateTimeChangeDate), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> DateTimeChangeDate
        {
            add { AddHandler(DateTimeChangeDateKey, value); }
            remove { RemoveHandler(DateTimeChangeDateKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDateTimeChangeDate
        {
            add { AddPreviewHandler(DateTimeChangeDateKey, value); }
            remove { RemovePreviewHandler(DateTimeChangeDateKey, value); }
        }

        #endregion

        #region DateTimePreviousDay

        /// <summary>
        /// DateTimePreviousDay and DateTimeNextDay pass only RoutedEventArgs, so handlers must work
        /// out the day to move from their own state. Each event has its own key, so a handler for
        /// one is not registered for the other.
        /// </summary>
        public static void OnDateTimePreviousDay(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(DateTimePreviousDayKey, nameof(DateTimePreviousDay), sender, e);
        }

        public static void OnDateTimePreviousDay(Object sender)
        {
            RaiseEvent(DateTimePreviousDayKey, nameof(DateTimePreviousDay), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> DateTimePreviousDay
        {
            add { AddHandler(DateTimePreviousDayKey, value); }
            remove { RemoveHandler(DateTimePreviousDayKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDateTimePreviousDay
        {
            add { AddPreviewHandler(DateTimePreviousDayKey, value); }
            remove { RemovePreviewHandler(DateTimePreviousDayKey, value); }
        }

        #endregion

        #region DateTimeNextDay

        /// <summary>
        /// Counterpart of DateTimePreviousDay, keyed by DateTimeNextDayKey.
        /// </summary>
        public static void OnDateTimeNextDay(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(DateTimeNextDayKey, nameof(DateTimeNextDay), sender, e);
        }

        public static void OnDateTimeNextDay(Object sender)
        {
            RaiseEvent(DateTimeNextDayKey, nameof(DateTimeNextDay), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> DateTimeNextDay
        {
            add { AddHandler(DateTimeNextDayKey, value); }
            remove { RemoveHandler(DateTimeNextDayKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDateTimeNextDay
        {
            add { AddPreviewHandler(DateTimeNextDayKey, value); }
            remove { RemovePreviewHandler(DateTimeNextDayKey, value); }
        }

        #endregion
        
        #region TableNumberSelected

        /// <summary>
        /// A table number travels as decimal, the same payload type as the numpad amount.
        /// OnTableNumberSelected(sender, 12m) produces ModelEventArgs&lt;decimal&gt; holding 12.
        /// Nothing here rejects fractional or negative values such as 12.5m or -1m.
        /// </summary>
        public static void OnTableNumberSelected(Object sender, decimal e)
        {
            RaiseEvent(TableNumberSelectedKey, nameof(TableNumberSelected), sender, new ModelEventArgs<decimal>(e));
        }
        
        public static void OnTableNumberSelected(Object sender, RoutedEventArgs e)
        {
            // Forwards existing RoutedEventArgs to RaiseRoutedEvent with decimal as the payload
            // type, as the numpad-amount overload does.
            RaiseRoutedEvent<decimal>(TableNumberSelectedKey, nameof(TableNumberSelected), sender, e);
        }
        
        public static void OnTableNumberSelected(Object sender)
        {
            RaiseEvent(TableNumberSelectedKey, nameof(TableNumberSelected), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers take ModelEventArgs&lt;decimal&gt; even though a table number would usually be
        /// whole. Any rounding or validation happens in the handler.
        /// </summary>
        public static event EventHandler<ModelEventArgs<decimal>> TableNumberSelected
        {
            add { AddHandler(TableNumberSelectedKey, value); }
            remove { RemoveHandler(TableNumberSelectedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<decimal>> PreviewTableNumberSelected
        {
            add { AddPreviewHandler(TableNumberSelectedKey, value); }
            remove { RemovePreviewHandler(TableNumberSelectedKey, value); }
        }

        #endregion
        
        #region ShowTableSchemaClick

        /// <summary>
        /// Raises ShowTableSchemaClick with the caller's arguments.
        /// </summary>
        public static void OnShowTableSchemaClick(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowTableSchemaClickKey, nameof(ShowTableSchemaClick), sender, e);
        }

        public static void OnShowTableSchemaClick(Object sender)
        {
            RaiseEvent(ShowTableSchemaClickKey, nameof(ShowTableSchemaClick), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ShowTableSchemaClick
        {
            add { AddHandler(ShowTableSchemaClickKey, value); }
            remove { RemoveHandler(ShowTableSchemaClickKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowTableSchemaClick
        {
            add { AddPreviewHandler(ShowTableSchemaClickKey, value); }
            remove { RemovePreviewHandler(ShowTableSchemaClickKey, value); }
        }

        #endregion
        
        #region CommentedChooseOk

        /// <summary>
        /// Raises CommentedChooseOk with the caller's arguments; the one-argument overload below
        /// substitutes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnCommentedChooseOk(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(CommentedChooseOkKey, nameof(CommentedChooseOk), sender, e);
        }

        public static void OnCommentedChooseOk(Object sender)
        {
            RaiseEvent(CommentedChooseOkKey, nameof(CommentedChooseOk), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CommentedChooseOk
        {
            add { AddHandler(CommentedChooseOkKey, value); }
            remove { RemoveHandler(CommentedChooseOkKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCommentedChooseOk
        {
            add { AddPreviewHandler(CommentedChooseOkKey, value); }
            remove { RemovePreviewHandler(CommentedChooseOkKey, value); }
        }

        #endregion

        #region CompoundItemSave
        /// <summary>
        /// Raises CompoundItemSave under CompoundItemSaveKey, with no item data typed into the
        /// arguments.
        /// </summary>
        public static void OnCompoundItemSave(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(CompoundItemSaveKey, nameof(CompoundItemSave), sender, e);
        }

        public static void OnCompoundItemSave(Object sender)
        {
            RaiseEvent(CompoundItemSaveKey, nameof(CompoundItemSave), sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CompoundItemSave
        {
            add { AddHandler(CompoundItemSaveKey, value); }
            remove { RemoveHandler(CompoundItemSaveKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCompoundItemSave
        {
            add { AddPreviewHandler(CompoundItemSaveKey, value); }
            remove { RemovePreviewHandler(CompoundItemSaveKey, value); }
        }
        #endregion

        #region CompoundItemSplit
        /// <summary>
        /// Raises CompoundItemSplit with the caller's RoutedEventArgs, following the same
        /// key-and-name pattern as the save event above.
        /// </summary>
        public static void OnCompoundItemSplit(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(CompoundItemSplitKey, nameof(CompoundItemSplit), sender, e);
        }

        public static void OnCompoundItemSplit(Object sender)
        {
            RaiseEvent(CompoundItemSplitKey, nameof(CompoundItemSplit), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription for CompoundItemSplit goes only through this public event, whose accessors
        /// use CompoundItemSplitKey for both add and remove.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CompoundItemSplit
        {
            add { AddHandler(CompoundItemSplitKey, value); }
            remove { RemoveHandler(CompoundItemSplitKey, value); }
        }
        #endregion
    }
}
