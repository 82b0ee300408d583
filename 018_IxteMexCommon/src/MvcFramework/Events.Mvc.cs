/*
 * Declares, for each front-end command here, a public event, an internal Preview event and a group
 * of static On methods that raise the command. Each command is tied to one static key: both events
 * register and unregister handlers under that key, and every On overload passes the same key, plus
 * the command name as a string literal, to RaiseEvent or RaiseRoutedEvent. The overloads differ
 * only in how they produce the arguments object: a model value is wrapped in a new ModelEventArgs,
 * a RoutedEventArgs is passed on or handed to RaiseRoutedEvent, and the sender-only form passes
 * RoutedEventArgsEmpty. The file keeps no state of its own, and handler lists are reached only
 * through the keys.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Egais;
using IxteMex.Common.MVCFramework.ModelInterfaces.ProductStocks;

namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// События фронта
    /// </summary>
    public static partial class Events
    {
        #region CollectBraratroNetDiscountMarketingCampaigns
        
        /// <summary>
        /// Запускает связанную команду CollectBraratroNetDiscountMarketingCampaigns
        /// </summary>
        public static void OnCollectBraratroNetDiscountMarketingCampaigns(object sender, RoutedEventArgs e)
        {
            // This section has no overload that takes the campaigns collection directly, so a
            // RoutedEventArgs caller is the only way to get a typed payload. RaiseRoutedEvent is
            // given DiscountMarketingCampaignsCollection as its type argument, which matches the
            // ModelEventArgs<DiscountMarketingCampaignsCollection> type that the public event
            // declares. The string literal repeats the command name exactly, as in every section
            // of the file.
            RaiseRoutedEvent<DiscountMarketingCampaignsCollection>(CollectBraratroNetDiscountMarketingCampaignsKey, "CollectBraratroNetDiscountMarketingCampaigns", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду CollectBraratroNetDiscountMarketingCampaigns
        /// </summary>
        public static void OnCollectBraratroNetDiscountMarketingCampaigns(object sender)
        {
            // The sender-only form builds no arguments object. It passes the shared
            // RoutedEventArgsEmpty instance to RaiseEvent rather than to RaiseRoutedEvent, so no
            // type argument is involved on this path.
            RaiseEvent(CollectBraratroNetDiscountMarketingCampaignsKey, "CollectBraratroNetDiscountMarketingCampaigns", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду CollectBraratroNetDiscountMarketingCampaigns
		/// </summary>
		public static event EventHandler<ModelEventArgs<DiscountMarketingCampaignsCollection>> CollectBraratroNetDiscountMarketingCampaigns
		{
			// The public event and its Preview counterpart share
			// CollectBraratroNetDiscountMarketingCampaignsKey. Changing the key on one side alone
			// splits them onto different handler lists.
			add { AddHandler<ModelEventArgs<DiscountMarketingCampaignsCollection>>(CollectBraratroNetDiscountMarketingCampaignsKey, value); }
			// The event is declared with explicit add and remove accessors, so the compiler
			// generates no backing delegate field for it. Code inside the class therefore cannot
			// invoke CollectBraratroNetDiscountMarketingCampaigns as a delegate, and raising it
			// goes through the On methods above.
			remove { RemoveHandler(CollectBraratroNetDiscountMarketingCampaignsKey, value); }
		}

		/// <summary>
		/// Because the event is internal, only code in the same assembly can subscribe to the
		/// preview handlers. Outside callers see only the public event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<DiscountMarketingCampaignsCollection>> PreviewCollectBraratroNetDiscountMarketingCampaigns
		{
			add { AddPreviewHandler<ModelEventArgs<DiscountMarketingCampaignsCollection>>(CollectBraratroNetDiscountMarketingCampaignsKey, value); }
			remove { RemovePreviewHandler(CollectBraratroNetDiscountMarketingCampaignsKey, value); }
		}
        #endregion
        #region RefreshCashDrawersList
        
        /// <summary>
        /// Запускает связанную команду RefreshCashDrawersList
        /// </summary>
        public static void OnRefreshCashDrawersList(object sender, RoutedEventArgs e)
        {
            // This command carries no model, and its event is declared with plain RoutedEventArgs.
            // The caller's args object is therefore handed straight to RaiseEvent, and
            // RaiseRoutedEvent with a model type argument is not used.
            RaiseEvent(RefreshCashDrawersListKey, "RefreshCashDrawersList", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду RefreshCashDrawersList
        /// </summary>
        public static void OnRefreshCashDrawersList(object sender)
        {
            // This overload suits call sites that have no event arguments, such as code paths that
            // are not driven by a WPF event. It passes RoutedEventArgsEmpty in place of a fresh
            // object.
            RaiseEvent(RefreshCashDrawersListKey, "RefreshCashDrawersList", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду RefreshCashDrawersList
		/// </summary>
		public static event EventHandler<RoutedEventArgs> RefreshCashDrawersList
		{
			// The type argument given to AddHandler is RoutedEventArgs, the same type as in the
			// event's EventHandler<RoutedEventArgs> signature. The preview accessor below uses
			// that same type.
			add { AddHandler<RoutedEventArgs>(RefreshCashDrawersListKey, value); }
			remove { RemoveHandler(RefreshCashDrawersListKey, value); }
		}

		/// <summary>
		/// The preview event carries the same handler type as the public RefreshCashDrawersList
		/// event and is keyed by RefreshCashDrawersListKey. It is internal, so only this assembly
		/// can add preview handlers.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewRefreshCashDrawersList
		{
			add { AddPreviewHandler<RoutedEventArgs>(RefreshCashDrawersListKey, value); }
			remove { RemovePreviewHandler(RefreshCashDrawersListKey, value); }
		}
        #endregion
        #region CashDrawerToUserBind
        
        /// <summary>
        /// Запускает связанную команду CashDrawerToUserBind
        /// </summary>
        public static void OnCashDrawerToUserBind(object sender, ICashDrawerLinkModel e)
        {
            // In the model overload, the ICashDrawerLinkModel is wrapped in a new
            // ModelEventArgs<ICashDrawerLinkModel> on every call, which matches the handler type
            // of the CashDrawerToUserBind event. A null model is wrapped as it is, because nothing
            // here checks it.
            RaiseEvent(CashDrawerToUserBindKey, "CashDrawerToUserBind", sender, new ModelEventArgs<ICashDrawerLinkModel>(e));
        }
        
        /// <summary>
        /// A call that passes a literal null as the second argument is ambiguous between this
        /// overload and the ICashDrawerLinkModel one, because neither parameter type converts to
        /// the other. Such a call fails to compile, and the caller must cast the null to pick an
        /// overload.
        /// </summary>
        public static void OnCashDrawerToUserBind(object sender, RoutedEventArgs e)
        {
            // RaiseRoutedEvent gets ICashDrawerLinkModel as its type argument, which is the same
            // model type that the model overload wraps by hand. Both routes therefore target
            // ModelEventArgs<ICashDrawerLinkModel> handlers.
            RaiseRoutedEvent<ICashDrawerLinkModel>(CashDrawerToUserBindKey, "CashDrawerToUserBind", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду CashDrawerToUserBind
        /// </summary>
        public static void OnCashDrawerToUserBind(object sender)
        {
            // Unlike the model overload, this one builds no ModelEventArgs: RoutedEventArgsEmpty
            // is passed to RaiseEvent as it is, even though the public event's handlers are
            // declared for ModelEventArgs<ICashDrawerLinkModel>.
            RaiseEvent(CashDrawerToUserBindKey, "CashDrawerToUserBind", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду CashDrawerToUserBind
		/// </summary>
		public static event EventHandler<ModelEventArgs<ICashDrawerLinkModel>> CashDrawerToUserBind
		{
			// The type argument ModelEventArgs<ICashDrawerLinkModel> matches the public event's
			// handler type. Bind and UnBind use the same payload type but different keys, so their
			// handler lists stay separate.
			add { AddHandler<ModelEventArgs<ICashDrawerLinkModel>>(CashDrawerToUserBindKey, value); }
			remove { RemoveHandler(CashDrawerToUserBindKey, value); }
		}

		/// <summary>
		/// Preview subscribers to CashDrawerToUserBind share CashDrawerToUserBindKey with the
		/// public event. They receive the same ModelEventArgs&lt;ICashDrawerLinkModel&gt; payload
		/// type.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<ICashDrawerLinkModel>> PreviewCashDrawerToUserBind
		{
			add { AddPreviewHandler<ModelEventArgs<ICashDrawerLinkModel>>(CashDrawerToUserBindKey, value); }
			remove { RemovePreviewHandler(CashDrawerToUserBindKey, value); }
		}
        #endregion
        #region CashDrawerToUserUnBind
        
        /// <summary>
        /// Запускает связанную команду CashDrawerToUserUnBind
        /// </summary>
        public static void OnCashDrawerToUserUnBind(object sender, ICashDrawerLinkModel e)
        {
            // The same wrapping happens here as for CashDrawerToUserBind, but with
            // CashDrawerToUserUnBindKey. Handlers that subscribed to the bind event are not on
            // this key, even though the model type is identical.
            RaiseEvent(CashDrawerToUserUnBindKey, "CashDrawerToUserUnBind", sender, new ModelEventArgs<ICashDrawerLinkModel>(e));
        }
        
        /// <summary>
        /// As with the bind overloads, passing a bare null here is ambiguous against the
        /// ICashDrawerLinkModel overload, so callers must cast.
        /// </summary>
        public static void OnCashDrawerToUserUnBind(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICashDrawerLinkModel>(CashDrawerToUserUnBindKey, "CashDrawerToUserUnBind", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду CashDrawerToUserUnBind
        /// </summary>
        public static void OnCashDrawerToUserUnBind(object sender)
        {
            // Here RoutedEventArgsEmpty goes to RaiseEvent under CashDrawerToUserUnBindKey with
            // the name "CashDrawerToUserUnBind"; no model is attached on this path.
            RaiseEvent(CashDrawerToUserUnBindKey, "CashDrawerToUserUnBind", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду CashDrawerToUserUnBind
		/// </summary>
		public static event EventHandler<ModelEventArgs<ICashDrawerLinkModel>> CashDrawerToUserUnBind
		{
			// The add and remove accessors both use CashDrawerToUserUnBindKey. The remove side
			// calls the non-generic RemoveHandler, while the add side supplies the handler type
			// explicitly.
			add { AddHandler<ModelEventArgs<ICashDrawerLinkModel>>(CashDrawerToUserUnBindKey, value); }
			remove { RemoveHandler(CashDrawerToUserUnBindKey, value); }
		}

		/// <summary>
		/// This is an internal preview channel for the unbind command, registered under the same
		/// key as the public event above.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<ICashDrawerLinkModel>> PreviewCashDrawerToUserUnBind
		{
			add { AddPreviewHandler<ModelEventArgs<ICashDrawerLinkModel>>(CashDrawerToUserUnBindKey, value); }
			remove { RemovePreviewHandler(CashDrawerToUserUnBindKey, value); }
		}
        #endregion
        #region RecalculateCashDrawer
        
        /// <summary>
        /// Запускает связанную команду RecalculateCashDrawer
        /// </summary>
        public static void OnRecalculateCashDrawer(object sender, IUnbindCashDrawerModel e)
        {
            // RecalculateCashDrawer carries an IUnbindCashDrawerModel, the same model type as
            // PayOutCashDrawer below. Each call wraps the model in a new ModelEventArgs before it
            // is raised under RecalculateCashDrawerKey.
            RaiseEvent(RecalculateCashDrawerKey, "RecalculateCashDrawer", sender, new ModelEventArgs<IUnbindCashDrawerModel>(e));
        }
        
        /// <summary>
        /// The same null ambiguity applies here between this overload and the
        /// IUnbindCashDrawerModel one. A RoutedEventArgs instance binds to this overload and is
        /// forwarded to RaiseRoutedEvent with IUnbindCashDrawerModel as the type argument.
        /// </summary>
        public static void OnRecalculateCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IUnbindCashDrawerModel>(RecalculateCashDrawerKey, "RecalculateCashDrawer", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду RecalculateCashDrawer
        /// </summary>
        public static void OnRecalculateCashDrawer(object sender)
        {
            // The sender-only overload raises RecalculateCashDrawer under its key with
            // RoutedEventArgsEmpty and attaches no IUnbindCashDrawerModel.
            RaiseEvent(RecalculateCashDrawerKey, "RecalculateCashDrawer", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду RecalculateCashDrawer
		/// </summary>
		public static event EventHandler<ModelEventArgs<IUnbindCashDrawerModel>> RecalculateCashDrawer
		{
			// The handler type ModelEventArgs<IUnbindCashDrawerModel> must stay the same in the
			// public accessor, the preview accessor and the model overload's wrapping, or the
			// three stop describing one payload.
			add { AddHandler<ModelEventArgs<IUnbindCashDrawerModel>>(RecalculateCashDrawerKey, value); }
			remove { RemoveHandler(RecalculateCashDrawerKey, value); }
		}

		/// <summary>
		/// The preview counterpart for RecalculateCashDrawer is internal and is keyed by
		/// RecalculateCashDrawerKey.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IUnbindCashDrawerModel>> PreviewRecalculateCashDrawer
		{
			add { AddPreviewHandler<ModelEventArgs<IUnbindCashDrawerModel>>(RecalculateCashDrawerKey, value); }
			remove { RemovePreviewHandler(RecalculateCashDrawerKey, value); }
		}
        #endregion
        #region PayOutCashDrawer
        
        /// <summary>
        /// Запускает связанную команду PayOutCashDrawer
        /// </summary>
        public static void OnPayOutCashDrawer(object sender, IUnbindCashDrawerModel e)
        {
            // PayOutCashDrawer wraps the same IUnbindCashDrawerModel type as RecalculateCashDrawer
            // but raises it under PayOutCashDrawerKey. The two commands therefore reach different
            // handler lists, even when the model object is the same.
            RaiseEvent(PayOutCashDrawerKey, "PayOutCashDrawer", sender, new ModelEventArgs<IUnbindCashDrawerModel>(e));
        }
        
        /// <summary>
        /// A RoutedEventArgs argument is routed through
        /// RaiseRoutedEvent&lt;IUnbindCashDrawerModel&gt;, which keeps it in line with the typed
        /// handlers of PayOutCashDrawer.
        /// </summary>
        public static void OnPayOutCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IUnbindCashDrawerModel>(PayOutCashDrawerKey, "PayOutCashDrawer", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду PayOutCashDrawer
        /// </summary>
        public static void OnPayOutCashDrawer(object sender)
        {
            // This overload passes RoutedEventArgsEmpty under PayOutCashDrawerKey and supplies no
            // model.
            RaiseEvent(PayOutCashDrawerKey, "PayOutCashDrawer", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду PayOutCashDrawer
		/// </summary>
		public static event EventHandler<ModelEventArgs<IUnbindCashDrawerModel>> PayOutCashDrawer
		{
			// The public subscription point for PayOutCashDrawer registers handlers under
			// PayOutCashDrawerKey with the ModelEventArgs<IUnbindCashDrawerModel> type.
			add { AddHandler<ModelEventArgs<IUnbindCashDrawerModel>>(PayOutCashDrawerKey, value); }
			remove { RemoveHandler(PayOutCashDrawerKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IUnbindCashDrawerModel>> PreviewPayOutCashDrawer
		{
			add { AddPreviewHandler<ModelEventArgs<IUnbindCashDrawerModel>>(PayOutCashDrawerKey, value); }
			remove { RemovePreviewHandler(PayOutCashDrawerKey, value); }
		}
        #endregion
        #region WriteoffAllProductStocks
        
        /// <summary>
        /// Запускает связанную команду WriteoffAllProductStocks
        /// </summary>
        public static void OnWriteoffAllProductStocks(object sender, RoutedEventArgs e)
        {
            // WriteoffAllProductStocks has no model overload. Its event is declared with plain
            // RoutedEventArgs, so the caller's args object is passed directly to RaiseEvent.
            RaiseEvent(WriteoffAllProductStocksKey, "WriteoffAllProductStocks", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду WriteoffAllProductStocks
        /// </summary>
        public static void OnWriteoffAllProductStocks(object sender)
        {
            // The sender-only form raises WriteoffAllProductStocks with RoutedEventArgsEmpty.
            RaiseEvent(WriteoffAllProductStocksKey, "WriteoffAllProductStocks", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду WriteoffAllProductStocks
		/// </summary>
		public static event EventHandler<RoutedEventArgs> WriteoffAllProductStocks
		{
			add { AddHandler<RoutedEventArgs>(WriteoffAllProductStocksKey, value); }
			remove { RemoveHandler(WriteoffAllProductStocksKey, value); }
		}

		/// <summary>
		/// The internal preview hook for WriteoffAllProductStocks shares
		/// WriteoffAllProductStocksKey with the public event.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewWriteoffAllProductStocks
		{
			add { AddPreviewHandler<RoutedEventArgs>(WriteoffAllProductStocksKey, value); }
			remove { RemovePreviewHandler(WriteoffAllProductStocksKey, value); }
		}
        #endregion
        #region ShowProductStockActionsPopup
        
        /// <summary>
        /// Запускает связанную команду ShowProductStockActionsPopup
        /// </summary>
        public static void OnShowProductStockActionsPopup(object sender, IProductStockModel e)
        {
            // ShowProductStockActionsPopup carries an IProductStockModel, which is wrapped in a
            // new ModelEventArgs<IProductStockModel> on each call. A null model is passed along
            // inside the wrapper.
            RaiseEvent(ShowProductStockActionsPopupKey, "ShowProductStockActionsPopup", sender, new ModelEventArgs<IProductStockModel>(e));
        }
        
        /// <summary>
        /// A RoutedEventArgs binds here and goes to RaiseRoutedEvent with IProductStockModel as the
        /// type argument. A bare null is ambiguous against the IProductStockModel overload.
        /// </summary>
        public static void OnShowProductStockActionsPopup(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductStockModel>(ShowProductStockActionsPopupKey, "ShowProductStockActionsPopup", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду ShowProductStockActionsPopup
        /// </summary>
        public static void OnShowProductStockActionsPopup(object sender)
        {
            // RoutedEventArgsEmpty is passed with no IProductStockModel attached.
            RaiseEvent(ShowProductStockActionsPopupKey, "ShowProductStockActionsPopup", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду ShowProductStockActionsPopup
		/// </summary>
		public static event EventHandler<ModelEventArgs<IProductStockModel>> ShowProductStockActionsPopup
		{
			// The public handlers for the popup command are typed
			// ModelEventArgs<IProductStockModel>, the same type the model overload builds.
			add { AddHandler<ModelEventArgs<IProductStockModel>>(ShowProductStockActionsPopupKey, value); }
			remove { RemoveHandler(ShowProductStockActionsPopupKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IProductStockModel>> PreviewShowProductStockActionsPopup
		{
			add { AddPreviewHandler<ModelEventArgs<IProductStockModel>>(ShowProductStockActionsPopupKey, value); }
			remove { RemovePreviewHandler(ShowProductStockActionsPopupKey, value); }
		}
        #endregion
        #region ExecuteProductStockAction
        
        /// <summary>
        /// Запускает связанную команду ExecuteProductStockAction
        /// </summary>
        public static void OnExecuteProductStockAction(object sender, RoutedEventArgs e)
        {
            // ExecuteProductStockAction carries no model of its own. The RoutedEventArgs reaches
            // RaiseEvent unchanged under ExecuteProductStockActionKey.
            RaiseEvent(ExecuteProductStockActionKey, "ExecuteProductStockAction", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду ExecuteProductStockAction
        /// </summary>
        public static void OnExecuteProductStockAction(object sender)
        {
            // The sender-only overload of ExecuteProductStockAction passes RoutedEventArgsEmpty.
            RaiseEvent(ExecuteProductStockActionKey, "ExecuteProductStockAction", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду ExecuteProductStockAction
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ExecuteProductStockAction
		{
			// Plain RoutedEventArgs handlers are registered under ExecuteProductStockActionKey.
			add { AddHandler<RoutedEventArgs>(ExecuteProductStockActionKey, value); }
			remove { RemoveHandler(ExecuteProductStockActionKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewExecuteProductStockAction
		{
			add { AddPreviewHandler<RoutedEventArgs>(ExecuteProductStockActionKey, value); }
			remove { RemovePreviewHandler(ExecuteProductStockActionKey, value); }
		}
        #endregion
        #region ProductStockActionUpdateWeight
        
        /// <summary>
        /// Запускает связанную команду ProductStockActionUpdateWeight
        /// </summary>
        public static void OnProductStockActionUpdateWeight(object sender, RoutedEventArgs e)
        {
            // ProductStockActionUpdateWeight, like ExecuteProductStockAction, passes the caller's
            // RoutedEventArgs directly to RaiseEvent under its own key.
            RaiseEvent(ProductStockActionUpdateWeightKey, "ProductStockActionUpdateWeight", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду ProductStockActionUpdateWeight
        /// </summary>
        public static void OnProductStockActionUpdateWeight(object sender)
        {
            // No arguments object is built here; RoutedEventArgsEmpty stands in for one.
            RaiseEvent(ProductStockActionUpdateWeightKey, "ProductStockActionUpdateWeight", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду ProductStockActionUpdateWeight
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ProductStockActionUpdateWeight
		{
			add { AddHandler<RoutedEventArgs>(ProductStockActionUpdateWeightKey, value); }
			remove { RemoveHandler(ProductStockActionUpdateWeightKey, value); }
		}

		/// <summary>
		/// The internal preview handlers for ProductStockActionUpdateWeight use the same key and
		/// the RoutedEventArgs handler type.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewProductStockActionUpdateWeight
		{
			add { AddPreviewHandler<RoutedEventArgs>(ProductStockActionUpdateWeightKey, value); }
			remove { RemovePreviewHandler(ProductStockActionUpdateWeightKey, value); }
		}
        #endregion
        #region PrintPriceTicketClick
        
        /// <summary>
        /// Запускает связанную команду PrintPriceTicketClick
        /// </summary>
        public static void OnPrintPriceTicketClick(object sender, RoutedEventArgs e)
        {
            // PrintPriceTicketClick forwards the caller's RoutedEventArgs unchanged, under
            // PrintPriceTicketClickKey.
            RaiseEvent(PrintPriceTicketClickKey, "PrintPriceTicketClick", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду PrintPriceTicketClick
        /// </summary>
        public static void OnPrintPriceTicketClick(object sender)
        {
            // The sender-only overload raises PrintPriceTicketClick with RoutedEventArgsEmpty.
            RaiseEvent(PrintPriceTicketClickKey, "PrintPriceTicketClick", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду PrintPriceTicketClick
		/// </summary>
		public static event EventHandler<RoutedEventArgs> PrintPriceTicketClick
		{
			add { AddHandler<RoutedEventArgs>(PrintPriceTicketClickKey, value); }
			remove { RemoveHandler(PrintPriceTicketClickKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewPrintPriceTicketClick
		{
			add { AddPreviewHandler<RoutedEventArgs>(PrintPriceTicketClickKey, value); }
			remove { RemovePreviewHandler(PrintPriceTicketClickKey, value); }
		}
        #endregion
        #region StringSearchCancel
        
        /// <summary>
        /// Запускает связанную команду StringSearchCancel
        /// </summary>
        public static void OnStringSearchCancel(object sender, object e)
        {
            // The payload type is object, so any value, including null, is wrapped in
            // ModelEventArgs<object>. Overload resolution picks the RoutedEventArgs overload
            // whenever the argument's static type is RoutedEventArgs or a subclass, so only other
            // values reach this wrapping path.
            RaiseEvent(StringSearchCancelKey, "StringSearchCancel", sender, new ModelEventArgs<object>(e));
        }
        
        /// <summary>
        /// Because RoutedEventArgs converts to object but not the reverse, this overload is the
        /// more specific one. A literal null also binds here, not to the object overload, and is
        /// handed to RaiseRoutedEvent&lt;object&gt;.
        /// </summary>
        public static void OnStringSearchCancel(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<object>(StringSearchCancelKey, "StringSearchCancel", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду StringSearchCancel
        /// </summary>
        public static void OnStringSearchCancel(object sender)
        {
            // The sender-only form passes RoutedEventArgsEmpty under StringSearchCancelKey,
            // without a ModelEventArgs<object> wrapper.
            RaiseEvent(StringSearchCancelKey, "StringSearchCancel", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду StringSearchCancel
		/// </summary>
		public static event EventHandler<ModelEventArgs<object>> StringSearchCancel
		{
			// StringSearchCancel handlers receive ModelEventArgs<object>, so they must check the
			// type of the model themselves before they use it.
			add { AddHandler<ModelEventArgs<object>>(StringSearchCancelKey, value); }
			remove { RemoveHandler(StringSearchCancelKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<object>> PreviewStringSearchCancel
		{
			add { AddPreviewHandler<ModelEventArgs<object>>(StringSearchCancelKey, value); }
			remove { RemovePreviewHandler(StringSearchCancelKey, value); }
		}
        #endregion
        #region ExtendedNumericViewOk
        
        /// <summary>
        /// Запускает связанную команду ExtendedNumericViewOk
        /// </summary>
        public static void OnExtendedNumericViewOk(object sender, RoutedEventArgs e)
        {
            // ExtendedNumericViewOk forwards the caller's RoutedEventArgs to RaiseEvent without
            // change.
            RaiseEvent(ExtendedNumericViewOkKey, "ExtendedNumericViewOk", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду ExtendedNumericViewOk
        /// </summary>
        public static void OnExtendedNumericViewOk(object sender)
        {
            // The sender-only overload passes RoutedEventArgsEmpty under ExtendedNumericViewOkKey.
            RaiseEvent(ExtendedNumericViewOkKey, "ExtendedNumericViewOk", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду ExtendedNumericViewOk
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ExtendedNumericViewOk
		{
			add { AddHandler<RoutedEventArgs>(ExtendedNumericViewOkKey, value); }
			remove { RemoveHandler(ExtendedNumericViewOkKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewExtendedNumericViewOk
		{
			add { AddPreviewHandler<RoutedEventArgs>(ExtendedNumericViewOkKey, value); }
			remove { RemovePreviewHandler(ExtendedNumericViewOkKey, value); }
		}
        #endregion
        #region KeyboardWindowViewOk
        
        /// <summary>
        /// Запускает связанную команду KeyboardWindowViewOk
        /// </summary>
        public static void OnKeyboardWindowViewOk(object sender, RoutedEventArgs e)
        {
            // KeyboardWindowViewOk has its own key, separate from ExtendedNumericViewOk, so
            // handlers of one confirmation command are not called for the other.
            RaiseEvent(KeyboardWindowViewOkKey, "KeyboardWindowViewOk", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду KeyboardWindowViewOk
        /// </summary>
        public static void OnKeyboardWindowViewOk(object sender)
        {
            // RoutedEventArgsEmpty is passed for KeyboardWindowViewOk when the caller has no
            // arguments.
            RaiseEvent(KeyboardWindowViewOkKey, "KeyboardWindowViewOk", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду KeyboardWindowViewOk
		/// </summary>
		public static event EventHandler<RoutedEventArgs> KeyboardWindowViewOk
		{
			add { AddHandler<RoutedEventArgs>(KeyboardWindowViewOkKey, value); }
			remove { RemoveHandler(KeyboardWindowViewOkKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewKeyboardWindowViewOk
		{
			add { AddPreviewHandler<RoutedEventArgs>(KeyboardWindowViewOkKey, value); }
			remove { RemovePreviewHandler(KeyboardWindowViewOkKey, value); }
		}
        #endregion
        #region EgaisMarkUnsealOperationsSave
        
        /// <summary>
        /// Запускает связанную команду EgaisMarkUnsealOperationsSave
        /// </summary>
        public static void OnEgaisMarkUnsealOperationsSave(object sender, RoutedEventArgs e)
        {
            // EgaisMarkUnsealOperationsSave carries no model. The RoutedEventArgs goes unchanged
            // to RaiseEvent under its key.
            RaiseEvent(EgaisMarkUnsealOperationsSaveKey, "EgaisMarkUnsealOperationsSave", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду EgaisMarkUnsealOperationsSave
        /// </summary>
        public static void OnEgaisMarkUnsealOperationsSave(object sender)
        {
            // The sender-only overload raises EgaisMarkUnsealOperationsSave with
            // RoutedEventArgsEmpty.
            RaiseEvent(EgaisMarkUnsealOperationsSaveKey, "EgaisMarkUnsealOperationsSave", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду EgaisMarkUnsealOperationsSave
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EgaisMarkUnsealOperationsSave
		{
			add { AddHandler<RoutedEventArgs>(EgaisMarkUnsealOperationsSaveKey, value); }
			remove { RemoveHandler(EgaisMarkUnsealOperationsSaveKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewEgaisMarkUnsealOperationsSave
		{
			add { AddPreviewHandler<RoutedEventArgs>(EgaisMarkUnsealOperationsSaveKey, value); }
			remove { RemovePreviewHandler(EgaisMarkUnsealOperationsSaveKey, value); }
		}
        #endregion
        #region EgaisSelectedActionChanged
        
        /// <summary>
        /// Запускает связанную команду EgaisSelectedActionChanged
        /// </summary>
        public static void OnEgaisSelectedActionChanged(object sender, RoutedEventArgs e)
        {
            // EgaisSelectedActionChanged passes the caller's RoutedEventArgs through. Any new
            // selection is not carried in a ModelEventArgs here.
            RaiseEvent(EgaisSelectedActionChangedKey, "EgaisSelectedActionChanged", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду EgaisSelectedActionChanged
        /// </summary>
        public static void OnEgaisSelectedActionChanged(object sender)
        {
            RaiseEvent(EgaisSelectedActionChangedKey, "EgaisSelectedActionChanged", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду EgaisSelectedActionChanged
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EgaisSelectedActionChanged
		{
			add { AddHandler<RoutedEventArgs>(EgaisSelectedActionChangedKey, value); }
			remove { RemoveHandler(EgaisSelectedActionChangedKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewEgaisSelectedActionChanged
		{
			add { AddPreviewHandler<RoutedEventArgs>(EgaisSelectedActionChangedKey, value); }
			remove { RemovePreviewHandler(EgaisSelectedActionChangedKey, value); }
		}
        #endregion
        #region EgaisSelectedOrganizationChanged
        
        /// <summary>
        /// Запускает связанную команду EgaisSelectedOrganizationChanged
        /// </summary>
        public static void OnEgaisSelectedOrganizationChanged(object sender, RoutedEventArgs e)
        {
            // EgaisSelectedOrganizationChanged follows the same pass-through pattern under its own
            // key.
            RaiseEvent(EgaisSelectedOrganizationChangedKey, "EgaisSelectedOrganizationChanged", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду EgaisSelectedOrganizationChanged
        /// </summary>
        public static void OnEgaisSelectedOrganizationChanged(object sender)
        {
            RaiseEvent(EgaisSelectedOrganizationChangedKey, "EgaisSelectedOrganizationChanged", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду EgaisSelectedOrganizationChanged
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EgaisSelectedOrganizationChanged
		{
			add { AddHandler<RoutedEventArgs>(EgaisSelectedOrganizationChangedKey, value); }
			remove { RemoveHandler(EgaisSelectedOrganizationChangedKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewEgaisSelectedOrganizationChanged
		{
			add { AddPreviewHandler<RoutedEventArgs>(EgaisSelectedOrganizationChangedKey, value); }
			remove { RemovePreviewHandler(EgaisSelectedOrganizationChangedKey, value); }
		}
        #endregion
        #region EgaisSelectedWriteoffTypeChanged
        
        /// <summary>
        /// Запускает связанную команду EgaisSelectedWriteoffTypeChanged
        /// </summary>
        public static void OnEgaisSelectedWriteoffTypeChanged(object sender, RoutedEventArgs e)
        {
            // EgaisSelectedWriteoffTypeChanged forwards the RoutedEventArgs to RaiseEvent under
            // EgaisSelectedWriteoffTypeChangedKey.
            RaiseEvent(EgaisSelectedWriteoffTypeChangedKey, "EgaisSelectedWriteoffTypeChanged", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду EgaisSelectedWriteoffTypeChanged
        /// </summary>
        public static void OnEgaisSelectedWriteoffTypeChanged(object sender)
        {
            RaiseEvent(EgaisSelectedWriteoffTypeChangedKey, "EgaisSelectedWriteoffTypeChanged", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду EgaisSelectedWriteoffTypeChanged
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EgaisSelectedWriteoffTypeChanged
		{
			add { AddHandler<RoutedEventArgs>(EgaisSelectedWriteoffTypeChangedKey, value); }
			remove { RemoveHandler(EgaisSelectedWriteoffTypeChangedKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewEgaisSelectedWriteoffTypeChanged
		{
			add { AddPreviewHandler<RoutedEventArgs>(EgaisSelectedWriteoffTypeChangedKey, value); }
			remove { RemovePreviewHandler(EgaisSelectedWriteoffTypeChangedKey, value); }
		}
        #endregion
        #region EgaisInvoicesListRefresh
        
        /// <summary>
        /// Запускает связанную команду EgaisInvoicesListRefresh
        /// </summary>
        public static void OnEgaisInvoicesListRefresh(object sender, RoutedEventArgs e)
        {
            // EgaisInvoicesListRefresh forwards the caller's args with no model attached.
            RaiseEvent(EgaisInvoicesListRefreshKey, "EgaisInvoicesListRefresh", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду EgaisInvoicesListRefresh
        /// </summary>
        public static void OnEgaisInvoicesListRefresh(object sender)
        {
            RaiseEvent(EgaisInvoicesListRefreshKey, "EgaisInvoicesListRefresh", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду EgaisInvoicesListRefresh
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EgaisInvoicesListRefresh
		{
			add { AddHandler<RoutedEventArgs>(EgaisInvoicesListRefreshKey, value); }
			remove { RemoveHandler(EgaisInvoicesListRefreshKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewEgaisInvoicesListRefresh
		{
			add { AddPreviewHandler<RoutedEventArgs>(EgaisInvoicesListRefreshKey, value); }
			remove { RemovePreviewHandler(EgaisInvoicesListRefreshKey, value); }
		}
        #endregion
        #region EgaisInvoicesListClearSearchString
        
        /// <summary>
        /// Запускает связанную команду EgaisInvoicesListClearSearchString
        /// </summary>
        public static void OnEgaisInvoicesListClearSearchString(object sender, RoutedEventArgs e)
        {
            // EgaisInvoicesListClearSearchString is keyed separately from
            // EgaisInvoiceEditClearSearchString further down, so clearing one search string raises
            // nothing on the other key.
            RaiseEvent(EgaisInvoicesListClearSearchStringKey, "EgaisInvoicesListClearSearchString", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду EgaisInvoicesListClearSearchString
        /// </summary>
        public static void OnEgaisInvoicesListClearSearchString(object sender)
        {
            RaiseEvent(EgaisInvoicesListClearSearchStringKey, "EgaisInvoicesListClearSearchString", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду EgaisInvoicesListClearSearchString
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EgaisInvoicesListClearSearchString
		{
			add { AddHandler<RoutedEventArgs>(EgaisInvoicesListClearSearchStringKey, value); }
			remove { RemoveHandler(EgaisInvoicesListClearSearchStringKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewEgaisInvoicesListClearSearchString
		{
			add { AddPreviewHandler<RoutedEventArgs>(EgaisInvoicesListClearSearchStringKey, value); }
			remove { RemovePreviewHandler(EgaisInvoicesListClearSearchStringKey, value); }
		}
        #endregion
        #region EgaisIncomingInvoiceEdit
        
        /// <summary>
        /// Запускает связанную команду EgaisIncomingInvoiceEdit
        /// </summary>
        public static void OnEgaisIncomingInvoiceEdit(object sender, IEgaisIncomingInvoiceInfoModel e)
        {
            // EgaisIncomingInvoiceEdit wraps an IEgaisIncomingInvoiceInfoModel in a new
            // ModelEventArgs on each call. Its handlers are declared for that same wrapped type.
            RaiseEvent(EgaisIncomingInvoiceEditKey, "EgaisIncomingInvoiceEdit", sender, new ModelEventArgs<IEgaisIncomingInvoiceInfoModel>(e));
        }
        
        /// <summary>
        /// A RoutedEventArgs binds here and goes to
        /// RaiseRoutedEvent&lt;IEgaisIncomingInvoiceInfoModel&gt;. A bare null is ambiguous against
        /// the model overload and needs a cast.
        /// </summary>
        public static void OnEgaisIncomingInvoiceEdit(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IEgaisIncomingInvoiceInfoModel>(EgaisIncomingInvoiceEditKey, "EgaisIncomingInvoiceEdit", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду EgaisIncomingInvoiceEdit
        /// </summary>
        public static void OnEgaisIncomingInvoiceEdit(object sender)
        {
            // The sender-only overload passes RoutedEventArgsEmpty and attaches no invoice model.
            RaiseEvent(EgaisIncomingInvoiceEditKey, "EgaisIncomingInvoiceEdit", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
		/// Запускает связанную команду EgaisIncomingInvoiceEdit
		/// </summary>
		public static event EventHandler<ModelEventArgs<IEgaisIncomingInvoiceInfoModel>> EgaisIncomingInvoiceEdit
		{
			// The public handlers for editing an incoming invoice are registered with the
			// ModelEventArgs<IEgaisIncomingInvoiceInfoModel> type under
			// EgaisIncomingInvoiceEditKey.
			add { AddHandler<ModelEventArgs<IEgaisIncomingInvoiceInfoModel>>(EgaisIncomingInvoiceEditKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceEditKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IEgaisIncomingInvoiceInfoModel>> PreviewEgaisIncomingInvoiceEdit
		{
			add { AddPreviewHandler<ModelEventArgs<IEgaisIncomingInvoiceInfoModel>>(EgaisIncomingInvoiceEditKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceEditKey, value); }
		}
        #endregion
        #region EgaisInvoiceEditClearSearchString
        
        /// <summary>
        /// Запускает связанную команду EgaisInvoiceEditClearSearchString
        /// </summary>
        public static void OnEgaisInvoiceEditClearSearchString(object sender, RoutedEventArgs e)
        {
            // EgaisInvoiceEditClearSearchString forwards the caller's RoutedEventArgs to
            // RaiseEvent under its own key, which is distinct from the invoices-list clear command
            // above.
            RaiseEvent(EgaisInvoiceEditClearSearchStringKey, "EgaisInvoiceEditClearSearchString", sender, e);
        }
        /// <summary>
        /// Запускает связанную команду EgaisInvoiceEditClearSearchString
        /// </summary>
        public static void OnEgaisInvoiceEditClearSearchString(object sender)
        {
            // The sender-only overload raises EgaisInvoiceEditClearSearchString with
            // RoutedEventArgsEmpty. This section declares On methods only, so subscribers attach
            // through whatever is registered under EgaisInvoiceEditClearSearchStringKey.
            RaiseEvent(EgaisInvoiceEditClearSearchStringKey, "EgaisInvoiceEditClearSearchString", sender, RoutedEventArgsEmpty);
        }
        #endregion
    }
}
