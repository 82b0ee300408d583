/*
 * Serves as the base WPF UserControl for the application's screens. Each instance binds the shared
 * Exit routed command, then applies the style keyed by the View type. Dispose clears DataContext
 * through the overridable DisposeCore, and since nothing here calls Dispose, a view's owner must.
 * Static helpers supply a view manager resolved once and shared by all views, the current model
 * factory, mouse hit testing, attached Header and Footer slots, and a height scaler tied to the
 * main panel. The rest is protected handlers that derived views' XAML can name, each passing
 * sender and args straight to Events.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Model;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// Stepping in the debugger skips this class's members, so a breakpoint inside one of the
    /// forwarding handlers below is needed to stop here.
    /// </summary>
    [DebuggerStepThrough]
    public class View : UserControl, IDisposable
    {
        #region Поля и свойства

        /// <summary>
        /// One routed command shared by every view. Each instance binds it in its constructor, so
        /// an Exit raised inside any view is handled by that view before it bubbles further.
        /// </summary>
        public static readonly RoutedCommand ExitCommand = new RoutedCommand(
            "Exit", typeof(View));

        /// <summary>
        /// Created per instance but with an empty handler, so executing Exit on a view does nothing
        /// by itself. Because the binding exists, the command still counts as handled and stops
        /// routing at this view, and any extra Executed or CanExecute handlers attached to this
        /// public field run here.
        /// </summary>
        public readonly CommandBinding ExitCommandBinding = new CommandBinding(
            ExitCommand,
            (s, e) => { /* Ничего не делаем */ });

        /// <summary>
        /// Attached "Header" slot. It can be set on any DependencyObject, not only a View, and
        /// defaults to null, which means no header.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.RegisterAttached("Header", typeof (object),
                typeof (View), new PropertyMetadata(null));

        /// <summary>
        /// Attached "Footer" slot, with the same rules as Header: it works on any DependencyObject
        /// and defaults to null.
        /// </summary>
        public static readonly DependencyProperty FooterProperty =
            DependencyProperty.RegisterAttached("Footer", typeof (object),
                typeof (View), new PropertyMetadata(null));

        /// <summary>
        /// Resolved from the container on first access and cached in a static field shared by all
        /// views. If Resolve returns null, the ?? retries on the next access instead of caching the
        /// null.
        /// </summary>
        public static IViewManagerBase ViewManager
        {
            get
            {
                // The container is consulted lazily, not when a view is constructed. A missing
                // IViewManagerBase registration therefore shows up at the first read of
                // ViewManager, and DiHelper.Container has to be configured before that read.
                return viewManager
                    ?? (viewManager = DiHelper.Container.Resolve<IViewManagerBase>());
            }
        }

        /// <summary>
        /// Recomputed on every read from the static ModelFactoryBase.Instance, so it always
        /// reflects the current instance and is never captured per view.
        /// </summary>
        public IModelFactory ModelFactory => ModelFactoryBase.Instance;

        /// <summary>
        /// Written only by the ViewManager getter and never reset in this class. Once set, it holds
        /// the first resolved manager for every View and subclass for the rest of the process.
        /// </summary>
        private static IViewManagerBase viewManager;

        #endregion

        #region Конструкторы по умолчанию, деструкторы

        /// <summary>
        /// The binding is added before the style lookup, so the Exit handling is in place even if
        /// FindResource throws on a missing resource.
        /// </summary>
        public View()
        {
            // The binding goes into this instance's CommandBindings, so it answers ExitCommand
            // only when the command is raised on this view or routed up through it. Commands
            // raised outside this view's subtree never reach it.
            CommandBindings.Add(ExitCommandBinding);

            // Задаем стиль ПО УМОЛЧАНИЮ. В самом конце конструктора, чтобы, например, при создании мог пере-задать свой собственный.
            Style = FindResource(typeof (View)) as Style;
        }

        #endregion

        #region Хелперы

        /// <summary>
        /// True when the mouse's current position, taken relative to input, hits input's visual
        /// tree. It reads the live mouse position, so it is only meaningful while the pointer event
        /// is being handled. The input parameter must not be null.
        /// </summary>
        protected static bool IsElementHit([NotNull] UIElement input)
        {
            // Hit testing starts at input, so a point over any visible, hit-testable descendant
            // counts as a hit. Regions with no rendered content, such as an area with a null
            // Background, return null and count as a miss. Mouse.GetPosition maps the pointer into
            // input's coordinates, so a pointer at (-5, 10) relative to input normally misses.
            return VisualTreeHelper.HitTest(input, Mouse.GetPosition(input)) != null;
        }

        /// <summary>
        /// Attached-property accessor for Header. Keep this Get/Set name pair so XAML can resolve
        /// "View.Header". obj must not be null.
        /// </summary>
        public static object GetHeader(DependencyObject obj)
        {
            // GetValue returns the metadata default, null, when nothing was set. An unset Header
            // and one explicitly set to null therefore look the same to callers.
            return obj.GetValue(HeaderProperty);
        }

        /// <summary>
        /// XAML uses this setter when View.Header is written on an element.
        /// </summary>
        public static void SetHeader(DependencyObject obj, object value)
        {
            // Stores a local value, which takes precedence over values from styles and templates.
            // The metadata has no Inherits option, so the value stays on obj and does not flow
            // down to child elements. Like any dependency property write, it must run on obj's
            // dispatcher thread.
            obj.SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Attached-property accessor for Footer, following the same naming rule as GetHeader.
        /// </summary>
        public static object GetFooter(DependencyObject obj)
        {
            // Same null-when-unset rule as GetHeader. A Footer set on one element is not visible
            // when read from its children.
            return obj.GetValue(FooterProperty);
        }

        /// <summary>
        /// XAML uses this setter when View.Footer is written on an element.
        /// </summary>
        public static void SetFooter(DependencyObject obj, object value)
        {
            // Like SetHeader, writes a local value on obj only and must run on obj's dispatcher
            // thread.
            obj.SetValue(FooterProperty, value);
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Non-virtual entry point. Subclasses extend cleanup by overriding DisposeCore, not
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Nothing guards repeat calls, so each Dispose runs DisposeCore again. That stays
            // harmless only as long as every override tolerates being run more than once.
            DisposeCore();
        }

        /// <summary>
        /// Clearing DataContext detaches the model so bindings stop referencing it. Overrides
        /// should call base to keep that step. Calling this more than once is harmless.
        /// </summary>
        protected virtual void DisposeCore()
        {
            // DataContext is inherited in WPF, so nulling it here also empties it for every
            // descendant that has not set its own. As a dependency property write it must happen
            // on the view's dispatcher thread, so Dispose has to be called there too.
            DataContext = null;
        }

        #endregion

        #region Windows

        /// <summary>
        /// Reference height that design sizes are expressed in. A unit is returned unchanged when
        /// the main panel is exactly this tall.
        /// </summary>
        private const double DefaultWindowHeight = 768d;
        /// <summary>
        /// Panel heights below this are treated as not yet laid out (ActualHeight is 0 before the
        /// first layout pass), so scaling is skipped instead of shrinking everything to near zero.
        /// </summary>
        private const double SaneSize = 100d;

        /// <summary>
        /// Scales a design size by the main panel's height relative to 768. For example, a
        /// 1080-high panel gives a factor of 1080 / 768 = 1.40625, so a unit of 10 becomes 14.0625.
        /// A 384-high panel halves it to 5. If there is no IMainWindow or no panel, or the panel is
        /// shorter than 100, the unit is returned as is.
        /// </summary>
        internal static double GetHeight(double unit)
        {
            // Reading Application.Current.MainWindow needs a running WPF Application and the UI
            // thread. MainWindow itself may still be null, and the as-cast and null check below
            // absorb that case.
            var window = Application.Current.MainWindow as IMainWindow;
            // The main window may be null or of another type during startup or in tools. In either
            // case the as-cast yields null and no scaling is applied.
            if (window?.MainPanel == null)
                return unit;

            // A NaN height fails this test but then gives a NaN factor, and that case is caught by
            // the > 0 check below.
            if(window.MainPanel.ActualHeight < SaneSize)
                return unit;

            // ActualHeight is read fresh on every call, so results follow the latest layout pass.
            // A caller that stores the returned value will not track later window resizes.
            var div = window.MainPanel.ActualHeight / DefaultWindowHeight;
            // For a 900-high panel, div is 900 / 768 = 1.171875, so a unit of 32 becomes 37.5. A
            // 100-high panel, the smallest that passes the check above, gives about 0.1302, so 32
            // shrinks to roughly 4.17.
            var val = unit * div;
            // Non-positive or NaN results fall back to the unscaled unit. A negative unit is
            // therefore never scaled, and a zero unit stays zero.
            return val > 0 ? val : unit;
        }

        #endregion

        //
        // ВСПОМОГАТЕЛЬНЫЕ ФУНКЦИИ ДЛЯ СВОЙСТВ
        //

        protected void SetValue([ValueProvider(
            @"[DependencyProperty(""dp"", ""View"", ""System.Boolean"")]")]
            DependencyProperty dp, bool value)
        {
            // Routes through the shared boxed true/false instances, so setting a bool property
            // does not allocate a new box on each call.
            SetValue(dp, value.ToBoxedBool());
        }

        /// <summary>
        /// A bool argument binds to these two overloads rather than DependencyObject.SetValue(…,
        /// object), because bool to bool is a better conversion than bool to object. The
        /// ValueProvider attribute only steers IDE completion toward bool properties on View. It
        /// does not restrict at compile time which key or property is passed.
        /// </summary>
        protected void SetValue([ValueProvider(
            @"[DependencyProperty(""key"", ""View"", ""System.Boolean"")]")]
            DependencyPropertyKey key, bool value)
        {
            // Same as the overload above, but for read-only properties set through their key.
            SetValue(key, value.ToBoxedBool());
        }

        #region View Events

        /// <summary>
        /// All handlers from here on are thin forwarders that XAML event hooks can name. Each
        /// passes sender and args to Events unchanged and adds no logic, so behaviour changes
        /// belong in Events, not here.
        /// </summary>
        protected void OnGoBack(object sender, RoutedEventArgs e) => Events.OnGoBack(sender, e);

        /// <summary>
        /// In WPF the sender of a routed event handler is the element the handler was attached to,
        /// not necessarily the one that raised the event. It is passed on unchanged, so Events gets
        /// that attached element, and the raiser is found only in e.Source and e.OriginalSource.
        /// </summary>
        protected void OnOpenPersonalSession(object sender, RoutedEventArgs e) => Events.OnOpenPersonalSession(sender, e);

        /// <summary>
        /// No flag or counter in this class links this handler to OnOpenPersonalSession. Whether
        /// close may follow open, or run without it, is decided entirely past this forwarder.
        /// </summary>
        protected void OnClosePersonalSession(object sender, RoutedEventArgs e) => Events.OnClosePersonalSession(sender, e);

        /// <summary>
        /// Exceptions thrown by the Events call are not caught here. They propagate back into the
        /// WPF event dispatch that invoked this handler.
        /// </summary>
        protected void OnChangeRole(object sender, RoutedEventArgs e) => Events.OnChangeRole(sender, e);

        /// <summary>
        /// This forwarder never sets e.Handled itself. A routed event keeps bubbling past this view
        /// unless something reached through the Events call marks it handled.
        /// </summary>
        protected void OnNavigateToOrdersView(object sender, RoutedEventArgs e) => Events.OnNavigateToOrdersView(sender, e);

        /// <summary>
        /// XAML refers to these handlers by name as a string. Renaming any of them breaks the
        /// markup compile of every derived view that wires it, even when a C# search shows no
        /// callers.
        /// </summary>
        protected void OnRefreshPersonalPage(object sender, RoutedEventArgs e) => Events.OnRefreshPersonalPage(sender, e);

        /// <summary>
        /// References live in XAML attribute values, so a search of C# code for callers of a
        /// forwarder like this one can come up empty while it is still in use. Search the markup
        /// before removing one.
        /// </summary>
        protected void OnShowIncentiveProgramDetails(object sender, RoutedEventArgs e) => Events.OnShowIncentiveProgramDetails(sender, e);

        /// <summary>
        /// The RoutedEventArgs parameter lets the method group convert, by delegate parameter
        /// variance, to handler types with more derived args such as MouseButtonEventHandler. The
        /// same forwarder can therefore be wired to Click or to mouse events, and mouse-specific
        /// data is then reachable only by casting e.
        /// </summary>
        protected void OnShowTooltip(object sender, RoutedEventArgs e) => Events.OnShowTooltip(sender, e);

        protected void OnLayoutClick(object sender, RoutedEventArgs e) => Events.OnLayoutClick(sender, e);

        /// <summary>
        /// Takes plain EventArgs rather than RoutedEventArgs, so it fits ordinary EventHandler
        /// events as well as routed ones. Anything routed-specific has to be recovered by casting
        /// e.
        /// </summary>
        protected void OnKeyboardOpened(object sender, EventArgs e) => Events.OnKeyboardOpened(sender, e);

        /// <summary>
        /// Shares OnKeyboardOpened's EventArgs signature. The two remain separate methods, with no
        /// state linking them in this class.
        /// </summary>
        protected void OnKeyboardClosed(object sender, EventArgs e) => Events.OnKeyboardClosed(sender, e);

        protected void OnOpenInternalKeyboard(object sender, RoutedEventArgs e) => Events.OnOpenInternalKeyboard(sender, e);

        /// <summary>
        /// The OK handler and the additional-button handler of the date-time dialog go to two
        /// different Events members. Each button must be wired to its own forwarder to reach the
        /// intended code.
        /// </summary>
        protected void OnDateTimeDialogOk(object sender, RoutedEventArgs e) => Events.OnDateTimeDialogOk(sender, e);

        protected void OnDateTimeDialogAdditionalButtonClick(object sender, RoutedEventArgs e) => Events.OnDateTimeDialogAdditionalButtonClick(sender, e);

        protected void OnTimeSpanDialogOk(object sender, RoutedEventArgs e) => Events.OnTimeSpanDialogOk(sender, e);

        /// <summary>
        /// Events is read at the moment each event fires. These handlers follow whatever it refers
        /// to then, not what it referred to when the view was built.
        /// </summary>
        protected void OnTimeSpanDialogByDefault(object sender, RoutedEventArgs e) => Events.OnTimeSpanDialogByDefault(sender, e);

        /// <summary>
        /// Being protected, these forwarders can be named from the XAML of classes derived from
        /// View, whose generated code subscribes them. Code outside that class hierarchy cannot
        /// subscribe them directly.
        /// </summary>
        protected void OnPayInOutOk(object sender, RoutedEventArgs e) => Events.OnPayInOutOk(sender, e);

        protected void OnPayInOutExactSum(object sender, RoutedEventArgs e) => Events.OnPayInOutExactSum(sender, e);

        protected void OnEdelweissGuestSelected(object sender, RoutedEventArgs e) => Events.OnEdelweissGuestSelected(sender, e);

        protected void OnSelectPayInOutContragent(object sender, RoutedEventArgs e) => Events.OnSelectPayInOutContragent(sender, e);

        protected void OnRestartApplication(object sender, RoutedEventArgs e) => Events.OnRestartApplication(sender, e);

        protected void OnIgnoreError(object sender, RoutedEventArgs e) => Events.OnIgnoreError(sender, e);

        /// <summary>
        /// The switch-to handlers from here through OnSwitchToAllTablesClick each have their own
        /// Events target. The mode chosen depends only on which forwarder the XAML names, because
        /// none of them carries the target mode as data.
        /// </summary>
        protected void OnSwitchToSectionSchemaClick(object sender, RoutedEventArgs e) => Events.OnSwitchToSectionSchemaClick(sender, e);

        protected void OnSwitchToByWaiterClick(object sender, RoutedEventArgs e) => Events.OnSwitchToByWaiterClick(sender, e);

        protected void OnSwitchToTabsByWaiterClick(object sender, RoutedEventArgs e) => Events.OnSwitchToTabsByWaiterClick(sender, e);

        protected void OnSwitchToAllTablesClick(object sender, RoutedEventArgs e) => Events.OnSwitchToAllTablesClick(sender, e);

        protected void OnSwitchToAdditionalOperations(object sender, RoutedEventArgs e) => Events.OnSwitchToAdditionalOperations(sender, e);

        protected void OnBeforeSwitchToAdditionalOperationsFromReserveEdit(object sender, RoutedEventArgs e) =>
            Events.OnBeforeSwitchToAdditionalOperationsFromReserveEdit(sender, e);

        /// <summary>
        /// OnLockUI, OnLockUIWithCheckAuthType and OnUnlockUI keep no lock state in this class.
        /// Nothing here prevents an unlock without a prior lock, or two locks in a row.
        /// </summary>
        protected void OnLockUI(object sender, RoutedEventArgs e) => Events.OnLockUI(sender, e);

        protected void OnLockUIWithCheckAuthType(object sender, RoutedEventArgs e) => Events.OnLockUIWithCheckAuthType(sender, e);

        protected void OnUnlockUI(object sender, RoutedEventArgs e) => Events.OnUnlockUI(sender, e);

        protected void OnOpenTechSupportInfo(object sender, RoutedEventArgs e) => Events.OnOpenTechSupportInfo(sender, e);

        /// <summary>
        /// The timer and key variants are separate forwarders. A view that wires only one of them
        /// reaches only that Events member.
        /// </summary>
        protected void OnBeforeLockUIByTimer(object sender, RoutedEventArgs e) => Events.OnBeforeLockUIByTimer(sender, e);

        protected void OnBeforeLockUIByKey(object sender, RoutedEventArgs e) => Events.OnBeforeLockUIByKey(sender, e);

        protected void OnReserveBlockUI(object sender, RoutedEventArgs e) => Events.OnReserveBlockUI(sender, e);

        protected void OnShowReservesClick(object sender, RoutedEventArgs e) => Events.OnShowReservesClick(sender, e);

        /// <summary>
        /// OnCarryOverOrderClick and OnCarryOverOrderOperation, on the next line, reach different
        /// Events members. Wiring a control to one does not also trigger the other.
        /// </summary>
        protected void OnCarryOverOrderClick(object sender, RoutedEventArgs e) => Events.OnCarryOverOrderClick(sender, e);

        protected void OnCarryOverOrderOperation(object sender, RoutedEventArgs e) => Events.OnCarryOverOrderOperation(sender, e);

        /// <summary>
        /// OnDeleteOrderClick and OnDeleteOrder, declared further down, forward to different Events
        /// members. Picking the wrong one in XAML compiles fine but reaches different code.
        /// </summary>
        protected void OnDeleteOrderClick(object sender, RoutedEventArgs e) => Events.OnDeleteOrderClick(sender, e);

        protected void OnBillOrderClick(object sender, RoutedEventArgs e) => Events.OnBillOrderClick(sender, e);

        protected void OnPayOrderOnWaiterClick(object sender, RoutedEventArgs e) => Events.OnPayOrderOnWaiterClick(sender, e);

        protected void OnFastChequeClick(object sender, RoutedEventArgs e) => Events.OnFastChequeClick(sender, e);

        protected void OnTableClick(object sender, RoutedEventArgs e) => Events.OnTableClick(sender, e);

        protected void OnOrderClick(object sender, RoutedEventArgs e) => Events.OnOrderClick(sender, e);

        protected void OnWaiterClick(object sender, RoutedEventArgs e) => Events.OnWaiterClick(sender, e);

        protected void OnWaiterSwitchToByTablesClick(object sender, RoutedEventArgs e) => Events.OnWaiterSwitchToByTablesClick(sender, e);

        protected void OnWaiterSlotGroupClick(object sender, RoutedEventArgs e) => Events.OnWaiterSlotGroupClick(sender, e);

        protected void OnWaiterSlotGroupFlushClick(object sender, RoutedEventArgs e) => Events.OnWaiterSlotGroupFlushClick(sender, e);

        protected void OnShowAllWaiterOrdersClick(object sender, RoutedEventArgs e) => Events.OnShowAllWaiterOrdersClick(sender, e);

        /// <summary>
        /// The three AllWaiterOrders handlers, for clicking, adding and deleting orders, are
        /// independent. The list they act on is not held here, so each one relies on whatever
        /// sender and e carry.
        /// </summary>
        protected void OnAllWaiterOrdersOrderClick(object sender, RoutedEventArgs e) => Events.OnAllWaiterOrdersOrderClick(sender, e);

        protected void OnAllWaiterOrdersAddOrder(object sender, RoutedEventArgs e) => Events.OnAllWaiterOrdersAddOrder(sender, e);

        protected void OnAllWaiterOrdersDeleteOrder(object sender, RoutedEventArgs e) => Events.OnAllWaiterOrdersDeleteOrder(sender, e);

        protected void OnSelectAllTables(object sender, RoutedEventArgs e) => Events.OnSelectAllTables(sender, e);

        protected void OnColorTableClick(object sender, RoutedEventArgs e) => Events.OnColorTableClick(sender, e);

        protected void OnCompleteTablesSelection(object sender, RoutedEventArgs e) => Events.OnCompleteTablesSelection(sender, e);

        /// <summary>
        /// Mouse-hold and touch-hold arrive through two separate forwarders. A view has to wire
        /// both to cover mouse and touch input, and changing one leaves the other as it was.
        /// </summary>
        protected void OnTableMouseHold(object sender, RoutedEventArgs e) => Events.OnTableMouseHold(sender, e);

        protected void OnTableTouchHold(object sender, RoutedEventArgs e) => Events.OnTableTouchHold(sender, e);

        protected void OnChooseAnotherAlertedOrder(object sender, RoutedEventArgs e) => Events.OnChooseAnotherAlertedOrder(sender, e);

        protected void OnResetLastChangeTimeByWaiter(object sender, RoutedEventArgs e) => Events.OnResetLastChangeTimeByWaiter(sender, e);

        protected void OnSplitItem(object sender, RoutedEventArgs e) => Events.OnSplitItem(sender, e);

        /// <summary>
        /// Minus and Plus share no counter in this class. Any bounds on the quantity are kept
        /// outside this class, so two quick Minus calls both reach Events.
        /// </summary>
        protected void OnOrderItemMinus(object sender, RoutedEventArgs e) => Events.OnOrderItemMinus(sender, e);

        protected void OnOrderItemPlus(object sender, RoutedEventArgs e) => Events.OnOrderItemPlus(sender, e);

        protected void OnOrderItemCopy(object sender, RoutedEventArgs e) => Events.OnOrderItemCopy(sender, e);

        protected void OnOrderItemDelete(object sender, RoutedEventArgs e) => Events.OnOrderItemDelete(sender, e);

        protected void OnOrderItemDeleteByCode(object sender, RoutedEventArgs e) => Events.OnOrderItemDeleteByCode(sender, e);

        protected void OnOrderItemQuantityChange(object sender, RoutedEventArgs e) => Events.OnOrderItemQuantityChange(sender, e);

        protected void OnOrderItemSelectCourse(object sender, RoutedEventArgs e) => Events.OnOrderItemSelectCourse(sender, e);

        /// <summary>
        /// Each state change here has its own inverse forwarder, Served with UnServed and Packed
        /// with UnPacked. This class does not check that an inverse call follows a matching forward
        /// call.
        /// </summary>
        protected void OnOrderItemServed(object sender, RoutedEventArgs e) => Events.OnOrderItemServed(sender, e);

        protected void OnOrderItemUnServed(object sender, RoutedEventArgs e) => Events.OnOrderItemUnServed(sender, e);

        protected void OnOrderItemPacked(object sender, RoutedEventArgs e) => Events.OnOrderItemPacked(sender, e);

        protected void OnOrderItemUnPacked(object sender, RoutedEventArgs e) => Events.OnOrderItemUnPacked(sender, e);

        /// <summary>
        /// The group-modifier part handlers for plus, minus and clean, and the edit cancel below,
        /// carry no part index of their own. Which part they affect has to come from sender or e.
        /// </summary>
        protected void OnGroupModifierPartPlus(object sender, RoutedEventArgs e) => Events.OnGroupModifierPartPlus(sender, e);

        protected void OnGroupModifierPartMinus(object sender, RoutedEventArgs e) => Events.OnGroupModifierPartMinus(sender, e);

        protected void OnGroupModifierPartClean(object sender, RoutedEventArgs e) => Events.OnGroupModifierPartClean(sender, e);

        protected void OnGroupModifierEditCancel(object sender, RoutedEventArgs e) => Events.OnGroupModifierEditCancel(sender, e);

        protected void OnGroupModifierMouseHold(object sender, RoutedEventArgs e) => Events.OnGroupModifierMouseHold(sender, e);

        protected void OnGroupModifierTouchHold(object sender, RoutedEventArgs e) => Events.OnGroupModifierTouchHold(sender, e);

        /// <summary>
        /// Setting an order discount and deleting one, OnDeleteDiscountClick further down, are
        /// separate forwarders. Neither one references the other here.
        /// </summary>
        protected void OnSetOrderDiscount(object sender, RoutedEventArgs e) => Events.OnSetOrderDiscount(sender, e);

        protected void OnPaymentPageUpdateSumsOnView(object sender, RoutedEventArgs e) => Events.OnPaymentPageUpdateSumsOnView(sender, e);

        protected void OnPrintCashMemoClick(object sender, RoutedEventArgs e) => Events.OnPrintCashMemoClick(sender, e);

        protected void OnOrganizationDetailsEditClick(object sender, RoutedEventArgs e) => Events.OnOrganizationDetailsEditClick(sender, e);

        protected void OnPaymentScreenAddGuestClick(object sender, RoutedEventArgs e) => Events.OnPaymentScreenAddGuestClick(sender, e);

        protected void OnPaymentScreenRemoveGuestClick(object sender, RoutedEventArgs e) => Events.OnPaymentScreenRemoveGuestClick(sender, e);

        /// <summary>
        /// Start and stop of the time-pay service are independent calls. Starting twice, or
        /// stopping with nothing started, reaches Events just the same.
        /// </summary>
        protected void OnStartTimePayService(object sender, RoutedEventArgs e) => Events.OnStartTimePayService(sender, e);

        protected void OnStopTimePayService(object sender, RoutedEventArgs e) => Events.OnStopTimePayService(sender, e);

        protected void OnTimePayServiceTimeLimitChange(object sender, RoutedEventArgs e) => Events.OnTimePayServiceTimeLimitChange(sender, e);

        /// <summary>
        /// OnFindProduct, OnFindProductPopup, OnFastFindProduct and OnOpenAdvancedProductFind each
        /// reach a distinct Events member. A search control reaches only the variant its XAML
        /// names.
        /// </summary>
        protected void OnFindProduct(object sender, RoutedEventArgs e) => Events.OnFindProduct(sender, e);

        protected void OnFindProductPopup(object sender, RoutedEventArgs e) => Events.OnFindProductPopup(sender, e);

        protected void OnFastFindProduct(object sender, RoutedEventArgs e) => Events.OnFastFindProduct(sender, e);

        protected void OnOpenAdvancedProductFind(object sender, RoutedEventArgs e) => Events.OnOpenAdvancedProductFind(sender, e);

        protected void OnMenuHome(object sender, RoutedEventArgs e) => Events.OnMenuHome(sender, e);

        /// <summary>
        /// OnDrillUp and OnDrillDown keep no menu depth here. Any limit at the top or bottom of the
        /// menu tree is enforced beyond this class.
        /// </summary>
        protected void OnDrillUp(object sender, RoutedEventArgs e) => Events.OnDrillUp(sender, e);

        protected void OnShowCombos(object sender, RoutedEventArgs e) => Events.OnShowCombos(sender, e);

        protected void OnShowLoyaltyActionsMenu(object sender, RoutedEventArgs e) => Events.OnShowLoyaltyActionsMenu(sender, e);

        protected void OnDrillDown(object sender, RoutedEventArgs e) => Events.OnDrillDown(sender, e);

        protected void OnDrillDownInLoyaltyActionGroup(object sender, RoutedEventArgs e) => Events.OnDrillDownInLoyaltyActionGroup(sender, e);

        protected void OnDrillDownInLoyaltyActionComboGroup(object sender, RoutedEventArgs e) => Events.OnDrillDownInLoyaltyActionComboGroup(sender, e);

        protected void OnProductSelected(object sender, RoutedEventArgs e) => Events.OnProductSelected(sender, e);

        protected void OnProductMouseHold(object sender, RoutedEventArgs e) => Events.OnProductMouseHold(sender, e);

        protected void OnProductTouchHold(object sender, RoutedEventArgs e) => Events.OnProductTouchHold(sender, e);

        /// <summary>
        /// The fast-menu handlers mirror the regular product handlers, selected plus mouse-hold and
        /// touch-hold, but go to separate Events members. Wiring a fast-menu tile to
        /// OnProductSelected would reach the non-fast path.
        /// </summary>
        protected void OnFastMenuPageSelected(object sender, RoutedEventArgs e) => Events.OnFastMenuPageSelected(sender, e);

        protected void OnFastMenuProductSelected(object sender, RoutedEventArgs e) => Events.OnFastMenuProductSelected(sender, e);

        protected void OnFastMenuProductMouseHold(object sender, RoutedEventArgs e) => Events.OnFastMenuProductMouseHold(sender, e);

        protected void OnFastMenuProductTouchHold(object sender, RoutedEventArgs e) => Events.OnFastMenuProductTouchHold(sender, e);

        protected void OnFreeProductSelected(object sender, RoutedEventArgs e) => Events.OnFreeProductSelected(sender, e);

        protected void OnFastMenuProductGroupSelected(object sender, RoutedEventArgs e) => Events.OnFastMenuProductGroupSelected(sender, e);

        protected void OnLoyaltyActionWithProductItemSelected(object sender, RoutedEventArgs e) => Events.OnLoyaltyActionWithProductItemSelected(sender, e);

        protected void OnLoyaltyActionWithProductItemMouseHold(object sender, RoutedEventArgs e) => Events.OnLoyaltyActionWithProductItemMouseHold(sender, e);

        protected void OnLoyaltyActionWithProductItemTouchHold(object sender, RoutedEventArgs e) => Events.OnLoyaltyActionWithProductItemTouchHold(sender, e);

        /// <summary>
        /// Combo selection has loyalty-action and plain variants, each with an available-combo
        /// twin. That makes four distinct Events targets for what a user sees as choosing a combo.
        /// </summary>
        protected void OnLoyaltyActionComboSelected(object sender, RoutedEventArgs e) => Events.OnLoyaltyActionComboSelected(sender, e);

        protected void OnLoyaltyActionAvailableComboSelected(object sender, RoutedEventArgs e) => Events.OnLoyaltyActionAvailableComboSelected(sender, e);

        protected void OnComboSelected(object sender, RoutedEventArgs e) => Events.OnComboSelected(sender, e);

        protected void OnAvailableComboSelected(object sender, RoutedEventArgs e) => Events.OnAvailableComboSelected(sender, e);

        /// <summary>
        /// OnShowAllProductsInMenu and OnShowOnlyOnOfferProductsInMenu are two fixed choices rather
        /// than one toggle with a flag. A third filter would need another forwarder here.
        /// </summary>
        protected void OnShowAllProductsInMenu(object sender, RoutedEventArgs e) => Events.OnShowAllProductsInMenu(sender, e);

        protected void OnShowOnlyOnOfferProductsInMenu(object sender, RoutedEventArgs e) => Events.OnShowOnlyOnOfferProductsInMenu(sender, e);

        protected void OnQuickPayment(object sender, RoutedEventArgs e) => Events.OnQuickPayment(sender, e);

        protected void OnSetOrderAsTab(object sender, RoutedEventArgs e) => Events.OnSetOrderAsTab(sender, e);

        protected void OnAddGuest(object sender, RoutedEventArgs e) => Events.OnAddGuest(sender, e);

        protected void OnScanMark(object sender, RoutedEventArgs e) => Events.OnScanMark(sender, e);

        protected void OnGuestSelected(object sender, RoutedEventArgs e) => Events.OnGuestSelected(sender, e);

        protected void OnModifierSelected(object sender, RoutedEventArgs e) => Events.OnModifierSelected(sender, e);

        protected void OnModifierSelectedMouseHold(object sender, RoutedEventArgs e) => Events.OnModifierSelectedMouseHold(sender, e);

        protected void OnModifierSelectedTouchHold(object sender, RoutedEventArgs e) => Events.OnModifierSelectedTouchHold(sender, e);

        protected void OnEditProductComment(object sender, RoutedEventArgs e) => Events.OnEditProductComment(sender, e);

        protected void OnEditProductOpenPrice(object sender, RoutedEventArgs e) => Events.OnEditProductOpenPrice(sender, e);

        protected void OnEditCompoundItem(object sender, RoutedEventArgs e) => Events.OnEditCompoundItem(sender, e);

        protected void OnChangeProductSize(object sender, RoutedEventArgs e) => Events.OnChangeProductSize(sender, e);

        protected void OnMixClick(object sender, RoutedEventArgs e) => Events.OnMixClick(sender, e);

        protected void OnAddOrder(object sender, RoutedEventArgs e) => Events.OnAddOrder(sender, e);

        /// <summary>
        /// The order navigation handlers for another order on the same table, next, previous and
        /// create new each forward independently. None checks here whether a next or previous order
        /// exists.
        /// </summary>
        protected void OnSelectAnotherOrderOnSameTable(object sender, RoutedEventArgs e) => Events.OnSelectAnotherOrderOnSameTable(sender, e);

        protected void OnSelectNextOrder(object sender, RoutedEventArgs e) => Events.OnSelectNextOrder(sender, e);

        protected void OnSelectPreviousOrder(object sender, RoutedEventArgs e) => Events.OnSelectPreviousOrder(sender, e);

        protected void OnCreateNewOrder(object sender, RoutedEventArgs e) => Events.OnCreateNewOrder(sender, e);

        /// <summary>
        /// The multiple-selection area click and the plain item click below reach different Events
        /// members. Clicking inside the selection area therefore takes a different path from
        /// clicking the item itself.
        /// </summary>
        protected void OnOrderItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) =>
            Events.OnOrderItemMultipleSelectionAreaClick(sender, e);

        protected void OnOrderItemClick(object sender, RoutedEventArgs e) => Events.OnOrderItemClick(sender, e);

        protected void OnOrderItemMouseHold(object sender, RoutedEventArgs e) => Events.OnOrderItemMouseHold(sender, e);

        protected void OnOrderItemTouchHold(object sender, RoutedEventArgs e) => Events.OnOrderItemTouchHold(sender, e);

        protected void OnOrderItemPrintCourse(object sender, RoutedEventArgs e) => Events.OnOrderItemPrintCourse(sender, e);

        /// <summary>
        /// Reset and set of multiple selection hold no selection set in this class. The selection
        /// lives wherever Events keeps it.
        /// </summary>
        protected void OnResetMultipleSelection(object sender, RoutedEventArgs e) => Events.OnResetMultipleSelection(sender, e);

        protected void OnSetMultipleSelection(object sender, RoutedEventArgs e) => Events.OnSetMultipleSelection(sender, e);

        protected void OnShowOrderMoveOperationSelector(object sender, RoutedEventArgs e) => Events.OnShowOrderMoveOperationSelector(sender, e);

        protected void OnSelectOrderWaiter(object sender, RoutedEventArgs e) => Events.OnSelectOrderWaiter(sender, e);

        protected void OnSelectOrderType(object sender, RoutedEventArgs e) => Events.OnSelectOrderType(sender, e);

        protected void OnSelectOrderGuestCount(object sender, RoutedEventArgs e) => Events.OnSelectOrderGuestCount(sender, e);

        protected void OnSelectOrderTable(object sender, RoutedEventArgs e) => Events.OnSelectOrderTable(sender, e);

        protected void OnSelectAdditionalInactivePriceListDocument(object sender, RoutedEventArgs e) =>
            Events.OnSelectAdditionalInactivePriceListDocument(sender, e);

        protected void OnSetPriceListDocument(object sender, RoutedEventArgs e) => Events.OnSetPriceListDocument(sender, e);

        protected void OnShowPreliminaryOrderPopup(object sender, RoutedEventArgs e) => Events.OnShowPreliminaryOrderPopup(sender, e);

        /// <summary>
        /// Entering and leaving stop-list edit mode are separate calls with no mode flag here.
        /// Nothing in this class stops a leave without an enter.
        /// </summary>
        protected void OnEnterToStopListEditMode(object sender, RoutedEventArgs e) => Events.OnEnterToStopListEditMode(sender, e);

        protected void OnExitFromStopListEditMode(object sender, RoutedEventArgs e) => Events.OnExitFromStopListEditMode(sender, e);

        /// <summary>
        /// OnChangeOrderTable and OnOrderTableChanged, on the next line, differ only in wording but
        /// forward to different Events members. One name reads as a request and the other as a
        /// notification, so wire each deliberately.
        /// </summary>
        protected void OnChangeOrderTable(object sender, RoutedEventArgs e) => Events.OnChangeOrderTable(sender, e);

        protected void OnOrderTableChanged(object sender, RoutedEventArgs e) => Events.OnOrderTableChanged(sender, e);

        protected void OnChangeOrderWaiter(object sender, RoutedEventArgs e) => Events.OnChangeOrderWaiter(sender, e);

        protected void OnSplitDishesBetweenGuests(object sender, RoutedEventArgs e) => Events.OnSplitDishesBetweenGuests(sender, e);

        /// <summary>
        /// The MoveDishesToAnotherGuest handlers from here to OnMoveDishesToAnotherGuestOk are one
        /// forwarder per button or selection in that screen. Left and right guest choices, the move
        /// kinds and OK each reach their own Events member, and none passes a direction parameter.
        /// </summary>
        protected void OnMoveDishesToAnotherGuestItemSelected(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestItemSelected(sender, e);

        protected void OnMoveDishesToAnotherGuestItemMove(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestItemMove(sender, e);

        protected void OnMoveDishesToAnotherGuestLeftGuestSelected(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestLeftGuestSelected(sender, e);

        protected void OnMoveDishesToAnotherGuestRightGuestSelected(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestRightGuestSelected(sender, e);

        protected void OnMoveDishesToAnotherGuestMoveByOne(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestMoveByOne(sender, e);

        protected void OnMoveDishesToAnotherGuestMoveMultiple(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestMoveMultiple(sender, e);

        protected void OnMoveDishesToAnotherGuestMoveAllToLeft(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestMoveAllToLeft(sender, e);

        protected void OnMoveDishesToAnotherGuestMoveAllToRight(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestMoveAllToRight(sender, e);

        protected void OnMoveDishesToAnotherGuestMoveSplitIntoEqualParts(object sender, RoutedEventArgs e) =>
            Events.OnMoveDishesToAnotherGuestMoveSplitIntoEqualParts(sender, e);

        protected void OnMoveDishesToAnotherGuestSplit(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestSplit(sender, e);

        protected void OnMoveDishesToAnotherGuestAddGuest(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestAddGuest(sender, e);

        protected void OnMoveDishesToAnotherGuestRemoveGuest(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestRemoveGuest(sender, e);

        protected void OnMoveDishesToAnotherGuestBill(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestBill(sender, e);

        protected void OnMoveDishesToAnotherGuestOrder(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestOrder(sender, e);

        protected void OnMoveDishesToAnotherGuestOk(object sender, RoutedEventArgs e) => Events.OnMoveDishesToAnotherGuestOk(sender, e);

        /// <summary>
        /// The merge and move-dishes-to-order handlers differ by destination: the same waiter's
        /// order, a tab, or another waiter's order. Each destination is picked by which forwarder
        /// is wired, not by data in e.
        /// </summary>
        protected void OnMergeOrders(object sender, RoutedEventArgs e) => Events.OnMergeOrders(sender, e);

        protected void OnMoveDishesToNewOrExistingOrderOfSameWaiter(object sender, RoutedEventArgs e) => Events.OnMoveDishesToNewOrExistingOrderOfSameWaiter(sender, e);

        protected void OnMoveDishesToNewOrExistingTab(object sender, RoutedEventArgs e) => Events.OnMoveDishesToNewOrExistingTab(sender, e);

        protected void OnMoveDishesToNewOrderOfOtherWaiter(object sender, RoutedEventArgs e) => Events.OnMoveDishesToNewOrderOfOtherWaiter(sender, e);

        protected void OnChangeOrderGuestCount(object sender, RoutedEventArgs e) => Events.OnChangeOrderGuestCount(sender, e);

        protected void OnShowDishPrices(object sender, RoutedEventArgs e) => Events.OnShowDishPrices(sender, e);

        /// <summary>
        /// OnShowDishPrices, OnShowHideDishPricesAndStopListButton and
        /// OnHideDishPricesAndStopListButton are three separate targets. The middle one is distinct
        /// from calling show and then hide.
        /// </summary>
        protected void OnShowHideDishPricesAndStopListButton(object sender, RoutedEventArgs e) => Events.OnShowHideDishPricesAndStopListButton(sender, e);

        protected void OnHideDishPricesAndStopListButton(object sender, RoutedEventArgs e) => Events.OnHideDishPricesAndStopListButton(sender, e);

        protected void OnStopList(object sender, RoutedEventArgs e) => Events.OnStopList(sender, e);

        protected void OnPrintStickers(object sender, RoutedEventArgs e) => Events.OnPrintStickers(sender, e);

        /// <summary>
        /// Binding to and unbinding from a client card are separate forwarders with
        /// OnChangeCourseView between them. No binding state is tracked here.
        /// </summary>
        protected void OnBindOrderToClientCard(object sender, RoutedEventArgs e) => Events.OnBindOrderToClientCard(sender, e);

        protected void OnChangeCourseView(object sender, RoutedEventArgs e) => Events.OnChangeCourseView(sender, e);

        protected void OnUnbindOrderFromClientCard(object sender, RoutedEventArgs e) => Events.OnUnbindOrderFromClientCard(sender, e);

        protected void OnUnsealTare(object sender, RoutedEventArgs e) => Events.OnUnsealTare(sender, e);

        protected void OnShowEgaisIncomingInvoices(object sender, RoutedEventArgs e) => Events.OnShowEgaisIncomingInvoices(sender, e);

        /// <summary>
        /// OnOrderBill and OnOrderCancelBill are inverse actions with no pairing check in this
        /// class. A cancel with no bill in place still reaches Events.
        /// </summary>
        protected void OnOrderBill(object sender, RoutedEventArgs e) => Events.OnOrderBill(sender, e);

        protected void OnOrderCancelBill(object sender, RoutedEventArgs e) => Events.OnOrderCancelBill(sender, e);

        protected void OnOrderPrint(object sender, RoutedEventArgs e) => Events.OnOrderPrint(sender, e);

        protected void OnOrderPayment(object sender, RoutedEventArgs e) => Events.OnOrderPayment(sender, e);

        protected void OnOrderShowCustomerInfo(object sender, RoutedEventArgs e) => Events.OnOrderShowCustomerInfo(sender, e);

        protected void OnOrderGoToBanquet(object sender, RoutedEventArgs e) => Events.OnOrderGoToBanquet(sender, e);

        protected void OnOrderSwitchTopCookingPriority(object sender, RoutedEventArgs e) => Events.OnOrderSwitchTopCookingPriority(sender, e);

        /// <summary>
        /// OnGoBackFromOrder is one of several back handlers, alongside OnGoBack,
        /// OnGoBackFromPaymentPage and OnGoBackFromUserPersonalPage. Each reaches its own Events
        /// member, so screen-specific back behaviour depends on wiring the matching one.
        /// </summary>
        protected void OnGoBackFromOrder(object sender, RoutedEventArgs e) => Events.OnGoBackFromOrder(sender, e);

        protected void OnLockUIFromOrder(object sender, RoutedEventArgs e) => Events.OnLockUIFromOrder(sender, e);

        protected void OnSwitchToAdditionalOperationsFromOrder(object sender, RoutedEventArgs e) => Events.OnSwitchToAdditionalOperationsFromOrder(sender, e);

        protected void OnOpenDeliveryFromOrder(object sender, RoutedEventArgs e) => Events.OnOpenDeliveryFromOrder(sender, e);

        protected void OnGoToLastClosedOrder(object sender, RoutedEventArgs e) => Events.OnGoToLastClosedOrder(sender, e);

        protected void OnGoToCurrentOrders(object sender, RoutedEventArgs e) => Events.OnGoToCurrentOrders(sender, e);

        /// <summary>
        /// OnOrderPrepay and OnOrderEmergencyPrepay, on the next line, are separate entry points.
        /// The emergency path is chosen by wiring, not by a flag in e.
        /// </summary>
        protected void OnOrderPrepay(object sender, RoutedEventArgs e) => Events.OnOrderPrepay(sender, e);

        protected void OnOrderEmergencyPrepay(object sender, RoutedEventArgs e) => Events.OnOrderEmergencyPrepay(sender, e);

        protected void OnEInvoiceOrganizationDetailsEdit(object sender, RoutedEventArgs e) => Events.OnEInvoiceOrganizationDetailsEdit(sender, e);

        /// <summary>
        /// Unlike most handlers, this one carries the closed order's builder and its lock token in
        /// typed args rather than RoutedEventArgs.
        /// </summary>
        protected void OnOrderClosed(object sender, ModelEventArgs<IBaseOrderBuilder, ILockedObjectsToken> e) => Events.OnOrderClosed(sender, e);

        /// <summary>
        /// Unrelated to ExitCommand and ExitCommandBinding. It is an ordinary forwarder and neither
        /// raises nor handles that command.
        /// </summary>
        protected void OnExitNoPrintClick(object sender, RoutedEventArgs e) => Events.OnExitNoPrintClick(sender, e);

        /// <summary>
        /// Next and previous slot group carry no index or bounds in this class. Going past either
        /// end is handled, if at all, beyond this forwarder.
        /// </summary>
        protected void OnGoToNextSlotGroupClick(object sender, RoutedEventArgs e) => Events.OnGoToNextSlotGroupClick(sender, e);

        protected void OnGoToPreviousSlotGroupClick(object sender, RoutedEventArgs e) => Events.OnGoToPreviousSlotGroupClick(sender, e);

        protected void OnGenericNumpadAmountSelected(object sender, RoutedEventArgs e) => Events.OnGenericNumpadAmountSelected(sender, e);

        protected void OnDateNumpadValueSelected(object sender, RoutedEventArgs e) => Events.OnDateNumpadValueSelected(sender, e);

        protected void OnShowGenericNumpadClick(object sender, RoutedEventArgs e) => Events.OnShowGenericNumpadClick(sender, e);

        protected void OnAdditionalOrderSelected(object sender, RoutedEventArgs e) => Events.OnAdditionalOrderSelected(sender, e);

        protected void OnDateTimeChangeDate(object sender, RoutedEventArgs e) => Events.OnDateTimeChangeDate(sender, e);

        /// <summary>
        /// The previous-day and next-day handlers step a date somewhere outside this class. This
        /// view holds no date, so repeated calls accumulate only in that other state.
        /// </summary>
        protected void OnDateTimePreviousDay(object sender, RoutedEventArgs e) => Events.OnDateTimePreviousDay(sender, e);

        protected void OnDateTimeNextDay(object sender, RoutedEventArgs e) => Events.OnDateTimeNextDay(sender, e);

        protected void OnTableNumberSelected(object sender, RoutedEventArgs e) => Events.OnTableNumberSelected(sender, e);

        protected void OnShowTableSchemaClick(object sender, RoutedEventArgs e) => Events.OnShowTableSchemaClick(sender, e);

        protected void OnCommentedChooseOk(object sender, RoutedEventArgs e) => Events.OnCommentedChooseOk(sender, e);

        /// <summary>
        /// The compound-item handlers from here to OnCompoundItemComponentTouchHold split save,
        /// split, merge, size and product replacement into separate targets. Primary and secondary
        /// replacements are distinct methods rather than one method with a position argument.
        /// </summary>
        protected void OnCompoundItemSave(object sender, RoutedEventArgs e) => Events.OnCompoundItemSave(sender, e);

        protected void OnCompoundItemSplit(object sender, RoutedEventArgs e) => Events.OnCompoundItemSplit(sender, e);

        protected void OnCompoundItemMerge(object sender, RoutedEventArgs e) => Events.OnCompoundItemMerge(sender, e);

        protected void OnCompoundItemChangeSize(object sender, RoutedEventArgs e) => Events.OnCompoundItemChangeSize(sender, e);

        protected void OnCompoundItemReplacePrimaryProduct(object sender, RoutedEventArgs e) => Events.OnCompoundItemReplacePrimaryProduct(sender, e);

        protected void OnCompoundItemReplaceSecondaryProduct(object sender, RoutedEventArgs e) => Events.OnCompoundItemReplaceSecondaryProduct(sender, e);

        protected void OnCompoundItemModifierClick(object sender, RoutedEventArgs e) => Events.OnCompoundItemModifierClick(sender, e);

        protected void OnCompoundItemModifierRemoveOne(object sender, RoutedEventArgs e) => Events.OnCompoundItemModifierRemoveOne(sender, e);

        protected void OnCompoundItemSingularModifierClick(object sender, RoutedEventArgs e) => Events.OnCompoundItemSingularModifierClick(sender, e);

        protected void OnCompoundItemResetModifiers(object sender, RoutedEventArgs e) => Events.OnCompoundItemResetModifiers(sender, e);

        protected void OnCompoundItemMouseHold(object sender, RoutedEventArgs e) => Events.OnCompoundItemMouseHold(sender, e);

        protected void OnCompoundItemTouchHold(object sender, RoutedEventArgs e) => Events.OnCompoundItemTouchHold(sender, e);

        protected void OnCompoundItemComponentMouseHold(object sender, RoutedEventArgs e) => Events.OnCompoundItemComponentMouseHold(sender, e);

        protected void OnCompoundItemComponentTouchHold(object sender, RoutedEventArgs e) => Events.OnCompoundItemComponentTouchHold(sender, e);

        /// <summary>
        /// OnShowAllOrders, OnShowOnlyBanquets and OnShowOnlyReserves are three fixed filters.
        /// Adding a filter needs a new forwarder here and a matching Events member.
        /// </summary>
        protected void OnShowAllOrders(object sender, RoutedEventArgs e) => Events.OnShowAllOrders(sender, e);

        protected void OnShowOnlyBanquets(object sender, RoutedEventArgs e) => Events.OnShowOnlyBanquets(sender, e);

        protected void OnShowOnlyReserves(object sender, RoutedEventArgs e) => Events.OnShowOnlyReserves(sender, e);

        protected void OnChangeDatePeriodFilter(object sender, RoutedEventArgs e) => Events.OnChangeDatePeriodFilter(sender, e);

        /// <summary>
        /// The combo wizard steps, save, next, skip all and skip one, each forward on their own.
        /// The current step is not tracked in this class.
        /// </summary>
        protected void OnComboSave(object sender, RoutedEventArgs e) => Events.OnComboSave(sender, e);

        protected void OnComboNextStep(object sender, RoutedEventArgs e) => Events.OnComboNextStep(sender, e);

        protected void OnComboSkipAllSteps(object sender, RoutedEventArgs e) => Events.OnComboSkipAllSteps(sender, e);

        protected void OnComboSkipStep(object sender, RoutedEventArgs e) => Events.OnComboSkipStep(sender, e);

        protected void OnComboProductSelected(object sender, RoutedEventArgs e) => Events.OnComboProductSelected(sender, e);

        protected void OnComboProductMouseHold(object sender, RoutedEventArgs e) => Events.OnComboProductMouseHold(sender, e);

        protected void OnComboProductTouchHold(object sender, RoutedEventArgs e) => Events.OnComboProductTouchHold(sender, e);

        protected void OnComboProductSizeSelected(object sender, RoutedEventArgs e) => Events.OnComboProductSizeSelected(sender, e);

        protected void OnComboProductChange(object sender, RoutedEventArgs e) => Events.OnComboProductChange(sender, e);

        protected void OnComboProductChangeMouseHold(object sender, RoutedEventArgs e) => Events.OnComboProductChangeMouseHold(sender, e);

        protected void OnComboProductChangeTouchHold(object sender, RoutedEventArgs e) => Events.OnComboProductChangeTouchHold(sender, e);

        protected void OnComboItemModifierClick(object sender, RoutedEventArgs e) => Events.OnComboItemModifierClick(sender, e);

        protected void OnComboItemModifierMouseHold(object sender, RoutedEventArgs e) => Events.OnComboItemModifierMouseHold(sender, e);

        protected void OnComboItemModifierTouchHold(object sender, RoutedEventArgs e) => Events.OnComboItemModifierTouchHold(sender, e);

        protected void OnComboItemModifierRemoveOne(object sender, RoutedEventArgs e) => Events.OnComboItemModifierRemoveOne(sender, e);

        protected void OnEditComboItem(object sender, RoutedEventArgs e) => Events.OnEditComboItem(sender, e);

        /// <summary>
        /// OnMessagesClose and the reports handlers below have nothing in common beyond the
        /// forwarding pattern. Grouping them in this file implies no shared state.
        /// </summary>
        protected void OnMessagesClose(object sender, RoutedEventArgs e) => Events.OnMessagesClose(sender, e);

        protected void OnReportsBack(object sender, RoutedEventArgs e) => Events.OnReportsBack(sender, e);

        protected void OnReportsInitParameters(object sender, RoutedEventArgs e) => Events.OnReportsInitParameters(sender, e);

        protected void OnReportsRefresh(object sender, RoutedEventArgs e) => Events.OnReportsRefresh(sender, e);

        protected void OnReportsPrint(object sender, RoutedEventArgs e) => Events.OnReportsPrint(sender, e);

        protected void OnReportsItemClick(object sender, RoutedEventArgs e) => Events.OnReportsItemClick(sender, e);

        /// <summary>
        /// OnWriteoffTypeChanged and OnWriteoffTypeSelected, on the next line, are different Events
        /// targets despite the close names. A combo box change and an explicit choice can be wired
        /// apart.
        /// </summary>
        protected void OnWriteoffTypeChanged(object sender, RoutedEventArgs e) => Events.OnWriteoffTypeChanged(sender, e);

        protected void OnWriteoffTypeSelected(object sender, RoutedEventArgs e) => Events.OnWriteoffTypeSelected(sender, e);

        protected void OnMainCashAvailable(object sender, RoutedEventArgs e) => Events.OnMainCashAvailable(sender, e);

        /// <summary>
        /// Three shutdown entry points exist, from additional operations, from the
        /// main-cash-unavailable popup and from the login view. Each reaches its own Events member,
        /// so the calling screen is identified by the method rather than by sender.
        /// </summary>
        protected void OnShutdownFromAdditionalOperations(object sender, RoutedEventArgs e) => Events.OnShutdownFromAdditionalOperations(sender, e);

        protected void OnShutdownFromMainCashUnavailablePopup(object sender, RoutedEventArgs e) => Events.OnShutdownFromMainCashUnavailablePopup(sender, e);

        protected void OnShutdownFromLoginView(object sender, RoutedEventArgs e) => Events.OnShutdownFromLoginView(sender, e);

        protected void OnImageLogoClick(object sender, RoutedEventArgs e) => Events.OnImageLogoClick(sender, e);

        protected void OnShowCouriersScreen(object sender, RoutedEventArgs e) => Events.OnShowCouriersScreen(sender, e);

        protected void OnShowAllEmployeePositions(object sender, RoutedEventArgs e) => Events.OnShowAllEmployeePositions(sender, e);

        protected void OnEmployeePositionClick(object sender, RoutedEventArgs e) => Events.OnEmployeePositionClick(sender, e);

        /// <summary>
        /// The attendance handlers from here to OnEditAttendances each forward on their own. Popup
        /// and non-popup variants such as OnEmployeeAttendanceClick and
        /// OnEmployeeAttendanceFromPopupClick are distinct targets.
        /// </summary>
        protected void OnChangeAccountingDateForAttendances(object sender, RoutedEventArgs e) => Events.OnChangeAccountingDateForAttendances(sender, e);

        protected void OnShowAttendancesForPreviousDay(object sender, RoutedEventArgs e) => Events.OnShowAttendancesForPreviousDay(sender, e);

        protected void OnShowAttendancesForNextDay(object sender, RoutedEventArgs e) => Events.OnShowAttendancesForNextDay(sender, e);

        protected void OnUpdateAttendancesFromServer(object sender, RoutedEventArgs e) => Events.OnUpdateAttendancesFromServer(sender, e);

        protected void OnEmployeeAttendancesClick(object sender, RoutedEventArgs e) => Events.OnEmployeeAttendancesClick(sender, e);

        protected void OnChangeAccountingDateForEmployee(object sender, RoutedEventArgs e) => Events.OnChangeAccountingDateForEmployee(sender, e);

        protected void OnAddAttendance(object sender, RoutedEventArgs e) => Events.OnAddAttendance(sender, e);

        protected void OnCloseOpenAttendances(object sender, RoutedEventArgs e) => Events.OnCloseOpenAttendances(sender, e);

        protected void OnEmployeeAttendanceClick(object sender, RoutedEventArgs e) => Events.OnEmployeeAttendanceClick(sender, e);

        protected void OnEmployeeAttendanceFromPopupClick(object sender, RoutedEventArgs e) => Events.OnEmployeeAttendanceFromPopupClick(sender, e);

        protected void OnApplyEmployeeAttendancesChanges(object sender, RoutedEventArgs e) => Events.OnApplyEmployeeAttendancesChanges(sender, e);

        protected void OnSwitchToPersonalPage(object sender, RoutedEventArgs e) => Events.OnSwitchToPersonalPage(sender, e);

        protected void OnAttendanceDeleteFromPopupClick(object sender, RoutedEventArgs e) => Events.OnAttendanceDeleteFromPopupClick(sender, e);

        protected void OnAttendanceEditViewOKClick(object sender, RoutedEventArgs e) => Events.OnAttendanceEditViewOKClick(sender, e);

        protected void OnSwitchAttendanceState(object sender, RoutedEventArgs e) => Events.OnSwitchAttendanceState(sender, e);

        protected void OnSwitchAttendanceStateFromPopup(object sender, RoutedEventArgs e) => Events.OnSwitchAttendanceStateFromPopup(sender, e);

        protected void OnEditAttendances(object sender, RoutedEventArgs e) => Events.OnEditAttendances(sender, e);

        /// <summary>
        /// Forward and backward navigation hold no history in this class. What counts as the next
        /// or previous screen is decided beyond these forwarders.
        /// </summary>
        protected void OnNavigateForward(object sender, RoutedEventArgs e) => Events.OnNavigateForward(sender, e);

        protected void OnNavigateBackward(object sender, RoutedEventArgs e) => Events.OnNavigateBackward(sender, e);

        protected void OnCloseAllOpenAttendances(object sender, RoutedEventArgs e) => Events.OnCloseAllOpenAttendances(sender, e);

        /// <summary>
        /// The reserve list day and period handlers mirror the delivery list handlers further down
        /// but go to separate Events members. Reusing one screen's handler in the other's XAML
        /// would reach the wrong code.
        /// </summary>
        protected void OnReservesListChangeDay(object sender, RoutedEventArgs e) => Events.OnReservesListChangeDay(sender, e);

        protected void OnReservesListPreviousDay(object sender, RoutedEventArgs e) => Events.OnReservesListPreviousDay(sender, e);

        protected void OnReservesListNextDay(object sender, RoutedEventArgs e) => Events.OnReservesListNextDay(sender, e);

        protected void OnReservesListChangePeriodStart(object sender, RoutedEventArgs e) => Events.OnReservesListChangePeriodStart(sender, e);

        protected void OnReservesListChangePeriodEnd(object sender, RoutedEventArgs e) => Events.OnReservesListChangePeriodEnd(sender, e);

        protected void OnReserveEdit(object sender, RoutedEventArgs e) => Events.OnReserveEdit(sender, e);

        protected void OnReserveDelete(object sender, RoutedEventArgs e) => Events.OnReserveDelete(sender, e);

        protected void OnReserveStart(object sender, RoutedEventArgs e) => Events.OnReserveStart(sender, e);

        protected void OnBanquetStartCancel(object sender, RoutedEventArgs e) => Events.OnBanquetStartCancel(sender, e);

        /// <summary>
        /// Apply, exit and cancel for reserve editing are three separate outcomes. Nothing here
        /// makes exit imply either apply or cancel.
        /// </summary>
        protected void OnReserveApplyChanges(object sender, RoutedEventArgs e) => Events.OnReserveApplyChanges(sender, e);

        protected void OnReserveExit(object sender, RoutedEventArgs e) => Events.OnReserveExit(sender, e);

        protected void OnReserveCancelChanges(object sender, RoutedEventArgs e) => Events.OnReserveCancelChanges(sender, e);

        protected void OnReserveGoToOrder(object sender, RoutedEventArgs e) => Events.OnReserveGoToOrder(sender, e);

        protected void OnReserveSelectTable(object sender, RoutedEventArgs e) => Events.OnReserveSelectTable(sender, e);

        protected void OnReserveSelectDate(object sender, RoutedEventArgs e) => Events.OnReserveSelectDate(sender, e);

        protected void OnReserveSelectTime(object sender, RoutedEventArgs e) => Events.OnReserveSelectTime(sender, e);

        protected void OnReserveSelectDuration(object sender, RoutedEventArgs e) => Events.OnReserveSelectDuration(sender, e);

        protected void OnReserveSelectGuestsCount(object sender, RoutedEventArgs e) => Events.OnReserveSelectGuestsCount(sender, e);

        protected void OnCreateReserve(object sender, RoutedEventArgs e) => Events.OnCreateReserve(sender, e);

        protected void OnCreateBanquet(object sender, RoutedEventArgs e) => Events.OnCreateBanquet(sender, e);

        /// <summary>
        /// Service and preliminary cheque printing are distinct targets. Neither one is derived
        /// from the other in this class.
        /// </summary>
        protected void OnOrderPrintServiceCheque(object sender, RoutedEventArgs e) => Events.OnOrderPrintServiceCheque(sender, e);

        protected void OnOrderPrintPreliminaryCheque(object sender, RoutedEventArgs e) => Events.OnOrderPrintPreliminaryCheque(sender, e);

        /// <summary>
        /// The customer edit handlers take no field name. Each field, phone, email, birthdate,
        /// gender and black-list info, has its own forwarder, so a new field needs a new method.
        /// </summary>
        protected void OnCustomerEditPhone(object sender, RoutedEventArgs e) => Events.OnCustomerEditPhone(sender, e);

        protected void OnCustomerEditEmail(object sender, RoutedEventArgs e) => Events.OnCustomerEditEmail(sender, e);

        protected void OnCustomerEditBirthdate(object sender, RoutedEventArgs e) => Events.OnCustomerEditBirthdate(sender, e);

        protected void OnCustomerShowAdditionalInfo(object sender, RoutedEventArgs e) => Events.OnCustomerShowAdditionalInfo(sender, e);

        protected void OnCustomerEditGender(object sender, RoutedEventArgs e) => Events.OnCustomerEditGender(sender, e);

        protected void OnCustomerEditBlackListInfo(object sender, RoutedEventArgs e) => Events.OnCustomerEditBlackListInfo(sender, e);

        /// <summary>
        /// OnSelectCustomerAddressRuDaData and OnSelectCustomerAddress, on the next line, are
        /// separate address paths. The choice between them is made in XAML by which one is named.
        /// </summary>
        protected void OnSelectCustomerAddressRuDaData(object sender, RoutedEventArgs e) => Events.OnSelectCustomerAddressRuDaData(sender, e);

        protected void OnSelectCustomerAddress(object sender, RoutedEventArgs e) => Events.OnSelectCustomerAddress(sender, e);

        protected void OnSelectStreetCity(object sender, RoutedEventArgs e) => Events.OnSelectStreetCity(sender, e);

        protected void OnPrintTablesReserveInfo(object sender, RoutedEventArgs e) => Events.OnPrintTablesReserveInfo(sender, e);

        /// <summary>
        /// The minute and hour up and down handlers carry no step size or limits. Wrapping or
        /// clamping, if any, happens beyond this class.
        /// </summary>
        protected void OnMinutesUpClick(object sender, RoutedEventArgs e) => Events.OnMinutesUpClick(sender, e);

        protected void OnMinutesDownClick(object sender, RoutedEventArgs e) => Events.OnMinutesDownClick(sender, e);

        protected void OnHoursUpClick(object sender, RoutedEventArgs e) => Events.OnHoursUpClick(sender, e);

        protected void OnHoursDownClick(object sender, RoutedEventArgs e) => Events.OnHoursDownClick(sender, e);

        protected void OnSelectedOptionSelectionChanged(object sender, RoutedEventArgs e) => Events.OnSelectedOptionSelectionChanged(sender, e);

        /// <summary>
        /// OnDeleteOrder is separate from OnDeleteOrderClick above. The two are not interchangeable
        /// even though both are wired to deleting an order.
        /// </summary>
        protected void OnDeleteOrder(object sender, RoutedEventArgs e) => Events.OnDeleteOrder(sender, e);

        protected void OnChooseEmployeeToSubstitute(object sender, RoutedEventArgs e) => Events.OnChooseEmployeeToSubstitute(sender, e);

        /// <summary>
        /// The substitution steps, previous, next and confirm, hold no step index here. Calling
        /// confirm before the final step still reaches Events.
        /// </summary>
        protected void OnPrevSubstitutionStep(object sender, RoutedEventArgs e) => Events.OnPrevSubstitutionStep(sender, e);

        protected void OnNextSubstitutionStep(object sender, RoutedEventArgs e) => Events.OnNextSubstitutionStep(sender, e);

        protected void OnConfirmSubstitution(object sender, RoutedEventArgs e) => Events.OnConfirmSubstitution(sender, e);

        protected void OnSubstitutionCommentChanged(object sender, RoutedEventArgs e) => Events.OnSubstitutionCommentChanged(sender, e);

        /// <summary>
        /// The prepay handlers from here to OnUpdatePrepayViewPaymentTypes cover adding, exact sum,
        /// paying, editing, closing, deleting and payment types. Each is a lone forwarder, with
        /// OnPrepayPaymentTypeSelected and OnSetPrepayPaymentTypeInView reaching different members.
        /// </summary>
        protected void OnAddPrepayClick(object sender, RoutedEventArgs e) => Events.OnAddPrepayClick(sender, e);

        protected void OnSetExactPrepayClick(object sender, RoutedEventArgs e) => Events.OnSetExactPrepayClick(sender, e);

        protected void OnPreliminaryPaymentsPayClick(object sender, RoutedEventArgs e) => Events.OnPreliminaryPaymentsPayClick(sender, e);

        protected void OnProcessItemClick(object sender, RoutedEventArgs e) => Events.OnProcessItemClick(sender, e);

        protected void OnPreliminaryItemEditClick(object sender, RoutedEventArgs e) => Events.OnPreliminaryItemEditClick(sender, e);

        protected void OnClosePrepayPopup(object sender, RoutedEventArgs e) => Events.OnClosePrepayPopup(sender, e);

        protected void OnDeletePrepayClick(object sender, RoutedEventArgs e) => Events.OnDeletePrepayClick(sender, e);

        protected void OnOrganizationDetailsEditForPrepayClick(object sender, RoutedEventArgs e) => Events.OnOrganizationDetailsEditForPrepayClick(sender, e);

        protected void OnPrepayPaymentTypeSelected(object sender, RoutedEventArgs e) => Events.OnPrepayPaymentTypeSelected(sender, e);

        protected void OnSetPrepayPaymentTypeInView(object sender, RoutedEventArgs e) => Events.OnSetPrepayPaymentTypeInView(sender, e);

        protected void OnUpdatePrepayViewPaymentTypes(object sender, RoutedEventArgs e) => Events.OnUpdatePrepayViewPaymentTypes(sender, e);

        /// <summary>
        /// The reserves-by-day handlers parallel OnReservesListPreviousDay and
        /// OnReservesListNextDay above but are distinct targets. The two reserve screens are wired
        /// separately.
        /// </summary>
        protected void OnChangeAccountingDateForReserves(object sender, RoutedEventArgs e) => Events.OnChangeAccountingDateForReserves(sender, e);

        protected void OnShowReservesForPreviousDay(object sender, RoutedEventArgs e) => Events.OnShowReservesForPreviousDay(sender, e);

        protected void OnShowReservesForNextDay(object sender, RoutedEventArgs e) => Events.OnShowReservesForNextDay(sender, e);

        protected void OnPopupButtonItemClick(object sender, RoutedEventArgs e) => Events.OnPopupButtonItemClick(sender, e);

        protected void OnMultipleChooserSelectAllButtonClick(object sender, RoutedEventArgs e) => Events.OnMultipleChooserSelectAllButtonClick(sender, e);

        /// <summary>
        /// The string-search handlers split item selection, holds, and the custom, OK, edit and
        /// skip buttons into separate methods. OnStringSearchCancel and OnStringSearchItemChosen
        /// further down belong to the same family.
        /// </summary>
        protected void OnStringSearchItemSelected(object sender, RoutedEventArgs e) => Events.OnStringSearchItemSelected(sender, e);

        protected void OnStringSearchItemMouseHold(object sender, RoutedEventArgs e) => Events.OnStringSearchItemMouseHold(sender, e);

        protected void OnStringSearchItemTouchHold(object sender, RoutedEventArgs e) => Events.OnStringSearchItemTouchHold(sender, e);

        protected void OnStringSearchCustomButtonClick(object sender, RoutedEventArgs e) => Events.OnStringSearchCustomButtonClick(sender, e);

        protected void OnStringSearchOkButtonClick(object sender, RoutedEventArgs e) => Events.OnStringSearchOkButtonClick(sender, e);

        protected void OnStringSearchEditButtonClick(object sender, RoutedEventArgs e) => Events.OnStringSearchEditButtonClick(sender, e);

        protected void OnStringSearchSkipButtonClick(object sender, RoutedEventArgs e) => Events.OnStringSearchSkipButtonClick(sender, e);

        protected void OnMultiPropertyValueSelected(object sender, RoutedEventArgs e) => Events.OnMultiPropertyValueSelected(sender, e);

        protected void OnMultiPropertyValueEdit(object sender, RoutedEventArgs e) => Events.OnMultiPropertyValueEdit(sender, e);

        protected void OnMultiPropertyValueAdd(object sender, RoutedEventArgs e) => Events.OnMultiPropertyValueAdd(sender, e);

        /// <summary>
        /// Quantity changer plus, minus, direct change and clear share no quantity value in this
        /// class. The value being changed lives elsewhere.
        /// </summary>
        protected void OnQuantityChangerItemPlus(object sender, RoutedEventArgs e) => Events.OnQuantityChangerItemPlus(sender, e);

        protected void OnQuantityChangerItemMinus(object sender, RoutedEventArgs e) => Events.OnQuantityChangerItemMinus(sender, e);

        protected void OnQuantityChangerItemQuantityChange(object sender, RoutedEventArgs e) => Events.OnQuantityChangerItemQuantityChange(sender, e);

        protected void OnQuantityChangerClear(object sender, RoutedEventArgs e) => Events.OnQuantityChangerClear(sender, e);

        protected void OnDeleteDiscountClick(object sender, RoutedEventArgs e) => Events.OnDeleteDiscountClick(sender, e);

        protected void OnAvailableDiscountItemClick(object sender, RoutedEventArgs e) => Events.OnAvailableDiscountItemClick(sender, e);

        protected void OnPriceCategoryClick(object sender, RoutedEventArgs e) => Events.OnPriceCategoryClick(sender, e);

        protected void OnManualConditionClick(object sender, RoutedEventArgs e) => Events.OnManualConditionClick(sender, e);

        protected void OnPriceListDocumentChooserOk(object sender, RoutedEventArgs e) => Events.OnPriceListDocumentChooserOk(sender, e);

        /// <summary>
        /// The general settings wizard and the custom report wizard have parallel next and previous
        /// handlers with separate targets. Only the custom report wizard has a complete handler
        /// among these.
        /// </summary>
        protected void OnSettingsWizardNextStep(object sender, RoutedEventArgs e) => Events.OnSettingsWizardNextStep(sender, e);

        protected void OnSettingsWizardPreviousStep(object sender, RoutedEventArgs e) => Events.OnSettingsWizardPreviousStep(sender, e);

        protected void OnCustomReportSettingsWizardNextStep(object sender, RoutedEventArgs e) => Events.OnCustomReportSettingsWizardNextStep(sender, e);

        protected void OnCustomReportSettingsWizardPreviousStep(object sender, RoutedEventArgs e) => Events.OnCustomReportSettingsWizardPreviousStep(sender, e);

        protected void OnCustomReportSettingsWizardComplete(object sender, RoutedEventArgs e) => Events.OnCustomReportSettingsWizardComplete(sender, e);

        /// <summary>
        /// OnChangeBeginDate through OnChangeEndTime differ from the
        /// DateTimePeriodReportSettingsProperty handlers below, which reach other Events members.
        /// Each date control must be wired to the family that matches its screen.
        /// </summary>
        protected void OnChangeBeginDate(object sender, RoutedEventArgs e) => Events.OnChangeBeginDate(sender, e);

        protected void OnChangeBeginTime(object sender, RoutedEventArgs e) => Events.OnChangeBeginTime(sender, e);

        protected void OnChangeEndDate(object sender, RoutedEventArgs e) => Events.OnChangeEndDate(sender, e);

        protected void OnChangeEndTime(object sender, RoutedEventArgs e) => Events.OnChangeEndTime(sender, e);

        protected void OnDateTimePeriodReportSettingsPropertyChangeBeginDate(object sender, RoutedEventArgs e) =>
            Events.OnDateTimePeriodReportSettingsPropertyChangeBeginDate(sender, e);

        protected void OnDateTimePeriodReportSettingsPropertyChangeBeginTime(object sender, RoutedEventArgs e) =>
            Events.OnDateTimePeriodReportSettingsPropertyChangeBeginTime(sender, e);

        protected void OnDateTimePeriodReportSettingsPropertyChangeEndDate(object sender, RoutedEventArgs e) =>
            Events.OnDateTimePeriodReportSettingsPropertyChangeEndDate(sender, e);

        protected void OnDateTimePeriodReportSettingsPropertyChangeEndTime(object sender, RoutedEventArgs e) =>
            Events.OnDateTimePeriodReportSettingsPropertyChangeEndTime(sender, e);

        /// <summary>
        /// The report settings property handlers each cover one property kind, number or
        /// counteragent. A new property kind needs a new forwarder here.
        /// </summary>
        protected void OnNumberReportSettingsPropertyChangeValue(object sender, RoutedEventArgs e) => Events.OnNumberReportSettingsPropertyChangeValue(sender, e);

        protected void OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(object sender, RoutedEventArgs e) =>
            Events.OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(sender, e);

        protected void OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(object sender, RoutedEventArgs e) =>
            Events.OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(sender, e);

        /// <summary>
        /// Switching among open, closed, document and preliminary order lists is done with four
        /// methods rather than a parameter. The click handlers that follow are likewise one per
        /// list kind.
        /// </summary>
        protected void OnSwitchToOpenOrders(object sender, RoutedEventArgs e) => Events.OnSwitchToOpenOrders(sender, e);

        protected void OnSwitchToClosedOrders(object sender, RoutedEventArgs e) => Events.OnSwitchToClosedOrders(sender, e);

        protected void OnSwitchToDocuments(object sender, RoutedEventArgs e) => Events.OnSwitchToDocuments(sender, e);

        protected void OnSwitchToPreliminaryOrders(object sender, RoutedEventArgs e) => Events.OnSwitchToPreliminaryOrders(sender, e);

        protected void OnDocumentClick(object sender, RoutedEventArgs e) => Events.OnDocumentClick(sender, e);

        protected void OnOpenOrderClick(object sender, RoutedEventArgs e) => Events.OnOpenOrderClick(sender, e);

        protected void OnClosedOrderClick(object sender, RoutedEventArgs e) => Events.OnClosedOrderClick(sender, e);

        protected void OnPreliminaryOrderClick(object sender, RoutedEventArgs e) => Events.OnPreliminaryOrderClick(sender, e);

        protected void OnChangeDateSearch(object sender, RoutedEventArgs e) => Events.OnChangeDateSearch(sender, e);

        protected void OnShowChooserOrdersSearchTypePopup(object sender, RoutedEventArgs e) => Events.OnShowChooserOrdersSearchTypePopup(sender, e);

        protected void OnShowChooserOrdersFilterPopup(object sender, RoutedEventArgs e) => Events.OnShowChooserOrdersFilterPopup(sender, e);

        protected void OnCustomerDataSelected(object sender, RoutedEventArgs e) => Events.OnCustomerDataSelected(sender, e);

        protected void OnOrganizationDataSelected(object sender, RoutedEventArgs e) => Events.OnOrganizationDataSelected(sender, e);

        /// <summary>
        /// Converting and deleting a preliminary order are independent. Nothing here checks that
        /// the order still exists between the two.
        /// </summary>
        protected void OnConvertPreliminaryOrder(object sender, RoutedEventArgs e) => Events.OnConvertPreliminaryOrder(sender, e);

        protected void OnDeletePreliminaryOrder(object sender, RoutedEventArgs e) => Events.OnDeletePreliminaryOrder(sender, e);

        /// <summary>
        /// Hide and show of the cooked-products popup are separate calls with no visibility flag
        /// here. A show while already shown still reaches Events.
        /// </summary>
        protected void OnCookedProductsPopupHide(object sender, RoutedEventArgs e) => Events.OnCookedProductsPopupHide(sender, e);

        protected void OnCookedProductClick(object sender, RoutedEventArgs e) => Events.OnCookedProductClick(sender, e);

        protected void OnCookedProductsNotificationClose(object sender, RoutedEventArgs e) => Events.OnCookedProductsNotificationClose(sender, e);

        protected void OnCookedProductsPopupShow(object sender, RoutedEventArgs e) => Events.OnCookedProductsPopupShow(sender, e);

        /// <summary>
        /// Takes CookedProductServingEventArgs, not RoutedEventArgs, so only events with that
        /// signature can be wired here.
        /// </summary>
        protected void OnCookedProductServing(object sender, CookedProductServingEventArgs e) => Events.OnCookedProductServing(sender, e);

        /// <summary>
        /// Accepted and cancelled guest-order outcomes arrive on separate forwarders. Which one
        /// fires is up to the raiser, and this class does not enforce that only one does.
        /// </summary>
        protected void OnGuestOrderAccepted(object sender, RoutedEventArgs e) => Events.OnGuestOrderAccepted(sender, e);

        protected void OnGuestOrderCancelled(object sender, RoutedEventArgs e) => Events.OnGuestOrderCancelled(sender, e);

        protected void OnGuestBalanceRequested(object sender, RoutedEventArgs e) => Events.OnGuestBalanceRequested(sender, e);

        protected void OnOrderItemDeleteByGuest(object sender, RoutedEventArgs e) => Events.OnOrderItemDeleteByGuest(sender, e);

        /// <summary>
        /// OnGuestAuthorized and OnGuestAuthorizationFailed are separate success and failure paths.
        /// OnEntryCardGuestAuthorized is a third, distinct success path.
        /// </summary>
        protected void OnGuestAuthorized(object sender, RoutedEventArgs e) => Events.OnGuestAuthorized(sender, e);

        protected void OnGuestAuthorizationFailed(object sender, RoutedEventArgs e) => Events.OnGuestAuthorizationFailed(sender, e);

        protected void OnEntryCardGuestAuthorized(object sender, RoutedEventArgs e) => Events.OnEntryCardGuestAuthorized(sender, e);

        /// <summary>
        /// The OnShow and OnOpen handlers from here to OnShowPreliminaryOrders are navigation entry
        /// points, each reaching its own Events member. They take no screen identifier, so the
        /// method name alone selects the target.
        /// </summary>
        protected void OnShowPersonalPage(object sender, RoutedEventArgs e) => Events.OnShowPersonalPage(sender, e);

        protected void OnShowMessages(object sender, RoutedEventArgs e) => Events.OnShowMessages(sender, e);

        protected void OnShowCustomers(object sender, RoutedEventArgs e) => Events.OnShowCustomers(sender, e);

        protected void OnShowOrganizations(object sender, RoutedEventArgs e) => Events.OnShowOrganizations(sender, e);

        protected void OnCreateNewDocument(object sender, RoutedEventArgs e) => Events.OnCreateNewDocument(sender, e);

        protected void OnShowProcessedDocuments(object sender, RoutedEventArgs e) => Events.OnShowProcessedDocuments(sender, e);

        protected void OnSetSubstitutionCard(object sender, RoutedEventArgs e) => Events.OnSetSubstitutionCard(sender, e);

        protected void OnOpenDebts(object sender, RoutedEventArgs e) => Events.OnOpenDebts(sender, e);

        protected void OnOpenReserves(object sender, RoutedEventArgs e) => Events.OnOpenReserves(sender, e);

        protected void OnOpenDelivery(object sender, RoutedEventArgs e) => Events.OnOpenDelivery(sender, e);

        protected void OnShowReports(object sender, RoutedEventArgs e) => Events.OnShowReports(sender, e);

        protected void OnShowStopList(object sender, RoutedEventArgs e) => Events.OnShowStopList(sender, e);

        protected void OnShowKitchenProductsScreen(object sender, RoutedEventArgs e) => Events.OnShowKitchenProductsScreen(sender, e);

        protected void OnShowProductStocksScreen(object sender, RoutedEventArgs e) => Events.OnShowProductStocksScreen(sender, e);

        protected void OnShowCurrentCafeSessionOrdersScreen(object sender, RoutedEventArgs e) => Events.OnShowCurrentCafeSessionOrdersScreen(sender, e);

        protected void OnShowCashRegistersInfo(object sender, RoutedEventArgs e) => Events.OnShowCashRegistersInfo(sender, e);

        /// <summary>
        /// Opening and closing the operational day and the cash session are four separate
        /// forwarders. No ordering between them is enforced in this class.
        /// </summary>
        protected void OnOpenOperationalDay(object sender, RoutedEventArgs e) => Events.OnOpenOperationalDay(sender, e);

        protected void OnCloseOperationalDay(object sender, RoutedEventArgs e) => Events.OnCloseOperationalDay(sender, e);

        protected void OnOpenCashSession(object sender, RoutedEventArgs e) => Events.OnOpenCashSession(sender, e);

        protected void OnCloseCashSession(object sender, RoutedEventArgs e) => Events.OnCloseCashSession(sender, e);

        /// <summary>
        /// Pay-in and pay-out share no amount or direction parameter here. The direction is fixed
        /// by which method is wired.
        /// </summary>
        protected void OnPayInMoney(object sender, RoutedEventArgs e) => Events.OnPayInMoney(sender, e);

        protected void OnPayOutMoney(object sender, RoutedEventArgs e) => Events.OnPayOutMoney(sender, e);

        protected void OnShowClosedOrders(object sender, RoutedEventArgs e) => Events.OnShowClosedOrders(sender, e);

        protected void OnShowPastOrders(object sender, RoutedEventArgs e) => Events.OnShowPastOrders(sender, e);

        protected void OnShowCurrentOrders(object sender, RoutedEventArgs e) => Events.OnShowCurrentOrders(sender, e);

        protected void OnShowTabsByWaiter(object sender, RoutedEventArgs e) => Events.OnShowTabsByWaiter(sender, e);

        protected void OnShowPreliminaryOrders(object sender, RoutedEventArgs e) => Events.OnShowPreliminaryOrders(sender, e);

        protected void OnPrintXReport(object sender, RoutedEventArgs e) => Events.OnPrintXReport(sender, e);

        protected void OnPrintCafeSessionSummaryReport(object sender, RoutedEventArgs e) => Events.OnPrintCafeSessionSummaryReport(sender, e);

        /// <summary>
        /// OnOpenCashDrawer and OnCashDrawersManagment, on the next line, are distinct targets.
        /// Wire them under the exact spelling used here, since XAML matches names character for
        /// character.
        /// </summary>
        protected void OnOpenCashDrawer(object sender, RoutedEventArgs e) => Events.OnOpenCashDrawer(sender, e);

        protected void OnCashDrawersManagment(object sender, RoutedEventArgs e) => Events.OnCashDrawersManagment(sender, e);

        protected void OnPrintCashRegisterTape(object sender, RoutedEventArgs e) => Events.OnPrintCashRegisterTape(sender, e);

        protected void OnChangeCashier(object sender, RoutedEventArgs e) => Events.OnChangeCashier(sender, e);

        protected void OnCorrectionCheque(object sender, RoutedEventArgs e) => Events.OnCorrectionCheque(sender, e);

        protected void OnCashRegisterExtendedCommands(object sender, RoutedEventArgs e) => Events.OnCashRegisterExtendedCommands(sender, e);

        /// <summary>
        /// Returning products with or without a closed order are separate entry points. The choice
        /// is not carried in e by this class.
        /// </summary>
        protected void OnShowReturnProductsWithClosedOrder(object sender, RoutedEventArgs e) => Events.OnShowReturnProductsWithClosedOrder(sender, e);

        protected void OnShowReturnProducts(object sender, RoutedEventArgs e) => Events.OnShowReturnProducts(sender, e);

        protected void OnShowExpenseCheque(object sender, RoutedEventArgs e) => Events.OnShowExpenseCheque(sender, e);

        protected void OnShowFrontStatus(object sender, RoutedEventArgs e) => Events.OnShowFrontStatus(sender, e);

        protected void OnShowPlugins(object sender, RoutedEventArgs e) => Events.OnShowPlugins(sender, e);

        protected void OnShowToolkit(object sender, RoutedEventArgs e) => Events.OnShowToolkit(sender, e);

        protected void OnExitToWindows(object sender, RoutedEventArgs e) => Events.OnExitToWindows(sender, e);

        protected void OnGoBackFromUserPersonalPage(object sender, RoutedEventArgs e) => Events.OnGoBackFromUserPersonalPage(sender, e);

        /// <summary>
        /// The amount edit handlers split weight update, OK, container selection and predefined
        /// weight into separate methods. No weight value is stored here between calls.
        /// </summary>
        protected void OnAmountEditUpdateWeight(object sender, RoutedEventArgs e) => Events.OnAmountEditUpdateWeight(sender, e);

        protected void OnAmountEditOk(object sender, RoutedEventArgs e) => Events.OnAmountEditOk(sender, e);

        protected void OnAmountEditSelectContainer(object sender, RoutedEventArgs e) => Events.OnAmountEditSelectContainer(sender, e);

        protected void OnAmountEditDefaultContainerSelected(object sender, RoutedEventArgs e) => Events.OnAmountEditDefaultContainerSelected(sender, e);

        protected void OnAmountEditPredefinedWeightSelected(object sender, RoutedEventArgs e) => Events.OnAmountEditPredefinedWeightSelected(sender, e);

        protected void OnPrintBarcodeLabelClick(object sender, RoutedEventArgs e) => Events.OnPrintBarcodeLabelClick(sender, e);

        protected void OnTimePayServiceTimeLimitEditOk(object sender, RoutedEventArgs e) => Events.OnTimePayServiceTimeLimitEditOk(sender, e);

        protected void OnTimePayServiceTimeLimitEditEffectiveTimeClick(object sender, RoutedEventArgs e) => Events.OnTimePayServiceTimeLimitEditEffectiveTimeClick(sender, e);

        /// <summary>
        /// The document handlers from here to OnSwitchInventoryMode cover forming, saving, sending,
        /// cancelling and editing items. Save and send-to-server are separate targets, so sending
        /// does not imply saving through this class.
        /// </summary>
        protected void OnFormNewDocument(object sender, RoutedEventArgs e) => Events.OnFormNewDocument(sender, e);

        protected void OnFindTargetCustomerForNewDocument(object sender, RoutedEventArgs e) => Events.OnFindTargetCustomerForNewDocument(sender, e);

        protected void OnDocumentSave(object sender, RoutedEventArgs e) => Events.OnDocumentSave(sender, e);

        protected void OnDocumentSendToServer(object sender, RoutedEventArgs e) => Events.OnDocumentSendToServer(sender, e);

        protected void OnDocumentCancel(object sender, RoutedEventArgs e) => Events.OnDocumentCancel(sender, e);

        protected void OnDocumentAmountEdit(object sender, RoutedEventArgs e) => Events.OnDocumentAmountEdit(sender, e);

        protected void OnDocumentSizeEdit(object sender, RoutedEventArgs e) => Events.OnDocumentSizeEdit(sender, e);

        protected void OnDocumentItemClick(object sender, RoutedEventArgs e) => Events.OnDocumentItemClick(sender, e);

        protected void OnDocumentItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) =>
            Events.OnDocumentItemMultipleSelectionAreaClick(sender, e);

        /// <summary>
        /// Increase and decrease of a document item amount have no shared counter or lower limit in
        /// this class.
        /// </summary>
        protected void OnDocumentItemAmountIncrease(object sender, RoutedEventArgs e) => Events.OnDocumentItemAmountIncrease(sender, e);

        protected void OnDocumentItemAmountDecrease(object sender, RoutedEventArgs e) => Events.OnDocumentItemAmountDecrease(sender, e);

        protected void OnDocumentItemEditMark(object sender, RoutedEventArgs e) => Events.OnDocumentItemEditMark(sender, e);

        protected void OnDocumentItemDelete(object sender, RoutedEventArgs e) => Events.OnDocumentItemDelete(sender, e);

        protected void OnDocumentRepeatPrint(object sender, RoutedEventArgs e) => Events.OnDocumentRepeatPrint(sender, e);

        protected void OnDocumentNavigateToAdditionalOperations(object sender, RoutedEventArgs e) =>
            Events.OnDocumentNavigateToAdditionalOperations(sender, e);

        protected void OnDocumentBlockUI(object sender, RoutedEventArgs e) => Events.OnDocumentBlockUI(sender, e);

        protected void OnSwitchInventoryMode(object sender, RoutedEventArgs e) => Events.OnSwitchInventoryMode(sender, e);

        /// <summary>
        /// The delivery handlers from here to OnDeliveryBeforeOrderItemDelete form the largest
        /// group. Each status step, confirm, send, delivered, close and their cancels, is its own
        /// forwarder, and no delivery state machine lives in this class.
        /// </summary>
        protected void OnDeliverySelectDate(object sender, RoutedEventArgs e) => Events.OnDeliverySelectDate(sender, e);

        protected void OnDeliverySelectTime(object sender, RoutedEventArgs e) => Events.OnDeliverySelectTime(sender, e);

        protected void OnDeliverySwitchToOrderDataEdit(object sender, RoutedEventArgs e) => Events.OnDeliverySwitchToOrderDataEdit(sender, e);

        protected void OnDeliverySwitchToDeliveryDataEdit(object sender, RoutedEventArgs e) => Events.OnDeliverySwitchToDeliveryDataEdit(sender, e);

        protected void OnDeliveriesListChangeDay(object sender, RoutedEventArgs e) => Events.OnDeliveriesListChangeDay(sender, e);

        protected void OnDeliveriesListPreviousDay(object sender, RoutedEventArgs e) => Events.OnDeliveriesListPreviousDay(sender, e);

        protected void OnDeliveriesListNextDay(object sender, RoutedEventArgs e) => Events.OnDeliveriesListNextDay(sender, e);

        protected void OnDeliveriesListChangePeriodStart(object sender, RoutedEventArgs e) => Events.OnDeliveriesListChangePeriodStart(sender, e);

        protected void OnDeliveriesListChangePeriodEnd(object sender, RoutedEventArgs e) => Events.OnDeliveriesListChangePeriodEnd(sender, e);

        protected void OnShowCourierDeliveries(object sender, RoutedEventArgs e) => Events.OnShowCourierDeliveries(sender, e);

        protected void OnShowSelfServiceDeliveries(object sender, RoutedEventArgs e) => Events.OnShowSelfServiceDeliveries(sender, e);

        /// <summary>
        /// OnShowCourierAndSelfServiceDeliveries is a third method, not a combination of the two
        /// above. Wiring both single filters does not reproduce it.
        /// </summary>
        protected void OnShowCourierAndSelfServiceDeliveries(object sender, RoutedEventArgs e) => Events.OnShowCourierAndSelfServiceDeliveries(sender, e);

        protected void OnShowOrderTypeSelectorPopup(object sender, RoutedEventArgs e) => Events.OnShowOrderTypeSelectorPopup(sender, e);

        protected void OnResetAllDeliveriesOrderTypes(object sender, RoutedEventArgs e) => Events.OnResetAllDeliveriesOrderTypes(sender, e);

        protected void OnDeliveryOrderTypeInFilterSelected(object sender, RoutedEventArgs e) => Events.OnDeliveryOrderTypeInFilterSelected(sender, e);

        protected void OnShowAllCourierDeliveries(object sender, RoutedEventArgs e) => Events.OnShowAllCourierDeliveries(sender, e);

        protected void OnShowAllSelfServiceDeliveries(object sender, RoutedEventArgs e) => Events.OnShowAllSelfServiceDeliveries(sender, e);

        protected void OnOpenDeliverySettings(object sender, RoutedEventArgs e) => Events.OnOpenDeliverySettings(sender, e);

        protected void OnChangeDeliveriesListFilter(object sender, RoutedEventArgs e) => Events.OnChangeDeliveriesListFilter(sender, e);

        protected void OnCreateCourierDelivery(object sender, RoutedEventArgs e) => Events.OnCreateCourierDelivery(sender, e);

        protected void OnCreateSelfServiceDelivery(object sender, RoutedEventArgs e) => Events.OnCreateSelfServiceDelivery(sender, e);

        protected void OnDeliveryApplyChanges(object sender, RoutedEventArgs e) => Events.OnDeliveryApplyChanges(sender, e);

        protected void OnDeliveryCancelChanges(object sender, RoutedEventArgs e) => Events.OnDeliveryCancelChanges(sender, e);

        protected void OnDeliveryEdit(object sender, RoutedEventArgs e) => Events.OnDeliveryEdit(sender, e);

        /// <summary>
        /// Editing a delivery from the courier screen reaches a different member than
        /// OnDeliveryEdit. The calling screen is identified by the method chosen.
        /// </summary>
        protected void OnDeliveryEditFromCourierScreen(object sender, RoutedEventArgs e) => Events.OnDeliveryEditFromCourierScreen(sender, e);

        protected void OnDeliverySwitchToAdditionalOperations(object sender, RoutedEventArgs e) => Events.OnDeliverySwitchToAdditionalOperations(sender, e);

        protected void OnDeliveryLockUI(object sender, RoutedEventArgs e) => Events.OnDeliveryLockUI(sender, e);

        protected void OnDeliverySelectCourier(object sender, RoutedEventArgs e) => Events.OnDeliverySelectCourier(sender, e);

        protected void OnDeliverySelectOrderType(object sender, RoutedEventArgs e) => Events.OnDeliverySelectOrderType(sender, e);

        protected void OnDeliverySelectMarketingSource(object sender, RoutedEventArgs e) => Events.OnDeliverySelectMarketingSource(sender, e);

        protected void OnDeliveryProblemClick(object sender, RoutedEventArgs e) => Events.OnDeliveryProblemClick(sender, e);

        protected void OnDeliveryOrderPrint(object sender, RoutedEventArgs e) => Events.OnDeliveryOrderPrint(sender, e);

        protected void OnDeliveryOrderCooked(object sender, RoutedEventArgs e) => Events.OnDeliveryOrderCooked(sender, e);

        protected void OnDeliveryOrderPacked(object sender, RoutedEventArgs e) => Events.OnDeliveryOrderPacked(sender, e);

        protected void OnDeliveryOrderItemGuestClick(object sender, RoutedEventArgs e) => Events.OnDeliveryOrderItemGuestClick(sender, e);

        protected void OnDeliveryPersonsCountClick(object sender, RoutedEventArgs e) => Events.OnDeliveryPersonsCountClick(sender, e);

        protected void OnDeliveryCallToCustomer(object sender, RoutedEventArgs e) => Events.OnDeliveryCallToCustomer(sender, e);

        protected void OnDeliveryCallToCourier(object sender, RoutedEventArgs e) => Events.OnDeliveryCallToCourier(sender, e);

        /// <summary>
        /// This class does not read e.Cancel after the OnBeforeCallAccept call or tie it to
        /// OnCallAccept. Only the code raising these events can act on that flag.
        /// </summary>
        protected void OnCallAccept(object sender, RoutedEventArgs e) => Events.OnCallAccept(sender, e);

        protected void OnCallHangUp(object sender, RoutedEventArgs e) => Events.OnCallHangUp(sender, e);

        /// <summary>
        /// Takes CancelEventArgs, so the receiver can set Cancel to stop the call from being
        /// accepted.
        /// </summary>
        protected void OnBeforeCallAccept(object sender, System.ComponentModel.CancelEventArgs e) => Events.OnBeforeCallAccept(sender, e);

        protected void OnPbxMicrophoneMute(object sender, RoutedEventArgs e) => Events.OnPbxMicrophoneMute(sender, e);

        protected void OnPbxMicrophoneUnmute(object sender, RoutedEventArgs e) => Events.OnPbxMicrophoneUnmute(sender, e);

        protected void OnDeliveryFastClose(object sender, RoutedEventArgs e) => Events.OnDeliveryFastClose(sender, e);

        protected void OnPerhapsCustomerEditingFinished(object sender, RoutedEventArgs e) => Events.OnPerhapsCustomerEditingFinished(sender, e);

        protected void OnExpandTapiPhones(object sender, RoutedEventArgs e) => Events.OnExpandTapiPhones(sender, e);

        /// <summary>
        /// OnTapiCallAccept is separate from OnCallAccept above. Accepting a call reaches different
        /// code depending on which handler the control names.
        /// </summary>
        protected void OnTapiCallAccept(object sender, RoutedEventArgs e) => Events.OnTapiCallAccept(sender, e);

        protected void OnPrintDeliveryBill(object sender, RoutedEventArgs e) => Events.OnPrintDeliveryBill(sender, e);

        /// <summary>
        /// Confirm and unconfirm, send and cancel send, close and cancel close are inverse pairs
        /// with no guard here. A cancel without its forward step still reaches Events.
        /// </summary>
        protected void OnDeliveryConfirm(object sender, RoutedEventArgs e) => Events.OnDeliveryConfirm(sender, e);

        protected void OnDeliveryUnconfirm(object sender, RoutedEventArgs e) => Events.OnDeliveryUnconfirm(sender, e);

        protected void OnDeliverySend(object sender, RoutedEventArgs e) => Events.OnDeliverySend(sender, e);

        protected void OnDeliveryDelivered(object sender, RoutedEventArgs e) => Events.OnDeliveryDelivered(sender, e);

        protected void OnDeliveryNotDelivered(object sender, RoutedEventArgs e) => Events.OnDeliveryNotDelivered(sender, e);

        protected void OnDeliveryClose(object sender, RoutedEventArgs e) => Events.OnDeliveryClose(sender, e);

        protected void OnDeliveryCancelClose(object sender, RoutedEventArgs e) => Events.OnDeliveryCancelClose(sender, e);

        protected void OnDeliveryCancelSend(object sender, RoutedEventArgs e) => Events.OnDeliveryCancelSend(sender, e);

        /// <summary>
        /// OnDeliveryCancel and OnDeliveryCancelWithoutConfirm, on the next line, differ only in
        /// target. Any confirmation step belongs to whichever Events member is reached.
        /// </summary>
        protected void OnDeliveryCancel(object sender, RoutedEventArgs e) => Events.OnDeliveryCancel(sender, e);

        protected void OnDeliveryCancelWithoutConfirm(object sender, RoutedEventArgs e) => Events.OnDeliveryCancelWithoutConfirm(sender, e);

        protected void OnDeliverySelectRegion(object sender, RoutedEventArgs e) => Events.OnDeliverySelectRegion(sender, e);

        protected void OnDeliveryBeforeOrderItemDelete(object sender, RoutedEventArgs e) => Events.OnDeliveryBeforeOrderItemDelete(sender, e);

        /// <summary>
        /// The card handlers from here to OnBraratroCard5ChangeKeyboard keep their names exactly as
        /// spelled. XAML and Events must use the same spelling for the wiring to compile.
        /// </summary>
        protected void OnBraratroCard51AuthOk(object sender, RoutedEventArgs e) => Events.OnBraratroCard51AuthOk(sender, e);

        protected void OnBraratroCard51StartAuthByPhotoDiscounts(object sender, RoutedEventArgs e) => Events.OnBraratroCard51StartAuthByPhotoDiscounts(sender, e);

        protected void OnBraratroCard51StartAuthByPhotoGuestCard(object sender, RoutedEventArgs e) => Events.OnBraratroCard51StartAuthByPhotoGuestCard(sender, e);

        protected void OnBraratroCard51AuthByPhotoTakePhoto(object sender, RoutedEventArgs e) => Events.OnBraratroCard51AuthByPhotoTakePhoto(sender, e);

        protected void OnBraratroCard51AuthByPhotoOk(object sender, RoutedEventArgs e) => Events.OnBraratroCard51AuthByPhotoOk(sender, e);

        protected void OnBraratroCard51PaymentSetExactSum(object sender, RoutedEventArgs e) => Events.OnBraratroCard51PaymentSetExactSum(sender, e);

        protected void OnBraratroCard5ActivateCertificate(object sender, RoutedEventArgs e) => Events.OnBraratroCard5ActivateCertificate(sender, e);

        protected void OnBraratroCard5SetCetificateGuest(object sender, RoutedEventArgs e) => Events.OnBraratroCard5SetCetificateGuest(sender, e);

        protected void OnBraratroCard5BindCertificateOk(object sender, RoutedEventArgs e) => Events.OnBraratroCard5BindCertificateOk(sender, e);

        protected void OnBraratroCard5SendVerificationCode(object sender, RoutedEventArgs e) => Events.OnBraratroCard5SendVerificationCode(sender, e);

        protected void OnBraratroCard5Verify(object sender, RoutedEventArgs e) => Events.OnBraratroCard5Verify(sender, e);

        protected void OnBraratroCard5ChangeKeyboard(object sender, RoutedEventArgs e) => Events.OnBraratroCard5ChangeKeyboard(sender, e);

        protected void OnControlInsideTemplateCreated(object sender, RoutedEventArgs e) => Events.OnControlInsideTemplateCreated(sender, e);

        /// <summary>
        /// Run, stop, record, overlay toggle and enter-and-run are independent forwarders. Nothing
        /// here checks that a script is running before stop is called.
        /// </summary>
        protected void OnPowerShellRunScript(object sender, RoutedEventArgs e) => Events.OnPowerShellRunScript(sender, e);

        protected void OnPowerShellStopScript(object sender, RoutedEventArgs e) => Events.OnPowerShellStopScript(sender, e);

        protected void OnPowerShellRecordScript(object sender, RoutedEventArgs e) => Events.OnPowerShellRecordScript(sender, e);

        protected void OnPowerShellToggleOverlay(object sender, RoutedEventArgs e) => Events.OnPowerShellToggleOverlay(sender, e);

        protected void OnPowerShellEnterScriptAndRun(object sender, RoutedEventArgs e) => Events.OnPowerShellEnterScriptAndRun(sender, e);

        /// <summary>
        /// OnPrintCashMemo differs from OnPrintCashMemoClick further up, which forwards to a
        /// different Events member.
        /// </summary>
        protected void OnPrintCashMemo(object sender, RoutedEventArgs e) => Events.OnPrintCashMemo(sender, e);

        protected void OnPrintVatInvoice(object sender, RoutedEventArgs e) => Events.OnPrintVatInvoice(sender, e);

        /// <summary>
        /// Full and partial storno are separate targets. The portion to reverse is not passed by
        /// this class.
        /// </summary>
        protected void OnOrderStorno(object sender, RoutedEventArgs e) => Events.OnOrderStorno(sender, e);

        protected void OnPartialOrderStorno(object sender, RoutedEventArgs e) => Events.OnPartialOrderStorno(sender, e);

        protected void OnDeleteClosedOrder(object sender, RoutedEventArgs e) => Events.OnDeleteClosedOrder(sender, e);

        protected void OnPrintClosedSessionOrderVatInvoice(object sender, RoutedEventArgs e) => Events.OnPrintClosedSessionOrderVatInvoice(sender, e);

        protected void OnChangePaymentType(object sender, RoutedEventArgs e) => Events.OnChangePaymentType(sender, e);

        protected void OnDonateClosedOrder(object sender, RoutedEventArgs e) => Events.OnDonateClosedOrder(sender, e);

        protected void OnShowReceiptIssuingMethod(object sender, RoutedEventArgs e) => Events.OnShowReceiptIssuingMethod(sender, e);

        protected void OnOrganizationDetailsEditForClosedOrderDetailsClick(object sender, RoutedEventArgs e) =>
            Events.OnOrganizationDetailsEditForClosedOrderDetailsClick(sender, e);

        protected void OnReturnPayment(object sender, RoutedEventArgs e) => Events.OnReturnPayment(sender, e);

        protected void OnGoToAdditionalOperationsFromPaymentPage(object sender, RoutedEventArgs e) => Events.OnGoToAdditionalOperationsFromPaymentPage(sender, e);

        protected void OnLockUIFromPaymentPage(object sender, RoutedEventArgs e) => Events.OnLockUIFromPaymentPage(sender, e);

        protected void OnGoToOrder(object sender, RoutedEventArgs e) => Events.OnGoToOrder(sender, e);

        protected void OnGoBackFromPaymentPage(object sender, RoutedEventArgs e) => Events.OnGoBackFromPaymentPage(sender, e);

        protected void OnGoToOrdersFromPaymentPage(object sender, RoutedEventArgs e) => Events.OnGoToOrdersFromPaymentPage(sender, e);

        protected void OnPrintFiscalChequeBeforePayment(object sender, RoutedEventArgs e) => Events.OnPrintFiscalChequeBeforePayment(sender, e);

        /// <summary>
        /// Pay, split pay, prepay and donate are four payment entry points. Each is fixed by wiring
        /// rather than by a mode value in e.
        /// </summary>
        protected void OnPay(object sender, RoutedEventArgs e) => Events.OnPay(sender, e);

        protected void OnSplitPay(object sender, RoutedEventArgs e) => Events.OnSplitPay(sender, e);

        protected void OnPrepay(object sender, RoutedEventArgs e) => Events.OnPrepay(sender, e);

        protected void OnDonate(object sender, RoutedEventArgs e) => Events.OnDonate(sender, e);

        protected void OnSendCheque(object sender, RoutedEventArgs e) => Events.OnSendCheque(sender, e);

        protected void OnExactSum(object sender, RoutedEventArgs e) => Events.OnExactSum(sender, e);

        /// <summary>
        /// Delete, edit and select of a payment item carry no item index here. The item has to come
        /// from sender or e.
        /// </summary>
        protected void OnPaymentItemDelete(object sender, RoutedEventArgs e) => Events.OnPaymentItemDelete(sender, e);

        protected void OnPaymentItemEdit(object sender, RoutedEventArgs e) => Events.OnPaymentItemEdit(sender, e);

        protected void OnPaymentItemSelect(object sender, RoutedEventArgs e) => Events.OnPaymentItemSelect(sender, e);

        protected void OnPaymentTypeSelected(object sender, RoutedEventArgs e) => Events.OnPaymentTypeSelected(sender, e);

        protected void OnSplitByDishItemSelected(object sender, RoutedEventArgs e) => Events.OnSplitByDishItemSelected(sender, e);

        protected void OnSplitByPriceItemSelected(object sender, RoutedEventArgs e) => Events.OnSplitByPriceItemSelected(sender, e);

        protected void OnGuestChangePriceAmount(object sender, RoutedEventArgs e) => Events.OnGuestChangePriceAmount(sender, e);

        /// <summary>
        /// Whole-order, by-dish and by-price split modes are three fixed methods. The item-selected
        /// handlers above pair with the by-dish and by-price modes only by name.
        /// </summary>
        protected void OnPaymentSplitModeWholeOrderSelected(object sender, RoutedEventArgs e) => Events.OnPaymentSplitModeWholeOrderSelected(sender, e);

        protected void OnPaymentSplitModeByDishSelected(object sender, RoutedEventArgs e) => Events.OnPaymentSplitModeByDishSelected(sender, e);

        protected void OnPaymentSplitModeByPriceSelected(object sender, RoutedEventArgs e) => Events.OnPaymentSplitModeByPriceSelected(sender, e);

        protected void OnPluginButtonClick(object sender, RoutedEventArgs e) => Events.OnPluginButtonClick(sender, e);

        /// <summary>
        /// The bool result in the args is how the receiver reports back to the raiser. The
        /// barcode-scanned handlers below use the same pattern.
        /// </summary>
        protected void OnBarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e) => Events.OnBarcodeReceived(sender, e);

        /// <summary>
        /// Same EventArgsWithResult&lt;IBarcode, bool&gt; signature as OnBarcodeReceived. A
        /// RoutedEventHandler event cannot be wired to it, only events whose args are of that type
        /// or derived from it.
        /// </summary>
        protected void OnPluginBarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e) => Events.OnPluginBarcodeReceived(sender, e);

        /// <summary>
        /// Each mark kind has its own forwarder, so the raiser decides the mark kind by which
        /// method it calls. This class does not inspect the barcode itself.
        /// </summary>
        protected void OnEgaisMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e) => Events.OnEgaisMarkBarcodeScanned(sender, e);

        protected void OnEgaisMarkNewFormatBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e) => Events.OnEgaisMarkNewFormatBarcodeScanned(sender, e);

        protected void OnTobaccoMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e) => Events.OnTobaccoMarkBarcodeScanned(sender, e);

        protected void OnUkraineMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e) => Events.OnUkraineMarkBarcodeScanned(sender, e);

        protected void OnBelarusMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e) => Events.OnBelarusMarkBarcodeScanned(sender, e);

        /// <summary>
        /// Packaging amount plus and minus have no bounds in this class, and
        /// OnCanChangePackagingAmount below is a separate method they do not consult.
        /// </summary>
        protected void OnMarkPackagingAmountPlus(object sender, RoutedEventArgs e) => Events.OnMarkPackagingAmountPlus(sender, e);

        protected void OnMarkPackagingAmountMinus(object sender, RoutedEventArgs e) => Events.OnMarkPackagingAmountMinus(sender, e);

        protected void OnMarkInfoClear(object sender, RoutedEventArgs e) => Events.OnMarkInfoClear(sender, e);

        protected void OnSetMarkManually(object sender, RoutedEventArgs e) => Events.OnSetMarkManually(sender, e);

        protected void OnSkipMarkScan(object sender, RoutedEventArgs e) => Events.OnSkipMarkScan(sender, e);

        /// <summary>
        /// Returns void despite the question-like name. Any answer has to travel back through e or
        /// through state outside this method.
        /// </summary>
        protected void OnCanChangePackagingAmount(object sender, RoutedEventArgs e) => Events.OnCanChangePackagingAmount(sender, e);

        protected void OnFrontStatusCopyToClipboard(object sender, RoutedEventArgs e) => Events.OnFrontStatusCopyToClipboard(sender, e);

        protected void OnEmergencySessionClose(object sender, RoutedEventArgs e) => Events.OnEmergencySessionClose(sender, e);

        protected void OnRefreshManualLocksResetTerminalsList(object sender, RoutedEventArgs e) => Events.OnRefreshManualLocksResetTerminalsList(sender, e);

        protected void OnResetTerminalLocks(object sender, RoutedEventArgs e) => Events.OnResetTerminalLocks(sender, e);

        /// <summary>
        /// The open and close cafe session wizard handlers, forward, back, print, finish and
        /// cancel, hold no step state here. The close wizard's go-to handlers for orders, debts and
        /// deliveries each reach their own member.
        /// </summary>
        protected void OnOpenCafeSessionForward(object sender, RoutedEventArgs e) => Events.OnOpenCafeSessionForward(sender, e);

        protected void OnOpenCafeSessionBack(object sender, RoutedEventArgs e) => Events.OnOpenCafeSessionBack(sender, e);

        protected void OnOpenCafeSessionRepeatPrint(object sender, RoutedEventArgs e) => Events.OnOpenCafeSessionRepeatPrint(sender, e);

        protected void OnOpenCafeSessionFinish(object sender, RoutedEventArgs e) => Events.OnOpenCafeSessionFinish(sender, e);

        protected void OnCloseCafeSessionCancel(object sender, RoutedEventArgs e) => Events.OnCloseCafeSessionCancel(sender, e);

        protected void OnCloseCafeSessionForward(object sender, RoutedEventArgs e) => Events.OnCloseCafeSessionForward(sender, e);

        protected void OnCloseCafeSessionBack(object sender, RoutedEventArgs e) => Events.OnCloseCafeSessionBack(sender, e);

        protected void OnCloseCafeSessionPrint(object sender, RoutedEventArgs e) => Events.OnCloseCafeSessionPrint(sender, e);

        protected void OnCloseCafeSessionGoToOrders(object sender, RoutedEventArgs e) => Events.OnCloseCafeSessionGoToOrders(sender, e);

        protected void OnCloseCafeSessionGoToDebts(object sender, RoutedEventArgs e) => Events.OnCloseCafeSessionGoToDebts(sender, e);

        protected void OnCloseCafeSessionGoToDeliveries(object sender, RoutedEventArgs e) => Events.OnCloseCafeSessionGoToDeliveries(sender, e);

        protected void OnCloseCafeSessionPersonalSessionClick(object sender, RoutedEventArgs e) => Events.OnCloseCafeSessionPersonalSessionClick(sender, e);

        /// <summary>
        /// The product search handlers from here to OnGoToBarcodeEditor cover OK, product click,
        /// holds, filters, new item and simple or advanced mode. Switching search mode is done by
        /// two methods rather than a toggle.
        /// </summary>
        protected void OnProductSearchOk(object sender, RoutedEventArgs e) => Events.OnProductSearchOk(sender, e);

        protected void OnProductSearchProductClick(object sender, RoutedEventArgs e) => Events.OnProductSearchProductClick(sender, e);

        protected void OnProductSearchMouseHold(object sender, RoutedEventArgs e) => Events.OnProductSearchMouseHold(sender, e);

        protected void OnProductSearchTouchHold(object sender, RoutedEventArgs e) => Events.OnProductSearchTouchHold(sender, e);

        protected void OnProductSearchAllFilters(object sender, RoutedEventArgs e) => Events.OnProductSearchAllFilters(sender, e);

        protected void OnCreateNewItem(object sender, RoutedEventArgs e) => Events.OnCreateNewItem(sender, e);

        protected void OnSwitchToSimpleProductSearch(object sender, RoutedEventArgs e) => Events.OnSwitchToSimpleProductSearch(sender, e);

        protected void OnSwitchToAdvancedProductSearch(object sender, RoutedEventArgs e) => Events.OnSwitchToAdvancedProductSearch(sender, e);

        protected void OnGoToBarcodeEditor(object sender, RoutedEventArgs e) => Events.OnGoToBarcodeEditor(sender, e);

        /// <summary>
        /// OnRemoveFromStopList differs from the popup's
        /// OnStopListProductAmountEditPopupRemoveFromStopList further down. The two remove paths
        /// reach different Events members.
        /// </summary>
        protected void OnRemoveFromStopList(object sender, RoutedEventArgs e) => Events.OnRemoveFromStopList(sender, e);

        protected void OnPrintStopList(object sender, RoutedEventArgs e) => Events.OnPrintStopList(sender, e);

        protected void OnShowStopListSettingstPopup(object sender, RoutedEventArgs e) => Events.OnShowStopListSettingstPopup(sender, e);

        protected void OnInputDiscountCardNumber(object sender, RoutedEventArgs e) => Events.OnInputDiscountCardNumber(sender, e);

        protected void OnLockUIFromWaitingToCourierDeliveriesScreen(object sender, RoutedEventArgs e) => Events.OnLockUIFromWaitingToCourierDeliveriesScreen(sender, e);

        protected void OnPastOrderCashMemoChequePrint(object sender, RoutedEventArgs e) => Events.OnPastOrderCashMemoChequePrint(sender, e);

        protected void OnSearchAnotherPastOrder(object sender, RoutedEventArgs e) => Events.OnSearchAnotherPastOrder(sender, e);

        protected void OnPastOrderReturn(object sender, RoutedEventArgs e) => Events.OnPastOrderReturn(sender, e);

        protected void OnPastOrderSelected(object sender, RoutedEventArgs e) => Events.OnPastOrderSelected(sender, e);

        protected void OnPastOrderFiscalChequeNumberSelected(object sender, RoutedEventArgs e) => Events.OnPastOrderFiscalChequeNumberSelected(sender, e);

        /// <summary>
        /// Add and remove in the stop-list amount popup are separate targets, and OnClearStopList
        /// is a third. Clearing is not built from repeated removes in this class.
        /// </summary>
        protected void OnStopListProductAmountEditPopupAddToStopList(object sender, RoutedEventArgs e) => Events.OnStopListProductAmountEditPopupAddToStopList(sender, e);

        protected void OnStopListProductAmountEditPopupRemoveFromStopList(object sender, RoutedEventArgs e) =>
            Events.OnStopListProductAmountEditPopupRemoveFromStopList(sender, e);

        protected void OnClearStopList(object sender, RoutedEventArgs e) => Events.OnClearStopList(sender, e);

        /// <summary>
        /// Next and previous size step through sizes kept outside this class, and no wrap-around or
        /// end check happens here.
        /// </summary>
        protected void OnStopListNextSize(object sender, RoutedEventArgs e) => Events.OnStopListNextSize(sender, e);

        protected void OnStopListPreviousSize(object sender, RoutedEventArgs e) => Events.OnStopListPreviousSize(sender, e);

        protected void OnSearchItemEditButtonClick(object sender, RoutedEventArgs e) => Events.OnSearchItemEditButtonClick(sender, e);

        protected void OnPrintDeliveryStickersForRegularOrderAmount(object sender, RoutedEventArgs e) =>
            Events.OnPrintDeliveryStickersForRegularOrderAmount(sender, e);

        protected void OnAddDeliveryDefaultGuest(object sender, RoutedEventArgs e) => Events.OnAddDeliveryDefaultGuest(sender, e);

        protected void OnCloseInputDiscountCardNumber(object sender, RoutedEventArgs e) => Events.OnCloseInputDiscountCardNumber(sender, e);

        protected void OnSearchCustomerDiscountCard(object sender, RoutedEventArgs e) => Events.OnSearchCustomerDiscountCard(sender, e);

        protected void OnNewCustomerDiscountCard(object sender, RoutedEventArgs e) => Events.OnNewCustomerDiscountCard(sender, e);

        protected void OnShowCustomerInfo(object sender, RoutedEventArgs e) => Events.OnShowCustomerInfo(sender, e);

        protected void OnSplitProductEqualParts(object sender, RoutedEventArgs e) => Events.OnSplitProductEqualParts(sender, e);

        protected void OnSplitProductUnequalParts(object sender, RoutedEventArgs e) => Events.OnSplitProductUnequalParts(sender, e);

        protected void OnUnbindCustomer(object sender, RoutedEventArgs e) => Events.OnUnbindCustomer(sender, e);

        protected void OnBraratroCardViewOk(object sender, RoutedEventArgs e) => Events.OnBraratroCardViewOk(sender, e);

        /// <summary>
        /// Set value, plus one and minus one for the early processing amount share no stored amount
        /// in this class.
        /// </summary>
        protected void OnEarlyProcessingAmountSetValue(object sender, RoutedEventArgs e) => Events.OnEarlyProcessingAmountSetValue(sender, e);

        protected void OnEarlyProcessingAmountPlusOne(object sender, RoutedEventArgs e) => Events.OnEarlyProcessingAmountPlusOne(sender, e);

        protected void OnEarlyProcessingAmountMinusOne(object sender, RoutedEventArgs e) => Events.OnEarlyProcessingAmountMinusOne(sender, e);

        /// <summary>
        /// The status is fixed per method: idle, processing stages 1 to 4, processed and served
        /// each have their own forwarder. Supporting another stage means adding a method here, not
        /// passing a number.
        /// </summary>
        protected void OnSaveKitchenProductIdleStatus(object sender, RoutedEventArgs e) => Events.OnSaveKitchenProductIdleStatus(sender, e);

        protected void OnSaveKitchenProductProcessing1Status(object sender, RoutedEventArgs e) => Events.OnSaveKitchenProductProcessing1Status(sender, e);

        protected void OnSaveKitchenProductProcessing2Status(object sender, RoutedEventArgs e) => Events.OnSaveKitchenProductProcessing2Status(sender, e);

        protected void OnSaveKitchenProductProcessing3Status(object sender, RoutedEventArgs e) => Events.OnSaveKitchenProductProcessing3Status(sender, e);

        protected void OnSaveKitchenProductProcessing4Status(object sender, RoutedEventArgs e) => Events.OnSaveKitchenProductProcessing4Status(sender, e);

        protected void OnSaveKitchenProductProcessedStatus(object sender, RoutedEventArgs e) => Events.OnSaveKitchenProductProcessedStatus(sender, e);

        protected void OnSaveKitchenProductServedStatus(object sender, RoutedEventArgs e) => Events.OnSaveKitchenProductServedStatus(sender, e);

        protected void OnShowProductAssemblyChart(object sender, RoutedEventArgs e) => Events.OnShowProductAssemblyChart(sender, e);

        protected void OnShowKitchenFutureOrdersItemsPopup(object sender, RoutedEventArgs e) => Events.OnShowKitchenFutureOrdersItemsPopup(sender, e);

        protected void OnShowKitchenProductsFilterEditPopup(object sender, RoutedEventArgs e) => Events.OnShowKitchenProductsFilterEditPopup(sender, e);

        protected void OnShowKitchenProductActionsPopup(object sender, RoutedEventArgs e) => Events.OnShowKitchenProductActionsPopup(sender, e);

        /// <summary>
        /// Click and mouse-up variants exist for kitchen items and item amounts. Wiring one does
        /// not trigger the other, so a control may need both.
        /// </summary>
        protected void OnKitchenProductItemClick(object sender, RoutedEventArgs e) => Events.OnKitchenProductItemClick(sender, e);

        protected void OnKitchenProductsByStatusItemClick(object sender, RoutedEventArgs e) => Events.OnKitchenProductsByStatusItemClick(sender, e);

        protected void OnKitchenProductItemMouseUp(object sender, RoutedEventArgs e) => Events.OnKitchenProductItemMouseUp(sender, e);

        protected void OnKitchenProductItemAmountClick(object sender, RoutedEventArgs e) => Events.OnKitchenProductItemAmountClick(sender, e);

        protected void OnKitchenProductItemAmountMouseUp(object sender, RoutedEventArgs e) => Events.OnKitchenProductItemAmountMouseUp(sender, e);

        protected void OnKitchenCourseItemClick(object sender, RoutedEventArgs e) => Events.OnKitchenCourseItemClick(sender, e);

        protected void OnResetKitchenDisplayScrollPosition(object sender, RoutedEventArgs e) => Events.OnResetKitchenDisplayScrollPosition(sender, e);

        /// <summary>
        /// Scrolling down and up on the products screen, and the reset handler above, keep no
        /// scroll offset in this class.
        /// </summary>
        protected void OnScrollDownOnProductsByProductsScreen(object sender, RoutedEventArgs e) => Events.OnScrollDownOnProductsByProductsScreen(sender, e);

        protected void OnScrollUpOnProductsByProductsScreen(object sender, RoutedEventArgs e) => Events.OnScrollUpOnProductsByProductsScreen(sender, e);

        /// <summary>
        /// The three kitchen screens, by order, by serve and by products, are selected by separate
        /// methods rather than a screen parameter.
        /// </summary>
        protected void OnShowKitchenProductsByOrderScreen(object sender, RoutedEventArgs e) => Events.OnShowKitchenProductsByOrderScreen(sender, e);

        protected void OnShowKitchenProductsByServeScreen(object sender, RoutedEventArgs e) => Events.OnShowKitchenProductsByServeScreen(sender, e);

        protected void OnShowKitchenProductsByProductsScreen(object sender, RoutedEventArgs e) => Events.OnShowKitchenProductsByProductsScreen(sender, e);

        protected void OnShowKitchenItemsGroupActionsPopup(object sender, RoutedEventArgs e) => Events.OnShowKitchenItemsGroupActionsPopup(sender, e);

        protected void OnShowKitchenDeliveryCommentMessageBoxPopup(object sender, RoutedEventArgs e) => Events.OnShowKitchenDeliveryCommentMessageBoxPopup(sender, e);

        protected void OnKitchenItemsGroupHeaderMouseUp(object sender, RoutedEventArgs e) => Events.OnKitchenItemsGroupHeaderMouseUp(sender, e);

        protected void OnSetDishForKitchenProductCounter(object sender, RoutedEventArgs e) => Events.OnSetDishForKitchenProductCounter(sender, e);

        /// <summary>
        /// The focus and select-all handlers for sections, regular statuses and recall statuses
        /// mirror each other. The filter they edit is saved only through
        /// OnSaveKitchenProductsFilter.
        /// </summary>
        protected void OnFocusSelectedSection(object sender, RoutedEventArgs e) => Events.OnFocusSelectedSection(sender, e);

        protected void OnFocusSelectedRegularStatus(object sender, RoutedEventArgs e) => Events.OnFocusSelectedRegularStatus(sender, e);

        protected void OnFocusSelectedRecallStatus(object sender, RoutedEventArgs e) => Events.OnFocusSelectedRecallStatus(sender, e);

        protected void OnSelectAllSections(object sender, RoutedEventArgs e) => Events.OnSelectAllSections(sender, e);

        protected void OnSelectAllRegularStatuses(object sender, RoutedEventArgs e) => Events.OnSelectAllRegularStatuses(sender, e);

        protected void OnSelectAllRecallStatuses(object sender, RoutedEventArgs e) => Events.OnSelectAllRecallStatuses(sender, e);

        protected void OnSaveKitchenProductsFilter(object sender, RoutedEventArgs e) => Events.OnSaveKitchenProductsFilter(sender, e);

        /// <summary>
        /// Change, increment and decrement of the notification duration carry no step or limits
        /// here.
        /// </summary>
        protected void OnChangeNotificationDuration(object sender, RoutedEventArgs e) => Events.OnChangeNotificationDuration(sender, e);

        protected void OnIncrementNotificationDuration(object sender, RoutedEventArgs e) => Events.OnIncrementNotificationDuration(sender, e);

        protected void OnDecrementNotificationDuration(object sender, RoutedEventArgs e) => Events.OnDecrementNotificationDuration(sender, e);

        protected void OnSelectProductAndShowAsemblyChart(object sender, RoutedEventArgs e) => Events.OnSelectProductAndShowAsemblyChart(sender, e);

        protected void OnCloseAsemblyChartPopup(object sender, RoutedEventArgs e) => Events.OnCloseAsemblyChartPopup(sender, e);

        protected void OnOpenOrderSelected(object sender, RoutedEventArgs e) => Events.OnOpenOrderSelected(sender, e);

        /// <summary>
        /// Suspend and resume of the client-card order search have no counter in this class. Nested
        /// suspends are not tracked here.
        /// </summary>
        protected void OnSuspendClientCardBoundOrderSearch(object sender, RoutedEventArgs e) => Events.OnSuspendClientCardBoundOrderSearch(sender, e);

        protected void OnResumeClientCardBoundOrderSearch(object sender, RoutedEventArgs e) => Events.OnResumeClientCardBoundOrderSearch(sender, e);

        protected void OnEnterConnectionCode(object sender, RoutedEventArgs e) => Events.OnEnterConnectionCode(sender, e);

        protected void OnCustomerEditCardTypeSelect(object sender, RoutedEventArgs e) => Events.OnCustomerEditCardTypeSelect(sender, e);

        protected void OnCustomerEditPriceCategorySelect(object sender, RoutedEventArgs e) => Events.OnCustomerEditPriceCategorySelect(sender, e);

        protected void OnSaveCustomerAndContinue(object sender, RoutedEventArgs e) => Events.OnSaveCustomerAndContinue(sender, e);

        /// <summary>
        /// Cancel, OK and delete for the product comment edit are three distinct outcomes, and the
        /// open-price edit below has only cancel and OK.
        /// </summary>
        protected void OnProductCommentEditCancel(object sender, RoutedEventArgs e) => Events.OnProductCommentEditCancel(sender, e);

        protected void OnProductCommentEditOk(object sender, RoutedEventArgs e) => Events.OnProductCommentEditOk(sender, e);

        protected void OnProductCommentEditDelete(object sender, RoutedEventArgs e) => Events.OnProductCommentEditDelete(sender, e);

        protected void OnProductOpenPriceEditCancel(object sender, RoutedEventArgs e) => Events.OnProductOpenPriceEditCancel(sender, e);

        protected void OnProductOpenPriceEditOk(object sender, RoutedEventArgs e) => Events.OnProductOpenPriceEditOk(sender, e);

        protected void OnDebtClick(object sender, RoutedEventArgs e) => Events.OnDebtClick(sender, e);

        protected void OnUpdateDebtsClick(object sender, RoutedEventArgs e) => Events.OnUpdateDebtsClick(sender, e);

        /// <summary>
        /// OnCouponEditDelete and OnRemoveCoupon reach different Events members. Removing a coupon
        /// from the list and deleting it in the edit view are separate paths.
        /// </summary>
        protected void OnCouponEditOk(object sender, RoutedEventArgs e) => Events.OnCouponEditOk(sender, e);

        protected void OnAddCoupon(object sender, RoutedEventArgs e) => Events.OnAddCoupon(sender, e);

        protected void OnRemoveCoupon(object sender, RoutedEventArgs e) => Events.OnRemoveCoupon(sender, e);

        protected void OnCouponEditDelete(object sender, RoutedEventArgs e) => Events.OnCouponEditDelete(sender, e);

        protected void OnEditCustomerReferrer(object sender, RoutedEventArgs e) => Events.OnEditCustomerReferrer(sender, e);

        protected void OnEditCustomerReferrerOk(object sender, RoutedEventArgs e) => Events.OnEditCustomerReferrerOk(sender, e);

        protected void OnEditCustomerReferrerDelete(object sender, RoutedEventArgs e) => Events.OnEditCustomerReferrerDelete(sender, e);

        /// <summary>
        /// The three payment-mode options, split, don't split and cancel, each reach their own
        /// Events member. None passes a choice value, so a fourth option needs another forwarder.
        /// </summary>
        protected void OnMultiCashRegistersPaymentModeSelection_ShouldSplit(object sender, RoutedEventArgs e) => Events.OnMultiCashRegistersPaymentModeSelection_ShouldSplit(sender, e);

        protected void OnMultiCashRegistersPaymentModeSelection_DontSplit(object sender, RoutedEventArgs e) => Events.OnMultiCashRegistersPaymentModeSelection_DontSplit(sender, e);

        protected void OnMultiCashRegistersPaymentModeSelection_Cancel(object sender, RoutedEventArgs e) => Events.OnMultiCashRegistersPaymentModeSelection_Cancel(sender, e);

        protected void OnPreliminaryPaymentClick(object sender, RoutedEventArgs e) => Events.OnPreliminaryPaymentClick(sender, e);

        protected void OnShowEmergencyPreliminaryPayment(object sender, RoutedEventArgs e) => Events.OnShowEmergencyPreliminaryPayment(sender, e);

        protected void OnApplicationLoadingCancel(object sender, RoutedEventArgs e) => Events.OnApplicationLoadingCancel(sender, e);

        protected void OnCashServerStarted(object sender, RoutedEventArgs e) => Events.OnCashServerStarted(sender, e);

        /// <summary>
        /// Reader device handlers come in pairs such as OnReaderDeviceSaveClick and
        /// OnReaderDeviceSave, and OnReaderDeviceRemoveClick and OnReaderDeviceRemove. Each name
        /// reaches a different Events member, so wiring must pick the intended one of each pair.
        /// </summary>
        protected void OnReaderDeviceAddAutomatically(object sender, RoutedEventArgs e) => Events.OnReaderDeviceAddAutomatically(sender, e);

        protected void OnReaderDeviceAddManually(object sender, RoutedEventArgs e) => Events.OnReaderDeviceAddManually(sender, e);

        protected void OnReaderDeviceEdit(object sender, RoutedEventArgs e) => Events.OnReaderDeviceEdit(sender, e);

        protected void OnReaderDeviceSaveClick(object sender, RoutedEventArgs e) => Events.OnReaderDeviceSaveClick(sender, e);

        protected void OnReaderDeviceRemoveClick(object sender, RoutedEventArgs e) => Events.OnReaderDeviceRemoveClick(sender, e);

        protected void OnReaderDeviceSave(object sender, RoutedEventArgs e) => Events.OnReaderDeviceSave(sender, e);

        protected void OnReaderDeviceRemove(object sender, RoutedEventArgs e) => Events.OnReaderDeviceRemove(sender, e);

        protected void OnReaderDeviceSelectPosType(object sender, RoutedEventArgs e) => Events.OnReaderDeviceSelectPosType(sender, e);

        protected void OnReaderDeviceSelectKeyboardType(object sender, RoutedEventArgs e) => Events.OnReaderDeviceSelectKeyboardType(sender, e);

        protected void OnReaderDeviceSelectPosApplicationDevice(object sender, RoutedEventArgs e) => Events.OnReaderDeviceSelectPosApplicationDevice(sender, e);

        protected void OnReaderDeviceSelectKeyboardApplicationDevice(object sender, RoutedEventArgs e) => Events.OnReaderDeviceSelectKeyboardApplicationDevice(sender, e);

        protected void OnReaderDeviceSelectKeyboardCaseConversion(object sender, RoutedEventArgs e) => Events.OnReaderDeviceSelectKeyboardCaseConversion(sender, e);

        protected void OnRefreshCashDrawersList(object sender, RoutedEventArgs e) => Events.OnRefreshCashDrawersList(sender, e);

        /// <summary>
        /// Binding and unbinding a cash drawer to a user are independent calls. No binding state is
        /// kept in this class.
        /// </summary>
        protected void OnCashDrawerToUserBind(object sender, RoutedEventArgs e) => Events.OnCashDrawerToUserBind(sender, e);

        protected void OnCashDrawerToUserUnBind(object sender, RoutedEventArgs e) => Events.OnCashDrawerToUserUnBind(sender, e);

        protected void OnRecalculateCashDrawer(object sender, RoutedEventArgs e) => Events.OnRecalculateCashDrawer(sender, e);

        protected void OnPayOutCashDrawer(object sender, RoutedEventArgs e) => Events.OnPayOutCashDrawer(sender, e);

        /// <summary>
        /// Writing off all product stocks is its own target, separate from
        /// OnExecuteProductStockAction. Writing off all stocks does not loop over single actions
        /// here.
        /// </summary>
        protected void OnWriteoffAllProductStocks(object sender, RoutedEventArgs e) => Events.OnWriteoffAllProductStocks(sender, e);

        protected void OnShowProductStockActionsPopup(object sender, RoutedEventArgs e) => Events.OnShowProductStockActionsPopup(sender, e);

        protected void OnExecuteProductStockAction(object sender, RoutedEventArgs e) => Events.OnExecuteProductStockAction(sender, e);

        protected void OnProductStockActionUpdateWeight(object sender, RoutedEventArgs e) => Events.OnProductStockActionUpdateWeight(sender, e);

        protected void OnPrintPriceTicketClick(object sender, RoutedEventArgs e) => Events.OnPrintPriceTicketClick(sender, e);

        protected void OnStringSearchCancel(object sender, RoutedEventArgs e) => Events.OnStringSearchCancel(sender, e);

        protected void OnExtendedNumericViewOk(object sender, RoutedEventArgs e) => Events.OnExtendedNumericViewOk(sender, e);

        protected void OnKeyboardWindowViewOk(object sender, RoutedEventArgs e) => Events.OnKeyboardWindowViewOk(sender, e);

        /// <summary>
        /// The Egais handlers from here to OnEgaisIncomingInvoiceItemLockUI cover invoice listing,
        /// confirmation and item editing. Item save and cancel-changes are separate outcomes with
        /// no pending-change state held here.
        /// </summary>
        protected void OnEgaisMarkUnsealOperationsSave(object sender, RoutedEventArgs e) => Events.OnEgaisMarkUnsealOperationsSave(sender, e);

        protected void OnEgaisSelectedActionChanged(object sender, RoutedEventArgs e) => Events.OnEgaisSelectedActionChanged(sender, e);

        protected void OnEgaisSelectedOrganizationChanged(object sender, RoutedEventArgs e) => Events.OnEgaisSelectedOrganizationChanged(sender, e);

        protected void OnEgaisSelectedWriteoffTypeChanged(object sender, RoutedEventArgs e) => Events.OnEgaisSelectedWriteoffTypeChanged(sender, e);

        protected void OnEgaisInvoicesListRefresh(object sender, RoutedEventArgs e) => Events.OnEgaisInvoicesListRefresh(sender, e);

        protected void OnEgaisIncomingInvoiceEdit(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceEdit(sender, e);

        protected void OnEgaisIncomingInvoiceProblem(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceProblem(sender, e);

        protected void OnEgaisIncomingInvoiceConfirm(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceConfirm(sender, e);

        protected void OnEgaisIncomingInvoiceItemEdit(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceItemEdit(sender, e);

        protected void OnEgaisIncomingInvoiceItemMarkConfirmClear(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceItemMarkConfirmClear(sender, e);

        protected void OnEgaisIncomingInvoiceItemActualAmountEdit(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceItemActualAmountEdit(sender, e);

        protected void OnEgaisIncomingInvoiceItemSave(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceItemSave(sender, e);

        protected void OnEgaisIncomingInvoiceItemCancelChanges(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceItemCancelChanges(sender, e);

        protected void OnEgaisIncomingInvoiceItemSwitchToAdditionalOperations(object sender, RoutedEventArgs e) =>
            Events.OnEgaisIncomingInvoiceItemSwitchToAdditionalOperations(sender, e);

        protected void OnEgaisIncomingInvoiceItemLockUI(object sender, RoutedEventArgs e) => Events.OnEgaisIncomingInvoiceItemLockUI(sender, e);

        /// <summary>
        /// The correction cheque handlers select mode, tax system, type, operation, transfer type,
        /// tax rate, payment type and date, each through its own method. The selected values are
        /// stored elsewhere.
        /// </summary>
        protected void OnCorrectionChequeChangeMode(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeChangeMode(sender, e);

        protected void OnCorrectionChequeSelectTaxSystemType(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeSelectTaxSystemType(sender, e);

        protected void OnCorrectionChequeSelectType(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeSelectType(sender, e);

        protected void OnCorrectionChequeSelectOperation(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeSelectOperation(sender, e);

        protected void OnCorrectionChequeSelectTransferType(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeSelectTransferType(sender, e);

        protected void OnCorrectionChequeSelectTaxRate(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeSelectTaxRate(sender, e);

        protected void OnCorrectionChequeSelectPaymentType(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeSelectPaymentType(sender, e);

        protected void OnCorrectionChequeSelectDocumentDate(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeSelectDocumentDate(sender, e);

        protected void OnCorrectionChequePrint(object sender, RoutedEventArgs e) => Events.OnCorrectionChequePrint(sender, e);

        /// <summary>
        /// Each correction cheque sum, calculation, cash, electronic, prepay, postpay and
        /// consideration, is edited by a dedicated forwarder. A new sum kind needs a new method.
        /// </summary>
        protected void OnCorrectionChequeEditCalculationSum(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditCalculationSum(sender, e);

        protected void OnCorrectionChequeEditCashSum(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditCashSum(sender, e);

        protected void OnCorrectionChequeEditElectronicSum(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditElectronicSum(sender, e);

        protected void OnCorrectionChequeEditPrepaySum(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditPrepaySum(sender, e);

        protected void OnCorrectionChequeEditPostpaySum(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditPostpaySum(sender, e);

        protected void OnCorrectionChequeEditConsiderationSum(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditConsiderationSum(sender, e);

        /// <summary>
        /// One forwarder exists per tax rate, from no VAT through VAT 22 and its 22/122 form.
        /// Adding a rate requires a new method here, a matching Events member and XAML wiring.
        /// </summary>
        protected void OnCorrectionChequeEditTaxRateNoVat(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateNoVat(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat0(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat0(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat5(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat5(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat5To105(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat5To105(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat7(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat7(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat7To107(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat7To107(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat10(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat10(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat10To110(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat10To110(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat18(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat18(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat18To118(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat18To118(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat20(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat20(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat20To120(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat20To120(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat22(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat22(sender, e);

        protected void OnCorrectionChequeEditTaxRateVat22To122(object sender, RoutedEventArgs e) => Events.OnCorrectionChequeEditTaxRateVat22To122(sender, e);

        /// <summary>
        /// OnSelectPaymentType is distinct from OnCorrectionChequeSelectPaymentType above and from
        /// the prepay payment-type handlers. Each screen's chooser reaches its own member.
        /// </summary>
        protected void OnSelectPaymentType(object sender, RoutedEventArgs e) => Events.OnSelectPaymentType(sender, e);

        protected void OnPrintReturnCheque(object sender, RoutedEventArgs e) => Events.OnPrintReturnCheque(sender, e);

        /// <summary>
        /// The return-products handlers choose item parent, section, order type, taxation system
        /// and removal type separately. OnReturnProductsCancelChanges discards through its own
        /// target.
        /// </summary>
        protected void OnReturnProductsChangeItemParent(object sender, RoutedEventArgs e) => Events.OnReturnProductsChangeItemParent(sender, e);

        protected void OnReturnProductsAdditionalOperations(object sender, RoutedEventArgs e) => Events.OnReturnProductsAdditionalOperations(sender, e);

        protected void OnReturnProductsChooseRestaurantSection(object sender, RoutedEventArgs e) => Events.OnReturnProductsChooseRestaurantSection(sender, e);

        protected void OnReturnProductsChooseOrderType(object sender, RoutedEventArgs e) => Events.OnReturnProductsChooseOrderType(sender, e);

        protected void OnReturnProductsChooseTaxationSystem(object sender, RoutedEventArgs e) => Events.OnReturnProductsChooseTaxationSystem(sender, e);

        protected void OnReturnProductsChooseRemovalType(object sender, RoutedEventArgs e) => Events.OnReturnProductsChooseRemovalType(sender, e);

        protected void OnPerformPluginActionForPastOrder(object sender, RoutedEventArgs e) => Events.OnPerformPluginActionForPastOrder(sender, e);

        protected void OnOrganizationDetailsEditForReturnProductsClick(object sender, RoutedEventArgs e) =>
            Events.OnOrganizationDetailsEditForReturnProductsClick(sender, e);

        protected void OnReturnProductItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) =>
            Events.OnReturnProductItemMultipleSelectionAreaClick(sender, e);

        protected void OnReturnProductsCancelChanges(object sender, RoutedEventArgs e) => Events.OnReturnProductsCancelChanges(sender, e);

        protected void OnBuyChequeTypeClick(object sender, RoutedEventArgs e) => Events.OnBuyChequeTypeClick(sender, e);

        /// <summary>
        /// Hardware handlers pair names like OnHardwareChangeModel with OnHardwareChangeModelClick,
        /// and OnHardwareDeviceRemove with OnHardwareDeviceRemoveClick. Each of these reaches a
        /// different Events member.
        /// </summary>
        protected void OnHardwareEdit(object sender, RoutedEventArgs e) => Events.OnHardwareEdit(sender, e);

        protected void OnHardwareStartStop(object sender, RoutedEventArgs e) => Events.OnHardwareStartStop(sender, e);

        protected void OnHardwareTest(object sender, RoutedEventArgs e) => Events.OnHardwareTest(sender, e);

        protected void OnHardwareEditSave(object sender, RoutedEventArgs e) => Events.OnHardwareEditSave(sender, e);

        protected void OnHardwareDeviceAdd(object sender, RoutedEventArgs e) => Events.OnHardwareDeviceAdd(sender, e);

        /// <summary>
        /// Save is split per device kind: scales, external scales, printer and cash register. Each
        /// device editor must wire its own save forwarder.
        /// </summary>
        protected void OnScalesEditSaveClick(object sender, RoutedEventArgs e) => Events.OnScalesEditSaveClick(sender, e);

        protected void OnExternalScalesEditSaveClick(object sender, RoutedEventArgs e) => Events.OnExternalScalesEditSaveClick(sender, e);

        protected void OnPrinterEditSaveClick(object sender, RoutedEventArgs e) => Events.OnPrinterEditSaveClick(sender, e);

        protected void OnCashRegisterEditSaveClick(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditSaveClick(sender, e);

        protected void OnHardwareChangeModel(object sender, RoutedEventArgs e) => Events.OnHardwareChangeModel(sender, e);

        protected void OnHardwareChangeModelClick(object sender, RoutedEventArgs e) => Events.OnHardwareChangeModelClick(sender, e);

        protected void OnHardwareDeviceRemove(object sender, RoutedEventArgs e) => Events.OnHardwareDeviceRemove(sender, e);

        protected void OnHardwareDeviceRemoveClick(object sender, RoutedEventArgs e) => Events.OnHardwareDeviceRemoveClick(sender, e);

        /// <summary>
        /// The scales edit handlers take no setting name. Each setting, baud, port, timeouts,
        /// terminal and the rest, has its own method.
        /// </summary>
        protected void OnScalesEditBaud(object sender, RoutedEventArgs e) => Events.OnScalesEditBaud(sender, e);

        protected void OnScalesEditDescriptionWidth(object sender, RoutedEventArgs e) => Events.OnScalesEditDescriptionWidth(sender, e);

        protected void OnScalesEditDriverType(object sender, RoutedEventArgs e) => Events.OnScalesEditDriverType(sender, e);

        protected void OnScalesEditLocalUpd(object sender, RoutedEventArgs e) => Events.OnScalesEditLocalUpd(sender, e);

        protected void OnScalesEditPortNumber(object sender, RoutedEventArgs e) => Events.OnScalesEditPortNumber(sender, e);

        protected void OnScalesEditPortTimeout(object sender, RoutedEventArgs e) => Events.OnScalesEditPortTimeout(sender, e);

        protected void OnScalesEditPriceFormat(object sender, RoutedEventArgs e) => Events.OnScalesEditPriceFormat(sender, e);

        protected void OnScalesEditPortType(object sender, RoutedEventArgs e) => Events.OnScalesEditPortType(sender, e);

        protected void OnScalesEditRemoteTcp(object sender, RoutedEventArgs e) => Events.OnScalesEditRemoteTcp(sender, e);

        protected void OnScalesEditRemoteUpd(object sender, RoutedEventArgs e) => Events.OnScalesEditRemoteUpd(sender, e);

        protected void OnScalesEditTerminal(object sender, RoutedEventArgs e) => Events.OnScalesEditTerminal(sender, e);

        protected void OnScalesEditTimeStable(object sender, RoutedEventArgs e) => Events.OnScalesEditTimeStable(sender, e);

        /// <summary>
        /// The printer edit handlers likewise map one method to one setting. Page size has separate
        /// methods for plain units and for millimetres, and editing one does not update the other
        /// here.
        /// </summary>
        protected void OnPrinterEditPortType(object sender, RoutedEventArgs e) => Events.OnPrinterEditPortType(sender, e);

        protected void OnPrinterEditNetworkPortNumber(object sender, RoutedEventArgs e) => Events.OnPrinterEditNetworkPortNumber(sender, e);

        protected void OnPrinterEditLegacyPortNumber(object sender, RoutedEventArgs e) => Events.OnPrinterEditLegacyPortNumber(sender, e);

        protected void OnPrinterEditLegacyBaudRate(object sender, RoutedEventArgs e) => Events.OnPrinterEditLegacyBaudRate(sender, e);

        protected void OnPrinterEditLegacyFlowControl(object sender, RoutedEventArgs e) => Events.OnPrinterEditLegacyFlowControl(sender, e);

        protected void OnPrinterEditDpi(object sender, RoutedEventArgs e) => Events.OnPrinterEditDpi(sender, e);

        protected void OnPrinterEditEmptyLines(object sender, RoutedEventArgs e) => Events.OnPrinterEditEmptyLines(sender, e);

        protected void OnPrinterEditPrintOrientation(object sender, RoutedEventArgs e) => Events.OnPrinterEditPrintOrientation(sender, e);

        protected void OnPrinterEditPageWidth(object sender, RoutedEventArgs e) => Events.OnPrinterEditPageWidth(sender, e);

        protected void OnPrinterEditPageHeight(object sender, RoutedEventArgs e) => Events.OnPrinterEditPageHeight(sender, e);

        protected void OnPrinterEditPageWidthInMm(object sender, RoutedEventArgs e) => Events.OnPrinterEditPageWidthInMm(sender, e);

        protected void OnPrinterEditPageHeightInMm(object sender, RoutedEventArgs e) => Events.OnPrinterEditPageHeightInMm(sender, e);

        protected void OnPrinterEditAutoWidth(object sender, RoutedEventArgs e) => Events.OnPrinterEditAutoWidth(sender, e);

        protected void OnPrinterEditAutoHeight(object sender, RoutedEventArgs e) => Events.OnPrinterEditAutoHeight(sender, e);

        protected void OnPrinterEditMarginLeft(object sender, RoutedEventArgs e) => Events.OnPrinterEditMarginLeft(sender, e);

        protected void OnPrinterEditMarginRight(object sender, RoutedEventArgs e) => Events.OnPrinterEditMarginRight(sender, e);

        protected void OnPrinterEditMarginTop(object sender, RoutedEventArgs e) => Events.OnPrinterEditMarginTop(sender, e);

        protected void OnPrinterEditMarginBottom(object sender, RoutedEventArgs e) => Events.OnPrinterEditMarginBottom(sender, e);

        protected void OnPrinterEditLinesCount(object sender, RoutedEventArgs e) => Events.OnPrinterEditLinesCount(sender, e);

        protected void OnPrinterEditSystemPrinterName(object sender, RoutedEventArgs e) => Events.OnPrinterEditSystemPrinterName(sender, e);

        protected void OnPrinterEditFontFamily(object sender, RoutedEventArgs e) => Events.OnPrinterEditFontFamily(sender, e);

        protected void OnPrinterEditFontSize(object sender, RoutedEventArgs e) => Events.OnPrinterEditFontSize(sender, e);

        /// <summary>
        /// Each raw command, text, barcode, QR code, logo, bell and pulse, is edited through its
        /// own forwarder.
        /// </summary>
        protected void OnPrinterEditTextRawCommand(object sender, RoutedEventArgs e) => Events.OnPrinterEditTextRawCommand(sender, e);

        protected void OnPrinterEditBarcodeRawCommand(object sender, RoutedEventArgs e) => Events.OnPrinterEditBarcodeRawCommand(sender, e);

        protected void OnPrinterEditQrCodeRawCommand(object sender, RoutedEventArgs e) => Events.OnPrinterEditQrCodeRawCommand(sender, e);

        protected void OnPrinterEditLogoRawCommand(object sender, RoutedEventArgs e) => Events.OnPrinterEditLogoRawCommand(sender, e);

        protected void OnPrinterEditBellRawCommand(object sender, RoutedEventArgs e) => Events.OnPrinterEditBellRawCommand(sender, e);

        protected void OnPrinterEditPulseRawCommand(object sender, RoutedEventArgs e) => Events.OnPrinterEditPulseRawCommand(sender, e);

        protected void OnPrinterEditFontBold(object sender, RoutedEventArgs e) => Events.OnPrinterEditFontBold(sender, e);

        protected void OnPrinterEditProductId(object sender, RoutedEventArgs e) => Events.OnPrinterEditProductId(sender, e);

        protected void OnPrinterEditVerticalMargin(object sender, RoutedEventArgs e) => Events.OnPrinterEditVerticalMargin(sender, e);

        protected void OnPrinterEditSpoolerPingInterval(object sender, RoutedEventArgs e) => Events.OnPrinterEditSpoolerPingInterval(sender, e);

        protected void OnPrinterEditSpoolerTaskExpiryDuration(object sender, RoutedEventArgs e) => Events.OnPrinterEditSpoolerTaskExpiryDuration(sender, e);

        /// <summary>
        /// Adding and removing a code page are separate calls. No code page list is held in this
        /// class.
        /// </summary>
        protected void OnPrinterAddCodePage(object sender, RoutedEventArgs e) => Events.OnPrinterAddCodePage(sender, e);

        protected void OnPrinterEditEncoding(object sender, RoutedEventArgs e) => Events.OnPrinterEditEncoding(sender, e);

        protected void OnPrinterEditAutoCharsetCommand(object sender, RoutedEventArgs e) => Events.OnPrinterEditAutoCharsetCommand(sender, e);

        protected void OnPrinterRemoveCodePage(object sender, RoutedEventArgs e) => Events.OnPrinterRemoveCodePage(sender, e);

        protected void OnPrinterEditMaxBufferSize(object sender, RoutedEventArgs e) => Events.OnPrinterEditMaxBufferSize(sender, e);

        /// <summary>
        /// The cash register edit handlers from here to OnCashRegisterEditUploadScheme are one per
        /// setting, with cash drawer COM port and cash register port as separate targets.
        /// </summary>
        protected void OnCashRegisterEditBaudRate(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditBaudRate(sender, e);

        protected void OnCashRegisterEditCashDrawer(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCashDrawer(sender, e);

        protected void OnCashRegisterEditCashDrawerComPort(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCashDrawerComPort(sender, e);

        protected void OnCashRegisterEditCashDrawerCrPort(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCashDrawerCrPort(sender, e);

        protected void OnCashRegisterEditCashDrawerOptions(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCashDrawerOptions(sender, e);

        protected void OnCashRegisterEditCashNumber(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCashNumber(sender, e);

        protected void OnCashRegisterEditChequeTextAttributes(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditChequeTextAttributes(sender, e);

        protected void OnCashRegisterEditChequeTextChars(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditChequeTextChars(sender, e);

        protected void OnCashRegisterEditCourierSettlementAddress(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCourierSettlementAddress(sender, e);

        protected void OnCashRegisterEditCourierSettlementPlace(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCourierSettlementPlace(sender, e);

        protected void OnCashRegisterEditCustomerDisplayChars(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCustomerDisplayChars(sender, e);

        protected void OnCashRegisterEditCustomerDisplayRows(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCustomerDisplayRows(sender, e);

        protected void OnCashRegisterEditCloseEncashmentSetup(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditCloseEncashmentSetup(sender, e);

        protected void OnCashRegisterEditHostPort(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditHostPort(sender, e);

        protected void OnCashRegisterEditModel(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditModel(sender, e);

        protected void OnCashRegisterEditOfdVersion(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditOfdVersion(sender, e);

        protected void OnCashRegisterEditOposName(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditOposName(sender, e);

        protected void OnCashRegisterEditPassword(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditPassword(sender, e);

        protected void OnCashRegisterEditPaymentType(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditPaymentType(sender, e);

        protected void OnCashRegisterEditPortNumber(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditPortNumber(sender, e);

        protected void OnCashRegisterEditPortType(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditPortType(sender, e);

        protected void OnCashRegisterEditPrepayRegisterId(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditPrepayRegisterId(sender, e);

        protected void OnCashRegisterEditPrinter(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditPrinter(sender, e);

        protected void OnCashRegisterEditRestaurantPrintOption(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditRestaurantPrintOption(sender, e);

        protected void OnCashRegisterEditTaxationSystem(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditTaxationSystem(sender, e);

        protected void OnCashRegisterEditTaxCategory(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditTaxCategory(sender, e);

        protected void OnCashRegisterEditUploadScheme(object sender, RoutedEventArgs e) => Events.OnCashRegisterEditUploadScheme(sender, e);

        /// <summary>
        /// Cash drawer add, move down, move up and remove carry no index or bounds. Moving the
        /// first drawer up still reaches Events.
        /// </summary>
        protected void OnCashRegisterAddCashDrawer(object sender, RoutedEventArgs e) => Events.OnCashRegisterAddCashDrawer(sender, e);

        protected void OnCashRegisterMoveDownCashDrawer(object sender, RoutedEventArgs e) => Events.OnCashRegisterMoveDownCashDrawer(sender, e);

        protected void OnCashRegisterMoveUpCashDrawer(object sender, RoutedEventArgs e) => Events.OnCashRegisterMoveUpCashDrawer(sender, e);

        protected void OnCashRegisterRemoveCashDrawer(object sender, RoutedEventArgs e) => Events.OnCashRegisterRemoveCashDrawer(sender, e);

        /// <summary>
        /// Enum and number custom settings go through two methods. A custom setting of another kind
        /// has no forwarder here.
        /// </summary>
        protected void OnHardwareEditEnumCustomSetting(object sender, RoutedEventArgs e) => Events.OnHardwareEditEnumCustomSetting(sender, e);

        protected void OnHardwareEditNumberCustomSetting(object sender, RoutedEventArgs e) => Events.OnHardwareEditNumberCustomSetting(sender, e);

        /// <summary>
        /// Starting an external company search and opening or updating it are different targets. A
        /// second start does not reuse the open-or-update path in this class.
        /// </summary>
        protected void OnStartExternalCompanySearch(object sender, RoutedEventArgs e) => Events.OnStartExternalCompanySearch(sender, e);

        protected void OnOpenOrUpdateExternalCompanySearch(object sender, RoutedEventArgs e) => Events.OnOpenOrUpdateExternalCompanySearch(sender, e);

        protected void OnExtendedNumericDefaultValueClicked(object sender, RoutedEventArgs e) => Events.OnExtendedNumericDefaultValueClicked(sender, e);

        protected void OnPublicAdministrationDocumentTypeSelected(object sender, RoutedEventArgs e) => Events.OnPublicAdministrationDocumentTypeSelected(sender, e);

        /// <summary>
        /// OnSetItemNotChosen and OnStringSearchItemChosen, on the next line, are separate outcomes
        /// and not one method with a flag.
        /// </summary>
        protected void OnSetItemNotChosen(object sender, RoutedEventArgs e) => Events.OnSetItemNotChosen(sender, e);

        protected void OnStringSearchItemChosen(object sender, RoutedEventArgs e) => Events.OnStringSearchItemChosen(sender, e);

        /// <summary>
        /// SMS and email cheque needs are selected through separate methods, so choosing one does
        /// not clear the other here.
        /// </summary>
        protected void OnSmsChequeNeedSelected(object sender, RoutedEventArgs e) => Events.OnSmsChequeNeedSelected(sender, e);

        protected void OnEmailChequeNeedSelected(object sender, RoutedEventArgs e) => Events.OnEmailChequeNeedSelected(sender, e);

        protected void OnCurrentCafeSessionOrderClicked(object sender, RoutedEventArgs e) => Events.OnCurrentCafeSessionOrderClicked(sender, e);

        /// <summary>
        /// The refund cheque info handlers edit cheque type, date, time of day, sum, fiscal sign
        /// and registration number, each with its own forwarder.
        /// </summary>
        protected void OnKzRefundChequeInfoEditChequeType(object sender, RoutedEventArgs e) => Events.OnKzRefundChequeInfoEditChequeType(sender, e);

        protected void OnKzRefundChequeInfoEditDate(object sender, RoutedEventArgs e) => Events.OnKzRefundChequeInfoEditDate(sender, e);

        protected void OnKzRefundChequeInfoEditTimeOfDay(object sender, RoutedEventArgs e) => Events.OnKzRefundChequeInfoEditTimeOfDay(sender, e);

        protected void OnKzRefundChequeInfoEditSum(object sender, RoutedEventArgs e) => Events.OnKzRefundChequeInfoEditSum(sender, e);

        protected void OnKzRefundChequeInfoEditFiscalSign(object sender, RoutedEventArgs e) => Events.OnKzRefundChequeInfoEditFiscalSign(sender, e);

        protected void OnKzRefundChequeInfoEditRegistrationNumber(object sender, RoutedEventArgs e) => Events.OnKzRefundChequeInfoEditRegistrationNumber(sender, e);

        /// <summary>
        /// The stop-list settings and delivery settings exits reach different Events members.
        /// Leaving one screen does not run the other's exit path.
        /// </summary>
        protected void OnStopListSettingsExitClicked(object sender, RoutedEventArgs e) => Events.OnStopListSettingsExitClicked(sender, e);

        protected void OnDeliverySettingsExitClicked(object sender, RoutedEventArgs e) => Events.OnDeliverySettingsExitClicked(sender, e);

        /// <summary>
        /// New handlers follow the same pattern: a protected method here, whose name a derived
        /// view's XAML can use, plus a matching member on Events with the same args type.
        /// </summary>
        protected void OnOrderServiceTypeSelected(object sender, RoutedEventArgs e) => Events.OnOrderServiceTypeSelected(sender, e);

        #endregion
    }
}
