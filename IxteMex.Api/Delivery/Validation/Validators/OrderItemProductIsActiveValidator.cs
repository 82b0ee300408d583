/*
 * Rejects an order item whose product is inactive or not included in the delivery section's menu.
 * Unknown products pass.
 */
using System.Linq;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class OrderItemProductIsActiveValidator : ValidatorGeneric<DeliveryOrderItemDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderItemDto deliveryOrderItemDto)
        {
            var frontProduct = validationContext.OperationService.TryGetProductById(deliveryOrderItemDto.Product.ProductId);
            if (frontProduct == null) return null;

            // Inactivity is reported before the menu check is made.
            if (!frontProduct.IsActive)
            {
                return string.Format(DeliveryLocalResources.ProductNotActiveErrorDescriptionFormat, deliveryOrderItemDto.Product.Name);
            }

            // A null section list skips the menu check. An empty list fails it, because Contains
            // returns false.
            var frontProductIncludedInMenuSections = validationContext.OperationService.TryGetIncludedInMenuSectionsByProduct(frontProduct);
            if (frontProductIncludedInMenuSections != null && !frontProductIncludedInMenuSections.Contains(validationContext.OperationService.DeliverySection))
            {
                return string.Format(DeliveryLocalResources.ProductNotIncludedInMenuErrorDescriptionFormat, deliveryOrderItemDto.Product.Name);
            }

            return null;
        }
    }
}
