/*
 * Exposes only an order, a menu and product search as get-only members, released together through
 * Dispose.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderEditViewModel : IDisposable
    {
        IOrderModel Order { get; }
		IMenuModel Menu { get; }
        IProductSearchModel ProductSearch { get; }
    }
}
