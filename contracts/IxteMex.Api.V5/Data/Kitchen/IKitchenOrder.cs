using System.Collections.Generic;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrder of plug-in API V5 (implemented by KitchenOrder).
    /// </summary>
    public interface IKitchenOrder : IEntity
    {
        System.Int32 Number { get; }
        IxteMex.Api.V5.Data.Organization.Sections.ITable Table { get; }
        IxteMex.Api.V5.Data.Security.IUser Waiter { get; }
        IReadOnlyList<IKitchenOrderCookingItem> Items { get; }
        System.Guid BaseOrderId { get; }
        IxteMex.Api.V5.Data.Organization.IOrderType Type { get; }
    }
}
