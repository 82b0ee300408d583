/*
 * Result of unlocking a Weldelix card that adds no fields of its own. Its constructor passes all
 * fourteen arguments unchanged to WeldelixOperationTaskResult, so it differs from its base only in
 * its type and DataClass name.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задачи для разблокировки "Пластик-карты".
	/// </summary>
	[DataClass( "WeldelixUnlockCardResult" )]
	public class WeldelixUnlockCardResult : WeldelixOperationTaskResult {
		protected WeldelixUnlockCardResult() {
		}

		public WeldelixUnlockCardResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login, String operationTime, int transactionId )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId ) {
		}
	}
}
