/*
 * Disposable view model for fast-food order editing that groups the order, a preliminary-orders
 * list, a menu, product search and navigation.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderEditFastFoodViewModel : IDisposable
    {
        IOrderModel Order { get; }
        IPreliminaryOrdersListModel PreliminaryOrdersList { get; }
        IMenuModel Menu { get; }
        /// <summary>
        /// Navigation is typed to IOpenedOrderInfoModel, so moving to the previous or next item
        /// yields opened-order info rather than full order models.
        /// </summary>
        INavigationModel<IOpenedOrderInfoModel> Navigation { get; }
        IProductSearchModel ProductSearch { get; }
    }
}
