/*
 * Code-behind for the order editing view, holding two boolean dependency properties:
 * SelectOrderMode for multi-order selection and TopBarExpanded for the top bar. Button clicks set
 * these properties, and the OrderTableChanged event also sets SelectOrderMode. The event handler
 * is attached in the constructor and detached in DisposeCore. Each preview mouse press hides the
 * dish prices and stop list unless it lands on either of two buttons, and the press is also passed
 * to the tooltip.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Окошко редактирования заказа.
    /// </summary>
    public sealed partial class OrderEditView
    {
        /// <summary>
        /// True - режим мультивыделения заказов, иначе - false.
        /// </summary>
        public bool SelectOrderMode
        {
            get { return (bool)GetValue(SelectOrderModeProperty); }
            set { SetValue(SelectOrderModeProperty, value); }
        }

        public static readonly DependencyProperty SelectOrderModeProperty = DependencyPropertyHelper<OrderEditView>.Register(o => o.SelectOrderMode, false);

        public bool TopBarExpanded
        {
            get { return (bool)GetValue(TopBarExpandedProperty); }
            set { SetValue(TopBarExpandedProperty, value); }
        }

        public static readonly DependencyProperty TopBarExpandedProperty = DependencyPropertyHelper<OrderEditView>.Register(o => o.TopBarExpanded, false);

        public OrderEditView()
        {
            InitializeComponent();
            // This subscription is removed in DisposeCore; without that removal, Events would keep
            // calling this view after it is disposed.
            Events.OrderTableChanged += Events_OrderTableChanged;
        }

        private void Events_OrderTableChanged(object sender, ModelEventArgs<bool> multiOrders)
        {
            // The event's Model value is copied straight into the mode, so true turns
            // multi-selection on and false turns it off.
            SelectOrderMode = multiOrders.Model;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Hiding is skipped while the pointer is over the show-prices or set-count button.
            if (!btnShowPrices.IsMouseOver && !btnSetCount.IsMouseOver)
            {
                Events.OnHideDishPricesAndStopListButton(this);
            }

            // Preview mouse events tunnel, so this override runs for presses anywhere in the view,
            // before its child controls handle them.
            tooltip.OnExternalMouseDown(e);
            base.OnPreviewMouseDown(e);
        }

        private void btnAddGuest_Click(object sender, RoutedEventArgs e)
        {
            base.OnAddGuest(sender, e);

            // After the guest is added, the order list scrolls to its end.
            lstOrder.ScrollToBottom();
        }

        private void lbiCloseOrderList_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            SelectOrderMode = false;
        }

        private void btnExpandTopBar_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            TopBarExpanded = true;
        }
        private void btnCollapseTopBar_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            TopBarExpanded = false;
        }

        protected override void DisposeCore()
        {
            Events.OrderTableChanged -= Events_OrderTableChanged;
            base.DisposeCore();
        }
    }
}
