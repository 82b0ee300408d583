/*
 * Disposable view model for order editing that groups the order, a menu and product search; it has
 * the fast-food members except navigation and preliminary orders.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderEditViewModel : IDisposable
    {
        IOrderModel Order { get; }
        IMenuModel Menu { get; }
        IProductSearchModel ProductSearch { get; }
    }
}
