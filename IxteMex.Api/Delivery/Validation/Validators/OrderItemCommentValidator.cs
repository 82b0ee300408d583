/*
 * Rejects order item comments when item comments are disabled for the delivery section, unless the
 * stored item already carries a comment.
 */
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class OrderItemCommentValidator : ValidatorGeneric<DeliveryOrderItemDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderItemDto objectToValidate)
        {
            var deliverySection = validationContext.OperationService.DeliverySection;
            // When comments are enabled, any text is allowed.
            if (deliverySection.OrderItemCommentsEnabled) return null;

            var orderDto = validationContext.RootObject;
            // With no stored order, any non-empty comment is an error.
            var frontOrder = validationContext.OperationService.TryGetDeliveryOrderById(orderDto.OrderId.GetValueOrFakeDefault());
            if (frontOrder == null)
                return string.IsNullOrEmpty(objectToValidate.Comment)
                    ? null
                    : DeliveryLocalResources.CannotChangeOrderItemCommentBecauseItIsDisabledAtDeliverySection;

            // The stored item is matched by Id, and SingleOrDefault throws if two items match. A
            // missing item, or one whose Comment is null, is treated like a new item. A stored
            // item with a non-null comment accepts any incoming comment.
            var frontOrderItem = validationContext.OperationService.GetProductsByOrder(frontOrder)
                                                  .SingleOrDefault(i => i.Id == objectToValidate.Id);
            if (frontOrderItem?.Comment == null)
                return string.IsNullOrEmpty(objectToValidate.Comment)
                    ? null
                    : DeliveryLocalResources.CannotChangeOrderItemCommentBecauseItIsDisabledAtDeliverySection;
    
            return null;
        }
    }
}
