using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задачи для аннулирования транзакции по "Пластик-карте".
	/// </summary>
	[DataClass( "WeldelixVoidTransactionResult" )]
	public class WeldelixVoidTransactionResult : WeldelixOperationTaskResult {
		/// <summary>
		/// Баланс на карте
		/// </summary>
		private Decimal? balance;

		/// <summary>
		/// Аннулированная транзакция
		/// </summary>
		private int voidedTransactionId;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty result.
		/// </summary>
		protected WeldelixVoidTransactionResult() {
		}

		/// <summary>
		/// voidedTransactionId names the transaction being cancelled, distinct from the base
		/// transactionId of the void itself.
		/// </summary>
		public WeldelixVoidTransactionResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login, String operationTime, int transactionId, Decimal? balance, int voidedTransactionId )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId ) {
			this.balance = balance;
			this.voidedTransactionId = voidedTransactionId;
		}

		/// <summary>
		/// Баланс на карте
		/// </summary>
		public Decimal? Balance {
			get { return balance; }
			set { balance = value; }
		}

		/// <summary>
		/// Аннулированная транзакция
		/// </summary>
		public int VoidedTransactionId {
			get { return voidedTransactionId; }
			set { voidedTransactionId = value; }
		}
	}
}
