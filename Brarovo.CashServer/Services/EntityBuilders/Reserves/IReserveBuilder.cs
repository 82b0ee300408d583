/*
 * Declares a mutable reservation contract over IReserve. It holds booking time, duration, guest
 * count, tables, status, cancel cause, creator and modifier with their times, guest arrival and
 * departure, contact details, and links to an order and a customer. ToReserve converts it.
 */
using Brarovo.CashServer.Services.Data;
using System;

namespace Brarovo.CashServer.Services.EntityBuilders.Reserves {
    public interface IReserveBuilder : IReserve {
        DateTime DateTime { get; set; }
        string ActivityType { get; set; }
        int GuestsCount { get; set; }
        TimeSpan Duration { get; set; }
        string Comment { get; set; }
        bool ShouldRemind { get; set; }
        IUser CreatedBy { get; set; }
        DateTime Created { get; set; }
        IUser ModifiedBy { get; set; }
        DateTime Modified { get; set; }
        /// <summary>
        /// Nullable, unlike DateTime, Created and Modified, so GuestComing and GuestGoOut can be
        /// left unset.
        /// </summary>
        DateTime? GuestComing { get; set; }
        DateTime? GuestGoOut { get; set; }
        ReserveStatus Status { get; set; }
        TablesList ReservedTables { get; set; }
        ReserveCancelCause CancelCause { get; set; }
        int Number { get; set; }
        bool IsBanquet { get; set; }
        Guid OrderId { get; set; }
        Guid ExternalId { get; set; }
        string Email { get; set; }
        string Phone { get; set; }
        Guid CustomerId { get; set; }

        IReserveEntity ToReserve();
    }
}
