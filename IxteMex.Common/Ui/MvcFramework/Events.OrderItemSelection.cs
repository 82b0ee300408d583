/*
 * Declares part of a static, process-wide event hub for order screens: order item clicks and
 * holds, modifier holds, product edits, order navigation and multiple selection. Each event
 * follows one pattern: a public event, an internal Preview twin, and static On… methods that raise
 * it, all tied to one shared …Key value. Subscribing goes through AddHandler or AddPreviewHandler
 * with that key, and raising goes through RaiseEvent or RaiseRoutedEvent<T> with the same key plus
 * the event's name from nameof. Any sender can raise an event and any subscriber hears it without
 * holding a reference to the other side, because all of it is static.
 */
namespace IxteMex.Common.Ui.MvcFramework
{
	using System;
	using System.Windows;

	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MobileWaiter;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tables;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tasks;

	public static partial class Events
    {
        /// <summary>
        /// Subscribers get ModelEventArgs&lt;IAvailableModifierModelBase&gt;. The accessors never
        /// touch a backing delegate field; registration is stored against
        /// ModifierSelectedMouseHoldKey by AddHandler.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> ModifierSelectedMouseHold
        {
            // Add and remove must pass the same key. A handler removed under a different key than
            // it was added with stays subscribed.
            add { AddHandler(ModifierSelectedMouseHoldKey, value); }
            remove { RemoveHandler(ModifierSelectedMouseHoldKey, value); }
        }
        /// <summary>
        /// Uses the same key and delegate type as the public event, but registers through
        /// AddPreviewHandler. Being internal, only code in this assembly can subscribe to the
        /// preview side.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> PreviewModifierSelectedMouseHold
        {
            // Preview registration and removal go through their own helper pair, so removing a
            // preview handler with RemoveHandler instead of RemovePreviewHandler would not match
            // the call that added it.
            add { AddPreviewHandler(ModifierSelectedMouseHoldKey, value); }
            remove { RemovePreviewHandler(ModifierSelectedMouseHoldKey, value); }
        }

