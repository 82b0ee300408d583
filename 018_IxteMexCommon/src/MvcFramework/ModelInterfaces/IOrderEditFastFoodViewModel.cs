/*
 * Groups, behind one disposable contract, the order, the preliminary orders list, the menu,
 * product search and a navigator over opened-order info items. Consumers read each through a
 * get-only property and release them together through Dispose.
 */
using System;

using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderEditFastFoodViewModel : IDisposable
    {
        IOrderModel Order { get; }

        IPreliminaryOrdersListModel PreliminaryOrdersList { get; }

        IMenuModel Menu { get; }

        INavigationModel<IOpenedOrderInfoModel> Navigation { get; }

        IProductSearchModel ProductSearch { get; }
    }
}
