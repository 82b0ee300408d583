/*
 * Code-behind for a search screen resource dictionary. Each handler uses MVC.GetController to look
 * up the SearchScreenController for the sender, then forwards the sender to the controller method
 * of the same name. The dictionary keeps no state of its own.
 */
using System.Windows;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.Services;
using IxteMex.Common.Services.Keyboard;

namespace IxteMex.Common.Resources
{
    /// <summary>
    /// Interaction logic for SearchScreenDictionary.xaml
    /// </summary>
    public partial class SearchScreenDictionary : BaseResourceDictionary
    {
        public SearchScreenDictionary()
        {
        }

        public void OnSearchItemEditButtonClick(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.SearchScreenController>(sender).OnSearchItemEditButtonClick(sender);
        }

        public void OnStringSearchItemSelected(object sender, RoutedEventArgs e)
        {
            MVC.GetController<Controllers.SearchScreenController>(sender).OnStringSearchItemSelected(sender);
        }
    }
}
