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
        int Number { get; }
        ITable Table { get; }
        IUser Waiter { get; }
        IReadOnlyList<IKitchenOrderCookingItem> Items { get; }
        Guid BaseOrderId { get; }
        IOrderType OrderType { get; }
        bool IsTopCookingPriority { get; }
        int CookingPriority { get; }
        string TabName { get; }
        string OriginName { get; }
        string ExternalNumber { get; }
        Guid? GroupKitchenOrderId { get; }
        bool IsExternal { get; }
        KitchenOrderProcessingStatus ProcessingStatus { get; }
        IReadOnlyDictionary<string, ExternalDataItem> ExternalData { get; }
        int Revision { get; }
    }
}
