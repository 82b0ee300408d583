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
        string ActivityType { get; }
        ReserveCancelReason? CancelReason { get; }
        IClient Client { get; }
        string Comment { get; }
        TimeSpan Duration { get; }
        DateTime EstimatedStartTime { get; }
        Guid ExternalId { get; }
        DateTime? GuestsComingTime { get; }
        int GuestsCount { get; }
        bool IsBanquet { get; }
        Guid LastChangedTerminalId { get; }
        IOrder Order { get; }
        int Revision { get; }
        bool ShouldRemind { get; }
        ReserveStatus Status { get; }
        IReadOnlyList<ITable> Tables { get; }
    }
}
