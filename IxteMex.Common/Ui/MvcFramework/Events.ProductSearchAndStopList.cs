/*
 * Declares static, application-wide events for product search, stop-list editing, past orders and
 * a few screen actions, as one part of the partial Events class. Each event has a public
 * subscription event, an internal Preview counterpart and, in most regions, On... raise methods,
 * all tied together by one ...Key value. Events whose handlers take ModelEventArgs<T> can be
 * raised with a model, which is wrapped in a new ModelEventArgs, or with a RoutedEventArgs, which
 * goes to RaiseRoutedEvent<T>. Events typed on RoutedEventArgs forward the given args, or the
 * shared RoutedEventArgsEmpty, unchanged to RaiseEvent.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.MvcFramework {
    public static partial class Events {
        #region ProductSearchProductClick

        /// <summary>
        /// The add and remove accessors are written out, so the compiler creates no backing
        /// delegate field. Handlers live only in the store behind AddHandler, keyed by
        /// ProductSearchProductClickKey. This region declares subscription only, so anything that
        /// raises this event must use the same key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductItemSearchModel>> ProductSearchProductClick {
            add { AddHandler(ProductSearchProductClickKey, value); }
            remove { RemoveHandler(ProductSearchProductClickKey, value); }
        }

        /// <summary>
        /// Internal, so only code in this assembly can subscribe. It goes through AddPreviewHandler
        /// with the same key as the public event, which keeps preview and normal handlers on one
        /// event identity.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductItemSearchModel>> PreviewProductSearchProductClick {
            add { AddPreviewHandler(ProductSearchProductClickKey, value); }
            remove { RemovePreviewHandler(ProductSearchProductClickKey, value); }
        }

        #endregion

        #region ProductSearchMouseHold

        /// <summary>
        /// Model overload: wraps the search item in a fresh ModelEventArgs so handlers receive the
        /// type they declare. The string literal repeats the event name; in every region of this
        /// file the two match, so keep them the same when renaming.
        /// </summary>
        public static void OnProductSearchMouseHold(object sender, IProductItemSearchModel e) {
            RaiseEvent(ProductSearchMouseHoldKey, "ProductSearchMouseHold", sender, new ModelEventArgs<IProductItemSearchModel>(e));
        }

        /// <summary>
        /// For callers that already hold a RoutedEventArgs, for example from a control's routed
        /// event. RaiseRoutedEvent receives the model type as its type argument, so the conversion
        /// to the handler's ModelEventArgs type happens inside that helper, not here.
        /// </summary>
        public static void OnProductSearchMouseHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IProductItemSearchModel>(ProductSearchMouseHoldKey, "ProductSearchMouseHold", sender, e);
        }

        /// <summary>
        /// Raises with the shared RoutedEventArgsEmpty and no model, through the same RaiseEvent
        /// call that the model overload uses.
        /// </summary>
        public static void OnProductSearchMouseHold(object sender) {
            RaiseEvent(ProductSearchMouseHoldKey, "ProductSearchMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers here get ModelEventArgs&lt;IProductItemSearchModel&gt;, the same payload type
        /// as ProductSearchProductClick and ProductSearchTouchHold. The events stay distinct
        /// because each has its own key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductItemSearchModel>> ProductSearchMouseHold {
            add { AddHandler(ProductSearchMouseHoldKey, value); }
            remove { RemoveHandler(ProductSearchMouseHoldKey, value); }
        }

        /// <summary>
        /// Preview registration for the mouse-hold event. Removal must use RemovePreviewHandler
        /// with the same key, not RemoveHandler, to undo an add made here.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductItemSearchModel>> PreviewProductSearchMouseHold {
            add { AddPreviewHandler(ProductSearchMouseHoldKey, value); }
            remove { RemovePreviewHandler(ProductSearchMouseHoldKey, value); }
        }

        #endregion

        #region ProductSearchTouchHold

        /// <summary>
        /// Same three-way raise pattern as the mouse-hold region, under a separate key and name, so
        /// handlers can tell touch holds from mouse holds by which event fired.
        /// </summary>
        public static void OnProductSearchTouchHold(object sender, IProductItemSearchModel e) {
            RaiseEvent(ProductSearchTouchHoldKey, "ProductSearchTouchHold", sender, new ModelEventArgs<IProductItemSearchModel>(e));
        }

        /// <summary>
        /// The routed-args overload for touch input; the model type argument matches the event's
        /// handler type.
        /// </summary>
        public static void OnProductSearchTouchHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IProductItemSearchModel>(ProductSearchTouchHoldKey, "ProductSearchTouchHold", sender, e);
        }

        /// <summary>
        /// No-argument raise; it passes RoutedEventArgsEmpty, as the mouse-hold variant does.
        /// </summary>
        public static void OnProductSearchTouchHold(object sender) {
            RaiseEvent(ProductSearchTouchHoldKey, "ProductSearchTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for touch hold, keyed by ProductSearchTouchHoldKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductItemSearchModel>> ProductSearchTouchHold {
            add { AddHandler(ProductSearchTouchHoldKey, value); }
            remove { RemoveHandler(ProductSearchTouchHoldKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing ProductSearchTouchHoldKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductItemSearchModel>> PreviewProductSearchTouchHold {
            add { AddPreviewHandler(ProductSearchTouchHoldKey, value); }
            remove { RemovePreviewHandler(ProductSearchTouchHoldKey, value); }
        }

        #endregion

        #region ProductSearchAllFilters

        /// <summary>
        /// From here on, several regions carry no model: the args go unchanged to RaiseEvent, and
        /// handlers are typed EventHandler&lt;RoutedEventArgs&gt;. No RaiseRoutedEvent call is
        /// needed.
        /// </summary>
        public static void OnProductSearchAllFilters(object sender, RoutedEventArgs e) {
            RaiseEvent(ProductSearchAllFiltersKey, "ProductSearchAllFilters", sender, e);
        }

        /// <summary>
        /// Convenience overload for callers with no event args; it substitutes the shared
        /// RoutedEventArgsEmpty value.
        /// </summary>
        public static void OnProductSearchAllFilters(object sender) {
            RaiseEvent(ProductSearchAllFiltersKey, "ProductSearchAllFilters", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handler type matches what both raise overloads pass: a RoutedEventArgs.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductSearchAllFilters {
            add { AddHandler(ProductSearchAllFiltersKey, value); }
            remove { RemoveHandler(ProductSearchAllFiltersKey, value); }
        }

        /// <summary>
        /// Preview counterpart under ProductSearchAllFiltersKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewProductSearchAllFilters {
            add { AddPreviewHandler(ProductSearchAllFiltersKey, value); }
            remove { RemovePreviewHandler(ProductSearchAllFiltersKey, value); }
        }

        #endregion

        #region CreateNewItem

        /// <summary>
        /// Forwards the caller's RoutedEventArgs as is, so handlers see the same instance the
        /// caller passed.
        /// </summary>
        public static void OnCreateNewItem(object sender, RoutedEventArgs e) {
            RaiseEvent(CreateNewItemKey, "CreateNewItem", sender, e);
        }

        /// <summary>
        /// Raises CreateNewItem with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnCreateNewItem(object sender) {
            RaiseEvent(CreateNewItemKey, "CreateNewItem", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers are held by the static store, not by any instance, so they stay registered
        /// until removed with RemoveHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CreateNewItem {
            add { AddHandler(CreateNewItemKey, value); }
            remove { RemoveHandler(CreateNewItemKey, value); }
        }

        /// <summary>
        /// Internal preview hook for CreateNewItem.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCreateNewItem {
            add { AddPreviewHandler(CreateNewItemKey, value); }
            remove { RemovePreviewHandler(CreateNewItemKey, value); }
        }

        #endregion

        #region SwitchToSimpleProductSearch

        /// <summary>
        /// The simple and advanced search switches are two separate events with separate keys, not
        /// one event with a flag, so a handler subscribed to one does not see the other.
        /// </summary>
        public static void OnSwitchToSimpleProductSearch(object sender, RoutedEventArgs e) {
            RaiseEvent(SwitchToSimpleProductSearchKey, "SwitchToSimpleProductSearch", sender, e);
        }

        /// <summary>
        /// No-argument switch to simple search.
        /// </summary>
        public static void OnSwitchToSimpleProductSearch(object sender) {
            RaiseEvent(SwitchToSimpleProductSearchKey, "SwitchToSimpleProductSearch", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by SwitchToSimpleProductSearchKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SwitchToSimpleProductSearch {
            add { AddHandler(SwitchToSimpleProductSearchKey, value); }
            remove { RemoveHandler(SwitchToSimpleProductSearchKey, value); }
        }

        /// <summary>
        /// Preview hook for the simple-search switch.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSwitchToSimpleProductSearch {
            add { AddPreviewHandler(SwitchToSimpleProductSearchKey, value); }
            remove { RemovePreviewHandler(SwitchToSimpleProductSearchKey, value); }
        }

        #endregion

        #region SwitchToAdvancedProductSearch

        /// <summary>
        /// Mirror of the simple-search region under SwitchToAdvancedProductSearchKey.
        /// </summary>
        public static void OnSwitchToAdvancedProductSearch(object sender, RoutedEventArgs e) {
            RaiseEvent(SwitchToAdvancedProductSearchKey, "SwitchToAdvancedProductSearch", sender, e);
        }

        /// <summary>
        /// No-argument switch to advanced search.
        /// </summary>
        public static void OnSwitchToAdvancedProductSearch(object sender) {
            RaiseEvent(SwitchToAdvancedProductSearchKey, "SwitchToAdvancedProductSearch", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the advanced-search switch.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SwitchToAdvancedProductSearch {
            add { AddHandler(SwitchToAdvancedProductSearchKey, value); }
            remove { RemoveHandler(SwitchToAdvancedProductSearchKey, value); }
        }

        /// <summary>
        /// Preview hook for the advanced-search switch.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSwitchToAdvancedProductSearch {
            add { AddPreviewHandler(SwitchToAdvancedProductSearchKey, value); }
            remove { RemovePreviewHandler(SwitchToAdvancedProductSearchKey, value); }
        }

        #endregion

        #region GoToBarcodeEditor

        /// <summary>
        /// Args-only event: RaiseEvent gets the caller's RoutedEventArgs directly.
        /// </summary>
        public static void OnGoToBarcodeEditor(object sender, RoutedEventArgs e) {
            RaiseEvent(GoToBarcodeEditorKey, "GoToBarcodeEditor", sender, e);
        }

        /// <summary>
        /// Raises GoToBarcodeEditor with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnGoToBarcodeEditor(object sender) {
            RaiseEvent(GoToBarcodeEditorKey, "GoToBarcodeEditor", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under GoToBarcodeEditorKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoToBarcodeEditor {
            add { AddHandler(GoToBarcodeEditorKey, value); }
            remove { RemoveHandler(GoToBarcodeEditorKey, value); }
        }

        /// <summary>
        /// Internal preview hook for the barcode editor event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewGoToBarcodeEditor {
            add { AddPreviewHandler(GoToBarcodeEditorKey, value); }
            remove { RemovePreviewHandler(GoToBarcodeEditorKey, value); }
        }

        #endregion

        #region RemoveFromStopList

        /// <summary>
        /// Stop-list item removal carries an IStopListItemModel, wrapped in ModelEventArgs to match
        /// the handler signature on RemoveFromStopList.
        /// </summary>
        public static void OnRemoveFromStopList(object sender, IStopListItemModel e) {
            RaiseEvent(RemoveFromStopListKey, "RemoveFromStopList", sender, new ModelEventArgs<IStopListItemModel>(e));
        }

        /// <summary>
        /// Routed variant; the type argument IStopListItemModel must match the event's
        /// ModelEventArgs type, because RaiseRoutedEvent is told only the key, name and model type.
        /// </summary>
        public static void OnRemoveFromStopList(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IStopListItemModel>(RemoveFromStopListKey, "RemoveFromStopList", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty rather than a ModelEventArgs, so no item model is
        /// attached.
        /// </summary>
        public static void OnRemoveFromStopList(object sender) {
            RaiseEvent(RemoveFromStopListKey, "RemoveFromStopList", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IStopListItemModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IStopListItemModel>> RemoveFromStopList {
            add { AddHandler(RemoveFromStopListKey, value); }
            remove { RemoveHandler(RemoveFromStopListKey, value); }
        }

        /// <summary>
        /// Preview hook sharing RemoveFromStopListKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IStopListItemModel>> PreviewRemoveFromStopList {
            add { AddPreviewHandler(RemoveFromStopListKey, value); }
            remove { RemovePreviewHandler(RemoveFromStopListKey, value); }
        }

        #endregion

        #region PrintStopList

        /// <summary>
        /// Print request carries the whole IStopListEditModel instead of a single item, wrapped in
        /// a new ModelEventArgs.
        /// </summary>
        public static void OnPrintStopList(object sender, IStopListEditModel e) {
            RaiseEvent(PrintStopListKey, "PrintStopList", sender, new ModelEventArgs<IStopListEditModel>(e));
        }

        /// <summary>
        /// Routed variant for printing, typed on IStopListEditModel.
        /// </summary>
        public static void OnPrintStopList(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IStopListEditModel>(PrintStopListKey, "PrintStopList", sender, e);
        }

        /// <summary>
        /// No-argument print raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPrintStopList(object sender) {
            RaiseEvent(PrintStopListKey, "PrintStopList", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription; the payload type differs from RemoveFromStopList's even though both
        /// concern the stop list.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IStopListEditModel>> PrintStopList {
            add { AddHandler(PrintStopListKey, value); }
            remove { RemoveHandler(PrintStopListKey, value); }
        }

        /// <summary>
        /// Preview hook for PrintStopList.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IStopListEditModel>> PreviewPrintStopList {
            add { AddPreviewHandler(PrintStopListKey, value); }
            remove { RemovePreviewHandler(PrintStopListKey, value); }
        }

        #endregion

        #region ShowStopListSettingstPopup

        /// <summary>
        /// The name keeps its spelling in the member, the key and the string literal alike;
        /// changing one without the others would leave them out of step.
        /// </summary>
        public static void OnShowStopListSettingstPopup(object sender, RoutedEventArgs e) {
            RaiseEvent(ShowStopListSettingstPopupKey, "ShowStopListSettingstPopup", sender, e);
        }

        /// <summary>
        /// Raises the popup event with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowStopListSettingstPopup(object sender) {
            RaiseEvent(ShowStopListSettingstPopupKey, "ShowStopListSettingstPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under ShowStopListSettingstPopupKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowStopListSettingstPopup {
            add { AddHandler(ShowStopListSettingstPopupKey, value); }
            remove { RemoveHandler(ShowStopListSettingstPopupKey, value); }
        }

        /// <summary>
        /// Internal preview hook for the settings popup event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowStopListSettingstPopup {
            add { AddPreviewHandler(ShowStopListSettingstPopupKey, value); }
            remove { RemovePreviewHandler(ShowStopListSettingstPopupKey, value); }
        }

        #endregion

        #region InputDiscountCardNumber

        /// <summary>
        /// Args-only event; no card number travels with it, only the RoutedEventArgs given.
        /// </summary>
        public static void OnInputDiscountCardNumber(object sender, RoutedEventArgs e) {
            RaiseEvent(InputDiscountCardNumberKey, "InputDiscountCardNumber", sender, e);
        }

        /// <summary>
        /// Raises InputDiscountCardNumber with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnInputDiscountCardNumber(object sender) {
            RaiseEvent(InputDiscountCardNumberKey, "InputDiscountCardNumber", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers get plain RoutedEventArgs.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> InputDiscountCardNumber {
            add { AddHandler(InputDiscountCardNumberKey, value); }
            remove { RemoveHandler(InputDiscountCardNumberKey, value); }
        }

        /// <summary>
        /// Preview hook under InputDiscountCardNumberKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewInputDiscountCardNumber {
            add { AddPreviewHandler(InputDiscountCardNumberKey, value); }
            remove { RemovePreviewHandler(InputDiscountCardNumberKey, value); }
        }

        #endregion

        #region LockUIFromWaitingToCourierDeliveriesScreen

        /// <summary>
        /// Forwards the caller's args unchanged under
        /// LockUIFromWaitingToCourierDeliveriesScreenKey.
        /// </summary>
        public static void OnLockUIFromWaitingToCourierDeliveriesScreen(object sender, RoutedEventArgs e) {
            RaiseEvent(LockUIFromWaitingToCourierDeliveriesScreenKey, "LockUIFromWaitingToCourierDeliveriesScreen", sender, e);
        }

        /// <summary>
        /// No-argument raise of the lock event.
        /// </summary>
        public static void OnLockUIFromWaitingToCourierDeliveriesScreen(object sender) {
            RaiseEvent(LockUIFromWaitingToCourierDeliveriesScreenKey, "LockUIFromWaitingToCourierDeliveriesScreen", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the lock event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> LockUIFromWaitingToCourierDeliveriesScreen {
            add { AddHandler(LockUIFromWaitingToCourierDeliveriesScreenKey, value); }
            remove { RemoveHandler(LockUIFromWaitingToCourierDeliveriesScreenKey, value); }
        }

        /// <summary>
        /// Preview hook for the lock event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewLockUIFromWaitingToCourierDeliveriesScreen {
            add { AddPreviewHandler(LockUIFromWaitingToCourierDeliveriesScreenKey, value); }
            remove { RemovePreviewHandler(LockUIFromWaitingToCourierDeliveriesScreenKey, value); }
        }

        #endregion

        #region PastOrderCashMemoChequePrint

        /// <summary>
        /// Args-only raise; no order model is attached, so any handler that needs the order must
        /// get it from elsewhere.
        /// </summary>
        public static void OnPastOrderCashMemoChequePrint(object sender, RoutedEventArgs e) {
            RaiseEvent(PastOrderCashMemoChequePrintKey, "PastOrderCashMemoChequePrint", sender, e);
        }

        /// <summary>
        /// Raises PastOrderCashMemoChequePrint with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPastOrderCashMemoChequePrint(object sender) {
            RaiseEvent(PastOrderCashMemoChequePrintKey, "PastOrderCashMemoChequePrint", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by PastOrderCashMemoChequePrintKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PastOrderCashMemoChequePrint {
            add { AddHandler(PastOrderCashMemoChequePrintKey, value); }
            remove { RemoveHandler(PastOrderCashMemoChequePrintKey, value); }
        }

        /// <summary>
        /// Internal preview hook for the cheque print event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPastOrderCashMemoChequePrint {
            add { AddPreviewHandler(PastOrderCashMemoChequePrintKey, value); }
            remove { RemovePreviewHandler(PastOrderCashMemoChequePrintKey, value); }
        }

        #endregion

        #region SearchAnotherPastOrder

        /// <summary>
        /// Forwards the given RoutedEventArgs under SearchAnotherPastOrderKey.
        /// </summary>
        public static void OnSearchAnotherPastOrder(object sender, RoutedEventArgs e) {
            RaiseEvent(SearchAnotherPastOrderKey, "SearchAnotherPastOrder", sender, e);
        }

        /// <summary>
        /// No-argument raise of SearchAnotherPastOrder.
        /// </summary>
        public static void OnSearchAnotherPastOrder(object sender) {
            RaiseEvent(SearchAnotherPastOrderKey, "SearchAnotherPastOrder", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for SearchAnotherPastOrder.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SearchAnotherPastOrder {
            add { AddHandler(SearchAnotherPastOrderKey, value); }
            remove { RemoveHandler(SearchAnotherPastOrderKey, value); }
        }

        /// <summary>
        /// Preview hook for SearchAnotherPastOrder.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSearchAnotherPastOrder {
            add { AddPreviewHandler(SearchAnotherPastOrderKey, value); }
            remove { RemovePreviewHandler(SearchAnotherPastOrderKey, value); }
        }

        #endregion

        #region PastOrderReturn

        /// <summary>
        /// Like the other past-order actions in this file except PastOrderSelected, the return
        /// event carries no model.
        /// </summary>
        public static void OnPastOrderReturn(object sender, RoutedEventArgs e) {
            RaiseEvent(PastOrderReturnKey, "PastOrderReturn", sender, e);
        }

        /// <summary>
        /// Raises PastOrderReturn with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPastOrderReturn(object sender) {
            RaiseEvent(PastOrderReturnKey, "PastOrderReturn", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under PastOrderReturnKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PastOrderReturn {
            add { AddHandler(PastOrderReturnKey, value); }
            remove { RemoveHandler(PastOrderReturnKey, value); }
        }

        /// <summary>
        /// Preview hook for PastOrderReturn.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPastOrderReturn {
            add { AddPreviewHandler(PastOrderReturnKey, value); }
            remove { RemovePreviewHandler(PastOrderReturnKey, value); }
        }

        #endregion

        #region PastOrderSelected

        /// <summary>
        /// Selection is the one past-order event here with a payload: the chosen
        /// IClosedOrderBaseModel is wrapped in ModelEventArgs.
        /// </summary>
        public static void OnPastOrderSelected(object sender, IClosedOrderBaseModel e) {
            RaiseEvent(PastOrderSelectedKey, "PastOrderSelected", sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
        }

        /// <summary>
        /// Routed variant; IClosedOrderBaseModel as the type argument keeps it aligned with the
        /// handler type below.
        /// </summary>
        public static void OnPastOrderSelected(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IClosedOrderBaseModel>(PastOrderSelectedKey, "PastOrderSelected", sender, e);
        }

        /// <summary>
        /// No-argument raise; handlers get no order model in this case.
        /// </summary>
        public static void OnPastOrderSelected(object sender) {
            RaiseEvent(PastOrderSelectedKey, "PastOrderSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IClosedOrderBaseModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PastOrderSelected {
            add { AddHandler(PastOrderSelectedKey, value); }
            remove { RemoveHandler(PastOrderSelectedKey, value); }
        }

        /// <summary>
        /// Preview hook under PastOrderSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewPastOrderSelected {
            add { AddPreviewHandler(PastOrderSelectedKey, value); }
            remove { RemovePreviewHandler(PastOrderSelectedKey, value); }
        }

        #endregion

        #region StopListProductAmountEditPopupAddToStopList

        /// <summary>
        /// The add and remove events of the amount-edit popup share the
        /// IStopListProductAmountEditModel payload but use separate keys, so subscribers choose the
        /// action by which event they attach to.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAddToStopList(object sender, IStopListProductAmountEditModel e) {
            RaiseEvent(StopListProductAmountEditPopupAddToStopListKey, "StopListProductAmountEditPopupAddToStopList", sender, new ModelEventArgs<IStopListProductAmountEditModel>(e));
        }

        /// <summary>
        /// Routed variant typed on IStopListProductAmountEditModel.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAddToStopList(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IStopListProductAmountEditModel>(StopListProductAmountEditPopupAddToStopListKey, "StopListProductAmountEditPopupAddToStopList", sender, e);
        }

        /// <summary>
        /// No-argument raise of the popup's add action.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAddToStopList(object sender) {
            RaiseEvent(StopListProductAmountEditPopupAddToStopListKey, "StopListProductAmountEditPopupAddToStopList", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the popup's add action.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IStopListProductAmountEditModel>> StopListProductAmountEditPopupAddToStopList {
            add { AddHandler(StopListProductAmountEditPopupAddToStopListKey, value); }
            remove { RemoveHandler(StopListProductAmountEditPopupAddToStopListKey, value); }
        }

        /// <summary>
        /// Preview hook for the popup's add action.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IStopListProductAmountEditModel>> PreviewStopListProductAmountEditPopupAddToStopList {
            add { AddPreviewHandler(StopListProductAmountEditPopupAddToStopListKey, value); }
            remove { RemovePreviewHandler(StopListProductAmountEditPopupAddToStopListKey, value); }
        }

        #endregion

        #region StopListProductAmountEditPopupRemoveFromStopList

        /// <summary>
        /// Same wrapping as the add action, raised under the remove key and name.
        /// </summary>
        public static void OnStopListProductAmountEditPopupRemoveFromStopList(object sender, IStopListProductAmountEditModel e) {
            RaiseEvent(StopListProductAmountEditPopupRemoveFromStopListKey, "StopListProductAmountEditPopupRemoveFromStopList", sender, new ModelEventArgs<IStopListProductAmountEditModel>(e));
        }

        /// <summary>
        /// Routed variant for the popup's remove action.
        /// </summary>
        public static void OnStopListProductAmountEditPopupRemoveFromStopList(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IStopListProductAmountEditModel>(StopListProductAmountEditPopupRemoveFromStopListKey, "StopListProductAmountEditPopupRemoveFromStopList", sender, e);
        }

        /// <summary>
        /// No-argument raise of the popup's remove action.
        /// </summary>
        public static void OnStopListProductAmountEditPopupRemoveFromStopList(object sender) {
            RaiseEvent(StopListProductAmountEditPopupRemoveFromStopListKey, "StopListProductAmountEditPopupRemoveFromStopList", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the popup's remove action. It is separate from
        /// RemoveFromStopList, which carries an IStopListItemModel.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IStopListProductAmountEditModel>> StopListProductAmountEditPopupRemoveFromStopList {
            add { AddHandler(StopListProductAmountEditPopupRemoveFromStopListKey, value); }
            remove { RemoveHandler(StopListProductAmountEditPopupRemoveFromStopListKey, value); }
        }

        /// <summary>
        /// Preview hook for the popup's remove action.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IStopListProductAmountEditModel>> PreviewStopListProductAmountEditPopupRemoveFromStopList {
            add { AddPreviewHandler(StopListProductAmountEditPopupRemoveFromStopListKey, value); }
            remove { RemovePreviewHandler(StopListProductAmountEditPopupRemoveFromStopListKey, value); }
        }

        #endregion

        #region ClearStopList

        /// <summary>
        /// Clearing carries no model, unlike the per-item stop-list events around it.
        /// </summary>
        public static void OnClearStopList(object sender, RoutedEventArgs e) {
            RaiseEvent(ClearStopListKey, "ClearStopList", sender, e);
        }

        /// <summary>
        /// Raises ClearStopList with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnClearStopList(object sender) {
            RaiseEvent(ClearStopListKey, "ClearStopList", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under ClearStopListKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ClearStopList {
            add { AddHandler(ClearStopListKey, value); }
            remove { RemoveHandler(ClearStopListKey, value); }
        }

        /// <summary>
        /// Preview hook for ClearStopList.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewClearStopList {
            add { AddPreviewHandler(ClearStopListKey, value); }
            remove { RemovePreviewHandler(ClearStopListKey, value); }
        }

        #endregion

        #region StopListNextSize

        /// <summary>
        /// Uses the same IStopListProductAmountEditModel payload as the amount-edit popup events,
        /// under its own key.
        /// </summary>
        public static void OnStopListNextSize(object sender, IStopListProductAmountEditModel e) {
            RaiseEvent(StopListNextSizeKey, "StopListNextSize", sender, new ModelEventArgs<IStopListProductAmountEditModel>(e));
        }

        /// <summary>
        /// Routed variant for StopListNextSize.
        /// </summary>
        public static void OnStopListNextSize(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IStopListProductAmountEditModel>(StopListNextSizeKey, "StopListNextSize", sender, e);
        }

        /// <summary>
        /// No-argument raise of StopListNextSize.
        /// </summary>
        public static void OnStopListNextSize(object sender) {
            RaiseEvent(StopListNextSizeKey, "StopListNextSize", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription keyed by StopListNextSizeKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IStopListProductAmountEditModel>> StopListNextSize {
            add { AddHandler(StopListNextSizeKey, value); }
            remove { RemoveHandler(StopListNextSizeKey, value); }
        }

        /// <summary>
        /// Preview hook for StopListNextSize.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IStopListProductAmountEditModel>> PreviewStopListNextSize {
            add { AddPreviewHandler(StopListNextSizeKey, value); }
            remove { RemovePreviewHandler(StopListNextSizeKey, value); }
        }

        #endregion
    }
}
