using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCookingItem : IEntity
    {
        Guid BaseOrderItemId { get; }
        bool Deleted { get; }
    }
}
