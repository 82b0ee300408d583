/*
 * Holds a sale replication state keyed by a Guid id, linking a CashRegister with an optional
 * import date and a time zone offset, all settable after construction.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[RootEntity]
	[DataClass("TrnSaleReplicationState")]
	public class TrnSaleReplicationState : PersistedEntity {
		private CashRegister cashRegister;
		private DateTime? importDate;
		[HasDefaultValue]
		private long timeZoneOffset;

		protected TrnSaleReplicationState() {}

		public TrnSaleReplicationState(Guid id, DateTime? importDate) : base(id) {
			this.importDate = importDate;
		}

		/// <summary>
		/// With this constructor importDate stays null and timeZoneOffset stays 0 until a setter
		/// assigns them.
		/// </summary>
		public TrnSaleReplicationState(Guid id) : base(id) {}

		public CashRegister CashRegister {
			get { return cashRegister; }
			set { cashRegister = value; }
		}

		public DateTime? ImportDate {
			get {
				return importDate;
			}
			set {
				importDate = value;
			}
		}

		public long TimeZoneOffset {
			get { return timeZoneOffset; }
			set { timeZoneOffset = value; }
		}
	}
}
