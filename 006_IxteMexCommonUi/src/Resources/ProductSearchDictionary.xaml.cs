/*
 * Code-behind for the product search dictionary. One button opens all search filters on the menu
 * presenter. A mouse or touch hold on a search result opens the product options for that result.
 * The result is found through the MenuSearchItemVisualizer hosting the pressed button, and the
 * product id comes from the search item's underlying product.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxteMex.Api;
using IxteMex.Api.UI;
using IxteMex.Common.Ui.MenuScreen;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Common.Ui.Resources
{
	public partial class ProductSearchDictionary : BaseResourceDictionary
	{
		private void OnProductSearchAllFilters(object sender, RoutedEventArgs e)
		{
			var presenter = GetPresenter(sender).As<MenuPresenter>();
			presenter.ShowProductSearchAllFilters();
		}

        private void OnProductSearchMouseHold(object sender, MouseButtonEventArgs e)
        {
            var button = sender as Button;
            // The visualizer is the button's templated parent, or, when the button sits inside an
            // ItemsControl, it is taken from that control's item template. If neither yields a
            // visualizer, or it has no item, the hold is ignored.
            var ms = button.TemplatedParent as MenuSearchItemVisualizer;
            if(ms == null)
            {
                var itemsControl = button.TemplatedParent.As<ItemsControl>();
                if(itemsControl != null)
                {
                    ms = itemsControl.ItemTemplate.As<DataTemplate>().Template.As<MenuSearchItemVisualizer>();
                }
            }
            if(ms == null || ms.Item == null)
            {
                return;
            }
            // A null underlying product gives a null id, and no options open.
            var productId = ms.Item.As<RestSearchItemProduct>().GetPureObject()?.Id;
            if(productId != null)
            {
                GetPresenter(sender).ShowProductOptions((UUID) productId);
            }
        }
		
		private void OnProductSearchTouchHold(object sender, TouchEventArgs e)
		{
            var button = sender as Button;
            var ms = button.TemplatedParent as MenuSearchItemVisualizer;
            if(ms == null)
            {
                var itemsControl = button.TemplatedParent.As<ItemsControl>();
                if(itemsControl != null)
                {
                    ms = itemsControl.ItemTemplate.As<DataTemplate>().Template.As<MenuSearchItemVisualizer>();
                }
            }
			if(ms == null || ms.Item == null)
			{
				return;
			}
			var product = ms.Item.As<RestSearchItemProduct>().GetPureObject();
			if(product != null)
			{
                GetPresenter(sender).ShowProductOptions(product.Id);
			}
		}
	}
}
