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
        Int32 CookingPriority { get; }
        string ExternalNumber { get; }
        Guid? GroupKitchenOrderId { get; }
        bool IsExternal { get; }
        Boolean IsTopCookingPriority { get; }
        IReadOnlyList<IKitchenOrderCookingItem> Items { get; }
        int Number { get; }
        IOrderType OrderType { get; }
        string OriginName { get; }
        int Revision { get; }
        string TabName { get; }
        ITable Table { get; }
        IUser Waiter { get; }
        Guid Id { get; }
    }
}
