/*
 * Exposes delivery-screen notifications as static events on the shared Events class, and ties each
 * notification to one key field such as DeliveryEditKey. Subscribing or unsubscribing through a
 * public event calls AddHandler or RemoveHandler with that key. The internal Preview counterpart
 * calls AddPreviewHandler or RemovePreviewHandler with the same key, so both kinds of subscription
 * are filed under one identifier. The On methods raise a notification by passing the key, the
 * event's name as a string literal, the sender and an argument object to RaiseEvent or
 * RaiseRoutedEvent. Events whose handlers take ModelEventArgs carry a delivery model as payload,
 * and the others use plain RoutedEventArgs.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.Ui.MvcFramework {
    public static partial class Events {
        /// <summary>
        /// This sender-only form raises with RoutedEventArgsEmpty, so the caller supplies no
        /// argument object. The key and the literal "DeliveriesListChangePeriodEnd" go to
        /// RaiseEvent together, and the literal matches the event name declared below, so a rename
        /// has to touch both.
        /// </summary>
        public static void OnDeliveriesListChangePeriodEnd(object sender) { RaiseEvent(DeliveriesListChangePeriodEndKey, "DeliveriesListChangePeriodEnd", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// The custom add and remove accessors mean no delegate field backs this event. A handler
        /// given with += goes to AddHandler under DeliveriesListChangePeriodEndKey, and -= passes
        /// it to RemoveHandler, so both accessors must name the same key field for a subscription
        /// to be undone.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveriesListChangePeriodEnd {
            add { AddHandler(DeliveriesListChangePeriodEndKey, value); }
            remove { RemoveHandler(DeliveriesListChangePeriodEndKey, value); }
        }
        /// <summary>
        /// Being internal, only code inside this assembly can attach Preview handlers. It shares
        /// DeliveriesListChangePeriodEndKey with the public event, and the only thing that marks a
        /// handler as preview is the call to AddPreviewHandler instead of AddHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveriesListChangePeriodEnd {
            add { AddPreviewHandler(DeliveriesListChangePeriodEndKey, value); }
            remove { RemovePreviewHandler(DeliveriesListChangePeriodEndKey, value); }
        }
        /// <summary>
        /// Forwards the caller's RoutedEventArgs unchanged to RaiseEvent, for example the args a
        /// WPF Click handler received, so whatever that object holds is what the raise carries.
        /// </summary>
        public static void OnShowCourierDeliveries(object sender, RoutedEventArgs e) { RaiseEvent(ShowCourierDeliveriesKey, "ShowCourierDeliveries", sender, e); }
        /// <summary>
        /// Convenience form for callers with no args at hand. It substitutes RoutedEventArgsEmpty
        /// and otherwise takes the same path as the two-argument form above.
        /// </summary>
        public static void OnShowCourierDeliveries(object sender) { RaiseEvent(ShowCourierDeliveriesKey, "ShowCourierDeliveries", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers use the EventHandler&lt;RoutedEventArgs&gt; signature, so a method such as void
        /// H(object s, RoutedEventArgs e) can be attached with Events.ShowCourierDeliveries += H.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCourierDeliveries {
            add { AddHandler(ShowCourierDeliveriesKey, value); }
            remove { RemoveHandler(ShowCourierDeliveriesKey, value); }
        }
        /// <summary>
        /// Same key as the public ShowCourierDeliveries event. The preview and normal subscriptions
        /// differ only in which helper stores them.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCourierDeliveries {
            add { AddPreviewHandler(ShowCourierDeliveriesKey, value); }
            remove { RemovePreviewHandler(ShowCourierDeliveriesKey, value); }
        }
        /// <summary>
        /// Each Show notification in this file has its own key field. Raising
        /// ShowSelfServiceDeliveries therefore hands RaiseEvent a different key than raising
        /// ShowCourierDeliveries or the combined ShowCourierAndSelfServiceDeliveries.
        /// </summary>
        public static void OnShowSelfServiceDeliveries(object sender, RoutedEventArgs e) { RaiseEvent(ShowSelfServiceDeliveriesKey, "ShowSelfServiceDeliveries", sender, e); }
        public static void OnShowSelfServiceDeliveries(object sender) { RaiseEvent(ShowSelfServiceDeliveriesKey, "ShowSelfServiceDeliveries", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ShowSelfServiceDeliveries {
            add { AddHandler(ShowSelfServiceDeliveriesKey, value); }
            remove { RemoveHandler(ShowSelfServiceDeliveriesKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewShowSelfServiceDeliveries {
            add { AddPreviewHandler(ShowSelfServiceDeliveriesKey, value); }
            remove { RemovePreviewHandler(ShowSelfServiceDeliveriesKey, value); }
        }
        /// <summary>
        /// The combined courier-and-self-service notification is a separate key, not a raise of the
        /// two single ones. Subscribers interested in all three must attach to each event.
        /// </summary>
        public static void OnShowCourierAndSelfServiceDeliveries(object sender, RoutedEventArgs e) { RaiseEvent(ShowCourierAndSelfServiceDeliveriesKey, "ShowCourierAndSelfServiceDeliveries", sender, e); }
        public static void OnShowCourierAndSelfServiceDeliveries(object sender) { RaiseEvent(ShowCourierAndSelfServiceDeliveriesKey, "ShowCourierAndSelfServiceDeliveries", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ShowCourierAndSelfServiceDeliveries {
            add { AddHandler(ShowCourierAndSelfServiceDeliveriesKey, value); }
            remove { RemoveHandler(ShowCourierAndSelfServiceDeliveriesKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewShowCourierAndSelfServiceDeliveries {
            add { AddPreviewHandler(ShowCourierAndSelfServiceDeliveriesKey, value); }
            remove { RemovePreviewHandler(ShowCourierAndSelfServiceDeliveriesKey, value); }
        }
        /// <summary>
        /// Same two-overload shape as the notifications above: forward the caller's
        /// RoutedEventArgs, or fall back to RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowOrderTypeSelectorPopup(object sender, RoutedEventArgs e) { RaiseEvent(ShowOrderTypeSelectorPopupKey, "ShowOrderTypeSelectorPopup", sender, e); }
        public static void OnShowOrderTypeSelectorPopup(object sender) { RaiseEvent(ShowOrderTypeSelectorPopupKey, "ShowOrderTypeSelectorPopup", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ShowOrderTypeSelectorPopup {
            add { AddHandler(ShowOrderTypeSelectorPopupKey, value); }
            remove { RemoveHandler(ShowOrderTypeSelectorPopupKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewShowOrderTypeSelectorPopup {
            add { AddPreviewHandler(ShowOrderTypeSelectorPopupKey, value); }
            remove { RemovePreviewHandler(ShowOrderTypeSelectorPopupKey, value); }
        }
        /// <summary>
        /// The name literal passed here must stay in step with the event name declared below, as
        /// with every raise in this class.
        /// </summary>
        public static void OnResetAllDeliveriesOrderTypes(object sender, RoutedEventArgs e) { RaiseEvent(ResetAllDeliveriesOrderTypesKey, "ResetAllDeliveriesOrderTypes", sender, e); }
        public static void OnResetAllDeliveriesOrderTypes(object sender) { RaiseEvent(ResetAllDeliveriesOrderTypesKey, "ResetAllDeliveriesOrderTypes", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ResetAllDeliveriesOrderTypes {
            add { AddHandler(ResetAllDeliveriesOrderTypesKey, value); }
            remove { RemoveHandler(ResetAllDeliveriesOrderTypesKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewResetAllDeliveriesOrderTypes {
            add { AddPreviewHandler(ResetAllDeliveriesOrderTypesKey, value); }
            remove { RemovePreviewHandler(ResetAllDeliveriesOrderTypesKey, value); }
        }
        /// <summary>
        /// Model-carrying form. The chooser model e is wrapped in a new
        /// ModelEventArgs&lt;IDeliveryOrderTypeItemChooserModel&gt; on each call and raised through
        /// the generic RaiseEvent&lt;T&gt;, whose type argument matches the handler signature of
        /// the event below. A literal null for e does not compile, because null converts to both
        /// this overload's parameter and the RoutedEventArgs one; cast it to choose one.
        /// </summary>
        public static void OnDeliveryOrderTypeInFilterSelected(object sender, IDeliveryOrderTypeItemChooserModel e) { RaiseEvent<IDeliveryOrderTypeItemChooserModel>(DeliveryOrderTypeInFilterSelectedKey, "DeliveryOrderTypeInFilterSelected", sender, new ModelEventArgs<IDeliveryOrderTypeItemChooserModel>(e)); }
        /// <summary>
        /// When the caller holds RoutedEventArgs rather than a model, this overload sends them to
        /// RaiseRoutedEvent&lt;T&gt; instead of RaiseEvent. It still tags the raise with the
        /// chooser model type, and it builds no ModelEventArgs itself.
        /// </summary>
        public static void OnDeliveryOrderTypeInFilterSelected(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryOrderTypeItemChooserModel>(DeliveryOrderTypeInFilterSelectedKey, "DeliveryOrderTypeInFilterSelected", sender, e); }
        /// <summary>
        /// The sender-only form uses the non-generic RaiseEvent with RoutedEventArgsEmpty, so this
        /// raise carries no chooser model even though the event's handlers are typed for
        /// ModelEventArgs.
        /// </summary>
        public static void OnDeliveryOrderTypeInFilterSelected(object sender) { RaiseEvent(DeliveryOrderTypeInFilterSelectedKey, "DeliveryOrderTypeInFilterSelected", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers take ModelEventArgs&lt;IDeliveryOrderTypeItemChooserModel&gt;, so the selected
        /// chooser model travels inside the args object, not as the sender.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryOrderTypeItemChooserModel>> DeliveryOrderTypeInFilterSelected {
            add { AddHandler(DeliveryOrderTypeInFilterSelectedKey, value); }
            remove { RemoveHandler(DeliveryOrderTypeInFilterSelectedKey, value); }
        }
        /// <summary>
        /// Preview handlers are typed the same as the public ones and are filed under the same
        /// DeliveryOrderTypeInFilterSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryOrderTypeItemChooserModel>> PreviewDeliveryOrderTypeInFilterSelected {
            add { AddPreviewHandler(DeliveryOrderTypeInFilterSelectedKey, value); }
            remove { RemovePreviewHandler(DeliveryOrderTypeInFilterSelectedKey, value); }
        }
        /// <summary>
        /// ShowAllCourierDeliveries has its own key, distinct from ShowCourierDeliveries, so the
        /// two are raised and subscribed independently.
        /// </summary>
        public static void OnShowAllCourierDeliveries(object sender, RoutedEventArgs e) { RaiseEvent(ShowAllCourierDeliveriesKey, "ShowAllCourierDeliveries", sender, e); }
        public static void OnShowAllCourierDeliveries(object sender) { RaiseEvent(ShowAllCourierDeliveriesKey, "ShowAllCourierDeliveries", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ShowAllCourierDeliveries {
            add { AddHandler(ShowAllCourierDeliveriesKey, value); }
            remove { RemoveHandler(ShowAllCourierDeliveriesKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewShowAllCourierDeliveries {
            add { AddPreviewHandler(ShowAllCourierDeliveriesKey, value); }
            remove { RemovePreviewHandler(ShowAllCourierDeliveriesKey, value); }
        }
        /// <summary>
        /// The self-service counterpart of ShowAllCourierDeliveries, also with its own key.
        /// </summary>
        public static void OnShowAllSelfServiceDeliveries(object sender, RoutedEventArgs e) { RaiseEvent(ShowAllSelfServiceDeliveriesKey, "ShowAllSelfServiceDeliveries", sender, e); }
        public static void OnShowAllSelfServiceDeliveries(object sender) { RaiseEvent(ShowAllSelfServiceDeliveriesKey, "ShowAllSelfServiceDeliveries", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ShowAllSelfServiceDeliveries {
            add { AddHandler(ShowAllSelfServiceDeliveriesKey, value); }
            remove { RemoveHandler(ShowAllSelfServiceDeliveriesKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewShowAllSelfServiceDeliveries {
            add { AddPreviewHandler(ShowAllSelfServiceDeliveriesKey, value); }
            remove { RemovePreviewHandler(ShowAllSelfServiceDeliveriesKey, value); }
        }
        /// <summary>
        /// Forwards the caller's args unchanged, and the sender-only overload below substitutes
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnOpenDeliverySettings(object sender, RoutedEventArgs e) { RaiseEvent(OpenDeliverySettingsKey, "OpenDeliverySettings", sender, e); }
        public static void OnOpenDeliverySettings(object sender) { RaiseEvent(OpenDeliverySettingsKey, "OpenDeliverySettings", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> OpenDeliverySettings {
            add { AddHandler(OpenDeliverySettingsKey, value); }
            remove { RemoveHandler(OpenDeliverySettingsKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewOpenDeliverySettings {
            add { AddPreviewHandler(OpenDeliverySettingsKey, value); }
            remove { RemovePreviewHandler(OpenDeliverySettingsKey, value); }
        }
        public static void OnChangeDeliveriesListFilter(object sender, RoutedEventArgs e) { RaiseEvent(ChangeDeliveriesListFilterKey, "ChangeDeliveriesListFilter", sender, e); }
        public static void OnChangeDeliveriesListFilter(object sender) { RaiseEvent(ChangeDeliveriesListFilterKey, "ChangeDeliveriesListFilter", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point for ChangeDeliveriesListFilter. It is keyed separately from
        /// DeliveriesListChangePeriodEnd, so handlers for a filter change and for a period change
        /// are attached separately.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ChangeDeliveriesListFilter {
            add { AddHandler(ChangeDeliveriesListFilterKey, value); }
            remove { RemoveHandler(ChangeDeliveriesListFilterKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewChangeDeliveriesListFilter {
            add { AddPreviewHandler(ChangeDeliveriesListFilterKey, value); }
            remove { RemovePreviewHandler(ChangeDeliveriesListFilterKey, value); }
        }
        /// <summary>
        /// Courier and self-service creation are two notifications with two keys. A screen that
        /// offers both must raise the one matching the delivery kind.
        /// </summary>
        public static void OnCreateCourierDelivery(object sender, RoutedEventArgs e) { RaiseEvent(CreateCourierDeliveryKey, "CreateCourierDelivery", sender, e); }
        public static void OnCreateCourierDelivery(object sender) { RaiseEvent(CreateCourierDeliveryKey, "CreateCourierDelivery", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CreateCourierDelivery {
            add { AddHandler(CreateCourierDeliveryKey, value); }
            remove { RemoveHandler(CreateCourierDeliveryKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCreateCourierDelivery {
            add { AddPreviewHandler(CreateCourierDeliveryKey, value); }
            remove { RemovePreviewHandler(CreateCourierDeliveryKey, value); }
        }
        public static void OnCreateSelfServiceDelivery(object sender, RoutedEventArgs e) { RaiseEvent(CreateSelfServiceDeliveryKey, "CreateSelfServiceDelivery", sender, e); }
        public static void OnCreateSelfServiceDelivery(object sender) { RaiseEvent(CreateSelfServiceDeliveryKey, "CreateSelfServiceDelivery", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CreateSelfServiceDelivery {
            add { AddHandler(CreateSelfServiceDeliveryKey, value); }
            remove { RemoveHandler(CreateSelfServiceDeliveryKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCreateSelfServiceDelivery {
            add { AddPreviewHandler(CreateSelfServiceDeliveryKey, value); }
            remove { RemovePreviewHandler(CreateSelfServiceDeliveryKey, value); }
        }
        /// <summary>
        /// Apply and cancel use separate keys, DeliveryApplyChangesKey and
        /// DeliveryCancelChangesKey, and each has its own public and preview subscription pair.
        /// </summary>
        public static void OnDeliveryApplyChanges(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryApplyChangesKey, "DeliveryApplyChanges", sender, e); }
        public static void OnDeliveryApplyChanges(object sender) { RaiseEvent(DeliveryApplyChangesKey, "DeliveryApplyChanges", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> DeliveryApplyChanges {
            add { AddHandler(DeliveryApplyChangesKey, value); }
            remove { RemoveHandler(DeliveryApplyChangesKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryApplyChanges {
            add { AddPreviewHandler(DeliveryApplyChangesKey, value); }
            remove { RemovePreviewHandler(DeliveryApplyChangesKey, value); }
        }
        public static void OnDeliveryCancelChanges(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryCancelChangesKey, "DeliveryCancelChanges", sender, e); }
        public static void OnDeliveryCancelChanges(object sender) { RaiseEvent(DeliveryCancelChangesKey, "DeliveryCancelChanges", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> DeliveryCancelChanges {
            add { AddHandler(DeliveryCancelChangesKey, value); }
            remove { RemoveHandler(DeliveryCancelChangesKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCancelChanges {
            add { AddPreviewHandler(DeliveryCancelChangesKey, value); }
            remove { RemovePreviewHandler(DeliveryCancelChangesKey, value); }
        }
        /// <summary>
        /// Traced: OnDeliveryEdit(view, info) builds new
        /// ModelEventArgs&lt;IDeliveryInfoModel&gt;(info) and calls
        /// RaiseEvent&lt;IDeliveryInfoModel&gt;(DeliveryEditKey, "DeliveryEdit", view, args). A
        /// handler added with Events.DeliveryEdit += h was passed to AddHandler under that same
        /// DeliveryEditKey. As above, a bare null second argument is ambiguous between this and the
        /// RoutedEventArgs overload.
        /// </summary>
        public static void OnDeliveryEdit(object sender, IDeliveryInfoModel e) { RaiseEvent<IDeliveryInfoModel>(DeliveryEditKey, "DeliveryEdit", sender, new ModelEventArgs<IDeliveryInfoModel>(e)); }
        /// <summary>
        /// Sends existing RoutedEventArgs through RaiseRoutedEvent&lt;IDeliveryInfoModel&gt;
        /// instead of wrapping a model.
        /// </summary>
        public static void OnDeliveryEdit(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryInfoModel>(DeliveryEditKey, "DeliveryEdit", sender, e); }
        /// <summary>
        /// Raises with RoutedEventArgsEmpty through the non-generic RaiseEvent, so no
        /// IDeliveryInfoModel accompanies this call.
        /// </summary>
        public static void OnDeliveryEdit(object sender) { RaiseEvent(DeliveryEditKey, "DeliveryEdit", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers receive the delivery model inside ModelEventArgs&lt;IDeliveryInfoModel&gt;,
        /// which the first OnDeliveryEdit overload builds.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> DeliveryEdit {
            add { AddHandler(DeliveryEditKey, value); }
            remove { RemoveHandler(DeliveryEditKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> PreviewDeliveryEdit {
            add { AddPreviewHandler(DeliveryEditKey, value); }
            remove { RemovePreviewHandler(DeliveryEditKey, value); }
        }
        /// <summary>
        /// Matches DeliveryEdit in payload type and in its three overloads, but has its own key and
        /// name literal. Handlers attached to DeliveryEdit are filed apart from those attached
        /// here.
        /// </summary>
        public static void OnDeliveryEditFromCourierScreen(object sender, IDeliveryInfoModel e) { RaiseEvent<IDeliveryInfoModel>(DeliveryEditFromCourierScreenKey, "DeliveryEditFromCourierScreen", sender, new ModelEventArgs<IDeliveryInfoModel>(e)); }
        public static void OnDeliveryEditFromCourierScreen(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryInfoModel>(DeliveryEditFromCourierScreenKey, "DeliveryEditFromCourierScreen", sender, e); }
        public static void OnDeliveryEditFromCourierScreen(object sender) { RaiseEvent(DeliveryEditFromCourierScreenKey, "DeliveryEditFromCourierScreen", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> DeliveryEditFromCourierScreen {
            add { AddHandler(DeliveryEditFromCourierScreenKey, value); }
            remove { RemoveHandler(DeliveryEditFromCourierScreenKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> PreviewDeliveryEditFromCourierScreen {
            add { AddPreviewHandler(DeliveryEditFromCourierScreenKey, value); }
            remove { RemovePreviewHandler(DeliveryEditFromCourierScreenKey, value); }
        }
        /// <summary>
        /// Forwards the caller's args. The sender-only form below substitutes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnDeliverySwitchToAdditionalOperations(object sender, RoutedEventArgs e) { RaiseEvent(DeliverySwitchToAdditionalOperationsKey, "DeliverySwitchToAdditionalOperations", sender, e); }
        public static void OnDeliverySwitchToAdditionalOperations(object sender) { RaiseEvent(DeliverySwitchToAdditionalOperationsKey, "DeliverySwitchToAdditionalOperations", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> DeliverySwitchToAdditionalOperations {
            add { AddHandler(DeliverySwitchToAdditionalOperationsKey, value); }
            remove { RemoveHandler(DeliverySwitchToAdditionalOperationsKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySwitchToAdditionalOperations {
            add { AddPreviewHandler(DeliverySwitchToAdditionalOperationsKey, value); }
            remove { RemovePreviewHandler(DeliverySwitchToAdditionalOperationsKey, value); }
        }
        /// <summary>
        /// DeliveryLockUI follows the same pattern of two overloads, one public event and one
        /// internal preview event, all under DeliveryLockUIKey.
        /// </summary>
        public static void OnDeliveryLockUI(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryLockUIKey, "DeliveryLockUI", sender, e); }
        public static void OnDeliveryLockUI(object sender) { RaiseEvent(DeliveryLockUIKey, "DeliveryLockUI", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> DeliveryLockUI {
            add { AddHandler(DeliveryLockUIKey, value); }
            remove { RemoveHandler(DeliveryLockUIKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryLockUI {
            add { AddPreviewHandler(DeliveryLockUIKey, value); }
            remove { RemovePreviewHandler(DeliveryLockUIKey, value); }
        }
        /// <summary>
        /// The three Select notifications (courier, order type, marketing source) each use their
        /// own key, so one handler cannot listen to all three through a single subscription here.
        /// </summary>
        public static void OnDeliverySelectCourier(object sender, RoutedEventArgs e) { RaiseEvent(DeliverySelectCourierKey, "DeliverySelectCourier", sender, e); }
        public static void OnDeliverySelectCourier(object sender) { RaiseEvent(DeliverySelectCourierKey, "DeliverySelectCourier", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> DeliverySelectCourier {
            add { AddHandler(DeliverySelectCourierKey, value); }
            remove { RemoveHandler(DeliverySelectCourierKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectCourier {
            add { AddPreviewHandler(DeliverySelectCourierKey, value); }
            remove { RemovePreviewHandler(DeliverySelectCourierKey, value); }
        }
        public static void OnDeliverySelectOrderType(object sender, RoutedEventArgs e) { RaiseEvent(DeliverySelectOrderTypeKey, "DeliverySelectOrderType", sender, e); }
        public static void OnDeliverySelectOrderType(object sender) { RaiseEvent(DeliverySelectOrderTypeKey, "DeliverySelectOrderType", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> DeliverySelectOrderType {
            add { AddHandler(DeliverySelectOrderTypeKey, value); }
            remove { RemoveHandler(DeliverySelectOrderTypeKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectOrderType {
            add { AddPreviewHandler(DeliverySelectOrderTypeKey, value); }
            remove { RemovePreviewHandler(DeliverySelectOrderTypeKey, value); }
        }
        /// <summary>
        /// Same shape as the other Select notifications, keyed by DeliverySelectMarketingSourceKey.
        /// </summary>
        public static void OnDeliverySelectMarketingSource(object sender, RoutedEventArgs e) { RaiseEvent(DeliverySelectMarketingSourceKey, "DeliverySelectMarketingSource", sender, e); }
        public static void OnDeliverySelectMarketingSource(object sender) { RaiseEvent(DeliverySelectMarketingSourceKey, "DeliverySelectMarketingSource", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> DeliverySelectMarketingSource {
            add { AddHandler(DeliverySelectMarketingSourceKey, value); }
            remove { RemoveHandler(DeliverySelectMarketingSourceKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectMarketingSource {
            add { AddPreviewHandler(DeliverySelectMarketingSourceKey, value); }
            remove { RemovePreviewHandler(DeliverySelectMarketingSourceKey, value); }
        }
        /// <summary>
        /// Forwards the caller's args, for example those of the click that reported the problem, or
        /// uses RoutedEventArgsEmpty in the overload below.
        /// </summary>
        public static void OnDeliveryProblemClick(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryProblemClickKey, "DeliveryProblemClick", sender, e); }
        public static void OnDeliveryProblemClick(object sender) { RaiseEvent(DeliveryProblemClickKey, "DeliveryProblemClick", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> DeliveryProblemClick {
            add { AddHandler(DeliveryProblemClickKey, value); }
            remove { RemoveHandler(DeliveryProblemClickKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryProblemClick {
            add { AddPreviewHandler(DeliveryProblemClickKey, value); }
            remove { RemovePreviewHandler(DeliveryProblemClickKey, value); }
        }
        public static void OnDeliveryOrderPrint(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryOrderPrintKey, "DeliveryOrderPrint", sender, e); }
        public static void OnDeliveryOrderPrint(object sender) { RaiseEvent(DeliveryOrderPrintKey, "DeliveryOrderPrint", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Subscribers attach here with the usual += syntax. Add and remove both use
        /// DeliveryOrderPrintKey, the key the two OnDeliveryOrderPrint overloads raise with.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryOrderPrint {
            add { AddHandler(DeliveryOrderPrintKey, value); }
            remove { RemoveHandler(DeliveryOrderPrintKey, value); }
        }
    }
}
