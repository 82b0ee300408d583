/*
 * Ties pricing of a delivery order's products to the delivery time: the base provider is built on
 * the delivery's order, and each distinct delivery DateTime is passed to ChangePricingTime.
 */
using System;
using System.Reactive.Linq;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Model.Deliveries;

namespace IxteMex.Model.Products.Menus.ProductPriceProviders
{
    internal class DeliveryOrderProductPriceProvider : OrderProductPriceProvider
    {
        public DeliveryOrderProductPriceProvider(IDeliveryModel delivery) : base(delivery.Order)
        {
            // StartWith applies the current delivery time at once, before any change arrives.
            subscriptions.Add(ObjectPath.CreateObservableFor(ObjectPath.CreatePath(DeliveryModel.DateTimeProperty), delivery)
                .StartWith(delivery)
                .Select(d => d.DateTime)
                .DistinctUntilChanged()
                .Subscribe(deliveryDate => productPriceProvider.ChangePricingTime(deliveryDate)));
        }
    }
}
