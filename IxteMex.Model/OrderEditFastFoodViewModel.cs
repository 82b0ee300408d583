using System;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Model.Orders;
using IxteMex.Model.PreliminaryOrders;

namespace IxteMex.Model
{
    /// <summary>
    /// The fast-food edit screen: what the ordinary edit screen holds, the preliminary orders, and
    /// stepping from this order to its neighbours among the opened orders the user sees.
    /// </summary>
    internal sealed class OrderEditFastFoodViewModel : DisposableModelBase<OrderEditFastFoodViewModel>, IOrderEditFastFoodViewModel
    {
        public OrderEditFastFoodViewModel(IOrderModel order)
        {
            Order = order ?? throw new ArgumentNullException(nameof(order));
            PreliminaryOrdersList = AddDisposable(new PreliminaryOrdersListModel(order));
            Menu = AddDisposable(ModelFactory.GetMenuForOrderEdit(order));
            IProductModel[] allProducts = ModelFactory.AllProducts.GetAllProducts().Where(Menu.DynamicRegion.Filter.Check).ToArray();
            ProductSearch = AddDisposable(ModelFactory.GetProductSearch(allProducts, Menu.DynamicRegion.HierarchicalMenu.ProductPriceProvider));

            // An order not listed yet (a new one) has no neighbours to step to.
            IOpenedOrderInfoModel current = ModelFactory.AllOrders.TryGetOpenedOrderInfoById(order.Id);
            Navigation = current != null
                ? AddDisposable(new NavigationModel<IOpenedOrderInfoModel>(current, ModelFactory.AllOrders.CurrentUserVisibleOrders))
                : AddDisposable(new NavigationModel<IOpenedOrderInfoModel>(new OpenedOrderInfoModel(order.Builder)));
        }

        public IOrderModel Order { get; }

        public IPreliminaryOrdersListModel PreliminaryOrdersList { get; }

        public IMenuModel Menu { get; }

        public INavigationModel<IOpenedOrderInfoModel> Navigation { get; }

        public IProductSearchModel ProductSearch { get; }
    }
}
