using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderServiceItemPeriod : IOrderServiceItemPeriodStub
    {
        Decimal Cost { get; }
        TimeSpan ElapsedTime { get; }
        Decimal Price { get; }
        IProduct Service { get; }
        String ServiceCustomName { get; }
    }
}
