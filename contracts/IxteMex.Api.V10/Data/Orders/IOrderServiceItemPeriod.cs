using System;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderServiceItemPeriod
    {
        IProduct Service { get; }
        string ServiceCustomName { get; }
        decimal Price { get; }
        decimal Cost { get; }
        TimeSpan ElapsedTime { get; }
    }
}
