/*
 * Declares a batch of named notifications on the static Events hub. Each notification gets raise
 * methods, a public event and an internal preview event, all tied to one per-notification key. No
 * delegates are stored here: the custom accessors forward to AddHandler/RemoveHandler or
 * AddPreviewHandler/RemovePreviewHandler with that key, so a normal handler and a preview handler
 * for the same notification are filed under the same key. Raising goes through RaiseEvent, or
 * through RaiseRoutedEvent<T> when raw RoutedEventArgs arrive for a model-carrying event, passing
 * the key, the notification's name as a string, the sender and the arguments.
 */
using System;
using System.Windows;
using Unity;
using IxteMex.Common.MVCFramework.ViewInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.Services.Services;
using Brarovo.CashServer.Services.Data.Hardware;

namespace IxteMex.Common.MVCFramework {
	public static partial class Events {

		#region Common events

		/// <summary>
		/// Internal preview subscription for the PostpaySum key. Like every Preview event here, it
		/// is internal, so only code in this assembly can attach at the preview stage, yet it
		/// registers under the very key the public notification uses.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditPostpaySum {
			add { AddPreviewHandler(CorrectionChequeEditPostpaySumKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditPostpaySumKey, value); }
		}

		/// <summary>
		/// Passes the caller's own RoutedEventArgs on unchanged. The literal name next to the key
		/// equals the event's name, which every raise method in this file keeps, so copying a block
		/// for a new notification means renaming the key, the string and the event together.
		/// </summary>
		public static void OnCorrectionChequeEditConsiderationSum(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditConsiderationSumKey, "CorrectionChequeEditConsiderationSum", sender,  e);
		}

		/// <summary>
		/// Sender-only overload: it substitutes RoutedEventArgsEmpty for e, so callers with nothing
		/// to pass need not build an args object, and handlers receive that same value on every
		/// such call.
		/// </summary>
		public static void OnCorrectionChequeEditConsiderationSum(object sender) {
			RaiseEvent(CorrectionChequeEditConsiderationSumKey, "CorrectionChequeEditConsiderationSum", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public subscription point. Add and remove both name
		/// CorrectionChequeEditConsiderationSumKey, so a handler attached here is detached through
		/// this event or that key, not through another notification's accessors.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditConsiderationSum {
			add { AddHandler(CorrectionChequeEditConsiderationSumKey, value); }
			remove { RemoveHandler(CorrectionChequeEditConsiderationSumKey, value); }
		}
		/// <summary>
		/// Preview twin of the event above. It has the same key but the preview registration
		/// helpers, and it is internal where the event above is public.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditConsiderationSum {
			add { AddPreviewHandler(CorrectionChequeEditConsiderationSumKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditConsiderationSumKey, value); }
		}

		/// <summary>
		/// Worked trace: OnCorrectionChequeEditTaxRateVat10(btn, args) becomes
		/// RaiseEvent(CorrectionChequeEditTaxRateVat10Key, "CorrectionChequeEditTaxRateVat10", btn,
		/// args), with no other work done here.
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat10(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditTaxRateVat10Key, "CorrectionChequeEditTaxRateVat10", sender,  e);
		}

		/// <summary>
		/// Equivalent to calling the two-argument overload above with RoutedEventArgsEmpty as e.
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat10(object sender) {
			RaiseEvent(CorrectionChequeEditTaxRateVat10Key, "CorrectionChequeEditTaxRateVat10", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Subscribers receive plain RoutedEventArgs; nothing about the selected rate travels in
		/// the arguments beyond what the sender or the args themselves hold.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat10 {
			add { AddHandler(CorrectionChequeEditTaxRateVat10Key, value); }
			remove { RemoveHandler(CorrectionChequeEditTaxRateVat10Key, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat10 {
			add { AddPreviewHandler(CorrectionChequeEditTaxRateVat10Key, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat10Key, value); }
		}

		/// <summary>
		/// The Vat18 block repeats the four-member shape of Vat10 but passes its own key, so the
		/// tax-rate notifications stay separate from one another inside the helpers.
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat18(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditTaxRateVat18Key, "CorrectionChequeEditTaxRateVat18", sender,  e);
		}

		/// <summary>
		/// Sender-only Vat18 raise: RaiseEvent(CorrectionChequeEditTaxRateVat18Key,
		/// "CorrectionChequeEditTaxRateVat18", sender, RoutedEventArgsEmpty).
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat18(object sender) {
			RaiseEvent(CorrectionChequeEditTaxRateVat18Key, "CorrectionChequeEditTaxRateVat18", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat18 {
			add { AddHandler(CorrectionChequeEditTaxRateVat18Key, value); }
			remove { RemoveHandler(CorrectionChequeEditTaxRateVat18Key, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat18 {
			add { AddPreviewHandler(CorrectionChequeEditTaxRateVat18Key, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat18Key, value); }
		}

		/// <summary>
		/// Vat20 raise with caller arguments; same forwarding as the Vat10 and Vat18 pairs,
		/// differing only in key and name string.
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat20(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditTaxRateVat20Key, "CorrectionChequeEditTaxRateVat20", sender,  e);
		}

		public static void OnCorrectionChequeEditTaxRateVat20(object sender) {
			RaiseEvent(CorrectionChequeEditTaxRateVat20Key, "CorrectionChequeEditTaxRateVat20", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat20 {
			add { AddHandler(CorrectionChequeEditTaxRateVat20Key, value); }
			remove { RemoveHandler(CorrectionChequeEditTaxRateVat20Key, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat20 {
			add { AddPreviewHandler(CorrectionChequeEditTaxRateVat20Key, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat20Key, value); }
		}

		/// <summary>
		/// Vat10To110 is its own notification with its own key, distinct from Vat10 above;
		/// subscribing to one does not attach a handler to the other.
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat10To110(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditTaxRateVat10To110Key, "CorrectionChequeEditTaxRateVat10To110", sender,  e);
		}

		public static void OnCorrectionChequeEditTaxRateVat10To110(object sender) {
			RaiseEvent(CorrectionChequeEditTaxRateVat10To110Key, "CorrectionChequeEditTaxRateVat10To110", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat10To110 {
			add { AddHandler(CorrectionChequeEditTaxRateVat10To110Key, value); }
			remove { RemoveHandler(CorrectionChequeEditTaxRateVat10To110Key, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat10To110 {
			add { AddPreviewHandler(CorrectionChequeEditTaxRateVat10To110Key, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat10To110Key, value); }
		}

		/// <summary>
		/// Vat18To118 raise with caller arguments, forwarded as
		/// RaiseEvent(CorrectionChequeEditTaxRateVat18To118Key,
		/// "CorrectionChequeEditTaxRateVat18To118", sender, e).
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat18To118(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditTaxRateVat18To118Key, "CorrectionChequeEditTaxRateVat18To118", sender,  e);
		}

		public static void OnCorrectionChequeEditTaxRateVat18To118(object sender) {
			RaiseEvent(CorrectionChequeEditTaxRateVat18To118Key, "CorrectionChequeEditTaxRateVat18To118", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat18To118 {
			add { AddHandler(CorrectionChequeEditTaxRateVat18To118Key, value); }
			remove { RemoveHandler(CorrectionChequeEditTaxRateVat18To118Key, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat18To118 {
			add { AddPreviewHandler(CorrectionChequeEditTaxRateVat18To118Key, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat18To118Key, value); }
		}

		/// <summary>
		/// Vat20To120 follows the same pattern; its key and string have to be changed together with
		/// the event name if the notification is renamed.
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat20To120(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditTaxRateVat20To120Key, "CorrectionChequeEditTaxRateVat20To120", sender,  e);
		}

		public static void OnCorrectionChequeEditTaxRateVat20To120(object sender) {
			RaiseEvent(CorrectionChequeEditTaxRateVat20To120Key, "CorrectionChequeEditTaxRateVat20To120", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat20To120 {
			add { AddHandler(CorrectionChequeEditTaxRateVat20To120Key, value); }
			remove { RemoveHandler(CorrectionChequeEditTaxRateVat20To120Key, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat20To120 {
			add { AddPreviewHandler(CorrectionChequeEditTaxRateVat20To120Key, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat20To120Key, value); }
		}

		/// <summary>
		/// NoVat and the Vat0 block below use different keys, so each is raised and subscribed
		/// separately even though both sit among the tax-rate notifications.
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateNoVat(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditTaxRateNoVatKey, "CorrectionChequeEditTaxRateNoVat", sender,  e);
		}

		public static void OnCorrectionChequeEditTaxRateNoVat(object sender) {
			RaiseEvent(CorrectionChequeEditTaxRateNoVatKey, "CorrectionChequeEditTaxRateNoVat", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateNoVat {
			add { AddHandler(CorrectionChequeEditTaxRateNoVatKey, value); }
			remove { RemoveHandler(CorrectionChequeEditTaxRateNoVatKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateNoVat {
			add { AddPreviewHandler(CorrectionChequeEditTaxRateNoVatKey, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditTaxRateNoVatKey, value); }
		}

		/// <summary>
		/// Vat0 raise with caller arguments; the final block in the run of tax-rate notifications,
		/// all of which carry plain RoutedEventArgs.
		/// </summary>
		public static void OnCorrectionChequeEditTaxRateVat0(object sender, RoutedEventArgs e) {
			RaiseEvent(CorrectionChequeEditTaxRateVat0Key, "CorrectionChequeEditTaxRateVat0", sender,  e);
		}

		public static void OnCorrectionChequeEditTaxRateVat0(object sender) {
			RaiseEvent(CorrectionChequeEditTaxRateVat0Key, "CorrectionChequeEditTaxRateVat0", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat0 {
			add { AddHandler(CorrectionChequeEditTaxRateVat0Key, value); }
			remove { RemoveHandler(CorrectionChequeEditTaxRateVat0Key, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat0 {
			add { AddPreviewHandler(CorrectionChequeEditTaxRateVat0Key, value); }
			remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat0Key, value); }
		}

		/// <summary>
		/// SelectPaymentType raise. Like the rest of the Common events region, it has no typed
		/// payload, so any context a handler needs comes from sender or from the RoutedEventArgs it
		/// is given.
		/// </summary>
		public static void OnSelectPaymentType(object sender, RoutedEventArgs e) {
			RaiseEvent(SelectPaymentTypeKey, "SelectPaymentType", sender,  e);
		}

		public static void OnSelectPaymentType(object sender) {
			RaiseEvent(SelectPaymentTypeKey, "SelectPaymentType", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public SelectPaymentType subscription; the handler type is
		/// EventHandler&lt;RoutedEventArgs&gt;, matching both raise overloads above.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SelectPaymentType {
			add { AddHandler(SelectPaymentTypeKey, value); }
			remove { RemoveHandler(SelectPaymentTypeKey, value); }
		}
		/// <summary>
		/// Internal preview registration for SelectPaymentTypeKey, shared with the public event.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSelectPaymentType {
			add { AddPreviewHandler(SelectPaymentTypeKey, value); }
			remove { RemovePreviewHandler(SelectPaymentTypeKey, value); }
		}

		/// <summary>
		/// PrintReturnCheque raise with caller arguments, forwarded unchanged to RaiseEvent under
		/// PrintReturnChequeKey.
		/// </summary>
		public static void OnPrintReturnCheque(object sender, RoutedEventArgs e) {
			RaiseEvent(PrintReturnChequeKey, "PrintReturnCheque", sender,  e);
		}

		public static void OnPrintReturnCheque(object sender) {
			RaiseEvent(PrintReturnChequeKey, "PrintReturnCheque", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Last public event of the Common events region; attach and detach both go through
		/// PrintReturnChequeKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> PrintReturnCheque {
			add { AddHandler(PrintReturnChequeKey, value); }
			remove { RemoveHandler(PrintReturnChequeKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewPrintReturnCheque {
			add { AddPreviewHandler(PrintReturnChequeKey, value); }
			remove { RemovePreviewHandler(PrintReturnChequeKey, value); }
		}
		#endregion

		#region View Events

		/// <summary>
		/// The ReturnProducts notifications in this region also use plain RoutedEventArgs; the
		/// data-carrying events start further down with PerformPluginActionForPastOrder.
		/// </summary>
		public static void OnReturnProductsChangeItemParent(object sender, RoutedEventArgs e) {
			RaiseEvent(ReturnProductsChangeItemParentKey, "ReturnProductsChangeItemParent", sender,  e);
		}

		public static void OnReturnProductsChangeItemParent(object sender) {
			RaiseEvent(ReturnProductsChangeItemParentKey, "ReturnProductsChangeItemParent", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> ReturnProductsChangeItemParent {
			add { AddHandler(ReturnProductsChangeItemParentKey, value); }
			remove { RemoveHandler(ReturnProductsChangeItemParentKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChangeItemParent {
			add { AddPreviewHandler(ReturnProductsChangeItemParentKey, value); }
			remove { RemovePreviewHandler(ReturnProductsChangeItemParentKey, value); }
		}

		/// <summary>
		/// ReturnProductsAdditionalOperations raise; the event is distinct from
		/// PerformPluginActionForPastOrder below and has a separate key.
		/// </summary>
		public static void OnReturnProductsAdditionalOperations(object sender, RoutedEventArgs e) {
			RaiseEvent(ReturnProductsAdditionalOperationsKey, "ReturnProductsAdditionalOperations", sender,  e);
		}

		public static void OnReturnProductsAdditionalOperations(object sender) {
			RaiseEvent(ReturnProductsAdditionalOperationsKey, "ReturnProductsAdditionalOperations", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> ReturnProductsAdditionalOperations {
			add { AddHandler(ReturnProductsAdditionalOperationsKey, value); }
			remove { RemoveHandler(ReturnProductsAdditionalOperationsKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsAdditionalOperations {
			add { AddPreviewHandler(ReturnProductsAdditionalOperationsKey, value); }
			remove { RemovePreviewHandler(ReturnProductsAdditionalOperationsKey, value); }
		}

		/// <summary>
		/// Restaurant-section choice raise: RaiseEvent(ReturnProductsChooseRestaurantSectionKey,
		/// "ReturnProductsChooseRestaurantSection", sender, e).
		/// </summary>
		public static void OnReturnProductsChooseRestaurantSection(object sender, RoutedEventArgs e) {
			RaiseEvent(ReturnProductsChooseRestaurantSectionKey, "ReturnProductsChooseRestaurantSection", sender,  e);
		}

		public static void OnReturnProductsChooseRestaurantSection(object sender) {
			RaiseEvent(ReturnProductsChooseRestaurantSectionKey, "ReturnProductsChooseRestaurantSection", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> ReturnProductsChooseRestaurantSection {
			add { AddHandler(ReturnProductsChooseRestaurantSectionKey, value); }
			remove { RemoveHandler(ReturnProductsChooseRestaurantSectionKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChooseRestaurantSection {
			add { AddPreviewHandler(ReturnProductsChooseRestaurantSectionKey, value); }
			remove { RemovePreviewHandler(ReturnProductsChooseRestaurantSectionKey, value); }
		}

		/// <summary>
		/// Order-type choice raise; same shape as the other ReturnProductsChoose notifications,
		/// each with its own key.
		/// </summary>
		public static void OnReturnProductsChooseOrderType(object sender, RoutedEventArgs e) {
			RaiseEvent(ReturnProductsChooseOrderTypeKey, "ReturnProductsChooseOrderType", sender,  e);
		}

		public static void OnReturnProductsChooseOrderType(object sender) {
			RaiseEvent(ReturnProductsChooseOrderTypeKey, "ReturnProductsChooseOrderType", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> ReturnProductsChooseOrderType {
			add { AddHandler(ReturnProductsChooseOrderTypeKey, value); }
			remove { RemoveHandler(ReturnProductsChooseOrderTypeKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChooseOrderType {
			add { AddPreviewHandler(ReturnProductsChooseOrderTypeKey, value); }
			remove { RemovePreviewHandler(ReturnProductsChooseOrderTypeKey, value); }
		}

		/// <summary>
		/// Taxation-system choice raise with caller arguments; no model is attached.
		/// </summary>
		public static void OnReturnProductsChooseTaxationSystem(object sender, RoutedEventArgs e) {
			RaiseEvent(ReturnProductsChooseTaxationSystemKey, "ReturnProductsChooseTaxationSystem", sender,  e);
		}

		public static void OnReturnProductsChooseTaxationSystem(object sender) {
			RaiseEvent(ReturnProductsChooseTaxationSystemKey, "ReturnProductsChooseTaxationSystem", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> ReturnProductsChooseTaxationSystem {
			add { AddHandler(ReturnProductsChooseTaxationSystemKey, value); }
			remove { RemoveHandler(ReturnProductsChooseTaxationSystemKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChooseTaxationSystem {
			add { AddPreviewHandler(ReturnProductsChooseTaxationSystemKey, value); }
			remove { RemovePreviewHandler(ReturnProductsChooseTaxationSystemKey, value); }
		}

		/// <summary>
		/// Removal-type choice raise; last of the plain ReturnProductsChoose notifications.
		/// </summary>
		public static void OnReturnProductsChooseRemovalType(object sender, RoutedEventArgs e) {
			RaiseEvent(ReturnProductsChooseRemovalTypeKey, "ReturnProductsChooseRemovalType", sender,  e);
		}

		public static void OnReturnProductsChooseRemovalType(object sender) {
			RaiseEvent(ReturnProductsChooseRemovalTypeKey, "ReturnProductsChooseRemovalType", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> ReturnProductsChooseRemovalType {
			add { AddHandler(ReturnProductsChooseRemovalTypeKey, value); }
			remove { RemoveHandler(ReturnProductsChooseRemovalTypeKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewReturnProductsChooseRemovalType {
			add { AddPreviewHandler(ReturnProductsChooseRemovalTypeKey, value); }
			remove { RemovePreviewHandler(ReturnProductsChooseRemovalTypeKey, value); }
		}

		/// <summary>
		/// Model overload: wraps e in a new
		/// ModelEventArgs&lt;IReturnProductsAdditionalOperationsModel&gt; on each call, so
		/// OnPerformPluginActionForPastOrder(view, model) becomes
		/// RaiseEvent(PerformPluginActionForPastOrderKey, "PerformPluginActionForPastOrder", view,
		/// new ModelEventArgs&lt;...&gt;(model)). Nothing here checks the model for null; it is
		/// wrapped as given.
		/// </summary>
		public static void OnPerformPluginActionForPastOrder(object sender, IReturnProductsAdditionalOperationsModel e) {
			RaiseEvent(PerformPluginActionForPastOrderKey, "PerformPluginActionForPastOrder", sender, new ModelEventArgs<IReturnProductsAdditionalOperationsModel>(e));
		}

		/// <summary>
		/// When the caller already holds RoutedEventArgs, this overload calls RaiseRoutedEvent with
		/// the model interface as the type argument instead of plain RaiseEvent, so the expected
		/// payload type reaches the helper along with the key and name.
		/// </summary>
		public static void OnPerformPluginActionForPastOrder(object sender, RoutedEventArgs e) {
			RaiseRoutedEvent<IReturnProductsAdditionalOperationsModel>(PerformPluginActionForPastOrderKey, "PerformPluginActionForPastOrder", sender,  e);
		}

		/// <summary>
		/// Sender-only overload passes RoutedEventArgsEmpty, not a ModelEventArgs, so no model
		/// value is attached when a caller uses this form.
		/// </summary>
		public static void OnPerformPluginActionForPastOrder(object sender) {
			RaiseEvent(PerformPluginActionForPastOrderKey, "PerformPluginActionForPastOrder", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Handlers are typed
		/// EventHandler&lt;ModelEventArgs&lt;IReturnProductsAdditionalOperationsModel&gt;&gt;, and
		/// they are filed under the same key that all three raise overloads above pass.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IReturnProductsAdditionalOperationsModel>> PerformPluginActionForPastOrder {
			add { AddHandler(PerformPluginActionForPastOrderKey, value); }
			remove { RemoveHandler(PerformPluginActionForPastOrderKey, value); }
		}
		/// <summary>
		/// The preview event carries the same ModelEventArgs type as the public one, so preview
		/// handlers see the same model payload.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IReturnProductsAdditionalOperationsModel>> PreviewPerformPluginActionForPastOrder {
			add { AddPreviewHandler(PerformPluginActionForPastOrderKey, value); }
			remove { RemovePreviewHandler(PerformPluginActionForPastOrderKey, value); }
		}

		/// <summary>
		/// Organization-details click raise; plain RoutedEventArgs, unlike the model-carrying
		/// events around it.
		/// </summary>
		public static void OnOrganizationDetailsEditForReturnProductsClick(object sender, RoutedEventArgs e) {
			RaiseEvent(OrganizationDetailsEditForReturnProductsClickKey, "OrganizationDetailsEditForReturnProductsClick", sender,  e);
		}

		public static void OnOrganizationDetailsEditForReturnProductsClick(object sender) {
			RaiseEvent(OrganizationDetailsEditForReturnProductsClickKey, "OrganizationDetailsEditForReturnProductsClick", sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> OrganizationDetailsEditForReturnProductsClick {
			add { AddHandler(OrganizationDetailsEditForReturnProductsClickKey, value); }
			remove { RemoveHandler(OrganizationDetailsEditForReturnProductsClickKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewOrganizationDetailsEditForReturnProductsClick {
			add { AddPreviewHandler(OrganizationDetailsEditForReturnProductsClickKey, value); }
			remove { RemovePreviewHandler(OrganizationDetailsEditForReturnProductsClickKey, value); }
		}

		/// <summary>
		/// Wraps the single clicked IReturnProductItem in a fresh
		/// ModelEventArgs&lt;IReturnProductItem&gt;; each click raises one notification for one
		/// item.
		/// </summary>
		public static void OnReturnProductItemMultipleSelectionAreaClick(object sender, IReturnProductItem e) {
			RaiseEvent(ReturnProductItemMultipleSelectionAreaClickKey, "ReturnProductItemMultipleSelectionAreaClick", sender, new ModelEventArgs<IReturnProductItem>(e));
		}

		/// <summary>
		/// Raw-args path for the multiple-selection click; it goes through
		/// RaiseRoutedEvent&lt;IReturnProductItem&gt; with the same key and name as the model
		/// overload.
		/// </summary>
		public static void OnReturnProductItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) {
			RaiseRoutedEvent<IReturnProductItem>(ReturnProductItemMultipleSelectionAreaClickKey, "ReturnProductItemMultipleSelectionAreaClick", sender,  e);
		}

		/// <summary>
		/// Sender-only form raises the multiple-selection notification with RoutedEventArgsEmpty
		/// and no item attached.
		/// </summary>
		public static void OnReturnProductItemMultipleSelectionAreaClick(object sender) {
			RaiseEvent(ReturnProductItemMultipleSelectionAreaClickKey, "ReturnProductItemMultipleSelectionAreaClick", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Subscribers read the item from the ModelEventArgs&lt;IReturnProductItem&gt; they
		/// receive.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IReturnProductItem>> ReturnProductItemMultipleSelectionAreaClick {
			add { AddHandler(ReturnProductItemMultipleSelectionAreaClickKey, value); }
			remove { RemoveHandler(ReturnProductItemMultipleSelectionAreaClickKey, value); }
		}
		internal static event EventHandler<ModelEventArgs<IReturnProductItem>> PreviewReturnProductItemMultipleSelectionAreaClick {
			add { AddPreviewHandler(ReturnProductItemMultipleSelectionAreaClickKey, value); }
			remove { RemovePreviewHandler(ReturnProductItemMultipleSelectionAreaClickKey, value); }
		}

		/// <summary>
		/// Worked trace: OnHardwareEdit(panel, info) becomes RaiseEvent(HardwareEditKey,
		/// "HardwareEdit", panel, new ModelEventArgs&lt;IHardwareListInfo&gt;(info)).
		/// </summary>
		public static void OnHardwareEdit(object sender, IHardwareListInfo e) {
			RaiseEvent(HardwareEditKey, "HardwareEdit", sender, new ModelEventArgs<IHardwareListInfo>(e));
		}

		/// <summary>
		/// Raw RoutedEventArgs for HardwareEdit go through
		/// RaiseRoutedEvent&lt;IHardwareListInfo&gt;, mirroring the other model-carrying
		/// notifications.
		/// </summary>
		public static void OnHardwareEdit(object sender, RoutedEventArgs e) {
			RaiseRoutedEvent<IHardwareListInfo>(HardwareEditKey, "HardwareEdit", sender,  e);
		}

		/// <summary>
		/// Raises HardwareEdit with RoutedEventArgsEmpty, so no IHardwareListInfo reaches handlers
		/// through this overload.
		/// </summary>
		public static void OnHardwareEdit(object sender) {
			RaiseEvent(HardwareEditKey, "HardwareEdit", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Handlers receive the edited hardware entry wrapped in
		/// ModelEventArgs&lt;IHardwareListInfo&gt;.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IHardwareListInfo>> HardwareEdit {
			add { AddHandler(HardwareEditKey, value); }
			remove { RemoveHandler(HardwareEditKey, value); }
		}
		internal static event EventHandler<ModelEventArgs<IHardwareListInfo>> PreviewHardwareEdit {
			add { AddPreviewHandler(HardwareEditKey, value); }
			remove { RemovePreviewHandler(HardwareEditKey, value); }
		}

		/// <summary>
		/// HardwareStartStop wraps one IHardwareListInfo per call, the same way HardwareEdit does,
		/// but under its own key.
		/// </summary>
		public static void OnHardwareStartStop(object sender, IHardwareListInfo e) {
			RaiseEvent(HardwareStartStopKey, "HardwareStartStop", sender, new ModelEventArgs<IHardwareListInfo>(e));
		}

		/// <summary>
		/// Raw-args path for HardwareStartStop through RaiseRoutedEvent&lt;IHardwareListInfo&gt;.
		/// </summary>
		public static void OnHardwareStartStop(object sender, RoutedEventArgs e) {
			RaiseRoutedEvent<IHardwareListInfo>(HardwareStartStopKey, "HardwareStartStop", sender,  e);
		}

		/// <summary>
		/// Sender-only raise of HardwareStartStop with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnHardwareStartStop(object sender) {
			RaiseEvent(HardwareStartStopKey, "HardwareStartStop", sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public subscription for HardwareStartStop; add and remove both use HardwareStartStopKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IHardwareListInfo>> HardwareStartStop {
			add { AddHandler(HardwareStartStopKey, value); }
			remove { RemoveHandler(HardwareStartStopKey, value); }
		}
		/// <summary>
		/// Last preview event in this batch; it shares HardwareStartStopKey and the
		/// ModelEventArgs&lt;IHardwareListInfo&gt; handler type with the public event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IHardwareListInfo>> PreviewHardwareStartStop {
			add { AddPreviewHandler(HardwareStartStopKey, value); }
			remove { RemovePreviewHandler(HardwareStartStopKey, value); }
		}


		#endregion

	}

}
