/*
 * Checks an order item's size against the scale of its product, using the template's scale when
 * the product has a template.
 */
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
	internal sealed class OrderItemSizeValidator : ValidatorGeneric<DeliveryOrderItemDto>
	{
		public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderItemDto deliveryOrderItemDto)
		{
			IOperationServiceProxy proxy = validationContext.OperationService;
			IProduct frontItemProduct = proxy.TryGetProductById(deliveryOrderItemDto.Product.ProductId);
			// Products the front does not know are not checked.
			if (frontItemProduct == null)
			{
				return null;
			}
			IProductScale itemScale = frontItemProduct.Template != null ? frontItemProduct.Template.Scale : frontItemProduct.Scale;
			// Size and scale must both be present or both absent; when both are absent the item
			// passes.
			if (itemScale == null && deliveryOrderItemDto.Size != null)
			{
				return string.Format(DeliveryLocalResources.ProductHasSizeAndNotScaleErrorDescriptionFormat, frontItemProduct.Name);
			}
			if (itemScale != null && deliveryOrderItemDto.Size == null)
			{
				return string.Format(DeliveryLocalResources.ProductHasScaleAndNotSizeErrorDescriptionFormat, frontItemProduct.Name);
			}
			if (itemScale == null)
			{
				return null;
			}
			IProductSize orderProductSize = proxy.TryGetProductSizeById(deliveryOrderItemDto.Size.Id);
			// A size id the front does not know passes without further checks.
			if (orderProductSize == null)
			{
				return null;
			}
			// The size must belong to the scale and must not be among the product's disabled
			// sizes; a null disabled list counts as none.
			if (proxy.GetProductScaleSizes(itemScale).Contains(orderProductSize) == false)
			{
				return string.Format(DeliveryLocalResources.ProductSizeNotMatchesProductScaleErrorDescriptionFormat, orderProductSize.Name, frontItemProduct.Name);
			}
			var frontDisabledSizes = proxy.TryGetDisabledSizesByProduct(frontItemProduct);
			if (frontDisabledSizes != null && frontDisabledSizes.Contains(orderProductSize))
			{
				return string.Format(DeliveryLocalResources.ProductSizeIsDisabledForProductErrorDescriptionFormat, orderProductSize.Name, frontItemProduct.Name);
			}
			return null;
		}
	}
}
