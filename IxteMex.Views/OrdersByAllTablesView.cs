/*
 * Builds the Tables screen view from its markup resource and ties the markup's named elements to
 * fields. The constructor calls InitializeComponent, which loads the resource only once. During
 * that load, WPF calls IComponentConnector.Connect with a numeric id for each named element. Ids
 * that belong to a style or template go to IStyleConnector.Connect instead. Every field stays null
 * until the load reaches its element, and the handlers OnOrderClick and OnWaiterClick are attached
 * only through the style path, never through a field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;

namespace IxteMex.Views
{
    #region Partial classes

    /// <summary>
    /// Представление экрана Столы
    /// </summary>
    public sealed partial class OrdersByAllTablesView : View
    {
        /// <summary>
        /// The element fields are filled only by InitializeComponent, so no code may read them
        /// before this call has run.
        /// </summary>
        public OrdersByAllTablesView()
        {
            InitializeComponent();
        }
    }
    #endregion

    #region Components

    public sealed partial class OrdersByAllTablesView :
        IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Receives the view itself when the markup's root carries id 1. The cast in Connect
        /// requires that root to be this class.
        /// </summary>
        internal OrdersByAllTablesView self;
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
        internal IxteMex.Common.Ui.CustomControls.ScrollableListBox lstWaitersAndOrders;
        internal System.Windows.Controls.Primitives.RepeatButton btnListItemsUp;
        internal System.Windows.Controls.Primitives.RepeatButton btnListItemsDown;
        /// <summary>
        /// Guard flag. Once it is true, InitializeComponent returns at once and the markup is not
        /// loaded a second time.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Sets the flag before calling Application.LoadComponent, so a nested call made while the
        /// load is running returns immediately. The relative pack URI must name the markup resource
        /// inside the IxteMex.Views assembly; if it does not, the load throws.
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
            Uri resourceLocater = new Uri("/IxteMex.Views;component/ordersbyalltablesview.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Each case copies one markup element into its field and returns. Ids 2 and 3 do not
            // appear because the loader sends them to IStyleConnector.Connect. If a target is not
            // of the type its case casts to, the cast throws InvalidCastException.
            switch (connectionId)
            {
                case 1:
                    this.self = ((OrdersByAllTablesView)(target));
                    return;
                case 4:
                    this.tapiCallsInfo = ((System.Windows.Controls.Button)(target));
                    return;
                case 5:
                    this.btnGoToDeliveries = ((System.Windows.Controls.Button)(target));
                    return;
                case 6:
                    this.btnAdditional = ((System.Windows.Controls.Button)(target));
                    return;
                case 7:
                    this.btnLock = ((System.Windows.Controls.Button)(target));
                    return;
                case 8:
                    this.btnTabsByWaiters = ((System.Windows.Controls.Button)(target));
                    return;
                case 9:
                    this.btnSectionSchema = ((System.Windows.Controls.Button)(target));
                    return;
                case 10:
                    this.btnAllTables = ((System.Windows.Controls.Button)(target));
                    return;
                case 11:
                    this.btnByWaiters = ((System.Windows.Controls.Button)(target));
                    return;
                case 12:
                    this.btnFastCheque = ((System.Windows.Controls.Button)(target));
                    return;
                case 13:
                    this.btnBanquetsReserves = ((System.Windows.Controls.Button)(target));
                    return;
                case 14:
                    this.lstWaitersAndOrders = ((IxteMex.Common.Ui.CustomControls.ScrollableListBox)(target));
                    return;
                case 15:
                    this.btnListItemsUp = ((System.Windows.Controls.Primitives.RepeatButton)(target));
                    return;
                case 16:
                    this.btnListItemsDown = ((System.Windows.Controls.Primitives.RepeatButton)(target));
                    return;
            }
            // Only an id with no matching case gets this far. It sets _contentLoaded, so any later
            // InitializeComponent call returns without loading.
            this._contentLoaded = true;
        }

        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IStyleConnector.Connect(int connectionId, object target)
        {
            // Id 2 subscribes OnOrderClick directly on one Button instance that comes from a
            // template. Id 3 adds a Click EventSetter to a Style, so every button using that style
            // routes Click to OnWaiterClick. Any other id does nothing.
            if (connectionId == 2)
                ((Button)target).Click += new RoutedEventHandler(OnOrderClick);
            else if (connectionId == 3)
            {
                // A new EventSetter is made here, and the Style receives it through its Setters
                // collection.
                EventSetter eventSetter = new EventSetter();
                eventSetter.Event = Button.ClickEvent;
                eventSetter.Handler = new RoutedEventHandler(OnWaiterClick);
                ((Style)target).Setters.Add(eventSetter);
            }
        }
    }
    #endregion
}
