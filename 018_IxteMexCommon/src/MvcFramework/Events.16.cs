/*
 * Declares, as one part of the static Events hub, application-wide notifications for order lists,
 * documents, preliminary orders, cooked-product popups and guest messages. Each notification is
 * tied to one key field. Its On* methods raise it through RaiseEvent or RaiseRoutedEvent<T>,
 * passing that key and the notification's name as a string literal. Its public event property
 * stores and drops subscribers through AddHandler and RemoveHandler under the same key. The
 * internal Preview twin registers under that key as well, but through AddPreviewHandler and
 * RemovePreviewHandler. Sender-only overloads pass the shared RoutedEventArgsEmpty, while model
 * overloads wrap the model in a new ModelEventArgs<T>.
 */
using System;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        /// <summary>
        /// Sends the caller's WPF RoutedEventArgs through RaiseRoutedEvent with the settings model
        /// type as its generic argument, whereas the switch notifications below hand their
        /// RoutedEventArgs straight to RaiseEvent. No overload here takes an
        /// ICounteragentsReportSettingsPropertyModel directly, so callers use this routed path or
        /// the sender-only one.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(object sender, RoutedEventArgs e) { RaiseRoutedEvent<ICounteragentsReportSettingsPropertyModel>(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey, "CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected", sender, e); }
        /// <summary>
        /// Sender-only form for callers with no event data: it passes the shared
        /// RoutedEventArgsEmpty instead of allocating arguments, under the same key and name as the
        /// routed form.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(object sender) { RaiseEvent(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey, "CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Subscribers are declared for ModelEventArgs carrying the settings model. Whether
        /// subscribing the same delegate twice, or removing one never added, has any effect is
        /// decided by AddHandler and RemoveHandler.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICounteragentsReportSettingsPropertyModel>> CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected
        {
            // The key is the only link between this accessor pair and the two raisers above. If
            // the key were changed in one place but not the others, the raisers would use a key
            // with no subscribers.
            add { AddHandler(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey, value); }
            remove { RemoveHandler(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey, value); }
        }
        /// <summary>
        /// Being internal, only code in this assembly can subscribe. It uses the same key as the
        /// public event but goes through AddPreviewHandler, so preview and normal subscribers are
        /// kept in separate registrations for one notification.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICounteragentsReportSettingsPropertyModel>> PreviewCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected
        {
            add { AddPreviewHandler(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey, value); }
            remove { RemovePreviewHandler(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey, value); }
        }

        /// <summary>
        /// The switch notifications carry no model: the caller's RoutedEventArgs goes to RaiseEvent
        /// unchanged, and subscribers are plain EventHandler&lt;RoutedEventArgs&gt;.
        /// </summary>
        public static void OnSwitchToOpenOrders(object sender, RoutedEventArgs e) { RaiseEvent(SwitchToOpenOrdersKey, "SwitchToOpenOrders", sender, e); }
        /// <summary>
        /// Lets code outside a WPF event handler, for example a view calling
        /// OnSwitchToOpenOrders(this), raise the same notification with RoutedEventArgsEmpty as its
        /// arguments.
        /// </summary>
        public static void OnSwitchToOpenOrders(object sender) { RaiseEvent(SwitchToOpenOrdersKey, "SwitchToOpenOrders", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Both accessors use SwitchToOpenOrdersKey, the key both raisers above pass.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SwitchToOpenOrders
        {
            add { AddHandler(SwitchToOpenOrdersKey, value); }
            remove { RemoveHandler(SwitchToOpenOrdersKey, value); }
        }
        /// <summary>
        /// Internal preview registration for the same key, kept apart from public subscribers by
        /// the preview add and remove calls.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSwitchToOpenOrders
        {
            add { AddPreviewHandler(SwitchToOpenOrdersKey, value); }
            remove { RemovePreviewHandler(SwitchToOpenOrdersKey, value); }
        }

        /// <summary>
        /// The name string is a literal passed on every raise, so renaming the event property
        /// leaves it unchanged; the key and the literal have to be kept matched by hand.
        /// </summary>
        public static void OnSwitchToClosedOrders(object sender, RoutedEventArgs e) { RaiseEvent(SwitchToClosedOrdersKey, "SwitchToClosedOrders", sender, e); }
        public static void OnSwitchToClosedOrders(object sender) { RaiseEvent(SwitchToClosedOrdersKey, "SwitchToClosedOrders", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Subscribers receive plain RoutedEventArgs, the caller's own or RoutedEventArgsEmpty.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SwitchToClosedOrders
        {
            add { AddHandler(SwitchToClosedOrdersKey, value); }
            remove { RemoveHandler(SwitchToClosedOrdersKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewSwitchToClosedOrders
        {
            add { AddPreviewHandler(SwitchToClosedOrdersKey, value); }
            remove { RemovePreviewHandler(SwitchToClosedOrdersKey, value); }
        }

        /// <summary>
        /// Same two-overload shape as the other switch notifications, keyed by
        /// SwitchToDocumentsKey.
        /// </summary>
        public static void OnSwitchToDocuments(object sender, RoutedEventArgs e) { RaiseEvent(SwitchToDocumentsKey, "SwitchToDocuments", sender, e); }
        public static void OnSwitchToDocuments(object sender) { RaiseEvent(SwitchToDocumentsKey, "SwitchToDocuments", sender, RoutedEventArgsEmpty); }

        public static event EventHandler<RoutedEventArgs> SwitchToDocuments
        {
            add { AddHandler(SwitchToDocumentsKey, value); }
            remove { RemoveHandler(SwitchToDocumentsKey, value); }
        }
        /// <summary>
        /// Preview subscribers for the documents switch, registered under the same key as the
        /// public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSwitchToDocuments
        {
            add { AddPreviewHandler(SwitchToDocumentsKey, value); }
            remove { RemovePreviewHandler(SwitchToDocumentsKey, value); }
        }

        /// <summary>
        /// Switch to preliminary orders, again without a model payload.
        /// </summary>
        public static void OnSwitchToPreliminaryOrders(object sender, RoutedEventArgs e) { RaiseEvent(SwitchToPreliminaryOrdersKey, "SwitchToPreliminaryOrders", sender, e); }
        public static void OnSwitchToPreliminaryOrders(object sender) { RaiseEvent(SwitchToPreliminaryOrdersKey, "SwitchToPreliminaryOrders", sender, RoutedEventArgsEmpty); }

        public static event EventHandler<RoutedEventArgs> SwitchToPreliminaryOrders
        {
            add { AddHandler(SwitchToPreliminaryOrdersKey, value); }
            remove { RemoveHandler(SwitchToPreliminaryOrdersKey, value); }
        }
        /// <summary>
        /// Internal preview registration under SwitchToPreliminaryOrdersKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSwitchToPreliminaryOrders
        {
            add { AddPreviewHandler(SwitchToPreliminaryOrdersKey, value); }
            remove { RemovePreviewHandler(SwitchToPreliminaryOrdersKey, value); }
        }

        /// <summary>
        /// Model overload: wraps the document model in a fresh
        /// ModelEventArgs&lt;IDocumentInfoModel&gt;, matching the argument type DocumentClick
        /// subscribers declare. A null model is wrapped as it is; nothing here checks it.
        /// </summary>
        public static void OnDocumentClick(object sender, IDocumentInfoModel e) { RaiseEvent(DocumentClickKey, "DocumentClick", sender, new ModelEventArgs<IDocumentInfoModel>(e)); }
        /// <summary>
        /// Routed overload for handlers wired to WPF events; RaiseRoutedEvent is given
        /// IDocumentInfoModel as its type argument, and the routed arguments are passed on to it
        /// unchanged.
        /// </summary>
        public static void OnDocumentClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDocumentInfoModel>(DocumentClickKey, "DocumentClick", sender, e); }
        /// <summary>
        /// Passes RoutedEventArgsEmpty to RaiseEvent rather than a ModelEventArgs, although
        /// DocumentClick subscribers are declared for ModelEventArgs&lt;IDocumentInfoModel&gt;.
        /// </summary>
        public static void OnDocumentClick(object sender) { RaiseEvent(DocumentClickKey, "DocumentClick", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// All three raisers above use DocumentClickKey, the key these accessors register under.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDocumentInfoModel>> DocumentClick
        {
            add { AddHandler(DocumentClickKey, value); }
            remove { RemoveHandler(DocumentClickKey, value); }
        }
        /// <summary>
        /// Preview subscribers share the document payload type and the key with the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDocumentInfoModel>> PreviewDocumentClick
        {
            add { AddPreviewHandler(DocumentClickKey, value); }
            remove { RemovePreviewHandler(DocumentClickKey, value); }
        }

        /// <summary>
        /// Same three-way pattern for open orders; the model overload builds a new
        /// ModelEventArgs&lt;IOpenedOrderInfoModel&gt; on every call.
        /// </summary>
        public static void OnOpenOrderClick(object sender, IOpenedOrderInfoModel e) { RaiseEvent(OpenOrderClickKey, "OpenOrderClick", sender, new ModelEventArgs<IOpenedOrderInfoModel>(e)); }
        /// <summary>
        /// Routed form; the type argument IOpenedOrderInfoModel matches the payload type of
        /// OpenOrderClick.
        /// </summary>
        public static void OnOpenOrderClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOpenedOrderInfoModel>(OpenOrderClickKey, "OpenOrderClick", sender, e); }
        public static void OnOpenOrderClick(object sender) { RaiseEvent(OpenOrderClickKey, "OpenOrderClick", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Subscribers get the opened-order model wrapped in ModelEventArgs.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> OpenOrderClick
        {
            add { AddHandler(OpenOrderClickKey, value); }
            remove { RemoveHandler(OpenOrderClickKey, value); }
        }
        /// <summary>
        /// Internal preview counterpart under OpenOrderClickKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> PreviewOpenOrderClick
        {
            add { AddPreviewHandler(OpenOrderClickKey, value); }
            remove { RemovePreviewHandler(OpenOrderClickKey, value); }
        }

        /// <summary>
        /// Closed orders use IClosedOrderBaseModel as the payload, so the event type, the wrapper
        /// and the RaiseRoutedEvent type argument below all name that same interface.
        /// </summary>
        public static void OnClosedOrderClick(object sender, IClosedOrderBaseModel e) { RaiseEvent(ClosedOrderClickKey, "ClosedOrderClick", sender, new ModelEventArgs<IClosedOrderBaseModel>(e)); }
        public static void OnClosedOrderClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IClosedOrderBaseModel>(ClosedOrderClickKey, "ClosedOrderClick", sender, e); }
        public static void OnClosedOrderClick(object sender) { RaiseEvent(ClosedOrderClickKey, "ClosedOrderClick", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Registered under ClosedOrderClickKey, as are all three raisers above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> ClosedOrderClick
        {
            add { AddHandler(ClosedOrderClickKey, value); }
            remove { RemoveHandler(ClosedOrderClickKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewClosedOrderClick
        {
            add { AddPreviewHandler(ClosedOrderClickKey, value); }
            remove { RemovePreviewHandler(ClosedOrderClickKey, value); }
        }

        /// <summary>
        /// Preliminary-order clicks follow the same pattern with IPreliminaryOrderModel as the
        /// payload type.
        /// </summary>
        public static void OnPreliminaryOrderClick(object sender, IPreliminaryOrderModel e) { RaiseEvent(PreliminaryOrderClickKey, "PreliminaryOrderClick", sender, new ModelEventArgs<IPreliminaryOrderModel>(e)); }
        public static void OnPreliminaryOrderClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IPreliminaryOrderModel>(PreliminaryOrderClickKey, "PreliminaryOrderClick", sender, e); }
        public static void OnPreliminaryOrderClick(object sender) { RaiseEvent(PreliminaryOrderClickKey, "PreliminaryOrderClick", sender, RoutedEventArgsEmpty); }

        public static event EventHandler<ModelEventArgs<IPreliminaryOrderModel>> PreliminaryOrderClick
        {
            add { AddHandler(PreliminaryOrderClickKey, value); }
            remove { RemoveHandler(PreliminaryOrderClickKey, value); }
        }
        /// <summary>
        /// Internal preview twin for preliminary-order clicks.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IPreliminaryOrderModel>> PreviewPreliminaryOrderClick
        {
            add { AddPreviewHandler(PreliminaryOrderClickKey, value); }
            remove { RemovePreviewHandler(PreliminaryOrderClickKey, value); }
        }

        /// <summary>
        /// Carries no model: handlers learn only the sender and the RoutedEventArgs.
        /// </summary>
        public static void OnCurrentOrdersClearSearchString(object sender, RoutedEventArgs e) { RaiseEvent(CurrentOrdersClearSearchStringKey, "CurrentOrdersClearSearchString", sender, e); }
        public static void OnCurrentOrdersClearSearchString(object sender) { RaiseEvent(CurrentOrdersClearSearchStringKey, "CurrentOrdersClearSearchString", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Public subscribers for clearing the current-orders search string.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CurrentOrdersClearSearchString
        {
            add { AddHandler(CurrentOrdersClearSearchStringKey, value); }
            remove { RemoveHandler(CurrentOrdersClearSearchStringKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCurrentOrdersClearSearchString
        {
            add { AddPreviewHandler(CurrentOrdersClearSearchStringKey, value); }
            remove { RemovePreviewHandler(CurrentOrdersClearSearchStringKey, value); }
        }

        /// <summary>
        /// DateTime is a struct, so this overload can never pass null; a date left at its default
        /// arrives as DateTime.MinValue inside ModelEventArgs&lt;DateTime&gt;.
        /// </summary>
        public static void OnChangeDateSearch(object sender, DateTime e) { RaiseEvent(ChangeDateSearchKey, "ChangeDateSearch", sender, new ModelEventArgs<DateTime>(e)); }
        /// <summary>
        /// Routed form with DateTime as the type argument, matching the payload declared by
        /// ChangeDateSearch.
        /// </summary>
        public static void OnChangeDateSearch(object sender, RoutedEventArgs e) { RaiseRoutedEvent<DateTime>(ChangeDateSearchKey, "ChangeDateSearch", sender, e); }
        public static void OnChangeDateSearch(object sender) { RaiseEvent(ChangeDateSearchKey, "ChangeDateSearch", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Subscribers receive the date wrapped in ModelEventArgs&lt;DateTime&gt;, created anew on
        /// each model-overload call.
        /// </summary>
        public static event EventHandler<ModelEventArgs<DateTime>> ChangeDateSearch
        {
            add { AddHandler(ChangeDateSearchKey, value); }
            remove { RemoveHandler(ChangeDateSearchKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<DateTime>> PreviewChangeDateSearch
        {
            add { AddPreviewHandler(ChangeDateSearchKey, value); }
            remove { RemovePreviewHandler(ChangeDateSearchKey, value); }
        }

        /// <summary>
        /// Popup request without a payload; the caller's RoutedEventArgs goes to RaiseEvent
        /// unchanged.
        /// </summary>
        public static void OnShowChooserOrdersSearchTypePopup(object sender, RoutedEventArgs e) { RaiseEvent(ShowChooserOrdersSearchTypePopupKey, "ShowChooserOrdersSearchTypePopup", sender, e); }
        public static void OnShowChooserOrdersSearchTypePopup(object sender) { RaiseEvent(ShowChooserOrdersSearchTypePopupKey, "ShowChooserOrdersSearchTypePopup", sender, RoutedEventArgsEmpty); }

        public static event EventHandler<RoutedEventArgs> ShowChooserOrdersSearchTypePopup
        {
            add { AddHandler(ShowChooserOrdersSearchTypePopupKey, value); }
            remove { RemoveHandler(ShowChooserOrdersSearchTypePopupKey, value); }
        }
        /// <summary>
        /// Internal preview registration for the popup request.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowChooserOrdersSearchTypePopup
        {
            add { AddPreviewHandler(ShowChooserOrdersSearchTypePopupKey, value); }
            remove { RemovePreviewHandler(ShowChooserOrdersSearchTypePopupKey, value); }
        }

        /// <summary>
        /// Unlike PreliminaryOrderClick, this carries no preliminary-order model; handlers get only
        /// the sender and the RoutedEventArgs.
        /// </summary>
        public static void OnConvertPreliminaryOrder(object sender, RoutedEventArgs e) { RaiseEvent(ConvertPreliminaryOrderKey, "ConvertPreliminaryOrder", sender, e); }
        public static void OnConvertPreliminaryOrder(object sender) { RaiseEvent(ConvertPreliminaryOrderKey, "ConvertPreliminaryOrder", sender, RoutedEventArgsEmpty); }

        public static event EventHandler<RoutedEventArgs> ConvertPreliminaryOrder
        {
            add { AddHandler(ConvertPreliminaryOrderKey, value); }
            remove { RemoveHandler(ConvertPreliminaryOrderKey, value); }
        }
        /// <summary>
        /// Preview subscribers for conversion share ConvertPreliminaryOrderKey with the public
        /// event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewConvertPreliminaryOrder
        {
            add { AddPreviewHandler(ConvertPreliminaryOrderKey, value); }
            remove { RemovePreviewHandler(ConvertPreliminaryOrderKey, value); }
        }

        /// <summary>
        /// Deletion request, also with no model payload.
        /// </summary>
        public static void OnDeletePreliminaryOrder(object sender, RoutedEventArgs e) { RaiseEvent(DeletePreliminaryOrderKey, "DeletePreliminaryOrder", sender, e); }
        public static void OnDeletePreliminaryOrder(object sender) { RaiseEvent(DeletePreliminaryOrderKey, "DeletePreliminaryOrder", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Registered under DeletePreliminaryOrderKey, the key both raisers pass.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeletePreliminaryOrder
        {
            add { AddHandler(DeletePreliminaryOrderKey, value); }
            remove { RemoveHandler(DeletePreliminaryOrderKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeletePreliminaryOrder
        {
            add { AddPreviewHandler(DeletePreliminaryOrderKey, value); }
            remove { RemovePreviewHandler(DeletePreliminaryOrderKey, value); }
        }

        /// <summary>
        /// Hide and show of the cooked-products popup are separate notifications with separate
        /// keys, so a handler for one is not called through the other's key.
        /// </summary>
        public static void OnCookedProductsPopupHide(object sender, RoutedEventArgs e) { RaiseEvent(CookedProductsPopupHideKey, "CookedProductsPopupHide", sender, e); }
        public static void OnCookedProductsPopupHide(object sender) { RaiseEvent(CookedProductsPopupHideKey, "CookedProductsPopupHide", sender, RoutedEventArgsEmpty); }

        public static event EventHandler<RoutedEventArgs> CookedProductsPopupHide
        {
            add { AddHandler(CookedProductsPopupHideKey, value); }
            remove { RemoveHandler(CookedProductsPopupHideKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCookedProductsPopupHide
        {
            add { AddPreviewHandler(CookedProductsPopupHideKey, value); }
            remove { RemovePreviewHandler(CookedProductsPopupHideKey, value); }
        }

        /// <summary>
        /// Model overload wraps the cooked product in a new
        /// ModelEventArgs&lt;ICookedProductModel&gt;.
        /// </summary>
        public static void OnCookedProductClick(object sender, ICookedProductModel e) { RaiseEvent(CookedProductClickKey, "CookedProductClick", sender, new ModelEventArgs<ICookedProductModel>(e)); }
        /// <summary>
        /// Routed form with ICookedProductModel as the type argument.
        /// </summary>
        public static void OnCookedProductClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<ICookedProductModel>(CookedProductClickKey, "CookedProductClick", sender, e); }
        public static void OnCookedProductClick(object sender) { RaiseEvent(CookedProductClickKey, "CookedProductClick", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Subscribers get the cooked-product model wrapped in ModelEventArgs.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICookedProductModel>> CookedProductClick
        {
            add { AddHandler(CookedProductClickKey, value); }
            remove { RemoveHandler(CookedProductClickKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<ICookedProductModel>> PreviewCookedProductClick
        {
            add { AddPreviewHandler(CookedProductClickKey, value); }
            remove { RemovePreviewHandler(CookedProductClickKey, value); }
        }

        /// <summary>
        /// Closing the cooked-products notification; no payload beyond the RoutedEventArgs.
        /// </summary>
        public static void OnCookedProductsNotificationClose(object sender, RoutedEventArgs e) { RaiseEvent(CookedProductsNotificationCloseKey, "CookedProductsNotificationClose", sender, e); }
        public static void OnCookedProductsNotificationClose(object sender) { RaiseEvent(CookedProductsNotificationCloseKey, "CookedProductsNotificationClose", sender, RoutedEventArgsEmpty); }

        public static event EventHandler<RoutedEventArgs> CookedProductsNotificationClose
        {
            add { AddHandler(CookedProductsNotificationCloseKey, value); }
            remove { RemoveHandler(CookedProductsNotificationCloseKey, value); }
        }
        /// <summary>
        /// Internal preview counterpart under CookedProductsNotificationCloseKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCookedProductsNotificationClose
        {
            add { AddPreviewHandler(CookedProductsNotificationCloseKey, value); }
            remove { RemovePreviewHandler(CookedProductsNotificationCloseKey, value); }
        }

        /// <summary>
        /// Show counterpart of CookedProductsPopupHide, keyed separately.
        /// </summary>
        public static void OnCookedProductsPopupShow(object sender, RoutedEventArgs e) { RaiseEvent(CookedProductsPopupShowKey, "CookedProductsPopupShow", sender, e); }
        public static void OnCookedProductsPopupShow(object sender) { RaiseEvent(CookedProductsPopupShowKey, "CookedProductsPopupShow", sender, RoutedEventArgsEmpty); }

        /// <summary>
        /// Public subscribers for showing the cooked-products popup.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CookedProductsPopupShow
        {
            add { AddHandler(CookedProductsPopupShowKey, value); }
            remove { RemoveHandler(CookedProductsPopupShowKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCookedProductsPopupShow
        {
            add { AddPreviewHandler(CookedProductsPopupShowKey, value); }
            remove { RemovePreviewHandler(CookedProductsPopupShowKey, value); }
        }

        /// <summary>
        /// The only raiser for this key: callers must supply a CookedProductServingEventArgs, which
        /// goes to RaiseEvent unchanged. There is no sender-only or routed overload.
        /// </summary>
        public static void OnCookedProductServing(object sender, CookedProductServingEventArgs e) { RaiseEvent(CookedProductServingKey, "CookedProductServing", sender, e); }

        /// <summary>
        /// Subscribers are typed for CookedProductServingEventArgs rather than ModelEventArgs,
        /// matching the single raiser above.
        /// </summary>
        public static event EventHandler<CookedProductServingEventArgs> CookedProductServing
        {
            add { AddHandler(CookedProductServingKey, value); }
            remove { RemoveHandler(CookedProductServingKey, value); }
        }
        /// <summary>
        /// Internal preview subscribers receive the same serving arguments type.
        /// </summary>
        internal static event EventHandler<CookedProductServingEventArgs> PreviewCookedProductServing
        {
            add { AddPreviewHandler(CookedProductServingKey, value); }
            remove { RemovePreviewHandler(CookedProductServingKey, value); }
        }

        /// <summary>
        /// Входящий заказ принят для обработки
        /// </summary>
        public static void OnGuestOrderAccepted(object sender, RoutedEventArgs e) { RaiseEvent(GuestOrderAcceptedKey, "GuestOrderAccepted", sender, e); }

        /// <summary>
        /// Входящий заказ принят для обработки
        /// </summary>
        public static void OnGuestOrderAccepted(object sender) { RaiseEvent(GuestOrderAcceptedKey, "GuestOrderAccepted", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Входящий заказ принят для обработки
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GuestOrderAccepted
        {
            // Both GuestOrderAccepted raisers use this key; handlers receive the caller's
            // RoutedEventArgs or RoutedEventArgsEmpty.
            add { AddHandler(GuestOrderAcceptedKey, value); }
            remove { RemoveHandler(GuestOrderAcceptedKey, value); }
        }
        /// <summary>
        /// Internal preview registration for accepted guest orders.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewGuestOrderAccepted
        {
            add { AddPreviewHandler(GuestOrderAcceptedKey, value); }
            remove { RemovePreviewHandler(GuestOrderAcceptedKey, value); }
        }

        /// <summary>
        /// Входящий заказ отменен
        /// </summary>
        public static void OnGuestOrderCancelled(object sender, RoutedEventArgs e) { RaiseEvent(GuestOrderCancelledKey, "GuestOrderCancelled", sender, e); }

        /// <summary>
        /// Входящий заказ отменен
        /// </summary>
        public static void OnGuestOrderCancelled(object sender) { RaiseEvent(GuestOrderCancelledKey, "GuestOrderCancelled", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Входящий заказ отменен
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GuestOrderCancelled
        {
            // Cancellation uses its own key, separate from acceptance, so the two guest-order
            // outcomes reach different subscriber registrations.
            add { AddHandler(GuestOrderCancelledKey, value); }
            remove { RemoveHandler(GuestOrderCancelledKey, value); }
        }
        /// <summary>
        /// Internal preview counterpart under GuestOrderCancelledKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewGuestOrderCancelled
        {
            add { AddPreviewHandler(GuestOrderCancelledKey, value); }
            remove { RemovePreviewHandler(GuestOrderCancelledKey, value); }
        }

        /// <summary>
        /// Входящее сообщение с запросом баланса
        /// </summary>
        public static void OnGuestBalanceRequested(object sender, RoutedEventArgs e) { RaiseEvent(GuestBalanceRequestedKey, "GuestBalanceRequested", sender, e); }

        /// <summary>
        /// Входящее сообщение с запросом баланса
        /// </summary>
        public static void OnGuestBalanceRequested(object sender) { RaiseEvent(GuestBalanceRequestedKey, "GuestBalanceRequested", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Входящее сообщение с запросом баланса
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GuestBalanceRequested
        {
            // Balance requests carry no balance data in their arguments; subscribers get only the
            // sender and RoutedEventArgs.
            add { AddHandler(GuestBalanceRequestedKey, value); }
            remove { RemoveHandler(GuestBalanceRequestedKey, value); }
        }
        /// <summary>
        /// Internal preview registration under GuestBalanceRequestedKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewGuestBalanceRequested
        {
            add { AddPreviewHandler(GuestBalanceRequestedKey, value); }
            remove { RemovePreviewHandler(GuestBalanceRequestedKey, value); }
        }

        /// <summary>
        /// Raises under OrderItemDeleteByGuestKey with the caller's RoutedEventArgs and no model
        /// payload.
        /// </summary>
        public static void OnOrderItemDeleteByGuest(object sender, RoutedEventArgs e) { RaiseEvent(OrderItemDeleteByGuestKey, "OrderItemDeleteByGuest", sender, e); }
        /// <summary>
        /// Sender-only form, passing RoutedEventArgsEmpty under the same key and name.
        /// </summary>
        public static void OnOrderItemDeleteByGuest(object sender) { RaiseEvent(OrderItemDeleteByGuestKey, "OrderItemDeleteByGuest", sender, RoutedEventArgsEmpty); }
    }
}
