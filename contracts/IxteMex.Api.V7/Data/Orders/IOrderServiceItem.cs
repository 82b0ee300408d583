using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderServiceItem : IEntity, IOrderRootItem, IOrderServiceItemStub
    {
        Decimal Cost { get; }
        Boolean Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IOrderGuestItem Guest { get; }
        Boolean IsStarted { get; }
        IReadOnlyList<IOrderServiceItemPeriod> Periods { get; }
        Decimal Price { get; }
        DateTime? PrintTime { get; }
        RateSchedule RateSchedule { get; }
        Decimal RemainingLimitCost { get; }
        Decimal ResultSum { get; }
        IProduct Service { get; }
        String ServiceCustomName { get; }
        OrderItemStatus Status { get; }
        Decimal? TaxPercent { get; }
        TimeSpan? TimeLimit { get; }
        IUser Waiter { get; }
    }
}
