/*
 * Builds the screen for orders from past shifts. It has a scrollable order list with scroll
 * buttons, and buttons to search, print a cash memo cheque, return an order and close.
 * InitializeComponent loads the markup once. Named elements arrive in IComponentConnector.Connect,
 * while ids 2, 3, 4 and 6, which come from styles or templates, arrive in IStyleConnector.Connect
 * and only attach Click handlers. Three handlers are added as style EventSetters, so they reach
 * every button using those styles. OnPastOrderSelected is instead subscribed on each button
 * instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    #region Partial classes

    /// <summary>
    /// Представление экрана заказов, приготовленных в прошлые смены
    /// </summary>
    public sealed partial class PastOrdersScreenView : View
    {
        /// <summary>
        /// InitializeComponent must run before the list or any button field is used, because only
        /// it assigns them.
        /// </summary>
        public PastOrdersScreenView()
        {
            InitializeComponent();
        }
    }
    #endregion

    #region Components

    public sealed partial class PastOrdersScreenView :
        IComponentConnector, IStyleConnector
    {
        internal PastOrdersScreenView self;
        internal IxteMex.Common.Ui.CustomControls.ScrollableListBox lstOrders;
        internal System.Windows.Controls.Primitives.RepeatButton btnPastOrdersScrollUp;
        internal System.Windows.Controls.Primitives.RepeatButton btnPastOrdersScrollDown;
        internal System.Windows.Controls.Button btnSearchAnotherPastOrder;
        internal System.Windows.Controls.Button btnPrintCashMemoCheque;
        internal System.Windows.Controls.Button btnReturnOrder;
        internal System.Windows.Controls.Button btnClose;
        /// <summary>
        /// Guard that stops InitializeComponent from loading the markup more than once.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// The flag is set before Application.LoadComponent, so a nested call during the load
        /// returns at once. The URI must name this view's markup resource.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/IxteMex.Views;component/pastordersscreenview.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Only ids 1, 5 and 7 to 12 are handled here; ids 2, 3, 4 and 6 go to
            // IStyleConnector.Connect. A target whose type does not match its cast throws
            // InvalidCastException.
            switch (connectionId)
            {
                case 1:
                    this.self = ((PastOrdersScreenView)(target));
                    return;
                case 5:
                    this.lstOrders = ((IxteMex.Common.Ui.CustomControls.ScrollableListBox)(target));
                    return;
                case 7:
                    this.btnPastOrdersScrollUp = ((System.Windows.Controls.Primitives.RepeatButton)(target));
                    return;
                case 8:
                    this.btnPastOrdersScrollDown = ((System.Windows.Controls.Primitives.RepeatButton)(target));
                    return;
                case 9:
                    this.btnSearchAnotherPastOrder = ((System.Windows.Controls.Button)(target));
                    return;
                case 10:
                    this.btnPrintCashMemoCheque = ((System.Windows.Controls.Button)(target));
                    return;
                case 11:
                    this.btnReturnOrder = ((System.Windows.Controls.Button)(target));
                    return;
                case 12:
                    this.btnClose = ((System.Windows.Controls.Button)(target));
                    return;
            }
            // Only an unknown id reaches this line. It sets the loaded flag, so later
            // InitializeComponent calls skip loading.
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IStyleConnector.Connect(int connectionId, object target)
        {
            // Unlike IComponentConnector.Connect, this method breaks instead of returning and
            // never sets _contentLoaded. Any id not listed here is ignored.
            switch (connectionId)
            {
                // Ids 2 to 4 each add a fresh Click EventSetter to a Style. The setter uses
                // ButtonBase.ClickEvent, so it applies to any ButtonBase-derived control that uses
                // the style.
                case 2:
                    EventSetter eventSetter = new EventSetter();
                    eventSetter.Event = System.Windows.Controls.Primitives.ButtonBase.ClickEvent;
                    eventSetter.Handler = new System.Windows.RoutedEventHandler(this.OnSearchAnotherPastOrder);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter);
                    break;
                case 3:
                    EventSetter eventSetter2 = new EventSetter();
                    eventSetter2.Event = System.Windows.Controls.Primitives.ButtonBase.ClickEvent;
                    eventSetter2.Handler = new System.Windows.RoutedEventHandler(this.OnPastOrderCashMemoChequePrint);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter2);
                    break;
                case 4:
                    EventSetter eventSetter3 = new EventSetter();
                    eventSetter3.Event = System.Windows.Controls.Primitives.ButtonBase.ClickEvent;
                    eventSetter3.Handler = new System.Windows.RoutedEventHandler(this.OnPastOrderReturn);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter3);
                    break;
                // Id 6 subscribes OnPastOrderSelected on a single Button instance. If the template
                // holding it is used for 3 items, this case runs 3 times, once for each button.
                case 6:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnPastOrderSelected);
                    break;
            }
        }
    }
    #endregion
}
