/*
 * Lockable Front entity for an operational day: an open flag, nullable start and end times, and a
 * user, all settable.
 */
using System;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services.Data {
	public interface IOperationalDay : IFrontEntity, ILockable {
		bool IsOpen { get; set; }
		DateTime? DateStart { get; set; }
		DateTime? DateEnd { get; set; }
		IUser User { get; set; }
	}
}
