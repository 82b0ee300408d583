/*
 * A compound order item built from one or two components; its Id is the aggregation id, and
 * SecondaryComponent stays null for a single component.
 */
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.Delivery.DtoWrappers {
    internal sealed class CompoundItemWrapper : RootOrderItemWrapper {
        public CompoundItemComponentWrapper PrimaryComponent { get; set; }
        public CompoundItemComponentWrapper SecondaryComponent { get; set; }
        public List<OrderItemModifierWrapper> CommonModifiers { get; set; }
        public DeliveryOrderItemStatusDto Status { get; set; }
    }
}
