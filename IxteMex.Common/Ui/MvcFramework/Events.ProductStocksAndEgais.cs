/*
 * Declares part of the static Events hub: named events for cash drawer binding, recalculation and
 * payout, product stock actions, price ticket printing, search and input dialogs, and Egais
 * invoice and mark operations. Every event is a custom event whose add and remove accessors store
 * or drop a handler under a per-event key through AddHandler and RemoveHandler. Every public event
 * here has an internal Preview counterpart that registers under the same key through
 * AddPreviewHandler and RemovePreviewHandler. Raising goes through the OnXxx methods, which pass
 * the key, a name literal, the sender and the arguments to RaiseEvent or RaiseRoutedEvent<T>; this
 * file holds no state of its own.
 */
namespace IxteMex.Common.Ui.MvcFramework
{
    using System;
    using System.Windows;

    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;

    public static partial class Events
    {
        /// <summary>
        /// Internal, so only code inside this assembly can subscribe. It registers under
        /// CashDrawerToUserBindKey, so a preview handler added here is tied to whatever else
        /// registers or raises under that key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICashDrawerLinkModel>> PreviewCashDrawerToUserBind
        {
            add
            {
                AddPreviewHandler(CashDrawerToUserBindKey, value);
            }
            remove
            {
                RemovePreviewHandler(CashDrawerToUserBindKey, value);
            }
        }

        /// <summary>
        /// Model overload: wraps the link model in a new ModelEventArgs&lt;ICashDrawerLinkModel&gt;
        /// on each call and raises under CashDrawerToUserUnBindKey. The "CashDrawerToUserUnBind"
        /// literal is written separately from the key, so renaming the event means changing both by
        /// hand.
        /// </summary>
        public static void OnCashDrawerToUserUnBind(object sender, ICashDrawerLinkModel e)
        {
            RaiseEvent(CashDrawerToUserUnBindKey, "CashDrawerToUserUnBind", sender, new ModelEventArgs<ICashDrawerLinkModel>(e));
        }

        /// <summary>
        /// Forwards an existing RoutedEventArgs to RaiseRoutedEvent, giving ICashDrawerLinkModel as
        /// the type argument because the RoutedEventArgs itself does not name a model type. A bare
        /// null literal passed as the second argument will not compile, since null fits both this
        /// overload and the model overload and neither parameter type converts to the other.
        /// </summary>
        public static void OnCashDrawerToUserUnBind(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICashDrawerLinkModel>(CashDrawerToUserUnBindKey, "CashDrawerToUserUnBind", sender, e);
        }

