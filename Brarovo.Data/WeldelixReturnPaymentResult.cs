using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задач, связанных с операцией по возврату платежа.
	/// </summary>
	[DataClass( "WeldelixReturnPaymentResult" )]
	public class WeldelixReturnPaymentResult : WeldelixOperationTaskResult {
		/// <summary>
		/// Баланс на карте
		/// </summary>
		private Decimal? balance;

		/// <summary>
		/// Возвращенные бонусы
		/// </summary>
		private Decimal? bonusReturned;

		/// <summary>
		/// Возвращаемая транзакция
		/// </summary>
		private int returnedTransactionId;

		/// <summary>
		/// Номер транзакции для возврата бонусов (может отсутствовать)
		/// </summary>
		private int bonusReturnTransactionId;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty result.
		/// </summary>
		protected WeldelixReturnPaymentResult() {
		}

		/// <summary>
		/// Four fields are stored here; two are nullable amounts and two are int transaction
		/// numbers.
		/// </summary>
		public WeldelixReturnPaymentResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login, String operationTime, int transactionId, Decimal? balance, Decimal? bonusReturned, int returnedTransactionId, int bonusReturnTransactionId )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId ) {
			this.balance = balance;
			this.bonusReturned = bonusReturned;
			this.returnedTransactionId = returnedTransactionId;
			this.bonusReturnTransactionId = bonusReturnTransactionId;
		}

		/// <summary>
		/// Баланс на карте
		/// </summary>
		public Decimal? Balance {
			get { return balance; }
			set { balance = value; }
		}

		/// <summary>
		/// Возвращенные бонусы
		/// </summary>
		public Decimal? BonusReturned {
			get { return bonusReturned; }
			set { bonusReturned = value; }
		}

		/// <summary>
		/// Возвращаемая транзакция
		/// </summary>
		public int ReturnedTransactionId {
			get { return returnedTransactionId; }
			set { returnedTransactionId = value; }
		}

		/// <summary>
		/// Номер транзакции для возврата бонусов (может отсутствовать)
		/// </summary>
		public int BonusReturnTransactionId {
			get { return bonusReturnTransactionId; }
			set { bonusReturnTransactionId = value; }
		}
	}
}
