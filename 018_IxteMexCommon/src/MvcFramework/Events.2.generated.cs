// ReSharper disable CheckNamespace

#region Usings



#endregion

namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Класс для сингла всех кастомных событий.
    /// </summary>
    public static partial class Events
    {
        /// <summary>
        /// Declares a series of static events, each with a public form, an internal Preview form
        /// and, for most, a group of On... methods that raise it, all built on shared helpers of
        /// the static Events class. Each event is identified by its own ...Key member. The public
        /// add/remove go to AddHandler/RemoveHandler and the Preview add/remove go to
        /// AddPreviewHandler/RemovePreviewHandler under that same key, so both kinds of subscriber
        /// belong to one event identity. Raisers pass the key and the event's name as a string to
        /// RaiseEvent or RaiseRoutedEvent. Events with a model payload use ModelEventArgs&lt;T&gt;;
        /// the others use System.Windows.RoutedEventArgs unchanged.
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>> SelectAnotherOrderOnSameTable
        {
           // Subscription is stored under SelectAnotherOrderOnSameTableKey with the full handler
           // type given as the type argument. Any change to the payload type must be made in the
           // event signature, in this call and in the Preview accessor together, or the types will
           // no longer line up.
           add { AddHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>>(SelectAnotherOrderOnSameTableKey, value); }
           // Detaching forwards only the key and the delegate, so the handler passed to -= must be
           // the same delegate that was given to +=.
           remove { RemoveHandler(SelectAnotherOrderOnSameTableKey, value); }
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>> PreviewSelectAnotherOrderOnSameTable
        {
           // The Preview form uses the same key as the public event but goes through the separate
           // AddPreviewHandler path. Because it is internal, only code in this assembly can attach
           // a preview handler.
           add { AddPreviewHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>>(SelectAnotherOrderOnSameTableKey, value); }
           remove { RemovePreviewHandler(SelectAnotherOrderOnSameTableKey, value); }
        }

        /// <summary>
        /// For any object payload, the value is wrapped in a new ModelEventArgs&lt;object&gt; and
        /// raised with object as the type argument. Because the second parameter is object,
        /// overload resolution sends RoutedEventArgs arguments, and a bare null literal, to the
        /// more specific RoutedEventArgs overload below. Only other values reach this method. For
        /// example, OnSelectNextOrder(this, 5) boxes the 5 into ModelEventArgs&lt;object&gt;, while
        /// OnSelectNextOrder(this, null) binds to the RoutedEventArgs overload.
        /// </summary>
        public static void OnSelectNextOrder(object sender, object e)
        {
            RaiseEvent<object>(SelectNextOrderKey, "SelectNextOrder", sender, new ModelEventArgs<object>(e));
        }
        /// <summary>
        /// Passes the caller's RoutedEventArgs unchanged to RaiseRoutedEvent, using the event's
        /// payload type (object) as the type argument, rather than wrapping it in ModelEventArgs.
        /// </summary>
        public static void OnSelectNextOrder(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<object>(SelectNextOrderKey, "SelectNextOrder", sender, e);
        }
        /// <summary>
        /// The sender-only overload creates no ModelEventArgs. It raises with RoutedEventArgs as
        /// the type argument and the RoutedEventArgsEmpty member as the arguments, the same call
        /// the payload-free events below use.
        /// </summary>
        public static void OnSelectNextOrder(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectNextOrderKey, "SelectNextOrder", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Subscribers receive ModelEventArgs&lt;object&gt;, so they must cast the carried value
        /// themselves. Whatever was passed to the object overload arrives as the payload.
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<object>> SelectNextOrder
        {
           add { AddHandler<ModelEventArgs<object>>(SelectNextOrderKey, value); }
           remove { RemoveHandler(SelectNextOrderKey, value); }
        }

        /// <summary>
        /// Registered under SelectNextOrderKey, the same key the raisers above pass. Preview and
        /// public handlers of SelectNextOrder are therefore reached by the same raise calls.
        /// </summary>
        internal static event System.EventHandler<ModelEventArgs<object>> PreviewSelectNextOrder
        {
           add { AddPreviewHandler<ModelEventArgs<object>>(SelectNextOrderKey, value); }
           remove { RemovePreviewHandler(SelectNextOrderKey, value); }
        }

        /// <summary>
        /// Mirrors the SelectNextOrder raiser: wraps any non-RoutedEventArgs value in
        /// ModelEventArgs&lt;object&gt; under SelectPreviousOrderKey. RoutedEventArgs arguments and
        /// a null literal bind to the next overload instead.
        /// </summary>
        public static void OnSelectPreviousOrder(object sender, object e)
        {
            RaiseEvent<object>(SelectPreviousOrderKey, "SelectPreviousOrder", sender, new ModelEventArgs<object>(e));
        }
        /// <summary>
        /// Forwards the routed arguments as they are, with object as the type argument, through
        /// RaiseRoutedEvent.
        /// </summary>
        public static void OnSelectPreviousOrder(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<object>(SelectPreviousOrderKey, "SelectPreviousOrder", sender, e);
        }
        /// <summary>
        /// Raises SelectPreviousOrder with the RoutedEventArgsEmpty member and no model payload.
        /// </summary>
        public static void OnSelectPreviousOrder(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectPreviousOrderKey, "SelectPreviousOrder", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// The payload type matches the ModelEventArgs&lt;object&gt; built by the object overload
        /// above.
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<object>> SelectPreviousOrder
        {
           add { AddHandler<ModelEventArgs<object>>(SelectPreviousOrderKey, value); }
           remove { RemoveHandler(SelectPreviousOrderKey, value); }
        }

        internal static event System.EventHandler<ModelEventArgs<object>> PreviewSelectPreviousOrder
        {
           add { AddPreviewHandler<ModelEventArgs<object>>(SelectPreviousOrderKey, value); }
           remove { RemovePreviewHandler(SelectPreviousOrderKey, value); }
        }

        /// <summary>
        /// CreateNewOrder carries no model, so even the RoutedEventArgs overload uses plain
        /// RaiseEvent rather than RaiseRoutedEvent. The caller's arguments reach handlers as the
        /// event's own argument type.
        /// </summary>
        public static void OnCreateNewOrder(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(CreateNewOrderKey, "CreateNewOrder", sender, e);
        }
        /// <summary>
        /// Lets callers with no arguments object raise CreateNewOrder. The RoutedEventArgsEmpty
        /// member is passed in place of one.
        /// </summary>
        public static void OnCreateNewOrder(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(CreateNewOrderKey, "CreateNewOrder", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Handlers get System.Windows.RoutedEventArgs directly, matching the type argument both
        /// raisers pass to RaiseEvent.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> CreateNewOrder
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(CreateNewOrderKey, value); }
           remove { RemoveHandler(CreateNewOrderKey, value); }
        }

        /// <summary>
        /// Uses the same CreateNewOrderKey as the public event, and the same handler type.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewCreateNewOrder
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(CreateNewOrderKey, value); }
           remove { RemovePreviewHandler(CreateNewOrderKey, value); }
        }

        /// <summary>
        /// Wraps the order item in a fresh ModelEventArgs&lt;IOrderItemModel&gt; for each raise. A
        /// null literal as the second argument does not compile here: it fits both this overload
        /// and the RoutedEventArgs one, and neither type converts to the other. A null item has to
        /// be passed with a cast, such as (IOrderItemModel)null.
        /// </summary>
        public static void OnOrderItemMultipleSelectionAreaClick(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel e)
        {
            RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemMultipleSelectionAreaClickKey, "OrderItemMultipleSelectionAreaClick", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(e));
        }
        /// <summary>
        /// Routed arguments bypass wrapping and go to RaiseRoutedEvent, with IOrderItemModel as the
        /// type argument so the helper is told the event's payload type.
        /// </summary>
        public static void OnOrderItemMultipleSelectionAreaClick(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemMultipleSelectionAreaClickKey, "OrderItemMultipleSelectionAreaClick", sender, e);
        }
        /// <summary>
        /// The sender-only form supplies no item. It raises with RoutedEventArgs as the type
        /// argument and the RoutedEventArgsEmpty member.
        /// </summary>
        public static void OnOrderItemMultipleSelectionAreaClick(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(OrderItemMultipleSelectionAreaClickKey, "OrderItemMultipleSelectionAreaClick", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Handlers read the clicked item from ModelEventArgs&lt;IOrderItemModel&gt;. Its type must
        /// stay in step with the wrapper built in the first OnOrderItemMultipleSelectionAreaClick
        /// overload.
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> OrderItemMultipleSelectionAreaClick
        {
           add { AddHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemMultipleSelectionAreaClickKey, value); }
           remove { RemoveHandler(OrderItemMultipleSelectionAreaClickKey, value); }
        }

        /// <summary>
        /// Shares OrderItemMultipleSelectionAreaClickKey with the public event, so both handler
        /// lists are tied to the same raise calls.
        /// </summary>
        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> PreviewOrderItemMultipleSelectionAreaClick
        {
           add { AddPreviewHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemMultipleSelectionAreaClickKey, value); }
           remove { RemovePreviewHandler(OrderItemMultipleSelectionAreaClickKey, value); }
        }

        /// <summary>
        /// Same three-overload pattern as OrderItemMultipleSelectionAreaClick, but under
        /// OrderItemClickKey and the "OrderItemClick" name. The item is wrapped in a new
        /// ModelEventArgs before raising.
        /// </summary>
        public static void OnOrderItemClick(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel e)
        {
            RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemClickKey, "OrderItemClick", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(e));
        }
        /// <summary>
        /// Forwards the routed arguments unchanged through RaiseRoutedEvent with IOrderItemModel as
        /// the type argument.
        /// </summary>
        public static void OnOrderItemClick(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemClickKey, "OrderItemClick", sender, e);
        }
        /// <summary>
        /// Raises OrderItemClick without an item, passing the RoutedEventArgsEmpty member.
        /// </summary>
        public static void OnOrderItemClick(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(OrderItemClickKey, "OrderItemClick", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// The key and name string passed by every OrderItemClick raiser must stay the same as the
        /// ones this event subscribes under; otherwise handlers attached here are not found.
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> OrderItemClick
        {
           add { AddHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemClickKey, value); }
           remove { RemoveHandler(OrderItemClickKey, value); }
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> PreviewOrderItemClick
        {
           add { AddPreviewHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemClickKey, value); }
           remove { RemovePreviewHandler(OrderItemClickKey, value); }
        }

        /// <summary>
        /// Wraps the item for OrderItemMouseHold. As with the other IOrderItemModel raisers, a bare
        /// null argument is ambiguous against the RoutedEventArgs overload and needs a cast.
        /// </summary>
        public static void OnOrderItemMouseHold(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel e)
        {
            RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemMouseHoldKey, "OrderItemMouseHold", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(e));
        }
        public static void OnOrderItemMouseHold(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemMouseHoldKey, "OrderItemMouseHold", sender, e);
        }
        public static void OnOrderItemMouseHold(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(OrderItemMouseHoldKey, "OrderItemMouseHold", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> OrderItemMouseHold
        {
           add { AddHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemMouseHoldKey, value); }
           remove { RemoveHandler(OrderItemMouseHoldKey, value); }
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> PreviewOrderItemMouseHold
        {
           add { AddPreviewHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemMouseHoldKey, value); }
           remove { RemovePreviewHandler(OrderItemMouseHoldKey, value); }
        }

        /// <summary>
        /// Same shape as the mouse-hold raiser but under OrderItemTouchHoldKey. The two events are
        /// kept apart only by their keys and name strings.
        /// </summary>
        public static void OnOrderItemTouchHold(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel e)
        {
            RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemTouchHoldKey, "OrderItemTouchHold", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(e));
        }
        public static void OnOrderItemTouchHold(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemTouchHoldKey, "OrderItemTouchHold", sender, e);
        }
        public static void OnOrderItemTouchHold(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(OrderItemTouchHoldKey, "OrderItemTouchHold", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> OrderItemTouchHold
        {
           add { AddHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemTouchHoldKey, value); }
           remove { RemoveHandler(OrderItemTouchHoldKey, value); }
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> PreviewOrderItemTouchHold
        {
           add { AddPreviewHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemTouchHoldKey, value); }
           remove { RemovePreviewHandler(OrderItemTouchHoldKey, value); }
        }

        /// <summary>
        /// Wraps the item and raises it under OrderItemPrintCourseKey with the name
        /// "OrderItemPrintCourse".
        /// </summary>
        public static void OnOrderItemPrintCourse(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel e)
        {
            RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemPrintCourseKey, "OrderItemPrintCourse", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(e));
        }
        /// <summary>
        /// Routed arguments for OrderItemPrintCourse go to RaiseRoutedEvent unchanged.
        /// </summary>
        public static void OnOrderItemPrintCourse(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>(OrderItemPrintCourseKey, "OrderItemPrintCourse", sender, e);
        }
        public static void OnOrderItemPrintCourse(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(OrderItemPrintCourseKey, "OrderItemPrintCourse", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> OrderItemPrintCourse
        {
           add { AddHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemPrintCourseKey, value); }
           remove { RemoveHandler(OrderItemPrintCourseKey, value); }
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>> PreviewOrderItemPrintCourse
        {
           add { AddPreviewHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IOrderItemModel>>(OrderItemPrintCourseKey, value); }
           remove { RemovePreviewHandler(OrderItemPrintCourseKey, value); }
        }

        /// <summary>
        /// ResetMultipleSelection carries no model, so both overloads call RaiseEvent with
        /// RoutedEventArgs and pass the arguments through as they are.
        /// </summary>
        public static void OnResetMultipleSelection(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ResetMultipleSelectionKey, "ResetMultipleSelection", sender, e);
        }
        /// <summary>
        /// Sender-only raise of ResetMultipleSelection using the RoutedEventArgsEmpty member.
        /// </summary>
        public static void OnResetMultipleSelection(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ResetMultipleSelectionKey, "ResetMultipleSelection", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ResetMultipleSelection
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(ResetMultipleSelectionKey, value); }
           remove { RemoveHandler(ResetMultipleSelectionKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewResetMultipleSelection
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(ResetMultipleSelectionKey, value); }
           remove { RemovePreviewHandler(ResetMultipleSelectionKey, value); }
        }

        /// <summary>
        /// SetMultipleSelection follows the payload-free pattern. Its key and name are separate
        /// from ResetMultipleSelection, so handlers for one never receive the other.
        /// </summary>
        public static void OnSetMultipleSelection(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SetMultipleSelectionKey, "SetMultipleSelection", sender, e);
        }
        public static void OnSetMultipleSelection(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SetMultipleSelectionKey, "SetMultipleSelection", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> SetMultipleSelection
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(SetMultipleSelectionKey, value); }
           remove { RemoveHandler(SetMultipleSelectionKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSetMultipleSelection
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(SetMultipleSelectionKey, value); }
           remove { RemovePreviewHandler(SetMultipleSelectionKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for ShowOrderMoveOperationSelector. The caller's RoutedEventArgs
        /// reaches handlers unchanged.
        /// </summary>
        public static void OnShowOrderMoveOperationSelector(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ShowOrderMoveOperationSelectorKey, "ShowOrderMoveOperationSelector", sender, e);
        }
        public static void OnShowOrderMoveOperationSelector(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ShowOrderMoveOperationSelectorKey, "ShowOrderMoveOperationSelector", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ShowOrderMoveOperationSelector
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(ShowOrderMoveOperationSelectorKey, value); }
           remove { RemoveHandler(ShowOrderMoveOperationSelectorKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewShowOrderMoveOperationSelector
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(ShowOrderMoveOperationSelectorKey, value); }
           remove { RemovePreviewHandler(ShowOrderMoveOperationSelectorKey, value); }
        }

        /// <summary>
        /// SelectOrderWaiter carries no model. Handlers get only the sender and the
        /// RoutedEventArgs.
        /// </summary>
        public static void OnSelectOrderWaiter(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectOrderWaiterKey, "SelectOrderWaiter", sender, e);
        }
        public static void OnSelectOrderWaiter(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectOrderWaiterKey, "SelectOrderWaiter", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> SelectOrderWaiter
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(SelectOrderWaiterKey, value); }
           remove { RemoveHandler(SelectOrderWaiterKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSelectOrderWaiter
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(SelectOrderWaiterKey, value); }
           remove { RemovePreviewHandler(SelectOrderWaiterKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for SelectOrderType under SelectOrderTypeKey.
        /// </summary>
        public static void OnSelectOrderType(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectOrderTypeKey, "SelectOrderType", sender, e);
        }
        public static void OnSelectOrderType(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectOrderTypeKey, "SelectOrderType", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> SelectOrderType
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(SelectOrderTypeKey, value); }
           remove { RemoveHandler(SelectOrderTypeKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSelectOrderType
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(SelectOrderTypeKey, value); }
           remove { RemovePreviewHandler(SelectOrderTypeKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for SelectOrderGuestCount. Only the RoutedEventArgs is passed, so
        /// this event carries no count of its own.
        /// </summary>
        public static void OnSelectOrderGuestCount(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectOrderGuestCountKey, "SelectOrderGuestCount", sender, e);
        }
        public static void OnSelectOrderGuestCount(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectOrderGuestCountKey, "SelectOrderGuestCount", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> SelectOrderGuestCount
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(SelectOrderGuestCountKey, value); }
           remove { RemoveHandler(SelectOrderGuestCountKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSelectOrderGuestCount
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(SelectOrderGuestCountKey, value); }
           remove { RemovePreviewHandler(SelectOrderGuestCountKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for SelectOrderTable. It is a separate key from ChangeOrderTable and
        /// OrderTableChanged below.
        /// </summary>
        public static void OnSelectOrderTable(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectOrderTableKey, "SelectOrderTable", sender, e);
        }
        public static void OnSelectOrderTable(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectOrderTableKey, "SelectOrderTable", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> SelectOrderTable
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(SelectOrderTableKey, value); }
           remove { RemoveHandler(SelectOrderTableKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSelectOrderTable
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(SelectOrderTableKey, value); }
           remove { RemovePreviewHandler(SelectOrderTableKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for SelectAdditionalInactivePriceListDocument. Its name string must
        /// match the event name exactly, as with every raiser here.
        /// </summary>
        public static void OnSelectAdditionalInactivePriceListDocument(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectAdditionalInactivePriceListDocumentKey, "SelectAdditionalInactivePriceListDocument", sender, e);
        }
        public static void OnSelectAdditionalInactivePriceListDocument(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SelectAdditionalInactivePriceListDocumentKey, "SelectAdditionalInactivePriceListDocument", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> SelectAdditionalInactivePriceListDocument
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(SelectAdditionalInactivePriceListDocumentKey, value); }
           remove { RemoveHandler(SelectAdditionalInactivePriceListDocumentKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSelectAdditionalInactivePriceListDocument
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(SelectAdditionalInactivePriceListDocumentKey, value); }
           remove { RemovePreviewHandler(SelectAdditionalInactivePriceListDocumentKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for SetPriceListDocument under SetPriceListDocumentKey.
        /// </summary>
        public static void OnSetPriceListDocument(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SetPriceListDocumentKey, "SetPriceListDocument", sender, e);
        }
        public static void OnSetPriceListDocument(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SetPriceListDocumentKey, "SetPriceListDocument", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> SetPriceListDocument
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(SetPriceListDocumentKey, value); }
           remove { RemoveHandler(SetPriceListDocumentKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSetPriceListDocument
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(SetPriceListDocumentKey, value); }
           remove { RemovePreviewHandler(SetPriceListDocumentKey, value); }
        }

        /// <summary>
        /// Wraps the IPreliminaryOrderNumberModel in ModelEventArgs before raising. A bare null
        /// argument is ambiguous against the RoutedEventArgs overload and needs a cast to the model
        /// interface.
        /// </summary>
        public static void OnShowPreliminaryOrderPopup(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderNumberModel e)
        {
            RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderNumberModel>(ShowPreliminaryOrderPopupKey, "ShowPreliminaryOrderPopup", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderNumberModel>(e));
        }
        /// <summary>
        /// Routed arguments go to RaiseRoutedEvent with IPreliminaryOrderNumberModel as the type
        /// argument, so the helper is told the payload type the subscribers expect.
        /// </summary>
        public static void OnShowPreliminaryOrderPopup(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderNumberModel>(ShowPreliminaryOrderPopupKey, "ShowPreliminaryOrderPopup", sender, e);
        }
        /// <summary>
        /// Raises ShowPreliminaryOrderPopup with no model, using RoutedEventArgs as the type
        /// argument and the RoutedEventArgsEmpty member.
        /// </summary>
        public static void OnShowPreliminaryOrderPopup(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ShowPreliminaryOrderPopupKey, "ShowPreliminaryOrderPopup", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Subscribers get the preliminary order number model inside ModelEventArgs. The generic
        /// type here, in the wrapper above and in the Preview accessor must all stay the same.
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderNumberModel>> ShowPreliminaryOrderPopup
        {
           add { AddHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderNumberModel>>(ShowPreliminaryOrderPopupKey, value); }
           remove { RemoveHandler(ShowPreliminaryOrderPopupKey, value); }
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderNumberModel>> PreviewShowPreliminaryOrderPopup
        {
           add { AddPreviewHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderNumberModel>>(ShowPreliminaryOrderPopupKey, value); }
           remove { RemovePreviewHandler(ShowPreliminaryOrderPopupKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for EnterToStopListEditMode. It is paired by name with
        /// ExitFromStopListEditMode but uses its own key, so each event has its own subscribers.
        /// </summary>
        public static void OnEnterToStopListEditMode(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(EnterToStopListEditModeKey, "EnterToStopListEditMode", sender, e);
        }
        public static void OnEnterToStopListEditMode(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(EnterToStopListEditModeKey, "EnterToStopListEditMode", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> EnterToStopListEditMode
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(EnterToStopListEditModeKey, value); }
           remove { RemoveHandler(EnterToStopListEditModeKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewEnterToStopListEditMode
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(EnterToStopListEditModeKey, value); }
           remove { RemovePreviewHandler(EnterToStopListEditModeKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for ExitFromStopListEditMode under ExitFromStopListEditModeKey.
        /// </summary>
        public static void OnExitFromStopListEditMode(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ExitFromStopListEditModeKey, "ExitFromStopListEditMode", sender, e);
        }
        public static void OnExitFromStopListEditMode(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ExitFromStopListEditModeKey, "ExitFromStopListEditMode", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ExitFromStopListEditMode
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(ExitFromStopListEditModeKey, value); }
           remove { RemoveHandler(ExitFromStopListEditModeKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewExitFromStopListEditMode
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(ExitFromStopListEditModeKey, value); }
           remove { RemovePreviewHandler(ExitFromStopListEditModeKey, value); }
        }

        /// <summary>
        /// Payload-free raiser for ChangeOrderTable. Its handlers get RoutedEventArgs, unlike
        /// OrderTableChanged, which carries a bool.
        /// </summary>
        public static void OnChangeOrderTable(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ChangeOrderTableKey, "ChangeOrderTable", sender, e);
        }
        public static void OnChangeOrderTable(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ChangeOrderTableKey, "ChangeOrderTable", sender, RoutedEventArgsEmpty);
        }
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ChangeOrderTable
        {
           add { AddHandler<System.Windows.RoutedEventArgs>(ChangeOrderTableKey, value); }
           remove { RemoveHandler(ChangeOrderTableKey, value); }
        }

        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewChangeOrderTable
        {
           add { AddPreviewHandler<System.Windows.RoutedEventArgs>(ChangeOrderTableKey, value); }
           remove { RemovePreviewHandler(ChangeOrderTableKey, value); }
        }

        /// <summary>
        /// Wraps the bool in ModelEventArgs&lt;bool&gt;. Since a null literal cannot convert to
        /// bool, OnOrderTableChanged(sender, null) binds to the RoutedEventArgs overload, and no
        /// cast is needed to pick it. For example, OnOrderTableChanged(this, true) delivers a
        /// payload of true to subscribers.
        /// </summary>
        public static void OnOrderTableChanged(object sender, bool e)
        {
            RaiseEvent<bool>(OrderTableChangedKey, "OrderTableChanged", sender, new ModelEventArgs<bool>(e));
        }
        /// <summary>
        /// Routed arguments are forwarded unchanged through RaiseRoutedEvent with bool as the type
        /// argument. No bool value is supplied on this path.
        /// </summary>
        public static void OnOrderTableChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<bool>(OrderTableChangedKey, "OrderTableChanged", sender, e);
        }
        /// <summary>
        /// Sender-only raise of OrderTableChanged with the RoutedEventArgsEmpty member. It creates
        /// no ModelEventArgs&lt;bool&gt;, so no true or false value is supplied.
        /// </summary>
        public static void OnOrderTableChanged(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(OrderTableChangedKey, "OrderTableChanged", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Handlers read the flag from ModelEventArgs&lt;bool&gt;, matching the wrapper built by
        /// the bool overload.
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<bool>> OrderTableChanged
        {
           add { AddHandler<ModelEventArgs<bool>>(OrderTableChangedKey, value); }
           remove { RemoveHandler(OrderTableChangedKey, value); }
        }

        /// <summary>
        /// Shares OrderTableChangedKey with the public event, under the same
        /// ModelEventArgs&lt;bool&gt; handler type.
        /// </summary>
        internal static event System.EventHandler<ModelEventArgs<bool>> PreviewOrderTableChanged
        {
           add { AddPreviewHandler<ModelEventArgs<bool>>(OrderTableChangedKey, value); }
           remove { RemovePreviewHandler(OrderTableChangedKey, value); }
        }

        /// <summary>
        /// Payload-free raise of ChangeOrderWaiter, passing the caller's RoutedEventArgs unchanged
        /// to RaiseEvent under ChangeOrderWaiterKey.
        /// </summary>
        public static void OnChangeOrderWaiter(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ChangeOrderWaiterKey, "ChangeOrderWaiter", sender, e);
        }
    }
}
