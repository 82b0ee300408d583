using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderServiceItem : IEntity, IOrderServiceItemStub
    {
        IProduct Service { get; }
        string ServiceCustomName { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal RemainingLimitCost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        decimal? VatSum { get; }
        IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; }
        TimeSpan? TimeLimit { get; }
        bool IsStarted { get; }
        RateSchedule RateSchedule { get; }
        IReadOnlyList<IOrderServiceItemPeriod> Periods { get; }
        IRestaurantSection Kitchen { get; }
        IOrderGuestItem Guest { get; }
        DateTime? PrintTime { get; }
        OrderItemStatus Status { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IUser Waiter { get; }
    }
}
