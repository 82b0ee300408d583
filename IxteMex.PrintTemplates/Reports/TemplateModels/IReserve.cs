using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Reserve or banquet as report templates see it.</summary>
    public interface IReserve
    {
        bool IsBanquet { get; }
        int Number { get; }
        DateTime StartTime { get; }
        TimeSpan Duration { get; }
        DateTime? GuestComingTime { get; }
        int GuestsCount { get; }
        string ActivityType { get; }
        string Comment { get; }
        ICustomer Customer { get; }
        string Phone { get; }
        IOrder Order { get; }
        IEnumerable<ITable> Tables { get; }
        DateTime LastModifiedTime { get; }
        ReserveStatus Status { get; }
        ReserveCancelCause CancelCause { get; }
    }
}
