/*
 * Forwards product picks made in a hierarchical menu model to the general product-selected event,
 * keeping the original sender. The constructor rejects a null menu, stores it and subscribes to
 * the shared menu-product and loyalty-actions events.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер <see cref="IHierarchicalMenuModel" />
    /// </summary>
    internal sealed class HierarchicalMenuController : Controller
    {
        private readonly IHierarchicalMenuModel menu;
        public HierarchicalMenuController(IHierarchicalMenuModel menu)
        {
            if (menu == null)
                throw new ArgumentNullException("menu");

            this.menu = menu;

            Events.HierarchicalMenuProductSelected += ProductSelected;
            Events.ShowLoyaltyActionsMenu += ShowDynamicRegion;
        }

        private void ProductSelected(object sender, ModelEventArgs<IProductModel> e)
        {
            // Unwraps the product model from the event arguments and raises it as an ordinary
            // product selection.
            Events.OnProductSelected(sender, e.Model);
        }
        
        private void ShowDynamicRegion(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            
        }
    }
}
