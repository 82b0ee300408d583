using System;
using System.Collections.Generic;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Organization.Sections;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// IReserve of plug-in API V4 (implemented by Reserve).
    /// </summary>
    public interface IReserve : IEntity
    {
        IOrder Order { get; }
        IClient Client { get; }
        Nullable<DateTime> GuestsComingTime { get; }
        DateTime EstimatedStartTime { get; }
        String Comment { get; }
        ReserveStatus Status { get; }
        List<ITable> Tables { get; }
        Int32 GuestsCount { get; }
        TimeSpan Duration { get; }
        Boolean ShouldRemind { get; }
    }
}
