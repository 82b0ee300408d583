/*
 * Checks that a simple modifier on a delivery order item is allowed for that item and that its
 * amount is within range. Validate first finds the parent item DTO. It then prefers the modifier
 * list of the matching item in the existing front order. If that order or item is missing, it
 * falls back to the lists the assortment gives for the parent product or its template.
 * ValidateModifier then searches the chosen list by product and returns an error message or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
	internal sealed class OrderItemSimpleModifierValidator : ValidatorGeneric<DeliveryOrderItemModifierDto>
	{
		/// <summary>
		/// Looks up the modifier by product equality. A miss gives the not-available message, and
		/// an amount outside the inclusive Minimum to Maximum range gives the out-of-range message.
		/// Example: with a range of 0 to 3, amount 4 fails and amount 3 passes.
		/// </summary>
		private static string ValidateModifier(DeliveryOrderItemDto parentItemDto, DeliveryOrderItemModifierDto orderItemModifier,
											   IProduct frontModifierProduct, IReadOnlyList<ISimpleModifier> availableSimpleModifiers)
		{
			var availableModifier = availableSimpleModifiers.FirstOrDefault(m => m.Product.Equals(frontModifierProduct));
			if (availableModifier == null)
			{
				return string.Format(DeliveryLocalResources.ModifierIsNotAvailableForOrderItem, orderItemModifier.Product.Name, parentItemDto.Product.Name);
			}
			if (orderItemModifier.Amount < availableModifier.MinimumAmount || orderItemModifier.Amount > availableModifier.MaximumAmount)
			{
				return string.Format(
					DeliveryLocalResources.ModifierAmountIsOutOfRange,
					orderItemModifier.Product.Name,
					parentItemDto.Product.Name,
					availableModifier.MinimumAmount,
					availableModifier.MaximumAmount,
					orderItemModifier.Amount);
			}
			return null;
		}

		/// <summary>
		/// Runs the same checks as the overload above; the compiler picks this one when the list
		/// comes from an existing order item.
		/// </summary>
		private static string ValidateModifier(DeliveryOrderItemDto parentItemDto, DeliveryOrderItemModifierDto orderItemModifier,
										IProduct frontModifierProduct, IReadOnlyList<IFixedSimpleModifier> availableSimpleModifiers)
		{
			var availableModifier = availableSimpleModifiers.FirstOrDefault(m => m.Product.Equals(frontModifierProduct));
			if (availableModifier == null)
			{
				return string.Format(DeliveryLocalResources.ModifierIsNotAvailableForOrderItem, orderItemModifier.Product.Name, parentItemDto.Product.Name);
			}
			if (orderItemModifier.Amount < availableModifier.MinimumAmount || orderItemModifier.Amount > availableModifier.MaximumAmount)
			{
				return string.Format(
					DeliveryLocalResources.ModifierAmountIsOutOfRange,
					orderItemModifier.Product.Name,
					parentItemDto.Product.Name,
					availableModifier.MinimumAmount,
					availableModifier.MaximumAmount,
					orderItemModifier.Amount);
			}
			return null;
		}

		public override string Validate(DeliveryOrderDtoValidationContext validationContext,
			DeliveryOrderItemModifierDto orderItemModifierDto)
		{
			IOperationServiceProxy operationService = validationContext.OperationService;
			Brarovo.Data.DeliveryOrderDto orderDto = validationContext.RootObject;

			// Modifiers that belong to a modifier group are not checked by this validator.
			if (orderItemModifierDto.ModifierGroup != null)
			{
				return null;
			}

			// Modifier or parent products the front does not know pass without an error.
			var modifierFrontProduct = operationService.TryGetProductById(orderItemModifierDto.Product.ProductId);
			if (modifierFrontProduct == null)
			{
				return null;
			}

			// Single throws unless exactly one order item's Modifiers contains this modifier.
			var parentItemDto = orderDto.DeliveryOrderItems.Single(i => i.Modifiers.Contains(orderItemModifierDto));
			var parentItemFrontProduct = operationService.TryGetProductById(parentItemDto.Product.ProductId);
			if (parentItemFrontProduct == null)
			{
				return null;
			}

			bool isCommonModifier = orderItemModifierDto.Common;

			IDeliveryOrder frontOrder = operationService.TryGetDeliveryOrderById(orderDto.OrderId.GetValueOrFakeDefault());
			// A common modifier is matched against the item DTO's own Id, and a non-common one
			// against its aggregation id.
			IOrderCookingItem parentOrderItem = frontOrder != null ? operationService.GetProductsByOrder(frontOrder).
				SingleOrDefault(i => i.Id == (isCommonModifier ? parentItemDto.Id : parentItemDto.OrderItemsAggregationId.GetValueOrFakeDefault())) : null;

			if (frontOrder == null || parentOrderItem == null)
			{ // Такое может быть, если заказ до орфа дошел, но не добрался до корки, 
				// а операция обновления заказа в посреднике сбойнула и он откатился до "New" либо его вообще нет

				IReadOnlyList<ISimpleModifier> availableModifiers;
				// For a product with a template, common modifiers use the template's common list
				// and the others use its splittable list.
				if (parentItemFrontProduct.Template != null)
				{
					if (isCommonModifier)
					{
						availableModifiers = operationService.GetCommonSimpleModifiersByCompoundItemTemplate(parentItemFrontProduct.Template);
					}
					else
					{
						availableModifiers = operationService.GetSplittableSimpleModifiersByCompoundItemTemplate(parentItemFrontProduct.Template);
					}
				}
				else
				{
					// A product without a template uses its own simple modifier list.
					availableModifiers = operationService.GetSimpleModifiersByProduct(parentItemFrontProduct);
				}

				return ValidateModifier(parentItemDto, orderItemModifierDto, modifierFrontProduct, availableModifiers);
			}

			// A compound order item offers separate common and component lists; any other item is
			// cast to IOrderProductItem, which throws if it is neither.
			var parentCompoundItem = parentOrderItem as IOrderCompoundItem;
			IReadOnlyList<IFixedSimpleModifier> availableModifiers2;
			if (parentCompoundItem != null)
			{
				availableModifiers2 = isCommonModifier ? parentCompoundItem.AvailableCommonSimpleModifiers : parentCompoundItem.AvailableComponentSimpleModifiers;
			}
			else
			{
				availableModifiers2 = ((IOrderProductItem)parentOrderItem).AvailableSimpleModifiers;
			}

			return ValidateModifier(parentItemDto, orderItemModifierDto, modifierFrontProduct, availableModifiers2);
		}
	}
}
