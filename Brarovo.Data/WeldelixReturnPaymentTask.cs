using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача, связанная с операцией по возврату платежа.
	/// </summary>
	[DataClass( "WeldelixReturnPaymentTask" )]
	public class WeldelixReturnPaymentTask : WeldelixTask {
		/// <summary>
		/// Пластик-карта
		/// </summary>
		private WeldelixCard card;

		/// <summary>
		/// Сумма возврата
		/// </summary>
		private Decimal? sum;

		/// <summary>
		/// Возвращаемая транзакция
		/// </summary>
		private int returnedTransactionId;

		/// <summary>
		/// Left empty for the RPC layer; card, sum and the transaction id stay at default values
		/// until set.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixReturnPaymentTask() {
		}

		/// <summary>
		/// The refund carries the card, the amount and the id of the original transaction; the
		/// values are not checked against each other here.
		/// </summary>
		public WeldelixReturnPaymentTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card, Decimal? sum, int returnedTransactionId )
			: base( success, id, deviceId, terminalSettings ) {
			this.card = card;
			this.sum = sum;
			this.returnedTransactionId = returnedTransactionId;
		}

		/// <summary>
		/// Пластик-карта
		/// </summary>
		public WeldelixCard Card {
			get { return card; }
			set { card = value; }
		}

		/// <summary>
		/// Сумма возврата
		/// </summary>
		public Decimal? Sum {
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Возвращаемая транзакция
		/// </summary>
		public int ReturnedTransactionId {
			get { return returnedTransactionId; }
			set { returnedTransactionId = value; }
		}
	}
}
