namespace IxteMex.Common.MVCFramework
{
    #region Generated code

    public static partial class Events
    {
        #region Events definitions

        /// <summary>
        /// Происходит при попытке вызова меню лояльности
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ShowLoyaltyActionsMenu
        {
            // The add and remove accessors store handlers under a static key and keep no delegate
            // field. This means the event cannot be invoked directly, and every raise must go
            // through the On… methods below.
            add => AddHandler(ShowLoyaltyActionsMenuKey, value);
            remove => RemoveHandler(ShowLoyaltyActionsMenuKey, value);
        }

        /// <summary>
        /// The preview event is registered under the same key as the public event, with
        /// AddPreviewHandler instead of AddHandler. Because it is internal, only this assembly can
        /// subscribe to the preview side.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewShowLoyaltyActionsMenu
        {
            // Removal has to use the same key and the preview method that were used to add the
            // handler. Otherwise the handler stays registered under the static key for as long as
            // the process runs.
            add => AddPreviewHandler(ShowLoyaltyActionsMenuKey, value);
            remove => RemovePreviewHandler(ShowLoyaltyActionsMenuKey, value);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductGroupModel>> DrillDown
        {
            add => AddHandler(DrillDownKey, value);
            remove => RemoveHandler(DrillDownKey, value);
        }

        /// <summary>
        /// This preview event shares DrillDownKey with the public DrillDown event. A change to
        /// either key or argument type must be made to both of them together.
        /// </summary>
        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductGroupModel>> PreviewDrillDown
        {
            add => AddPreviewHandler(DrillDownKey, value);
            remove => RemovePreviewHandler(DrillDownKey, value);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё в меню лояльности
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel>> DrillDownInLoyaltyActionGroup
        {
            add => AddHandler(DrillDownInLoyaltyActionGroupKey, value);
            remove => RemoveHandler(DrillDownInLoyaltyActionGroupKey, value);
        }

        /// <summary>
        /// The plain and combo loyalty group drill-downs use the same model type. Only the key
        /// tells them apart, so the two keys must stay distinct.
        /// </summary>
        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel>> PreviewDrillDownInLoyaltyActionGroup
        {
            add => AddPreviewHandler(DrillDownInLoyaltyActionGroupKey, value);
            remove => RemovePreviewHandler(DrillDownInLoyaltyActionGroupKey, value);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё в меню лояльности
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel>> DrillDownInLoyaltyActionComboGroup
        {
            // This event has its own key, separate from DrillDownInLoyaltyActionGroupKey, even
            // though the argument type and the summary are the same as that event. Subscribers to
            // one of these events do not receive the other.
            add => AddHandler(DrillDownInLoyaltyActionComboGroupKey, value);
            remove => RemoveHandler(DrillDownInLoyaltyActionComboGroupKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel>> PreviewDrillDownInLoyaltyActionComboGroup
        {
            add => AddPreviewHandler(DrillDownInLoyaltyActionComboGroupKey, value);
            remove => RemovePreviewHandler(DrillDownInLoyaltyActionComboGroupKey, value);
        }

        /// <summary>
        /// Происходит при выборе продукта
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> ProductSelected
        {
            // Product selection, mouse hold and touch hold all carry IProductModel. They are told
            // apart only by their keys.
            add => AddHandler(ProductSelectedKey, value);
            remove => RemoveHandler(ProductSelectedKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> PreviewProductSelected
        {
            add => AddPreviewHandler(ProductSelectedKey, value);
            remove => RemovePreviewHandler(ProductSelectedKey, value);
        }

        /// <summary>
        /// Происходит при удержании мышью на кнопке продукта
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> ProductMouseHold
        {
            // Mouse hold and touch hold are separate events with separate keys. A handler that
            // should react to both inputs must subscribe to each of them.
            add => AddHandler(ProductMouseHoldKey, value);
            remove => RemoveHandler(ProductMouseHoldKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> PreviewProductMouseHold
        {
            add => AddPreviewHandler(ProductMouseHoldKey, value);
            remove => RemovePreviewHandler(ProductMouseHoldKey, value);
        }

        /// <summary>
        /// Происходит при удержании касанием на кнопке продукта
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> ProductTouchHold
        {
            add => AddHandler(ProductTouchHoldKey, value);
            remove => RemoveHandler(ProductTouchHoldKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> PreviewProductTouchHold
        {
            add => AddPreviewHandler(ProductTouchHoldKey, value);
            remove => RemovePreviewHandler(ProductTouchHoldKey, value);
        }

        /// <summary>
        /// Происходит при выборе страницы в меню быстрого доступа
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuPageModel>> FastMenuPageSelected
        {
            add => AddHandler(FastMenuPageSelectedKey, value);
            remove => RemoveHandler(FastMenuPageSelectedKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuPageModel>> PreviewFastMenuPageSelected
        {
            add => AddPreviewHandler(FastMenuPageSelectedKey, value);
            remove => RemovePreviewHandler(FastMenuPageSelectedKey, value);
        }

        /// <summary>
        /// Происходит при выборе продукта, у которого нет группы
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> FastMenuProductSelected
        {
            // The FastMenuProduct events carry the same IProductModel as the ProductSelected
            // family, but use separate keys. Handlers of the general product events are not called
            // for fast menu items.
            add => AddHandler(FastMenuProductSelectedKey, value);
            remove => RemoveHandler(FastMenuProductSelectedKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> PreviewFastMenuProductSelected
        {
            add => AddPreviewHandler(FastMenuProductSelectedKey, value);
            remove => RemovePreviewHandler(FastMenuProductSelectedKey, value);
        }

        /// <summary>
        /// Происходит при удержании мышью на продукте, у которого нет группы
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> FastMenuProductMouseHold
        {
            add => AddHandler(FastMenuProductMouseHoldKey, value);
            remove => RemoveHandler(FastMenuProductMouseHoldKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> PreviewFastMenuProductMouseHold
        {
            add => AddPreviewHandler(FastMenuProductMouseHoldKey, value);
            remove => RemovePreviewHandler(FastMenuProductMouseHoldKey, value);
        }

        /// <summary>
        /// Происходит при удержании касанием на продукте, у которого нет группы
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> FastMenuProductTouchHold
        {
            add => AddHandler(FastMenuProductTouchHoldKey, value);
            remove => RemoveHandler(FastMenuProductTouchHoldKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>> PreviewFastMenuProductTouchHold
        {
            add => AddPreviewHandler(FastMenuProductTouchHoldKey, value);
            remove => RemovePreviewHandler(FastMenuProductTouchHoldKey, value);
        }

        /// <summary>
        /// Происходит при выборе продукта FreeProductSelected
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>> FreeProductSelected
        {
            // The free product and the loyalty item events share ILoyaltyActionWithProductModel.
            // The key decides which subscribers are called.
            add => AddHandler(FreeProductSelectedKey, value);
            remove => RemoveHandler(FreeProductSelectedKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>> PreviewFreeProductSelected
        {
            add => AddPreviewHandler(FreeProductSelectedKey, value);
            remove => RemovePreviewHandler(FreeProductSelectedKey, value);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов, у которой нет быстрого меню
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuItemProductGroupModel>> FastMenuProductGroupSelected
        {
            // This event carries IFastMenuItemProductGroupModel, not IProductGroupModel as
            // DrillDown does. A handler written for one of them cannot be attached to the other.
            add => AddHandler(FastMenuProductGroupSelectedKey, value);
            remove => RemoveHandler(FastMenuProductGroupSelectedKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuItemProductGroupModel>> PreviewFastMenuProductGroupSelected
        {
            add => AddPreviewHandler(FastMenuProductGroupSelectedKey, value);
            remove => RemovePreviewHandler(FastMenuProductGroupSelectedKey, value);
        }

        /// <summary>
        /// Происходит при выборе продукта в качестве действия
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>> LoyaltyActionWithProductItemSelected
        {
            add => AddHandler(LoyaltyActionWithProductItemSelectedKey, value);
            remove => RemoveHandler(LoyaltyActionWithProductItemSelectedKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>> PreviewLoyaltyActionWithProductItemSelected
        {
            add => AddPreviewHandler(LoyaltyActionWithProductItemSelectedKey, value);
            remove => RemovePreviewHandler(LoyaltyActionWithProductItemSelectedKey, value);
        }

        /// <summary>
        /// Происходит при удержании мышью продукта в действии
        /// </summary>
        public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>> LoyaltyActionWithProductItemMouseHold
        {
            add => AddHandler(LoyaltyActionWithProductItemMouseHoldKey, value);
            remove => RemoveHandler(LoyaltyActionWithProductItemMouseHoldKey, value);
        }

        internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>> PreviewLoyaltyActionWithProductItemMouseHold
        {
            add => AddPreviewHandler(LoyaltyActionWithProductItemMouseHoldKey, value);
            remove => RemovePreviewHandler(LoyaltyActionWithProductItemMouseHoldKey, value);
        }

        #endregion Events definitions

        #region Service members

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё
        /// </summary>
        public static void OnDrillDown(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductGroupModel e)
        {
            // A bare group model is wrapped in a new ModelEventArgs on every call, so each raise
            // gets its own args object. The key picks the handler list and the string names the
            // event, so both must match when events are renamed or copied.
            RaiseEvent(DrillDownKey, "DrillDown", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductGroupModel>(e));
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё
        /// </summary>
        public static void OnDrillDown(object sender, System.Windows.RoutedEventArgs e)
        {
            // This overload does not wrap a model itself: it forwards WPF routed args unchanged,
            // and the type argument names the model interface that RaiseRoutedEvent works with for
            // DrillDown. Keep that type argument the same as in the DrillDown event declaration,
            // or the two will disagree on what the event carries.
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductGroupModel>(DrillDownKey, "DrillDown", sender, e);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё
        /// </summary>
        public static void OnDrillDown(object sender)
        {
            // Raising with no model passes the shared RoutedEventArgsEmpty instance instead of a
            // ModelEventArgs. Handlers of this event are typed for ModelEventArgs, so they must
            // not assume they always get a model.
            RaiseEvent(DrillDownKey, "DrillDown", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё в меню лояльности
        /// </summary>
        public static void OnDrillDownInLoyaltyActionGroup(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel e)
        {
            // The model is wrapped before it is raised, the same way as in OnDrillDown. The string
            // must equal the event name, "DrillDownInLoyaltyActionGroup".
            RaiseEvent(DrillDownInLoyaltyActionGroupKey, "DrillDownInLoyaltyActionGroup", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel>(e));
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё в меню лояльности
        /// </summary>
        public static void OnDrillDownInLoyaltyActionGroup(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel>(DrillDownInLoyaltyActionGroupKey, "DrillDownInLoyaltyActionGroup", sender, e);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё в меню лояльности
        /// </summary>
        public static void OnDrillDownInLoyaltyActionGroup(object sender)
        {
            RaiseEvent(DrillDownInLoyaltyActionGroupKey, "DrillDownInLoyaltyActionGroup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё в меню лояльности
        /// </summary>
        public static void OnDrillDownInLoyaltyActionComboGroup(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel e)
        {
            // This raises under the combo key, so subscribers of DrillDownInLoyaltyActionGroup are
            // not called.
            RaiseEvent(DrillDownInLoyaltyActionComboGroupKey, "DrillDownInLoyaltyActionComboGroup", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel>(e));
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё в меню лояльности
        /// </summary>
        public static void OnDrillDownInLoyaltyActionComboGroup(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionGroupModel>(DrillDownInLoyaltyActionComboGroupKey, "DrillDownInLoyaltyActionComboGroup", sender, e);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов для перехода в неё в меню лояльности
        /// </summary>
        public static void OnDrillDownInLoyaltyActionComboGroup(object sender)
        {
            RaiseEvent(DrillDownInLoyaltyActionComboGroupKey, "DrillDownInLoyaltyActionComboGroup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе продукта
        /// </summary>
        public static void OnProductSelected(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel e)
        {
            // A new args object is created for each selection. Handlers that keep the args keep
            // only the model for that one raise.
            RaiseEvent(ProductSelectedKey, "ProductSelected", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(e));
        }

        /// <summary>
        /// Происходит при выборе продукта
        /// </summary>
        public static void OnProductSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(ProductSelectedKey, "ProductSelected", sender, e);
        }

        /// <summary>
        /// Происходит при выборе продукта
        /// </summary>
        public static void OnProductSelected(object sender)
        {
            // Without a model, handlers get RoutedEventArgsEmpty, so they need to check the args
            // type before they read a model.
            RaiseEvent(ProductSelectedKey, "ProductSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при удержании мышью на кнопке продукта
        /// </summary>
        public static void OnProductMouseHold(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel e)
        {
            RaiseEvent(ProductMouseHoldKey, "ProductMouseHold", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(e));
        }

        /// <summary>
        /// Происходит при удержании мышью на кнопке продукта
        /// </summary>
        public static void OnProductMouseHold(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(ProductMouseHoldKey, "ProductMouseHold", sender, e);
        }

        /// <summary>
        /// Происходит при удержании мышью на кнопке продукта
        /// </summary>
        public static void OnProductMouseHold(object sender)
        {
            RaiseEvent(ProductMouseHoldKey, "ProductMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при удержании касанием на кнопке продукта
        /// </summary>
        public static void OnProductTouchHold(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel e)
        {
            RaiseEvent(ProductTouchHoldKey, "ProductTouchHold", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(e));
        }

        /// <summary>
        /// Происходит при удержании касанием на кнопке продукта
        /// </summary>
        public static void OnProductTouchHold(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(ProductTouchHoldKey, "ProductTouchHold", sender, e);
        }

        /// <summary>
        /// Происходит при удержании касанием на кнопке продукта
        /// </summary>
        public static void OnProductTouchHold(object sender)
        {
            RaiseEvent(ProductTouchHoldKey, "ProductTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе страницы в меню быстрого доступа
        /// </summary>
        public static void OnFastMenuPageSelected(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuPageModel e)
        {
            // Page selection wraps IFastMenuPageModel. The key and the name string belong to
            // FastMenuPageSelected only.
            RaiseEvent(FastMenuPageSelectedKey, "FastMenuPageSelected", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuPageModel>(e));
        }

        /// <summary>
        /// Происходит при выборе страницы в меню быстрого доступа
        /// </summary>
        public static void OnFastMenuPageSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuPageModel>(FastMenuPageSelectedKey, "FastMenuPageSelected", sender, e);
        }

        /// <summary>
        /// Происходит при выборе страницы в меню быстрого доступа
        /// </summary>
        public static void OnFastMenuPageSelected(object sender)
        {
            RaiseEvent(FastMenuPageSelectedKey, "FastMenuPageSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе продукта, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductSelected(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel e)
        {
            RaiseEvent(FastMenuProductSelectedKey, "FastMenuProductSelected", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(e));
        }

        /// <summary>
        /// Происходит при выборе продукта, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(FastMenuProductSelectedKey, "FastMenuProductSelected", sender, e);
        }

        /// <summary>
        /// Происходит при выборе продукта, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductSelected(object sender)
        {
            RaiseEvent(FastMenuProductSelectedKey, "FastMenuProductSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при удержании мышью на продукте, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductMouseHold(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel e)
        {
            RaiseEvent(FastMenuProductMouseHoldKey, "FastMenuProductMouseHold", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(e));
        }

        /// <summary>
        /// Происходит при удержании мышью на продукте, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductMouseHold(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(FastMenuProductMouseHoldKey, "FastMenuProductMouseHold", sender, e);
        }

        /// <summary>
        /// Происходит при удержании мышью на продукте, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductMouseHold(object sender)
        {
            RaiseEvent(FastMenuProductMouseHoldKey, "FastMenuProductMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при удержании касанием на продукте, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductTouchHold(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel e)
        {
            RaiseEvent(FastMenuProductTouchHoldKey, "FastMenuProductTouchHold", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(e));
        }

        /// <summary>
        /// Происходит при удержании касанием на продукте, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductTouchHold(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.IProductModel>(FastMenuProductTouchHoldKey, "FastMenuProductTouchHold", sender, e);
        }

        /// <summary>
        /// Происходит при удержании касанием на продукте, у которого нет группы
        /// </summary>
        public static void OnFastMenuProductTouchHold(object sender)
        {
            RaiseEvent(FastMenuProductTouchHoldKey, "FastMenuProductTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе продукта FreeProductSelected
        /// </summary>
        public static void OnFreeProductSelected(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel e)
        {
            // The free product raise wraps the loyalty product model, not IProductModel.
            RaiseEvent(FreeProductSelectedKey, "FreeProductSelected", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>(e));
        }

        /// <summary>
        /// Происходит при выборе продукта FreeProductSelected
        /// </summary>
        public static void OnFreeProductSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>(FreeProductSelectedKey, "FreeProductSelected", sender, e);
        }

        /// <summary>
        /// Происходит при выборе продукта FreeProductSelected
        /// </summary>
        public static void OnFreeProductSelected(object sender)
        {
            RaiseEvent(FreeProductSelectedKey, "FreeProductSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов, у которой нет быстрого меню
        /// </summary>
        public static void OnFastMenuProductGroupSelected(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuItemProductGroupModel e)
        {
            // The group model is wrapped as IFastMenuItemProductGroupModel, which matches the type
            // of the event declaration.
            RaiseEvent(FastMenuProductGroupSelectedKey, "FastMenuProductGroupSelected", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuItemProductGroupModel>(e));
        }

        /// <summary>
        /// Происходит при выборе группы продуктов, у которой нет быстрого меню
        /// </summary>
        public static void OnFastMenuProductGroupSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus.IFastMenuItemProductGroupModel>(FastMenuProductGroupSelectedKey, "FastMenuProductGroupSelected", sender, e);
        }

        /// <summary>
        /// Происходит при выборе группы продуктов, у которой нет быстрого меню
        /// </summary>
        public static void OnFastMenuProductGroupSelected(object sender)
        {
            RaiseEvent(FastMenuProductGroupSelectedKey, "FastMenuProductGroupSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе продукта в качестве действия
        /// </summary>
        public static void OnLoyaltyActionWithProductItemSelected(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel e)
        {
            // The loyalty item selection uses its own key, separate from the free product event,
            // even though the model type is the same.
            RaiseEvent(LoyaltyActionWithProductItemSelectedKey, "LoyaltyActionWithProductItemSelected", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>(e));
        }

        /// <summary>
        /// Происходит при выборе продукта в качестве действия
        /// </summary>
        public static void OnLoyaltyActionWithProductItemSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>(LoyaltyActionWithProductItemSelectedKey, "LoyaltyActionWithProductItemSelected", sender, e);
        }

        /// <summary>
        /// Происходит при выборе продукта в качестве действия
        /// </summary>
        public static void OnLoyaltyActionWithProductItemSelected(object sender)
        {
            RaiseEvent(LoyaltyActionWithProductItemSelectedKey, "LoyaltyActionWithProductItemSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при удержании мышью продукта в действии
        /// </summary>
        public static void OnLoyaltyActionWithProductItemMouseHold(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel e)
        {
            RaiseEvent(LoyaltyActionWithProductItemMouseHoldKey, "LoyaltyActionWithProductItemMouseHold", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>(e));
        }

        /// <summary>
        /// Происходит при удержании мышью продукта в действии
        /// </summary>
        public static void OnLoyaltyActionWithProductItemMouseHold(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>(LoyaltyActionWithProductItemMouseHoldKey, "LoyaltyActionWithProductItemMouseHold", sender, e);
        }

        /// <summary>
        /// Происходит при удержании мышью продукта в действии
        /// </summary>
        public static void OnLoyaltyActionWithProductItemMouseHold(object sender)
        {
            RaiseEvent(LoyaltyActionWithProductItemMouseHoldKey, "LoyaltyActionWithProductItemMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при удержании касанием продукта в действии
        /// </summary>
        public static void OnLoyaltyActionWithProductItemTouchHold(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel e)
        {
            // The touch hold raise uses LoyaltyActionWithProductItemTouchHoldKey and the matching
            // name string. The model is wrapped the same way as in the mouse hold variant.
            RaiseEvent(LoyaltyActionWithProductItemTouchHoldKey, "LoyaltyActionWithProductItemTouchHold", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>(e));
        }

        /// <summary>
        /// Происходит при удержании касанием продукта в действии
        /// </summary>
        public static void OnLoyaltyActionWithProductItemTouchHold(object sender, System.Windows.RoutedEventArgs e)
        {
            // Routed args are passed through unchanged, with the loyalty product model interface
            // as the type argument.
            RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu.ILoyaltyActionWithProductModel>(LoyaltyActionWithProductItemTouchHoldKey, "LoyaltyActionWithProductItemTouchHold", sender, e);
        }

        #endregion Service members
    }

    #endregion Generated code
}
