/*
 * Declares application-wide events for Egais incoming invoice screens and correction cheque entry
 * on the static partial Events class. A key identifies each event instead of a delegate field.
 * Most regions hold four members that share one key. On... methods raise the event by passing the
 * key, the event name as a string, the sender and the arguments to RaiseEvent or RaiseRoutedEvent.
 * A public event subscribes through AddHandler and RemoveHandler. An internal Preview event
 * subscribes through AddPreviewHandler and RemovePreviewHandler. The key is the only link between
 * a raise call and its subscribers, so every member of a region must use that region's key. The
 * item edit and mark confirm clear events carry a model, which they wrap in ModelEventArgs<T>
 * before raising.
 */
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces.Egais;

namespace IxteMex.Common.MVCFramework {

	public static partial class Events {
		#region EgaisInvoiceEditClearSearchString

		/// <summary>
		/// The explicit add and remove accessors mean the compiler creates no delegate field, so
		/// this event cannot be invoked by name inside the class. Each subscription is stored
		/// against the key instead. This region declares no On... raise method, only the public and
		/// preview subscriptions for its key.
		/// </summary>
		public static event System.EventHandler<RoutedEventArgs> EgaisInvoiceEditClearSearchString {
			// The type argument names the handler's argument type, RoutedEventArgs here. It
			// matches the event's delegate type, just as the model-carrying events below pass
			// ModelEventArgs<T> instead.
			add { AddHandler<RoutedEventArgs>(EgaisInvoiceEditClearSearchStringKey, value); }
			// Unsubscribing passes only the key and the delegate, with no type argument. Pass the
			// same handler that was added to detach it.
			remove { RemoveHandler(EgaisInvoiceEditClearSearchStringKey, value); }
		}
		/// <summary>
		/// Declared internal, so only code in this assembly can attach a preview handler. It uses
		/// the same key as the public event, and that shared key ties both subscriptions to one
		/// event.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewEgaisInvoiceEditClearSearchString {
			// Uses the preview pair of helpers instead of AddHandler, but keeps the same key and
			// argument type as the public event above.
			add { AddPreviewHandler<RoutedEventArgs>(EgaisInvoiceEditClearSearchStringKey, value); }
			remove { RemovePreviewHandler(EgaisInvoiceEditClearSearchStringKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceProblem

		/// <summary>
		/// Raises the event with arguments supplied by the caller. The string literal repeats the
		/// event name. A rename refactoring will not change a string literal, so update the
		/// literal, the key and the event member together when renaming.
		/// </summary>
		public static void OnEgaisIncomingInvoiceProblem(object sender, RoutedEventArgs e) {
			RaiseEvent(EgaisIncomingInvoiceProblemKey, "EgaisIncomingInvoiceProblem", sender, e);
		}

		/// <summary>
		/// Overload for callers with nothing to pass: it uses RoutedEventArgsEmpty as the
		/// arguments, so no caller data reaches handlers on this path.
		/// </summary>
		public static void OnEgaisIncomingInvoiceProblem(object sender) {
			RaiseEvent(EgaisIncomingInvoiceProblemKey, "EgaisIncomingInvoiceProblem", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for the problem event. Handlers take RoutedEventArgs, the type both
		/// overloads above pass to RaiseEvent.
		/// </summary>
		public static event System.EventHandler<RoutedEventArgs> EgaisIncomingInvoiceProblem {
			add { AddHandler<RoutedEventArgs>(EgaisIncomingInvoiceProblemKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceProblemKey, value); }
		}

		/// <summary>
		/// Internal preview subscription under EgaisIncomingInvoiceProblemKey. Replacing this key
		/// means changing all four members of the region together, or raises and subscriptions stop
		/// meeting.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceProblem {
			add { AddPreviewHandler<RoutedEventArgs>(EgaisIncomingInvoiceProblemKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceProblemKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceConfirm

		/// <summary>
		/// Confirm follows the problem event's pattern. Both raise overloads and both subscriptions
		/// use EgaisIncomingInvoiceConfirmKey, and the literal matches the event name exactly.
		/// </summary>
		public static void OnEgaisIncomingInvoiceConfirm(object sender, RoutedEventArgs e) {
			RaiseEvent(EgaisIncomingInvoiceConfirmKey, "EgaisIncomingInvoiceConfirm", sender, e);
		}

		/// <summary>
		/// Apart from RoutedEventArgsEmpty, sender is the only value this overload passes on to
		/// handlers of the confirm event.
		/// </summary>
		public static void OnEgaisIncomingInvoiceConfirm(object sender) {
			RaiseEvent(EgaisIncomingInvoiceConfirmKey, "EgaisIncomingInvoiceConfirm", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> EgaisIncomingInvoiceConfirm {
			add { AddHandler<RoutedEventArgs>(EgaisIncomingInvoiceConfirmKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceConfirmKey, value); }
		}

		/// <summary>
		/// Preview subscription for confirm, internal like the others, keyed the same as the public
		/// event above.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceConfirm {
			add { AddPreviewHandler<RoutedEventArgs>(EgaisIncomingInvoiceConfirmKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceConfirmKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceItemEdit

		/// <summary>
		/// Wraps the item model in a new ModelEventArgs&lt;IEgaisIncomingInvoiceItemInfoModel&gt;
		/// and raises through the generic RaiseEvent, so handlers read the model from the
		/// arguments. The model is not checked here and goes into the wrapper as given.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemEdit(object sender, IEgaisIncomingInvoiceItemInfoModel e) {
			RaiseEvent<IEgaisIncomingInvoiceItemInfoModel>(EgaisIncomingInvoiceItemEditKey, "EgaisIncomingInvoiceItemEdit", sender, new ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel>(e));
		}

		/// <summary>
		/// For callers that already hold routed arguments, such as a UI event handler. The
		/// arguments go to RaiseRoutedEvent with the model type as its type argument, which is a
		/// different helper from the generic RaiseEvent used by the model overload.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemEdit(object sender, RoutedEventArgs e) {
			RaiseRoutedEvent<IEgaisIncomingInvoiceItemInfoModel>(EgaisIncomingInvoiceItemEditKey, "EgaisIncomingInvoiceItemEdit", sender, e);
		}

		/// <summary>
		/// The argument-less overload calls the non-generic RaiseEvent with RoutedEventArgsEmpty,
		/// just as the plain events do. No model is supplied on this path, even though subscribers
		/// are typed for ModelEventArgs.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemEdit(object sender) {
			RaiseEvent(EgaisIncomingInvoiceItemEditKey, "EgaisIncomingInvoiceItemEdit", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers take ModelEventArgs&lt;IEgaisIncomingInvoiceItemInfoModel&gt;, and the add
		/// accessor passes that type to AddHandler, unlike the RoutedEventArgs-typed events
		/// elsewhere in this file.
		/// </summary>
		public static event System.EventHandler<ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel>> EgaisIncomingInvoiceItemEdit {
			add { AddHandler<ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel>>(EgaisIncomingInvoiceItemEditKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceItemEditKey, value); }
		}

		/// <summary>
		/// The preview counterpart uses the same model argument type and key. Its handler signature
		/// must therefore match the public event's.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel>> PreviewEgaisIncomingInvoiceItemEdit {
			add { AddPreviewHandler<ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel>>(EgaisIncomingInvoiceItemEditKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceItemEditKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceItemMarkConfirmClear

		/// <summary>
		/// Mirrors the item edit region, but with IEgaisIncomingInvoiceItemMarkEditModel. The mark
		/// model is wrapped in a new ModelEventArgs and raised through the generic RaiseEvent, so
		/// handlers get it from the arguments.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemMarkConfirmClear(object sender, IEgaisIncomingInvoiceItemMarkEditModel e) {
			RaiseEvent<IEgaisIncomingInvoiceItemMarkEditModel>(EgaisIncomingInvoiceItemMarkConfirmClearKey, "EgaisIncomingInvoiceItemMarkConfirmClear", sender,
				new ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel>(e));
		}

		/// <summary>
		/// Routed arguments take the RaiseRoutedEvent path with the mark model type, not the
		/// generic RaiseEvent used by the model overload above.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemMarkConfirmClear(object sender, RoutedEventArgs e) {
			RaiseRoutedEvent<IEgaisIncomingInvoiceItemMarkEditModel>(EgaisIncomingInvoiceItemMarkConfirmClearKey, "EgaisIncomingInvoiceItemMarkConfirmClear", sender, e);
		}

		/// <summary>
		/// As in the item edit region, the argument-less form raises through the non-generic
		/// RaiseEvent with RoutedEventArgsEmpty, so no mark model is supplied.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemMarkConfirmClear(object sender) {
			RaiseEvent(EgaisIncomingInvoiceItemMarkConfirmClearKey, "EgaisIncomingInvoiceItemMarkConfirmClear", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// The handler type is ModelEventArgs&lt;IEgaisIncomingInvoiceItemMarkEditModel&gt;.
		/// AddHandler below gets the same type argument as the event's delegate.
		/// </summary>
		public static event System.EventHandler<ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel>>
			EgaisIncomingInvoiceItemMarkConfirmClear {
			add { AddHandler<ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel>>(EgaisIncomingInvoiceItemMarkConfirmClearKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceItemMarkConfirmClearKey, value); }
		}

		/// <summary>
		/// Internal preview subscription for mark confirm clear. It shares the public event's key
		/// and model argument type.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel>>
			PreviewEgaisIncomingInvoiceItemMarkConfirmClear {
			add { AddPreviewHandler<ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel>>(EgaisIncomingInvoiceItemMarkConfirmClearKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceItemMarkConfirmClearKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceItemActualAmountEdit

		/// <summary>
		/// Actual amount edit carries no model. Both raise overloads use the non-generic
		/// RaiseEvent, and its subscriptions are typed for RoutedEventArgs.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemActualAmountEdit(object sender, RoutedEventArgs e) {
			RaiseEvent(EgaisIncomingInvoiceItemActualAmountEditKey, "EgaisIncomingInvoiceItemActualAmountEdit", sender, e);
		}

		/// <summary>
		/// Raises actual amount edit with RoutedEventArgsEmpty when the caller has no arguments.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemActualAmountEdit(object sender) {
			RaiseEvent(EgaisIncomingInvoiceItemActualAmountEditKey, "EgaisIncomingInvoiceItemActualAmountEdit", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemActualAmountEdit {
			add { AddHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemActualAmountEditKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceItemActualAmountEditKey, value); }
		}

		/// <summary>
		/// Preview subscription for actual amount edit, under the same key as the public event.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemActualAmountEdit {
			add { AddPreviewHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemActualAmountEditKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceItemActualAmountEditKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceItemSave

		/// <summary>
		/// Item save uses the plain RoutedEventArgs pattern. The sender-only overload below covers
		/// callers without arguments.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemSave(object sender, RoutedEventArgs e) {
			RaiseEvent(EgaisIncomingInvoiceItemSaveKey, "EgaisIncomingInvoiceItemSave", sender, e);
		}

		public static void OnEgaisIncomingInvoiceItemSave(object sender) {
			RaiseEvent(EgaisIncomingInvoiceItemSaveKey, "EgaisIncomingInvoiceItemSave", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public save subscription. Detach with the same handler that was attached, since removal
		/// receives only the key and the delegate.
		/// </summary>
		public static event System.EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemSave {
			add { AddHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemSaveKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceItemSaveKey, value); }
		}

		internal static event System.EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemSave {
			add { AddPreviewHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemSaveKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceItemSaveKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceItemCancelChanges

		/// <summary>
		/// Cancel changes raises under its own key, so its handlers are kept apart from those of
		/// item save, even though both carry RoutedEventArgs.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemCancelChanges(object sender, RoutedEventArgs e) {
			RaiseEvent(EgaisIncomingInvoiceItemCancelChangesKey, "EgaisIncomingInvoiceItemCancelChanges", sender, e);
		}

		public static void OnEgaisIncomingInvoiceItemCancelChanges(object sender) {
			RaiseEvent(EgaisIncomingInvoiceItemCancelChangesKey, "EgaisIncomingInvoiceItemCancelChanges", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemCancelChanges {
			add { AddHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemCancelChangesKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceItemCancelChangesKey, value); }
		}

		/// <summary>
		/// Preview subscription for cancel changes, keyed like the public one.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemCancelChanges {
			add { AddPreviewHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemCancelChangesKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceItemCancelChangesKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceItemSwitchToAdditionalOperations

		/// <summary>
		/// The long event name is repeated in the string literal of both overloads. The compiler
		/// will not catch a mismatch between the literal and the key, so check both when editing.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemSwitchToAdditionalOperations(object sender, RoutedEventArgs e) {
			RaiseEvent(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, "EgaisIncomingInvoiceItemSwitchToAdditionalOperations", sender, e);
		}

		/// <summary>
		/// The sender-only variant passes RoutedEventArgsEmpty, which is wrapped onto a second line
		/// of the call.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemSwitchToAdditionalOperations(object sender) {
			RaiseEvent(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, "EgaisIncomingInvoiceItemSwitchToAdditionalOperations", sender,
				RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemSwitchToAdditionalOperations {
			add { AddHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, value); }
		}

		/// <summary>
		/// Internal preview subscription for switching to additional operations, same key as the
		/// public event.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemSwitchToAdditionalOperations {
			add { AddPreviewHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey, value); }
		}

		#endregion

		#region EgaisIncomingInvoiceItemLockUI

		/// <summary>
		/// Lock UI raises with the caller's routed arguments under
		/// EgaisIncomingInvoiceItemLockUIKey.
		/// </summary>
		public static void OnEgaisIncomingInvoiceItemLockUI(object sender, RoutedEventArgs e) {
			RaiseEvent(EgaisIncomingInvoiceItemLockUIKey, "EgaisIncomingInvoiceItemLockUI", sender, e);
		}

		public static void OnEgaisIncomingInvoiceItemLockUI(object sender) {
			RaiseEvent(EgaisIncomingInvoiceItemLockUIKey, "EgaisIncomingInvoiceItemLockUI", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public lock UI subscription. Its handlers receive RoutedEventArgs or
		/// RoutedEventArgsEmpty, depending on which overload raised the event.
		/// </summary>
		public static event System.EventHandler<RoutedEventArgs> EgaisIncomingInvoiceItemLockUI {
			add { AddHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemLockUIKey, value); }
			remove { RemoveHandler(EgaisIncomingInvoiceItemLockUIKey, value); }
		}

		internal static event System.EventHandler<RoutedEventArgs> PreviewEgaisIncomingInvoiceItemLockUI {
			add { AddPreviewHandler<RoutedEventArgs>(EgaisIncomingInvoiceItemLockUIKey, value); }
			remove { RemovePreviewHandler(EgaisIncomingInvoiceItemLockUIKey, value); }
		}

		#endregion

		#region CorrectionChequeChangeMode

		/// <summary>
		/// The correction cheque events start here. Each uses the four-member pattern with
		/// RoutedEventArgs, and none of them carries a model type.
		/// </summary>
		public static void OnCorrectionChequeChangeMode(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeChangeModeKey, "CorrectionChequeChangeMode", sender, e);
		}

		public static void OnCorrectionChequeChangeMode(object sender) {
			RaiseEvent(CorrectionChequeChangeModeKey, "CorrectionChequeChangeMode", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for the mode change. Add and remove both use
		/// CorrectionChequeChangeModeKey.
		/// </summary>
		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeChangeMode {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeChangeModeKey, value); }
			remove { RemoveHandler(CorrectionChequeChangeModeKey, value); }
		}

		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeChangeMode {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeChangeModeKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeChangeModeKey, value); }
		}

		#endregion

		#region CorrectionChequeSelectTaxSystemType

		/// <summary>
		/// Tax system type selection raises under its own key. The literal must keep matching the
		/// event name.
		/// </summary>
		public static void OnCorrectionChequeSelectTaxSystemType(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeSelectTaxSystemTypeKey, "CorrectionChequeSelectTaxSystemType", sender, e);
		}

		public static void OnCorrectionChequeSelectTaxSystemType(object sender) {
			RaiseEvent(CorrectionChequeSelectTaxSystemTypeKey, "CorrectionChequeSelectTaxSystemType", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeSelectTaxSystemType {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeSelectTaxSystemTypeKey, value); }
			remove { RemoveHandler(CorrectionChequeSelectTaxSystemTypeKey, value); }
		}

		/// <summary>
		/// Preview subscription for tax system type selection.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectTaxSystemType {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeSelectTaxSystemTypeKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeSelectTaxSystemTypeKey, value); }
		}

		#endregion

		#region CorrectionChequeSelectType

		/// <summary>
		/// Cheque type selection, raised with the caller's arguments.
		/// </summary>
		public static void OnCorrectionChequeSelectType(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeSelectTypeKey, "CorrectionChequeSelectType", sender, e);
		}

		public static void OnCorrectionChequeSelectType(object sender) {
			RaiseEvent(CorrectionChequeSelectTypeKey, "CorrectionChequeSelectType", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeSelectType {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeSelectTypeKey, value); }
			remove { RemoveHandler(CorrectionChequeSelectTypeKey, value); }
		}

		/// <summary>
		/// Internal preview subscription for cheque type selection, same key as the public event.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectType {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeSelectTypeKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeSelectTypeKey, value); }
		}

		#endregion

		#region CorrectionChequeSelectOperation

		/// <summary>
		/// Operation selection follows the same raise path through the non-generic RaiseEvent.
		/// </summary>
		public static void OnCorrectionChequeSelectOperation(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeSelectOperationKey, "CorrectionChequeSelectOperation", sender, e);
		}

		public static void OnCorrectionChequeSelectOperation(object sender) {
			RaiseEvent(CorrectionChequeSelectOperationKey, "CorrectionChequeSelectOperation", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeSelectOperation {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeSelectOperationKey, value); }
			remove { RemoveHandler(CorrectionChequeSelectOperationKey, value); }
		}

		/// <summary>
		/// Preview subscription for operation selection.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectOperation {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeSelectOperationKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeSelectOperationKey, value); }
		}

		#endregion

		#region CorrectionChequeSelectTaxRate

		/// <summary>
		/// Tax rate selection raises with the caller's routed arguments.
		/// </summary>
		public static void OnCorrectionChequeSelectTaxRate(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeSelectTaxRateKey, "CorrectionChequeSelectTaxRate", sender, e);
		}

		public static void OnCorrectionChequeSelectTaxRate(object sender) {
			RaiseEvent(CorrectionChequeSelectTaxRateKey, "CorrectionChequeSelectTaxRate", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeSelectTaxRate {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeSelectTaxRateKey, value); }
			remove { RemoveHandler(CorrectionChequeSelectTaxRateKey, value); }
		}

		/// <summary>
		/// Preview subscription for tax rate selection, keyed like the public event.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectTaxRate {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeSelectTaxRateKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeSelectTaxRateKey, value); }
		}

		#endregion

		#region CorrectionChequeSelectPaymentType

		/// <summary>
		/// Payment type selection, raised under CorrectionChequePaymentTypeKey's region key,
		/// CorrectionChequeSelectPaymentTypeKey.
		/// </summary>
		public static void OnCorrectionChequeSelectPaymentType(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeSelectPaymentTypeKey, "CorrectionChequeSelectPaymentType", sender, e);
		}

		public static void OnCorrectionChequeSelectPaymentType(object sender) {
			RaiseEvent(CorrectionChequeSelectPaymentTypeKey, "CorrectionChequeSelectPaymentType", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeSelectPaymentType {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeSelectPaymentTypeKey, value); }
			remove { RemoveHandler(CorrectionChequeSelectPaymentTypeKey, value); }
		}

		/// <summary>
		/// Preview subscription for payment type selection.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectPaymentType {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeSelectPaymentTypeKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeSelectPaymentTypeKey, value); }
		}

		#endregion

		#region CorrectionChequeSelectDocumentDate

		/// <summary>
		/// Document date selection passes only the caller's routed arguments. No date value travels
		/// in a typed model here.
		/// </summary>
		public static void OnCorrectionChequeSelectDocumentDate(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeSelectDocumentDateKey, "CorrectionChequeSelectDocumentDate", sender, e);
		}

