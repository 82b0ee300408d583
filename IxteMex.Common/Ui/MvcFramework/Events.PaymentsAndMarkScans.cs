/*
 * Declares the payment, split-mode, plugin-button and barcode-scan events of the static Events hub
 * as custom event accessors that store subscribers under per-event keys instead of
 * compiler-generated delegate fields. Each event pairs a public subscription with an internal
 * Preview subscription on the same key, so code outside this assembly can only listen on the
 * non-preview side. Raising goes through the On… methods, which hand the key, a name literal, the
 * sender and an argument object to the shared RaiseEvent or RaiseRoutedEvent helpers.
 * Model-carrying events wrap their payload in ModelEventArgs<T> first, while scan events take a
 * caller-built EventArgsWithResult<IBarcode, bool> and forward it as given.
 */
namespace IxteMex.Common.Ui.MvcFramework
{
    using System;
    using Brarovo.CashServer.Services.Api.Buttons;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Barcodes;
    using System.Windows;

    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;

    public static partial class Events
    {
        #region RoutedEvents

        #region PlainObjectEvents

        #region Prepay

        /// <summary>
        /// Only the preview subscription is declared for PrepayKey in this region; it is internal,
        /// so only this assembly can attach to it, and it stores handlers through AddPreviewHandler
        /// like every other Preview event below.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrepay
        {
            // Because the event has explicit add and remove accessors, += and -= on it go to the
            // keyed preview storage rather than to a delegate field on this class.
            add { AddPreviewHandler(PrepayKey, value); }
            remove { RemovePreviewHandler(PrepayKey, value); }
        }

        #endregion

        #region Donate

        /// <summary>
        /// Forwards the caller's RoutedEventArgs unchanged; the key selects which subscribers run,
        /// and the literal repeats the event name by hand, so a rename of the event has to update
        /// this string as well.
        /// </summary>
        public static void OnDonate(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DonateKey, "Donate", sender, e);
        }

