/*
 * Publishes named application commands as static events on the shared Events class, so views,
 * controllers and controls can signal each other without holding references to one another. Each
 * command has a key field, one or more On* raisers and a public event whose add and remove
 * accessors forward to AddHandler and RemoveHandler under that key. Most commands also have an
 * internal Preview event that registers under the same key through AddPreviewHandler and
 * RemovePreviewHandler. Commands that carry a closed order take the model, wrap it in
 * ModelEventArgs and raise it through RaiseEvent. A RoutedEventArgs raised from the UI goes
 * through RaiseRoutedEvent instead, and the parameterless raisers send the shared
 * RoutedEventArgsEmpty.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.MvcFramework
{
	public static partial class Events
	{
		/// <summary>
		/// PowerShellEnterScriptAndRun has only this parameterless raiser. It always passes the
		/// shared RoutedEventArgsEmpty instance, so handlers get the sender but no data specific to
		/// the call.
		/// </summary>
		public static void OnPowerShellEnterScriptAndRun(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PowerShellEnterScriptAndRunKey, "PowerShellEnterScriptAndRun", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// The accessors store no delegate in a field of their own. Each subscription goes into the
		/// keyed registry behind AddHandler, and remove must go through RemoveHandler with the same
		/// key to reach it. Add passes the argument type explicitly, while remove passes only the
		/// key and the delegate.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> PowerShellEnterScriptAndRun
		{
			add { AddHandler<RoutedEventArgs>(PowerShellEnterScriptAndRunKey, value); }
			remove { RemoveHandler(PowerShellEnterScriptAndRunKey, value); }
		}

		/// <summary>
		/// The preview event is internal, so only code in this assembly can subscribe to it. It
		/// registers under the same key as the public event but through the separate preview add
		/// and remove helpers, which keeps the two handler sets tied to one command.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewPowerShellEnterScriptAndRun
		{
			add { AddPreviewHandler<RoutedEventArgs>(PowerShellEnterScriptAndRunKey, value); }
			remove { RemovePreviewHandler(PowerShellEnterScriptAndRunKey, value); }
		}

		/// <summary>
		/// Each call builds a new ModelEventArgs around the given order, which is the argument type
		/// that PrintCashMemo subscribers declare. The type argument handed to RaiseEvent is the
		/// model interface, not the args type; keep it this way when adding similar model-carrying
		/// commands.
		/// </summary>
		public static void OnPrintCashMemo(object sender, IClosedOrderBaseModel e)
		{
			RaiseEvent<IClosedOrderBaseModel>(PrintCashMemoKey, "PrintCashMemo", sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
		}

		/// <summary>
		/// This overload has the (object, RoutedEventArgs) shape of a WPF routed handler, so it can
		/// be attached directly to a control event such as a button click. It goes through
		/// RaiseRoutedEvent, typed by the model interface, rather than building ModelEventArgs
		/// itself.
		/// </summary>
		public static void OnPrintCashMemo(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderBaseModel>(PrintCashMemoKey, "PrintCashMemo", sender, e);
		}

		/// <summary>
		/// The parameterless raiser uses the same PrintCashMemoKey as the model raiser but sends
		/// RoutedEventArgsEmpty under RoutedEventArgs. Handlers on this key can therefore be
		/// reached by a raise that carries no order model.
		/// </summary>
		public static void OnPrintCashMemo(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PrintCashMemoKey, "PrintCashMemo", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscribers receive ModelEventArgs wrapping an IClosedOrderBaseModel. That is the type
		/// the first raiser above constructs.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PrintCashMemo
		{
			add { AddHandler<ModelEventArgs<IClosedOrderBaseModel>>(PrintCashMemoKey, value); }
			remove { RemoveHandler(PrintCashMemoKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewPrintCashMemo
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderBaseModel>>(PrintCashMemoKey, value); }
			remove { RemovePreviewHandler(PrintCashMemoKey, value); }
		}

		/// <summary>
		/// PrintVatInvoice repeats the three-overload pattern of PrintCashMemo with its own key and
		/// the same base order model. Changing one pair of overloads does not affect the other,
		/// because they share no key.
		/// </summary>
		public static void OnPrintVatInvoice(object sender, IClosedOrderBaseModel e)
		{
			RaiseEvent<IClosedOrderBaseModel>(PrintVatInvoiceKey, "PrintVatInvoice", sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
		}

		public static void OnPrintVatInvoice(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderBaseModel>(PrintVatInvoiceKey, "PrintVatInvoice", sender, e);
		}

		public static void OnPrintVatInvoice(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PrintVatInvoiceKey, "PrintVatInvoice", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PrintVatInvoice
		{
			add { AddHandler<ModelEventArgs<IClosedOrderBaseModel>>(PrintVatInvoiceKey, value); }
			remove { RemoveHandler(PrintVatInvoiceKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewPrintVatInvoice
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderBaseModel>>(PrintVatInvoiceKey, value); }
			remove { RemovePreviewHandler(PrintVatInvoiceKey, value); }
		}

		/// <summary>
		/// OrderStorno carries IClosedOrderInfoModel, not the base model used by the print
		/// commands. A subscriber's handler type must use the info interface, or it will not match
		/// this event's declared signature.
		/// </summary>
		public static void OnOrderStorno(object sender, IClosedOrderInfoModel e)
		{
			RaiseEvent<IClosedOrderInfoModel>(OrderStornoKey, "OrderStorno", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
		}

		/// <summary>
		/// The routed overload passes the info model type to RaiseRoutedEvent. This matches the
		/// type argument of the model raiser above, so both paths raise OrderStornoKey with the
		/// same model type.
		/// </summary>
		public static void OnOrderStorno(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderInfoModel>(OrderStornoKey, "OrderStorno", sender, e);
		}

		public static void OnOrderStorno(object sender)
		{
			RaiseEvent<RoutedEventArgs>(OrderStornoKey, "OrderStorno", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> OrderStorno
		{
			add { AddHandler<ModelEventArgs<IClosedOrderInfoModel>>(OrderStornoKey, value); }
			remove { RemoveHandler(OrderStornoKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewOrderStorno
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderInfoModel>>(OrderStornoKey, value); }
			remove { RemovePreviewHandler(OrderStornoKey, value); }
		}

		/// <summary>
		/// PartialOrderStorno takes IClosedOrderBaseModel, unlike the full OrderStorno above, which
		/// takes the info model. The two keys are separate fields, so a handler on one never
		/// subscribes to the other.
		/// </summary>
		public static void OnPartialOrderStorno(object sender, IClosedOrderBaseModel e)
		{
			RaiseEvent<IClosedOrderBaseModel>(PartialOrderStornoKey, "PartialOrderStorno", sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
		}

		public static void OnPartialOrderStorno(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderBaseModel>(PartialOrderStornoKey, "PartialOrderStorno", sender, e);
		}

		public static void OnPartialOrderStorno(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PartialOrderStornoKey, "PartialOrderStorno", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PartialOrderStorno
		{
			add { AddHandler<ModelEventArgs<IClosedOrderBaseModel>>(PartialOrderStornoKey, value); }
			remove { RemoveHandler(PartialOrderStornoKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewPartialOrderStorno
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderBaseModel>>(PartialOrderStornoKey, value); }
			remove { RemovePreviewHandler(PartialOrderStornoKey, value); }
		}

		/// <summary>
		/// DeleteClosedOrder carries the info model and follows the OrderStorno pattern. It has
		/// model, routed and parameterless raisers, all using DeleteClosedOrderKey.
		/// </summary>
		public static void OnDeleteClosedOrder(object sender, IClosedOrderInfoModel e)
		{
			RaiseEvent<IClosedOrderInfoModel>(DeleteClosedOrderKey, "DeleteClosedOrder", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
		}

		public static void OnDeleteClosedOrder(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderInfoModel>(DeleteClosedOrderKey, "DeleteClosedOrder", sender, e);
		}

		public static void OnDeleteClosedOrder(object sender)
		{
			RaiseEvent<RoutedEventArgs>(DeleteClosedOrderKey, "DeleteClosedOrder", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> DeleteClosedOrder
		{
			add { AddHandler<ModelEventArgs<IClosedOrderInfoModel>>(DeleteClosedOrderKey, value); }
			remove { RemoveHandler(DeleteClosedOrderKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewDeleteClosedOrder
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderInfoModel>>(DeleteClosedOrderKey, value); }
			remove { RemovePreviewHandler(DeleteClosedOrderKey, value); }
		}

		/// <summary>
		/// The VAT invoice print for a closed-session order uses the info model. PrintVatInvoice
		/// above uses the base model, so the two commands need handlers with different argument
		/// types.
		/// </summary>
		public static void OnPrintClosedSessionOrderVatInvoice(object sender, IClosedOrderInfoModel e)
		{
			RaiseEvent<IClosedOrderInfoModel>(PrintClosedSessionOrderVatInvoiceKey, "PrintClosedSessionOrderVatInvoice", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
		}

		public static void OnPrintClosedSessionOrderVatInvoice(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderInfoModel>(PrintClosedSessionOrderVatInvoiceKey, "PrintClosedSessionOrderVatInvoice", sender, e);
		}

		public static void OnPrintClosedSessionOrderVatInvoice(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PrintClosedSessionOrderVatInvoiceKey, "PrintClosedSessionOrderVatInvoice", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PrintClosedSessionOrderVatInvoice
		{
			add { AddHandler<ModelEventArgs<IClosedOrderInfoModel>>(PrintClosedSessionOrderVatInvoiceKey, value); }
			remove { RemoveHandler(PrintClosedSessionOrderVatInvoiceKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewPrintClosedSessionOrderVatInvoice
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderInfoModel>>(PrintClosedSessionOrderVatInvoiceKey, value); }
			remove { RemovePreviewHandler(PrintClosedSessionOrderVatInvoiceKey, value); }
		}

		/// <summary>
		/// ChangePaymentType uses the base order model. Its routed overload passes
		/// IClosedOrderBaseModel to RaiseRoutedEvent, consistent with the model raiser.
		/// </summary>
		public static void OnChangePaymentType(object sender, IClosedOrderBaseModel e)
		{
			RaiseEvent<IClosedOrderBaseModel>(ChangePaymentTypeKey, "ChangePaymentType", sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
		}

		public static void OnChangePaymentType(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderBaseModel>(ChangePaymentTypeKey, "ChangePaymentType", sender, e);
		}

		public static void OnChangePaymentType(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ChangePaymentTypeKey, "ChangePaymentType", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> ChangePaymentType
		{
			add { AddHandler<ModelEventArgs<IClosedOrderBaseModel>>(ChangePaymentTypeKey, value); }
			remove { RemoveHandler(ChangePaymentTypeKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewChangePaymentType
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderBaseModel>>(ChangePaymentTypeKey, value); }
			remove { RemovePreviewHandler(ChangePaymentTypeKey, value); }
		}

		/// <summary>
		/// DonateClosedOrder carries the info model under its own key, with the usual model, routed
		/// and parameterless raisers.
		/// </summary>
		public static void OnDonateClosedOrder(object sender, IClosedOrderInfoModel e)
		{
			RaiseEvent<IClosedOrderInfoModel>(DonateClosedOrderKey, "DonateClosedOrder", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
		}

		public static void OnDonateClosedOrder(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderInfoModel>(DonateClosedOrderKey, "DonateClosedOrder", sender, e);
		}

		public static void OnDonateClosedOrder(object sender)
		{
			RaiseEvent<RoutedEventArgs>(DonateClosedOrderKey, "DonateClosedOrder", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> DonateClosedOrder
		{
			add { AddHandler<ModelEventArgs<IClosedOrderInfoModel>>(DonateClosedOrderKey, value); }
			remove { RemoveHandler(DonateClosedOrderKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewDonateClosedOrder
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderInfoModel>>(DonateClosedOrderKey, value); }
			remove { RemovePreviewHandler(DonateClosedOrderKey, value); }
		}

		/// <summary>
		/// This command has no model overload. Its routed overload hands e straight to
		/// RaiseEvent&lt;RoutedEventArgs&gt; instead of RaiseRoutedEvent, so the caller's own args
		/// instance is what reaches the raise. The same holds for every plain-args command that
		/// follows.
		/// </summary>
		public static void OnShowReceiptIssuingMethod(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ShowReceiptIssuingMethodKey, "ShowReceiptIssuingMethod", sender, e);
		}

		/// <summary>
		/// The parameterless form differs from the routed one only in substituting the shared
		/// RoutedEventArgsEmpty for a caller-supplied instance.
		/// </summary>
		public static void OnShowReceiptIssuingMethod(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowReceiptIssuingMethodKey, "ShowReceiptIssuingMethod", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> ShowReceiptIssuingMethod
		{
			add { AddHandler<RoutedEventArgs>(ShowReceiptIssuingMethodKey, value); }
			remove { RemoveHandler(ShowReceiptIssuingMethodKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewShowReceiptIssuingMethod
		{
			add { AddPreviewHandler<RoutedEventArgs>(ShowReceiptIssuingMethodKey, value); }
			remove { RemovePreviewHandler(ShowReceiptIssuingMethodKey, value); }
		}

		/// <summary>
		/// The organization-details edit click is a plain-args command. Its routed overload can be
		/// attached directly as a click handler, and handlers receive the UI's RoutedEventArgs.
		/// </summary>
		public static void OnOrganizationDetailsEditForClosedOrderDetailsClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(OrganizationDetailsEditForClosedOrderDetailsClickKey, "OrganizationDetailsEditForClosedOrderDetailsClick", sender, e);
		}

		public static void OnOrganizationDetailsEditForClosedOrderDetailsClick(object sender)
		{
			RaiseEvent<RoutedEventArgs>(OrganizationDetailsEditForClosedOrderDetailsClickKey, "OrganizationDetailsEditForClosedOrderDetailsClick", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> OrganizationDetailsEditForClosedOrderDetailsClick
		{
			add { AddHandler<RoutedEventArgs>(OrganizationDetailsEditForClosedOrderDetailsClickKey, value); }
			remove { RemoveHandler(OrganizationDetailsEditForClosedOrderDetailsClickKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrganizationDetailsEditForClosedOrderDetailsClick
		{
			add { AddPreviewHandler<RoutedEventArgs>(OrganizationDetailsEditForClosedOrderDetailsClickKey, value); }
			remove { RemovePreviewHandler(OrganizationDetailsEditForClosedOrderDetailsClickKey, value); }
		}

		/// <summary>
		/// ReturnPayment carries IClosedOrderInfoModel. The routed overload passes that same
		/// interface to RaiseRoutedEvent, so both raising paths agree on the model type.
		/// </summary>
		public static void OnReturnPayment(object sender, IClosedOrderInfoModel e)
		{
			RaiseEvent<IClosedOrderInfoModel>(ReturnPaymentKey, "ReturnPayment", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
		}

		public static void OnReturnPayment(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IClosedOrderInfoModel>(ReturnPaymentKey, "ReturnPayment", sender, e);
		}

		public static void OnReturnPayment(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ReturnPaymentKey, "ReturnPayment", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> ReturnPayment
		{
			add { AddHandler<ModelEventArgs<IClosedOrderInfoModel>>(ReturnPaymentKey, value); }
			remove { RemoveHandler(ReturnPaymentKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewReturnPayment
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderInfoModel>>(ReturnPaymentKey, value); }
			remove { RemovePreviewHandler(ReturnPaymentKey, value); }
		}

		/// <summary>
		/// This begins a run of plain-args commands used from the payment page. Each one has a
		/// routed raiser that forwards e unchanged, a parameterless raiser and public and preview
		/// events on its own key.
		/// </summary>
		public static void OnGoToAdditionalOperationsFromPaymentPage(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(GoToAdditionalOperationsFromPaymentPageKey, "GoToAdditionalOperationsFromPaymentPage", sender, e);
		}

		public static void OnGoToAdditionalOperationsFromPaymentPage(object sender)
		{
			RaiseEvent<RoutedEventArgs>(GoToAdditionalOperationsFromPaymentPageKey, "GoToAdditionalOperationsFromPaymentPage", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> GoToAdditionalOperationsFromPaymentPage
		{
			add { AddHandler<RoutedEventArgs>(GoToAdditionalOperationsFromPaymentPageKey, value); }
			remove { RemoveHandler(GoToAdditionalOperationsFromPaymentPageKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewGoToAdditionalOperationsFromPaymentPage
		{
			add { AddPreviewHandler<RoutedEventArgs>(GoToAdditionalOperationsFromPaymentPageKey, value); }
			remove { RemovePreviewHandler(GoToAdditionalOperationsFromPaymentPageKey, value); }
		}

		/// <summary>
		/// LockUIFromPaymentPage passes whatever RoutedEventArgs the caller gives. When raised
		/// without args, handlers see the shared empty instance.
		/// </summary>
		public static void OnLockUIFromPaymentPage(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(LockUIFromPaymentPageKey, "LockUIFromPaymentPage", sender, e);
		}

		public static void OnLockUIFromPaymentPage(object sender)
		{
			RaiseEvent<RoutedEventArgs>(LockUIFromPaymentPageKey, "LockUIFromPaymentPage", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> LockUIFromPaymentPage
		{
			add { AddHandler<RoutedEventArgs>(LockUIFromPaymentPageKey, value); }
			remove { RemoveHandler(LockUIFromPaymentPageKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewLockUIFromPaymentPage
		{
			add { AddPreviewHandler<RoutedEventArgs>(LockUIFromPaymentPageKey, value); }
			remove { RemovePreviewHandler(LockUIFromPaymentPageKey, value); }
		}

		/// <summary>
		/// GoToOrder has its own key, separate from GoToOrdersFromPaymentPage further down. A
		/// handler must subscribe to each one it wants to hear.
		/// </summary>
		public static void OnGoToOrder(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(GoToOrderKey, "GoToOrder", sender, e);
		}

		public static void OnGoToOrder(object sender)
		{
			RaiseEvent<RoutedEventArgs>(GoToOrderKey, "GoToOrder", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> GoToOrder
		{
			add { AddHandler<RoutedEventArgs>(GoToOrderKey, value); }
			remove { RemoveHandler(GoToOrderKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewGoToOrder
		{
			add { AddPreviewHandler<RoutedEventArgs>(GoToOrderKey, value); }
			remove { RemovePreviewHandler(GoToOrderKey, value); }
		}

		/// <summary>
		/// GoBackFromPaymentPage follows the plain-args pattern, with both raisers targeting
		/// GoBackFromPaymentPageKey.
		/// </summary>
		public static void OnGoBackFromPaymentPage(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(GoBackFromPaymentPageKey, "GoBackFromPaymentPage", sender, e);
		}

		public static void OnGoBackFromPaymentPage(object sender)
		{
			RaiseEvent<RoutedEventArgs>(GoBackFromPaymentPageKey, "GoBackFromPaymentPage", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> GoBackFromPaymentPage
		{
			add { AddHandler<RoutedEventArgs>(GoBackFromPaymentPageKey, value); }
			remove { RemoveHandler(GoBackFromPaymentPageKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewGoBackFromPaymentPage
		{
			add { AddPreviewHandler<RoutedEventArgs>(GoBackFromPaymentPageKey, value); }
			remove { RemovePreviewHandler(GoBackFromPaymentPageKey, value); }
		}

		/// <summary>
		/// GoToOrdersFromPaymentPage is keyed separately from GoToOrder and GoBackFromPaymentPage.
		/// Raising one does not use either of the other keys.
		/// </summary>
		public static void OnGoToOrdersFromPaymentPage(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(GoToOrdersFromPaymentPageKey, "GoToOrdersFromPaymentPage", sender, e);
		}

		public static void OnGoToOrdersFromPaymentPage(object sender)
		{
			RaiseEvent<RoutedEventArgs>(GoToOrdersFromPaymentPageKey, "GoToOrdersFromPaymentPage", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> GoToOrdersFromPaymentPage
		{
			add { AddHandler<RoutedEventArgs>(GoToOrdersFromPaymentPageKey, value); }
			remove { RemoveHandler(GoToOrdersFromPaymentPageKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewGoToOrdersFromPaymentPage
		{
			add { AddPreviewHandler<RoutedEventArgs>(GoToOrdersFromPaymentPageKey, value); }
			remove { RemovePreviewHandler(GoToOrdersFromPaymentPageKey, value); }
		}

		/// <summary>
		/// PrintFiscalChequeBeforePayment carries no order model. Any order data a handler needs
		/// must come from elsewhere, since only the sender and RoutedEventArgs are passed.
		/// </summary>
		public static void OnPrintFiscalChequeBeforePayment(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(PrintFiscalChequeBeforePaymentKey, "PrintFiscalChequeBeforePayment", sender, e);
		}

		public static void OnPrintFiscalChequeBeforePayment(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PrintFiscalChequeBeforePaymentKey, "PrintFiscalChequeBeforePayment", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> PrintFiscalChequeBeforePayment
		{
			add { AddHandler<RoutedEventArgs>(PrintFiscalChequeBeforePaymentKey, value); }
			remove { RemoveHandler(PrintFiscalChequeBeforePaymentKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewPrintFiscalChequeBeforePayment
		{
			add { AddPreviewHandler<RoutedEventArgs>(PrintFiscalChequeBeforePaymentKey, value); }
			remove { RemovePreviewHandler(PrintFiscalChequeBeforePaymentKey, value); }
		}

		/// <summary>
		/// Pay is a plain-args command. Both raisers use PayKey, and the routed one forwards the
		/// caller's args unchanged.
		/// </summary>
		public static void OnPay(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(PayKey, "Pay", sender, e);
		}

		public static void OnPay(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PayKey, "Pay", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> Pay
		{
			add { AddHandler<RoutedEventArgs>(PayKey, value); }
			remove { RemoveHandler(PayKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewPay
		{
			add { AddPreviewHandler<RoutedEventArgs>(PayKey, value); }
			remove { RemovePreviewHandler(PayKey, value); }
		}

		/// <summary>
		/// SplitPay has its own key field, separate from PayKey. Handlers subscribed to Pay are
		/// registered under a different key from SplitPay raises.
		/// </summary>
		public static void OnSplitPay(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(SplitPayKey, "SplitPay", sender, e);
		}

		public static void OnSplitPay(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SplitPayKey, "SplitPay", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> SplitPay
		{
			add { AddHandler<RoutedEventArgs>(SplitPayKey, value); }
			remove { RemoveHandler(SplitPayKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSplitPay
		{
			add { AddPreviewHandler<RoutedEventArgs>(SplitPayKey, value); }
			remove { RemovePreviewHandler(SplitPayKey, value); }
		}

		/// <summary>
		/// Prepay follows the plain-args raiser pattern on PrepayKey, with a routed overload and a
		/// parameterless overload.
		/// </summary>
		public static void OnPrepay(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(PrepayKey, "Prepay", sender, e);
		}

		public static void OnPrepay(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PrepayKey, "Prepay", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Only a public event is declared for PrepayKey here. This partial declares no internal
		/// preview event for it, unlike the other commands in this class.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> Prepay
		{
			add { AddHandler<RoutedEventArgs>(PrepayKey, value); }
			remove { RemoveHandler(PrepayKey, value); }
		}
	}
}
