/*
 * Applies the same price check to an order item with its own size. The price computed for the
 * product, size, client price category and delivery date must equal the sent price unless
 * PricePredefined is set. An unknown product or size passes.
 */
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class OrderItemPriceValidator : ValidatorGeneric<DeliveryOrderItemDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderItemDto deliveryOrderItemDto)
        {
            var frontProduct = validationContext.OperationService.TryGetProductById(deliveryOrderItemDto.Product.ProductId);
            if (frontProduct == null) return null;

            // Stays null when the item has no size, and the price is then computed without one.
            IxteMex.Api.Data.Assortment.IProductSize frontProductSize = null;
            if (deliveryOrderItemDto.Size != null)
            {
                frontProductSize = validationContext.OperationService.TryGetProductSizeById(deliveryOrderItemDto.Size.Id);
                if (frontProductSize == null) return null;
            }

            var productCorrectPrice = validationContext.OperationService.GetPrice(frontProduct, frontProductSize,
                validationContext.OperationService.ClientPriceCategory,
                validationContext.RootObject.DeliveryDate.GetValueOrFakeDefault());

            // The message shows the product name, the sent price and the computed price, in that
            // order.
            return deliveryOrderItemDto.PricePredefined || productCorrectPrice == deliveryOrderItemDto.Price
                ? null
                : string.Format(
                    DeliveryLocalResources.PriceOfProductIsNotEqualToCallCenterPriceValueFormat,
                    deliveryOrderItemDto.Product.Name,
                    deliveryOrderItemDto.Price, productCorrectPrice);
        }
    }
}
