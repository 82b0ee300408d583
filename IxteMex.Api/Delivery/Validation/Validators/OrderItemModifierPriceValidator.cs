/*
 * Checks that a modifier's price equals the price the operation service computes for its product.
 * The computation uses the parent order item's size, the client price category and the order's
 * delivery date. A predefined price skips the comparison, and an unknown product or size makes the
 * check pass.
 */
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class OrderItemModifierPriceValidator : ValidatorGeneric<DeliveryOrderItemModifierDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderItemModifierDto deliveryOrderItemModifierDto)
        {
            // Single throws unless exactly one order item contains a modifier with this Id.
            var modifierParentItemDto = validationContext.RootObject.DeliveryOrderItems.Single(
                oi => oi.Modifiers.Any(m => m.Id == deliveryOrderItemModifierDto.Id));

            var modifierFrontProduct = validationContext.OperationService.TryGetProductById(deliveryOrderItemModifierDto.Product.ProductId);
            if (modifierFrontProduct == null) return null;

            // Stays null when the parent item has no size, and GetPrice then receives null.
            IxteMex.Api.Data.Assortment.IProductSize modifierFrontProductSize = null;
            if (modifierParentItemDto.Size != null)
            {
                modifierFrontProductSize = validationContext.OperationService.TryGetProductSizeById(modifierParentItemDto.Size.Id);
                if (modifierFrontProductSize == null) return null;
            }

            var productCorrectPrice = validationContext.OperationService.GetPrice(modifierFrontProduct,
                modifierFrontProductSize, validationContext.OperationService.ClientPriceCategory,
                validationContext.RootObject.DeliveryDate.GetValueOrFakeDefault());

            // The comparison is exact equality. Any difference produces a message with the product
            // name, the sent price and the computed price.
            return deliveryOrderItemModifierDto.PricePredefined || productCorrectPrice == deliveryOrderItemModifierDto.Price
                ? null
                : string.Format(
                    DeliveryLocalResources.PriceOfProductIsNotEqualToCallCenterPriceValueFormat,
                    deliveryOrderItemModifierDto.Product.Name,
                    deliveryOrderItemModifierDto.Price, productCorrectPrice);
        }
    }
}
