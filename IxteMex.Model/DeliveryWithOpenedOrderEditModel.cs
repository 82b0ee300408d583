/*
 * Sets up editing of a delivery whose order is open. It requires the delivery and its order,
 * builds the menu for editing that order, and feeds a product search from the products that the
 * menu's dynamic region allows.
 */
using System;
using System.Linq;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Model.Incoming.Deliveries;
using IxteMex.Model.Incoming.Products.Menus;
using IxteMex.MvcFramework.Services;

namespace IxteMex.Model
{
	internal sealed class DeliveryWithOpenedOrderEditModel : DisposableModelBase<DeliveryWithOpenedOrderEditModel>, IDeliveryWithOpenedOrderEditModel
    {
		/// <exception cref="ArgumentNullException" accessor="get"><paramref name="delivery"/> равно <see langword="null"/></exception>
		/// <exception cref="ArgumentException" accessor="get"><paramref name="delivery"/>.Order равно <see langword="null"/></exception>
        public DeliveryWithOpenedOrderEditModel(IDeliveryModel delivery)
		{
			if (delivery == null)
			{
				throw new ArgumentNullException("delivery");
			}
			if (delivery.Order == null)
			{
				throw new ArgumentException("Delivery must have order", "delivery");
			}

			Delivery = delivery;

			// The menu must exist first, because its dynamic region supplies both the filter for
			// the product list and the price provider for the search.
			Menu = AddDisposable(ModelFactoryBase.Instance.GetMenuForDeliveryOrderEdit(delivery));

			IProductModel[] allProducts = ModelFactory.AllProducts.GetAllProducts().Where(Menu.DynamicRegion.Filter.Check).ToArray();
			// Both the menu and the search are registered with AddDisposable and released with
			// this model.
			ProductSearch = AddDisposable(ModelFactoryBase.Instance.GetProductSearch(allProducts, Menu.DynamicRegion.HierarchicalMenu.ProductPriceProvider, true, null));
		}

		public IDeliveryModel Delivery { get; }

        public IMenuModel Menu { get; }

		public IProductSearchModel ProductSearch { get; }
	}
}
