/*
 * Base for order items that carry a single product.
 */
using Brarovo.Data;

namespace IxteMex.Api.Delivery.DtoWrappers {
    internal abstract class CookingOrderItemWrapper : RootOrderItemWrapper {
        public ProductDto Product { get; set; }
    }
}
