/*
 * Passes edit and select clicks on search items to the SearchItemsControl of the
 * MenuSearchItemVisualizer that templates the button.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MenuScreen;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.SearchScreen;

namespace IxteMex.Common.Ui.Resources
{
    public partial class SearchScreenDictionary : BaseResourceDictionary
	{
        private void OnSearchItemEditButtonClick(object sender, RoutedEventArgs e)
        {
            var srchCtrl = GetSearchItemsControl(sender as Button);
            srchCtrl?.EditSearchItem((Button)sender);
        }

        private void OnStringSearchItemSelected(object sender, RoutedEventArgs e)
        {
            var srchCtrl = GetSearchItemsControl((Button) sender);
            srchCtrl?.OnStringSearchItemSelected((Button) sender);
        }

        /// <summary>
        /// Returns null when the button is null or its templated parent is not a
        /// MenuSearchItemVisualizer. The callers then do nothing.
        /// </summary>
        private static SearchItemsControl GetSearchItemsControl(Button button)
        {
            if (button == null)
            {
                return null;
            }
            var ms = button.TemplatedParent as MenuSearchItemVisualizer;
            return ms?.SearchItemsControl;
        }
	}
}
