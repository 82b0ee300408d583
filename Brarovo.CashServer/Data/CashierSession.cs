/*
 * Records when a cashier session started, as a value set once at construction.
 */
using System;
using CashierSessionService = Brarovo.CashServer.Services.Data.ICashierSession;

namespace Brarovo.CashServer.Data {
	public sealed class CashierSession : CashierSessionService {
		private readonly DateTime startedDate;

		public DateTime StartedDate { get { return startedDate; } }

		/// <summary>
		/// Leaves StartedDate at default(DateTime), which is DateTime.MinValue.
		/// </summary>
		public CashierSession() { }

		public CashierSession(DateTime startedDate) {
			this.startedDate = startedDate;
		}
	}
}
