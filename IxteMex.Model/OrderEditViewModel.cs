using System;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Model
{
    /// <summary>
    /// The ordinary order-edit screen: the order, a menu for it and product search over the products
    /// the menu allows, priced as the menu prices them.
    /// </summary>
    internal sealed class OrderEditViewModel : DisposableModelBase<OrderEditViewModel>, IOrderEditViewModel
    {
        public OrderEditViewModel(IOrderModel order)
        {
            Order = order ?? throw new ArgumentNullException(nameof(order));
            Menu = AddDisposable(ModelFactory.GetMenuForOrderEdit(order));
            IProductModel[] allProducts = ModelFactory.AllProducts.GetAllProducts().Where(Menu.DynamicRegion.Filter.Check).ToArray();
            ProductSearch = AddDisposable(ModelFactory.GetProductSearch(allProducts, Menu.DynamicRegion.HierarchicalMenu.ProductPriceProvider));
        }

        public IOrderModel Order { get; }

        public IMenuModel Menu { get; }

        public IProductSearchModel ProductSearch { get; }
    }
}
