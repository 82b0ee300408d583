using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;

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