        /// <summary>
        /// Overload for callers with no arguments of their own; it passes RoutedEventArgsEmpty in
        /// place of caller-built arguments, otherwise following the same path as the overload
        /// above.
        /// </summary>
        public static void OnDonate(object sender)
        {
            RaiseEvent(DonateKey, "Donate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for DonateKey; this event and PreviewDonate register under the one
        /// key, so a raise through either OnDonate overload is dispatched from that key's stored
        /// handlers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> Donate
        {
            add { AddHandler(DonateKey, value); }
            // Removal goes through the same key as the add accessor; unsubscribing under a
            // different key would leave the handler attached to Donate.
            remove { RemoveHandler(DonateKey, value); }
        }

        /// <summary>
        /// Internal so only this assembly can register preview-stage handlers; the handler type
        /// matches the public Donate event, so one method can be attached to both stages.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDonate
        {
            add { AddPreviewHandler(DonateKey, value); }
            remove { RemovePreviewHandler(DonateKey, value); }
        }

        #endregion

        #region SendCheque

        /// <summary>
        /// Same shape as OnDonate but keyed by SendChequeKey; the key, not the method name, picks
        /// the handlers, so swapping keys between regions would deliver the raise to another
        /// event's subscribers.
        /// </summary>
        public static void OnSendCheque(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SendChequeKey, "SendCheque", sender, e);
        }

        /// <summary>
        /// Sender-only form of the SendCheque raise, passing RoutedEventArgsEmpty as the arguments.
        /// </summary>
        public static void OnSendCheque(object sender)
        {
            RaiseEvent(SendChequeKey, "SendCheque", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public SendCheque subscription; add and remove must keep using SendChequeKey so they
        /// match what the OnSendCheque overloads raise.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SendCheque
        {
            add { AddHandler(SendChequeKey, value); }
            remove { RemoveHandler(SendChequeKey, value); }
        }

        /// <summary>
        /// Internal preview counterpart of SendCheque, sharing SendChequeKey with the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSendCheque
        {
            add { AddPreviewHandler(SendChequeKey, value); }
            remove { RemovePreviewHandler(SendChequeKey, value); }
        }

        #endregion

        #region ExactSum

        /// <summary>
        /// Raises ExactSum with the caller's RoutedEventArgs; like the other plain events in this
        /// group it carries no model, so handlers get only the sender and these arguments.
        /// </summary>
        public static void OnExactSum(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ExactSumKey, "ExactSum", sender, e);
        }

        /// <summary>
        /// Sender-only form, supplying RoutedEventArgsEmpty so callers need not build arguments.
        /// </summary>
        public static void OnExactSum(object sender)
        {
            RaiseEvent(ExactSumKey, "ExactSum", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public ExactSum subscription keyed by ExactSumKey, the same key both raise overloads
        /// use.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ExactSum
        {
            add { AddHandler(ExactSumKey, value); }
            remove { RemoveHandler(ExactSumKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for ExactSum on the shared ExactSumKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewExactSum
        {
            add { AddPreviewHandler(ExactSumKey, value); }
            remove { RemovePreviewHandler(ExactSumKey, value); }
        }

        #endregion
        #endregion

        #region ModelCommandEvents
        #region PaymentItemDelete

        /// <summary>
        /// Builds a new ModelEventArgs&lt;IPaymentItemBaseModel&gt; around the item so that
        /// handlers, typed for that wrapper below, receive the model; the item is wrapped as given,
        /// with no null check in this method.
        /// </summary>
        public static void OnPaymentItemDelete(object sender, IPaymentItemBaseModel e)
        {
            RaiseEvent(PaymentItemDeleteKey, "PaymentItemDelete", sender, new ModelEventArgs<IPaymentItemBaseModel>(e));
        }

        /// <summary>
        /// Used when the caller already holds RoutedEventArgs rather than a model; the type
        /// argument tells RaiseRoutedEvent that this event's payload type is IPaymentItemBaseModel,
        /// matching the handler type of PaymentItemDelete.
        /// </summary>
        public static void OnPaymentItemDelete(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPaymentItemBaseModel>(PaymentItemDeleteKey, "PaymentItemDelete", sender, e);
        }

        /// <summary>
        /// Unlike the model overload, this passes RoutedEventArgsEmpty straight to RaiseEvent
        /// instead of a ModelEventArgs wrapper, so no payment item travels along this path.
        /// </summary>
        public static void OnPaymentItemDelete(object sender)
        {
            RaiseEvent(PaymentItemDeleteKey, "PaymentItemDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IPaymentItemBaseModel&gt;; registration uses
        /// PaymentItemDeleteKey, the same key all three raise overloads above pass.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PaymentItemDelete
        {
            add { AddHandler(PaymentItemDeleteKey, value); }
            remove { RemoveHandler(PaymentItemDeleteKey, value); }
        }

        /// <summary>
        /// Internal preview subscription on PaymentItemDeleteKey, with the same argument type as
        /// the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PreviewPaymentItemDelete
        {
            add { AddPreviewHandler(PaymentItemDeleteKey, value); }
            remove { RemovePreviewHandler(PaymentItemDeleteKey, value); }
        }
        #endregion

        #region PaymentItemEdit

        /// <summary>
        /// Same three-overload pattern as PaymentItemDelete under PaymentItemEditKey; the payload
        /// type and wrapper are identical, so only the key and the name literal tell the two events
        /// apart.
        /// </summary>
        public static void OnPaymentItemEdit(object sender, IPaymentItemBaseModel e)
        {
            RaiseEvent(PaymentItemEditKey, "PaymentItemEdit", sender, new ModelEventArgs<IPaymentItemBaseModel>(e));
        }

        /// <summary>
        /// Routed-arguments form, naming IPaymentItemBaseModel as the payload type for
        /// RaiseRoutedEvent.
        /// </summary>
        public static void OnPaymentItemEdit(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPaymentItemBaseModel>(PaymentItemEditKey, "PaymentItemEdit", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty rather than a wrapped model.
        /// </summary>
        public static void OnPaymentItemEdit(object sender)
        {
            RaiseEvent(PaymentItemEditKey, "PaymentItemEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public PaymentItemEdit subscription on PaymentItemEditKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PaymentItemEdit
        {
            add { AddHandler(PaymentItemEditKey, value); }
            remove { RemoveHandler(PaymentItemEditKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing PaymentItemEditKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PreviewPaymentItemEdit
        {
            add { AddPreviewHandler(PaymentItemEditKey, value); }
            remove { RemovePreviewHandler(PaymentItemEditKey, value); }
        }
        #endregion

        #region PaymentItemSelect

        /// <summary>
        /// Wraps the selected payment item in ModelEventArgs under PaymentItemSelectKey, mirroring
        /// the Delete and Edit raise methods above.
        /// </summary>
        public static void OnPaymentItemSelect(object sender, IPaymentItemBaseModel e)
        {
            RaiseEvent(PaymentItemSelectKey, "PaymentItemSelect", sender, new ModelEventArgs<IPaymentItemBaseModel>(e));
        }

        /// <summary>
        /// Routed-arguments form with IPaymentItemBaseModel as the type argument, matching the
        /// PaymentItemSelect handler type.
        /// </summary>
        public static void OnPaymentItemSelect(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPaymentItemBaseModel>(PaymentItemSelectKey, "PaymentItemSelect", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPaymentItemSelect(object sender)
        {
            RaiseEvent(PaymentItemSelectKey, "PaymentItemSelect", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public PaymentItemSelect subscription; add and remove both use PaymentItemSelectKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PaymentItemSelect
        {
            add { AddHandler(PaymentItemSelectKey, value); }
            remove { RemoveHandler(PaymentItemSelectKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing PaymentItemSelectKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IPaymentItemBaseModel>> PreviewPaymentItemSelect
        {
            add { AddPreviewHandler(PaymentItemSelectKey, value); }
            remove { RemovePreviewHandler(PaymentItemSelectKey, value); }
        }
        #endregion
        #endregion

        #region ListEvents
        #region PaymentTypeSelected

        /// <summary>
        /// Wraps the chosen PaymentTypeAndCurrency value in
        /// ModelEventArgs&lt;PaymentTypeAndCurrency&gt;, the type the PaymentTypeSelected handlers
        /// declare.
        /// </summary>
        public static void OnPaymentTypeSelected(object sender, PaymentTypeAndCurrency e)
        {
            RaiseEvent(PaymentTypeSelectedKey, "PaymentTypeSelected", sender, new ModelEventArgs<PaymentTypeAndCurrency>(e));
        }

        /// <summary>
        /// Routed-arguments form, naming PaymentTypeAndCurrency as the payload type for
        /// RaiseRoutedEvent.
        /// </summary>
        public static void OnPaymentTypeSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<PaymentTypeAndCurrency>(PaymentTypeSelectedKey, "PaymentTypeSelected", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty, so no payment type is carried.
        /// </summary>
        public static void OnPaymentTypeSelected(object sender)
        {
            RaiseEvent(PaymentTypeSelectedKey, "PaymentTypeSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public PaymentTypeSelected subscription keyed by PaymentTypeSelectedKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PaymentTypeSelected
        {
            add { AddHandler(PaymentTypeSelectedKey, value); }
            remove { RemoveHandler(PaymentTypeSelectedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription on PaymentTypeSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PreviewPaymentTypeSelected
        {
            add { AddPreviewHandler(PaymentTypeSelectedKey, value); }
            remove { RemovePreviewHandler(PaymentTypeSelectedKey, value); }
        }
        #endregion

        #region SplitByDishItemSelected

        /// <summary>
        /// Wraps the selected ISplitByDishInfo in ModelEventArgs under SplitByDishItemSelectedKey.
        /// </summary>
        public static void OnSplitByDishItemSelected(object sender, ISplitByDishInfo e)
        {
            RaiseEvent(SplitByDishItemSelectedKey, "SplitByDishItemSelected", sender, new ModelEventArgs<ISplitByDishInfo>(e));
        }

        /// <summary>
        /// Routed-arguments form with ISplitByDishInfo as the type argument, matching the handler
        /// type below.
        /// </summary>
        public static void OnSplitByDishItemSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ISplitByDishInfo>(SplitByDishItemSelectedKey, "SplitByDishItemSelected", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnSplitByDishItemSelected(object sender)
        {
            RaiseEvent(SplitByDishItemSelectedKey, "SplitByDishItemSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public SplitByDishItemSelected subscription on SplitByDishItemSelectedKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ISplitByDishInfo>> SplitByDishItemSelected
        {
            add { AddHandler(SplitByDishItemSelectedKey, value); }
            remove { RemoveHandler(SplitByDishItemSelectedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing SplitByDishItemSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ISplitByDishInfo>> PreviewSplitByDishItemSelected
        {
            add { AddPreviewHandler(SplitByDishItemSelectedKey, value); }
            remove { RemovePreviewHandler(SplitByDishItemSelectedKey, value); }
        }
        #endregion

        #region SplitByPriceItemSelected

        /// <summary>
        /// Wraps the selected ISplitByPriceInfo in ModelEventArgs under
        /// SplitByPriceItemSelectedKey.
        /// </summary>
        public static void OnSplitByPriceItemSelected(object sender, ISplitByPriceInfo e)
        {
            RaiseEvent(SplitByPriceItemSelectedKey, "SplitByPriceItemSelected", sender, new ModelEventArgs<ISplitByPriceInfo>(e));
        }

        /// <summary>
        /// Routed-arguments form with ISplitByPriceInfo as the payload type.
        /// </summary>
        public static void OnSplitByPriceItemSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ISplitByPriceInfo>(SplitByPriceItemSelectedKey, "SplitByPriceItemSelected", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnSplitByPriceItemSelected(object sender)
        {
            RaiseEvent(SplitByPriceItemSelectedKey, "SplitByPriceItemSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public SplitByPriceItemSelected subscription on SplitByPriceItemSelectedKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ISplitByPriceInfo>> SplitByPriceItemSelected
        {
            add { AddHandler(SplitByPriceItemSelectedKey, value); }
            remove { RemoveHandler(SplitByPriceItemSelectedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing SplitByPriceItemSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ISplitByPriceInfo>> PreviewSplitByPriceItemSelected
        {
            add { AddPreviewHandler(SplitByPriceItemSelectedKey, value); }
            remove { RemovePreviewHandler(SplitByPriceItemSelectedKey, value); }
        }
        #endregion
        #endregion

        #region AddReceiptEvents
        #region GuestChangePriceAmount

        /// <summary>
        /// Carries the same ISplitByPriceInfo payload type as SplitByPriceItemSelected but under
        /// GuestChangePriceAmountKey, so the two reach separate subscriber sets even when raised
        /// with the same object.
        /// </summary>
        public static void OnGuestChangePriceAmount(object sender, ISplitByPriceInfo e)
        {
            RaiseEvent(GuestChangePriceAmountKey, "GuestChangePriceAmount", sender, new ModelEventArgs<ISplitByPriceInfo>(e));
        }

        /// <summary>
        /// Routed-arguments form with ISplitByPriceInfo as the type argument.
        /// </summary>
        public static void OnGuestChangePriceAmount(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ISplitByPriceInfo>(GuestChangePriceAmountKey, "GuestChangePriceAmount", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnGuestChangePriceAmount(object sender)
        {
            RaiseEvent(GuestChangePriceAmountKey, "GuestChangePriceAmount", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public GuestChangePriceAmount subscription on GuestChangePriceAmountKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ISplitByPriceInfo>> GuestChangePriceAmount
        {
            add { AddHandler(GuestChangePriceAmountKey, value); }
            remove { RemoveHandler(GuestChangePriceAmountKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing GuestChangePriceAmountKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ISplitByPriceInfo>> PreviewGuestChangePriceAmount
        {
            add { AddPreviewHandler(GuestChangePriceAmountKey, value); }
            remove { RemovePreviewHandler(GuestChangePriceAmountKey, value); }
        }
        #endregion
        #endregion

        #region ModeEvents
        #region PaymentModeWholeOrderSelected

        /// <summary>
        /// The split-mode events carry no payload, so each has only this RoutedEventArgs overload
        /// and a sender-only one, and subscribers use plain EventHandler&lt;RoutedEventArgs&gt;.
        /// </summary>
        public static void OnPaymentSplitModeWholeOrderSelected(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PaymentSplitModeWholeOrderSelectedKey, "PaymentSplitModeWholeOrderSelected", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPaymentSplitModeWholeOrderSelected(object sender)
        {
            RaiseEvent(PaymentSplitModeWholeOrderSelectedKey, "PaymentSplitModeWholeOrderSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription on PaymentSplitModeWholeOrderSelectedKey, the key both raise
        /// overloads above pass.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PaymentSplitModeWholeOrderSelected
        {
            add { AddHandler(PaymentSplitModeWholeOrderSelectedKey, value); }
            remove { RemoveHandler(PaymentSplitModeWholeOrderSelectedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing the whole-order key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPaymentSplitModeWholeOrderSelected
        {
            add { AddPreviewHandler(PaymentSplitModeWholeOrderSelectedKey, value); }
            remove { RemovePreviewHandler(PaymentSplitModeWholeOrderSelectedKey, value); }
        }
        #endregion

        #region PaymentModeByDishSelected

        /// <summary>
        /// Raises the by-dish split mode under its own key, separate from the whole-order and
        /// by-price keys, so each mode's subscribers run only for their own mode.
        /// </summary>
        public static void OnPaymentSplitModeByDishSelected(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PaymentSplitModeByDishSelectedKey, "PaymentSplitModeByDishSelected", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPaymentSplitModeByDishSelected(object sender)
        {
            RaiseEvent(PaymentSplitModeByDishSelectedKey, "PaymentSplitModeByDishSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public PaymentSplitModeByDishSelected subscription.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PaymentSplitModeByDishSelected
        {
            add { AddHandler(PaymentSplitModeByDishSelectedKey, value); }
            remove { RemoveHandler(PaymentSplitModeByDishSelectedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing PaymentSplitModeByDishSelectedKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPaymentSplitModeByDishSelected
        {
            add { AddPreviewHandler(PaymentSplitModeByDishSelectedKey, value); }
            remove { RemovePreviewHandler(PaymentSplitModeByDishSelectedKey, value); }
        }
        #endregion

        #region PaymentModeByPriceSelected

        /// <summary>
        /// Raises the by-price split mode under PaymentSplitModeByPriceSelectedKey with the
        /// caller's arguments.
        /// </summary>
        public static void OnPaymentSplitModeByPriceSelected(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PaymentSplitModeByPriceSelectedKey, "PaymentSplitModeByPriceSelected", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPaymentSplitModeByPriceSelected(object sender)
        {
            RaiseEvent(PaymentSplitModeByPriceSelectedKey, "PaymentSplitModeByPriceSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public PaymentSplitModeByPriceSelected subscription.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PaymentSplitModeByPriceSelected
        {
            add { AddHandler(PaymentSplitModeByPriceSelectedKey, value); }
            remove { RemoveHandler(PaymentSplitModeByPriceSelectedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing PaymentSplitModeByPriceSelectedKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPaymentSplitModeByPriceSelected
        {
            add { AddPreviewHandler(PaymentSplitModeByPriceSelectedKey, value); }
            remove { RemovePreviewHandler(PaymentSplitModeByPriceSelectedKey, value); }
        }
        #endregion

        #region PluginButtonClick

        /// <summary>
        /// Wraps the clicked IPluginButton in ModelEventArgs, so subscribers can tell which plugin
        /// button fired from the argument rather than from the sender.
        /// </summary>
        public static void OnPluginButtonClick(object sender, IPluginButton e)
        {
            RaiseEvent(PluginButtonClickKey, "PluginButtonClick", sender, new ModelEventArgs<IPluginButton>(e));
        }

        /// <summary>
        /// Routed-arguments form with IPluginButton as the payload type for RaiseRoutedEvent.
        /// </summary>
        public static void OnPluginButtonClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPluginButton>(PluginButtonClickKey, "PluginButtonClick", sender, e);
        }

        /// <summary>
        /// Sender-only form; passes RoutedEventArgsEmpty, so no button is carried.
        /// </summary>
        public static void OnPluginButtonClick(object sender)
        {
            RaiseEvent(PluginButtonClickKey, "PluginButtonClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public PluginButtonClick subscription on PluginButtonClickKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPluginButton>> PluginButtonClick
        {
            add { AddHandler(PluginButtonClickKey, value); }
            remove { RemoveHandler(PluginButtonClickKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing PluginButtonClickKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IPluginButton>> PreviewPluginButtonClick
        {
            add { AddPreviewHandler(PluginButtonClickKey, value); }
            remove { RemovePreviewHandler(PluginButtonClickKey, value); }
        }
        #endregion
        #endregion

        #region ScanningEvents
        #region BarcodeReceived

        /// <summary>
        /// Scan events take a caller-built EventArgsWithResult&lt;IBarcode, bool&gt; and pass that
        /// same reference to RaiseEvent, so a caller that keeps the reference can inspect the bool
        /// result after the raise returns; no overload here builds arguments on the caller's
        /// behalf.
        /// </summary>
        public static void OnBarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(BarcodeReceivedKey, "BarcodeReceived", sender, e);
        }

        /// <summary>
        /// Public BarcodeReceived subscription; handlers get the same EventArgsWithResult instance
        /// the raiser passed in.
        /// </summary>
        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> BarcodeReceived
        {
            add { AddHandler(BarcodeReceivedKey, value); }
            remove { RemoveHandler(BarcodeReceivedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing BarcodeReceivedKey.
        /// </summary>
        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewBarcodeReceived
        {
            add { AddPreviewHandler(BarcodeReceivedKey, value); }
            remove { RemovePreviewHandler(BarcodeReceivedKey, value); }
        }
        #endregion

        #region PluginBarcodeReceived

        /// <summary>
        /// Uses PluginBarcodeReceivedKey rather than BarcodeReceivedKey, so a barcode raised here
        /// reaches only PluginBarcodeReceived subscribers even though the argument type is the
        /// same.
        /// </summary>
        public static void OnPluginBarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(PluginBarcodeReceivedKey, "PluginBarcodeReceived", sender, e);
        }

        /// <summary>
        /// Public PluginBarcodeReceived subscription.
        /// </summary>
        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> PluginBarcodeReceived
        {
            add { AddHandler(PluginBarcodeReceivedKey, value); }
            remove { RemoveHandler(PluginBarcodeReceivedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing PluginBarcodeReceivedKey.
        /// </summary>
        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewPluginBarcodeReceived
        {
            add { AddPreviewHandler(PluginBarcodeReceivedKey, value); }
            remove { RemovePreviewHandler(PluginBarcodeReceivedKey, value); }
        }
        #endregion
        #endregion

        #region MarkScanningEvents
        
        #region EgaisMarkBarcodeScanned

        /// <summary>
        /// Each mark-scan event below has the same argument type as BarcodeReceived; which On…
        /// method the caller picks decides the key, and so which handler set sees the scan.
        /// </summary>
        public static void OnEgaisMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(EgaisMarkBarcodeScannedKey, "EgaisMarkBarcodeScanned", sender, e);
        }

        /// <summary>
        /// Public EgaisMarkBarcodeScanned subscription on EgaisMarkBarcodeScannedKey.
        /// </summary>
        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> EgaisMarkBarcodeScanned
        {
            add { AddHandler(EgaisMarkBarcodeScannedKey, value); }
            remove { RemoveHandler(EgaisMarkBarcodeScannedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing EgaisMarkBarcodeScannedKey.
        /// </summary>
        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewEgaisMarkBarcodeScanned
        {
            add { AddPreviewHandler(EgaisMarkBarcodeScannedKey, value); }
            remove { RemovePreviewHandler(EgaisMarkBarcodeScannedKey, value); }
        }
        #endregion

        #region EgaisMarkNewFormatBarcodeScanned

        /// <summary>
        /// Kept under its own key, apart from EgaisMarkBarcodeScanned, so the two groups of
        /// subscribers do not receive each other's scans.
        /// </summary>
        public static void OnEgaisMarkNewFormatBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(EgaisMarkNewFormatBarcodeScannedKey, "EgaisMarkNewFormatBarcodeScanned", sender, e);
        }

        /// <summary>
        /// Public EgaisMarkNewFormatBarcodeScanned subscription.
        /// </summary>
        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> EgaisMarkNewFormatBarcodeScanned
        {
            add { AddHandler(EgaisMarkNewFormatBarcodeScannedKey, value); }
            remove { RemoveHandler(EgaisMarkNewFormatBarcodeScannedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing EgaisMarkNewFormatBarcodeScannedKey.
        /// </summary>
        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewEgaisMarkNewFormatBarcodeScanned
        {
            add { AddPreviewHandler(EgaisMarkNewFormatBarcodeScannedKey, value); }
            remove { RemovePreviewHandler(EgaisMarkNewFormatBarcodeScannedKey, value); }
        }
        #endregion
        
        #region TobaccoMarkBarcodeScanned

        /// <summary>
        /// Forwards the caller's scan arguments unchanged under TobaccoMarkBarcodeScannedKey.
        /// </summary>
        public static void OnTobaccoMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(TobaccoMarkBarcodeScannedKey, "TobaccoMarkBarcodeScanned", sender, e);
        }

        /// <summary>
        /// Public TobaccoMarkBarcodeScanned subscription.
        /// </summary>
        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> TobaccoMarkBarcodeScanned
        {
            add { AddHandler(TobaccoMarkBarcodeScannedKey, value); }
            remove { RemoveHandler(TobaccoMarkBarcodeScannedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing TobaccoMarkBarcodeScannedKey.
        /// </summary>
        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewTobaccoMarkBarcodeScanned
        {
            add { AddPreviewHandler(TobaccoMarkBarcodeScannedKey, value); }
            remove { RemovePreviewHandler(TobaccoMarkBarcodeScannedKey, value); }
        }
        #endregion
        
        #region UkraineMarkBarcodeScanned

        /// <summary>
        /// Forwards the caller's scan arguments unchanged under UkraineMarkBarcodeScannedKey, the
        /// last of the mark-scan keys.
        /// </summary>
        public static void OnUkraineMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            RaiseEvent(UkraineMarkBarcodeScannedKey, "UkraineMarkBarcodeScanned", sender, e);
        }

        /// <summary>
        /// Public UkraineMarkBarcodeScanned subscription.
        /// </summary>
        public static event EventHandler<EventArgsWithResult<IBarcode, bool>> UkraineMarkBarcodeScanned
        {
            add { AddHandler(UkraineMarkBarcodeScannedKey, value); }
            remove { RemoveHandler(UkraineMarkBarcodeScannedKey, value); }
        }

        /// <summary>
        /// Internal preview subscription sharing UkraineMarkBarcodeScannedKey.
        /// </summary>
        internal static event EventHandler<EventArgsWithResult<IBarcode, bool>> PreviewUkraineMarkBarcodeScanned
        {
            add { AddPreviewHandler(UkraineMarkBarcodeScannedKey, value); }
            remove { RemovePreviewHandler(UkraineMarkBarcodeScannedKey, value); }
        }
        #endregion
        
        #endregion
        #endregion
    }
}