        /// <summary>
        /// Sender-only overload: passes RoutedEventArgsEmpty rather than wrapping a model, so no
        /// model instance goes out with this raise.
        /// </summary>
        public static void OnCashDrawerToUserUnBind(object sender)
        {
            RaiseEvent(CashDrawerToUserUnBindKey, "CashDrawerToUserUnBind", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription point. Add and remove use CashDrawerToUserUnBindKey, the same key
        /// all three raise overloads above use, so unsubscribing has to go through this same event
        /// for RemoveHandler to find the handler.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICashDrawerLinkModel>> CashDrawerToUserUnBind
        {
            add { AddHandler(CashDrawerToUserUnBindKey, value); }
            remove { RemoveHandler(CashDrawerToUserUnBindKey, value); }
        }


        /// <summary>
        /// Preview counterpart of CashDrawerToUserUnBind, on the same key but stored through the
        /// preview helpers; internal, so outside assemblies cannot attach here.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICashDrawerLinkModel>> PreviewCashDrawerToUserUnBind
        {
            add
            {
                AddPreviewHandler(CashDrawerToUserUnBindKey, value);
            }
            remove
            {
                RemovePreviewHandler(CashDrawerToUserUnBindKey, value);
            }
        }


        /// <summary>
        /// Recalculate and pay-out events both carry IUnbindCashDrawerModel but are keyed
        /// separately (RecalculateCashDrawerKey and PayOutCashDrawerKey), so subscribing to one
        /// does not subscribe to the other.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IUnbindCashDrawerModel>> PreviewRecalculateCashDrawer
        {
            add
            {
                AddPreviewHandler(RecalculateCashDrawerKey, value);
            }
            remove
            {
                RemovePreviewHandler(RecalculateCashDrawerKey, value);
            }
        }

        /// <summary>
        /// Wraps the model in a fresh ModelEventArgs&lt;IUnbindCashDrawerModel&gt;; a handler
        /// receives the model through those args, not as the sender.
        /// </summary>
        public static void OnRecalculateCashDrawer(object sender, IUnbindCashDrawerModel e)
        {
            RaiseEvent(RecalculateCashDrawerKey, "RecalculateCashDrawer", sender, new ModelEventArgs<IUnbindCashDrawerModel>(e));
        }

        /// <summary>
        /// Hands an existing RoutedEventArgs to RaiseRoutedEvent with IUnbindCashDrawerModel as the
        /// type argument, matching the payload type of RecalculateCashDrawer.
        /// </summary>
        public static void OnRecalculateCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IUnbindCashDrawerModel>(RecalculateCashDrawerKey, "RecalculateCashDrawer", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty, so no unbind model is wrapped for this call.
        /// </summary>
        public static void OnRecalculateCashDrawer(object sender)
        {
            RaiseEvent(RecalculateCashDrawerKey, "RecalculateCashDrawer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event keyed by RecalculateCashDrawerKey; the preview event above shares this key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IUnbindCashDrawerModel>> RecalculateCashDrawer
        {
            add { AddHandler(RecalculateCashDrawerKey, value); }
            remove { RemoveHandler(RecalculateCashDrawerKey, value); }
        }

        /// <summary>
        /// Internal preview event for pay-out, stored under PayOutCashDrawerKey through the preview
        /// helpers.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IUnbindCashDrawerModel>> PreviewPayOutCashDrawer
        {
            add
            {
                AddPreviewHandler(PayOutCashDrawerKey, value);
            }
            remove
            {
                RemovePreviewHandler(PayOutCashDrawerKey, value);
            }
        }

        /// <summary>
        /// Same shape as OnRecalculateCashDrawer: a new
        /// ModelEventArgs&lt;IUnbindCashDrawerModel&gt; per call, raised with the
        /// "PayOutCashDrawer" name literal under PayOutCashDrawerKey.
        /// </summary>
        public static void OnPayOutCashDrawer(object sender, IUnbindCashDrawerModel e)
        {
            RaiseEvent(PayOutCashDrawerKey, "PayOutCashDrawer", sender, new ModelEventArgs<IUnbindCashDrawerModel>(e));
        }

        /// <summary>
        /// Routed overload: the existing args go to RaiseRoutedEvent&lt;IUnbindCashDrawerModel&gt;
        /// unchanged.
        /// </summary>
        public static void OnPayOutCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IUnbindCashDrawerModel>(PayOutCashDrawerKey, "PayOutCashDrawer", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty and no model.
        /// </summary>
        public static void OnPayOutCashDrawer(object sender)
        {
            RaiseEvent(PayOutCashDrawerKey, "PayOutCashDrawer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public pay-out event; handlers added here and preview handlers above both use
        /// PayOutCashDrawerKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IUnbindCashDrawerModel>> PayOutCashDrawer
        {
            add { AddHandler(PayOutCashDrawerKey, value); }
            remove { RemoveHandler(PayOutCashDrawerKey, value); }
        }

        /// <summary>
        /// Events typed EventHandler&lt;RoutedEventArgs&gt;, starting here, carry no model, so
        /// their raise methods have no model overload and make no RaiseRoutedEvent call.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewWriteoffAllProductStocks
        {
            add
            {
                AddPreviewHandler(WriteoffAllProductStocksKey, value);
            }
            remove
            {
                RemovePreviewHandler(WriteoffAllProductStocksKey, value);
            }
        }

        /// <summary>
        /// Passes the caller's RoutedEventArgs straight to RaiseEvent, with nothing wrapped around
        /// it.
        /// </summary>
        public static void OnWriteoffAllProductStocks(object sender, RoutedEventArgs e)
        {
            RaiseEvent(WriteoffAllProductStocksKey, "WriteoffAllProductStocks", sender, e);
        }

        /// <summary>
        /// Sender-only variant; RoutedEventArgsEmpty takes the place of caller-supplied args.
        /// </summary>
        public static void OnWriteoffAllProductStocks(object sender)
        {
            RaiseEvent(WriteoffAllProductStocksKey, "WriteoffAllProductStocks", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event under WriteoffAllProductStocksKey, typed with plain RoutedEventArgs to
        /// match the raise methods above.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> WriteoffAllProductStocks
        {
            add { AddHandler(WriteoffAllProductStocksKey, value); }
            remove { RemoveHandler(WriteoffAllProductStocksKey, value); }
        }

        /// <summary>
        /// Preview event for the product stock popup; its payload type IProductStockModel matches
        /// the public event and the model raise overload below.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductStockModel>> PreviewShowProductStockActionsPopup
        {
            add
            {
                AddPreviewHandler(ShowProductStockActionsPopupKey, value);
            }
            remove
            {
                RemovePreviewHandler(ShowProductStockActionsPopupKey, value);
            }
        }

        /// <summary>
        /// Wraps the stock model in a new ModelEventArgs&lt;IProductStockModel&gt; before raising,
        /// so handlers read the stock from the args.
        /// </summary>
        public static void OnShowProductStockActionsPopup(object sender, IProductStockModel e)
        {
            RaiseEvent(ShowProductStockActionsPopupKey, "ShowProductStockActionsPopup", sender, new ModelEventArgs<IProductStockModel>(e));
        }

        /// <summary>
        /// Routed overload: forwards existing args to RaiseRoutedEvent with IProductStockModel as
        /// the type argument.
        /// </summary>
        public static void OnShowProductStockActionsPopup(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductStockModel>(ShowProductStockActionsPopupKey, "ShowProductStockActionsPopup", sender, e);
        }

        /// <summary>
        /// Raises without a stock model, passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowProductStockActionsPopup(object sender)
        {
            RaiseEvent(ShowProductStockActionsPopupKey, "ShowProductStockActionsPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event under ShowProductStockActionsPopupKey, shared with
        /// PreviewShowProductStockActionsPopup.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductStockModel>> ShowProductStockActionsPopup
        {
            add { AddHandler(ShowProductStockActionsPopupKey, value); }
            remove { RemoveHandler(ShowProductStockActionsPopupKey, value); }
        }

        /// <summary>
        /// Preview event for executing a stock action; it carries plain RoutedEventArgs, so any
        /// stock context has to reach handlers some other way than a model payload.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewExecuteProductStockAction
        {
            add
            {
                AddPreviewHandler(ExecuteProductStockActionKey, value);
            }
            remove
            {
                RemovePreviewHandler(ExecuteProductStockActionKey, value);
            }
        }

        /// <summary>
        /// Forwards the given args to RaiseEvent under ExecuteProductStockActionKey.
        /// </summary>
        public static void OnExecuteProductStockAction(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ExecuteProductStockActionKey, "ExecuteProductStockAction", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnExecuteProductStockAction(object sender)
        {
            RaiseEvent(ExecuteProductStockActionKey, "ExecuteProductStockAction", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event; add and remove use the same key as the preview event above.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ExecuteProductStockAction
        {
            add { AddHandler(ExecuteProductStockActionKey, value); }
            remove { RemoveHandler(ExecuteProductStockActionKey, value); }
        }

        /// <summary>
        /// Preview event for the weight update on a stock action, keyed by
        /// ProductStockActionUpdateWeightKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewProductStockActionUpdateWeight
        {
            add
            {
                AddPreviewHandler(ProductStockActionUpdateWeightKey, value);
            }
            remove
            {
                RemovePreviewHandler(ProductStockActionUpdateWeightKey, value);
            }
        }

        /// <summary>
        /// Passes the caller's RoutedEventArgs straight through; no weight value is carried by this
        /// method itself.
        /// </summary>
        public static void OnProductStockActionUpdateWeight(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ProductStockActionUpdateWeightKey, "ProductStockActionUpdateWeight", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnProductStockActionUpdateWeight(object sender)
        {
            RaiseEvent(ProductStockActionUpdateWeightKey, "ProductStockActionUpdateWeight", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public weight-update event on the same key as its preview counterpart.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductStockActionUpdateWeight
        {
            add { AddHandler(ProductStockActionUpdateWeightKey, value); }
            remove { RemoveHandler(ProductStockActionUpdateWeightKey, value); }
        }

        /// <summary>
        /// Preview event for the price ticket print click, stored under PrintPriceTicketClickKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrintPriceTicketClick
        {
            add
            {
                AddPreviewHandler(PrintPriceTicketClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(PrintPriceTicketClickKey, value);
            }
        }

        /// <summary>
        /// Forwards the click's RoutedEventArgs to RaiseEvent with the "PrintPriceTicketClick" name
        /// literal.
        /// </summary>
        public static void OnPrintPriceTicketClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrintPriceTicketClickKey, "PrintPriceTicketClick", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPrintPriceTicketClick(object sender)
        {
            RaiseEvent(PrintPriceTicketClickKey, "PrintPriceTicketClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public print event; subscribe and unsubscribe through it so AddHandler and RemoveHandler
        /// see the same key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrintPriceTicketClick
        {
            add { AddHandler(PrintPriceTicketClickKey, value); }
            remove { RemoveHandler(PrintPriceTicketClickKey, value); }
        }

        /// <summary>
        /// Search-cancel events use Object as the model type, so the payload is not restricted to a
        /// particular model interface.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<Object>> PreviewStringSearchCancel
        {
            add
            {
                AddPreviewHandler(StringSearchCancelKey, value);
            }
            remove
            {
                RemovePreviewHandler(StringSearchCancelKey, value);
            }
        }

        /// <summary>
        /// Any value fits this parameter, but a RoutedEventArgs argument binds to the next overload
        /// instead, because RoutedEventArgs is the more specific parameter type; cast it to object
        /// to send it as the payload. A null literal likewise picks the RoutedEventArgs overload.
        /// </summary>
        public static void OnStringSearchCancel(object sender, Object e)
        {
            RaiseEvent(StringSearchCancelKey, "StringSearchCancel", sender, new ModelEventArgs<Object>(e));
        }

        /// <summary>
        /// Routed overload: forwards existing args to RaiseRoutedEvent&lt;Object&gt;.
        /// </summary>
        public static void OnStringSearchCancel(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<Object>(StringSearchCancelKey, "StringSearchCancel", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty and no payload object.
        /// </summary>
        public static void OnStringSearchCancel(object sender)
        {
            RaiseEvent(StringSearchCancelKey, "StringSearchCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event under StringSearchCancelKey, typed ModelEventArgs&lt;Object&gt; to match
        /// OnStringSearchCancel(object, Object).
        /// </summary>
        public static event EventHandler<ModelEventArgs<Object>> StringSearchCancel
        {
            add { AddHandler(StringSearchCancelKey, value); }
            remove { RemoveHandler(StringSearchCancelKey, value); }
        }

        /// <summary>
        /// Preview event for the OK action of the extended numeric view, keyed by
        /// ExtendedNumericViewOkKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewExtendedNumericViewOk
        {
            add
            {
                AddPreviewHandler(ExtendedNumericViewOkKey, value);
            }
            remove
            {
                RemovePreviewHandler(ExtendedNumericViewOkKey, value);
            }
        }

        /// <summary>
        /// Forwards the given args unchanged; any entered number is not carried by this method.
        /// </summary>
        public static void OnExtendedNumericViewOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ExtendedNumericViewOkKey, "ExtendedNumericViewOk", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnExtendedNumericViewOk(object sender)
        {
            RaiseEvent(ExtendedNumericViewOkKey, "ExtendedNumericViewOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event on the same key as PreviewExtendedNumericViewOk.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ExtendedNumericViewOk
        {
            add { AddHandler(ExtendedNumericViewOkKey, value); }
            remove { RemoveHandler(ExtendedNumericViewOkKey, value); }
        }

        /// <summary>
        /// Preview event for the keyboard window's OK action, separate from the numeric view's
        /// event because it uses KeyboardWindowViewOkKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewKeyboardWindowViewOk
        {
            add
            {
                AddPreviewHandler(KeyboardWindowViewOkKey, value);
            }
            remove
            {
                RemovePreviewHandler(KeyboardWindowViewOkKey, value);
            }
        }

        /// <summary>
        /// Passes the caller's RoutedEventArgs to RaiseEvent as they are.
        /// </summary>
        public static void OnKeyboardWindowViewOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(KeyboardWindowViewOkKey, "KeyboardWindowViewOk", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnKeyboardWindowViewOk(object sender)
        {
            RaiseEvent(KeyboardWindowViewOkKey, "KeyboardWindowViewOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public keyboard OK event; its preview counterpart above shares the key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> KeyboardWindowViewOk
        {
            add { AddHandler(KeyboardWindowViewOkKey, value); }
            remove { RemoveHandler(KeyboardWindowViewOkKey, value); }
        }

        /// <summary>
        /// First of the Egais events; like the other plain RoutedEventArgs events, it carries no
        /// typed model.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisMarkUnsealOperationsSave
        {
            add
            {
                AddPreviewHandler(EgaisMarkUnsealOperationsSaveKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisMarkUnsealOperationsSaveKey, value);
            }
        }

        /// <summary>
        /// Forwards the save's args under EgaisMarkUnsealOperationsSaveKey.
        /// </summary>
        public static void OnEgaisMarkUnsealOperationsSave(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EgaisMarkUnsealOperationsSaveKey, "EgaisMarkUnsealOperationsSave", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnEgaisMarkUnsealOperationsSave(object sender)
        {
            RaiseEvent(EgaisMarkUnsealOperationsSaveKey, "EgaisMarkUnsealOperationsSave", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event on the same key as its preview counterpart.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EgaisMarkUnsealOperationsSave
        {
            add { AddHandler(EgaisMarkUnsealOperationsSaveKey, value); }
            remove { RemoveHandler(EgaisMarkUnsealOperationsSaveKey, value); }
        }

        /// <summary>
        /// Preview event for a change of the selected Egais action, keyed by
        /// EgaisSelectedActionChangedKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisSelectedActionChanged
        {
            add
            {
                AddPreviewHandler(EgaisSelectedActionChangedKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisSelectedActionChangedKey, value);
            }
        }

        /// <summary>
        /// Passes the given args through; the newly selected action is not carried as a typed model
        /// here.
        /// </summary>
        public static void OnEgaisSelectedActionChanged(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EgaisSelectedActionChangedKey, "EgaisSelectedActionChanged", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnEgaisSelectedActionChanged(object sender)
        {
            RaiseEvent(EgaisSelectedActionChangedKey, "EgaisSelectedActionChanged", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event on the same key as PreviewEgaisSelectedActionChanged.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EgaisSelectedActionChanged
        {
            add { AddHandler(EgaisSelectedActionChangedKey, value); }
            remove { RemoveHandler(EgaisSelectedActionChangedKey, value); }
        }

        /// <summary>
        /// Preview event for a change of the selected organization, stored through the preview
        /// helpers.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisSelectedOrganizationChanged
        {
            add
            {
                AddPreviewHandler(EgaisSelectedOrganizationChangedKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisSelectedOrganizationChangedKey, value);
            }
        }

        /// <summary>
        /// Forwards the caller's RoutedEventArgs to RaiseEvent.
        /// </summary>
        public static void OnEgaisSelectedOrganizationChanged(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EgaisSelectedOrganizationChangedKey, "EgaisSelectedOrganizationChanged", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnEgaisSelectedOrganizationChanged(object sender)
        {
            RaiseEvent(EgaisSelectedOrganizationChangedKey, "EgaisSelectedOrganizationChanged", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event under EgaisSelectedOrganizationChangedKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EgaisSelectedOrganizationChanged
        {
            add { AddHandler(EgaisSelectedOrganizationChangedKey, value); }
            remove { RemoveHandler(EgaisSelectedOrganizationChangedKey, value); }
        }

        /// <summary>
        /// Preview event for a change of the selected writeoff type; its key is distinct in name
        /// from the organization and action keys.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisSelectedWriteoffTypeChanged
        {
            add
            {
                AddPreviewHandler(EgaisSelectedWriteoffTypeChangedKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisSelectedWriteoffTypeChangedKey, value);
            }
        }

        /// <summary>
        /// Passes the given args through unchanged.
        /// </summary>
        public static void OnEgaisSelectedWriteoffTypeChanged(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EgaisSelectedWriteoffTypeChangedKey, "EgaisSelectedWriteoffTypeChanged", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnEgaisSelectedWriteoffTypeChanged(object sender)
        {
            RaiseEvent(EgaisSelectedWriteoffTypeChangedKey, "EgaisSelectedWriteoffTypeChanged", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event on the same key as its preview counterpart.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EgaisSelectedWriteoffTypeChanged
        {
            add { AddHandler(EgaisSelectedWriteoffTypeChangedKey, value); }
            remove { RemoveHandler(EgaisSelectedWriteoffTypeChangedKey, value); }
        }

        /// <summary>
        /// Preview event for refreshing the invoice list, keyed by EgaisInvoicesListRefreshKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisInvoicesListRefresh
        {
            add
            {
                AddPreviewHandler(EgaisInvoicesListRefreshKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisInvoicesListRefreshKey, value);
            }
        }

        /// <summary>
        /// Forwards the refresh request's args to RaiseEvent.
        /// </summary>
        public static void OnEgaisInvoicesListRefresh(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EgaisInvoicesListRefreshKey, "EgaisInvoicesListRefresh", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty, which lets a caller trigger a refresh
        /// without building args.
        /// </summary>
        public static void OnEgaisInvoicesListRefresh(object sender)
        {
            RaiseEvent(EgaisInvoicesListRefreshKey, "EgaisInvoicesListRefresh", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public refresh event sharing its key with the preview counterpart.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EgaisInvoicesListRefresh
        {
            add { AddHandler(EgaisInvoicesListRefreshKey, value); }
            remove { RemoveHandler(EgaisInvoicesListRefreshKey, value); }
        }

        /// <summary>
        /// Invoice edit carries IEgaisIncomingInvoiceInfoModel, so this one gets the three-overload
        /// raise set rather than two.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEgaisIncomingInvoiceInfoModel>> PreviewEgaisIncomingInvoiceEdit
        {
            add
            {
                AddPreviewHandler(EgaisIncomingInvoiceEditKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisIncomingInvoiceEditKey, value);
            }
        }

        /// <summary>
        /// Wraps the invoice info model in a new
        /// ModelEventArgs&lt;IEgaisIncomingInvoiceInfoModel&gt; so edit handlers receive the chosen
        /// invoice.
        /// </summary>
        public static void OnEgaisIncomingInvoiceEdit(object sender, IEgaisIncomingInvoiceInfoModel e)
        {
            RaiseEvent(EgaisIncomingInvoiceEditKey, "EgaisIncomingInvoiceEdit", sender, new ModelEventArgs<IEgaisIncomingInvoiceInfoModel>(e));
        }

        /// <summary>
        /// Routed overload: existing args go to RaiseRoutedEvent with the invoice info model type
        /// as the type argument; a bare null second argument is ambiguous between this and the
        /// model overload.
        /// </summary>
        public static void OnEgaisIncomingInvoiceEdit(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IEgaisIncomingInvoiceInfoModel>(EgaisIncomingInvoiceEditKey, "EgaisIncomingInvoiceEdit", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty, so no invoice model accompanies it.
        /// </summary>
        public static void OnEgaisIncomingInvoiceEdit(object sender)
        {
            RaiseEvent(EgaisIncomingInvoiceEditKey, "EgaisIncomingInvoiceEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public edit event keyed by EgaisIncomingInvoiceEditKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEgaisIncomingInvoiceInfoModel>> EgaisIncomingInvoiceEdit
        {
            add { AddHandler(EgaisIncomingInvoiceEditKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceEditKey, value); }
        }

        /// <summary>
        /// Preview event for reporting a problem with an incoming invoice; it carries plain
        /// RoutedEventArgs, not an invoice model.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceProblem
        {
            add
            {
                AddPreviewHandler(EgaisIncomingInvoiceProblemKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisIncomingInvoiceProblemKey, value);
            }
        }

        /// <summary>
        /// Forwards the given args under EgaisIncomingInvoiceProblemKey.
        /// </summary>
        public static void OnEgaisIncomingInvoiceProblem(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EgaisIncomingInvoiceProblemKey, "EgaisIncomingInvoiceProblem", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnEgaisIncomingInvoiceProblem(object sender)
        {
            RaiseEvent(EgaisIncomingInvoiceProblemKey, "EgaisIncomingInvoiceProblem", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public problem event on the same key as its preview counterpart.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EgaisIncomingInvoiceProblem
        {
            add { AddHandler(EgaisIncomingInvoiceProblemKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceProblemKey, value); }
        }

        /// <summary>
        /// Preview event for confirming an incoming invoice, keyed separately from the problem
        /// event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceConfirm
        {
            add
            {
                AddPreviewHandler(EgaisIncomingInvoiceConfirmKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisIncomingInvoiceConfirmKey, value);
            }
        }

        /// <summary>
        /// Passes the confirm action's args through unchanged.
        /// </summary>
        public static void OnEgaisIncomingInvoiceConfirm(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EgaisIncomingInvoiceConfirmKey, "EgaisIncomingInvoiceConfirm", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnEgaisIncomingInvoiceConfirm(object sender)
        {
            RaiseEvent(EgaisIncomingInvoiceConfirmKey, "EgaisIncomingInvoiceConfirm", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public confirm event; add and remove share EgaisIncomingInvoiceConfirmKey with the
        /// preview event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EgaisIncomingInvoiceConfirm
        {
            add { AddHandler(EgaisIncomingInvoiceConfirmKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceConfirmKey, value); }
        }

        /// <summary>
        /// Item edit uses its own model type, IEgaisIncomingInvoiceItemInfoModel, and a key
        /// separate from the whole-invoice edit, so item and invoice edits reach different
        /// handlers.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel>> PreviewEgaisIncomingInvoiceItemEdit
        {
            add
            {
                AddPreviewHandler(EgaisIncomingInvoiceItemEditKey, value);
            }
            remove
            {
                RemovePreviewHandler(EgaisIncomingInvoiceItemEditKey, value);
            }
        }

        /// <summary>
        /// Wraps the item info model in a new
        /// ModelEventArgs&lt;IEgaisIncomingInvoiceItemInfoModel&gt; per call.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemEdit(object sender, IEgaisIncomingInvoiceItemInfoModel e)
        {
            RaiseEvent(EgaisIncomingInvoiceItemEditKey, "EgaisIncomingInvoiceItemEdit", sender, new ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel>(e));
        }

        /// <summary>
        /// Routed overload: forwards existing args to RaiseRoutedEvent with the item model type as
        /// the type argument.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemEdit(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IEgaisIncomingInvoiceItemInfoModel>(EgaisIncomingInvoiceItemEditKey, "EgaisIncomingInvoiceItemEdit", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty and no item model.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemEdit(object sender)
        {
            RaiseEvent(EgaisIncomingInvoiceItemEditKey, "EgaisIncomingInvoiceItemEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public item edit event; its handlers are stored under EgaisIncomingInvoiceItemEditKey,
        /// as are those of the preview event above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel>> EgaisIncomingInvoiceItemEdit
        {
            add { AddHandler(EgaisIncomingInvoiceItemEditKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceItemEditKey, value); }
        }
    }
}
