/*
 * Lets subscribers register for a set of named events and lets callers raise them. All
 * registration and raising goes through shared helpers, keyed by a per-event key. Each region
 * pairs a public event with an internal Preview event on the same key. The public event's
 * accessors call AddHandler and RemoveHandler, while the Preview accessors call AddPreviewHandler
 * and RemovePreviewHandler. Raising happens only through the On… methods, which pass the key, the
 * event name as a string literal, the sender and an argument object to RaiseEvent or
 * RaiseRoutedEvent<T>.
 */
using System;
using System.Windows;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Payment;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        #region PartialOrderStorno

        /// <summary>
        /// Because the accessors are written out, no delegate field backs this event, so the event
        /// cannot be invoked directly. Handlers run only when an OnPartialOrderStorno overload
        /// passes PartialOrderStornoKey to the raise helpers. Subscribing and unsubscribing both go
        /// through that same key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PartialOrderStorno
        {
            // Add and remove use the same key, so a handler is detached by calling remove on the
            // same event it was attached to, not on the Preview event.
            add { AddHandler(PartialOrderStornoKey, value); }
            remove { RemoveHandler(PartialOrderStornoKey, value); }
        }

        /// <summary>
        /// Internal, so only code in this assembly can subscribe. It shares PartialOrderStornoKey
        /// with the public event and differs only in going through AddPreviewHandler and
        /// RemovePreviewHandler. Any change to the key must keep both declarations pointing at the
        /// same key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewPartialOrderStorno
        {
            add { AddPreviewHandler(PartialOrderStornoKey, value); }
            remove { RemovePreviewHandler(PartialOrderStornoKey, value); }
        }
        /// <summary>
        /// Wraps the model in a new ModelEventArgs&lt;IClosedOrderBaseModel&gt; before raising. For
        /// example, OnPartialOrderStorno(view, order) becomes RaiseEvent(PartialOrderStornoKey,
        /// "PartialOrderStorno", view, new ModelEventArgs&lt;IClosedOrderBaseModel&gt;(order)).
        /// </summary>
        public static void OnPartialOrderStorno(object sender, IClosedOrderBaseModel e)
        {
            RaiseEvent(PartialOrderStornoKey, "PartialOrderStorno", sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
        }
        /// <summary>
        /// Hands the routed args to RaiseRoutedEvent with IClosedOrderBaseModel as the type
        /// argument, so this overload can be wired straight to a WPF routed-event callback. The
        /// events typed on plain RoutedEventArgs instead pass e straight to RaiseEvent.
        /// </summary>
        public static void OnPartialOrderStorno(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IClosedOrderBaseModel>(PartialOrderStornoKey, "PartialOrderStorno", sender, e);
        }
        /// <summary>
        /// Passes the shared RoutedEventArgsEmpty instead of a ModelEventArgs wrapper, so no order
        /// model travels with this call.
        /// </summary>
        public static void OnPartialOrderStorno(object sender)
        {
            RaiseEvent(PartialOrderStornoKey, "PartialOrderStorno", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region DeleteClosedOrder

        /// <summary>
        /// Carries IClosedOrderInfoModel rather than the IClosedOrderBaseModel used by
        /// PartialOrderStorno. Callers must pass the matching interface to the model overload of
        /// OnDeleteClosedOrder.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> DeleteClosedOrder
        {
            add { AddHandler(DeleteClosedOrderKey, value); }
            remove { RemoveHandler(DeleteClosedOrderKey, value); }
        }

        /// <summary>
        /// Registers through AddPreviewHandler on DeleteClosedOrderKey, the same key the public
        /// DeleteClosedOrder event uses.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewDeleteClosedOrder
        {
            add { AddPreviewHandler(DeleteClosedOrderKey, value); }
            remove { RemovePreviewHandler(DeleteClosedOrderKey, value); }
        }
        /// <summary>
        /// The string literal "DeleteClosedOrder" goes to RaiseEvent together with the key. As in
        /// every region here, the literal is spelled exactly like the event, and new regions should
        /// keep that match.
        /// </summary>
        public static void OnDeleteClosedOrder(object sender, IClosedOrderInfoModel e)
        {
            RaiseEvent(DeleteClosedOrderKey, "DeleteClosedOrder", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
        }
        /// <summary>
        /// The type argument IClosedOrderInfoModel must match the event's ModelEventArgs payload
        /// type. The compiler does not check this, because the key, not the type, links raise and
        /// subscribe.
        /// </summary>
        public static void OnDeleteClosedOrder(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IClosedOrderInfoModel>(DeleteClosedOrderKey, "DeleteClosedOrder", sender, e);
        }
        /// <summary>
        /// Raises with RoutedEventArgsEmpty, so no closed-order model travels with this call.
        /// </summary>
        public static void OnDeleteClosedOrder(object sender)
        {
            RaiseEvent(DeleteClosedOrderKey, "DeleteClosedOrder", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region ChangePaymentType

        /// <summary>
        /// Uses the same IClosedOrderInfoModel payload as DeleteClosedOrder and DonateClosedOrder.
        /// Only the key keeps the three apart, so each region must use its own key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> ChangePaymentType
        {
            add { AddHandler(ChangePaymentTypeKey, value); }
            remove { RemoveHandler(ChangePaymentTypeKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewChangePaymentType
        {
            add { AddPreviewHandler(ChangePaymentTypeKey, value); }
            remove { RemovePreviewHandler(ChangePaymentTypeKey, value); }
        }
        /// <summary>
        /// Builds a fresh ModelEventArgs&lt;IClosedOrderInfoModel&gt; around e on every call. The
        /// wrapper is made here and is not reused between raises.
        /// </summary>
        public static void OnChangePaymentType(object sender, IClosedOrderInfoModel e)
        {
            RaiseEvent(ChangePaymentTypeKey, "ChangePaymentType", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
        }
        public static void OnChangePaymentType(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IClosedOrderInfoModel>(ChangePaymentTypeKey, "ChangePaymentType", sender, e);
        }
        public static void OnChangePaymentType(object sender)
        {
            RaiseEvent(ChangePaymentTypeKey, "ChangePaymentType", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region DonateClosedOrder

        /// <summary>
        /// Keyed on DonateClosedOrderKey. This is separate from the Donate event further down,
        /// which carries plain RoutedEventArgs and has its own DonateKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> DonateClosedOrder
        {
            add { AddHandler(DonateClosedOrderKey, value); }
            remove { RemoveHandler(DonateClosedOrderKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewDonateClosedOrder
        {
            add { AddPreviewHandler(DonateClosedOrderKey, value); }
            remove { RemovePreviewHandler(DonateClosedOrderKey, value); }
        }
        /// <summary>
        /// OnDonateClosedOrder(sender, info) raises on DonateClosedOrderKey with
        /// "DonateClosedOrder" and a new ModelEventArgs&lt;IClosedOrderInfoModel&gt;(info).
        /// </summary>
        public static void OnDonateClosedOrder(object sender, IClosedOrderInfoModel e)
        {
            RaiseEvent(DonateClosedOrderKey, "DonateClosedOrder", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
        }
        public static void OnDonateClosedOrder(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IClosedOrderInfoModel>(DonateClosedOrderKey, "DonateClosedOrder", sender, e);
        }
        public static void OnDonateClosedOrder(object sender)
        {
            RaiseEvent(DonateClosedOrderKey, "DonateClosedOrder", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region OrganizationDetailsEditForClosedOrderDetailsClick

        /// <summary>
        /// From here through ExactSum the events carry plain RoutedEventArgs, so each region has
        /// two raise overloads instead of three.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrganizationDetailsEditForClosedOrderDetailsClick
        {
            add { AddHandler(OrganizationDetailsEditForClosedOrderDetailsClickKey, value); }
            remove { RemoveHandler(OrganizationDetailsEditForClosedOrderDetailsClickKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOrganizationDetailsEditForClosedOrderDetailsClick
        {
            add { AddPreviewHandler(OrganizationDetailsEditForClosedOrderDetailsClickKey, value); }
            remove { RemovePreviewHandler(OrganizationDetailsEditForClosedOrderDetailsClickKey, value); }
        }
        /// <summary>
        /// Passes e through unchanged to RaiseEvent. No ModelEventArgs wrapping and no
        /// RaiseRoutedEvent call is involved, unlike the model-typed regions.
        /// </summary>
        public static void OnOrganizationDetailsEditForClosedOrderDetailsClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrganizationDetailsEditForClosedOrderDetailsClickKey, "OrganizationDetailsEditForClosedOrderDetailsClick", sender, e);
        }
        /// <summary>
        /// Substitutes RoutedEventArgsEmpty for callers that have no routed args, so handlers still
        /// get the same shared args object and not null.
        /// </summary>
        public static void OnOrganizationDetailsEditForClosedOrderDetailsClick(object sender)
        {
            RaiseEvent(OrganizationDetailsEditForClosedOrderDetailsClickKey, "OrganizationDetailsEditForClosedOrderDetailsClick", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region GoToAdditionalOperationsFromPaymentPage

        /// <summary>
        /// Shares the two-overload shape of the other RoutedEventArgs events, keyed on
        /// GoToAdditionalOperationsFromPaymentPageKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoToAdditionalOperationsFromPaymentPage
        {
            add { AddHandler(GoToAdditionalOperationsFromPaymentPageKey, value); }
            remove { RemoveHandler(GoToAdditionalOperationsFromPaymentPageKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoToAdditionalOperationsFromPaymentPage
        {
            add { AddPreviewHandler(GoToAdditionalOperationsFromPaymentPageKey, value); }
            remove { RemovePreviewHandler(GoToAdditionalOperationsFromPaymentPageKey, value); }
        }
        /// <summary>
        /// OnGoToAdditionalOperationsFromPaymentPage(button, args) becomes
        /// RaiseEvent(GoToAdditionalOperationsFromPaymentPageKey,
        /// "GoToAdditionalOperationsFromPaymentPage", button, args).
        /// </summary>
        public static void OnGoToAdditionalOperationsFromPaymentPage(object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoToAdditionalOperationsFromPaymentPageKey, "GoToAdditionalOperationsFromPaymentPage", sender, e);
        }
        public static void OnGoToAdditionalOperationsFromPaymentPage(object sender)
        {
            RaiseEvent(GoToAdditionalOperationsFromPaymentPageKey, "GoToAdditionalOperationsFromPaymentPage", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region LockUIFromPaymentPage

        /// <summary>
        /// Subscribers attach to LockUIFromPaymentPageKey. Both the public and Preview accessors
        /// target that key, so both kinds of handler belong to one event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> LockUIFromPaymentPage
        {
            add { AddHandler(LockUIFromPaymentPageKey, value); }
            remove { RemoveHandler(LockUIFromPaymentPageKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewLockUIFromPaymentPage
        {
            add { AddPreviewHandler(LockUIFromPaymentPageKey, value); }
            remove { RemovePreviewHandler(LockUIFromPaymentPageKey, value); }
        }
        public static void OnLockUIFromPaymentPage(object sender, RoutedEventArgs e)
        {
            RaiseEvent(LockUIFromPaymentPageKey, "LockUIFromPaymentPage", sender, e);
        }
        /// <summary>
        /// Raises LockUIFromPaymentPage with the shared RoutedEventArgsEmpty. Handlers that change
        /// the args would change that shared instance.
        /// </summary>
        public static void OnLockUIFromPaymentPage(object sender)
        {
            RaiseEvent(LockUIFromPaymentPageKey, "LockUIFromPaymentPage", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region GoToOrder

        /// <summary>
        /// Keyed on GoToOrderKey and raised through OnGoToOrder. The event itself cannot be invoked
        /// outside the add and remove paths.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoToOrder
        {
            add { AddHandler(GoToOrderKey, value); }
            remove { RemoveHandler(GoToOrderKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoToOrder
        {
            add { AddPreviewHandler(GoToOrderKey, value); }
            remove { RemovePreviewHandler(GoToOrderKey, value); }
        }
        /// <summary>
        /// Forwards sender and e unchanged, using the literal "GoToOrder" as the name passed with
        /// GoToOrderKey.
        /// </summary>
        public static void OnGoToOrder(object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoToOrderKey, "GoToOrder", sender, e);
        }
        public static void OnGoToOrder(object sender)
        {
            RaiseEvent(GoToOrderKey, "GoToOrder", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region GoBackFromPaymentPage

        /// <summary>
        /// Another RoutedEventArgs event with public and internal Preview subscription, both on
        /// GoBackFromPaymentPageKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoBackFromPaymentPage
        {
            add { AddHandler(GoBackFromPaymentPageKey, value); }
            remove { RemoveHandler(GoBackFromPaymentPageKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoBackFromPaymentPage
        {
            add { AddPreviewHandler(GoBackFromPaymentPageKey, value); }
            remove { RemovePreviewHandler(GoBackFromPaymentPageKey, value); }
        }
        public static void OnGoBackFromPaymentPage(object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoBackFromPaymentPageKey, "GoBackFromPaymentPage", sender, e);
        }
        public static void OnGoBackFromPaymentPage(object sender)
        {
            RaiseEvent(GoBackFromPaymentPageKey, "GoBackFromPaymentPage", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region GoToOrdersFromPaymentPage

        /// <summary>
        /// Keyed on GoToOrdersFromPaymentPageKey, which differs from GoToOrderKey above by the
        /// plural and the suffix. Mixing up the two keys would deliver to the wrong subscribers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoToOrdersFromPaymentPage
        {
            add { AddHandler(GoToOrdersFromPaymentPageKey, value); }
            remove { RemoveHandler(GoToOrdersFromPaymentPageKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoToOrdersFromPaymentPage
        {
            add { AddPreviewHandler(GoToOrdersFromPaymentPageKey, value); }
            remove { RemovePreviewHandler(GoToOrdersFromPaymentPageKey, value); }
        }
        public static void OnGoToOrdersFromPaymentPage(object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoToOrdersFromPaymentPageKey, "GoToOrdersFromPaymentPage", sender, e);
        }
        public static void OnGoToOrdersFromPaymentPage(object sender)
        {
            RaiseEvent(GoToOrdersFromPaymentPageKey, "GoToOrdersFromPaymentPage", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region Pay

        /// <summary>
        /// Pay, SplitPay and Prepay each have a separate key. Raising one never reaches handlers of
        /// the others, because dispatch is chosen by key alone.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> Pay
        {
            add { AddHandler(PayKey, value); }
            remove { RemoveHandler(PayKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPay
        {
            add { AddPreviewHandler(PayKey, value); }
            remove { RemovePreviewHandler(PayKey, value); }
        }
        /// <summary>
        /// OnPay(sender, e) calls RaiseEvent(PayKey, "Pay", sender, e) with no change to either
        /// argument.
        /// </summary>
        public static void OnPay(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PayKey, "Pay", sender, e);
        }
        /// <summary>
        /// Gives callers with no routed args a way to raise Pay, using RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPay(object sender)
        {
            RaiseEvent(PayKey, "Pay", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region SplitPay

        /// <summary>
        /// Keyed on SplitPayKey. This is a different key from SplitByDishItemSelectedKey and
        /// SplitByPriceItemSelectedKey, which carry models.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SplitPay
        {
            add { AddHandler(SplitPayKey, value); }
            remove { RemoveHandler(SplitPayKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewSplitPay
        {
            add { AddPreviewHandler(SplitPayKey, value); }
            remove { RemovePreviewHandler(SplitPayKey, value); }
        }
        public static void OnSplitPay(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SplitPayKey, "SplitPay", sender, e);
        }
        public static void OnSplitPay(object sender)
        {
            RaiseEvent(SplitPayKey, "SplitPay", sender, RoutedEventArgsEmpty);
        }
        #endregion
        #region Prepay

        /// <summary>
        /// Same shape as Pay and SplitPay but keyed on PrepayKey. Its Preview event is also
        /// internal to this assembly.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> Prepay
        {
            add { AddHandler(PrepayKey, value); }
            remove { RemoveHandler(PrepayKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrepay
        {
            add { AddPreviewHandler(PrepayKey, value); }
            remove { RemovePreviewHandler(PrepayKey, value); }
        }
        public static void OnPrepay(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrepayKey, "Prepay", sender, e);
        }
        public static void OnPrepay(object sender)
        {
            RaiseEvent(PrepayKey, "Prepay", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region Donate

        /// <summary>
        /// Carries plain RoutedEventArgs on DonateKey, unlike DonateClosedOrder, which sends an
        /// IClosedOrderInfoModel.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> Donate
        {
            add { AddHandler(DonateKey, value); }
            remove { RemoveHandler(DonateKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDonate
        {
            add { AddPreviewHandler(DonateKey, value); }
            remove { RemovePreviewHandler(DonateKey, value); }
        }
        public static void OnDonate(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DonateKey, "Donate", sender, e);
        }
        public static void OnDonate(object sender)
        {
            RaiseEvent(DonateKey, "Donate", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region SendCheque

        /// <summary>
        /// Keyed on SendChequeKey. Subscribe through SendCheque, or PreviewSendCheque inside this
        /// assembly, and raise through OnSendCheque.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SendCheque
        {
            add { AddHandler(SendChequeKey, value); }
            remove { RemoveHandler(SendChequeKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewSendCheque
        {
            add { AddPreviewHandler(SendChequeKey, value); }
            remove { RemovePreviewHandler(SendChequeKey, value); }
        }
        public static void OnSendCheque(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SendChequeKey, "SendCheque", sender, e);
        }
        public static void OnSendCheque(object sender)
        {
            RaiseEvent(SendChequeKey, "SendCheque", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region ExactSum

        /// <summary>
        /// Last of the plain RoutedEventArgs events before the model-typed payment-item regions.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ExactSum
        {
            add { AddHandler(ExactSumKey, value); }
            remove { RemoveHandler(ExactSumKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewExactSum
        {
            add { AddPreviewHandler(ExactSumKey, value); }
            remove { RemovePreviewHandler(ExactSumKey, value); }
        }
        /// <summary>
        /// Forwards e as-is under ExactSumKey and the literal "ExactSum".
        /// </summary>
        public static void OnExactSum(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ExactSumKey, "ExactSum", sender, e);
        }
        public static void OnExactSum(object sender)
        {
            RaiseEvent(ExactSumKey, "ExactSum", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region PaymentItemDelete

        /// <summary>
        /// Payment-item events carry IPaymentItemBaseModel. Delete, Edit and Select share that
        /// payload type and differ only by key and name string.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PaymentItemDelete
        {
            add { AddHandler(PaymentItemDeleteKey, value); }
            remove { RemoveHandler(PaymentItemDeleteKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PreviewPaymentItemDelete
        {
            add { AddPreviewHandler(PaymentItemDeleteKey, value); }
            remove { RemovePreviewHandler(PaymentItemDeleteKey, value); }
        }
        /// <summary>
        /// OnPaymentItemDelete(view, item) raises on PaymentItemDeleteKey with new
        /// ModelEventArgs&lt;IPaymentItemBaseModel&gt;(item).
        /// </summary>
        public static void OnPaymentItemDelete(object sender, IPaymentItemBaseModel e)
        {
            RaiseEvent(PaymentItemDeleteKey, "PaymentItemDelete", sender, new ModelEventArgs<IPaymentItemBaseModel>(e));
        }
        /// <summary>
        /// Uses RaiseRoutedEvent with IPaymentItemBaseModel, matching the
        /// ModelEventArgs&lt;IPaymentItemBaseModel&gt; type of the PaymentItemDelete event.
        /// </summary>
        public static void OnPaymentItemDelete(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPaymentItemBaseModel>(PaymentItemDeleteKey, "PaymentItemDelete", sender, e);
        }
        public static void OnPaymentItemDelete(object sender)
        {
            RaiseEvent(PaymentItemDeleteKey, "PaymentItemDelete", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region PaymentItemEdit

        /// <summary>
        /// Keyed on PaymentItemEditKey. Its payload type is the same as PaymentItemDelete's, so a
        /// mix-up between the two keys would not be caught by the compiler.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PaymentItemEdit
        {
            add { AddHandler(PaymentItemEditKey, value); }
            remove { RemoveHandler(PaymentItemEditKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PreviewPaymentItemEdit
        {
            add { AddPreviewHandler(PaymentItemEditKey, value); }
            remove { RemovePreviewHandler(PaymentItemEditKey, value); }
        }
        /// <summary>
        /// Wraps e in a new ModelEventArgs&lt;IPaymentItemBaseModel&gt; and raises under
        /// "PaymentItemEdit".
        /// </summary>
        public static void OnPaymentItemEdit(object sender, IPaymentItemBaseModel e)
        {
            RaiseEvent(PaymentItemEditKey, "PaymentItemEdit", sender, new ModelEventArgs<IPaymentItemBaseModel>(e));
        }
        public static void OnPaymentItemEdit(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPaymentItemBaseModel>(PaymentItemEditKey, "PaymentItemEdit", sender, e);
        }
        public static void OnPaymentItemEdit(object sender)
        {
            RaiseEvent(PaymentItemEditKey, "PaymentItemEdit", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region PaymentItemSelect

        /// <summary>
        /// Third payment-item event, keyed on PaymentItemSelectKey, with the same public and
        /// Preview pairing.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PaymentItemSelect
        {
            add { AddHandler(PaymentItemSelectKey, value); }
            remove { RemoveHandler(PaymentItemSelectKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PreviewPaymentItemSelect
        {
            add { AddPreviewHandler(PaymentItemSelectKey, value); }
            remove { RemovePreviewHandler(PaymentItemSelectKey, value); }
        }
        /// <summary>
        /// OnPaymentItemSelect(list, item) leads to RaiseEvent(PaymentItemSelectKey,
        /// "PaymentItemSelect", list, new ModelEventArgs&lt;IPaymentItemBaseModel&gt;(item)).
        /// </summary>
        public static void OnPaymentItemSelect(object sender, IPaymentItemBaseModel e)
        {
            RaiseEvent(PaymentItemSelectKey, "PaymentItemSelect", sender, new ModelEventArgs<IPaymentItemBaseModel>(e));
        }
        public static void OnPaymentItemSelect(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPaymentItemBaseModel>(PaymentItemSelectKey, "PaymentItemSelect", sender, e);
        }
        public static void OnPaymentItemSelect(object sender)
        {
            RaiseEvent(PaymentItemSelectKey, "PaymentItemSelect", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region PaymentTypeSelected

        /// <summary>
        /// The payload is the concrete PaymentTypeAndCurrency type rather than an interface, and it
        /// is wrapped in ModelEventArgs the same way.
        /// </summary>
        public static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PaymentTypeSelected
        {
            add { AddHandler(PaymentTypeSelectedKey, value); }
            remove { RemoveHandler(PaymentTypeSelectedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PreviewPaymentTypeSelected
        {
            add { AddPreviewHandler(PaymentTypeSelectedKey, value); }
            remove { RemovePreviewHandler(PaymentTypeSelectedKey, value); }
        }
        /// <summary>
        /// Wraps the PaymentTypeAndCurrency value in a new
        /// ModelEventArgs&lt;PaymentTypeAndCurrency&gt; before raising on PaymentTypeSelectedKey.
        /// </summary>
        public static void OnPaymentTypeSelected(object sender, PaymentTypeAndCurrency e)
        {
            RaiseEvent(PaymentTypeSelectedKey, "PaymentTypeSelected", sender, new ModelEventArgs<PaymentTypeAndCurrency>(e));
        }
        /// <summary>
        /// The type argument PaymentTypeAndCurrency matches the event's payload, as the other
        /// routed overloads match theirs.
        /// </summary>
        public static void OnPaymentTypeSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<PaymentTypeAndCurrency>(PaymentTypeSelectedKey, "PaymentTypeSelected", sender, e);
        }
        public static void OnPaymentTypeSelected(object sender)
        {
            RaiseEvent(PaymentTypeSelectedKey, "PaymentTypeSelected", sender, RoutedEventArgsEmpty);
        }
        #endregion
        #region SplitByDishItemSelected

        /// <summary>
        /// Carries ISplitByDishInfo on SplitByDishItemSelectedKey, with the usual public and
        /// internal Preview subscription pair.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ISplitByDishInfo>> SplitByDishItemSelected
        {
            add { AddHandler(SplitByDishItemSelectedKey, value); }
            remove { RemoveHandler(SplitByDishItemSelectedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ISplitByDishInfo>> PreviewSplitByDishItemSelected
        {
            add { AddPreviewHandler(SplitByDishItemSelectedKey, value); }
            remove { RemovePreviewHandler(SplitByDishItemSelectedKey, value); }
        }
        /// <summary>
        /// OnSplitByDishItemSelected(sender, info) raises with new
        /// ModelEventArgs&lt;ISplitByDishInfo&gt;(info) under the literal
        /// "SplitByDishItemSelected".
        /// </summary>
        public static void OnSplitByDishItemSelected(object sender, ISplitByDishInfo e)
        {
            RaiseEvent(SplitByDishItemSelectedKey, "SplitByDishItemSelected", sender, new ModelEventArgs<ISplitByDishInfo>(e));
        }
        public static void OnSplitByDishItemSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ISplitByDishInfo>(SplitByDishItemSelectedKey, "SplitByDishItemSelected", sender, e);
        }
        public static void OnSplitByDishItemSelected(object sender)
        {
            RaiseEvent(SplitByDishItemSelectedKey, "SplitByDishItemSelected", sender, RoutedEventArgsEmpty);
        }
        #endregion

        #region SplitByPriceItemSelected

        /// <summary>
        /// Raises on SplitByPriceItemSelectedKey with an ISplitByPriceInfo wrapped in
        /// ModelEventArgs. In this declaration the region has raise methods but no event accessors.
        /// </summary>
        public static void OnSplitByPriceItemSelected(object sender, ISplitByPriceInfo e)
        {
            RaiseEvent(SplitByPriceItemSelectedKey, "SplitByPriceItemSelected", sender, new ModelEventArgs<ISplitByPriceInfo>(e));
        }
        /// <summary>
        /// Passes the routed args to RaiseRoutedEvent with ISplitByPriceInfo as the payload type,
        /// under "SplitByPriceItemSelected".
        /// </summary>
        public static void OnSplitByPriceItemSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ISplitByPriceInfo>(SplitByPriceItemSelectedKey, "SplitByPriceItemSelected", sender, e);
        }
        /// <summary>
        /// Raises SplitByPriceItemSelected with RoutedEventArgsEmpty, so no ISplitByPriceInfo
        /// travels with this call.
        /// </summary>
        public static void OnSplitByPriceItemSelected(object sender)
        {
            RaiseEvent(SplitByPriceItemSelectedKey, "SplitByPriceItemSelected", sender, RoutedEventArgsEmpty);
        }
        #endregion
    }
}
