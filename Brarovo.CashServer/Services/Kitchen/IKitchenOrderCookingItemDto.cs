/*
 * Data contract for one kitchen cooking item: base order item, cooking place and its type ids,
 * print time, serve group and rank, guest name, comment and fast code. Cooking time and product
 * size id are nullable value types.
 */
using System;

namespace Brarovo.CashServer.Services.Kitchen
{
    public interface IKitchenOrderCookingItemDto
    {
        Guid BaseOrderItemId { get; }
        Guid CookingPlaceId { get; }
        Guid CookingPlaceTypeId { get; }
        TimeSpan? CookingTime { get; }
        DateTime PrintTime { get; }
        int ServeGroupNumber { get; }
        int OrderRank { get; }
        string GuestName { get; }
        KitchenOrderItemCommentDto Comment { get; }
        Guid? ProductSizeId { get; }
        string FastCode { get;  }
    }
}
