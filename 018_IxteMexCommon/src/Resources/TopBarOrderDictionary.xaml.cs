/*
 * Passes order-editing events from the top bar to TopBarOrderController, which MVC.GetController
 * resolves from the sender on each call. Most handlers forward the sender so the controller can
 * work with the element that was clicked. The modifier handlers apply filtering of their own
 * before delegating. No state is kept between events.
 */
using System.Windows;
using System.Windows.Input;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.Services;
using IxteMex.Common.Services.MouseHoldDetector;

namespace IxteMex.Common.Resources
{
    /// <summary>
    /// Interaction logic for TopBarOrderDictionary.xaml
    /// </summary>
    public partial class TopBarOrderDictionary : BaseResourceDictionary
    {
        public TopBarOrderDictionary()
        {
        }

        public void OnEditProductOpenPrice(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnEditProductOpenPrice(sender);
        }

        public void OnEditProductComment(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnEditProductComment(sender);
        }

        public void OnOrderItemSelectCourse(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnOrderItemSelectCourse(sender);
        }

        public void OnChangeProductSize(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnChangeProductSize(sender);
        }

        public void OnSetOrderAsTab(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnSetOrderAsTab();
        }

        public void OnGuestSelected(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnGuestSelected(sender);
        }

        public void OnSelectAnotherOrderOnSameTable(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnSelectAnotherOrderOnSameTable();
        }

        public void OnEditCompoundItem(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnEditCompoundItem(sender);
        }

        /// <summary>
        /// Combo items are routed to the same OnEditCompoundItem method as compound items, so both
        /// kinds share one editing path in the controller.
        /// </summary>
        public void OnEditComboItem(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnEditCompoundItem(sender);
        }

        public void OnMixClick(object sender, RoutedEventArgs e)
        {
            // The controller methods called here lack the On prefix used by the handler names.
            MVC.GetController<Controllers.TopBarOrderController>(sender).MixClick(sender);
        }

        public void OnShowPreliminaryOrderPopup(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarOrderController>(sender).ShowPreliminaryOrderPopup();
        }

        public void OnModifierSelected(object sender, RoutedEventArgs e)
        {
            // The direct cast throws if the sender is not a FrameworkElement. The Tag must hold a
            // SurfaceCommandHolder; when it does not, the click is ignored before any controller
            // lookup.
            FrameworkElement element = (FrameworkElement)sender;
            var command = element.Tag as SurfaceCommandHolder;
            if (command == null) return;
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnModifierSelected(sender, command);
        }

        public void OnModifierSelectedTouchHold(object sender, TouchEventArgs e)
        {
            // Touch hold forwards the TouchEventArgs unfiltered, whereas the mouse hold handler
            // below forwards only Pressed events and drops the arguments.
            MVC.GetController<Controllers.TopBarOrderController>(sender).OnModifierSelectedTouchHold(sender, e);
        }

        public void OnModifierSelectedMouseHold(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
                MVC.GetController<Controllers.TopBarOrderController>(sender).OnModifierSelectedMouseHold(sender);
        }
    }
}
