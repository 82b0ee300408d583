/*
 * Converts order item statuses between the delivery DTO enum and the API enum using a fixed lookup
 * table and its inverse. It also defines plain containers that describe how an order's cooking
 * items changed: items to add, remove, re-amount, and previously printed items being removed. On
 * top of that come comment, waiter and size changes and a per-entity modifier diff. Each
 * container's IsEmpty reports whether there is anything left to apply.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using Brarovo.Framework.Common;
using DeliveryOrderItemStatusDto = Brarovo.Data.DeliveryOrderItemStatusDto;
using OrderItemStatus = IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.Delivery
{
    internal static class OrderItemStatusConverter
    {
        public static OrderItemStatus ToApiStatus(this DeliveryOrderItemStatusDto deliveryOrderItemStatusDto)
        {
            // Only the five statuses listed in DtoToApiStatuses are mapped, so any other DTO value
            // makes the indexer throw KeyNotFoundException.
            return DtoToApiStatuses[deliveryOrderItemStatusDto];
        }

        public static DeliveryOrderItemStatusDto ToDtoStatus(this OrderItemStatus orderItemStatus)
        {
            return ApiToDtoStatuses[orderItemStatus];
        }

        private static readonly Dictionary<DeliveryOrderItemStatusDto, OrderItemStatus> DtoToApiStatuses =
            new Dictionary<DeliveryOrderItemStatusDto, OrderItemStatus>
            {
                {DeliveryOrderItemStatusDto.ADDED, OrderItemStatus.Added},
                {DeliveryOrderItemStatusDto.PRINTED_NOT_COOKING, OrderItemStatus.Printed},
                {DeliveryOrderItemStatusDto.COOKING_STARTED, OrderItemStatus.Cooking},
                {DeliveryOrderItemStatusDto.COOKING_COMPLETED, OrderItemStatus.Cooked},
                {DeliveryOrderItemStatusDto.SERVED, OrderItemStatus.Served}
            };

        /// <summary>
        /// Static field initializers run in textual order, so DtoToApiStatuses is already built
        /// when this line runs; moving this field above it would pass null to Invert.
        /// </summary>
        private static readonly Dictionary<OrderItemStatus, DeliveryOrderItemStatusDto> ApiToDtoStatuses =
            DictionaryHelper.Invert(DtoToApiStatuses);
    }

    internal sealed class ChangeItemAmount<TItem>
    {
        public TItem Item { get; set; }

        public decimal Amount { get; set; }
    }

    internal sealed class ItemsDiff<TItem, TItemDto>
    {
        public ReadOnlyCollection<TItemDto> NewItemsToAdd { get; set; }

        public ReadOnlyCollection<TItem> NewItemsToRemove { get; set; }

        public ReadOnlyCollection<ChangeItemAmount<TItem>> NewItemsToChangeAmount { get; set; }

        /// <summary>
        ///     Удалённые позиции, которые ранее были напечатаны.
        ///     First - исходный элемент, Second - его представление для печати.
        /// </summary>
        public ReadOnlyCollection<Pair<TItem, TItemDto>> PrintedItemsToRemove { get; set; }

        /// <summary>
        /// All four collections must be assigned before reading this, since a null one throws on
        /// Count.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return NewItemsToAdd.Count == 0
                       && NewItemsToChangeAmount.Count == 0
                       && NewItemsToRemove.Count == 0
                       && PrintedItemsToRemove.Count == 0;
            }
        }
    }

    internal sealed class OrderDiff
    {
        public ReadOnlyCollection<Pair<IOrderCookingItem, string>> ItemsToChangeComment { get; set; }

        public ReadOnlyCollection<Pair<IOrderCookingItem, UserDto>> ItemsToChangeWaiter { get; set; }

        public ItemsDiff<IOrderCookingItem, DtoWrappers.RootOrderItemWrapper> ItemsDiff { get; set; }

        public ReadOnlyCollection<Pair<IOrderCookingItem, ProductSizeDto>> ItemsToChangeSize { get; set; }

        /// <summary>
        /// Each pair holds an entity in First and the diff of its modifiers in Second.
        /// </summary>
        public ReadOnlyCollection<Pair<IEntity, ItemsDiff<IOrderModifierItem, DtoWrappers.OrderItemModifierWrapper>>>
            ModifiersDiff { get; set; }

        /// <summary>
        /// All returns true for an empty ModifiersDiff, so an order with no modifier entries is
        /// empty when the other lists and ItemsDiff are empty.
        /// </summary>
        public bool IsEmpty =>
            ItemsToChangeComment.Count == 0
            && ItemsToChangeWaiter.Count == 0
            && ItemsToChangeSize.Count == 0
            && ItemsDiff.IsEmpty
            && ModifiersDiff.All(md => md.Second.IsEmpty);
    }
}
