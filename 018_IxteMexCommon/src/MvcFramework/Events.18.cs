/*
 * Declares, for each named UI and cash-register action, a pair of raising methods and a pair of
 * subscription events, all routed through keyed helpers shared by the partial Events class. A
 * caller fires an action with OnXxx(sender, e), or with OnXxx(sender), which passes
 * RoutedEventArgsEmpty in place of caller-supplied arguments. Subscribers attach through the
 * public Xxx event, whose add and remove accessors call AddHandler and RemoveHandler with that
 * action's key. The internal PreviewXxx event registers on the same key through AddPreviewHandler
 * and RemovePreviewHandler. ReturnProducts and AmountEditPredefinedWeightSelected carry a typed
 * payload wrapped in ModelEventArgs<T>.
 */
using System;
using System.Windows;

namespace IxteMex.Common.MVCFramework
{
  // Системные контекстные события
  public static partial class Events
  {
    #region Events

    #region ShowPreliminaryOrders
    /// <summary>
    /// Raises ShowPreliminaryOrders by passing the key, the action name as a string, the sender and
    /// the caller's arguments to RaiseEvent. Every region below follows this four-argument shape,
    /// and the string is always spelled like the event member.
    /// </summary>
    public static void OnShowPreliminaryOrders(object sender, RoutedEventArgs e)
    {
      RaiseEvent(ShowPreliminaryOrdersKey, "ShowPreliminaryOrders", sender, e);
    }

