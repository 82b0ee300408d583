/*
 * Read-only table reservation or banquet. It holds the time and duration, guest count, contact
 * fields, reserved tables, status and cancel cause, creation and modification audit, and guest
 * arrival and departure times. GuestComing and GuestGoOut are nullable, while OrderId, ExternalId
 * and CustomerId are non-nullable Guids.
 */
using System;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IReserve : IEntity
	{
		DateTime DateTime { get; }

		string ActivityType { get; }

		int GuestsCount { get; }

		TimeSpan Duration { get; }

		string Comment { get; }

		bool ShouldRemind { get; }

		IUser CreatedBy { get; }

		DateTime Created { get; }

		IUser ModifiedBy { get; }

		DateTime Modified { get; }

		DateTime? GuestComing { get; }

		DateTime? GuestGoOut { get; }

		ReserveStatus Status { get; }

		TablesList ReservedTables { get; }

		ReserveCancelCause CancelCause { get; }

		int Number { get; }

		bool IsBanquet { get; }

		Guid OrderId { get; }

		Guid ExternalId { get; }

		string Email { get; }

		string Phone { get; }

		Guid CustomerId { get; }
	}
}
