using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задачи для оплаты по "Пластик-карте".
	/// </summary>
	[DataClass( "WeldelixPayOutResult" )]
	public class WeldelixPayOutResult : WeldelixOperationTaskResult {
		/// <summary>
		/// Списываемая с карты сумма
		/// (Списываемая из-за разницы скидки на карте (текущей) и на карте при активации)
		/// </summary>
		private Decimal? sum;
		/// <summary>
		/// Balance, Bonus and BonusId carry no summary; they are kept exactly as passed, and
		/// Balance and Bonus may be null.
		/// </summary>
		private Decimal? balance;

		/// <summary>
		/// Сумма к оплате от постоянного клиента
		/// </summary>
		private Decimal? totalPayment;
		private Decimal? bonus;
		/// <summary>
		/// BonusId is a plain int, so it cannot be null; an absent bonus still shows as some int
		/// value, zero by default.
		/// </summary>
		private int bonusId;

		protected WeldelixPayOutResult() {
		}

		/// <summary>
		/// The first fourteen arguments go to the operation result base in the same order; the last
		/// five are stored here unchanged.
		/// </summary>
		public WeldelixPayOutResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login, String operationTime, int transactionId, Decimal? sum, Decimal? balance, Decimal? totalPayment, Decimal? bonus, int bonusId )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId ) {
			this.sum = sum;
			this.balance = balance;
			this.totalPayment = totalPayment;
			this.bonus = bonus;
			this.bonusId = bonusId;
		}

		/// <summary>
		/// Списываемая с карты сумма
		/// (Списываемая из-за разницы скидки на карте (текущей) и на карте при активации)
		/// </summary>
		public Decimal? Sum {
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Nullable, so a result with no balance reported keeps null rather than zero.
		/// </summary>
		public Decimal? Balance {
			get { return balance; }
			set { balance = value; }
		}

		/// <summary>
		/// Сумма к оплате от постоянного клиента
		/// </summary>
		public Decimal? TotalPayment {
			get { return totalPayment; }
			set { totalPayment = value; }
		}

		public Decimal? Bonus {
			get { return bonus; }
			set { bonus = value; }
		}

		public int BonusId {
			get { return bonusId; }
			set { bonusId = value; }
		}
	}
}
