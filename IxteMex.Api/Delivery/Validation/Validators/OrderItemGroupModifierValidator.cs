/*
 * Validates the group modifiers attached to an order item. The public Validate resolves the item's
 * product, groups its modifiers by ModifierGroup and calls ValidateGroup for each group,
 * concatenating the messages. ValidateGroup resolves the group and each modifier's product and
 * requires a group to be all common or all splittable. It then finds the group modifiers available
 * to the parent (from the stored order item when one exists, otherwise from the product or its
 * template) and passes them to a Validate overload. That overload checks that the group is
 * available, that every part belongs to it, and that the summed amount is within the group's
 * bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class OrderItemGroupModifierValidator : ValidatorGeneric<DeliveryOrderItemDto>
    {
        /// <summary>
        /// Returns null when the group or any modifier product cannot be resolved, leaving those
        /// references to other validators. The part list comes from a GroupBy group, so it is never
        /// empty, which the calls to First rely on.
        /// </summary>
        private static string ValidateGroup(DeliveryOrderDtoValidationContext validationContext,
            // Orders Service DTO.
            DeliveryOrderItemDto parentItemDto, 
            // Orders Service API.
            IProduct frontParentItemProduct,
            // Orders Service DTO.
            ProductGroupDto modifierGroupDto,
            // Orders Service DTO.
            IList<DeliveryOrderItemModifierDto> orderItemModifierGroupPartDtos)
        {
            var operationService = validationContext.OperationService;

            var orderDto = validationContext.RootObject;

            var modifierProductGroup = operationService.TryGetProductGroupById(modifierGroupDto.ProductGroupId);
            if (modifierProductGroup == null) return null;

            // Orders Service API.
            var modifierGroupModifierGroupPartsWithFrontProduct =
                orderItemModifierGroupPartDtos.Select(m =>
                        new OrderItemModifierGroupPartDtoWithFrontProduct(m,
                            operationService.TryGetProductById(m.Product.ProductId)))
                    .ToList();

            // Each modifier DTO is paired with its product; if any product is missing, the whole
            // group is skipped.
            if (modifierGroupModifierGroupPartsWithFrontProduct.Any(fp => fp.FrontProduct == null)) return null;

            // Mixing common and non-common modifiers in one group is an error, reported with the
            // resolved group's name.
            if (orderItemModifierGroupPartDtos.Any(m => m.Common)
                && orderItemModifierGroupPartDtos.Any(m => !m.Common))
                return string.Format(DeliveryLocalResources.AllModifiersFromOneGroupMustBeCommonOrSplittable,
                    modifierProductGroup.Name);

            // After the check above, the first part's Common flag stands for the whole group.
            var isCommonModifiers = orderItemModifierGroupPartDtos.First().Common;

            // In the stored order, common modifiers are matched to the parent item's own Id and
            // splittable ones to its OrderItemsAggregationId. The stored item is used only if the
            // order itself exists.
            var frontOrder =
                operationService.TryGetDeliveryOrderById(orderDto.OrderId.GetValueOrFakeDefault());
            var frontParentItem = frontOrder != null
                ? operationService.GetProductsByOrder(frontOrder).SingleOrDefault(p =>
                    p.Id == (isCommonModifiers
                        ? parentItemDto.Id
                        : parentItemDto.OrderItemsAggregationId.GetValueOrFakeDefault()))
                : null;

            // With nothing stored to compare against, the available groups come from the product.
            // If it has a template, they come from the template, split into common or splittable;
            // otherwise they come directly from the product.
            if (frontOrder == null || frontParentItem == null)
            {
                var frontParentItemAvailableGroupModifiers =
                frontParentItemProduct.Template != null
                    ? (
                        isCommonModifiers
                            ? operationService.GetCommonGroupModifiersByCompoundItemTemplateCache(frontParentItemProduct.Template)
                            : operationService.GetSplittableGroupModifiersByCompoundItemTemplate(frontParentItemProduct.Template)
                        )
                    : operationService.GetGroupModifiersByProduct(frontParentItemProduct);

                return Validate(parentItemDto, orderItemModifierGroupPartDtos, modifierGroupDto,
                    modifierGroupModifierGroupPartsWithFrontProduct,
                    frontParentItemAvailableGroupModifiers, modifierProductGroup);
            }
            else
            {
                // A stored compound item offers separate common and component group modifiers. Any
                // other stored item must be an IOrderProductItem, and the cast throws if it is
                // not.
                var frontParentItemAsCompoundItem = frontParentItem as IOrderCompoundItem;
                IReadOnlyList<IFixedGroupModifier> frontParentItemAvailableGroupModifiers;
                if (frontParentItemAsCompoundItem != null)
                {
                    frontParentItemAvailableGroupModifiers = isCommonModifiers
                        ? frontParentItemAsCompoundItem.AvailableCommonGroupModifiers
                        : frontParentItemAsCompoundItem.AvailableComponentGroupModifiers;
                }
                else
                {
                    frontParentItemAvailableGroupModifiers = ((IOrderProductItem)frontParentItem).AvailableGroupModifiers;
                }

                return Validate(parentItemDto, orderItemModifierGroupPartDtos, modifierGroupDto,
                    modifierGroupModifierGroupPartsWithFrontProduct,
                    frontParentItemAvailableGroupModifiers, modifierProductGroup);
            }
        }

        /// <summary>
        /// The two Validate overloads share the same body and differ only in the element type of
        /// the available group modifiers. The matching available group is the one whose
        /// ProductGroup equals the resolved group.
        /// </summary>
        private static string Validate(
            // Orders Service DTO.
            DeliveryOrderItemDto parentItemDto, 
            // Orders Service DTO in IEnumerable.
            IEnumerable<DeliveryOrderItemModifierDto> orderItemModifierDtos,
            // Orders Service DTO.
            ProductGroupDto modifierProductGroupDto,
            // Orders Service DTO in IEnumerable + Orders Service API.
            IEnumerable<OrderItemModifierGroupPartDtoWithFrontProduct> orderItemModifierGroupPartDtosWithFrontProduct,
            // Orders Service API in IEnumerable.
            IEnumerable<IGroupModifier> frontParentItemAvailableGroupModifiers,
            // Orders Service API.
            IProductGroup frontProductGroup)
        {
            // SingleOrDefault throws if two available group modifiers have an equal ProductGroup.
            var correspondingFrontParentItemAvailableGroupModifier =
                frontParentItemAvailableGroupModifiers.SingleOrDefault(m => m.ProductGroup.Equals(frontProductGroup));
            if (correspondingFrontParentItemAvailableGroupModifier == null)
            {
                // The group name in the message comes from the first part's ModifierGroup DTO.
                return string.Format(DeliveryLocalResources.GroupModifierIsNotAvailableForOrderItem,
                    orderItemModifierGroupPartDtosWithFrontProduct.First().ModifierDto.ModifierGroup.Name,
                    parentItemDto.Product.Name);
            }

            // Each part not found among the available group's Items adds one message, so all
            // unavailable parts are reported together before any amount check.
            var errorsBuilder = new StringBuilder();
            foreach (var orderItemModifierGroupPartDtoWithFrontProduct in orderItemModifierGroupPartDtosWithFrontProduct)
            {
                var correspondingChildModifier =
                    correspondingFrontParentItemAvailableGroupModifier.Items.SingleOrDefault(i =>
                        i.Product.Equals(orderItemModifierGroupPartDtoWithFrontProduct.FrontProduct));

                if (correspondingChildModifier == null)
                {
                    errorsBuilder.AppendFormat(DeliveryLocalResources.GroupModifierPartIsNotAvailableForGroupModifier,
                        orderItemModifierGroupPartDtoWithFrontProduct.ModifierDto.Product.Name,
                        modifierProductGroupDto.Name);
                }
            }

            if (errorsBuilder.Length > 0)
                return errorsBuilder.ToString();

            // Both bounds are inclusive. Example: minimum 1, maximum 3, parts with amounts 2 and 2
            // sum to 4, which is above 3, so the message receives 1, 3 and 4.
            var groupModifierPartsAmount = orderItemModifierDtos.Sum(i => i.Amount);
            if (groupModifierPartsAmount < correspondingFrontParentItemAvailableGroupModifier.MinimumAmount
                || groupModifierPartsAmount > correspondingFrontParentItemAvailableGroupModifier.MaximumAmount)
            {
                return string.Format(DeliveryLocalResources.GroupModifierPartsAmountIsOutOfRange,
                    modifierProductGroupDto.Name, parentItemDto.Product.Name,
                    correspondingFrontParentItemAvailableGroupModifier.MinimumAmount,
                    correspondingFrontParentItemAvailableGroupModifier.MaximumAmount, groupModifierPartsAmount);
            }
            
            return null;
        }

        /// <summary>
        /// Runs the same checks as the overload above, for fixed group modifiers.
        /// </summary>
        private static string Validate(
            // Orders Service DTO.
            DeliveryOrderItemDto parentItemDto, 
            // Orders Service DTO in IEnumerable.
            IEnumerable<DeliveryOrderItemModifierDto> orderItemModifierDtos,
            // Orders Service DTO.
            ProductGroupDto modifierProductGroupDto,
            // Orders Service DTO in IEnumerable + Orders Service API.
            IEnumerable<OrderItemModifierGroupPartDtoWithFrontProduct> orderItemModifierGroupPartDtosWithFrontProduct,
            // Orders Service API in IEnumerable.
            IEnumerable<IFixedGroupModifier> frontParentItemAvailableGroupModifiers,
            // Orders Service API.
            IProductGroup frontProductGroup)
        {
            var correspondingFrontParentItemAvailableGroupModifier =
                frontParentItemAvailableGroupModifiers.SingleOrDefault(m => m.ProductGroup.Equals(frontProductGroup));
            if (correspondingFrontParentItemAvailableGroupModifier == null)
            {
                return string.Format(DeliveryLocalResources.GroupModifierIsNotAvailableForOrderItem,
                    orderItemModifierGroupPartDtosWithFrontProduct.First().ModifierDto.ModifierGroup.Name,
                    parentItemDto.Product.Name);
            }

            var errorsBuilder = new StringBuilder();
            foreach (var orderItemModifierGroupPartDtoWithFrontProduct in orderItemModifierGroupPartDtosWithFrontProduct)
            {
                var correspondingChildModifier =
                    correspondingFrontParentItemAvailableGroupModifier.Items.SingleOrDefault(i =>
                        i.Product.Equals(orderItemModifierGroupPartDtoWithFrontProduct.FrontProduct));

                if (correspondingChildModifier == null)
                {
                    errorsBuilder.AppendFormat(DeliveryLocalResources.GroupModifierPartIsNotAvailableForGroupModifier,
                        orderItemModifierGroupPartDtoWithFrontProduct.ModifierDto.Product.Name,
                        modifierProductGroupDto.Name);
                }
            }

            if (errorsBuilder.Length > 0)
                return errorsBuilder.ToString();
            
            var groupModifierPartsAmount = orderItemModifierDtos.Sum(i => i.Amount);
            if (groupModifierPartsAmount < correspondingFrontParentItemAvailableGroupModifier.MinimumAmount
                || groupModifierPartsAmount > correspondingFrontParentItemAvailableGroupModifier.MaximumAmount)
            {
                return string.Format(DeliveryLocalResources.GroupModifierPartsAmountIsOutOfRange,
                    modifierProductGroupDto.Name, parentItemDto.Product.Name,
                    correspondingFrontParentItemAvailableGroupModifier.MinimumAmount,
                    correspondingFrontParentItemAvailableGroupModifier.MaximumAmount, groupModifierPartsAmount);
            }
            
            return null;
        }

        /// <summary>
        /// Returns null when every group passes, otherwise all group messages joined with no
        /// separator.
        /// </summary>
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderItemDto parentItemDto)
        {
            //  получим продукт, из-за которого заказана позиция
            var frontParentItemProduct = validationContext.OperationService.TryGetProductById(parentItemDto.Product.ProductId);
            // An unresolved product is left to other validators.
            if (frontParentItemProduct == null) return null;

            // Orders Service DTO in IGrouping.
            var groupedOrderItemModifierGroupModifierPartsDtoByModifierProductGroupDto = parentItemDto.Modifiers
                .Where(m => m.ModifierGroup != null)
                .GroupBy(m => m.ModifierGroup);

            var errorsBuilder = new StringBuilder();

            // Modifiers with a null ModifierGroup were filtered out and are not checked. Appending
            // a null result adds nothing.
            groupedOrderItemModifierGroupModifierPartsDtoByModifierProductGroupDto.ForEach(
                groupModifierWithChildren => errorsBuilder.Append(ValidateGroup(validationContext,
                    parentItemDto, frontParentItemProduct,
                    groupModifierWithChildren.Key, groupModifierWithChildren.ToList())));

            return errorsBuilder.Length > 0 ? errorsBuilder.ToString() : null;
        }

        /// <summary>
        /// Pairs a modifier DTO with its resolved product. The product may be null, which
        /// ValidateGroup checks, while a null DTO throws.
        /// </summary>
        private sealed class OrderItemModifierGroupPartDtoWithFrontProduct
        {
            public DeliveryOrderItemModifierDto ModifierDto { get; }
            public IProduct FrontProduct { get; }

            public OrderItemModifierGroupPartDtoWithFrontProduct(DeliveryOrderItemModifierDto modifierDto,
                IProduct frontProduct)
            {
                if (modifierDto == null) throw new ArgumentNullException(nameof(modifierDto));

                ModifierDto = modifierDto;
                FrontProduct = frontProduct;
            }
        }
    }
}
