/*
 * Routes top bar events to the TopBarController that MVC.GetController resolves from the sender.
 * Handlers that pass the sender along, such as additional operations and call accept, let the
 * controller read the clicked element; the rest use the sender only for the lookup.
 */
using System.Windows;
using IxteMex.Common.MVCFramework;

namespace IxteMex.Common.Resources
{
    /// <summary>
    /// Interaction logic for TopBarDictionary.xaml
    /// </summary>
    public partial class TopBarDictionary : BaseResourceDictionary
    {
        public TopBarDictionary()
        {
        }

        public void OnSwitchToAdditionalOperations(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarController>(sender).OnSwitchToAdditionalOperations(sender);
        }

        public void OnNavigateToOrdersView(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarController>(sender).OnNavigateToOrdersView();
        }

        /// <summary>
        /// The event arguments are ignored by every handler here, and what locking does is left
        /// entirely to the controller.
        /// </summary>
        public void OnLockUIWithCheckAuthType(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarController>(sender).OnLockUIWithCheckAuthType();
        }

        public void OnUnlockUI(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarController>(sender).OnUnlockUI();
        }

        public void OnOpenDelivery(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarController>(sender).OnOpenDelivery();
        }

        /// <summary>
        /// The sender is forwarded here, while the phone list expansion below needs only the
        /// controller.
        /// </summary>
        public void OnTapiCallAccept(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarController>(sender).OnTapiCallAccept(sender);
        }

        public void OnExpandTapiPhones(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.TopBarController>(sender).OnExpandTapiPhones();
        }
    }
}
