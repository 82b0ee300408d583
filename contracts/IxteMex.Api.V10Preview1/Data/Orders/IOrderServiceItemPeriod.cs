using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderServiceItemPeriod : IOrderServiceItemPeriodStub
    {
        IProduct Service { get; }
        string ServiceCustomName { get; }
        decimal Price { get; }
        decimal Cost { get; }
        TimeSpan ElapsedTime { get; }
    }
}
