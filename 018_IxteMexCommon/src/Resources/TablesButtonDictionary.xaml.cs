/*
 * Forwards table map UI events to controllers. Most handlers use MVC.GetController to resolve a
 * TablesButtonController from the sender and call its method of the same name. The colour, fast
 * cheque and order action handlers go to WaiterTablesMapModeController instead. The dictionary
 * keeps no state, so each event is handled independently and any state lives in the resolved
 * controller.
 */
using System.Windows;
using System.Windows.Input;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.Services;
using IxteMex.Common.Services.MouseHoldDetector;
using IxteMex.Common.Services.Storage;

namespace IxteMex.Common.Resources
{
    /// <summary>
    /// Interaction logic for TablesButtonDictionary.xaml
    /// </summary>
    public partial class TablesButtonDictionary : BaseResourceDictionary
    {
        public TablesButtonDictionary()
        {
        }

        public void OnTableClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnTableClick(sender);
        }

        public void OnTableMouseHold(object sender, MouseButtonEventArgs e)
        {
            // The hold handler reacts only while the button state is Pressed; an event reported
            // with the button released is dropped without touching the controller.
            if (e.ButtonState == MouseButtonState.Pressed)
                MVC.GetController<Controllers.TablesButtonController>(sender).OnTableMouseHold(sender);
        }

        public void OnTableTouchHold(object sender, TouchEventArgs e)
        {
            // Touch hold has no such filter: the TouchEventArgs is passed on so the controller can
            // inspect it.
            MVC.GetController<Controllers.TablesButtonController>(sender).OnTableTouchHold(sender, e);
        }

        public void OnSwitchToSectionSchemaClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnSwitchToSectionSchemaClick(sender);
        }

        public void OnSwitchToByWaiterClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnSwitchToByWaiterClick(sender);
        }

        public void OnSwitchToTabsByWaiterClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnSwitchToTabsByWaiterClick(sender);
        }

        public void OnSwitchToAllTablesClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnSwitchToAllTablesClick(sender);
        }

        public void OnShowReservesClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnShowReservesClick(sender);
        }

        public void OnWaiterSlotGroupClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnWaiterSlotGroupClick(sender);
        }

        public void OnWaiterSlotGroupFlushClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnWaiterSlotGroupFlushClick(sender);
        }

        public void OnColorTableClick(object sender, RoutedEventArgs e)
        {
            // The as cast turns a sender that is not a FrameworkElement into a silent no-op rather
            // than an exception.
            var control = sender as FrameworkElement;
            if (control != null)
            {
                Controllers.WaiterTablesMapModeController controller = MVC.GetController<Controllers.WaiterTablesMapModeController>(control);
                // The DataContext cast is direct, so a context of another type throws
                // InvalidCastException. The id is assigned first, and Update is then invoked on
                // the same controller instance.
                controller.TableColorId = ((ColoringTables.ViewModels.TableColorModel)control.DataContext).Id;
                controller.Update();
            }
        }

        public void OnFastChequeClick(object sender, RoutedEventArgs e)
        {
            // This call passes no arguments; the sender is used only to find the controller.
            MVC.GetController<Controllers.WaiterTablesMapModeController>(sender).OnFastChequeClick();
        }

        public void OnCarryOverOrderClick(object sender, RoutedEventArgs e)
        {
            // Each order action handler casts the sender to FrameworkElement and its DataContext
            // to Order, then passes that order with a fixed OrderActions value. A wrong sender
            // type throws, while a null DataContext reaches the controller as null.
            MVC.GetController<Controllers.WaiterTablesMapModeController>(sender).OnActionMenuOrder((Brarovo.Framework.Data.Order)((FrameworkElement)sender).DataContext, DataBindings.ActionsMenuViewModel.OrderActions.CarryOverOrder);
        }

        public void OnBillOrderClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.WaiterTablesMapModeController>(sender).OnActionMenuOrder((Brarovo.Framework.Data.Order)((FrameworkElement)sender).DataContext, DataBindings.ActionsMenuViewModel.OrderActions.Bill);
        }

        public void OnPayOrderOnWaiterClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.WaiterTablesMapModeController>(sender).OnActionMenuOrder((Brarovo.Framework.Data.Order)((FrameworkElement)sender).DataContext, DataBindings.ActionsMenuViewModel.OrderActions.PayOrderOnWaiter);
        }

        public void OnDeleteOrderClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.WaiterTablesMapModeController>(sender).OnActionMenuOrder((Brarovo.Framework.Data.Order)((FrameworkElement)sender).DataContext, DataBindings.ActionsMenuViewModel.OrderActions.DeleteOrder);
        }

        /// <summary>
        /// These last two handlers use the sender only to locate TablesButtonController and pass
        /// nothing else.
        /// </summary>
        public void OnShowAllWaiterOrdersClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnShowAllWaiterOrdersClick();
        }

        public void OnGoBack(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TablesButtonController>(sender).OnGoBack();
        }
    }
}
