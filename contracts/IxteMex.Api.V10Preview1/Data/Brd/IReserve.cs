using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Brd
{
    public interface IReserve : IEntity, IReserveStub
    {
        IOrder Order { get; }
        IClient Client { get; }
        DateTime? GuestsComingTime { get; }
        DateTime EstimatedStartTime { get; }
        string Comment { get; }
        ReserveStatus Status { get; }
        ReserveCancelReason? CancelReason { get; }
        IReadOnlyList<ITable> Tables { get; }
        int GuestsCount { get; }
        TimeSpan Duration { get; }
        bool ShouldRemind { get; }
        bool IsBanquet { get; }
        Guid ExternalId { get; }
        Guid LastChangedTerminalId { get; }
        string ActivityType { get; }
        int Revision { get; }
    }
}
