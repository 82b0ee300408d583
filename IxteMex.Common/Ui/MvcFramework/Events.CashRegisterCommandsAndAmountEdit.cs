/*
 * Declares many UI notifications of the static Events class, each addressed by its own key field,
 * so views and controllers can signal commands without holding references to each other. Every
 * notification has an On method taking (sender, RoutedEventArgs) and a sender-only On method that
 * substitutes RoutedEventArgsEmpty. Most also have a public event whose add and remove forward to
 * AddHandler and RemoveHandler, and an internal Preview event that forwards to AddPreviewHandler
 * and RemovePreviewHandler under the same key. Two notifications carry a payload: a closed order
 * model and a decimal weight, each wrapped in ModelEventArgs before raising. Because everything is
 * static, raising or subscribing never needs an instance of anything.
 */
using System;

using System.Windows;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        /// <summary>
        /// The (object, RoutedEventArgs) signature matches WPF's RoutedEventHandler, so this method
        /// can be attached directly to a routed event such as a button click. The incoming args go
        /// to RaiseEvent unchanged, together with ShowTabsByWaiterKey and a name literal that
        /// matches the event's name exactly.
        /// </summary>
        public static void OnShowTabsByWaiter(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowTabsByWaiterKey, "ShowTabsByWaiter", sender, e);
        }
        /// <summary>
        /// Use this form when raising from code with no routed event at hand. The sender is
        /// forwarded, and RoutedEventArgsEmpty fills the argument slot, so this path never
        /// allocates a new args object.
        /// </summary>
        public static void OnShowTabsByWaiter(object sender)
        {
            RaiseEvent(ShowTabsByWaiterKey, "ShowTabsByWaiter", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// The explicit add and remove accessors give this event no backing field in this class.
        /// Its handlers are kept behind AddHandler and RemoveHandler under ShowTabsByWaiterKey, the
        /// same key both On overloads raise with.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowTabsByWaiter
        {
            add { AddHandler(ShowTabsByWaiterKey, value); }
            remove { RemoveHandler(ShowTabsByWaiterKey, value); }
        }
        
        /// <summary>
        /// Because this event is internal, only code in this assembly can subscribe to the preview
        /// stage. It uses the same ShowTabsByWaiterKey as the public event, so both handler sets
        /// are tied to one notification.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowTabsByWaiter
        {
            add { AddPreviewHandler(ShowTabsByWaiterKey, value); }
            remove { RemovePreviewHandler(ShowTabsByWaiterKey, value); }
        }
        
        
        
        /// <summary>
        /// This is the same two-overload raising pattern; only the key and the name literal differ.
        /// Keep them paired when copying the block, because a mismatched pair would raise under one
        /// key while naming another event.
        /// </summary>
        public static void OnShowPreliminaryOrders(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowPreliminaryOrdersKey, "ShowPreliminaryOrders", sender, e);
        }
        public static void OnShowPreliminaryOrders(object sender)
        {
            RaiseEvent(ShowPreliminaryOrdersKey, "ShowPreliminaryOrders", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Subscribers receive whichever args object the chosen On overload passed to RaiseEvent:
        /// the caller's RoutedEventArgs, or RoutedEventArgsEmpty.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowPreliminaryOrders
        {
            add { AddHandler(ShowPreliminaryOrdersKey, value); }
            remove { RemoveHandler(ShowPreliminaryOrdersKey, value); }
        }
        
        /// <summary>
        /// This is the preview counterpart, restricted to the assembly by the internal modifier and
        /// keyed by ShowPreliminaryOrdersKey, like the public event above.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowPreliminaryOrders
        {
            add { AddPreviewHandler(ShowPreliminaryOrdersKey, value); }
            remove { RemovePreviewHandler(ShowPreliminaryOrdersKey, value); }
        }
        
        
        
        /// <summary>
        /// This can be raised from a bound WPF handler with that handler's own args, or from code
        /// with only a sender. Both routes use PrintXReportKey and the literal "PrintXReport".
        /// </summary>
        public static void OnPrintXReport(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrintXReportKey, "PrintXReport", sender, e);
        }
        public static void OnPrintXReport(object sender)
        {
            RaiseEvent(PrintXReportKey, "PrintXReport", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Handlers use the plain EventHandler&lt;RoutedEventArgs&gt; signature, so any method
        /// shaped like a WPF routed handler can subscribe.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrintXReport
        {
            add { AddHandler(PrintXReportKey, value); }
            remove { RemoveHandler(PrintXReportKey, value); }
        }
        
        /// <summary>
        /// Preview subscriptions for PrintXReportKey are added and removed through the preview
        /// helpers, separately from the public list above.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrintXReport
        {
            add { AddPreviewHandler(PrintXReportKey, value); }
            remove { RemovePreviewHandler(PrintXReportKey, value); }
        }
        
        
        
        /// <summary>
        /// This follows the same pattern under PrintCafeSessionSummaryReportKey. The name literal
        /// is the full event name, so a rename should update the event, both overloads and this
        /// string together.
        /// </summary>
        public static void OnPrintCafeSessionSummaryReport(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrintCafeSessionSummaryReportKey, "PrintCafeSessionSummaryReport", sender, e);
        }
        public static void OnPrintCafeSessionSummaryReport(object sender)
        {
            // The sender-only overload hands handlers RoutedEventArgsEmpty in place of real routed
            // args.
            RaiseEvent(PrintCafeSessionSummaryReportKey, "PrintCafeSessionSummaryReport", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Subscription here forwards to AddHandler with PrintCafeSessionSummaryReportKey; this
        /// class stores nothing itself.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrintCafeSessionSummaryReport
        {
            add { AddHandler(PrintCafeSessionSummaryReportKey, value); }
            remove { RemoveHandler(PrintCafeSessionSummaryReportKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrintCafeSessionSummaryReport
        {
            add { AddPreviewHandler(PrintCafeSessionSummaryReportKey, value); }
            remove { RemovePreviewHandler(PrintCafeSessionSummaryReportKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under OpenCashDrawerKey. The first overload can be wired straight to a
        /// control event, and the second serves code that has only a sender.
        /// </summary>
        public static void OnOpenCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OpenCashDrawerKey, "OpenCashDrawer", sender, e);
        }
        public static void OnOpenCashDrawer(object sender)
        {
            RaiseEvent(OpenCashDrawerKey, "OpenCashDrawer", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// The remove accessor forwards to RemoveHandler with the same key used by add, so
        /// unsubscribing reaches the list the handler was added to.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenCashDrawer
        {
            add { AddHandler(OpenCashDrawerKey, value); }
            remove { RemoveHandler(OpenCashDrawerKey, value); }
        }
        
        /// <summary>
        /// This is the internal preview stage for OpenCashDrawerKey, reached only through
        /// AddPreviewHandler and RemovePreviewHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOpenCashDrawer
        {
            add { AddPreviewHandler(OpenCashDrawerKey, value); }
            remove { RemovePreviewHandler(OpenCashDrawerKey, value); }
        }
        
        
        
        /// <summary>
        /// The key, the name literal and both event names all use the spelling
        /// CashDrawersManagment, so subscribers and raisers must use that exact member name.
        /// </summary>
        public static void OnCashDrawersManagment(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashDrawersManagmentKey, "CashDrawersManagment", sender, e);
        }
        public static void OnCashDrawersManagment(object sender)
        {
            RaiseEvent(CashDrawersManagmentKey, "CashDrawersManagment", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for CashDrawersManagmentKey, with the standard
        /// RoutedEventArgs handler signature.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashDrawersManagment
        {
            add { AddHandler(CashDrawersManagmentKey, value); }
            remove { RemoveHandler(CashDrawersManagmentKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewCashDrawersManagment
        {
            add { AddPreviewHandler(CashDrawersManagmentKey, value); }
            remove { RemovePreviewHandler(CashDrawersManagmentKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under PrintCashRegisterTapeKey with either the caller's routed args or, in
        /// the overload below, RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPrintCashRegisterTape(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrintCashRegisterTapeKey, "PrintCashRegisterTape", sender, e);
        }
        public static void OnPrintCashRegisterTape(object sender)
        {
            RaiseEvent(PrintCashRegisterTapeKey, "PrintCashRegisterTape", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Handlers added here are registered under PrintCashRegisterTapeKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrintCashRegisterTape
        {
            add { AddHandler(PrintCashRegisterTapeKey, value); }
            remove { RemoveHandler(PrintCashRegisterTapeKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrintCashRegisterTape
        {
            add { AddPreviewHandler(PrintCashRegisterTapeKey, value); }
            remove { RemovePreviewHandler(PrintCashRegisterTapeKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under ChangeCashierKey. Nothing here checks the sender or args, so whatever
        /// the caller passes reaches RaiseEvent as is.
        /// </summary>
        public static void OnChangeCashier(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ChangeCashierKey, "ChangeCashier", sender, e);
        }
        public static void OnChangeCashier(object sender)
        {
            RaiseEvent(ChangeCashierKey, "ChangeCashier", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public add and remove pair for ChangeCashierKey; the internal preview pair
        /// below uses the same key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ChangeCashier
        {
            add { AddHandler(ChangeCashierKey, value); }
            remove { RemoveHandler(ChangeCashierKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewChangeCashier
        {
            add { AddPreviewHandler(ChangeCashierKey, value); }
            remove { RemovePreviewHandler(ChangeCashierKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under CorrectionChequeKey, in the same two-overload shape as the other plain
        /// notifications.
        /// </summary>
        public static void OnCorrectionCheque(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CorrectionChequeKey, "CorrectionCheque", sender, e);
        }
        public static void OnCorrectionCheque(object sender)
        {
            RaiseEvent(CorrectionChequeKey, "CorrectionCheque", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Subscribers register through AddHandler under CorrectionChequeKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CorrectionCheque
        {
            add { AddHandler(CorrectionChequeKey, value); }
            remove { RemoveHandler(CorrectionChequeKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionCheque
        {
            add { AddPreviewHandler(CorrectionChequeKey, value); }
            remove { RemovePreviewHandler(CorrectionChequeKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under CashRegisterExtendedCommandsKey; the name literal mirrors the event
        /// name exactly.
        /// </summary>
        public static void OnCashRegisterExtendedCommands(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CashRegisterExtendedCommandsKey, "CashRegisterExtendedCommands", sender, e);
        }
        public static void OnCashRegisterExtendedCommands(object sender)
        {
            RaiseEvent(CashRegisterExtendedCommandsKey, "CashRegisterExtendedCommands", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for CashRegisterExtendedCommandsKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterExtendedCommands
        {
            add { AddHandler(CashRegisterExtendedCommandsKey, value); }
            remove { RemoveHandler(CashRegisterExtendedCommandsKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterExtendedCommands
        {
            add { AddPreviewHandler(CashRegisterExtendedCommandsKey, value); }
            remove { RemovePreviewHandler(CashRegisterExtendedCommandsKey, value); }
        }
        
        
        
        /// <summary>
        /// This overload wraps the order model in a new ModelEventArgs&lt;IClosedOrderBaseModel&gt;
        /// and raises through the generic RaiseEvent&lt;T&gt;, so public handlers read the order
        /// from their args. A null model is wrapped as is, because nothing here checks it.
        /// </summary>
        public static void OnShowReturnProductsWithClosedOrder(object sender, IClosedOrderBaseModel e)
        {
            RaiseEvent<IClosedOrderBaseModel>(ShowReturnProductsWithClosedOrderKey, "ShowReturnProductsWithClosedOrder", sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
        }
        /// <summary>
        /// For the WPF-handler case, this overload calls RaiseRoutedEvent&lt;T&gt; with
        /// IClosedOrderBaseModel as the type argument, passing the routed args along. It builds no
        /// model of its own.
        /// </summary>
        public static void OnShowReturnProductsWithClosedOrder(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IClosedOrderBaseModel>(ShowReturnProductsWithClosedOrderKey, "ShowReturnProductsWithClosedOrder", sender, e);
        }
        /// <summary>
        /// This overload calls the non-generic RaiseEvent with RoutedEventArgsEmpty, the same call
        /// shape as the plain notifications, so no order model is created on this path.
        /// </summary>
        public static void OnShowReturnProductsWithClosedOrder(object sender)
        {
            RaiseEvent(ShowReturnProductsWithClosedOrderKey, "ShowReturnProductsWithClosedOrder", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// The handler type is EventHandler&lt;ModelEventArgs&lt;IClosedOrderBaseModel&gt;&gt;, so
        /// subscribers need that signature rather than the RoutedEventArgs one used by most events
        /// in this class.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> ShowReturnProductsWithClosedOrder
        {
            add { AddHandler(ShowReturnProductsWithClosedOrderKey, value); }
            remove { RemoveHandler(ShowReturnProductsWithClosedOrderKey, value); }
        }
        
        /// <summary>
        /// The preview handlers share the model-carrying signature and
        /// ShowReturnProductsWithClosedOrderKey with the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewShowReturnProductsWithClosedOrder
        {
            add { AddPreviewHandler(ShowReturnProductsWithClosedOrderKey, value); }
            remove { RemovePreviewHandler(ShowReturnProductsWithClosedOrderKey, value); }
        }
        
        
        
        /// <summary>
        /// This is a separate notification with its own ShowReturnProductsKey. Unlike the one
        /// above, it takes no order model.
        /// </summary>
        public static void OnShowReturnProducts(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowReturnProductsKey, "ShowReturnProducts", sender, e);
        }
        public static void OnShowReturnProducts(object sender)
        {
            RaiseEvent(ShowReturnProductsKey, "ShowReturnProducts", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Handlers use the plain RoutedEventArgs signature, because this notification carries no
        /// model.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowReturnProducts
        {
            add { AddHandler(ShowReturnProductsKey, value); }
            remove { RemoveHandler(ShowReturnProductsKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewShowReturnProducts
        {
            add { AddPreviewHandler(ShowReturnProductsKey, value); }
            remove { RemovePreviewHandler(ShowReturnProductsKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under ShowExpenseChequeKey with either the supplied routed args or
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowExpenseCheque(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowExpenseChequeKey, "ShowExpenseCheque", sender, e);
        }
        public static void OnShowExpenseCheque(object sender)
        {
            RaiseEvent(ShowExpenseChequeKey, "ShowExpenseCheque", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for ShowExpenseChequeKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowExpenseCheque
        {
            add { AddHandler(ShowExpenseChequeKey, value); }
            remove { RemoveHandler(ShowExpenseChequeKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewShowExpenseCheque
        {
            add { AddPreviewHandler(ShowExpenseChequeKey, value); }
            remove { RemovePreviewHandler(ShowExpenseChequeKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under ShowFrontStatusKey in the standard two-overload form.
        /// </summary>
        public static void OnShowFrontStatus(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowFrontStatusKey, "ShowFrontStatus", sender, e);
        }
        public static void OnShowFrontStatus(object sender)
        {
            RaiseEvent(ShowFrontStatusKey, "ShowFrontStatus", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Handlers are added and removed under ShowFrontStatusKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowFrontStatus
        {
            add { AddHandler(ShowFrontStatusKey, value); }
            remove { RemoveHandler(ShowFrontStatusKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewShowFrontStatus
        {
            add { AddPreviewHandler(ShowFrontStatusKey, value); }
            remove { RemovePreviewHandler(ShowFrontStatusKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under ShowPluginsKey; the first overload fits a routed handler signature
        /// directly.
        /// </summary>
        public static void OnShowPlugins(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowPluginsKey, "ShowPlugins", sender, e);
        }
        public static void OnShowPlugins(object sender)
        {
            RaiseEvent(ShowPluginsKey, "ShowPlugins", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for ShowPluginsKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowPlugins
        {
            add { AddHandler(ShowPluginsKey, value); }
            remove { RemoveHandler(ShowPluginsKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewShowPlugins
        {
            add { AddPreviewHandler(ShowPluginsKey, value); }
            remove { RemovePreviewHandler(ShowPluginsKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under ShowToolkitKey with the caller's args or RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowToolkit(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowToolkitKey, "ShowToolkit", sender, e);
        }
        public static void OnShowToolkit(object sender)
        {
            RaiseEvent(ShowToolkitKey, "ShowToolkit", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Handlers are stored under ShowToolkitKey through AddHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowToolkit
        {
            add { AddHandler(ShowToolkitKey, value); }
            remove { RemoveHandler(ShowToolkitKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewShowToolkit
        {
            add { AddPreviewHandler(ShowToolkitKey, value); }
            remove { RemovePreviewHandler(ShowToolkitKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under ExitToWindowsKey. Like the other On methods, it only forwards, and
        /// what happens next is up to the subscribers.
        /// </summary>
        public static void OnExitToWindows(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ExitToWindowsKey, "ExitToWindows", sender, e);
        }
        public static void OnExitToWindows(object sender)
        {
            RaiseEvent(ExitToWindowsKey, "ExitToWindows", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for ExitToWindowsKey; its preview pair follows.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ExitToWindows
        {
            add { AddHandler(ExitToWindowsKey, value); }
            remove { RemoveHandler(ExitToWindowsKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewExitToWindows
        {
            add { AddPreviewHandler(ExitToWindowsKey, value); }
            remove { RemovePreviewHandler(ExitToWindowsKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under GoBackFromUserPersonalPageKey in the standard two-overload form.
        /// </summary>
        public static void OnGoBackFromUserPersonalPage(object sender, RoutedEventArgs e)
        {
            RaiseEvent(GoBackFromUserPersonalPageKey, "GoBackFromUserPersonalPage", sender, e);
        }
        public static void OnGoBackFromUserPersonalPage(object sender)
        {
            RaiseEvent(GoBackFromUserPersonalPageKey, "GoBackFromUserPersonalPage", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for GoBackFromUserPersonalPageKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoBackFromUserPersonalPage
        {
            add { AddHandler(GoBackFromUserPersonalPageKey, value); }
            remove { RemoveHandler(GoBackFromUserPersonalPageKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewGoBackFromUserPersonalPage
        {
            add { AddPreviewHandler(GoBackFromUserPersonalPageKey, value); }
            remove { RemovePreviewHandler(GoBackFromUserPersonalPageKey, value); }
        }
        
        
        
        /// <summary>
        /// The amount-edit notifications begin here. This one raises under
        /// AmountEditUpdateWeightKey with either the caller's routed args or RoutedEventArgsEmpty.
        /// </summary>
        public static void OnAmountEditUpdateWeight(object sender, RoutedEventArgs e)
        {
            RaiseEvent(AmountEditUpdateWeightKey, "AmountEditUpdateWeight", sender, e);
        }
        public static void OnAmountEditUpdateWeight(object sender)
        {
            RaiseEvent(AmountEditUpdateWeightKey, "AmountEditUpdateWeight", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Handlers for AmountEditUpdateWeightKey use the plain RoutedEventArgs signature.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AmountEditUpdateWeight
        {
            add { AddHandler(AmountEditUpdateWeightKey, value); }
            remove { RemoveHandler(AmountEditUpdateWeightKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewAmountEditUpdateWeight
        {
            add { AddPreviewHandler(AmountEditUpdateWeightKey, value); }
            remove { RemovePreviewHandler(AmountEditUpdateWeightKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under AmountEditOkKey. Its first overload can be bound straight to a confirm
        /// control's routed event.
        /// </summary>
        public static void OnAmountEditOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(AmountEditOkKey, "AmountEditOk", sender, e);
        }
        public static void OnAmountEditOk(object sender)
        {
            RaiseEvent(AmountEditOkKey, "AmountEditOk", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for AmountEditOkKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AmountEditOk
        {
            add { AddHandler(AmountEditOkKey, value); }
            remove { RemoveHandler(AmountEditOkKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewAmountEditOk
        {
            add { AddPreviewHandler(AmountEditOkKey, value); }
            remove { RemovePreviewHandler(AmountEditOkKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under AmountEditSelectContainerKey in the standard two-overload form.
        /// </summary>
        public static void OnAmountEditSelectContainer(object sender, RoutedEventArgs e)
        {
            RaiseEvent(AmountEditSelectContainerKey, "AmountEditSelectContainer", sender, e);
        }
        public static void OnAmountEditSelectContainer(object sender)
        {
            RaiseEvent(AmountEditSelectContainerKey, "AmountEditSelectContainer", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Handlers are added and removed under AmountEditSelectContainerKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AmountEditSelectContainer
        {
            add { AddHandler(AmountEditSelectContainerKey, value); }
            remove { RemoveHandler(AmountEditSelectContainerKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewAmountEditSelectContainer
        {
            add { AddPreviewHandler(AmountEditSelectContainerKey, value); }
            remove { RemovePreviewHandler(AmountEditSelectContainerKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under AmountEditDefaultContainerSelectedKey. It is a distinct key from
        /// AmountEditSelectContainerKey, so the two notifications have separate subscribers.
        /// </summary>
        public static void OnAmountEditDefaultContainerSelected(object sender, RoutedEventArgs e)
        {
            RaiseEvent(AmountEditDefaultContainerSelectedKey, "AmountEditDefaultContainerSelected", sender, e);
        }
        public static void OnAmountEditDefaultContainerSelected(object sender)
        {
            RaiseEvent(AmountEditDefaultContainerSelectedKey, "AmountEditDefaultContainerSelected", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for AmountEditDefaultContainerSelectedKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AmountEditDefaultContainerSelected
        {
            add { AddHandler(AmountEditDefaultContainerSelectedKey, value); }
            remove { RemoveHandler(AmountEditDefaultContainerSelectedKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewAmountEditDefaultContainerSelected
        {
            add { AddPreviewHandler(AmountEditDefaultContainerSelectedKey, value); }
            remove { RemovePreviewHandler(AmountEditDefaultContainerSelectedKey, value); }
        }
        
        
        
        /// <summary>
        /// This overload wraps the decimal weight in a ModelEventArgs&lt;decimal&gt;. For example,
        /// passing 0.5m calls RaiseEvent&lt;decimal&gt; with AmountEditPredefinedWeightSelectedKey,
        /// the name literal, the sender and new ModelEventArgs&lt;decimal&gt;(0.5m). Because
        /// decimal is a value type, the argument is never null; zero or negative values pass
        /// through unchecked.
        /// </summary>
        public static void OnAmountEditPredefinedWeightSelected(object sender, decimal e)
        {
            RaiseEvent<decimal>(AmountEditPredefinedWeightSelectedKey, "AmountEditPredefinedWeightSelected", sender, new ModelEventArgs<decimal>(e));
        }
        /// <summary>
        /// The routed form goes through RaiseRoutedEvent&lt;decimal&gt; with the supplied args and
        /// no weight value of its own.
        /// </summary>
        public static void OnAmountEditPredefinedWeightSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<decimal>(AmountEditPredefinedWeightSelectedKey, "AmountEditPredefinedWeightSelected", sender, e);
        }
        /// <summary>
        /// This sender-only form uses the non-generic RaiseEvent with RoutedEventArgsEmpty, like
        /// the plain notifications, so no weight is wrapped here.
        /// </summary>
        public static void OnAmountEditPredefinedWeightSelected(object sender)
        {
            RaiseEvent(AmountEditPredefinedWeightSelectedKey, "AmountEditPredefinedWeightSelected", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Subscribers must accept ModelEventArgs&lt;decimal&gt; to read the selected weight.
        /// </summary>
        public static event EventHandler<ModelEventArgs<decimal>> AmountEditPredefinedWeightSelected
        {
            add { AddHandler(AmountEditPredefinedWeightSelectedKey, value); }
            remove { RemoveHandler(AmountEditPredefinedWeightSelectedKey, value); }
        }
        
        /// <summary>
        /// The internal preview handlers share the decimal-carrying signature and the same key as
        /// the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<decimal>> PreviewAmountEditPredefinedWeightSelected
        {
            add { AddPreviewHandler(AmountEditPredefinedWeightSelectedKey, value); }
            remove { RemovePreviewHandler(AmountEditPredefinedWeightSelectedKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under PrintBarcodeLabelClickKey with either the caller's routed args or
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnPrintBarcodeLabelClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrintBarcodeLabelClickKey, "PrintBarcodeLabelClick", sender, e);
        }
        public static void OnPrintBarcodeLabelClick(object sender)
        {
            RaiseEvent(PrintBarcodeLabelClickKey, "PrintBarcodeLabelClick", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for PrintBarcodeLabelClickKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrintBarcodeLabelClick
        {
            add { AddHandler(PrintBarcodeLabelClickKey, value); }
            remove { RemoveHandler(PrintBarcodeLabelClickKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewPrintBarcodeLabelClick
        {
            add { AddPreviewHandler(PrintBarcodeLabelClickKey, value); }
            remove { RemovePreviewHandler(PrintBarcodeLabelClickKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under TimePayServiceTimeLimitEditOkKey in the standard two-overload form.
        /// </summary>
        public static void OnTimePayServiceTimeLimitEditOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(TimePayServiceTimeLimitEditOkKey, "TimePayServiceTimeLimitEditOk", sender, e);
        }
        public static void OnTimePayServiceTimeLimitEditOk(object sender)
        {
            RaiseEvent(TimePayServiceTimeLimitEditOkKey, "TimePayServiceTimeLimitEditOk", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Handlers are added and removed under TimePayServiceTimeLimitEditOkKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> TimePayServiceTimeLimitEditOk
        {
            add { AddHandler(TimePayServiceTimeLimitEditOkKey, value); }
            remove { RemoveHandler(TimePayServiceTimeLimitEditOkKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewTimePayServiceTimeLimitEditOk
        {
            add { AddPreviewHandler(TimePayServiceTimeLimitEditOkKey, value); }
            remove { RemovePreviewHandler(TimePayServiceTimeLimitEditOkKey, value); }
        }
        
        
        
        /// <summary>
        /// This raises under TimePayServiceTimeLimitEditEffectiveTimeClickKey. The name literal
        /// repeats the full event name and should change with it.
        /// </summary>
        public static void OnTimePayServiceTimeLimitEditEffectiveTimeClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(TimePayServiceTimeLimitEditEffectiveTimeClickKey, "TimePayServiceTimeLimitEditEffectiveTimeClick", sender, e);
        }
        public static void OnTimePayServiceTimeLimitEditEffectiveTimeClick(object sender)
        {
            RaiseEvent(TimePayServiceTimeLimitEditEffectiveTimeClickKey, "TimePayServiceTimeLimitEditEffectiveTimeClick", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// This is the public subscription for TimePayServiceTimeLimitEditEffectiveTimeClickKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> TimePayServiceTimeLimitEditEffectiveTimeClick
        {
            add { AddHandler(TimePayServiceTimeLimitEditEffectiveTimeClickKey, value); }
            remove { RemoveHandler(TimePayServiceTimeLimitEditEffectiveTimeClickKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewTimePayServiceTimeLimitEditEffectiveTimeClick
        {
            add { AddPreviewHandler(TimePayServiceTimeLimitEditEffectiveTimeClickKey, value); }
            remove { RemovePreviewHandler(TimePayServiceTimeLimitEditEffectiveTimeClickKey, value); }
        }
        
        
        
        /// <summary>
        /// These raisers use FormNewDocumentKey: this one passes the routed args through unchanged,
        /// and the sender-only form below substitutes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnFormNewDocument(object sender, RoutedEventArgs e)
        {
            RaiseEvent(FormNewDocumentKey, "FormNewDocument", sender, e);
        }
        /// <summary>
        /// This forwards the sender under FormNewDocumentKey with RoutedEventArgsEmpty, like every
        /// other sender-only overload in this class.
        /// </summary>
        public static void OnFormNewDocument(object sender)
        {
            RaiseEvent(FormNewDocumentKey, "FormNewDocument", sender, RoutedEventArgsEmpty);
        }
    }
}
