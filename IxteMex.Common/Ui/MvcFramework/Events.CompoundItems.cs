/*
 * Declares static events for compound order items and for order-list filters on the shared Events
 * class, and the methods that raise them. Each event is tied to a key. Subscribing through a
 * public event goes to AddHandler or RemoveHandler with that key, subscribing through an internal
 * Preview event goes to AddPreviewHandler or RemovePreviewHandler, and every On... method passes
 * the same key to RaiseEvent or RaiseRoutedEvent together with the event's name as a string. Most
 * regions pair a public event with an internal Preview event on one key. The raise overloads
 * differ only in how the event arguments are built: from a model, from caller-supplied
 * RoutedEventArgs, or from RoutedEventArgsEmpty.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework {
    /// <summary>
    /// Стандартные события
    /// </summary>
    public static partial class Events {

        #region CompoundItemSplit
        /// <summary>
        /// This region declares only the internal preview subscription for the split key; there is
        /// no raise method or public event for it here. Being internal, only code in the same
        /// assembly can attach to it.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCompoundItemSplit {
            // The handler is filed under CompoundItemSplitKey, so it reaches whatever raise call
            // uses that same key.
            add { AddPreviewHandler(CompoundItemSplitKey, value); }
            remove { RemovePreviewHandler(CompoundItemSplitKey, value); }
        }
        #endregion

        #region CompoundItemMerge

        /// <summary>
        /// Hands the caller's RoutedEventArgs to RaiseEvent unchanged, along with the merge key and
        /// the name string, which matches the event name as in every raise method here.
        /// </summary>
        public static void OnCompoundItemMerge(object sender, RoutedEventArgs e) {
            RaiseEvent(CompoundItemMergeKey, "CompoundItemMerge", sender, e);
        }

        /// <summary>
        /// Use this overload when there is nothing to pass: it supplies RoutedEventArgsEmpty, so
        /// the caller does not have to build an args object.
        /// </summary>
        public static void OnCompoundItemMerge(object sender) {
            RaiseEvent<RoutedEventArgs>(CompoundItemMergeKey, "CompoundItemMerge", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// No delegate field backs this event. The add and remove accessors store and drop handlers
        /// under CompoundItemMergeKey, and that key is the only thing linking subscribers to
        /// OnCompoundItemMerge.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CompoundItemMerge {
            add { AddHandler(CompoundItemMergeKey, value); }
            remove { RemoveHandler(CompoundItemMergeKey, value); }
        }

        /// <summary>
        /// Uses the same key as the public merge event but goes through the preview add/remove
        /// methods, so preview handlers are kept apart from ordinary ones.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCompoundItemMerge {
            add { AddPreviewHandler(CompoundItemMergeKey, value); }
            remove { RemovePreviewHandler(CompoundItemMergeKey, value); }
        }
        #endregion

        #region CompoundItemChangeSize

        /// <summary>
        /// Wraps the size model in a new ModelEventArgs&lt;IProductSizeModel&gt; on every call.
        /// Handlers of CompoundItemChangeSize then read the model from those args, and a null model
        /// is passed to the constructor as is.
        /// </summary>
        public static
            void OnCompoundItemChangeSize(
            object sender,
            IProductSizeModel e) {
            // The key and name here must match the ones used by the other two overloads and by the
            // accessors below, or the raise will not reach these subscribers.
            RaiseEvent(CompoundItemChangeSizeKey,
                "CompoundItemChangeSize",
                sender,
                new ModelEventArgs<IProductSizeModel>(e));
        }

        /// <summary>
        /// For callers that already hold RoutedEventArgs, for example from a UI handler.
        /// RaiseRoutedEvent gets them unchanged and is told through its type argument that the
        /// model type of this event is IProductSizeModel.
        /// </summary>
        public static void OnCompoundItemChangeSize(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IProductSizeModel>(
                CompoundItemChangeSizeKey,
                "CompoundItemChangeSize",
                sender,
                e);
        }

        /// <summary>
        /// This sender-only overload names RoutedEventArgs as the type argument, while the event
        /// below is declared with ModelEventArgs&lt;IProductSizeModel&gt;.
        /// </summary>
        public static void OnCompoundItemChangeSize(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemChangeSizeKey,
                "CompoundItemChangeSize",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers receive ModelEventArgs&lt;IProductSizeModel&gt;, the type built by the model
        /// overload above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductSizeModel>> CompoundItemChangeSize {
            add { AddHandler(CompoundItemChangeSizeKey, value); }
            remove { RemoveHandler(CompoundItemChangeSizeKey, value); }
        }

        /// <summary>
        /// Preview side of the change-size event, stored under the same key through the preview
        /// add/remove methods.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductSizeModel>> PreviewCompoundItemChangeSize {
            add { AddPreviewHandler(CompoundItemChangeSizeKey, value); }
            remove { RemovePreviewHandler(CompoundItemChangeSizeKey, value); }
        }

        #endregion

        #region CompoundItemReplacePrimaryProduct

        /// <summary>
        /// Same three-overload pattern as change-size, but the payload is an IProductModel wrapped
        /// in a new ModelEventArgs&lt;IProductModel&gt;.
        /// </summary>
        public static
            void OnCompoundItemReplacePrimaryProduct(
            object sender,
            IProductModel e) {
            // The name string passed here is the event name and stays the same across all three
            // overloads of this event.
            RaiseEvent(CompoundItemReplacePrimaryProductKey,
                "CompoundItemReplacePrimaryProduct",
                sender,
                new ModelEventArgs<IProductModel>(e));
        }

        /// <summary>
        /// Forwards the caller's args to RaiseRoutedEvent with IProductModel as the model type,
        /// without wrapping them.
        /// </summary>
        public static void OnCompoundItemReplacePrimaryProduct(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IProductModel>(
                CompoundItemReplacePrimaryProductKey,
                "CompoundItemReplacePrimaryProduct",
                sender,
                e);
        }

        /// <summary>
        /// Supplies RoutedEventArgsEmpty with an explicit RoutedEventArgs type argument, like the
        /// other sender-only overloads of model events.
        /// </summary>
        public static void OnCompoundItemReplacePrimaryProduct(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemReplacePrimaryProductKey,
                "CompoundItemReplacePrimaryProduct",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers are filed under CompoundItemReplacePrimaryProductKey, so they do not see the
        /// secondary-product replacement even though both use ModelEventArgs&lt;IProductModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> CompoundItemReplacePrimaryProduct {
            add { AddHandler(CompoundItemReplacePrimaryProductKey, value); }
            remove { RemoveHandler(CompoundItemReplacePrimaryProductKey, value); }
        }

        /// <summary>
        /// Internal preview hook for primary-product replacement, kept under the same key as the
        /// public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewCompoundItemReplacePrimaryProduct {
            add { AddPreviewHandler(CompoundItemReplacePrimaryProductKey, value); }
            remove { RemovePreviewHandler(CompoundItemReplacePrimaryProductKey, value); }
        }

        #endregion

        #region CompoundItemReplaceSecondaryProduct

        /// <summary>
        /// Same payload type as the primary replacement; only the key and the name string tell the
        /// two events apart. Example: a handler attached to CompoundItemReplaceSecondaryProduct is
        /// stored under the secondary key, so OnCompoundItemReplacePrimaryProduct, which raises
        /// under the primary key, does not call it.
        /// </summary>
        public static
            void OnCompoundItemReplaceSecondaryProduct(
            object sender,
            IProductModel e) {
            RaiseEvent(CompoundItemReplaceSecondaryProductKey,
                "CompoundItemReplaceSecondaryProduct",
                sender,
                new ModelEventArgs<IProductModel>(e));
        }

        /// <summary>
        /// Passes the caller's args through RaiseRoutedEvent typed for IProductModel under the
        /// secondary key.
        /// </summary>
        public static void OnCompoundItemReplaceSecondaryProduct(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IProductModel>(
                CompoundItemReplaceSecondaryProductKey,
                "CompoundItemReplaceSecondaryProduct",
                sender,
                e);
        }

        /// <summary>
        /// Convenience raise without a payload; it uses the secondary key, not the primary one.
        /// </summary>
        public static void OnCompoundItemReplaceSecondaryProduct(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemReplaceSecondaryProductKey,
                "CompoundItemReplaceSecondaryProduct",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for secondary-product replacement, stored by key like the other
        /// events.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> CompoundItemReplaceSecondaryProduct {
            add { AddHandler(CompoundItemReplaceSecondaryProductKey, value); }
            remove { RemoveHandler(CompoundItemReplaceSecondaryProductKey, value); }
        }

        /// <summary>
        /// Preview registration for the secondary key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewCompoundItemReplaceSecondaryProduct {
            add { AddPreviewHandler(CompoundItemReplaceSecondaryProductKey, value); }
            remove { RemovePreviewHandler(CompoundItemReplaceSecondaryProductKey, value); }
        }

        #endregion
        #region CompoundItemModifierClick

        /// <summary>
        /// First of five events here that carry an ICompoundItemModifierModel: click, remove-one,
        /// singular click, mouse hold and touch hold. They share the args type, and each has its
        /// own key.
        /// </summary>
        public static
            void OnCompoundItemModifierClick(
            object sender,
            ICompoundItemModifierModel e) {
            RaiseEvent(CompoundItemModifierClickKey,
                "CompoundItemModifierClick",
                sender,
                new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        /// <summary>
        /// Routes the caller's args through RaiseRoutedEvent with the modifier model type under the
        /// click key.
        /// </summary>
        public static void OnCompoundItemModifierClick(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICompoundItemModifierModel>(
                CompoundItemModifierClickKey,
                "CompoundItemModifierClick",
                sender,
                e);
        }

        public static void OnCompoundItemModifierClick(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemModifierClickKey,
                "CompoundItemModifierClick",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers to modifier click get ModelEventArgs&lt;ICompoundItemModifierModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemModifierClick {
            add { AddHandler(CompoundItemModifierClickKey, value); }
            remove { RemoveHandler(CompoundItemModifierClickKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemModifierClick {
            add { AddPreviewHandler(CompoundItemModifierClickKey, value); }
            remove { RemovePreviewHandler(CompoundItemModifierClickKey, value); }
        }

        #endregion
        #region CompoundItemModifierRemoveOne

        /// <summary>
        /// Wraps the modifier in fresh ModelEventArgs and raises under the remove-one key, separate
        /// from the click key, so click handlers are not invoked.
        /// </summary>
        public static
            void OnCompoundItemModifierRemoveOne(
            object sender,
            ICompoundItemModifierModel e) {
            RaiseEvent(CompoundItemModifierRemoveOneKey,
                "CompoundItemModifierRemoveOne",
                sender,
                new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        /// <summary>
        /// Forwards existing routed args for remove-one.
        /// </summary>
        public static void OnCompoundItemModifierRemoveOne(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICompoundItemModifierModel>(
                CompoundItemModifierRemoveOneKey,
                "CompoundItemModifierRemoveOne",
                sender,
                e);
        }

        public static void OnCompoundItemModifierRemoveOne(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemModifierRemoveOneKey,
                "CompoundItemModifierRemoveOne",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public remove-one event; registration goes by CompoundItemModifierRemoveOneKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemModifierRemoveOne {
            add { AddHandler(CompoundItemModifierRemoveOneKey, value); }
            remove { RemoveHandler(CompoundItemModifierRemoveOneKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemModifierRemoveOne {
            add { AddPreviewHandler(CompoundItemModifierRemoveOneKey, value); }
            remove { RemovePreviewHandler(CompoundItemModifierRemoveOneKey, value); }
        }

        #endregion

        #region CompoundItemSingularModifierClick

        /// <summary>
        /// Raises the singular-modifier click under its own key. Its payload type is the same as
        /// for an ordinary modifier click, so code attached to CompoundItemModifierClick is not
        /// called by this method.
        /// </summary>
        public static
            void OnCompoundItemSingularModifierClick(
            object sender,
            ICompoundItemModifierModel e) {
            RaiseEvent(CompoundItemSingularModifierClickKey,
                "CompoundItemSingularModifierClick",
                sender,
                new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        public static void OnCompoundItemSingularModifierClick(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICompoundItemModifierModel>(
                CompoundItemSingularModifierClickKey,
                "CompoundItemSingularModifierClick",
                sender,
                e);
        }

        /// <summary>
        /// Sender-only raise for the singular click, with RoutedEventArgsEmpty as args.
        /// </summary>
        public static void OnCompoundItemSingularModifierClick(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemSingularModifierClickKey,
                "CompoundItemSingularModifierClick",
                sender,
                RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemSingularModifierClick {
            add { AddHandler(CompoundItemSingularModifierClickKey, value); }
            remove { RemoveHandler(CompoundItemSingularModifierClickKey, value); }
        }

        /// <summary>
        /// Internal preview registration for the singular-click key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemSingularModifierClick {
            add { AddPreviewHandler(CompoundItemSingularModifierClickKey, value); }
            remove { RemovePreviewHandler(CompoundItemSingularModifierClickKey, value); }
        }

        #endregion
        #region CompoundItemMouseHold

        /// <summary>
        /// Mouse hold on a modifier. It carries the same model type as the clicks but uses its own
        /// key, so hold and click subscribers stay separate.
        /// </summary>
        public static
            void OnCompoundItemMouseHold(
            object sender,
            ICompoundItemModifierModel e) {
            RaiseEvent(CompoundItemMouseHoldKey,
                "CompoundItemMouseHold",
                sender,
                new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        public static void OnCompoundItemMouseHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICompoundItemModifierModel>(
                CompoundItemMouseHoldKey,
                "CompoundItemMouseHold",
                sender,
                e);
        }

        public static void OnCompoundItemMouseHold(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemMouseHoldKey,
                "CompoundItemMouseHold",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public mouse-hold event stored under CompoundItemMouseHoldKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemMouseHold {
            add { AddHandler(CompoundItemMouseHoldKey, value); }
            remove { RemoveHandler(CompoundItemMouseHoldKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemMouseHold {
            add { AddPreviewHandler(CompoundItemMouseHoldKey, value); }
            remove { RemovePreviewHandler(CompoundItemMouseHoldKey, value); }
        }

        #endregion
        #region CompoundItemTouchHold

        /// <summary>
        /// Touch counterpart of the mouse hold, with a separate key, so a subscriber wanting both
        /// inputs must attach to both events.
        /// </summary>
        public static
            void OnCompoundItemTouchHold(
            object sender,
            ICompoundItemModifierModel e) {
            RaiseEvent(CompoundItemTouchHoldKey,
                "CompoundItemTouchHold",
                sender,
                new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        public static void OnCompoundItemTouchHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICompoundItemModifierModel>(
                CompoundItemTouchHoldKey,
                "CompoundItemTouchHold",
                sender,
                e);
        }

        public static void OnCompoundItemTouchHold(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemTouchHoldKey,
                "CompoundItemTouchHold",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public touch-hold event for modifiers.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemTouchHold {
            add { AddHandler(CompoundItemTouchHoldKey, value); }
            remove { RemoveHandler(CompoundItemTouchHoldKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemTouchHold {
            add { AddPreviewHandler(CompoundItemTouchHoldKey, value); }
            remove { RemovePreviewHandler(CompoundItemTouchHoldKey, value); }
        }

        #endregion

        #region CompoundItemComponentMouseHold

        /// <summary>
        /// The component hold and reset-modifier events carry ICompoundItemComponentEditModel
        /// rather than a modifier model, wrapped in a new ModelEventArgs on each call.
        /// </summary>
        public static
            void OnCompoundItemComponentMouseHold(
            object sender,
            ICompoundItemComponentEditModel e) {
            RaiseEvent(CompoundItemComponentMouseHoldKey,
                "CompoundItemComponentMouseHold",
                sender,
                new ModelEventArgs<ICompoundItemComponentEditModel>(e));
        }

        /// <summary>
        /// Forwards routed args for the component mouse hold with the component edit model type.
        /// </summary>
        public static void OnCompoundItemComponentMouseHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICompoundItemComponentEditModel>(
                CompoundItemComponentMouseHoldKey,
                "CompoundItemComponentMouseHold",
                sender,
                e);
        }

        public static void OnCompoundItemComponentMouseHold(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemComponentMouseHoldKey,
                "CompoundItemComponentMouseHold",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public component mouse-hold event keyed by CompoundItemComponentMouseHoldKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> CompoundItemComponentMouseHold {
            add { AddHandler(CompoundItemComponentMouseHoldKey, value); }
            remove { RemoveHandler(CompoundItemComponentMouseHoldKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> PreviewCompoundItemComponentMouseHold {
            add { AddPreviewHandler(CompoundItemComponentMouseHoldKey, value); }
            remove { RemovePreviewHandler(CompoundItemComponentMouseHoldKey, value); }
        }

        #endregion
        #region CompoundItemComponentTouchHold

        /// <summary>
        /// Touch variant of the component hold, raised under its own key.
        /// </summary>
        public static
            void OnCompoundItemComponentTouchHold(
            object sender,
            ICompoundItemComponentEditModel e) {
            RaiseEvent(CompoundItemComponentTouchHoldKey,
                "CompoundItemComponentTouchHold",
                sender,
                new ModelEventArgs<ICompoundItemComponentEditModel>(e));
        }

        public static void OnCompoundItemComponentTouchHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICompoundItemComponentEditModel>(
                CompoundItemComponentTouchHoldKey,
                "CompoundItemComponentTouchHold",
                sender,
                e);
        }

        public static void OnCompoundItemComponentTouchHold(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemComponentTouchHoldKey,
                "CompoundItemComponentTouchHold",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public component touch-hold event.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> CompoundItemComponentTouchHold {
            add { AddHandler(CompoundItemComponentTouchHoldKey, value); }
            remove { RemoveHandler(CompoundItemComponentTouchHoldKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> PreviewCompoundItemComponentTouchHold {
            add { AddPreviewHandler(CompoundItemComponentTouchHoldKey, value); }
            remove { RemovePreviewHandler(CompoundItemComponentTouchHoldKey, value); }
        }

        #endregion

        #region CompoundItemResetModifiers

        /// <summary>
        /// Despite the modifier wording, this event's payload is the component edit model, so
        /// handlers get the component whose modifiers are to be reset.
        /// </summary>
        public static
            void OnCompoundItemResetModifiers(
            object sender,
            ICompoundItemComponentEditModel e) {
            RaiseEvent(CompoundItemResetModifiersKey,
                "CompoundItemResetModifiers",
                sender,
                new ModelEventArgs<ICompoundItemComponentEditModel>(e));
        }

        /// <summary>
        /// Passes the caller's args through RaiseRoutedEvent typed for
        /// ICompoundItemComponentEditModel.
        /// </summary>
        public static void OnCompoundItemResetModifiers(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICompoundItemComponentEditModel>(
                CompoundItemResetModifiersKey,
                "CompoundItemResetModifiers",
                sender,
                e);
        }

        public static void OnCompoundItemResetModifiers(object sender) {
            RaiseEvent<RoutedEventArgs>(
                CompoundItemResetModifiersKey,
                "CompoundItemResetModifiers",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public reset-modifiers event, registered under CompoundItemResetModifiersKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> CompoundItemResetModifiers {
            add { AddHandler(CompoundItemResetModifiersKey, value); }
            remove { RemoveHandler(CompoundItemResetModifiersKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> PreviewCompoundItemResetModifiers {
            add { AddPreviewHandler(CompoundItemResetModifiersKey, value); }
            remove { RemovePreviewHandler(CompoundItemResetModifiersKey, value); }
        }

        #endregion

        #region ShowAllOrders

        /// <summary>
        /// The order-list filter events below carry no model: there are only two overloads, and the
        /// caller's RoutedEventArgs go straight to RaiseEvent instead of through RaiseRoutedEvent.
        /// </summary>
        public static
            void OnShowAllOrders(
            object sender,
            RoutedEventArgs e) {
            RaiseEvent(ShowAllOrdersKey,
                "ShowAllOrders",
                sender,
                e);
        }

        public static void OnShowAllOrders(object sender) {
            RaiseEvent<RoutedEventArgs>(ShowAllOrdersKey,
                "ShowAllOrders",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public ShowAllOrders event, with handlers taking plain RoutedEventArgs.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAllOrders {
            add { AddHandler(ShowAllOrdersKey, value); }
            remove { RemoveHandler(ShowAllOrdersKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowAllOrders {
            add { AddPreviewHandler(ShowAllOrdersKey, value); }
            remove { RemovePreviewHandler(ShowAllOrdersKey, value); }
        }

        #endregion

        #region ShowOnlyBanquets

        /// <summary>
        /// Raises the banquet-only filter under its own key, separate from the all-orders and
        /// reserves filters.
        /// </summary>
        public static
            void OnShowOnlyBanquets(
            object sender,
            RoutedEventArgs e) {
            RaiseEvent(ShowOnlyBanquetsKey,
                "ShowOnlyBanquets",
                sender,
                e);
        }

        public static void OnShowOnlyBanquets(object sender) {
            RaiseEvent<RoutedEventArgs>(ShowOnlyBanquetsKey,
                "ShowOnlyBanquets",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public ShowOnlyBanquets event stored by key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowOnlyBanquets {
            add { AddHandler(ShowOnlyBanquetsKey, value); }
            remove { RemoveHandler(ShowOnlyBanquetsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowOnlyBanquets {
            add { AddPreviewHandler(ShowOnlyBanquetsKey, value); }
            remove { RemovePreviewHandler(ShowOnlyBanquetsKey, value); }
        }

        #endregion

        #region ShowOnlyReserves

        /// <summary>
        /// Raises the reserves-only filter; handlers get the args unchanged.
        /// </summary>
        public static
            void OnShowOnlyReserves(
            object sender,
            RoutedEventArgs e) {
            RaiseEvent(ShowOnlyReservesKey,
                "ShowOnlyReserves",
                sender,
                e);
        }

        public static void OnShowOnlyReserves(object sender) {
            RaiseEvent<RoutedEventArgs>(ShowOnlyReservesKey,
                "ShowOnlyReserves",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public ShowOnlyReserves event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowOnlyReserves {
            add { AddHandler(ShowOnlyReservesKey, value); }
            remove { RemoveHandler(ShowOnlyReservesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowOnlyReserves {
            add { AddPreviewHandler(ShowOnlyReservesKey, value); }
            remove { RemovePreviewHandler(ShowOnlyReservesKey, value); }
        }

        #endregion

        #region ChangeDatePeriodFilter

        /// <summary>
        /// The args are plain RoutedEventArgs, so no value for the new period is passed by this
        /// call.
        /// </summary>
        public static
            void OnChangeDatePeriodFilter(
            object sender,
            RoutedEventArgs e) {
            RaiseEvent(ChangeDatePeriodFilterKey,
                "ChangeDatePeriodFilter",
                sender,
                e);
        }

        public static void OnChangeDatePeriodFilter(object sender) {
            RaiseEvent<RoutedEventArgs>(ChangeDatePeriodFilterKey,
                "ChangeDatePeriodFilter",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public date-period filter event, keyed by ChangeDatePeriodFilterKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ChangeDatePeriodFilter {
            add { AddHandler(ChangeDatePeriodFilterKey, value); }
            remove { RemoveHandler(ChangeDatePeriodFilterKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewChangeDatePeriodFilter {
            add { AddPreviewHandler(ChangeDatePeriodFilterKey, value); }
            remove { RemovePreviewHandler(ChangeDatePeriodFilterKey, value); }
        }

        #endregion

        #region ComboSave

        /// <summary>
        /// ComboSave has raise methods only in this region; no event accessors for ComboSaveKey are
        /// declared alongside them.
        /// </summary>
        public static
            void OnComboSave(
            object sender,
            RoutedEventArgs e) {
            RaiseEvent(ComboSaveKey,
                "ComboSave",
                sender,
                e);
        }

        /// <summary>
        /// Unlike the other sender-only overloads, this one gives RaiseEvent no explicit type
        /// argument, so the overload and type used follow from the declared type of
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnComboSave(object sender) {
            RaiseEvent(ComboSaveKey,
                "ComboSave",
                sender,
                RoutedEventArgsEmpty);
        }

        #endregion
    }
}
