using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderRootItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrderRootItem : IEntity
    {
        IOrderGuestItem Guest { get; }
        DateTime? PrintTime { get; }
        OrderItemStatus Status { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IUser Waiter { get; }
    }
}