    /// <summary>
    /// For callers that have no arguments object, for example a plain code path rather than a
    /// routed UI event. It substitutes RoutedEventArgsEmpty, so handlers still receive a
    /// non-caller-built args value.
    /// </summary>
    public static void OnShowPreliminaryOrders(object sender)
    {
      RaiseEvent(ShowPreliminaryOrdersKey, "ShowPreliminaryOrders", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Uses custom add/remove accessors, so the compiler generates no backing delegate field. The
    /// delegate is handed to AddHandler under ShowPreliminaryOrdersKey instead.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> ShowPreliminaryOrders
    {
      add { AddHandler(ShowPreliminaryOrdersKey, value); }
      // Unsubscribing must use the same key as subscribing. A delegate added under
      // ShowPreliminaryOrdersKey can only be removed by passing that same key to RemoveHandler.
      remove { RemoveHandler(ShowPreliminaryOrdersKey, value); }
    }

    /// <summary>
    /// Internal, so only code in this assembly can subscribe to the preview. It shares
    /// ShowPreliminaryOrdersKey with the public event but goes through the preview pair of helpers
    /// rather than AddHandler and RemoveHandler.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewShowPreliminaryOrders
    {
      add { AddPreviewHandler(ShowPreliminaryOrdersKey, value); }
      remove { RemovePreviewHandler(ShowPreliminaryOrdersKey, value); }
    }
    #endregion

    #region PrintXReport
    /// <summary>
    /// Raises PrintXReport under PrintXReportKey. When renaming this action, change the region, the
    /// key, the name string and both event members together so that all of them keep matching.
    /// </summary>
    public static void OnPrintXReport(object sender, RoutedEventArgs e)
    {
      RaiseEvent(PrintXReportKey, "PrintXReport", sender, e);
    }

    public static void OnPrintXReport(object sender)
    {
      // The sender-only overload forwards the shared empty routed arguments, so handlers of
      // PrintXReport cannot rely on the args carrying a routed event or source.
      RaiseEvent(PrintXReportKey, "PrintXReport", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> PrintXReport
    {
      add { AddHandler(PrintXReportKey, value); }
      remove { RemoveHandler(PrintXReportKey, value); }
    }

    /// <summary>
    /// Preview subscribers for PrintXReport register on the same key as public ones. Removal
    /// through the preview accessor uses RemovePreviewHandler, so a handler added through the
    /// public event is not removed here.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewPrintXReport
    {
      add { AddPreviewHandler(PrintXReportKey, value); }
      remove { RemovePreviewHandler(PrintXReportKey, value); }
    }
    #endregion

    #region OpenCashDrawer
    /// <summary>
    /// Raises OpenCashDrawer under OpenCashDrawerKey. The caller's RoutedEventArgs object is passed
    /// straight to RaiseEvent without being copied or wrapped.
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
    /// Public subscription for OpenCashDrawer. The handler signature is
    /// EventHandler&lt;RoutedEventArgs&gt;, matching what both raising overloads above pass.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> OpenCashDrawer
    {
      add { AddHandler(OpenCashDrawerKey, value); }
      remove { RemoveHandler(OpenCashDrawerKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewOpenCashDrawer
    {
      add { AddPreviewHandler(OpenCashDrawerKey, value); }
      remove { RemovePreviewHandler(OpenCashDrawerKey, value); }
    }
    #endregion

    #region CashDrawersManagment
    /// <summary>
    /// Raises CashDrawersManagment. The name string must match the member spelling exactly,
    /// including the spelling used in the key and the region.
    /// </summary>
    public static void OnCashDrawersManagment(object sender, RoutedEventArgs e)
    {
      RaiseEvent(CashDrawersManagmentKey, "CashDrawersManagment", sender, e);
    }

    public static void OnCashDrawersManagment(object sender)
    {
      // Sender-only form for CashDrawersManagment, using RoutedEventArgsEmpty in place of
      // caller-supplied arguments.
      RaiseEvent(CashDrawersManagmentKey, "CashDrawersManagment", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region PrintCashRegisterTape
    /// <summary>
    /// Raises PrintCashRegisterTape under its own key. Each action in this class has a distinct
    /// key, so handlers registered here receive only this action.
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
    /// Subscribers to PrintCashRegisterTape are registered and removed through the keyed helpers,
    /// not through a field. Adding the same delegate twice therefore behaves as AddHandler defines.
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
    #endregion

    #region ChangeCashier
    /// <summary>
    /// Raises ChangeCashier, passing the caller's RoutedEventArgs unchanged to RaiseEvent together
    /// with ChangeCashierKey.
    /// </summary>
    public static void OnChangeCashier(object sender, RoutedEventArgs e)
    {
      RaiseEvent(ChangeCashierKey, "ChangeCashier", sender, e);
    }

    public static void OnChangeCashier(object sender)
    {
      RaiseEvent(ChangeCashierKey, "ChangeCashier", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ChangeCashier
    {
      add { AddHandler(ChangeCashierKey, value); }
      remove { RemoveHandler(ChangeCashierKey, value); }
    }

    /// <summary>
    /// Internal preview for ChangeCashier, on the same key as the public event and registered
    /// through AddPreviewHandler.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewChangeCashier
    {
      add { AddPreviewHandler(ChangeCashierKey, value); }
      remove { RemovePreviewHandler(ChangeCashierKey, value); }
    }
    #endregion

    #region CorrectionCheque
    /// <summary>
    /// Raises CorrectionCheque under CorrectionChequeKey, with the same shape as the other
    /// RoutedEventArgs-based actions.
    /// </summary>
    public static void OnCorrectionCheque(object sender, RoutedEventArgs e)
    {
      RaiseEvent(CorrectionChequeKey, "CorrectionCheque", sender, e);
    }

    public static void OnCorrectionCheque(object sender)
    {
      // Use this overload when no routed event is at hand. It passes RoutedEventArgsEmpty.
      RaiseEvent(CorrectionChequeKey, "CorrectionCheque", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region CashRegisterExtendedCommands
    /// <summary>
    /// Raises CashRegisterExtendedCommands under its own key, following the same pattern as the
    /// cash register actions above.
    /// </summary>
    public static void OnCashRegisterExtendedCommands(object sender, RoutedEventArgs e)
    {
      RaiseEvent(CashRegisterExtendedCommandsKey, "CashRegisterExtendedCommands", sender, e);
    }

    public static void OnCashRegisterExtendedCommands(object sender)
    {
      RaiseEvent(CashRegisterExtendedCommandsKey, "CashRegisterExtendedCommands", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CashRegisterExtendedCommands
    {
      add { AddHandler(CashRegisterExtendedCommandsKey, value); }
      remove { RemoveHandler(CashRegisterExtendedCommandsKey, value); }
    }

    /// <summary>
    /// Preview subscription for CashRegisterExtendedCommands. Being internal, it is not reachable
    /// from code outside this assembly.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterExtendedCommands
    {
      add { AddPreviewHandler(CashRegisterExtendedCommandsKey, value); }
      remove { RemovePreviewHandler(CashRegisterExtendedCommandsKey, value); }
    }
    #endregion

    #region ReturnProducts
    /// <summary>
    /// Here e is the closed order model, not event arguments. It is wrapped in a new
    /// ModelEventArgs&lt;IClosedOrderBaseModel&gt; before raising, so handlers read the order from
    /// that args object.
    /// </summary>
    public static void OnReturnProducts(object sender, ModelInterfaces.IClosedOrderBaseModel e)
    {
      RaiseEvent(ReturnProductsKey, "ReturnProducts", sender, new ModelEventArgs<ModelInterfaces.IClosedOrderBaseModel>(e));
    }

    // Добавлен временно, для поддержки обратной совместимости модели.
    public static void OnReturnProducts(object sender, RoutedEventArgs e)
    {
      // Forwards a plain RoutedEventArgs through the generic RaiseRoutedEvent, giving
      // IClosedOrderBaseModel as the type argument. This tells the helper which payload type
      // handlers on ReturnProductsKey expect.
      RaiseRoutedEvent<ModelInterfaces.IClosedOrderBaseModel>(ReturnProductsKey, "ReturnProducts", sender, e);
    }

    public static void OnReturnProducts(object sender)
    {
      // Unlike the model overload, this calls plain RaiseEvent with RoutedEventArgsEmpty, so no
      // closed order object is created or passed by this call.
      RaiseEvent(ReturnProductsKey, "ReturnProducts", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// The handler type is EventHandler&lt;ModelEventArgs&lt;IClosedOrderBaseModel&gt;&gt;, so
    /// subscribers must accept the typed args. The key is the same one used by all three raising
    /// overloads above.
    /// </summary>
    public static event EventHandler<ModelEventArgs<ModelInterfaces.IClosedOrderBaseModel>> ReturnProducts
    {
      add { AddHandler(ReturnProductsKey, value); }
      remove { RemoveHandler(ReturnProductsKey, value); }
    }

    /// <summary>
    /// Preview subscribers for ReturnProducts use the same typed handler signature as the public
    /// event, on ReturnProductsKey.
    /// </summary>
    internal static event EventHandler<ModelEventArgs<ModelInterfaces.IClosedOrderBaseModel>> PreviewReturnProducts
    {
      add { AddPreviewHandler(ReturnProductsKey, value); }
      remove { RemovePreviewHandler(ReturnProductsKey, value); }
    }
    #endregion

    #region ShowFrontStatus
    /// <summary>
    /// Raises ShowFrontStatus under ShowFrontStatusKey with the caller's routed arguments.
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
    /// Public subscription for ShowFrontStatus, forwarding the delegate to AddHandler and
    /// RemoveHandler under one key.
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
    #endregion

    #region ShowPlugins
    /// <summary>
    /// Raises ShowPlugins. The name string passed alongside the key is the literal member name.
    /// </summary>
    public static void OnShowPlugins(object sender, RoutedEventArgs e)
    {
      RaiseEvent(ShowPluginsKey, "ShowPlugins", sender, e);
    }

    public static void OnShowPlugins(object sender)
    {
      RaiseEvent(ShowPluginsKey, "ShowPlugins", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ShowPlugins
    {
      add { AddHandler(ShowPluginsKey, value); }
      remove { RemoveHandler(ShowPluginsKey, value); }
    }

    /// <summary>
    /// Internal preview for ShowPlugins, on the same key as the public event.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewShowPlugins
    {
      add { AddPreviewHandler(ShowPluginsKey, value); }
      remove { RemovePreviewHandler(ShowPluginsKey, value); }
    }
    #endregion

    #region ShowToolkit
    /// <summary>
    /// Raises ShowToolkit under ShowToolkitKey, passing the caller's args unchanged.
    /// </summary>
    public static void OnShowToolkit(object sender, RoutedEventArgs e)
    {
      RaiseEvent(ShowToolkitKey, "ShowToolkit", sender, e);
    }

    public static void OnShowToolkit(object sender)
    {
      // Sender-only form for ShowToolkit, using RoutedEventArgsEmpty.
      RaiseEvent(ShowToolkitKey, "ShowToolkit", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region ExitToWindows
    /// <summary>
    /// Raises ExitToWindows under ExitToWindowsKey. Whatever handlers do in response is decided
    /// entirely by the subscribers registered on this key.
    /// </summary>
    public static void OnExitToWindows(object sender, RoutedEventArgs e)
    {
      RaiseEvent(ExitToWindowsKey, "ExitToWindows", sender, e);
    }

    public static void OnExitToWindows(object sender)
    {
      RaiseEvent(ExitToWindowsKey, "ExitToWindows", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ExitToWindows
    {
      add { AddHandler(ExitToWindowsKey, value); }
      remove { RemoveHandler(ExitToWindowsKey, value); }
    }

    /// <summary>
    /// Preview subscription for ExitToWindows, registered through AddPreviewHandler on the same
    /// key.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewExitToWindows
    {
      add { AddPreviewHandler(ExitToWindowsKey, value); }
      remove { RemovePreviewHandler(ExitToWindowsKey, value); }
    }
    #endregion

    #region GoBackFromUserPersonalPage
    /// <summary>
    /// Raises GoBackFromUserPersonalPage under its key with the caller's routed arguments.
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
    /// Public subscription for GoBackFromUserPersonalPage. Add and remove must use this same key
    /// for a later unsubscribe to find the delegate.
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
    #endregion

    #region AmountEditUpdateWeight
    /// <summary>
    /// Raises AmountEditUpdateWeight. The AmountEdit regions that follow each use their own key, so
    /// update, ok and container selection reach separate handler sets.
    /// </summary>
    public static void OnAmountEditUpdateWeight(object sender, RoutedEventArgs e)
    {
      RaiseEvent(AmountEditUpdateWeightKey, "AmountEditUpdateWeight", sender, e);
    }

    public static void OnAmountEditUpdateWeight(object sender)
    {
      RaiseEvent(AmountEditUpdateWeightKey, "AmountEditUpdateWeight", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region AmountEditOk
    /// <summary>
    /// Raises AmountEditOk under AmountEditOkKey with the caller's routed arguments.
    /// </summary>
    public static void OnAmountEditOk(object sender, RoutedEventArgs e)
    {
      RaiseEvent(AmountEditOkKey, "AmountEditOk", sender, e);
    }

    public static void OnAmountEditOk(object sender)
    {
      RaiseEvent(AmountEditOkKey, "AmountEditOk", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region AmountEditSelectContainer
    /// <summary>
    /// Raises AmountEditSelectContainer. Unlike the predefined-weight action below, it carries no
    /// payload, only routed arguments.
    /// </summary>
    public static void OnAmountEditSelectContainer(object sender, RoutedEventArgs e)
    {
      RaiseEvent(AmountEditSelectContainerKey, "AmountEditSelectContainer", sender, e);
    }

    public static void OnAmountEditSelectContainer(object sender)
    {
      RaiseEvent(AmountEditSelectContainerKey, "AmountEditSelectContainer", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region AmountEditDefaultContainerSelected
    /// <summary>
    /// Raises AmountEditDefaultContainerSelected under its own key, distinct from
    /// AmountEditSelectContainerKey.
    /// </summary>
    public static void OnAmountEditDefaultContainerSelected(object sender, RoutedEventArgs e)
    {
      RaiseEvent(AmountEditDefaultContainerSelectedKey, "AmountEditDefaultContainerSelected", sender, e);
    }

    public static void OnAmountEditDefaultContainerSelected(object sender)
    {
      RaiseEvent(AmountEditDefaultContainerSelectedKey, "AmountEditDefaultContainerSelected", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region AmountEditPredefinedWeightSelected
    /// <summary>
    /// Sends predefined weight for current IAmountEditFormModel
    /// </summary>
    /// <param name="e">Predefined weight</param>
    public static void OnAmountEditPredefinedWeightSelected(object sender, decimal e)
    {
      // Wraps the weight in a new ModelEventArgs<decimal>. For example,
      // OnAmountEditPredefinedWeightSelected(form, 0.25m) raises the action with args holding
      // 0.25m.
      RaiseEvent(AmountEditPredefinedWeightSelectedKey, "AmountEditPredefinedWeightSelected", sender, new ModelEventArgs<decimal>(e));
    }

    // Добавлен временно, для поддержки обратной совместимости модели.
    public static void OnAmountEditPredefinedWeightSelected(object sender, RoutedEventArgs e)
    {
      // Routed-args form. It passes decimal as the type argument to RaiseRoutedEvent, so the
      // helper is told that handlers on this key expect ModelEventArgs<decimal>.
      RaiseRoutedEvent<decimal>(AmountEditPredefinedWeightSelectedKey, "AmountEditPredefinedWeightSelected", sender, e);
    }

    public static void OnAmountEditPredefinedWeightSelected(object sender)
    {
      // Passes RoutedEventArgsEmpty through plain RaiseEvent, so no weight value is supplied by
      // this overload.
      RaiseEvent(AmountEditPredefinedWeightSelectedKey, "AmountEditPredefinedWeightSelected", sender, RoutedEventArgsEmpty);
    }
    /// <summary>
    /// Subscribers receive ModelEventArgs&lt;decimal&gt;, matching the wrapper built by the decimal
    /// overload above.
    /// </summary>
    public static event EventHandler<ModelEventArgs<decimal>> AmountEditPredefinedWeightSelected
    {
      add { AddHandler(AmountEditPredefinedWeightSelectedKey, value); }
      remove { RemoveHandler(AmountEditPredefinedWeightSelectedKey, value); }
    }

    /// <summary>
    /// Internal preview with the same decimal-payload handler type, on
    /// AmountEditPredefinedWeightSelectedKey.
    /// </summary>
    internal static event EventHandler<ModelEventArgs<decimal>> PreviewAmountEditPredefinedWeightSelected
    {
      add { AddPreviewHandler(AmountEditPredefinedWeightSelectedKey, value); }
      remove { RemovePreviewHandler(AmountEditPredefinedWeightSelectedKey, value); }
    }
    #endregion

    #region PrintBarcodeLabelClick
    /// <summary>
    /// Raises PrintBarcodeLabelClick under its key with the caller's routed arguments.
    /// </summary>
    public static void OnPrintBarcodeLabelClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(PrintBarcodeLabelClickKey, "PrintBarcodeLabelClick", sender, e);
    }

    public static void OnPrintBarcodeLabelClick(object sender)
    {
      RaiseEvent(PrintBarcodeLabelClickKey, "PrintBarcodeLabelClick", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region TimePayServiceTimeLimitEditOk
    /// <summary>
    /// Raises TimePayServiceTimeLimitEditOk. Its key is separate from the effective-time click key
    /// below, so the two actions never share handlers.
    /// </summary>
    public static void OnTimePayServiceTimeLimitEditOk(object sender, RoutedEventArgs e)
    {
      RaiseEvent(TimePayServiceTimeLimitEditOkKey, "TimePayServiceTimeLimitEditOk", sender, e);
    }

    public static void OnTimePayServiceTimeLimitEditOk(object sender)
    {
      RaiseEvent(TimePayServiceTimeLimitEditOkKey, "TimePayServiceTimeLimitEditOk", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region TimePayServiceTimeLimitEditEffectiveTimeClick
    /// <summary>
    /// Raises TimePayServiceTimeLimitEditEffectiveTimeClick under its own key. The long name string
    /// must match the member exactly.
    /// </summary>
    public static void OnTimePayServiceTimeLimitEditEffectiveTimeClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(TimePayServiceTimeLimitEditEffectiveTimeClickKey, "TimePayServiceTimeLimitEditEffectiveTimeClick", sender, e);
    }

    public static void OnTimePayServiceTimeLimitEditEffectiveTimeClick(object sender)
    {
      RaiseEvent(TimePayServiceTimeLimitEditEffectiveTimeClickKey, "TimePayServiceTimeLimitEditEffectiveTimeClick", sender, RoutedEventArgsEmpty);
    }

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
    #endregion

    #region FormNewDocument
    /// <summary>
    /// Raises FormNewDocument. It is the first of several document actions, each with its own key.
    /// </summary>
    public static void OnFormNewDocument(object sender, RoutedEventArgs e)
    {
      RaiseEvent(FormNewDocumentKey, "FormNewDocument", sender, e);
    }

    public static void OnFormNewDocument(object sender)
    {
      RaiseEvent(FormNewDocumentKey, "FormNewDocument", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> FormNewDocument
    {
      add { AddHandler(FormNewDocumentKey, value); }
      remove { RemoveHandler(FormNewDocumentKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewFormNewDocument
    {
      add { AddPreviewHandler(FormNewDocumentKey, value); }
      remove { RemovePreviewHandler(FormNewDocumentKey, value); }
    }
    #endregion

    #region FindTargetCustomerForNewDocument
    /// <summary>
    /// Raises FindTargetCustomerForNewDocument under its key, passing the caller's routed
    /// arguments.
    /// </summary>
    public static void OnFindTargetCustomerForNewDocument(object sender, RoutedEventArgs e)
    {
      RaiseEvent(FindTargetCustomerForNewDocumentKey, "FindTargetCustomerForNewDocument", sender, e);
    }

    public static void OnFindTargetCustomerForNewDocument(object sender)
    {
      RaiseEvent(FindTargetCustomerForNewDocumentKey, "FindTargetCustomerForNewDocument", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> FindTargetCustomerForNewDocument
    {
      add { AddHandler(FindTargetCustomerForNewDocumentKey, value); }
      remove { RemoveHandler(FindTargetCustomerForNewDocumentKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewFindTargetCustomerForNewDocument
    {
      add { AddPreviewHandler(FindTargetCustomerForNewDocumentKey, value); }
      remove { RemovePreviewHandler(FindTargetCustomerForNewDocumentKey, value); }
    }
    #endregion

    #region DocumentSave
    /// <summary>
    /// Raises DocumentSave under DocumentSaveKey, separate from DocumentSendToServerKey, so saving
    /// and sending reach different handlers.
    /// </summary>
    public static void OnDocumentSave(object sender, RoutedEventArgs e)
    {
      RaiseEvent(DocumentSaveKey, "DocumentSave", sender, e);
    }

    public static void OnDocumentSave(object sender)
    {
      RaiseEvent(DocumentSaveKey, "DocumentSave", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> DocumentSave
    {
      add { AddHandler(DocumentSaveKey, value); }
      remove { RemoveHandler(DocumentSaveKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewDocumentSave
    {
      add { AddPreviewHandler(DocumentSaveKey, value); }
      remove { RemovePreviewHandler(DocumentSaveKey, value); }
    }
    #endregion

    #region DocumentSendToServer
    /// <summary>
    /// Raises DocumentSendToServer under its own key with the caller's arguments.
    /// </summary>
    public static void OnDocumentSendToServer(object sender, RoutedEventArgs e)
    {
      RaiseEvent(DocumentSendToServerKey, "DocumentSendToServer", sender, e);
    }

    public static void OnDocumentSendToServer(object sender)
    {
      RaiseEvent(DocumentSendToServerKey, "DocumentSendToServer", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> DocumentSendToServer
    {
      add { AddHandler(DocumentSendToServerKey, value); }
      remove { RemoveHandler(DocumentSendToServerKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewDocumentSendToServer
    {
      add { AddPreviewHandler(DocumentSendToServerKey, value); }
      remove { RemovePreviewHandler(DocumentSendToServerKey, value); }
    }
    #endregion

    #region DocumentCancel
    /// <summary>
    /// Raises DocumentCancel under DocumentCancelKey.
    /// </summary>
    public static void OnDocumentCancel(object sender, RoutedEventArgs e)
    {
      RaiseEvent(DocumentCancelKey, "DocumentCancel", sender, e);
    }

    public static void OnDocumentCancel(object sender)
    {
      RaiseEvent(DocumentCancelKey, "DocumentCancel", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> DocumentCancel
    {
      add { AddHandler(DocumentCancelKey, value); }
      remove { RemoveHandler(DocumentCancelKey, value); }
    }

    /// <summary>
    /// Internal preview subscription for DocumentCancel, on the same key as the public event.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewDocumentCancel
    {
      add { AddPreviewHandler(DocumentCancelKey, value); }
      remove { RemovePreviewHandler(DocumentCancelKey, value); }
    }
    #endregion

    #region DocumentAmountEdit
    /// <summary>
    /// This region declares only this raising method for DocumentAmountEdit. It has no sender-only
    /// overload and no public or preview event accessor.
    /// </summary>
    public static void OnDocumentAmountEdit(object sender, RoutedEventArgs e)
    {
      RaiseEvent(DocumentAmountEditKey, "DocumentAmountEdit", sender, e);
    }
    #endregion

    #endregion
  }
}
