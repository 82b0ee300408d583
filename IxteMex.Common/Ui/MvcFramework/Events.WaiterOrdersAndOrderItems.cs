/*
 * Declares static UI events for waiter slot groups, the waiter's order list, table selection and
 * holds, alerted orders, and order items. Most events follow one pattern. On... methods raise the
 * event through RaiseEvent or RaiseRoutedEvent, passing a key and the event's name. A public
 * event's add and remove accessors register handlers under that key through AddHandler and
 * RemoveHandler. An internal Preview event registers preview handlers under the same key. Events
 * that carry data type their handlers with ModelEventArgs of a model interface or an int, and get
 * an extra overload that wraps the bare value.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

// ReSharper disable InconsistentNaming
namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        /// <summary>
        /// Its signature of object and RoutedEventArgs matches WPF's RoutedEventHandler, so it can
        /// be attached directly as a control's routed event handler. The caller's args are
        /// forwarded unchanged.
        /// </summary>
        public static void OnWaiterSlotGroupFlushClick(object sender, RoutedEventArgs e)
        {
            // The string literal equals the event's member name, and every entry in this file
            // keeps the two in step. Renaming an event means renaming its literal and key as well.
            RaiseEvent<RoutedEventArgs>(WaiterSlotGroupFlushClickKey, "WaiterSlotGroupFlushClick", sender, e);
        }
        /// <summary>
        /// Sender-only overload for code that raises the event without any args of its own. It
        /// passes RoutedEventArgsEmpty where the overload above passes the caller's args.
        /// </summary>
        public static void OnWaiterSlotGroupFlushClick(object sender)
        {
            RaiseEvent<RoutedEventArgs>(WaiterSlotGroupFlushClickKey, "WaiterSlotGroupFlushClick", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Custom add and remove accessors mean the compiler generates no backing delegate field
        /// for this event. Every += and -= goes only through AddHandler and RemoveHandler, under
        /// the same key the raise methods use.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> WaiterSlotGroupFlushClick
        {
            // The type argument names the handler's args type and matches the event's declared
            // EventHandler<RoutedEventArgs>.
            add => AddHandler<RoutedEventArgs>(WaiterSlotGroupFlushClickKey, value);
            remove => RemoveHandler(WaiterSlotGroupFlushClickKey, value);
        }
        /// <summary>
        /// Internal, so only code in this assembly can subscribe. Preview handlers go through
        /// AddPreviewHandler but use the same key as the public event and the raise methods. If one
        /// of these keys changed alone, it would no longer refer to the same event as the rest.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewWaiterSlotGroupFlushClick
        {
            add => AddPreviewHandler<RoutedEventArgs>(WaiterSlotGroupFlushClickKey, value);
            remove => RemovePreviewHandler(WaiterSlotGroupFlushClickKey, value);
        }

        /// <summary>
        /// Same shape as the slot group flush block above: a routed-args overload, a sender-only
        /// overload, a public event and an internal preview event. All four share
        /// ShowAllWaiterOrdersClickKey.
        /// </summary>
        public static void OnShowAllWaiterOrdersClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(ShowAllWaiterOrdersClickKey, "ShowAllWaiterOrdersClick", sender, e);
        }
        public static void OnShowAllWaiterOrdersClick(object sender)
        {
            RaiseEvent<RoutedEventArgs>(ShowAllWaiterOrdersClickKey, "ShowAllWaiterOrdersClick", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// No payload beyond the routed args, so handlers get only the sender to tell where the
        /// request came from.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAllWaiterOrdersClick
        {
            add => AddHandler<RoutedEventArgs>(ShowAllWaiterOrdersClickKey, value);
            remove => RemoveHandler(ShowAllWaiterOrdersClickKey, value);
        }
        /// <summary>
        /// Preview subscription for the same key, limited to this assembly like the others.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowAllWaiterOrdersClick
        {
            add => AddPreviewHandler<RoutedEventArgs>(ShowAllWaiterOrdersClickKey, value);
            remove => RemovePreviewHandler(ShowAllWaiterOrdersClickKey, value);
        }

        /// <summary>
        /// Model-carrying overload that wraps the opened order in a new
        /// ModelEventArgs&lt;IOpenedOrderInfoModel&gt;. The generic argument to RaiseEvent names
        /// the model type, not the args type. No null check happens here, so a null order is
        /// wrapped as it is.
        /// </summary>
        public static void OnAllWaiterOrdersOrderClick(object sender, IOpenedOrderInfoModel e)
        {
            RaiseEvent<IOpenedOrderInfoModel>(AllWaiterOrdersOrderClickKey, "AllWaiterOrdersOrderClick", sender, new ModelEventArgs<IOpenedOrderInfoModel>(e));
        }
        /// <summary>
        /// Hands a control's RoutedEventArgs to RaiseRoutedEvent together with the model type. This
        /// method does not build a ModelEventArgs itself; anything that links the routed args to an
        /// order is left to RaiseRoutedEvent.
        /// </summary>
        public static void OnAllWaiterOrdersOrderClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IOpenedOrderInfoModel>(AllWaiterOrdersOrderClickKey, "AllWaiterOrdersOrderClick", sender, e);
        }
        /// <summary>
        /// Uses RoutedEventArgs as the type argument and RoutedEventArgsEmpty as the args, unlike
        /// the model overload above. This method attaches no order.
        /// </summary>
        public static void OnAllWaiterOrdersOrderClick(object sender)
        {
            RaiseEvent<RoutedEventArgs>(AllWaiterOrdersOrderClickKey, "AllWaiterOrdersOrderClick", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Handlers are typed EventHandler&lt;ModelEventArgs&lt;IOpenedOrderInfoModel&gt;&gt;, so
        /// they receive the clicked order through the args rather than through the sender.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> AllWaiterOrdersOrderClick
        {
            add => AddHandler<ModelEventArgs<IOpenedOrderInfoModel>>(AllWaiterOrdersOrderClickKey, value);
            remove => RemoveHandler(AllWaiterOrdersOrderClickKey, value);
        }
        /// <summary>
        /// Preview counterpart with the same args type and key as the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> PreviewAllWaiterOrdersOrderClick
        {
            add => AddPreviewHandler<ModelEventArgs<IOpenedOrderInfoModel>>(AllWaiterOrdersOrderClickKey, value);
            remove => RemovePreviewHandler(AllWaiterOrdersOrderClickKey, value);
        }

        /// <summary>
        /// The add-order request carries no model. Anything a handler needs beyond the sender and
        /// the routed args has to come from elsewhere.
        /// </summary>
        public static void OnAllWaiterOrdersAddOrder(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(AllWaiterOrdersAddOrderKey, "AllWaiterOrdersAddOrder", sender, e);
        }
        public static void OnAllWaiterOrdersAddOrder(object sender)
        {
            RaiseEvent<RoutedEventArgs>(AllWaiterOrdersAddOrderKey, "AllWaiterOrdersAddOrder", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Subscriptions are stored only under AllWaiterOrdersAddOrderKey. Handlers added to any
        /// other event never see this one, even though the args type is the same.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AllWaiterOrdersAddOrder
        {
            add => AddHandler<RoutedEventArgs>(AllWaiterOrdersAddOrderKey, value);
            remove => RemoveHandler(AllWaiterOrdersAddOrderKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewAllWaiterOrdersAddOrder
        {
            add => AddPreviewHandler<RoutedEventArgs>(AllWaiterOrdersAddOrderKey, value);
            remove => RemovePreviewHandler(AllWaiterOrdersAddOrderKey, value);
        }

        /// <summary>
        /// Like the add-order event, this carries no order model, so the event itself does not say
        /// which order is meant.
        /// </summary>
        public static void OnAllWaiterOrdersDeleteOrder(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(AllWaiterOrdersDeleteOrderKey, "AllWaiterOrdersDeleteOrder", sender, e);
        }
        public static void OnAllWaiterOrdersDeleteOrder(object sender)
        {
            RaiseEvent<RoutedEventArgs>(AllWaiterOrdersDeleteOrderKey, "AllWaiterOrdersDeleteOrder", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription keyed by AllWaiterOrdersDeleteOrderKey, which is separate from the
        /// add-order key above.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AllWaiterOrdersDeleteOrder
        {
            add => AddHandler<RoutedEventArgs>(AllWaiterOrdersDeleteOrderKey, value);
            remove => RemoveHandler(AllWaiterOrdersDeleteOrderKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewAllWaiterOrdersDeleteOrder
        {
            add => AddPreviewHandler<RoutedEventArgs>(AllWaiterOrdersDeleteOrderKey, value);
            remove => RemovePreviewHandler(AllWaiterOrdersDeleteOrderKey, value);
        }

        /// <summary>
        /// Starts the table selection events. SelectAllTables, ColorTableClick and
        /// CompleteTablesSelection each carry only routed args, unlike the hold events further
        /// down, which carry a table.
        /// </summary>
        public static void OnSelectAllTables(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(SelectAllTablesKey, "SelectAllTables", sender, e);
        }
        public static void OnSelectAllTables(object sender)
        {
            RaiseEvent<RoutedEventArgs>(SelectAllTablesKey, "SelectAllTables", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Handlers of SelectAllTables take RoutedEventArgs. Any list of tables has to be read from
        /// the sender or the subscriber's own state.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectAllTables
        {
            add => AddHandler<RoutedEventArgs>(SelectAllTablesKey, value);
            remove => RemoveHandler(SelectAllTablesKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewSelectAllTables
        {
            add => AddPreviewHandler<RoutedEventArgs>(SelectAllTablesKey, value);
            remove => RemovePreviewHandler(SelectAllTablesKey, value);
        }

        /// <summary>
        /// Click on a table-colouring control, raised under ColorTableClickKey. No table or colour
        /// value travels in the args.
        /// </summary>
        public static void OnColorTableClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(ColorTableClickKey, "ColorTableClick", sender, e);
        }
        public static void OnColorTableClick(object sender)
        {
            RaiseEvent<RoutedEventArgs>(ColorTableClickKey, "ColorTableClick", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public event with the same accessor pattern as the rest of the file.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ColorTableClick
        {
            add => AddHandler<RoutedEventArgs>(ColorTableClickKey, value);
            remove => RemoveHandler(ColorTableClickKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewColorTableClick
        {
            add => AddPreviewHandler<RoutedEventArgs>(ColorTableClickKey, value);
            remove => RemovePreviewHandler(ColorTableClickKey, value);
        }

        /// <summary>
        /// Raised when table selection is completed. It carries no set of chosen tables, so
        /// handlers rely on state held elsewhere.
        /// </summary>
        public static void OnCompleteTablesSelection(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CompleteTablesSelectionKey, "CompleteTablesSelection", sender, e);
        }
        public static void OnCompleteTablesSelection(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CompleteTablesSelectionKey, "CompleteTablesSelection", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Subscribers register under CompleteTablesSelectionKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CompleteTablesSelection
        {
            add => AddHandler<RoutedEventArgs>(CompleteTablesSelectionKey, value);
            remove => RemoveHandler(CompleteTablesSelectionKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCompleteTablesSelection
        {
            add => AddPreviewHandler<RoutedEventArgs>(CompleteTablesSelectionKey, value);
            remove => RemovePreviewHandler(CompleteTablesSelectionKey, value);
        }

        /// <summary>
        /// For example, OnTableMouseHold(view, table) creates new
        /// ModelEventArgs&lt;ITableModel&gt;(table) and raises it under TableMouseHoldKey with the
        /// name "TableMouseHold".
        /// </summary>
        public static void OnTableMouseHold(object sender, ITableModel e)
        {
            RaiseEvent<ITableModel>(TableMouseHoldKey, "TableMouseHold", sender, new ModelEventArgs<ITableModel>(e));
        }
        /// <summary>
        /// Routed overload for wiring straight to a control. The ITableModel type argument tells
        /// RaiseRoutedEvent which model type the event carries.
        /// </summary>
        public static void OnTableMouseHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ITableModel>(TableMouseHoldKey, "TableMouseHold", sender, e);
        }
        /// <summary>
        /// Sender-only overload. It raises with RoutedEventArgsEmpty and attaches no table model.
        /// </summary>
        public static void OnTableMouseHold(object sender)
        {
            RaiseEvent<RoutedEventArgs>(TableMouseHoldKey, "TableMouseHold", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Handlers receive ModelEventArgs&lt;ITableModel&gt;, so the held table is available
        /// without casting the sender.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITableModel>> TableMouseHold
        {
            add => AddHandler<ModelEventArgs<ITableModel>>(TableMouseHoldKey, value);
            remove => RemoveHandler(TableMouseHoldKey, value);
        }
        internal static event EventHandler<ModelEventArgs<ITableModel>> PreviewTableMouseHold
        {
            add => AddPreviewHandler<ModelEventArgs<ITableModel>>(TableMouseHoldKey, value);
            remove => RemovePreviewHandler(TableMouseHoldKey, value);
        }

        /// <summary>
        /// Touch counterpart of TableMouseHold with its own key, so mouse and touch holds are
        /// separate events. A subscriber that wants both has to subscribe to both.
        /// </summary>
        public static void OnTableTouchHold(object sender, ITableModel e)
        {
            RaiseEvent<ITableModel>(TableTouchHoldKey, "TableTouchHold", sender, new ModelEventArgs<ITableModel>(e));
        }
        public static void OnTableTouchHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ITableModel>(TableTouchHoldKey, "TableTouchHold", sender, e);
        }
        public static void OnTableTouchHold(object sender)
        {
            RaiseEvent<RoutedEventArgs>(TableTouchHoldKey, "TableTouchHold", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Same args type as TableMouseHold, so one method with that signature can be added to both
        /// events.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITableModel>> TableTouchHold
        {
            add => AddHandler<ModelEventArgs<ITableModel>>(TableTouchHoldKey, value);
            remove => RemoveHandler(TableTouchHoldKey, value);
        }
        internal static event EventHandler<ModelEventArgs<ITableModel>> PreviewTableTouchHold
        {
            add => AddPreviewHandler<ModelEventArgs<ITableModel>>(TableTouchHoldKey, value);
            remove => RemovePreviewHandler(TableTouchHoldKey, value);
        }

        /// <summary>
        /// Wraps the opened order that was chosen among the alerted orders in
        /// ModelEventArgs&lt;IOpenedOrderInfoModel&gt;. This is the same args type
        /// AllWaiterOrdersOrderClick uses, but under a different key.
        /// </summary>
        public static void OnChooseAnotherAlertedOrder(object sender, IOpenedOrderInfoModel e)
        {
            RaiseEvent<IOpenedOrderInfoModel>(ChooseAnotherAlertedOrderKey, "ChooseAnotherAlertedOrder", sender, new ModelEventArgs<IOpenedOrderInfoModel>(e));
        }
        public static void OnChooseAnotherAlertedOrder(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IOpenedOrderInfoModel>(ChooseAnotherAlertedOrderKey, "ChooseAnotherAlertedOrder", sender, e);
        }
        public static void OnChooseAnotherAlertedOrder(object sender)
        {
            RaiseEvent<RoutedEventArgs>(ChooseAnotherAlertedOrderKey, "ChooseAnotherAlertedOrder", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Handlers are typed to the opened order, matching the model overload above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> ChooseAnotherAlertedOrder
        {
            add => AddHandler<ModelEventArgs<IOpenedOrderInfoModel>>(ChooseAnotherAlertedOrderKey, value);
            remove => RemoveHandler(ChooseAnotherAlertedOrderKey, value);
        }
        internal static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> PreviewChooseAnotherAlertedOrder
        {
            add => AddPreviewHandler<ModelEventArgs<IOpenedOrderInfoModel>>(ChooseAnotherAlertedOrderKey, value);
            remove => RemovePreviewHandler(ChooseAnotherAlertedOrderKey, value);
        }

        /// <summary>
        /// Carries an IAlertModel rather than an order, so handlers get the alert itself as the
        /// payload.
        /// </summary>
        public static void OnResetLastChangeTimeByWaiter(object sender, IAlertModel e)
        {
            RaiseEvent<IAlertModel>(ResetLastChangeTimeByWaiterKey, "ResetLastChangeTimeByWaiter", sender, new ModelEventArgs<IAlertModel>(e));
        }
        public static void OnResetLastChangeTimeByWaiter(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IAlertModel>(ResetLastChangeTimeByWaiterKey, "ResetLastChangeTimeByWaiter", sender, e);
        }
        public static void OnResetLastChangeTimeByWaiter(object sender)
        {
            RaiseEvent<RoutedEventArgs>(ResetLastChangeTimeByWaiterKey, "ResetLastChangeTimeByWaiter", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Subscribers receive ModelEventArgs&lt;IAlertModel&gt; under
        /// ResetLastChangeTimeByWaiterKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAlertModel>> ResetLastChangeTimeByWaiter
        {
            add => AddHandler<ModelEventArgs<IAlertModel>>(ResetLastChangeTimeByWaiterKey, value);
            remove => RemoveHandler(ResetLastChangeTimeByWaiterKey, value);
        }
        internal static event EventHandler<ModelEventArgs<IAlertModel>> PreviewResetLastChangeTimeByWaiter
        {
            add => AddPreviewHandler<ModelEventArgs<IAlertModel>>(ResetLastChangeTimeByWaiterKey, value);
            remove => RemovePreviewHandler(ResetLastChangeTimeByWaiterKey, value);
        }

        /// <summary>
        /// Order item actions start here. SplitItem, Minus, Plus, Copy, Delete, DeleteByCode and
        /// QuantityChange each carry only routed args, so the item in question is not part of the
        /// event.
        /// </summary>
        public static void OnSplitItem(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(SplitItemKey, "SplitItem", sender, e);
        }
        public static void OnSplitItem(object sender)
        {
            RaiseEvent<RoutedEventArgs>(SplitItemKey, "SplitItem", sender, RoutedEventArgsEmpty);
        }
        public static event EventHandler<RoutedEventArgs> SplitItem
        {
            add => AddHandler<RoutedEventArgs>(SplitItemKey, value);
            remove => RemoveHandler(SplitItemKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewSplitItem
        {
            add => AddPreviewHandler<RoutedEventArgs>(SplitItemKey, value);
            remove => RemovePreviewHandler(SplitItemKey, value);
        }

        /// <summary>
        /// Minus and Plus are separate events with separate keys rather than one quantity event
        /// with a sign. The size of the change is not carried in the args.
        /// </summary>
        public static void OnOrderItemMinus(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemMinusKey, "OrderItemMinus", sender, e);
        }
        public static void OnOrderItemMinus(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemMinusKey, "OrderItemMinus", sender, RoutedEventArgsEmpty);
        }
        public static event EventHandler<RoutedEventArgs> OrderItemMinus
        {
            add => AddHandler<RoutedEventArgs>(OrderItemMinusKey, value);
            remove => RemoveHandler(OrderItemMinusKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewOrderItemMinus
        {
            add => AddPreviewHandler<RoutedEventArgs>(OrderItemMinusKey, value);
            remove => RemovePreviewHandler(OrderItemMinusKey, value);
        }

        /// <summary>
        /// Counterpart of OrderItemMinus under OrderItemPlusKey.
        /// </summary>
        public static void OnOrderItemPlus(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemPlusKey, "OrderItemPlus", sender, e);
        }
        public static void OnOrderItemPlus(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemPlusKey, "OrderItemPlus", sender, RoutedEventArgsEmpty);
        }
        public static event EventHandler<RoutedEventArgs> OrderItemPlus
        {
            add => AddHandler<RoutedEventArgs>(OrderItemPlusKey, value);
            remove => RemoveHandler(OrderItemPlusKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewOrderItemPlus
        {
            add => AddPreviewHandler<RoutedEventArgs>(OrderItemPlusKey, value);
            remove => RemovePreviewHandler(OrderItemPlusKey, value);
        }

        /// <summary>
        /// Copy request for an order item, raised with the caller's routed args unchanged.
        /// </summary>
        public static void OnOrderItemCopy(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemCopyKey, "OrderItemCopy", sender, e);
        }
        public static void OnOrderItemCopy(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemCopyKey, "OrderItemCopy", sender, RoutedEventArgsEmpty);
        }
        public static event EventHandler<RoutedEventArgs> OrderItemCopy
        {
            add => AddHandler<RoutedEventArgs>(OrderItemCopyKey, value);
            remove => RemoveHandler(OrderItemCopyKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewOrderItemCopy
        {
            add => AddPreviewHandler<RoutedEventArgs>(OrderItemCopyKey, value);
            remove => RemovePreviewHandler(OrderItemCopyKey, value);
        }

        /// <summary>
        /// Delete and DeleteByCode below use distinct keys, so a handler on one is not called when
        /// the other is raised.
        /// </summary>
        public static void OnOrderItemDelete(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemDeleteKey, "OrderItemDelete", sender, e);
        }
        public static void OnOrderItemDelete(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemDeleteKey, "OrderItemDelete", sender, RoutedEventArgsEmpty);
        }
        public static event EventHandler<RoutedEventArgs> OrderItemDelete
        {
            add => AddHandler<RoutedEventArgs>(OrderItemDeleteKey, value);
            remove => RemoveHandler(OrderItemDeleteKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewOrderItemDelete
        {
            add => AddPreviewHandler<RoutedEventArgs>(OrderItemDeleteKey, value);
            remove => RemovePreviewHandler(OrderItemDeleteKey, value);
        }

        /// <summary>
        /// Separate event from OrderItemDelete with its own key and name literal.
        /// </summary>
        public static void OnOrderItemDeleteByCode(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemDeleteByCodeKey, "OrderItemDeleteByCode", sender, e);
        }
        public static void OnOrderItemDeleteByCode(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemDeleteByCodeKey, "OrderItemDeleteByCode", sender, RoutedEventArgsEmpty);
        }
        public static event EventHandler<RoutedEventArgs> OrderItemDeleteByCode
        {
            add => AddHandler<RoutedEventArgs>(OrderItemDeleteByCodeKey, value);
            remove => RemoveHandler(OrderItemDeleteByCodeKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewOrderItemDeleteByCode
        {
            add => AddPreviewHandler<RoutedEventArgs>(OrderItemDeleteByCodeKey, value);
            remove => RemovePreviewHandler(OrderItemDeleteByCodeKey, value);
        }

        /// <summary>
        /// Signals a quantity change without the new quantity in the args; handlers read it from
        /// elsewhere.
        /// </summary>
        public static void OnOrderItemQuantityChange(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemQuantityChangeKey, "OrderItemQuantityChange", sender, e);
        }
        public static void OnOrderItemQuantityChange(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemQuantityChangeKey, "OrderItemQuantityChange", sender, RoutedEventArgsEmpty);
        }
        public static event EventHandler<RoutedEventArgs> OrderItemQuantityChange
        {
            add => AddHandler<RoutedEventArgs>(OrderItemQuantityChangeKey, value);
            remove => RemoveHandler(OrderItemQuantityChangeKey, value);
        }
        internal static event EventHandler<RoutedEventArgs> PreviewOrderItemQuantityChange
        {
            add => AddPreviewHandler<RoutedEventArgs>(OrderItemQuantityChangeKey, value);
            remove => RemovePreviewHandler(OrderItemQuantityChangeKey, value);
        }

        /// <summary>
        /// The course is a plain int wrapped in ModelEventArgs&lt;int&gt;. For example,
        /// OnOrderItemSelectCourse(button, 2) raises with a payload of 2. No range check is made
        /// here, so zero or negative values reach handlers unchanged.
        /// </summary>
        public static void OnOrderItemSelectCourse(object sender, int e)
        {
            RaiseEvent<int>(OrderItemSelectCourseKey, "OrderItemSelectCourse", sender, new ModelEventArgs<int>(e));
        }
        /// <summary>
        /// Passes int as the model type to RaiseRoutedEvent, matching the ModelEventArgs&lt;int&gt;
        /// that handlers are typed for.
        /// </summary>
        public static void OnOrderItemSelectCourse(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<int>(OrderItemSelectCourseKey, "OrderItemSelectCourse", sender, e);
        }
        public static void OnOrderItemSelectCourse(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemSelectCourseKey, "OrderItemSelectCourse", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Handlers receive ModelEventArgs&lt;int&gt; holding the selected course number.
        /// </summary>
        public static event EventHandler<ModelEventArgs<int>> OrderItemSelectCourse
        {
            add => AddHandler<ModelEventArgs<int>>(OrderItemSelectCourseKey, value);
            remove => RemoveHandler(OrderItemSelectCourseKey, value);
        }
        internal static event EventHandler<ModelEventArgs<int>> PreviewOrderItemSelectCourse
        {
            add => AddPreviewHandler<ModelEventArgs<int>>(OrderItemSelectCourseKey, value);
            remove => RemovePreviewHandler(OrderItemSelectCourseKey, value);
        }

        /// <summary>
        /// Wraps the served item in ModelEventArgs&lt;IOrderItemModel&gt;. The served and unserved
        /// events share this args type but use different keys.
        /// </summary>
        public static void OnOrderItemServed(object sender, IOrderItemModel e)
        {
            RaiseEvent<IOrderItemModel>(OrderItemServedKey, "OrderItemServed", sender, new ModelEventArgs<IOrderItemModel>(e));
        }
        /// <summary>
        /// Routed overload for wiring straight to a control, typed to IOrderItemModel.
        /// </summary>
        public static void OnOrderItemServed(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IOrderItemModel>(OrderItemServedKey, "OrderItemServed", sender, e);
        }
        public static void OnOrderItemServed(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemServedKey, "OrderItemServed", sender, RoutedEventArgsEmpty);
        }
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemServed
        {
            add => AddHandler<ModelEventArgs<IOrderItemModel>>(OrderItemServedKey, value);
            remove => RemoveHandler(OrderItemServedKey, value);
        }
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemServed
        {
            add => AddPreviewHandler<ModelEventArgs<IOrderItemModel>>(OrderItemServedKey, value);
            remove => RemovePreviewHandler(OrderItemServedKey, value);
        }

        /// <summary>
        /// Reverse of OrderItemServed, with the same args shape and its own key.
        /// </summary>
        public static void OnOrderItemUnServed(object sender, IOrderItemModel e)
        {
            RaiseEvent<IOrderItemModel>(OrderItemUnServedKey, "OrderItemUnServed", sender, new ModelEventArgs<IOrderItemModel>(e));
        }
        public static void OnOrderItemUnServed(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IOrderItemModel>(OrderItemUnServedKey, "OrderItemUnServed", sender, e);
        }
        public static void OnOrderItemUnServed(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OrderItemUnServedKey, "OrderItemUnServed", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Subscribers receive the item whose served state was undone.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemUnServed
        {
            add => AddHandler<ModelEventArgs<IOrderItemModel>>(OrderItemUnServedKey, value);
            remove => RemoveHandler(OrderItemUnServedKey, value);
        }
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemUnServed
        {
            add => AddPreviewHandler<ModelEventArgs<IOrderItemModel>>(OrderItemUnServedKey, value);
            remove => RemovePreviewHandler(OrderItemUnServedKey, value);
        }

        /// <summary>
        /// Raises under OrderItemPackedKey with the item wrapped in
        /// ModelEventArgs&lt;IOrderItemModel&gt;, the same wrapping the served and unserved events
        /// above use.
        /// </summary>
        public static void OnOrderItemPacked(object sender, IOrderItemModel e)
        {
            RaiseEvent<IOrderItemModel>(OrderItemPackedKey, "OrderItemPacked", sender, new ModelEventArgs<IOrderItemModel>(e));
        }
    }
}
