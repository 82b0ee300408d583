/*
 * One half of a compound item: its own product, price and sum, plus only the modifiers not marked
 * common, as the converter fills it.
 */
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.Delivery.DtoWrappers {
    internal sealed class CompoundItemComponentWrapper : EntityWrapper {
        public ProductDto Product { get; set; }
        public decimal Price { get; set; }
        public bool IsPricePredefined { get; set; }
        public decimal Sum { get; set; }
        public List<OrderItemModifierWrapper> Modifiers { get; set; }
    }
}
