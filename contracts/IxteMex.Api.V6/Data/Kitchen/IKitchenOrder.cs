using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using Organization;
using Sections;
using Security;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// KitchenOrder as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IKitchenOrder : IEntity
    {
        int Number { get; }
        ITable Table { get; }
        IUser Waiter { get; }
        IReadOnlyList<IKitchenOrderCookingItem> Items { get; }
        Guid BaseOrderId { get; }
        IOrderType OrderType { get; }
        bool IsTopCookingPriority { get; }
        int CookingPriority { get; }
    }
}
