/*
 * Bundles the delivery, menu and product search models that the editor of a delivery with an
 * opened order works against.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IDeliveryWithOpenedOrderEditModel : IDisposable {
        IDeliveryModel Delivery { get; }
        IMenuModel Menu { get; }
        IProductSearchModel ProductSearch { get; }
    }
}
