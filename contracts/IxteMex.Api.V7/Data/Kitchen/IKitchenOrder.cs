using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrder : IEntity
    {
        Guid BaseOrderId { get; }
        int CookingPriority { get; }
        bool IsTopCookingPriority { get; }
        IReadOnlyList<IKitchenOrderCookingItem> Items { get; }
        int Number { get; }
        IOrderType OrderType { get; }
        ITable Table { get; }
        IUser Waiter { get; }
    }
}
