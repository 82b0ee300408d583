using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderServiceItemPeriod as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrderServiceItemPeriod : IEntity
    {
        IProduct Service { get; }
        decimal Price { get; }
        decimal Cost { get; }
        TimeSpan ElapsedTime { get; }
    }
}