        /// <summary>
        /// Model overload: builds a new ModelEventArgs around the model on every call and raises it
        /// directly with RaiseEvent.
        /// </summary>
        public static void OnModifierSelectedTouchHold(object sender, IAvailableModifierModelBase e) { RaiseEvent(ModifierSelectedTouchHoldKey, nameof(ModifierSelectedTouchHold), sender, new ModelEventArgs<IAvailableModifierModelBase>(e)); }
        /// <summary>
        /// Routed overload: takes the RaiseRoutedEvent&lt;T&gt; path instead of RaiseEvent. T is
        /// IAvailableModifierModelBase, the same payload type the event declares, so the type
        /// argument must change with the event signature.
        /// </summary>
        public static void OnModifierSelectedTouchHold(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IAvailableModifierModelBase>(ModifierSelectedTouchHoldKey, nameof(ModifierSelectedTouchHold), sender, e); }
        /// <summary>
        /// Sender-only shorthand: hands the shared RoutedEventArgsEmpty instance to RaiseEvent
        /// instead of a model wrapper. What typed subscribers receive in that case is settled
        /// inside RaiseEvent.
        /// </summary>
        public static void OnModifierSelectedTouchHold(object sender) { RaiseEvent(ModifierSelectedTouchHoldKey, nameof(ModifierSelectedTouchHold), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Touch-hold twin of the mouse-hold modifier event. It has its own key, so raising one
        /// never reaches handlers of the other.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> ModifierSelectedTouchHold
        {
            add { AddHandler(ModifierSelectedTouchHoldKey, value); }
            remove { RemoveHandler(ModifierSelectedTouchHoldKey, value); }
        }
        /// <summary>
        /// Internal preview side of the modifier touch hold, keyed by ModifierSelectedTouchHoldKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> PreviewModifierSelectedTouchHold
        {
            add { AddPreviewHandler(ModifierSelectedTouchHoldKey, value); }
            remove { RemovePreviewHandler(ModifierSelectedTouchHoldKey, value); }
        }

        /// <summary>
        /// Payload-free event: because its handlers take RoutedEventArgs itself, the routed
        /// overload passes e straight to RaiseEvent with no RaiseRoutedEvent&lt;T&gt; step.
        /// </summary>
        public static void OnEditProductComment(object sender, RoutedEventArgs e) { RaiseEvent(EditProductCommentKey, nameof(EditProductComment), sender, e); }
        /// <summary>
        /// Same as calling the routed overload with RoutedEventArgsEmpty. Every call shares that
        /// one instance rather than allocating new args.
        /// </summary>
        public static void OnEditProductComment(object sender) { RaiseEvent(EditProductCommentKey, nameof(EditProductComment), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Subscribers receive plain RoutedEventArgs; no model travels with this event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditProductComment
        {
            add { AddHandler(EditProductCommentKey, value); }
            remove { RemoveHandler(EditProductCommentKey, value); }
        }
        /// <summary>
        /// Preview side of EditProductComment, registered with the shared EditProductCommentKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEditProductComment
        {
            add { AddPreviewHandler(EditProductCommentKey, value); }
            remove { RemovePreviewHandler(EditProductCommentKey, value); }
        }

        /// <summary>
        /// Same two-overload shape as EditProductComment, keyed by EditProductOpenPriceKey.
        /// </summary>
        public static void OnEditProductOpenPrice(object sender, RoutedEventArgs e) { RaiseEvent(EditProductOpenPriceKey, nameof(EditProductOpenPrice), sender, e); }
        public static void OnEditProductOpenPrice(object sender) { RaiseEvent(EditProductOpenPriceKey, nameof(EditProductOpenPrice), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for open-price editing, stored under EditProductOpenPriceKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditProductOpenPrice
        {
            add { AddHandler(EditProductOpenPriceKey, value); }
            remove { RemoveHandler(EditProductOpenPriceKey, value); }
        }
        /// <summary>
        /// Internal preview twin of EditProductOpenPrice.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEditProductOpenPrice
        {
            add { AddPreviewHandler(EditProductOpenPriceKey, value); }
            remove { RemovePreviewHandler(EditProductOpenPriceKey, value); }
        }

        /// <summary>
        /// Raises EditCompoundItem with the caller's args passed through unchanged.
        /// </summary>
        public static void OnEditCompoundItem(object sender, RoutedEventArgs e) { RaiseEvent(EditCompoundItemKey, nameof(EditCompoundItem), sender, e); }
        public static void OnEditCompoundItem(object sender) { RaiseEvent(EditCompoundItemKey, nameof(EditCompoundItem), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers take RoutedEventArgs; registration is keyed by EditCompoundItemKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditCompoundItem
        {
            add { AddHandler(EditCompoundItemKey, value); }
            remove { RemoveHandler(EditCompoundItemKey, value); }
        }
        /// <summary>
        /// Internal preview twin of EditCompoundItem.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEditCompoundItem
        {
            add { AddPreviewHandler(EditCompoundItemKey, value); }
            remove { RemovePreviewHandler(EditCompoundItemKey, value); }
        }

        /// <summary>
        /// Payload-free raise keyed by ChangeProductSizeKey. Any data about the product has to be
        /// read by handlers from the sender or elsewhere.
        /// </summary>
        public static void OnChangeProductSize(object sender, RoutedEventArgs e) { RaiseEvent(ChangeProductSizeKey, nameof(ChangeProductSize), sender, e); }
        public static void OnChangeProductSize(object sender) { RaiseEvent(ChangeProductSizeKey, nameof(ChangeProductSize), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for ChangeProductSize.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ChangeProductSize
        {
            add { AddHandler(ChangeProductSizeKey, value); }
            remove { RemoveHandler(ChangeProductSizeKey, value); }
        }
        /// <summary>
        /// Internal preview twin of ChangeProductSize.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewChangeProductSize
        {
            add { AddPreviewHandler(ChangeProductSizeKey, value); }
            remove { RemovePreviewHandler(ChangeProductSizeKey, value); }
        }

        /// <summary>
        /// Payload-free raise for MixClick, routed args passed through untouched.
        /// </summary>
        public static void OnMixClick(object sender, RoutedEventArgs e) { RaiseEvent(MixClickKey, nameof(MixClick), sender, e); }
        public static void OnMixClick(object sender) { RaiseEvent(MixClickKey, nameof(MixClick), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for MixClick, keyed by MixClickKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MixClick
        {
            add { AddHandler(MixClickKey, value); }
            remove { RemoveHandler(MixClickKey, value); }
        }
        /// <summary>
        /// Internal preview twin of MixClick.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMixClick
        {
            add { AddPreviewHandler(MixClickKey, value); }
            remove { RemovePreviewHandler(MixClickKey, value); }
        }

        /// <summary>
        /// Typed order event with three raise forms. Passing an IOrderModel wraps it in a fresh
        /// ModelEventArgs&lt;IOrderModel&gt;. Passing a null literal as the second argument does
        /// not compile, because neither IOrderModel nor RoutedEventArgs converts to the other and
        /// the call is ambiguous.
        /// </summary>
        public static void OnAddOrder(object sender, IOrderModel e) { RaiseEvent(AddOrderKey, nameof(AddOrder), sender, new ModelEventArgs<IOrderModel>(e)); }
        /// <summary>
        /// Used when the caller already holds RoutedEventArgs; RaiseRoutedEvent&lt;IOrderModel&gt;
        /// receives them with the event's payload type.
        /// </summary>
        public static void OnAddOrder(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOrderModel>(AddOrderKey, nameof(AddOrder), sender, e); }
        /// <summary>
        /// Shorthand with no order; RoutedEventArgsEmpty goes to RaiseEvent in place of a model
        /// wrapper.
        /// </summary>
        public static void OnAddOrder(object sender) { RaiseEvent(AddOrderKey, nameof(AddOrder), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Subscribers receive ModelEventArgs&lt;IOrderModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderModel>> AddOrder
        {
            add { AddHandler(AddOrderKey, value); }
            remove { RemoveHandler(AddOrderKey, value); }
        }
        /// <summary>
        /// Internal preview twin of AddOrder, sharing AddOrderKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderModel>> PreviewAddOrder
        {
            add { AddPreviewHandler(AddOrderKey, value); }
            remove { RemovePreviewHandler(AddOrderKey, value); }
        }

        /// <summary>
        /// Block-bodied, but it behaves like the one-line model overloads: it wraps the
        /// opened-order info in a new ModelEventArgs&lt;IOpenedOrderInfoModel&gt; and raises it.
        /// </summary>
        public static void OnSelectAnotherOrderOnSameTable(object sender, IOpenedOrderInfoModel e)
        {
            RaiseEvent(SelectAnotherOrderOnSameTableKey, nameof(SelectAnotherOrderOnSameTable), sender, new ModelEventArgs<IOpenedOrderInfoModel>(e));
        }

        /// <summary>
        /// Routed path for the same event. The type argument IOpenedOrderInfoModel matches the
        /// event's declared payload.
        /// </summary>
        public static void OnSelectAnotherOrderOnSameTable(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOpenedOrderInfoModel>(SelectAnotherOrderOnSameTableKey, nameof(SelectAnotherOrderOnSameTable), sender, e); }
        /// <summary>
        /// Sender-only shorthand using the shared empty args.
        /// </summary>
        public static void OnSelectAnotherOrderOnSameTable(object sender) { RaiseEvent(SelectAnotherOrderOnSameTableKey, nameof(SelectAnotherOrderOnSameTable), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IOpenedOrderInfoModel&gt;, keyed by
        /// SelectAnotherOrderOnSameTableKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> SelectAnotherOrderOnSameTable
        {
            add { AddHandler(SelectAnotherOrderOnSameTableKey, value); }
            remove { RemoveHandler(SelectAnotherOrderOnSameTableKey, value); }
        }
        /// <summary>
        /// Internal preview twin of SelectAnotherOrderOnSameTable.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> PreviewSelectAnotherOrderOnSameTable
        {
            add { AddPreviewHandler(SelectAnotherOrderOnSameTableKey, value); }
            remove { RemovePreviewHandler(SelectAnotherOrderOnSameTableKey, value); }
        }

        /// <summary>
        /// The payload is typed object, so overload choice depends on the argument's compile-time
        /// type. A variable declared as RoutedEventArgs binds to the routed overload below, because
        /// it is more specific than object. The same args held in an object variable bind here and
        /// get wrapped as a model, and a null literal also picks the routed overload.
        /// </summary>
        public static void OnSelectNextOrder(object sender, object e) { RaiseEvent(SelectNextOrderKey, nameof(SelectNextOrder), sender, new ModelEventArgs<object>(e)); }
        /// <summary>
        /// Routed path with T = object, matching the ModelEventArgs&lt;object&gt; payload the event
        /// declares.
        /// </summary>
        public static void OnSelectNextOrder(object sender, RoutedEventArgs e) { RaiseRoutedEvent<object>(SelectNextOrderKey, nameof(SelectNextOrder), sender, e); }
        /// <summary>
        /// Shorthand with no payload; it passes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnSelectNextOrder(object sender) { RaiseEvent(SelectNextOrderKey, nameof(SelectNextOrder), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers receive ModelEventArgs&lt;object&gt;, so they must cast the model themselves.
        /// </summary>
        public static event EventHandler<ModelEventArgs<object>> SelectNextOrder
        {
            add { AddHandler(SelectNextOrderKey, value); }
            remove { RemoveHandler(SelectNextOrderKey, value); }
        }
        /// <summary>
        /// Internal preview twin of SelectNextOrder.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<object>> PreviewSelectNextOrder
        {
            add { AddPreviewHandler(SelectNextOrderKey, value); }
            remove { RemovePreviewHandler(SelectNextOrderKey, value); }
        }

        /// <summary>
        /// Mirror of OnSelectNextOrder under SelectPreviousOrderKey. The same compile-time overload
        /// rules apply for object versus RoutedEventArgs arguments.
        /// </summary>
        public static void OnSelectPreviousOrder(object sender, object e) { RaiseEvent(SelectPreviousOrderKey, nameof(SelectPreviousOrder), sender, new ModelEventArgs<object>(e)); }
        public static void OnSelectPreviousOrder(object sender, RoutedEventArgs e) { RaiseRoutedEvent<object>(SelectPreviousOrderKey, nameof(SelectPreviousOrder), sender, e); }
        public static void OnSelectPreviousOrder(object sender) { RaiseEvent(SelectPreviousOrderKey, nameof(SelectPreviousOrder), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers receive ModelEventArgs&lt;object&gt;; the model is untyped here as well.
        /// </summary>
        public static event EventHandler<ModelEventArgs<object>> SelectPreviousOrder
        {
            add { AddHandler(SelectPreviousOrderKey, value); }
            remove { RemoveHandler(SelectPreviousOrderKey, value); }
        }
        /// <summary>
        /// Internal preview twin of SelectPreviousOrder.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<object>> PreviewSelectPreviousOrder
        {
            add { AddPreviewHandler(SelectPreviousOrderKey, value); }
            remove { RemovePreviewHandler(SelectPreviousOrderKey, value); }
        }

        /// <summary>
        /// Payload-free raise. Unlike AddOrder, this event carries no IOrderModel.
        /// </summary>
        public static void OnCreateNewOrder(object sender, RoutedEventArgs e) { RaiseEvent(CreateNewOrderKey, nameof(CreateNewOrder), sender, e); }
        public static void OnCreateNewOrder(object sender) { RaiseEvent(CreateNewOrderKey, nameof(CreateNewOrder), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for CreateNewOrder.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CreateNewOrder
        {
            add { AddHandler(CreateNewOrderKey, value); }
            remove { RemoveHandler(CreateNewOrderKey, value); }
        }
        /// <summary>
        /// Internal preview twin of CreateNewOrder.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCreateNewOrder
        {
            add { AddPreviewHandler(CreateNewOrderKey, value); }
            remove { RemovePreviewHandler(CreateNewOrderKey, value); }
        }

        /// <summary>
        /// Raised with the order item the selection-area click applies to, wrapped in
        /// ModelEventArgs&lt;IOrderItemModel&gt;.
        /// </summary>
        public static void OnOrderItemMultipleSelectionAreaClick(object sender, IOrderItemModel e) { RaiseEvent(OrderItemMultipleSelectionAreaClickKey, nameof(OrderItemMultipleSelectionAreaClick), sender, new ModelEventArgs<IOrderItemModel>(e)); }
        public static void OnOrderItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOrderItemModel>(OrderItemMultipleSelectionAreaClickKey, nameof(OrderItemMultipleSelectionAreaClick), sender, e); }
        public static void OnOrderItemMultipleSelectionAreaClick(object sender) { RaiseEvent(OrderItemMultipleSelectionAreaClickKey, nameof(OrderItemMultipleSelectionAreaClick), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Kept under its own key, separate from OrderItemClick, so handlers of a plain item click
        /// do not fire for a selection-area click.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemMultipleSelectionAreaClick
        {
            add { AddHandler(OrderItemMultipleSelectionAreaClickKey, value); }
            remove { RemoveHandler(OrderItemMultipleSelectionAreaClickKey, value); }
        }
        /// <summary>
        /// Internal preview twin of OrderItemMultipleSelectionAreaClick.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemMultipleSelectionAreaClick
        {
            add { AddPreviewHandler(OrderItemMultipleSelectionAreaClickKey, value); }
            remove { RemovePreviewHandler(OrderItemMultipleSelectionAreaClickKey, value); }
        }

        /// <summary>
        /// Item-click raise forms: model wrap, routed pass-through, or empty args.
        /// </summary>
        public static void OnOrderItemClick(object sender, IOrderItemModel e) { RaiseEvent(OrderItemClickKey, nameof(OrderItemClick), sender, new ModelEventArgs<IOrderItemModel>(e)); }
        public static void OnOrderItemClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOrderItemModel>(OrderItemClickKey, nameof(OrderItemClick), sender, e); }
        public static void OnOrderItemClick(object sender) { RaiseEvent(OrderItemClickKey, nameof(OrderItemClick), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IOrderItemModel&gt;, keyed by OrderItemClickKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemClick
        {
            add { AddHandler(OrderItemClickKey, value); }
            remove { RemoveHandler(OrderItemClickKey, value); }
        }
        /// <summary>
        /// Internal preview twin of OrderItemClick.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemClick
        {
            add { AddPreviewHandler(OrderItemClickKey, value); }
            remove { RemovePreviewHandler(OrderItemClickKey, value); }
        }

        /// <summary>
        /// Mouse hold on an order item. It is keyed apart from touch hold, so a handler wanting
        /// both must subscribe to each event.
        /// </summary>
        public static void OnOrderItemMouseHold(object sender, IOrderItemModel e) { RaiseEvent(OrderItemMouseHoldKey, nameof(OrderItemMouseHold), sender, new ModelEventArgs<IOrderItemModel>(e)); }
        public static void OnOrderItemMouseHold(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOrderItemModel>(OrderItemMouseHoldKey, nameof(OrderItemMouseHold), sender, e); }
        public static void OnOrderItemMouseHold(object sender) { RaiseEvent(OrderItemMouseHoldKey, nameof(OrderItemMouseHold), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for OrderItemMouseHold.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemMouseHold
        {
            add { AddHandler(OrderItemMouseHoldKey, value); }
            remove { RemoveHandler(OrderItemMouseHoldKey, value); }
        }
        /// <summary>
        /// Internal preview twin of OrderItemMouseHold.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemMouseHold
        {
            add { AddPreviewHandler(OrderItemMouseHoldKey, value); }
            remove { RemovePreviewHandler(OrderItemMouseHoldKey, value); }
        }

        /// <summary>
        /// Touch hold on an order item, using the same three raise forms as mouse hold.
        /// </summary>
        public static void OnOrderItemTouchHold(object sender, IOrderItemModel e) { RaiseEvent(OrderItemTouchHoldKey, nameof(OrderItemTouchHold), sender, new ModelEventArgs<IOrderItemModel>(e)); }
        public static void OnOrderItemTouchHold(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOrderItemModel>(OrderItemTouchHoldKey, nameof(OrderItemTouchHold), sender, e); }
        public static void OnOrderItemTouchHold(object sender) { RaiseEvent(OrderItemTouchHoldKey, nameof(OrderItemTouchHold), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for OrderItemTouchHold.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemTouchHold
        {
            add { AddHandler(OrderItemTouchHoldKey, value); }
            remove { RemoveHandler(OrderItemTouchHoldKey, value); }
        }
        /// <summary>
        /// Internal preview twin of OrderItemTouchHold.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemTouchHold
        {
            add { AddPreviewHandler(OrderItemTouchHoldKey, value); }
            remove { RemovePreviewHandler(OrderItemTouchHoldKey, value); }
        }

        /// <summary>
        /// Carries the order item in ModelEventArgs&lt;IOrderItemModel&gt; under
        /// OrderItemPrintCourseKey.
        /// </summary>
        public static void OnOrderItemPrintCourse(object sender, IOrderItemModel e) { RaiseEvent(OrderItemPrintCourseKey, nameof(OrderItemPrintCourse), sender, new ModelEventArgs<IOrderItemModel>(e)); }
        public static void OnOrderItemPrintCourse(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOrderItemModel>(OrderItemPrintCourseKey, nameof(OrderItemPrintCourse), sender, e); }
        public static void OnOrderItemPrintCourse(object sender) { RaiseEvent(OrderItemPrintCourseKey, nameof(OrderItemPrintCourse), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for OrderItemPrintCourse.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemPrintCourse
        {
            add { AddHandler(OrderItemPrintCourseKey, value); }
            remove { RemoveHandler(OrderItemPrintCourseKey, value); }
        }
        /// <summary>
        /// Internal preview twin of OrderItemPrintCourse.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemPrintCourse
        {
            add { AddPreviewHandler(OrderItemPrintCourseKey, value); }
            remove { RemovePreviewHandler(OrderItemPrintCourseKey, value); }
        }

        /// <summary>
        /// Payload-free. Set and reset use separate keys, so each needs its own subscription.
        /// </summary>
        public static void OnResetMultipleSelection(object sender, RoutedEventArgs e) { RaiseEvent(ResetMultipleSelectionKey, nameof(ResetMultipleSelection), sender, e); }
        public static void OnResetMultipleSelection(object sender) { RaiseEvent(ResetMultipleSelectionKey, nameof(ResetMultipleSelection), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for ResetMultipleSelection.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ResetMultipleSelection
        {
            add { AddHandler(ResetMultipleSelectionKey, value); }
            remove { RemoveHandler(ResetMultipleSelectionKey, value); }
        }
        /// <summary>
        /// Internal preview twin of ResetMultipleSelection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewResetMultipleSelection
        {
            add { AddPreviewHandler(ResetMultipleSelectionKey, value); }
            remove { RemovePreviewHandler(ResetMultipleSelectionKey, value); }
        }

        /// <summary>
        /// Counterpart of ResetMultipleSelection, raised with routed or empty args only.
        /// </summary>
        public static void OnSetMultipleSelection(object sender, RoutedEventArgs e) { RaiseEvent(SetMultipleSelectionKey, nameof(SetMultipleSelection), sender, e); }
        public static void OnSetMultipleSelection(object sender) { RaiseEvent(SetMultipleSelectionKey, nameof(SetMultipleSelection), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for SetMultipleSelection.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SetMultipleSelection
        {
            add { AddHandler(SetMultipleSelectionKey, value); }
            remove { RemoveHandler(SetMultipleSelectionKey, value); }
        }
        /// <summary>
        /// Internal preview twin of SetMultipleSelection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSetMultipleSelection
        {
            add { AddPreviewHandler(SetMultipleSelectionKey, value); }
            remove { RemovePreviewHandler(SetMultipleSelectionKey, value); }
        }

        /// <summary>
        /// Payload-free raise. Any data the selector needs must come from the sender or shared
        /// state.
        /// </summary>
        public static void OnShowOrderMoveOperationSelector(object sender, RoutedEventArgs e) { RaiseEvent(ShowOrderMoveOperationSelectorKey, nameof(ShowOrderMoveOperationSelector), sender, e); }
        public static void OnShowOrderMoveOperationSelector(object sender) { RaiseEvent(ShowOrderMoveOperationSelectorKey, nameof(ShowOrderMoveOperationSelector), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for ShowOrderMoveOperationSelector.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowOrderMoveOperationSelector
        {
            add { AddHandler(ShowOrderMoveOperationSelectorKey, value); }
            remove { RemoveHandler(ShowOrderMoveOperationSelectorKey, value); }
        }
        /// <summary>
        /// Internal preview twin of ShowOrderMoveOperationSelector.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowOrderMoveOperationSelector
        {
            add { AddPreviewHandler(ShowOrderMoveOperationSelectorKey, value); }
            remove { RemovePreviewHandler(ShowOrderMoveOperationSelectorKey, value); }
        }

        /// <summary>
        /// Payload-free raise keyed by SelectOrderWaiterKey.
        /// </summary>
        public static void OnSelectOrderWaiter(object sender, RoutedEventArgs e) { RaiseEvent(SelectOrderWaiterKey, nameof(SelectOrderWaiter), sender, e); }
        public static void OnSelectOrderWaiter(object sender) { RaiseEvent(SelectOrderWaiterKey, nameof(SelectOrderWaiter), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for SelectOrderWaiter.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectOrderWaiter
        {
            add { AddHandler(SelectOrderWaiterKey, value); }
            remove { RemoveHandler(SelectOrderWaiterKey, value); }
        }
        /// <summary>
        /// Internal preview twin of SelectOrderWaiter.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectOrderWaiter
        {
            add { AddPreviewHandler(SelectOrderWaiterKey, value); }
            remove { RemovePreviewHandler(SelectOrderWaiterKey, value); }
        }

        /// <summary>
        /// Payload-free raise keyed by SelectOrderTypeKey, the same shape as SelectOrderWaiter.
        /// </summary>
        public static void OnSelectOrderType(object sender, RoutedEventArgs e) { RaiseEvent(SelectOrderTypeKey, nameof(SelectOrderType), sender, e); }
        public static void OnSelectOrderType(object sender) { RaiseEvent(SelectOrderTypeKey, nameof(SelectOrderType), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for SelectOrderType.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectOrderType
        {
            add { AddHandler(SelectOrderTypeKey, value); }
            remove { RemoveHandler(SelectOrderTypeKey, value); }
        }
        /// <summary>
        /// Internal preview twin of SelectOrderType.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectOrderType
        {
            add { AddPreviewHandler(SelectOrderTypeKey, value); }
            remove { RemovePreviewHandler(SelectOrderTypeKey, value); }
        }
	}

}
