/*
 * Declares static menu-navigation events and the methods that raise them, all keyed through shared
 * helpers instead of backing fields. Each event's public add/remove go to AddHandler/RemoveHandler
 * under its own key, and an internal Preview twin registers under that same key through
 * AddPreviewHandler/RemovePreviewHandler. Raising goes through static On... methods, up to three
 * overloads per event: a model overload that wraps the model in ModelEventArgs<T> and calls
 * RaiseEvent, a RoutedEventArgs overload that forwards to RaiseRoutedEvent<T> (or RaiseEvent when
 * the event has no model), and a sender-only overload that passes the shared RoutedEventArgsEmpty.
 * Every raise passes both the key and the event's name from nameof, so key, name and event member
 * must stay paired when an entry is copied or renamed. Subscribers and raisers never reference
 * each other; they meet only through these keyed helpers.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        /// <summary>
        /// Public subscription point whose handlers receive the menu model as
        /// ModelEventArgs&lt;IMenuModel&gt;; the accessors keep no state of their own, since
        /// storage belongs to the keyed handler store.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IMenuModel>> FastFindProduct
        {
            add => AddHandler(FastFindProductKey, value);
            remove => RemoveHandler(FastFindProductKey, value);
        }
        /// <summary>
        /// Preview twin of FastFindProduct under the same key; being internal, it can be subscribed
        /// only from inside this assembly, while the public event is open to all callers.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IMenuModel>> PreviewFastFindProduct
        {
            add => AddPreviewHandler(FastFindProductKey, value);
            remove => RemovePreviewHandler(FastFindProductKey, value);
        }


        /// <summary>
        /// Model overload: wraps the dynamic-region model in a new
        /// ModelEventArgs&lt;IDynamicRegionModel&gt; before raising. For example,
        /// OnOpenAdvancedProductFind(view, region) becomes RaiseEvent(OpenAdvancedProductFindKey,
        /// "OpenAdvancedProductFind", view, new ModelEventArgs&lt;IDynamicRegionModel&gt;(region)).
        /// Nothing here checks the model for null; it is wrapped as given.
        /// </summary>
        public static void OnOpenAdvancedProductFind(object sender, IDynamicRegionModel e)
        {
            RaiseEvent(OpenAdvancedProductFindKey, nameof(OpenAdvancedProductFind), sender, new ModelEventArgs<IDynamicRegionModel>(e));
        }

        /// <summary>
        /// Its (object, RoutedEventArgs) signature matches WPF's RoutedEventHandler, so it can be
        /// attached as one. The args are not wrapped here; they go unchanged to RaiseRoutedEvent
        /// with IDynamicRegionModel as the type argument, which leaves any handling of the model
        /// type to that helper.
        /// </summary>
        public static void OnOpenAdvancedProductFind(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IDynamicRegionModel>(OpenAdvancedProductFindKey, nameof(OpenAdvancedProductFind), sender, e);
        }

        /// <summary>
        /// Sender-only overload: raises through plain RaiseEvent with the shared
        /// RoutedEventArgsEmpty and supplies no model of its own, unlike the model overload above.
        /// </summary>
        public static void OnOpenAdvancedProductFind(object sender)
        {
            RaiseEvent(OpenAdvancedProductFindKey, nameof(OpenAdvancedProductFind), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers are typed for ModelEventArgs&lt;IDynamicRegionModel&gt;; this event, its
        /// preview twin and all three raise overloads above share OpenAdvancedProductFindKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDynamicRegionModel>> OpenAdvancedProductFind
        {
            add => AddHandler(OpenAdvancedProductFindKey, value);
            remove => RemoveHandler(OpenAdvancedProductFindKey, value);
        }
        /// <summary>
        /// Preview registration under the same key as OpenAdvancedProductFind; if either key
        /// reference changes, the other must change with it or the two lists stop belonging to one
        /// event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDynamicRegionModel>> PreviewOpenAdvancedProductFind
        {
            add => AddPreviewHandler(OpenAdvancedProductFindKey, value);
            remove => RemovePreviewHandler(OpenAdvancedProductFindKey, value);
        }
              
        /// <summary>
        /// MenuHome carries no model, so its routed overload calls plain RaiseEvent with the
        /// caller's args as they are instead of RaiseRoutedEvent.
        /// </summary>
        public static void OnMenuHome(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MenuHomeKey, nameof(MenuHome), sender, e);
        }

        /// <summary>
        /// Same raise with the shared RoutedEventArgsEmpty, for callers that have no routed args to
        /// pass on.
        /// </summary>
        public static void OnMenuHome(object sender)
        {
            RaiseEvent(MenuHomeKey, nameof(MenuHome), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers are typed EventHandler&lt;RoutedEventArgs&gt;, which matches what both MenuHome
        /// raise overloads pass.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MenuHome
        {
            add => AddHandler(MenuHomeKey, value);
            remove => RemoveHandler(MenuHomeKey, value);
        }
        /// <summary>
        /// Internal preview list for MenuHomeKey, reachable only from this assembly.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMenuHome
        {
            add => AddPreviewHandler(MenuHomeKey, value);
            remove => RemovePreviewHandler(MenuHomeKey, value);
        }
        
        /// <summary>
        /// Like MenuHome, DrillUp has no model overload; the routed args pass straight to
        /// RaiseEvent under DrillUpKey.
        /// </summary>
        public static void OnDrillUp(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DrillUpKey, nameof(DrillUp), sender, e);
        }

        /// <summary>
        /// Sender-only form, using RoutedEventArgsEmpty in place of caller-supplied args.
        /// </summary>
        public static void OnDrillUp(object sender)
        {
            RaiseEvent(DrillUpKey, nameof(DrillUp), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public DrillUp handlers receive plain RoutedEventArgs rather than a model wrapper.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DrillUp
        {
            add => AddHandler(DrillUpKey, value);
            remove => RemoveHandler(DrillUpKey, value);
        }
        /// <summary>
        /// Preview twin of DrillUp, sharing DrillUpKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDrillUp
        {
            add => AddPreviewHandler(DrillUpKey, value);
            remove => RemovePreviewHandler(DrillUpKey, value);
        }

        /// <summary>
        /// Raises ShowCombos with the caller's args; the name comes from nameof, so renaming the
        /// event also renames the string passed to RaiseEvent.
        /// </summary>
        public static void OnShowCombos(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowCombosKey, nameof(ShowCombos), sender, e);
        }

        /// <summary>
        /// Sender-only form of ShowCombos, passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowCombos(object sender)
        {
            RaiseEvent(ShowCombosKey, nameof(ShowCombos), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// ShowCombos carries no model, so handlers take EventHandler&lt;RoutedEventArgs&gt;.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCombos
        {
            add => AddHandler(ShowCombosKey, value);
            remove => RemoveHandler(ShowCombosKey, value);
        }
        /// <summary>
        /// Preview registration for ShowCombosKey, internal to this assembly.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCombos
        {
            add => AddPreviewHandler(ShowCombosKey, value);
            remove => RemovePreviewHandler(ShowCombosKey, value);
        }

        /// <summary>
        /// Model-free raise of ShowLoyaltyActionsMenu; args go to RaiseEvent unchanged.
        /// </summary>
        public static void OnShowLoyaltyActionsMenu(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowLoyaltyActionsMenuKey, nameof(ShowLoyaltyActionsMenu), sender, e);
        }

        /// <summary>
        /// Sender-only form, using RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowLoyaltyActionsMenu(object sender)
        {
            RaiseEvent(ShowLoyaltyActionsMenuKey, nameof(ShowLoyaltyActionsMenu), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public handlers for ShowLoyaltyActionsMenuKey, typed for plain RoutedEventArgs.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowLoyaltyActionsMenu
        {
            add => AddHandler(ShowLoyaltyActionsMenuKey, value);
            remove => RemoveHandler(ShowLoyaltyActionsMenuKey, value);
        }
        /// <summary>
        /// Preview twin under ShowLoyaltyActionsMenuKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowLoyaltyActionsMenu
        {
            add => AddPreviewHandler(ShowLoyaltyActionsMenuKey, value);
            remove => RemovePreviewHandler(ShowLoyaltyActionsMenuKey, value);
        }

        /// <summary>
        /// Model overload for product-group drill-down: OnDrillDown(sender, group) builds new
        /// ModelEventArgs&lt;IProductGroupModel&gt;(group) and calls RaiseEvent(DrillDownKey,
        /// "DrillDown", sender, args).
        /// </summary>
        public static void OnDrillDown(object sender, IProductGroupModel e)
        {
            RaiseEvent(DrillDownKey, nameof(DrillDown), sender, new ModelEventArgs<IProductGroupModel>(e));
        }

        /// <summary>
        /// Routed form: the args go unchanged to RaiseRoutedEvent with IProductGroupModel as type
        /// argument.
        /// </summary>
        public static void OnDrillDown(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductGroupModel>(DrillDownKey, nameof(DrillDown), sender, e);
        }

        /// <summary>
        /// Sender-only form; it passes RoutedEventArgsEmpty, not a group model, even though
        /// DrillDown handlers are typed for ModelEventArgs&lt;IProductGroupModel&gt;.
        /// </summary>
        public static void OnDrillDown(object sender)
        {
            RaiseEvent(DrillDownKey, nameof(DrillDown), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive the product group wrapped in ModelEventArgs&lt;IProductGroupModel&gt;,
        /// under DrillDownKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductGroupModel>> DrillDown
        {
            add => AddHandler(DrillDownKey, value);
            remove => RemoveHandler(DrillDownKey, value);
        }
        /// <summary>
        /// Preview twin of DrillDown, sharing DrillDownKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductGroupModel>> PreviewDrillDown
        {
            add => AddPreviewHandler(DrillDownKey, value);
            remove => RemovePreviewHandler(DrillDownKey, value);
        }
        
        /// <summary>
        /// Loyalty-action groups raise under DrillDownInLoyaltyActionGroupKey, a key separate from
        /// DrillDownKey, with the group wrapped in ModelEventArgs&lt;ILoyaltyActionGroupModel&gt;.
        /// </summary>
        public static void OnDrillDownInLoyaltyActionGroup(object sender, ILoyaltyActionGroupModel e)
        {
            RaiseEvent(DrillDownInLoyaltyActionGroupKey, nameof(DrillDownInLoyaltyActionGroup), sender, new ModelEventArgs<ILoyaltyActionGroupModel>(e));
        }

        /// <summary>
        /// Routed form, forwarding the args to RaiseRoutedEvent with ILoyaltyActionGroupModel as
        /// type argument.
        /// </summary>
        public static void OnDrillDownInLoyaltyActionGroup(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ILoyaltyActionGroupModel>(DrillDownInLoyaltyActionGroupKey, nameof(DrillDownInLoyaltyActionGroup), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty instead of a group.
        /// </summary>
        public static void OnDrillDownInLoyaltyActionGroup(object sender)
        {
            RaiseEvent(DrillDownInLoyaltyActionGroupKey, nameof(DrillDownInLoyaltyActionGroup), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive the loyalty-action group model under its own key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ILoyaltyActionGroupModel>> DrillDownInLoyaltyActionGroup
        {
            add => AddHandler(DrillDownInLoyaltyActionGroupKey, value);
            remove => RemoveHandler(DrillDownInLoyaltyActionGroupKey, value);
        }
        /// <summary>
        /// Preview twin sharing DrillDownInLoyaltyActionGroupKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ILoyaltyActionGroupModel>> PreviewDrillDownInLoyaltyActionGroup
        {
            add => AddPreviewHandler(DrillDownInLoyaltyActionGroupKey, value);
            remove => RemovePreviewHandler(DrillDownInLoyaltyActionGroupKey, value);
        }
        
        /// <summary>
        /// Takes the same ILoyaltyActionGroupModel as DrillDownInLoyaltyActionGroup but raises
        /// under a different key and name, so which method a caller picks decides which event's
        /// handlers are addressed.
        /// </summary>
        public static void OnDrillDownInLoyaltyActionComboGroup(object sender, ILoyaltyActionGroupModel e)
        {
            RaiseEvent(DrillDownInLoyaltyActionComboGroupKey, nameof(DrillDownInLoyaltyActionComboGroup), sender, new ModelEventArgs<ILoyaltyActionGroupModel>(e));
        }

        /// <summary>
        /// Routed form for the combo-group drill-down, typed as ILoyaltyActionGroupModel.
        /// </summary>
        public static void OnDrillDownInLoyaltyActionComboGroup(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ILoyaltyActionGroupModel>(DrillDownInLoyaltyActionComboGroupKey, nameof(DrillDownInLoyaltyActionComboGroup), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnDrillDownInLoyaltyActionComboGroup(object sender)
        {
            RaiseEvent(DrillDownInLoyaltyActionComboGroupKey, nameof(DrillDownInLoyaltyActionComboGroup), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers share the model type of DrillDownInLoyaltyActionGroup but are stored under
        /// DrillDownInLoyaltyActionComboGroupKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ILoyaltyActionGroupModel>> DrillDownInLoyaltyActionComboGroup
        {
            add => AddHandler(DrillDownInLoyaltyActionComboGroupKey, value);
            remove => RemoveHandler(DrillDownInLoyaltyActionComboGroupKey, value);
        }
        /// <summary>
        /// Preview twin under the combo-group key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ILoyaltyActionGroupModel>> PreviewDrillDownInLoyaltyActionComboGroup
        {
            add => AddPreviewHandler(DrillDownInLoyaltyActionComboGroupKey, value);
            remove => RemovePreviewHandler(DrillDownInLoyaltyActionComboGroupKey, value);
        }
              
        /// <summary>
        /// Wraps the selected product in ModelEventArgs&lt;IProductModel&gt; and raises under
        /// ProductSelectedKey.
        /// </summary>
        public static void OnProductSelected(object sender, IProductModel e)
        {
            RaiseEvent(ProductSelectedKey, nameof(ProductSelected), sender, new ModelEventArgs<IProductModel>(e));
        }

        /// <summary>
        /// Routed form, typed as IProductModel for RaiseRoutedEvent.
        /// </summary>
        public static void OnProductSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductModel>(ProductSelectedKey, nameof(ProductSelected), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty and no product.
        /// </summary>
        public static void OnProductSelected(object sender)
        {
            RaiseEvent(ProductSelectedKey, nameof(ProductSelected), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public handlers for ProductSelectedKey, typed for ModelEventArgs&lt;IProductModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> ProductSelected
        {
            add => AddHandler(ProductSelectedKey, value);
            remove => RemoveHandler(ProductSelectedKey, value);
        }
        /// <summary>
        /// Preview twin sharing ProductSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewProductSelected
        {
            add => AddPreviewHandler(ProductSelectedKey, value);
            remove => RemovePreviewHandler(ProductSelectedKey, value);
        }
        
        /// <summary>
        /// Mouse hold and touch hold are separate events with separate keys even though both carry
        /// an IProductModel; this one uses ProductMouseHoldKey.
        /// </summary>
        public static void OnProductMouseHold(object sender, IProductModel e)
        {
            RaiseEvent(ProductMouseHoldKey, nameof(ProductMouseHold), sender, new ModelEventArgs<IProductModel>(e));
        }

        /// <summary>
        /// Routed form of the mouse-hold raise.
        /// </summary>
        public static void OnProductMouseHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductModel>(ProductMouseHoldKey, nameof(ProductMouseHold), sender, e);
        }

        /// <summary>
        /// Sender-only form, using RoutedEventArgsEmpty.
        /// </summary>
        public static void OnProductMouseHold(object sender)
        {
            RaiseEvent(ProductMouseHoldKey, nameof(ProductMouseHold), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for ProductMouseHoldKey, receiving the held product.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> ProductMouseHold
        {
            add => AddHandler(ProductMouseHoldKey, value);
            remove => RemoveHandler(ProductMouseHoldKey, value);
        }
        /// <summary>
        /// Preview twin sharing ProductMouseHoldKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewProductMouseHold
        {
            add => AddPreviewHandler(ProductMouseHoldKey, value);
            remove => RemovePreviewHandler(ProductMouseHoldKey, value);
        }
        
        /// <summary>
        /// Touch counterpart of ProductMouseHold, raised under ProductTouchHoldKey with the product
        /// wrapped in ModelEventArgs.
        /// </summary>
        public static void OnProductTouchHold(object sender, IProductModel e)
        {
            RaiseEvent(ProductTouchHoldKey, nameof(ProductTouchHold), sender, new ModelEventArgs<IProductModel>(e));
        }

        /// <summary>
        /// Routed form, typed as IProductModel.
        /// </summary>
        public static void OnProductTouchHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductModel>(ProductTouchHoldKey, nameof(ProductTouchHold), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnProductTouchHold(object sender)
        {
            RaiseEvent(ProductTouchHoldKey, nameof(ProductTouchHold), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for ProductTouchHoldKey; subscribing here does not register for mouse holds.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> ProductTouchHold
        {
            add => AddHandler(ProductTouchHoldKey, value);
            remove => RemoveHandler(ProductTouchHoldKey, value);
        }
        /// <summary>
        /// Preview twin sharing ProductTouchHoldKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewProductTouchHold
        {
            add => AddPreviewHandler(ProductTouchHoldKey, value);
            remove => RemovePreviewHandler(ProductTouchHoldKey, value);
        }
                
        /// <summary>
        /// Wraps the chosen fast-menu page in ModelEventArgs&lt;IFastMenuPageModel&gt; and raises
        /// under FastMenuPageSelectedKey.
        /// </summary>
        public static void OnFastMenuPageSelected(object sender, IFastMenuPageModel e)
        {
            RaiseEvent(FastMenuPageSelectedKey, nameof(FastMenuPageSelected), sender, new ModelEventArgs<IFastMenuPageModel>(e));
        }

        /// <summary>
        /// Routed form, typed as IFastMenuPageModel.
        /// </summary>
        public static void OnFastMenuPageSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IFastMenuPageModel>(FastMenuPageSelectedKey, nameof(FastMenuPageSelected), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty and no page.
        /// </summary>
        public static void OnFastMenuPageSelected(object sender)
        {
            RaiseEvent(FastMenuPageSelectedKey, nameof(FastMenuPageSelected), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive the page model under FastMenuPageSelectedKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IFastMenuPageModel>> FastMenuPageSelected
        {
            add => AddHandler(FastMenuPageSelectedKey, value);
            remove => RemoveHandler(FastMenuPageSelectedKey, value);
        }
        /// <summary>
        /// Preview twin sharing FastMenuPageSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IFastMenuPageModel>> PreviewFastMenuPageSelected
        {
            add => AddPreviewHandler(FastMenuPageSelectedKey, value);
            remove => RemovePreviewHandler(FastMenuPageSelectedKey, value);
        }
        
        /// <summary>
        /// Carries the same IProductModel as ProductSelected but raises under
        /// FastMenuProductSelectedKey, so the two selections reach different handler lists.
        /// </summary>
        public static void OnFastMenuProductSelected(object sender, IProductModel e)
        {
            RaiseEvent(FastMenuProductSelectedKey, nameof(FastMenuProductSelected), sender, new ModelEventArgs<IProductModel>(e));
        }

        /// <summary>
        /// Routed form of the fast-menu product selection.
        /// </summary>
        public static void OnFastMenuProductSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductModel>(FastMenuProductSelectedKey, nameof(FastMenuProductSelected), sender, e);
        }

        /// <summary>
        /// Sender-only form, using RoutedEventArgsEmpty.
        /// </summary>
        public static void OnFastMenuProductSelected(object sender)
        {
            RaiseEvent(FastMenuProductSelectedKey, nameof(FastMenuProductSelected), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for FastMenuProductSelectedKey, typed for ModelEventArgs&lt;IProductModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> FastMenuProductSelected
        {
            add => AddHandler(FastMenuProductSelectedKey, value);
            remove => RemoveHandler(FastMenuProductSelectedKey, value);
        }
        /// <summary>
        /// Preview twin sharing FastMenuProductSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewFastMenuProductSelected
        {
            add => AddPreviewHandler(FastMenuProductSelectedKey, value);
            remove => RemovePreviewHandler(FastMenuProductSelectedKey, value);
        }
        
        /// <summary>
        /// Fast-menu mouse hold, raised under its own key and kept apart from ProductMouseHold.
        /// </summary>
        public static void OnFastMenuProductMouseHold(object sender, IProductModel e)
        {
            RaiseEvent(FastMenuProductMouseHoldKey, nameof(FastMenuProductMouseHold), sender, new ModelEventArgs<IProductModel>(e));
        }

        /// <summary>
        /// Routed form, typed as IProductModel.
        /// </summary>
        public static void OnFastMenuProductMouseHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductModel>(FastMenuProductMouseHoldKey, nameof(FastMenuProductMouseHold), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnFastMenuProductMouseHold(object sender)
        {
            RaiseEvent(FastMenuProductMouseHoldKey, nameof(FastMenuProductMouseHold), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for FastMenuProductMouseHoldKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> FastMenuProductMouseHold
        {
            add => AddHandler(FastMenuProductMouseHoldKey, value);
            remove => RemoveHandler(FastMenuProductMouseHoldKey, value);
        }
        /// <summary>
        /// Preview twin sharing FastMenuProductMouseHoldKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewFastMenuProductMouseHold
        {
            add => AddPreviewHandler(FastMenuProductMouseHoldKey, value);
            remove => RemovePreviewHandler(FastMenuProductMouseHoldKey, value);
        }
        
        /// <summary>
        /// Fast-menu touch hold, raised under FastMenuProductTouchHoldKey and kept apart from
        /// ProductTouchHold.
        /// </summary>
        public static void OnFastMenuProductTouchHold(object sender, IProductModel e)
        {
            RaiseEvent(FastMenuProductTouchHoldKey, nameof(FastMenuProductTouchHold), sender, new ModelEventArgs<IProductModel>(e));
        }

        /// <summary>
        /// Routed form, typed as IProductModel.
        /// </summary>
        public static void OnFastMenuProductTouchHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductModel>(FastMenuProductTouchHoldKey, nameof(FastMenuProductTouchHold), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnFastMenuProductTouchHold(object sender)
        {
            RaiseEvent(FastMenuProductTouchHoldKey, nameof(FastMenuProductTouchHold), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for FastMenuProductTouchHoldKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> FastMenuProductTouchHold
        {
            add => AddHandler(FastMenuProductTouchHoldKey, value);
            remove => RemoveHandler(FastMenuProductTouchHoldKey, value);
        }
        /// <summary>
        /// Preview twin sharing FastMenuProductTouchHoldKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewFastMenuProductTouchHold
        {
            add => AddPreviewHandler(FastMenuProductTouchHoldKey, value);
            remove => RemovePreviewHandler(FastMenuProductTouchHoldKey, value);
        }
                
        /// <summary>
        /// Wraps the loyalty action together with its product in
        /// ModelEventArgs&lt;ILoyaltyActionWithProductModel&gt; and raises under
        /// FreeProductSelectedKey.
        /// </summary>
        public static void OnFreeProductSelected(object sender, ILoyaltyActionWithProductModel e)
        {
            RaiseEvent(FreeProductSelectedKey, nameof(FreeProductSelected), sender, new ModelEventArgs<ILoyaltyActionWithProductModel>(e));
        }

        /// <summary>
        /// Routed form, typed as ILoyaltyActionWithProductModel.
        /// </summary>
        public static void OnFreeProductSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ILoyaltyActionWithProductModel>(FreeProductSelectedKey, nameof(FreeProductSelected), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty and no loyalty action.
        /// </summary>
        public static void OnFreeProductSelected(object sender)
        {
            RaiseEvent(FreeProductSelectedKey, nameof(FreeProductSelected), sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive the loyalty action with its product under FreeProductSelectedKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> FreeProductSelected
        {
            add => AddHandler(FreeProductSelectedKey, value);
            remove => RemoveHandler(FreeProductSelectedKey, value);
        }
        /// <summary>
        /// Preview twin sharing FreeProductSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> PreviewFreeProductSelected
        {
            add => AddPreviewHandler(FreeProductSelectedKey, value);
            remove => RemovePreviewHandler(FreeProductSelectedKey, value);
        }
        
        /// <summary>
        /// Wraps the fast-menu product-group item in
        /// ModelEventArgs&lt;IFastMenuItemProductGroupModel&gt; and raises under
        /// FastMenuProductGroupSelectedKey, using nameof(FastMenuProductGroupSelected) as the name.
        /// </summary>
        public static void OnFastMenuProductGroupSelected(object sender, IFastMenuItemProductGroupModel e)
        {
            RaiseEvent(FastMenuProductGroupSelectedKey, nameof(FastMenuProductGroupSelected), sender, new ModelEventArgs<IFastMenuItemProductGroupModel>(e));
        }

        /// <summary>
        /// Routed form, typed as IFastMenuItemProductGroupModel for RaiseRoutedEvent.
        /// </summary>
        public static void OnFastMenuProductGroupSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IFastMenuItemProductGroupModel>(FastMenuProductGroupSelectedKey, nameof(FastMenuProductGroupSelected), sender, e);
        }

        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty under FastMenuProductGroupSelectedKey.
        /// </summary>
        public static void OnFastMenuProductGroupSelected(object sender)
        {
            RaiseEvent(FastMenuProductGroupSelectedKey, nameof(FastMenuProductGroupSelected), sender, RoutedEventArgsEmpty);
        }
    }
}
