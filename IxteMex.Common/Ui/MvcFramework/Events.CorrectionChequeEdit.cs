/*
 * Declares static events for editing an incoming invoice item and a correction cheque, as one part
 * of the shared partial Events class. Every event follows one shape. On… methods publish by
 * handing a key, the event's name as a string, the sender and an argument object to RaiseEvent, or
 * to RaiseRoutedEvent for one model-carrying overload. The public event's add and remove forward
 * subscribers to AddHandler and RemoveHandler under that same key. A matching internal Preview
 * event registers through AddPreviewHandler and RemovePreviewHandler on the identical key, so only
 * code in this assembly can subscribe to the preview side. The key is what ties an event's raise
 * methods to the handlers attached through its accessors.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        /// <summary>
        /// Publishes the mark-clear confirmation with the edited mark model wrapped in
        /// ModelEventArgs, the argument type this event's handlers are declared to take, so a
        /// subscriber gets the model as typed data.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemMarkConfirmClear(object sender, IEgaisIncomingInvoiceItemMarkEditModel e) { RaiseEvent(EgaisIncomingInvoiceItemMarkConfirmClearKey, "EgaisIncomingInvoiceItemMarkConfirmClear", sender, new ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel>(e)); }
        /// <summary>
        /// Has the (object, RoutedEventArgs) shape of a WPF RoutedEventHandler, so it can be wired
        /// straight to a control event such as Click. Unlike every other group here, it calls
        /// RaiseRoutedEvent with the mark edit model interface as its type argument instead of
        /// calling RaiseEvent.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemMarkConfirmClear(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IEgaisIncomingInvoiceItemMarkEditModel>(EgaisIncomingInvoiceItemMarkConfirmClearKey, "EgaisIncomingInvoiceItemMarkConfirmClear", sender, e); }
        /// <summary>
        /// Sender-only form for callers with no model at hand: it passes RoutedEventArgsEmpty in
        /// place of a ModelEventArgs, so no model travels with this call.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemMarkConfirmClear(object sender) { RaiseEvent(EgaisIncomingInvoiceItemMarkConfirmClearKey, "EgaisIncomingInvoiceItemMarkConfirmClear", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// Subscribers take ModelEventArgs of the mark edit model. Add and remove both forward to
        /// the key the three raise overloads use, which is what connects a handler attached here to
        /// those calls.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel>> EgaisIncomingInvoiceItemMarkConfirmClear
        {
            // Add and remove must name the same key, otherwise a handler attached here would be
            // looked up under a different key when removed.
            add { AddHandler(EgaisIncomingInvoiceItemMarkConfirmClearKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceItemMarkConfirmClearKey, value); }
        }
        /// <summary>
        /// Internal preview counterpart of the event above: it keeps preview and regular handlers
        /// of one event under one key while limiting preview subscription to this assembly.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel>> PreviewEgaisIncomingInvoiceItemMarkConfirmClear
        {
            add { AddPreviewHandler(EgaisIncomingInvoiceItemMarkConfirmClearKey, value); }
            remove { RemovePreviewHandler(EgaisIncomingInvoiceItemMarkConfirmClearKey, value); }
        }

        /// <summary>
        /// Same (object, RoutedEventArgs) signature as WPF's RoutedEventHandler, so it can serve
        /// directly as a XAML or code-behind handler. The routed arguments it receives are
        /// forwarded unchanged to RaiseEvent together with the key and the event's name.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemActualAmountEdit(object sender, RoutedEventArgs e) { RaiseEvent(EgaisIncomingInvoiceItemActualAmountEditKey, "EgaisIncomingInvoiceItemActualAmountEdit", sender, e); }
        /// <summary>
        /// Sender-only overload for raises driven from code; it passes RoutedEventArgsEmpty so
        /// callers need not build arguments of their own.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemActualAmountEdit(object sender) { RaiseEvent(EgaisIncomingInvoiceItemActualAmountEditKey, "EgaisIncomingInvoiceItemActualAmountEdit", sender, RoutedEventArgsEmpty); }
        /// <summary>
        /// The name literal passed by the raise methods repeats this event's name by hand rather
        /// than through nameof, so renaming the event means updating both strings as well as the
        /// key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemActualAmountEdit
        {
            add { AddHandler(EgaisIncomingInvoiceItemActualAmountEditKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceItemActualAmountEditKey, value); }
        }
        /// <summary>
        /// Preview side of the actual-amount event, reachable only inside this assembly because the
        /// event is internal.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemActualAmountEdit
        {
            // Must keep naming ActualAmountEditKey, as the public accessors and raise methods do,
            // or preview handlers would be filed under another event.
            add { AddPreviewHandler(EgaisIncomingInvoiceItemActualAmountEditKey, value); }
            remove { RemovePreviewHandler(EgaisIncomingInvoiceItemActualAmountEditKey, value); }
        }

        /// <summary>
        /// Save group: raise, subscribe and preview all use EgaisIncomingInvoiceItemSaveKey. The
        /// two On overloads differ only in whether the caller supplies the routed arguments or
        /// RoutedEventArgsEmpty is used.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemSave(object sender, RoutedEventArgs e) { RaiseEvent(EgaisIncomingInvoiceItemSaveKey, "EgaisIncomingInvoiceItemSave", sender, e); }
        public static void OnEgaisIncomingInvoiceItemSave(object sender) { RaiseEvent(EgaisIncomingInvoiceItemSaveKey, "EgaisIncomingInvoiceItemSave", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemSave
        {
            add { AddHandler(EgaisIncomingInvoiceItemSaveKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceItemSaveKey, value); }
        }
        /// <summary>
        /// Internal, so a preview handler for saving can only be attached by code in this assembly.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemSave
        {
            add { AddPreviewHandler(EgaisIncomingInvoiceItemSaveKey, value); }
            remove { RemovePreviewHandler(EgaisIncomingInvoiceItemSaveKey, value); }
        }

        /// <summary>
        /// Cancel-changes group, built exactly like the save group. Both take plain
        /// RoutedEventArgs, so a handler that needs the affected item has only the sender to go on.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemCancelChanges(object sender, RoutedEventArgs e) { RaiseEvent(EgaisIncomingInvoiceItemCancelChangesKey, "EgaisIncomingInvoiceItemCancelChanges", sender, e); }
        public static void OnEgaisIncomingInvoiceItemCancelChanges(object sender) { RaiseEvent(EgaisIncomingInvoiceItemCancelChangesKey, "EgaisIncomingInvoiceItemCancelChanges", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemCancelChanges
        {
            add { AddHandler(EgaisIncomingInvoiceItemCancelChangesKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceItemCancelChangesKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemCancelChanges
        {
            add { AddPreviewHandler(EgaisIncomingInvoiceItemCancelChangesKey, value); }
            remove { RemovePreviewHandler(EgaisIncomingInvoiceItemCancelChangesKey, value); }
        }

        /// <summary>
        /// Both overloads forward to RaiseEvent with the same key and name string. Only the
        /// argument object shows whether a raise came from a bound control or from code.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemSwitchToAdditionalOperations(object sender, RoutedEventArgs e) { RaiseEvent(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, "EgaisIncomingInvoiceItemSwitchToAdditionalOperations", sender, e); }
        public static void OnEgaisIncomingInvoiceItemSwitchToAdditionalOperations(object sender) { RaiseEvent(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, "EgaisIncomingInvoiceItemSwitchToAdditionalOperations", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemSwitchToAdditionalOperations
        {
            add { AddHandler(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, value); }
        }
        /// <summary>
        /// The preview accessors mirror the public ones with the Preview variants of the handler
        /// helpers; swapping them would put handlers on the wrong side of the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemSwitchToAdditionalOperations
        {
            add { AddPreviewHandler(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, value); }
            remove { RemovePreviewHandler(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, value); }
        }

        /// <summary>
        /// Lock-UI group; like the rest it carries no payload beyond the sender and routed
        /// arguments, so no lock flag is passed with the event itself.
        /// </summary>
        public static void OnEgaisIncomingInvoiceItemLockUI(object sender, RoutedEventArgs e) { RaiseEvent(EgaisIncomingInvoiceItemLockUIKey, "EgaisIncomingInvoiceItemLockUI", sender, e); }
        public static void OnEgaisIncomingInvoiceItemLockUI(object sender) { RaiseEvent(EgaisIncomingInvoiceItemLockUIKey, "EgaisIncomingInvoiceItemLockUI", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemLockUI
        {
            add { AddHandler(EgaisIncomingInvoiceItemLockUIKey, value); }
            remove { RemoveHandler(EgaisIncomingInvoiceItemLockUIKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemLockUI
        {
            add { AddPreviewHandler(EgaisIncomingInvoiceItemLockUIKey, value); }
            remove { RemovePreviewHandler(EgaisIncomingInvoiceItemLockUIKey, value); }
        }

        /// <summary>
        /// From here the groups concern the correction cheque. Each keeps the same layout of two
        /// raise overloads, a public event and an internal preview event, and names its own key in
        /// all six places.
        /// </summary>
        public static void OnCorrectionChequeChangeMode(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeChangeModeKey, "CorrectionChequeChangeMode", sender, e); }
        public static void OnCorrectionChequeChangeMode(object sender) { RaiseEvent(CorrectionChequeChangeModeKey, "CorrectionChequeChangeMode", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeChangeMode
        {
            add { AddHandler(CorrectionChequeChangeModeKey, value); }
            remove { RemoveHandler(CorrectionChequeChangeModeKey, value); }
        }
        /// <summary>
        /// Preview subscription for mode changes is internal, so only this assembly can attach to
        /// the preview side.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeChangeMode
        {
            add { AddPreviewHandler(CorrectionChequeChangeModeKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeChangeModeKey, value); }
        }

        /// <summary>
        /// No chosen tax system type travels with this event; the arguments are only the sender and
        /// routed arguments.
        /// </summary>
        public static void OnCorrectionChequeSelectTaxSystemType(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeSelectTaxSystemTypeKey, "CorrectionChequeSelectTaxSystemType", sender, e); }
        public static void OnCorrectionChequeSelectTaxSystemType(object sender) { RaiseEvent(CorrectionChequeSelectTaxSystemTypeKey, "CorrectionChequeSelectTaxSystemType", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeSelectTaxSystemType
        {
            add { AddHandler(CorrectionChequeSelectTaxSystemTypeKey, value); }
            remove { RemoveHandler(CorrectionChequeSelectTaxSystemTypeKey, value); }
        }
        /// <summary>
        /// Shares CorrectionChequeSelectTaxSystemTypeKey with the public event above; that shared
        /// key is the only link between the two accessor pairs.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectTaxSystemType
        {
            add { AddPreviewHandler(CorrectionChequeSelectTaxSystemTypeKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeSelectTaxSystemTypeKey, value); }
        }

        /// <summary>
        /// Cheque-type selection group. It is separate from the tax-system and operation selections
        /// because each has its own key and name string.
        /// </summary>
        public static void OnCorrectionChequeSelectType(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeSelectTypeKey, "CorrectionChequeSelectType", sender, e); }
        public static void OnCorrectionChequeSelectType(object sender) { RaiseEvent(CorrectionChequeSelectTypeKey, "CorrectionChequeSelectType", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeSelectType
        {
            add { AddHandler(CorrectionChequeSelectTypeKey, value); }
            remove { RemoveHandler(CorrectionChequeSelectTypeKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectType
        {
            add { AddPreviewHandler(CorrectionChequeSelectTypeKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeSelectTypeKey, value); }
        }

        /// <summary>
        /// Operation selection group; the (object, RoutedEventArgs) overload can be bound directly
        /// as a routed handler, and the sender-only one raised from code.
        /// </summary>
        public static void OnCorrectionChequeSelectOperation(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeSelectOperationKey, "CorrectionChequeSelectOperation", sender, e); }
        public static void OnCorrectionChequeSelectOperation(object sender) { RaiseEvent(CorrectionChequeSelectOperationKey, "CorrectionChequeSelectOperation", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeSelectOperation
        {
            add { AddHandler(CorrectionChequeSelectOperationKey, value); }
            remove { RemoveHandler(CorrectionChequeSelectOperationKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectOperation
        {
            add { AddPreviewHandler(CorrectionChequeSelectOperationKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeSelectOperationKey, value); }
        }

        /// <summary>
        /// Transfer-type selection group; as with the other selections, the event signals the
        /// request only and carries no selected value.
        /// </summary>
        public static void OnCorrectionChequeSelectTransferType(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeSelectTransferTypeKey, "CorrectionChequeSelectTransferType", sender, e); }
        public static void OnCorrectionChequeSelectTransferType(object sender) { RaiseEvent(CorrectionChequeSelectTransferTypeKey, "CorrectionChequeSelectTransferType", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeSelectTransferType
        {
            add { AddHandler(CorrectionChequeSelectTransferTypeKey, value); }
            remove { RemoveHandler(CorrectionChequeSelectTransferTypeKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectTransferType
        {
            add { AddPreviewHandler(CorrectionChequeSelectTransferTypeKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeSelectTransferTypeKey, value); }
        }

        /// <summary>
        /// Tax-rate selection group. It is distinct from the EditTaxRateNoVat and EditTaxRateVat0
        /// events further down, which use their own keys.
        /// </summary>
        public static void OnCorrectionChequeSelectTaxRate(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeSelectTaxRateKey, "CorrectionChequeSelectTaxRate", sender, e); }
        public static void OnCorrectionChequeSelectTaxRate(object sender) { RaiseEvent(CorrectionChequeSelectTaxRateKey, "CorrectionChequeSelectTaxRate", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeSelectTaxRate
        {
            add { AddHandler(CorrectionChequeSelectTaxRateKey, value); }
            remove { RemoveHandler(CorrectionChequeSelectTaxRateKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectTaxRate
        {
            add { AddPreviewHandler(CorrectionChequeSelectTaxRateKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeSelectTaxRateKey, value); }
        }

        /// <summary>
        /// Payment-type selection group, raised with either caller-supplied routed arguments or
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnCorrectionChequeSelectPaymentType(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeSelectPaymentTypeKey, "CorrectionChequeSelectPaymentType", sender, e); }
        public static void OnCorrectionChequeSelectPaymentType(object sender) { RaiseEvent(CorrectionChequeSelectPaymentTypeKey, "CorrectionChequeSelectPaymentType", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeSelectPaymentType
        {
            add { AddHandler(CorrectionChequeSelectPaymentTypeKey, value); }
            remove { RemoveHandler(CorrectionChequeSelectPaymentTypeKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectPaymentType
        {
            add { AddPreviewHandler(CorrectionChequeSelectPaymentTypeKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeSelectPaymentTypeKey, value); }
        }

        /// <summary>
        /// Document-date selection group; no date value is passed, only the sender and the routed
        /// arguments.
        /// </summary>
        public static void OnCorrectionChequeSelectDocumentDate(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeSelectDocumentDateKey, "CorrectionChequeSelectDocumentDate", sender, e); }
        public static void OnCorrectionChequeSelectDocumentDate(object sender) { RaiseEvent(CorrectionChequeSelectDocumentDateKey, "CorrectionChequeSelectDocumentDate", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeSelectDocumentDate
        {
            add { AddHandler(CorrectionChequeSelectDocumentDateKey, value); }
            remove { RemoveHandler(CorrectionChequeSelectDocumentDateKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectDocumentDate
        {
            add { AddPreviewHandler(CorrectionChequeSelectDocumentDateKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeSelectDocumentDateKey, value); }
        }

        /// <summary>
        /// Print group. Raising it only hands the key, name and arguments to RaiseEvent, so
        /// whatever printing follows depends on the handlers attached to CorrectionChequePrint.
        /// </summary>
        public static void OnCorrectionChequePrint(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequePrintKey, "CorrectionChequePrint", sender, e); }
        public static void OnCorrectionChequePrint(object sender) { RaiseEvent(CorrectionChequePrintKey, "CorrectionChequePrint", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequePrint
        {
            add { AddHandler(CorrectionChequePrintKey, value); }
            remove { RemoveHandler(CorrectionChequePrintKey, value); }
        }
        /// <summary>
        /// Internal preview for printing, kept on CorrectionChequePrintKey like the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequePrint
        {
            add { AddPreviewHandler(CorrectionChequePrintKey, value); }
            remove { RemovePreviewHandler(CorrectionChequePrintKey, value); }
        }

        /// <summary>
        /// Calculation-sum edit group; the amount is not passed with the event, so a handler has to
        /// obtain it from elsewhere, for example the sender.
        /// </summary>
        public static void OnCorrectionChequeEditCalculationSum(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditCalculationSumKey, "CorrectionChequeEditCalculationSum", sender, e); }
        public static void OnCorrectionChequeEditCalculationSum(object sender) { RaiseEvent(CorrectionChequeEditCalculationSumKey, "CorrectionChequeEditCalculationSum", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditCalculationSum
        {
            add { AddHandler(CorrectionChequeEditCalculationSumKey, value); }
            remove { RemoveHandler(CorrectionChequeEditCalculationSumKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditCalculationSum
        {
            add { AddPreviewHandler(CorrectionChequeEditCalculationSumKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeEditCalculationSumKey, value); }
        }

        /// <summary>
        /// Cash-sum edit group, one of several sum edits that each use a separate key, so a handler
        /// of this event is not invoked by the electronic, prepay, postpay or consideration sum
        /// raises.
        /// </summary>
        public static void OnCorrectionChequeEditCashSum(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditCashSumKey, "CorrectionChequeEditCashSum", sender, e); }
        public static void OnCorrectionChequeEditCashSum(object sender) { RaiseEvent(CorrectionChequeEditCashSumKey, "CorrectionChequeEditCashSum", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditCashSum
        {
            add { AddHandler(CorrectionChequeEditCashSumKey, value); }
            remove { RemoveHandler(CorrectionChequeEditCashSumKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditCashSum
        {
            add { AddPreviewHandler(CorrectionChequeEditCashSumKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeEditCashSumKey, value); }
        }

        /// <summary>
        /// Electronic-sum edit group, identical in shape to the cash-sum group above and differing
        /// only in key and name string.
        /// </summary>
        public static void OnCorrectionChequeEditElectronicSum(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditElectronicSumKey, "CorrectionChequeEditElectronicSum", sender, e); }
        public static void OnCorrectionChequeEditElectronicSum(object sender) { RaiseEvent(CorrectionChequeEditElectronicSumKey, "CorrectionChequeEditElectronicSum", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditElectronicSum
        {
            add { AddHandler(CorrectionChequeEditElectronicSumKey, value); }
            remove { RemoveHandler(CorrectionChequeEditElectronicSumKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditElectronicSum
        {
            add { AddPreviewHandler(CorrectionChequeEditElectronicSumKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeEditElectronicSumKey, value); }
        }

        /// <summary>
        /// Prepay-sum edit group; the sender-only overload lets code start the edit without routed
        /// arguments.
        /// </summary>
        public static void OnCorrectionChequeEditPrepaySum(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditPrepaySumKey, "CorrectionChequeEditPrepaySum", sender, e); }
        public static void OnCorrectionChequeEditPrepaySum(object sender) { RaiseEvent(CorrectionChequeEditPrepaySumKey, "CorrectionChequeEditPrepaySum", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditPrepaySum
        {
            add { AddHandler(CorrectionChequeEditPrepaySumKey, value); }
            remove { RemoveHandler(CorrectionChequeEditPrepaySumKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditPrepaySum
        {
            add { AddPreviewHandler(CorrectionChequeEditPrepaySumKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeEditPrepaySumKey, value); }
        }

        /// <summary>
        /// Postpay-sum edit group, kept apart from the prepay group by its own key.
        /// </summary>
        public static void OnCorrectionChequeEditPostpaySum(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditPostpaySumKey, "CorrectionChequeEditPostpaySum", sender, e); }
        public static void OnCorrectionChequeEditPostpaySum(object sender) { RaiseEvent(CorrectionChequeEditPostpaySumKey, "CorrectionChequeEditPostpaySum", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditPostpaySum
        {
            add { AddHandler(CorrectionChequeEditPostpaySumKey, value); }
            remove { RemoveHandler(CorrectionChequeEditPostpaySumKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditPostpaySum
        {
            add { AddPreviewHandler(CorrectionChequeEditPostpaySumKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeEditPostpaySumKey, value); }
        }

        /// <summary>
        /// Consideration-sum edit group; like the other sum edits it carries no amount in its
        /// arguments.
        /// </summary>
        public static void OnCorrectionChequeEditConsiderationSum(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditConsiderationSumKey, "CorrectionChequeEditConsiderationSum", sender, e); }
        public static void OnCorrectionChequeEditConsiderationSum(object sender) { RaiseEvent(CorrectionChequeEditConsiderationSumKey, "CorrectionChequeEditConsiderationSum", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditConsiderationSum
        {
            add { AddHandler(CorrectionChequeEditConsiderationSumKey, value); }
            remove { RemoveHandler(CorrectionChequeEditConsiderationSumKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditConsiderationSum
        {
            add { AddPreviewHandler(CorrectionChequeEditConsiderationSumKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeEditConsiderationSumKey, value); }
        }

        /// <summary>
        /// Tax-rate "no VAT" edit group, distinct from the rate selection event by key.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateNoVat(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateNoVatKey, "CorrectionChequeEditTaxRateNoVat", sender, e); }
        public static void OnCorrectionChequeEditTaxRateNoVat(object sender) { RaiseEvent(CorrectionChequeEditTaxRateNoVatKey, "CorrectionChequeEditTaxRateNoVat", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateNoVat
        {
            add { AddHandler(CorrectionChequeEditTaxRateNoVatKey, value); }
            remove { RemoveHandler(CorrectionChequeEditTaxRateNoVatKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateNoVat
        {
            add { AddPreviewHandler(CorrectionChequeEditTaxRateNoVatKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeEditTaxRateNoVatKey, value); }
        }

        /// <summary>
        /// Tax-rate "VAT 0" edit group, the last event in this part, built on the same key-based
        /// pattern as every group before it.
        /// </summary>
        public static void OnCorrectionChequeEditTaxRateVat0(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat0Key, "CorrectionChequeEditTaxRateVat0", sender, e); }
        public static void OnCorrectionChequeEditTaxRateVat0(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat0Key, "CorrectionChequeEditTaxRateVat0", sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat0
        {
            add { AddHandler(CorrectionChequeEditTaxRateVat0Key, value); }
            remove { RemoveHandler(CorrectionChequeEditTaxRateVat0Key, value); }
        }
        /// <summary>
        /// The internal preview accessors for the VAT 0 edit complete the pattern, using
        /// CorrectionChequeEditTaxRateVat0Key like the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat0
        {
            add { AddPreviewHandler(CorrectionChequeEditTaxRateVat0Key, value); }
            remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat0Key, value); }
        }
    }
}
