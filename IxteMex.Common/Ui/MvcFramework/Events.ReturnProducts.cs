/*
 * Declares the return-products and correction-cheque events of the static Events hub as thin
 * wrappers, leaving all storage and dispatch to helper methods of the partial class. Each region
 * ties its members to one key field. The On methods pass that key, the event's own name from
 * nameof, the sender and an argument object to RaiseEvent or RaiseRoutedEvent. The add and remove
 * accessors register handlers under the same key through AddHandler and RemoveHandler. All but the
 * last region also declare an internal Preview event, which uses the same key but goes through
 * AddPreviewHandler and RemovePreviewHandler.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.MvcFramework {
    public static partial class Events {
        #region event CorrectionChequeEditTaxRateVat5
        /// <summary>
        /// Raises the event with arguments the caller already holds. The key here is the same one
        /// the accessors below use, which is what links this raise to its subscribers. nameof
        /// supplies the event name as a string, so renaming the event also changes the name
        /// RaiseEvent receives.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat5(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat5Key, nameof(CorrectionChequeEditTaxRateVat5), sender, e); }
        /// <summary>
        /// Overload for callers that have no arguments of their own. It passes RoutedEventArgsEmpty
        /// instead of null, so handlers receive that object as e and can read it without a null
        /// check.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat5(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat5Key, nameof(CorrectionChequeEditTaxRateVat5), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription point. add and remove forward to AddHandler and RemoveHandler with
        /// the key used by both On overloads above, so a handler attached here is reached whichever
        /// overload raises the event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat5 { add { AddHandler(CorrectionChequeEditTaxRateVat5Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat5Key, value); } }
        /// <summary>
        /// Internal companion of the public event. It is keyed the same way but registers through
        /// the Preview helpers, so its handlers are kept by a different pair of methods from those
        /// of the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat5 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat5Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat5Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat5

        #region event CorrectionChequeEditTaxRateVat5To105
        /// <summary>
        /// The key and the nameof string are the only values that tell RaiseEvent which event this
        /// is. When a region is copied to add another rate, both must be changed together with the
        /// event name.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat5To105(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat5To105Key, nameof(CorrectionChequeEditTaxRateVat5To105), sender, e); }
        /// <summary>
        /// Like every sender-only overload in this class, it goes through RaiseEvent rather than
        /// RaiseRoutedEvent, with RoutedEventArgsEmpty standing in for the arguments.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat5To105(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat5To105Key, nameof(CorrectionChequeEditTaxRateVat5To105), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Removing a handler goes through RemoveHandler with the same key. Code that subscribed
        /// here should unsubscribe here and not through the Preview event, which uses other
        /// helpers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat5To105 { add { AddHandler(CorrectionChequeEditTaxRateVat5To105Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat5To105Key, value); } }
        /// <summary>
        /// Because it is internal, only this assembly can subscribe to the preview form. Outside
        /// code sees just the public event above.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat5To105 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat5To105Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat5To105Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat5To105

        #region event CorrectionChequeEditTaxRateVat7
        /// <summary>
        /// A WPF click handler that already has a RoutedEventArgs can call this directly. The
        /// sender and e are forwarded unchanged, so subscribers see the original source control as
        /// sender.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat7(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat7Key, nameof(CorrectionChequeEditTaxRateVat7), sender, e); }
        /// <summary>
        /// Suited to code-behind or controller calls that have no routed arguments at hand. The
        /// sender is still forwarded, so handlers can tell which object raised the event.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat7(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat7Key, nameof(CorrectionChequeEditTaxRateVat7), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Subscribers are typed EventHandler&lt;RoutedEventArgs&gt;, which matches both raising
        /// overloads above, since each of them supplies a RoutedEventArgs value.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat7 { add { AddHandler(CorrectionChequeEditTaxRateVat7Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat7Key, value); } }
        /// <summary>
        /// Preview subscriptions use the same key as the public event, so the two stay linked to
        /// one event identity while being stored through separate helpers.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat7 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat7Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat7Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat7

        #region event CorrectionChequeEditTaxRateVat7To107
        /// <summary>
        /// Same shape as the other rate regions. Only the key, the nameof target and the member
        /// names differ, so a mismatch between them would send the raise to another event's key.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat7To107(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat7To107Key, nameof(CorrectionChequeEditTaxRateVat7To107), sender, e); }
        /// <summary>
        /// Passes RoutedEventArgsEmpty. Handlers that inspect e should treat it as carrying no
        /// routing source of its own.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat7To107(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat7To107Key, nameof(CorrectionChequeEditTaxRateVat7To107), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// The accessors add no logic of their own; any filtering or duplicate handling on
        /// subscribe happens inside AddHandler and RemoveHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat7To107 { add { AddHandler(CorrectionChequeEditTaxRateVat7To107Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat7To107Key, value); } }
        /// <summary>
        /// Internal preview accessor paired with the public event above by the shared key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat7To107 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat7To107Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat7To107Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat7To107

        #region event CorrectionChequeEditTaxRateVat10
        /// <summary>
        /// Forwards the caller's RoutedEventArgs object itself rather than a copy made here, so
        /// changes a handler makes to e are seen by the caller afterwards.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat10(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat10Key, nameof(CorrectionChequeEditTaxRateVat10), sender, e); }
        /// <summary>
        /// Sender-only form of the raise above. It differs only in supplying RoutedEventArgsEmpty.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat10(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat10Key, nameof(CorrectionChequeEditTaxRateVat10), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers added here are reached by raises from either On overload, because both pass the
        /// same key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat10 { add { AddHandler(CorrectionChequeEditTaxRateVat10Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat10Key, value); } }
        /// <summary>
        /// Preview registration for the same key. It is not visible outside the assembly.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat10 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat10Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat10Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat10

        #region event CorrectionChequeEditTaxRateVat10To110
        /// <summary>
        /// Paired with the rate region above by name but keyed separately, so raising one of the
        /// two never passes this key on behalf of the other.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat10To110(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat10To110Key, nameof(CorrectionChequeEditTaxRateVat10To110), sender, e); }
        /// <summary>
        /// Sender-only raise. It uses the same key and name as the overload above.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat10To110(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat10To110Key, nameof(CorrectionChequeEditTaxRateVat10To110), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Public subscription through the shared AddHandler and RemoveHandler helpers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat10To110 { add { AddHandler(CorrectionChequeEditTaxRateVat10To110Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat10To110Key, value); } }
        /// <summary>
        /// Internal preview subscription, keyed as above.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat10To110 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat10To110Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat10To110Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat10To110

        #region event CorrectionChequeEditTaxRateVat20
        /// <summary>
        /// Follows the rate-event pattern, passing the key and nameof string to RaiseEvent together
        /// with the caller's arguments.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat20(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat20Key, nameof(CorrectionChequeEditTaxRateVat20), sender, e); }
        /// <summary>
        /// Uses RoutedEventArgsEmpty so callers without arguments need not build one.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat20(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat20Key, nameof(CorrectionChequeEditTaxRateVat20), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Both accessors forward the same key, so add and remove always act on the same
        /// registration.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat20 { add { AddHandler(CorrectionChequeEditTaxRateVat20Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat20Key, value); } }
        /// <summary>
        /// Preview accessors mirror the public ones but call the Preview helpers.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat20 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat20Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat20Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat20

        #region event CorrectionChequeEditTaxRateVat20To120
        /// <summary>
        /// Raises under its own key, which is distinct in this code from the key of the region
        /// above.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat20To120(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat20To120Key, nameof(CorrectionChequeEditTaxRateVat20To120), sender, e); }
        /// <summary>
        /// Sender-only overload with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat20To120(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat20To120Key, nameof(CorrectionChequeEditTaxRateVat20To120), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Subscription accessors keyed to this event only.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat20To120 { add { AddHandler(CorrectionChequeEditTaxRateVat20To120Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat20To120Key, value); } }
        /// <summary>
        /// Internal preview counterpart.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat20To120 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat20To120Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat20To120Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat20To120

        #region event CorrectionChequeEditTaxRateVat22
        /// <summary>
        /// Rate event raise with the caller's arguments forwarded as given.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat22(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat22Key, nameof(CorrectionChequeEditTaxRateVat22), sender, e); }
        /// <summary>
        /// Sender-only overload. It never passes null as e.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat22(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat22Key, nameof(CorrectionChequeEditTaxRateVat22), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Subscribers are typed for RoutedEventArgs, matching both overloads.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat22 { add { AddHandler(CorrectionChequeEditTaxRateVat22Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat22Key, value); } }
        /// <summary>
        /// Preview subscription is internal and shares this key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat22 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat22Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat22Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat22

        #region event CorrectionChequeEditTaxRateVat22To122
        /// <summary>
        /// Last of the paired rate events. It follows the same key-plus-name raising pattern as the
        /// other rate regions.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat22To122(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat22To122Key, nameof(CorrectionChequeEditTaxRateVat22To122), sender, e); }
        /// <summary>
        /// Argument-free raise through RoutedEventArgsEmpty.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat22To122(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat22To122Key, nameof(CorrectionChequeEditTaxRateVat22To122), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat22To122 { add { AddHandler(CorrectionChequeEditTaxRateVat22To122Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat22To122Key, value); } }
        /// <summary>
        /// Preview registration through AddPreviewHandler and RemovePreviewHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat22To122 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat22To122Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat22To122Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat22To122

        #region event SelectPaymentType
        /// <summary>
        /// Payment-type selection event, raised with the caller's RoutedEventArgs through the same
        /// RaiseEvent helper as the tax-rate events.
        /// </summary>
        public static void OnSelectPaymentType(object sender, RoutedEventArgs e) { RaiseEvent(SelectPaymentTypeKey, nameof(SelectPaymentType), sender, e); }
        /// <summary>
        /// Lets non-UI code raise the selection without building arguments.
        /// </summary>
        public static void OnSelectPaymentType(object sender) { RaiseEvent(SelectPaymentTypeKey, nameof(SelectPaymentType), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> SelectPaymentType { add { AddHandler(SelectPaymentTypeKey, value); } remove { RemoveHandler(SelectPaymentTypeKey, value); } }
        /// <summary>
        /// Internal preview form keyed the same as the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectPaymentType { add { AddPreviewHandler(SelectPaymentTypeKey, value); } remove { RemovePreviewHandler(SelectPaymentTypeKey, value); } }
        #endregion event SelectPaymentType

        #region event PrintReturnCheque
        /// <summary>
        /// Raised with the caller's arguments. What printing follows is up to the handlers
        /// registered under this key.
        /// </summary>
        public static void OnPrintReturnCheque(object sender, RoutedEventArgs e) { RaiseEvent(PrintReturnChequeKey, nameof(PrintReturnCheque), sender, e); }
        /// <summary>
        /// Sender-only raise, so a command or controller can start it directly.
        /// </summary>
        public static void OnPrintReturnCheque(object sender) { RaiseEvent(PrintReturnChequeKey, nameof(PrintReturnCheque), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> PrintReturnCheque { add { AddHandler(PrintReturnChequeKey, value); } remove { RemoveHandler(PrintReturnChequeKey, value); } }
        /// <summary>
        /// Internal preview subscription for the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrintReturnCheque { add { AddPreviewHandler(PrintReturnChequeKey, value); } remove { RemovePreviewHandler(PrintReturnChequeKey, value); } }
        #endregion event PrintReturnCheque
        
        #region event ReturnProductsChangeItemParent
        /// <summary>
        /// Plain routed event. It carries no model, so handlers get only sender and RoutedEventArgs
        /// and must take any item data from the sender.
        /// </summary>
        public static void OnReturnProductsChangeItemParent(object sender, RoutedEventArgs e) { RaiseEvent(ReturnProductsChangeItemParentKey, nameof(ReturnProductsChangeItemParent), sender, e); }
        /// <summary>
        /// Sender-only variant with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnReturnProductsChangeItemParent(object sender) { RaiseEvent(ReturnProductsChangeItemParentKey, nameof(ReturnProductsChangeItemParent), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ReturnProductsChangeItemParent { add { AddHandler(ReturnProductsChangeItemParentKey, value); } remove { RemoveHandler(ReturnProductsChangeItemParentKey, value); } }
        /// <summary>
        /// Preview counterpart.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChangeItemParent { add { AddPreviewHandler(ReturnProductsChangeItemParentKey, value); } remove { RemovePreviewHandler(ReturnProductsChangeItemParentKey, value); } }
        #endregion event ReturnProductsChangeItemParent

        #region event ReturnProductsAdditionalOperations
        /// <summary>
        /// Carries only routed arguments. The related PerformPluginActionForPastOrder event below
        /// is the one that passes an additional-operations model.
        /// </summary>
        public static void OnReturnProductsAdditionalOperations(object sender, RoutedEventArgs e) { RaiseEvent(ReturnProductsAdditionalOperationsKey, nameof(ReturnProductsAdditionalOperations), sender, e); }
        public static void OnReturnProductsAdditionalOperations(object sender) { RaiseEvent(ReturnProductsAdditionalOperationsKey, nameof(ReturnProductsAdditionalOperations), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ReturnProductsAdditionalOperations { add { AddHandler(ReturnProductsAdditionalOperationsKey, value); } remove { RemoveHandler(ReturnProductsAdditionalOperationsKey, value); } }
        /// <summary>
        /// Internal preview form.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsAdditionalOperations { add { AddPreviewHandler(ReturnProductsAdditionalOperationsKey, value); } remove { RemovePreviewHandler(ReturnProductsAdditionalOperationsKey, value); } }
        #endregion event ReturnProductsAdditionalOperations

        #region event ReturnProductsChooseRestaurantSection
        /// <summary>
        /// Selection event with routed arguments only. Any chosen value must come from the sender
        /// or from state read by the handler.
        /// </summary>
        public static void OnReturnProductsChooseRestaurantSection(object sender, RoutedEventArgs e) { RaiseEvent(ReturnProductsChooseRestaurantSectionKey, nameof(ReturnProductsChooseRestaurantSection), sender, e); }
        public static void OnReturnProductsChooseRestaurantSection(object sender) { RaiseEvent(ReturnProductsChooseRestaurantSectionKey, nameof(ReturnProductsChooseRestaurantSection), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ReturnProductsChooseRestaurantSection { add { AddHandler(ReturnProductsChooseRestaurantSectionKey, value); } remove { RemoveHandler(ReturnProductsChooseRestaurantSectionKey, value); } }
        /// <summary>
        /// Internal preview subscription.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChooseRestaurantSection { add { AddPreviewHandler(ReturnProductsChooseRestaurantSectionKey, value); } remove { RemovePreviewHandler(ReturnProductsChooseRestaurantSectionKey, value); } }
        #endregion event ReturnProductsChooseRestaurantSection

        #region event ReturnProductsChooseOrderType
        /// <summary>
        /// Same pattern as the selection events above.
        /// </summary>
        public static void OnReturnProductsChooseOrderType(object sender, RoutedEventArgs e) { RaiseEvent(ReturnProductsChooseOrderTypeKey, nameof(ReturnProductsChooseOrderType), sender, e); }
        public static void OnReturnProductsChooseOrderType(object sender) { RaiseEvent(ReturnProductsChooseOrderTypeKey, nameof(ReturnProductsChooseOrderType), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ReturnProductsChooseOrderType { add { AddHandler(ReturnProductsChooseOrderTypeKey, value); } remove { RemoveHandler(ReturnProductsChooseOrderTypeKey, value); } }
        internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChooseOrderType { add { AddPreviewHandler(ReturnProductsChooseOrderTypeKey, value); } remove { RemovePreviewHandler(ReturnProductsChooseOrderTypeKey, value); } }
        #endregion event ReturnProductsChooseOrderType

        #region event ReturnProductsChooseTaxationSystem
        /// <summary>
        /// Routed-only selection event; its key and name must stay paired as in every region.
        /// </summary>
        public static void OnReturnProductsChooseTaxationSystem(object sender, RoutedEventArgs e) { RaiseEvent(ReturnProductsChooseTaxationSystemKey, nameof(ReturnProductsChooseTaxationSystem), sender, e); }
        public static void OnReturnProductsChooseTaxationSystem(object sender) { RaiseEvent(ReturnProductsChooseTaxationSystemKey, nameof(ReturnProductsChooseTaxationSystem), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ReturnProductsChooseTaxationSystem { add { AddHandler(ReturnProductsChooseTaxationSystemKey, value); } remove { RemoveHandler(ReturnProductsChooseTaxationSystemKey, value); } }
        internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChooseTaxationSystem { add { AddPreviewHandler(ReturnProductsChooseTaxationSystemKey, value); } remove { RemovePreviewHandler(ReturnProductsChooseTaxationSystemKey, value); } }
        #endregion event ReturnProductsChooseTaxationSystem

        #region event ReturnProductsChooseRemovalType
        /// <summary>
        /// Routed-only selection event raised through RaiseEvent.
        /// </summary>
        public static void OnReturnProductsChooseRemovalType(object sender, RoutedEventArgs e) { RaiseEvent(ReturnProductsChooseRemovalTypeKey, nameof(ReturnProductsChooseRemovalType), sender, e); }
        public static void OnReturnProductsChooseRemovalType(object sender) { RaiseEvent(ReturnProductsChooseRemovalTypeKey, nameof(ReturnProductsChooseRemovalType), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ReturnProductsChooseRemovalType { add { AddHandler(ReturnProductsChooseRemovalTypeKey, value); } remove { RemoveHandler(ReturnProductsChooseRemovalTypeKey, value); } }
        internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChooseRemovalType { add { AddPreviewHandler(ReturnProductsChooseRemovalTypeKey, value); } remove { RemovePreviewHandler(ReturnProductsChooseRemovalTypeKey, value); } }
        #endregion event ReturnProductsChooseRemovalType

        #region event PerformPluginActionForPastOrder
        /// <summary>
        /// Wraps the model in a new ModelEventArgs of the additional-operations model type before
        /// raising, which is the argument type the subscribers below declare. A null model is
        /// handed to the wrapper as is, with no check here.
        /// </summary>
        public static void OnPerformPluginActionForPastOrder(object sender, IReturnProductsAdditionalOperationsModel e) { RaiseEvent(PerformPluginActionForPastOrderKey, nameof(PerformPluginActionForPastOrder), sender, new ModelEventArgs<IReturnProductsAdditionalOperationsModel>(e)); }
        /// <summary>
        /// Takes a different path from the plain events: RaiseRoutedEvent with the model interface
        /// as type argument receives the caller's RoutedEventArgs, so turning them into something
        /// the typed subscribers can use is left to that helper.
        /// </summary>
        public static void OnPerformPluginActionForPastOrder(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IReturnProductsAdditionalOperationsModel>(PerformPluginActionForPastOrderKey, nameof(PerformPluginActionForPastOrder), sender, e); }
        /// <summary>
        /// Sends RoutedEventArgsEmpty through plain RaiseEvent, as the routed-only events do, while
        /// subscribers are declared for ModelEventArgs. What reaches them in this case is decided
        /// inside RaiseEvent.
        /// </summary>
        public static void OnPerformPluginActionForPastOrder(object sender) { RaiseEvent(PerformPluginActionForPastOrderKey, nameof(PerformPluginActionForPastOrder), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Subscribers read the model from ModelEventArgs rather than from the sender, which is why
        /// the model overload wraps it.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReturnProductsAdditionalOperationsModel>> PerformPluginActionForPastOrder { add { AddHandler(PerformPluginActionForPastOrderKey, value); } remove { RemoveHandler(PerformPluginActionForPastOrderKey, value); } }
        /// <summary>
        /// Internal preview form. It carries the same ModelEventArgs type and key as the public
        /// event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReturnProductsAdditionalOperationsModel>> PreviewPerformPluginActionForPastOrder { add { AddPreviewHandler(PerformPluginActionForPastOrderKey, value); } remove { RemovePreviewHandler(PerformPluginActionForPastOrderKey, value); } }
        #endregion event PerformPluginActionForPastOrder

        #region event OrganizationDetailsEditForReturnProductsClick
        /// <summary>
        /// Routed-only click event. Unlike the model events, it has no overload that passes data.
        /// </summary>
        public static void OnOrganizationDetailsEditForReturnProductsClick(object sender, RoutedEventArgs e) { RaiseEvent(OrganizationDetailsEditForReturnProductsClickKey, nameof(OrganizationDetailsEditForReturnProductsClick), sender, e); }
        public static void OnOrganizationDetailsEditForReturnProductsClick(object sender) { RaiseEvent(OrganizationDetailsEditForReturnProductsClickKey, nameof(OrganizationDetailsEditForReturnProductsClick), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> OrganizationDetailsEditForReturnProductsClick { add { AddHandler(OrganizationDetailsEditForReturnProductsClickKey, value); } remove { RemoveHandler(OrganizationDetailsEditForReturnProductsClickKey, value); } }
        /// <summary>
        /// Internal preview subscription.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOrganizationDetailsEditForReturnProductsClick { add { AddPreviewHandler(OrganizationDetailsEditForReturnProductsClickKey, value); } remove { RemovePreviewHandler(OrganizationDetailsEditForReturnProductsClickKey, value); } }
        #endregion event OrganizationDetailsEditForReturnProductsClick

        #region event ReturnProductItemMultipleSelectionAreaClick
        /// <summary>
        /// Wraps the return product item in a new ModelEventArgs so handlers get the clicked item
        /// directly. The item is not validated here.
        /// </summary>
        public static void OnReturnProductItemMultipleSelectionAreaClick(object sender, IReturnProductItem e) { RaiseEvent(ReturnProductItemMultipleSelectionAreaClickKey, nameof(ReturnProductItemMultipleSelectionAreaClick), sender, new ModelEventArgs<IReturnProductItem>(e)); }
        /// <summary>
        /// Routed arguments go to RaiseRoutedEvent typed with the item interface, matching the
        /// ModelEventArgs type of the subscribers.
        /// </summary>
        public static void OnReturnProductItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IReturnProductItem>(ReturnProductItemMultipleSelectionAreaClickKey, nameof(ReturnProductItemMultipleSelectionAreaClick), sender, e); }
        /// <summary>
        /// Sender-only raise through RaiseEvent with RoutedEventArgsEmpty, so no item is supplied
        /// on this path.
        /// </summary>
        public static void OnReturnProductItemMultipleSelectionAreaClick(object sender) { RaiseEvent(ReturnProductItemMultipleSelectionAreaClickKey, nameof(ReturnProductItemMultipleSelectionAreaClick), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Handlers are typed for ModelEventArgs of the item interface and read the item from it.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReturnProductItem>> ReturnProductItemMultipleSelectionAreaClick { add { AddHandler(ReturnProductItemMultipleSelectionAreaClickKey, value); } remove { RemoveHandler(ReturnProductItemMultipleSelectionAreaClickKey, value); } }
        /// <summary>
        /// Internal preview counterpart with the same argument type.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReturnProductItem>> PreviewReturnProductItemMultipleSelectionAreaClick { add { AddPreviewHandler(ReturnProductItemMultipleSelectionAreaClickKey, value); } remove { RemovePreviewHandler(ReturnProductItemMultipleSelectionAreaClickKey, value); } }
        #endregion event ReturnProductItemMultipleSelectionAreaClick

        #region event ReturnProductsCancelChanges
        /// <summary>
        /// Routed-only event raised with the caller's arguments.
        /// </summary>
        public static void OnReturnProductsCancelChanges(object sender, RoutedEventArgs e) { RaiseEvent(ReturnProductsCancelChangesKey, nameof(ReturnProductsCancelChanges), sender, e); }
        public static void OnReturnProductsCancelChanges(object sender) { RaiseEvent(ReturnProductsCancelChangesKey, nameof(ReturnProductsCancelChanges), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> ReturnProductsCancelChanges { add { AddHandler(ReturnProductsCancelChangesKey, value); } remove { RemoveHandler(ReturnProductsCancelChangesKey, value); } }
        /// <summary>
        /// Internal preview subscription for the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsCancelChanges { add { AddPreviewHandler(ReturnProductsCancelChangesKey, value); } remove { RemovePreviewHandler(ReturnProductsCancelChangesKey, value); } }
        #endregion event ReturnProductsCancelChanges

        #region event BuyChequeTypeClick
        /// <summary>
        /// Raised under its own key like the others.
        /// </summary>
        public static void OnBuyChequeTypeClick(object sender, RoutedEventArgs e) { RaiseEvent(BuyChequeTypeClickKey, nameof(BuyChequeTypeClick), sender, e); }
        public static void OnBuyChequeTypeClick(object sender) { RaiseEvent(BuyChequeTypeClickKey, nameof(BuyChequeTypeClick), sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// This region declares no internal Preview event, so this key gets no preview registration
        /// from this part of the class.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BuyChequeTypeClick { add { AddHandler(BuyChequeTypeClickKey, value); } remove { RemoveHandler(BuyChequeTypeClickKey, value); } }
        #endregion event BuyChequeTypeClick
        
    }
}
