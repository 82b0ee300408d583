/*
 * Result of a Weldelix card replacement that adds the number of the cancelling transaction to the
 * common operation result fields. The constructor passes its other fourteen arguments unchanged
 * and in order to WeldelixOperationTaskResult, which receives transactionId, while
 * cancelTransactionId is kept here. The two ids therefore live in separate fields.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задачи для замены "Пластик-карты".
	/// </summary>
	[DataClass( "WeldelixReplaceCardResult" )]
	public class WeldelixReplaceCardResult : WeldelixOperationTaskResult {
		/// <summary>
		/// Номер транзакции отмены
		/// </summary>
		private int cancelTransactionId;

		protected WeldelixReplaceCardResult() {
		}

		/// <summary>
		/// cancelTransactionId is an int, so it cannot be null; after the protected constructor it
		/// stays 0 until set.
		/// </summary>
		public WeldelixReplaceCardResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login, String operationTime, int transactionId, int cancelTransactionId )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId ) {
			this.cancelTransactionId = cancelTransactionId;
		}

		/// <summary>
		/// Номер транзакции отмены
		/// </summary>
		public int CancelTransactionId {
			get { return cancelTransactionId; }
			set { cancelTransactionId = value; }
		}
	}
}
