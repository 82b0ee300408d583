/*
 * Declares a set of static application events on the partial Events class, each built from the
 * same pattern: a key, On… methods that raise it, a public event whose accessors register handlers
 * under that key, and an internal Preview event that registers under the same key through the
 * preview calls. Each raise goes through RaiseEvent or RaiseRoutedEvent with the key, the event's
 * name as a string literal, the sender and an argument object. Events that carry a model wrap it
 * in ModelEventArgs<T>. Plain events pass the WPF RoutedEventArgs on as they are, or
 * RoutedEventArgsEmpty when no args are given. Because everything is static and keyed, the code
 * that raises an event and the code that handles it need no reference to each other.
 */
namespace IxteMex.Common.Ui.MvcFramework
{
    using System;
    using System.Windows;

    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

    public static partial class Events
    {
        #region Routed

        /// <summary>
        /// Public subscription point for IncrementNotificationDuration; handlers receive
        /// ModelEventArgs wrapping an IKitchenNotificationSettingModel. The accessors only forward
        /// the delegate together with IncrementNotificationDurationKey, so the key, not the event
        /// member, is what links handlers to a raise.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenNotificationSettingModel>> IncrementNotificationDuration
        {
            // Add states the ModelEventArgs type argument explicitly, while remove passes only the
            // key and the delegate; a handler must be removed through this event to be taken off
            // the same key it was added under.
            add { AddHandler<ModelEventArgs<IKitchenNotificationSettingModel>>(IncrementNotificationDurationKey, value); }
            remove { RemoveHandler(IncrementNotificationDurationKey, value); }
        }

        /// <summary>
        /// Internal preview counterpart that uses the same IncrementNotificationDurationKey as the
        /// public event. Preview and ordinary handlers of one event are told apart by which
        /// registration call was used, not by a separate key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenNotificationSettingModel>> PreviewIncrementNotificationDuration
        {
            add { AddPreviewHandler<ModelEventArgs<IKitchenNotificationSettingModel>>(IncrementNotificationDurationKey, value); }
            remove { RemovePreviewHandler(IncrementNotificationDurationKey, value); }
        }

        /// <summary>
        /// Raises DecrementNotificationDuration carrying a model. The setting passed in is wrapped
        /// in a new ModelEventArgs before the call, so handlers read it from the args rather than
        /// from sender. A null model is wrapped as it is, since nothing here checks for it.
        /// </summary>
        public static void OnDecrementNotificationDuration(object sender, IKitchenNotificationSettingModel e)
        {
            // The string literal has to be kept equal to the event's name by hand; the compiler
            // does not tie it to the member, so renaming the event leaves this text unchanged.
            RaiseEvent(DecrementNotificationDurationKey, "DecrementNotificationDuration", sender, new ModelEventArgs<IKitchenNotificationSettingModel>(e));
        }

        /// <summary>
        /// Its (object, RoutedEventArgs) shape matches a WPF RoutedEventHandler, so it can be wired
        /// straight to a routed event such as a button click. Unlike the overload above, the
        /// incoming WPF args are not wrapped here but handed to RaiseRoutedEvent with the model
        /// type as the type argument.
        /// </summary>
        public static void OnDecrementNotificationDuration(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IKitchenNotificationSettingModel>(DecrementNotificationDurationKey, "DecrementNotificationDuration", sender, e);
        }

