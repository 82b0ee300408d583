using System;
using IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Security;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderServiceItem of plug-in API V5 (implemented by OrderServiceItem).
    /// </summary>
    public interface IOrderServiceItem : IOrderRootItem, IOrderServiceItemStub
    {
        decimal Amount { get; }
        IProduct Product { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        IOrderGuestItem Guest { get; }
        DateTime? PrintTime { get; }
        OrderItemStatus Status { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IUser Waiter { get; }
    }
}
