/*
 * A modifier attached to an item or component, copied field by field from its DTO; whether it is
 * common is kept only by the list that holds it.
 */
using Brarovo.Data;

namespace IxteMex.Api.Delivery.DtoWrappers {
    internal sealed class OrderItemModifierWrapper : EntityWrapper {
        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

        public decimal Sum { get; set; }

        public ProductGroupDto ModifierGroup { get; set; }

        public DeletionMethodDto DeletionMethod { get; set; }

        public decimal Amount { get; set; }

        public ProductDto Product { get; set; }
    }
}