        /// <summary>
        /// Sender-only form for callers with no args at hand. It passes RoutedEventArgsEmpty rather
        /// than a ModelEventArgs, so no model is supplied by this call even though handlers of this
        /// event are declared for ModelEventArgs.
        /// </summary>
        public static void OnDecrementNotificationDuration(object sender)
        {
            RaiseEvent(DecrementNotificationDurationKey, "DecrementNotificationDuration", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers added here and through PreviewDecrementNotificationDuration share
        /// DecrementNotificationDurationKey; any of the three OnDecrementNotificationDuration
        /// overloads above raises it.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenNotificationSettingModel>> DecrementNotificationDuration
        {
            add { AddHandler<ModelEventArgs<IKitchenNotificationSettingModel>>(DecrementNotificationDurationKey, value); }
            remove { RemoveHandler(DecrementNotificationDurationKey, value); }
        }
        /// <summary>
        /// Being internal, preview subscription is open only to code in this assembly; code outside
        /// sees just the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenNotificationSettingModel>> PreviewDecrementNotificationDuration
        {
            add { AddPreviewHandler<ModelEventArgs<IKitchenNotificationSettingModel>>(DecrementNotificationDurationKey, value); }
            remove { RemovePreviewHandler(DecrementNotificationDurationKey, value); }
        }

        /// <summary>
        /// Plain event with no model: the WPF args are passed to RaiseEvent as they are, with no
        /// wrapping, so handlers get RoutedEventArgs rather than ModelEventArgs.
        /// </summary>
        public static void OnSelectProductAndShowAsemblyChart(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SelectProductAndShowAsemblyChartKey, "SelectProductAndShowAsemblyChart", sender, e);
        }

        /// <summary>
        /// Lets code that has no WPF event in hand raise SelectProductAndShowAsemblyChart;
        /// RoutedEventArgsEmpty is passed as the args.
        /// </summary>
        public static void OnSelectProductAndShowAsemblyChart(object sender)
        {
            RaiseEvent(SelectProductAndShowAsemblyChartKey, "SelectProductAndShowAsemblyChart", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers are typed EventHandler&lt;RoutedEventArgs&gt;, which matches the argument type
        /// both raise overloads pass.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectProductAndShowAsemblyChart
        {
            add { AddHandler<RoutedEventArgs>(SelectProductAndShowAsemblyChartKey, value); }
            remove { RemoveHandler(SelectProductAndShowAsemblyChartKey, value); }
        }
        /// <summary>
        /// Preview registration for the same SelectProductAndShowAsemblyChartKey used by the public
        /// event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectProductAndShowAsemblyChart
        {
            add { AddPreviewHandler<RoutedEventArgs>(SelectProductAndShowAsemblyChartKey, value); }
            remove { RemovePreviewHandler(SelectProductAndShowAsemblyChartKey, value); }
        }

        /// <summary>
        /// CloseAsemblyChartPopup has its own key, separate from
        /// SelectProductAndShowAsemblyChartKey, so handlers subscribed to the opening event are not
        /// reached by this raise.
        /// </summary>
        public static void OnCloseAsemblyChartPopup(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CloseAsemblyChartPopupKey, "CloseAsemblyChartPopup", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty, usable from code paths with no WPF args.
        /// </summary>
        public static void OnCloseAsemblyChartPopup(object sender)
        {
            RaiseEvent(CloseAsemblyChartPopupKey, "CloseAsemblyChartPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers register under CloseAsemblyChartPopupKey; removing needs the same delegate
        /// that was added.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseAsemblyChartPopup
        {
            add { AddHandler<RoutedEventArgs>(CloseAsemblyChartPopupKey, value); }
            remove { RemoveHandler(CloseAsemblyChartPopupKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCloseAsemblyChartPopup
        {
            add { AddPreviewHandler<RoutedEventArgs>(CloseAsemblyChartPopupKey, value); }
            remove { RemovePreviewHandler(CloseAsemblyChartPopupKey, value); }
        }

        /// <summary>
        /// Raises OpenOrderSelected with the chosen order model wrapped in a new ModelEventArgs, so
        /// handlers find the order in the args and not in sender.
        /// </summary>
        public static void OnOpenOrderSelected(object sender, IOpenedOrderInfoModel e)
        {
            RaiseEvent(OpenOrderSelectedKey, "OpenOrderSelected", sender, new ModelEventArgs<IOpenedOrderInfoModel>(e));
        }

        /// <summary>
        /// WPF-handler form: the routed args go to RaiseRoutedEvent, whose type argument is the
        /// same IOpenedOrderInfoModel the event's handlers are declared with.
        /// </summary>
        public static void OnOpenOrderSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IOpenedOrderInfoModel>(OpenOrderSelectedKey, "OpenOrderSelected", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty, so this overload supplies no order model.
        /// </summary>
        public static void OnOpenOrderSelected(object sender)
        {
            RaiseEvent(OpenOrderSelectedKey, "OpenOrderSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IOpenedOrderInfoModel&gt; and are keyed by
        /// OpenOrderSelectedKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> OpenOrderSelected
        {
            add { AddHandler<ModelEventArgs<IOpenedOrderInfoModel>>(OpenOrderSelectedKey, value); }
            remove { RemoveHandler(OpenOrderSelectedKey, value); }
        }
        /// <summary>
        /// Preview handlers share OpenOrderSelectedKey with the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> PreviewOpenOrderSelected
        {
            add { AddPreviewHandler<ModelEventArgs<IOpenedOrderInfoModel>>(OpenOrderSelectedKey, value); }
            remove { RemovePreviewHandler(OpenOrderSelectedKey, value); }
        }

        /// <summary>
        /// SuspendClientCardBoundOrderSearch and ResumeClientCardBoundOrderSearch use two separate
        /// keys. Nothing here counts suspends against resumes: each raise is independent, and
        /// keeping them balanced is left to callers and handlers.
        /// </summary>
        public static void OnSuspendClientCardBoundOrderSearch(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SuspendClientCardBoundOrderSearchKey, "SuspendClientCardBoundOrderSearch", sender, e);
        }

        /// <summary>
        /// Sender-only suspend raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnSuspendClientCardBoundOrderSearch(object sender)
        {
            RaiseEvent(SuspendClientCardBoundOrderSearchKey, "SuspendClientCardBoundOrderSearch", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers of the suspend event get plain RoutedEventArgs with no model.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SuspendClientCardBoundOrderSearch
        {
            add { AddHandler<RoutedEventArgs>(SuspendClientCardBoundOrderSearchKey, value); }
            remove { RemoveHandler(SuspendClientCardBoundOrderSearchKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewSuspendClientCardBoundOrderSearch
        {
            add { AddPreviewHandler<RoutedEventArgs>(SuspendClientCardBoundOrderSearchKey, value); }
            remove { RemovePreviewHandler(SuspendClientCardBoundOrderSearchKey, value); }
        }

        /// <summary>
        /// Resume counterpart of SuspendClientCardBoundOrderSearch, raised under its own key with
        /// the WPF args passed on unwrapped.
        /// </summary>
        public static void OnResumeClientCardBoundOrderSearch(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ResumeClientCardBoundOrderSearchKey, "ResumeClientCardBoundOrderSearch", sender, e);
        }

        /// <summary>
        /// Sender-only resume raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnResumeClientCardBoundOrderSearch(object sender)
        {
            RaiseEvent(ResumeClientCardBoundOrderSearchKey, "ResumeClientCardBoundOrderSearch", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under ResumeClientCardBoundOrderSearchKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ResumeClientCardBoundOrderSearch
        {
            add { AddHandler<RoutedEventArgs>(ResumeClientCardBoundOrderSearchKey, value); }
            remove { RemoveHandler(ResumeClientCardBoundOrderSearchKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewResumeClientCardBoundOrderSearch
        {
            add { AddPreviewHandler<RoutedEventArgs>(ResumeClientCardBoundOrderSearchKey, value); }
            remove { RemovePreviewHandler(ResumeClientCardBoundOrderSearchKey, value); }
        }

        /// <summary>
        /// Raises EnterConnectionCode with the WPF args unwrapped; no code value travels with the
        /// event, so handlers must get any entered text elsewhere.
        /// </summary>
        public static void OnEnterConnectionCode(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EnterConnectionCodeKey, "EnterConnectionCode", sender, e);
        }

        /// <summary>
        /// Same raise with RoutedEventArgsEmpty for callers without WPF args.
        /// </summary>
        public static void OnEnterConnectionCode(object sender)
        {
            RaiseEvent(EnterConnectionCodeKey, "EnterConnectionCode", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers registered under EnterConnectionCodeKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EnterConnectionCode
        {
            add { AddHandler<RoutedEventArgs>(EnterConnectionCodeKey, value); }
            remove { RemoveHandler(EnterConnectionCodeKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewEnterConnectionCode
        {
            add { AddPreviewHandler<RoutedEventArgs>(EnterConnectionCodeKey, value); }
            remove { RemovePreviewHandler(EnterConnectionCodeKey, value); }
        }

        /// <summary>
        /// CustomerEditCardTypeSelect carries no model; the args are only the routed args or
        /// RoutedEventArgsEmpty, so the handler has to find the customer being edited on its own.
        /// </summary>
        public static void OnCustomerEditCardTypeSelect(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CustomerEditCardTypeSelectKey, "CustomerEditCardTypeSelect", sender, e);
        }

        public static void OnCustomerEditCardTypeSelect(object sender)
        {
            RaiseEvent(CustomerEditCardTypeSelectKey, "CustomerEditCardTypeSelect", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription for CustomerEditCardTypeSelect under its key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CustomerEditCardTypeSelect
        {
            add { AddHandler<RoutedEventArgs>(CustomerEditCardTypeSelectKey, value); }
            remove { RemoveHandler(CustomerEditCardTypeSelectKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditCardTypeSelect
        {
            add { AddPreviewHandler<RoutedEventArgs>(CustomerEditCardTypeSelectKey, value); }
            remove { RemovePreviewHandler(CustomerEditCardTypeSelectKey, value); }
        }

        /// <summary>
        /// Same shape as CustomerEditCardTypeSelect but under CustomerEditPriceCategorySelectKey,
        /// so the two selections reach separate handlers.
        /// </summary>
        public static void OnCustomerEditPriceCategorySelect(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CustomerEditPriceCategorySelectKey, "CustomerEditPriceCategorySelect", sender, e);
        }

        public static void OnCustomerEditPriceCategorySelect(object sender)
        {
            RaiseEvent(CustomerEditPriceCategorySelectKey, "CustomerEditPriceCategorySelect", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers of CustomerEditPriceCategorySelect get plain RoutedEventArgs.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CustomerEditPriceCategorySelect
        {
            add { AddHandler<RoutedEventArgs>(CustomerEditPriceCategorySelectKey, value); }
            remove { RemoveHandler(CustomerEditPriceCategorySelectKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditPriceCategorySelect
        {
            add { AddPreviewHandler<RoutedEventArgs>(CustomerEditPriceCategorySelectKey, value); }
            remove { RemovePreviewHandler(CustomerEditPriceCategorySelectKey, value); }
        }

        /// <summary>
        /// Raises SaveCustomerAndContinue; whatever saving or moving on happens is up to the
        /// handlers, since this method only forwards key, name, sender and args.
        /// </summary>
        public static void OnSaveCustomerAndContinue(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SaveCustomerAndContinueKey, "SaveCustomerAndContinue", sender, e);
        }

        public static void OnSaveCustomerAndContinue(object sender)
        {
            RaiseEvent(SaveCustomerAndContinueKey, "SaveCustomerAndContinue", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription point for SaveCustomerAndContinue.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SaveCustomerAndContinue
        {
            add { AddHandler<RoutedEventArgs>(SaveCustomerAndContinueKey, value); }
            remove { RemoveHandler(SaveCustomerAndContinueKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewSaveCustomerAndContinue
        {
            add { AddPreviewHandler<RoutedEventArgs>(SaveCustomerAndContinueKey, value); }
            remove { RemovePreviewHandler(SaveCustomerAndContinueKey, value); }
        }

        /// <summary>
        /// ProductCommentEditCancel, ProductCommentEditOk and ProductCommentEditDelete are three
        /// separate keyed events, so a handler chooses which outcome of the comment editor it
        /// reacts to by the event it subscribes to, not by inspecting args.
        /// </summary>
        public static void OnProductCommentEditCancel(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ProductCommentEditCancelKey, "ProductCommentEditCancel", sender, e);
        }

        public static void OnProductCommentEditCancel(object sender)
        {
            RaiseEvent(ProductCommentEditCancelKey, "ProductCommentEditCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for the cancel outcome, keyed by ProductCommentEditCancelKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductCommentEditCancel
        {
            add { AddHandler<RoutedEventArgs>(ProductCommentEditCancelKey, value); }
            remove { RemoveHandler(ProductCommentEditCancelKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewProductCommentEditCancel
        {
            add { AddPreviewHandler<RoutedEventArgs>(ProductCommentEditCancelKey, value); }
            remove { RemovePreviewHandler(ProductCommentEditCancelKey, value); }
        }

        /// <summary>
        /// Ok outcome of the comment editor, raised with the WPF args unwrapped.
        /// </summary>
        public static void OnProductCommentEditOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ProductCommentEditOkKey, "ProductCommentEditOk", sender, e);
        }

        public static void OnProductCommentEditOk(object sender)
        {
            RaiseEvent(ProductCommentEditOkKey, "ProductCommentEditOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for the Ok outcome of the comment editor.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductCommentEditOk
        {
            add { AddHandler<RoutedEventArgs>(ProductCommentEditOkKey, value); }
            remove { RemoveHandler(ProductCommentEditOkKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewProductCommentEditOk
        {
            add { AddPreviewHandler<RoutedEventArgs>(ProductCommentEditOkKey, value); }
            remove { RemovePreviewHandler(ProductCommentEditOkKey, value); }
        }
        
        /// <summary>
        /// Delete outcome of the comment editor; no comment or product model is passed with it.
        /// </summary>
        public static void OnProductCommentEditDelete(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ProductCommentEditDeleteKey, "ProductCommentEditDelete", sender, e);
        }

        public static void OnProductCommentEditDelete(object sender)
        {
            RaiseEvent(ProductCommentEditDeleteKey, "ProductCommentEditDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for the delete outcome, keyed by ProductCommentEditDeleteKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductCommentEditDelete
        {
            add { AddHandler<RoutedEventArgs>(ProductCommentEditDeleteKey, value); }
            remove { RemoveHandler(ProductCommentEditDeleteKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewProductCommentEditDelete
        {
            add { AddPreviewHandler<RoutedEventArgs>(ProductCommentEditDeleteKey, value); }
            remove { RemovePreviewHandler(ProductCommentEditDeleteKey, value); }
        }

        /// <summary>
        /// The open-price editor follows the same cancel/Ok split as the comment editor, with its
        /// own keys, so comment and price handlers never share a key.
        /// </summary>
        public static void OnProductOpenPriceEditCancel(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ProductOpenPriceEditCancelKey, "ProductOpenPriceEditCancel", sender, e);
        }

        public static void OnProductOpenPriceEditCancel(object sender)
        {
            RaiseEvent(ProductOpenPriceEditCancelKey, "ProductOpenPriceEditCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for ProductOpenPriceEditCancel.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductOpenPriceEditCancel
        {
            add { AddHandler<RoutedEventArgs>(ProductOpenPriceEditCancelKey, value); }
            remove { RemoveHandler(ProductOpenPriceEditCancelKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewProductOpenPriceEditCancel
        {
            add { AddPreviewHandler<RoutedEventArgs>(ProductOpenPriceEditCancelKey, value); }
            remove { RemovePreviewHandler(ProductOpenPriceEditCancelKey, value); }
        }
        
        /// <summary>
        /// Ok outcome of the open-price editor; no price value travels with the event.
        /// </summary>
        public static void OnProductOpenPriceEditOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ProductOpenPriceEditOkKey, "ProductOpenPriceEditOk", sender, e);
        }

        public static void OnProductOpenPriceEditOk(object sender)
        {
            RaiseEvent(ProductOpenPriceEditOkKey, "ProductOpenPriceEditOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for ProductOpenPriceEditOk.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductOpenPriceEditOk
        {
            add { AddHandler<RoutedEventArgs>(ProductOpenPriceEditOkKey, value); }
            remove { RemoveHandler(ProductOpenPriceEditOkKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewProductOpenPriceEditOk
        {
            add { AddPreviewHandler<RoutedEventArgs>(ProductOpenPriceEditOkKey, value); }
            remove { RemovePreviewHandler(ProductOpenPriceEditOkKey, value); }
        }

        /// <summary>
        /// Raises DebtClick with the clicked IWaiterDebtItemModel wrapped in a new ModelEventArgs.
        /// </summary>
        public static void OnDebtClick(object sender, IWaiterDebtItemModel e)
        {
            RaiseEvent(DebtClickKey, "DebtClick", sender, new ModelEventArgs<IWaiterDebtItemModel>(e));
        }

        /// <summary>
        /// WPF-handler form: forwards the routed args to RaiseRoutedEvent typed for
        /// IWaiterDebtItemModel, matching the handlers' ModelEventArgs type.
        /// </summary>
        public static void OnDebtClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IWaiterDebtItemModel>(DebtClickKey, "DebtClick", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty, so no debt item is supplied by this overload.
        /// </summary>
        public static void OnDebtClick(object sender)
        {
            RaiseEvent(DebtClickKey, "DebtClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers get ModelEventArgs&lt;IWaiterDebtItemModel&gt; under DebtClickKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IWaiterDebtItemModel>> DebtClick
        {
            add { AddHandler<ModelEventArgs<IWaiterDebtItemModel>>(DebtClickKey, value); }
            remove { RemoveHandler(DebtClickKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IWaiterDebtItemModel>> PreviewDebtClick
        {
            add { AddPreviewHandler<ModelEventArgs<IWaiterDebtItemModel>>(DebtClickKey, value); }
            remove { RemovePreviewHandler(DebtClickKey, value); }
        }

        /// <summary>
        /// UpdateDebtsClick uses its own key and carries no model, unlike DebtClick, which carries
        /// the clicked item.
        /// </summary>
        public static void OnUpdateDebtsClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(UpdateDebtsClickKey, "UpdateDebtsClick", sender, e);
        }

        public static void OnUpdateDebtsClick(object sender)
        {
            RaiseEvent(UpdateDebtsClickKey, "UpdateDebtsClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for UpdateDebtsClick.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> UpdateDebtsClick
        {
            add { AddHandler<RoutedEventArgs>(UpdateDebtsClickKey, value); }
            remove { RemoveHandler(UpdateDebtsClickKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewUpdateDebtsClick
        {
            add { AddPreviewHandler<RoutedEventArgs>(UpdateDebtsClickKey, value); }
            remove { RemovePreviewHandler(UpdateDebtsClickKey, value); }
        }

        /// <summary>
        /// CouponEditOk is raised with the WPF args unwrapped and no coupon model.
        /// </summary>
        public static void OnCouponEditOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CouponEditOkKey, "CouponEditOk", sender, e);
        }

        public static void OnCouponEditOk(object sender)
        {
            RaiseEvent(CouponEditOkKey, "CouponEditOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for CouponEditOk.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CouponEditOk
        {
            add { AddHandler<RoutedEventArgs>(CouponEditOkKey, value); }
            remove { RemoveHandler(CouponEditOkKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCouponEditOk
        {
            add { AddPreviewHandler<RoutedEventArgs>(CouponEditOkKey, value); }
            remove { RemovePreviewHandler(CouponEditOkKey, value); }
        }

        /// <summary>
        /// AddCoupon carries no model; only RemoveCoupon below passes a coupon along.
        /// </summary>
        public static void OnAddCoupon(object sender, RoutedEventArgs e)
        {
            RaiseEvent(AddCouponKey, "AddCoupon", sender, e);
        }

        public static void OnAddCoupon(object sender)
        {
            RaiseEvent(AddCouponKey, "AddCoupon", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for AddCoupon.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AddCoupon
        {
            add { AddHandler<RoutedEventArgs>(AddCouponKey, value); }
            remove { RemoveHandler(AddCouponKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewAddCoupon
        {
            add { AddPreviewHandler<RoutedEventArgs>(AddCouponKey, value); }
            remove { RemovePreviewHandler(AddCouponKey, value); }
        }

        /// <summary>
        /// Raises RemoveCoupon with the ICard51CouponInfoModel to remove wrapped in a new
        /// ModelEventArgs.
        /// </summary>
        public static void OnRemoveCoupon(object sender, ICard51CouponInfoModel e)
        {
            RaiseEvent(RemoveCouponKey, "RemoveCoupon", sender, new ModelEventArgs<ICard51CouponInfoModel>(e));
        }

        /// <summary>
        /// The routed args go to RaiseRoutedEvent typed for ICard51CouponInfoModel, the same type
        /// the event's handlers are declared with.
        /// </summary>
        public static void OnRemoveCoupon(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICard51CouponInfoModel>(RemoveCouponKey, "RemoveCoupon", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty, so no coupon is named by this overload.
        /// </summary>
        public static void OnRemoveCoupon(object sender)
        {
            RaiseEvent(RemoveCouponKey, "RemoveCoupon", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;ICard51CouponInfoModel&gt; keyed by RemoveCouponKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICard51CouponInfoModel>> RemoveCoupon
        {
            add { AddHandler<ModelEventArgs<ICard51CouponInfoModel>>(RemoveCouponKey, value); }
            remove { RemoveHandler(RemoveCouponKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<ICard51CouponInfoModel>> PreviewRemoveCoupon
        {
            add { AddPreviewHandler<ModelEventArgs<ICard51CouponInfoModel>>(RemoveCouponKey, value); }
            remove { RemovePreviewHandler(RemoveCouponKey, value); }
        }

        /// <summary>
        /// CouponEditDelete differs from RemoveCoupon: it uses its own key and carries no coupon
        /// model.
        /// </summary>
        public static void OnCouponEditDelete(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CouponEditDeleteKey, "CouponEditDelete", sender, e);
        }

        public static void OnCouponEditDelete(object sender)
        {
            RaiseEvent(CouponEditDeleteKey, "CouponEditDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for CouponEditDelete.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CouponEditDelete
        {
            add { AddHandler<RoutedEventArgs>(CouponEditDeleteKey, value); }
            remove { RemoveHandler(CouponEditDeleteKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCouponEditDelete
        {
            add { AddPreviewHandler<RoutedEventArgs>(CouponEditDeleteKey, value); }
            remove { RemovePreviewHandler(CouponEditDeleteKey, value); }
        }

        /// <summary>
        /// Raises EditCustomerReferrer; EditCustomerReferrerOk and EditCustomerReferrerDelete below
        /// each have their own key, so opening, confirming and deleting reach separate handlers.
        /// </summary>
        public static void OnEditCustomerReferrer(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EditCustomerReferrerKey, "EditCustomerReferrer", sender, e);
        }

        public static void OnEditCustomerReferrer(object sender)
        {
            RaiseEvent(EditCustomerReferrerKey, "EditCustomerReferrer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for EditCustomerReferrer.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditCustomerReferrer
        {
            add { AddHandler<RoutedEventArgs>(EditCustomerReferrerKey, value); }
            remove { RemoveHandler(EditCustomerReferrerKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewEditCustomerReferrer
        {
            add { AddPreviewHandler<RoutedEventArgs>(EditCustomerReferrerKey, value); }
            remove { RemovePreviewHandler(EditCustomerReferrerKey, value); }
        }

        /// <summary>
        /// Confirm step of the referrer edit, raised with the WPF args unwrapped.
        /// </summary>
        public static void OnEditCustomerReferrerOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EditCustomerReferrerOkKey, "EditCustomerReferrerOk", sender, e);
        }

        public static void OnEditCustomerReferrerOk(object sender)
        {
            RaiseEvent(EditCustomerReferrerOkKey, "EditCustomerReferrerOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for EditCustomerReferrerOk.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditCustomerReferrerOk
        {
            add { AddHandler<RoutedEventArgs>(EditCustomerReferrerOkKey, value); }
            remove { RemoveHandler(EditCustomerReferrerOkKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewEditCustomerReferrerOk
        {
            add { AddPreviewHandler<RoutedEventArgs>(EditCustomerReferrerOkKey, value); }
            remove { RemovePreviewHandler(EditCustomerReferrerOkKey, value); }
        }

        /// <summary>
        /// Raises EditCustomerReferrerDelete by forwarding the WPF args with its key and name; as
        /// with the other plain events, no model is attached.
        /// </summary>
        public static void OnEditCustomerReferrerDelete(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EditCustomerReferrerDeleteKey, "EditCustomerReferrerDelete", sender, e);
        }

        #endregion
    }
}
