/*
 * Turns server delivery order item DTOs into wrappers by grouping them on aggregation id. Items
 * without an aggregation id become plain product items. Each aggregated group collapses into one
 * compound item whose components come from its first one or two DTOs. Common modifiers go to the
 * compound item and the rest go to the item or component that owns them; the compound item's own
 * fields all come from its primary DTO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Delivery.DtoWrappers {
    internal static class ServerDtoToWrappersConverter {
        /// <summary>
        /// Output follows the first appearance of each aggregation id, because GroupBy keeps that
        /// order; an empty collection gives an empty list, and ToList forces the lazy Select of
        /// plain items.
        /// </summary>
        public static List<RootOrderItemWrapper> ConvertOrderItems(ICollection<DeliveryOrderItemDto> deliveryItems) {
            return deliveryItems
                .GroupBy(g => g.OrderItemsAggregationId)
                .SelectMany(group => ConvertDeliveryOrderItemsGroupedByAggregationId(group.Key, group.ToList()))
                .ToList();
        }

        private static IEnumerable<RootOrderItemWrapper> ConvertDeliveryOrderItemsGroupedByAggregationId(Guid? aggregationId,
            IList<DeliveryOrderItemDto> items) {
            // Items with no aggregation id are converted one by one, giving one wrapper per DTO.
            if (aggregationId == null) {
                return items.Select(ConvertToOrderProductItem);
            }
            // OrderBy is stable, so the MainPiece item comes first and the rest keep their input
            // order; a group is never empty, so index 0 exists. Example: B (not main) then A
            // (main) gives primary A and secondary B.
            var itemDtos = items.OrderBy(o => o.MainPiece ? 0 : 1).ToArray();
            var primaryComponentDto = itemDtos[0];
            DeliveryOrderItemDto secondaryComponentDto = null;
            primaryComponentDto.Rank = itemDtos[0].Rank;
            // Only the first two DTOs are used; any further items in the group do not reach the
            // result.
            if (itemDtos.Length > 1) {
                secondaryComponentDto = itemDtos[1];
            }
            // Common modifiers are read from the primary DTO only; the components then drop every
            // common modifier from their own lists.
            var commonModifiers = itemDtos[0].Modifiers.Where(m => m.Common).ToList();
            // One compound wrapper per group, returned through AsSequence so it fits the
            // SelectMany in ConvertOrderItems.
            return ConvertToCompoundItem(primaryComponentDto, secondaryComponentDto, commonModifiers, aggregationId.Value).AsSequence();
        }

        private static OrderProductItemWrapper ConvertToOrderProductItem(DeliveryOrderItemDto item) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            return new OrderProductItemWrapper {
                Id = item.Id,
                Amount = item.Amount,
                Comment = item.Comment,
                Deleted = item.Deleted,
                DeletionMethod = item.DeletionMethod,
                Modifiers = item.Modifiers.Where(m => !m.Common).Select(ConvertToOrderItemModifier).ToList(),
                GuestId = item.GuestId.GetValueOrDefault(),
                Waiter = item.Waiter,
                ComboId = item.ComboId,
                ComboGroupId = item.ComboGroupId,
                Size = item.Size,
                Price = item.Price,
                IsPricePredefined = item.PricePredefined,
                Product = item.Product,
                Sum = item.Sum,
                Status = item.Status,
                Rank = item.Rank
            };
        }

        /// <summary>
        /// Copies only id, deletion, price, sum, product and non-common modifiers; amount, size,
        /// comment and status are set on the compound wrapper instead.
        /// </summary>
        private static CompoundItemComponentWrapper ConvertToCompoundItemComponent(DeliveryOrderItemDto item) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            return new CompoundItemComponentWrapper {
                Id = item.Id,
                Deleted = item.Deleted,
                Sum = item.Sum,
                Price = item.Price,
                IsPricePredefined = item.PricePredefined,
                Product = item.Product,
                Modifiers = item.Modifiers.Where(m => !m.Common).Select(ConvertToOrderItemModifier).ToList()
            };
        }

        /// <summary>
        /// The Common flag is not copied, so the caller must put the result in the right list.
        /// </summary>
        private static OrderItemModifierWrapper ConvertToOrderItemModifier(DeliveryOrderItemModifierDto modifier) {
            return new OrderItemModifierWrapper {
                Id = modifier.Id,
                Deleted = modifier.Deleted,
                Amount = modifier.Amount,
                DeletionMethod = modifier.DeletionMethod,
                ModifierGroup = modifier.ModifierGroup,
                Price = modifier.Price,
                IsPricePredefined = modifier.PricePredefined,
                Product = modifier.Product,
                Sum = modifier.Sum
            };
        }

        private static CompoundItemWrapper ConvertToCompoundItem(DeliveryOrderItemDto primaryComponentDto,
            DeliveryOrderItemDto secondaryComponentDto,
            List<DeliveryOrderItemModifierDto> commonModifiers, Guid aggregationId) {
            CompoundItemComponentWrapper primaryComponent = ConvertToCompoundItemComponent(primaryComponentDto);
            CompoundItemComponentWrapper secondaryComponent;
            // A null secondary DTO means a single-component group and leaves SecondaryComponent
            // null.
            if (secondaryComponentDto == null) {
                secondaryComponent = null;
            } else {
                secondaryComponent = ConvertToCompoundItemComponent(secondaryComponentDto);
            }

            // Id is the aggregation id, not a DTO id. Amount example: two halves with a primary
            // Amount of 1 give 2, and a lone component keeps 1; the secondary's own Amount is not
            // read.
            return new CompoundItemWrapper {
                Id = aggregationId,
                // Временно так, пока не начнем сохранять половинки составного блюда как разные половинки
                // Сейчас мы сохраняем их как cover, и просто количество в поле amount записываем тоже в кавере.
                // Здесь точно такая же логика
                Amount = secondaryComponentDto == null ? primaryComponentDto.Amount : primaryComponentDto.Amount * 2,
                Comment = primaryComponentDto.Comment,
                CommonModifiers = commonModifiers.Select(ConvertToOrderItemModifier).ToList(),
                Deleted = primaryComponentDto.Deleted,
                DeletionMethod = primaryComponentDto.DeletionMethod,
                PrimaryComponent = primaryComponent,
                SecondaryComponent = secondaryComponent,
                Size = primaryComponentDto.Size,
                GuestId = primaryComponentDto.GuestId.GetValueOrDefault(),
                ComboId = primaryComponentDto.ComboId,
                ComboGroupId = primaryComponentDto.ComboGroupId,
                Waiter = primaryComponentDto.Waiter,
                Status = primaryComponentDto.Status,
                Rank = primaryComponentDto.Rank
            };
        }
    }
}
