/*
 * An ordinary, non-compound order item with its own price, sum and status and the modifiers not
 * marked common, built from each item that has no aggregation id.
 */
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.Delivery.DtoWrappers {
    internal sealed class OrderProductItemWrapper : CookingOrderItemWrapper {
        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

        public decimal Sum { get; set; }

        public DeliveryOrderItemStatusDto Status { get; set; }

        public List<OrderItemModifierWrapper> Modifiers { get; set; }
    }
}