		public static void OnCorrectionChequeSelectDocumentDate(object sender) {
			RaiseEvent(CorrectionChequeSelectDocumentDateKey, "CorrectionChequeSelectDocumentDate", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeSelectDocumentDate {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeSelectDocumentDateKey, value); }
			remove { RemoveHandler(CorrectionChequeSelectDocumentDateKey, value); }
		}

		/// <summary>
		/// Preview subscription for document date selection.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeSelectDocumentDate {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeSelectDocumentDateKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeSelectDocumentDateKey, value); }
		}

		#endregion

		#region CorrectionChequePrint

		/// <summary>
		/// Print raises under CorrectionChequePrintKey. The sender-only overload below uses
		/// RoutedEventArgsEmpty.
		/// </summary>
		public static void OnCorrectionChequePrint(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequePrintKey, "CorrectionChequePrint", sender, e);
		}

		public static void OnCorrectionChequePrint(object sender) {
			RaiseEvent(CorrectionChequePrintKey, "CorrectionChequePrint", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequePrint {
			add { AddHandler<RoutedEventArgs>(CorrectionChequePrintKey, value); }
			remove { RemoveHandler(CorrectionChequePrintKey, value); }
		}

		/// <summary>
		/// Internal preview subscription for print.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequePrint {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequePrintKey, value); }
			remove { RemovePreviewHandler(CorrectionChequePrintKey, value); }
		}

		#endregion

		#region CorrectionChequeEditCalculationSum

		/// <summary>
		/// The calculation sum edit is the first of five sum-edit events. Each has its own key, so
		/// a handler attached to one sum does not see edits to another.
		/// </summary>
		public static void OnCorrectionChequeEditCalculationSum(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditCalculationSumKey, "CorrectionChequeEditCalculationSum", sender, e);
		}

		public static void OnCorrectionChequeEditCalculationSum(object sender) {
			RaiseEvent(CorrectionChequeEditCalculationSumKey, "CorrectionChequeEditCalculationSum", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeEditCalculationSum {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeEditCalculationSumKey, value); }
			remove { RemoveHandler(CorrectionChequeEditCalculationSumKey, value); }
		}

		/// <summary>
		/// Preview subscription for calculation sum edits.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditCalculationSum {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeEditCalculationSumKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditCalculationSumKey, value); }
		}

		#endregion

		#region CorrectionChequeEditCashSum

		/// <summary>
		/// Cash sum edit raises under CorrectionChequeEditCashSumKey.
		/// </summary>
		public static void OnCorrectionChequeEditCashSum(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditCashSumKey, "CorrectionChequeEditCashSum", sender, e);
		}

		public static void OnCorrectionChequeEditCashSum(object sender) {
			RaiseEvent(CorrectionChequeEditCashSumKey, "CorrectionChequeEditCashSum", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeEditCashSum {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeEditCashSumKey, value); }
			remove { RemoveHandler(CorrectionChequeEditCashSumKey, value); }
		}

		/// <summary>
		/// Preview subscription for cash sum edits.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditCashSum {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeEditCashSumKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditCashSumKey, value); }
		}

		#endregion

		#region CorrectionChequeEditElectronicSum

		/// <summary>
		/// Electronic sum edit raises under CorrectionChequeEditElectronicSumKey.
		/// </summary>
		public static void OnCorrectionChequeEditElectronicSum(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditElectronicSumKey, "CorrectionChequeEditElectronicSum", sender, e);
		}

		public static void OnCorrectionChequeEditElectronicSum(object sender) {
			RaiseEvent(CorrectionChequeEditElectronicSumKey, "CorrectionChequeEditElectronicSum", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeEditElectronicSum {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeEditElectronicSumKey, value); }
			remove { RemoveHandler(CorrectionChequeEditElectronicSumKey, value); }
		}

		/// <summary>
		/// Preview subscription for electronic sum edits.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditElectronicSum {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeEditElectronicSumKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditElectronicSumKey, value); }
		}

		#endregion

		#region CorrectionChequeEditPrepaySum

		/// <summary>
		/// Prepay sum edit raises under CorrectionChequeEditPrepaySumKey.
		/// </summary>
		public static void OnCorrectionChequeEditPrepaySum(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditPrepaySumKey, "CorrectionChequeEditPrepaySum", sender, e);
		}

		public static void OnCorrectionChequeEditPrepaySum(object sender) {
			RaiseEvent(CorrectionChequeEditPrepaySumKey, "CorrectionChequeEditPrepaySum", sender, RoutedEventArgsEmpty);
		}

		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeEditPrepaySum {
			add { AddHandler<RoutedEventArgs>(CorrectionChequeEditPrepaySumKey, value); }
			remove { RemoveHandler(CorrectionChequeEditPrepaySumKey, value); }
		}

		/// <summary>
		/// Preview subscription for prepay sum edits.
		/// </summary>
		internal static event System.EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditPrepaySum {
			add { AddPreviewHandler<RoutedEventArgs>(CorrectionChequeEditPrepaySumKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditPrepaySumKey, value); }
		}

		#endregion

		#region CorrectionChequeEditPostpaySum

		/// <summary>
		/// Postpay sum edit has both raise overloads, under CorrectionChequeEditPostpaySumKey.
		/// </summary>
		public static void OnCorrectionChequeEditPostpaySum(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditPostpaySumKey, "CorrectionChequeEditPostpaySum", sender, e);
		}

		public static void OnCorrectionChequeEditPostpaySum(object sender) {
			RaiseEvent(CorrectionChequeEditPostpaySumKey, "CorrectionChequeEditPostpaySum", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// This region declares only the public subscription for the postpay key. Unlike every
		/// other region in this file, it has no internal preview event.
		/// </summary>
		public static event System.EventHandler<RoutedEventArgs> CorrectionChequeEditPostpaySum {
			// Adds a postpay handler with RoutedEventArgs as the type argument, the same as the
			// other correction cheque events.
			add { AddHandler<RoutedEventArgs>(CorrectionChequeEditPostpaySumKey, value); }
			// Removes a postpay handler by key and delegate.
			remove { RemoveHandler(CorrectionChequeEditPostpaySumKey, value); }
		}

		#endregion
	}

}
