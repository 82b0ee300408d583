using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задачи для синхронизации операций.
	/// </summary>
	[DataClass( "WeldelixVerifyResult" )]
	public class WeldelixVerifyResult : WeldelixReportTaskResult {
		/// <summary>
		/// Итоги операций в системе
		/// </summary>
		private WeldelixVerifySum transactionsSum;

		/// <summary>
		/// Итоги по транзакциям в системе
		/// </summary>
		private WeldelixVerifySum itemsSum;

		/// <summary>
		/// Проблемные транзакции
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly System.Collections.Generic.List<WeldelixCardTransaction> problemTransactions = new System.Collections.Generic.List<WeldelixCardTransaction>();

		/// <summary>
		/// Проблемные транзакции
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly System.Collections.Generic.List<WeldelixOperationsReportItem> problemItems = new System.Collections.Generic.List<WeldelixOperationsReportItem>();

		/// <summary>
		/// Left empty for the RPC layer; both lists still start empty, but both sums stay null.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixVerifyResult() {
		}

		/// <summary>
		/// The two problem lists are not constructor arguments; they start empty and are filled
		/// through their getters.
		/// </summary>
		public WeldelixVerifyResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login, String startTime, String endTime, WeldelixVerifySum transactionsSum, WeldelixVerifySum itemsSum )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, startTime, endTime ) {
			this.transactionsSum = transactionsSum;
			this.itemsSum = itemsSum;
		}

		/// <summary>
		/// Итоги операций в системе
		/// </summary>
		public WeldelixVerifySum TransactionsSum {
			get { return transactionsSum; }
			set { transactionsSum = value; }
		}

		/// <summary>
		/// Итоги по транзакциям в системе
		/// </summary>
		public WeldelixVerifySum ItemsSum {
			get { return itemsSum; }
			set { itemsSum = value; }
		}

		/// <summary>
		/// Проблемные транзакции
		/// </summary>
		public System.Collections.Generic.List<WeldelixCardTransaction> ProblemTransactions {
			get { return problemTransactions; }
		}

		/// <summary>
		/// Проблемные транзакции
		/// </summary>
		public System.Collections.Generic.List<WeldelixOperationsReportItem> ProblemItems {
			get { return problemItems; }
		}
	}
}
