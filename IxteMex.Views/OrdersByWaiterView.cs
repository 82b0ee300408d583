/*
 * Builds the orders-by-waiter screen. It has a scrollable list of slot groups with up and down
 * repeat buttons, a nested WaiterOrdersView, and a row of navigation buttons. InitializeComponent
 * loads the markup once, and during that load Connect assigns ids 1 to 15 to fields without
 * subscribing to any event. _CreateDelegate turns a handler name into a delegate bound to this
 * view instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;
using Application = System.Windows.Application;

namespace IxteMex.Views
{
    #region Partial classes

    public sealed partial class OrdersByWaiterView : View
    {
        #region Constructors

        /// <summary>
        /// The constructor fills every element field by loading the markup through
        /// InitializeComponent.
        /// </summary>
        public OrdersByWaiterView()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region Components

    public sealed partial class OrdersByWaiterView :
        IComponentConnector
    {
        /// <summary>
        /// Receives the view's own root from id 1. The cast means the root element must be an
        /// OrdersByWaiterView.
        /// </summary>
        internal OrdersByWaiterView self;
        internal System.Windows.Controls.Button tapiCallsInfo;
        internal System.Windows.Controls.Button btnGoToDeliveries;
        internal System.Windows.Controls.Button btnAdditional;
        internal System.Windows.Controls.Button btnLock;
        internal System.Windows.Controls.Button btnTabsByWaiters;
        internal System.Windows.Controls.Button btnSectionSchema;
        internal System.Windows.Controls.Button btnAllTables;
        internal System.Windows.Controls.Button btnByWaiters;
        internal System.Windows.Controls.Button btnFastCheque;
        internal System.Windows.Controls.Button btnBanquetsReserves;
        /// <summary>
        /// Scrollable list bound from id 12. The repeat buttons from ids 13 and 14 sit next to it
        /// in the markup.
        /// </summary>
        internal IxteMex.Common.Ui.CustomControls.ScrollableListBox lstSlotGroups;
        internal System.Windows.Controls.Primitives.RepeatButton btnListItemsUp;
        internal System.Windows.Controls.Primitives.RepeatButton btnListItemsDown;
        /// <summary>
        /// Nested waiter orders view from id 15, the last id Connect handles.
        /// </summary>
        internal WaiterOrdersView ctlWaiterOrdersView;
        /// <summary>
        /// Guard that lets InitializeComponent load the markup only on its first call.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// The flag is set before Application.LoadComponent, so re-entry during the load is a
        /// no-op. The relative URI must match the markup resource name in IxteMex.Views.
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
            Uri resourceLocater = new Uri("/IxteMex.Views;component/ordersbywaiterview.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Finds an instance method of this view by name and binds it to the given delegate type.
        /// For example, a handler name of a method with a RoutedEventHandler signature, together
        /// with typeof(RoutedEventHandler), yields a delegate that calls that method on this view.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            // Delegate.CreateDelegate throws ArgumentException if no method with that name has a
            // signature compatible with the delegate type.
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Ids 1 to 15 are all plain field assignments in order, and no case subscribes to an
            // event. A target whose type does not match its cast throws InvalidCastException.
            switch (connectionId)
            {
                case 1:
                    this.self = ((OrdersByWaiterView)(target));
                    return;
                case 2:
                    this.tapiCallsInfo = ((System.Windows.Controls.Button)(target));
                    return;
                case 3:
                    this.btnGoToDeliveries = ((System.Windows.Controls.Button)(target));
                    return;
                case 4:
                    this.btnAdditional = ((System.Windows.Controls.Button)(target));
                    return;
                case 5:
                    this.btnLock = ((System.Windows.Controls.Button)(target));
                    return;
                case 6:
                    this.btnTabsByWaiters = ((System.Windows.Controls.Button)(target));
                    return;
                case 7:
                    this.btnSectionSchema = ((System.Windows.Controls.Button)(target));
                    return;
                case 8:
                    this.btnAllTables = ((System.Windows.Controls.Button)(target));
                    return;
                case 9:
                    this.btnByWaiters = ((System.Windows.Controls.Button)(target));
                    return;
                case 10:
                    this.btnFastCheque = ((System.Windows.Controls.Button)(target));
                    return;
                case 11:
                    this.btnBanquetsReserves = ((System.Windows.Controls.Button)(target));
                    return;
                case 12:
                    this.lstSlotGroups = ((IxteMex.Common.Ui.CustomControls.ScrollableListBox)(target));
                    return;
                case 13:
                    this.btnListItemsUp = ((System.Windows.Controls.Primitives.RepeatButton)(target));
                    return;
                case 14:
                    this.btnListItemsDown = ((System.Windows.Controls.Primitives.RepeatButton)(target));
                    return;
                case 15:
                    this.ctlWaiterOrdersView = ((WaiterOrdersView)(target));
                    return;
            }
            // Reached only by an id that no case handles. It sets the loaded flag, so later
            // InitializeComponent calls skip loading.
            this._contentLoaded = true;
        }
    }
    #endregion
}
