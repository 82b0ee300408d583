using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача по выплате залога.
	/// </summary>
	[DataClass( "WeldelixReturnDepositPaymentTask" )]
	public class WeldelixReturnDepositPaymentTask : WeldelixTask {
		/// <summary>
		/// Номер карты
		/// </summary>
		private String cardNumber;

		/// <summary>
		/// Сумма списания
		/// </summary>
		private Decimal? sum;

		/// <summary>
		/// Подтверждаемая транзакция
		/// </summary>
		private int returnedTransactionId;

		/// <summary>
		/// Protected, unlike most task classes here; only the serializer and subclasses build an
		/// empty instance.
		/// </summary>
		protected WeldelixReturnDepositPaymentTask() {
		}

		/// <summary>
		/// This deposit task takes a bare card number rather than a WeldelixCard, plus the amount
		/// and the transaction being confirmed.
		/// </summary>
		public WeldelixReturnDepositPaymentTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, String cardNumber, Decimal? sum, int returnedTransactionId )
			: base( success, id, deviceId, terminalSettings ) {
			this.cardNumber = cardNumber;
			this.sum = sum;
			this.returnedTransactionId = returnedTransactionId;
		}

		/// <summary>
		/// Номер карты
		/// </summary>
		public String CardNumber {
			get { return cardNumber; }
			set { cardNumber = value; }
		}

		/// <summary>
		/// Сумма списания
		/// </summary>
		public Decimal? Sum {
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Подтверждаемая транзакция
		/// </summary>
		public int ReturnedTransactionId {
			get { return returnedTransactionId; }
			set { returnedTransactionId = value; }
		}
	}
}
