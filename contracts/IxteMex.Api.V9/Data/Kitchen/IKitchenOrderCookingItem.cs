using System;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCookingItem
    {
        Guid BaseOrderItemId { get; }
        Guid Id { get; }
        bool Deleted { get; }
    }
}
