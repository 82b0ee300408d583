/*
 * Checks that an order item's compound form agrees with its product and with the saved order. An
 * item counts as compound when it carries an aggregation id. That id is required when the product
 * has a template and forbidden when the product has none. For an order that is already saved, an
 * existing plain item may not become compound, and an existing compound item may not become plain.
 * A broken group of components throws instead of returning a message.
 */
using System;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    sealed internal class CompoundOrderItemValidator : ValidatorGeneric<DeliveryOrderItemDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderItemDto objectToValidate)
        {
            var operationService = validationContext.OperationService;
            var rootObject = validationContext.RootObject;

            // The item's Product must be non-null. An unknown product id skips every check below.
            var orderItemProduct = operationService.TryGetProductById(objectToValidate.Product.ProductId);
            if (orderItemProduct == null)
                return null;

            if (orderItemProduct.Template != null)
            {
                if (!objectToValidate.OrderItemsAggregationId.HasValue)
                    return string.Format(DeliveryLocalResources.OrderItemNotCompoundButProductWithModifierSchemaFormat, objectToValidate.Product.Name);
            }
            else
            {
                if (objectToValidate.OrderItemsAggregationId.HasValue)
                    return string.Format(DeliveryLocalResources.OrderItemCompoundButProductWithoutModifierSchemaFormat, objectToValidate.Product.Name);
            }

            // When no saved order is found, for example for a new order, the check ends here.
            var order = operationService.TryGetDeliveryOrderById(rootObject.OrderId.GetValueOrFakeDefault());
            if (order == null)
                return null;

            var isCompoundOrderItemDto = objectToValidate.OrderItemsAggregationId.HasValue;

            // SingleOrDefault throws if the saved order holds more than one item with the matching
            // id.
            var orderProduct = operationService.GetProductsByOrder(order).SingleOrDefault(i => i.Id == objectToValidate.Id);
            var orderCompoundItem = operationService.GetProductsByOrder(order).SingleOrDefault(i => i.Id == objectToValidate.OrderItemsAggregationId.GetValueOrFakeDefault());

            if (orderProduct != null && isCompoundOrderItemDto)
                return string.Format(DeliveryLocalResources.CannotChangeOrderItemFromProductToCompound, orderProduct.Id);

            if (orderCompoundItem != null && !isCompoundOrderItemDto)
                return string.Format(DeliveryLocalResources.CannotChangeOrderItemFromCompoundToProduct, orderCompoundItem.Id);

            if (!isCompoundOrderItemDto)
                return null;

            // The components are all items that share this aggregation id, this one included.
            // Three such items, or a mix of split and unsplit ones, raise
            // InvalidOperationException.
            var compositeComponents = rootObject.DeliveryOrderItems.Where(i => i.OrderItemsAggregationId == objectToValidate.OrderItemsAggregationId).ToList();
            if (compositeComponents.Count > 2)
                throw new InvalidOperationException(string.Format("Count of compound item components more than 2 ({0}).", compositeComponents.Count));
            if (compositeComponents.Any(i => i.Splitted) && compositeComponents.Any(i => !i.Splitted))
                throw new InvalidOperationException("All components must be splitted, or not splitted.");

            return null;
        }
    }
}
