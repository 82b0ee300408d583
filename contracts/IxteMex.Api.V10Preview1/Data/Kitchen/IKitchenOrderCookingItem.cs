using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCookingItem : IEntity
    {
        bool Deleted { get; }
        Guid BaseOrderItemId { get; }
    }
}
