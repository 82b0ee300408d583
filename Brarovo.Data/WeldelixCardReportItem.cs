using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	/// <y:doc><summary>
	/// Результат списка операций по карте
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixCardReportItem")]
	public class WeldelixCardReportItem
	{
		
		/// <y:doc><summary>
		/// Название локации
		/// </summary></y:doc>
		private System.String locationName;
		
		/// <y:doc><summary>
		/// Номер терминала
		/// </summary></y:doc>
		private System.String terminalId;
		
		/// <y:doc><summary>
		/// Логин
		/// </summary></y:doc>
		private System.String login;
		
		/// <y:doc><summary>
		/// Номер транзакции
		/// </summary></y:doc>
		private System.Int32 transactionId;
		
		/// <y:doc><summary>
		/// Дата/время транзакции
		/// </summary></y:doc>
		private System.String operationTime;
		
		/// <y:doc><summary>
		/// Тип операции
		/// </summary></y:doc>
		private System.Int32 operationType;
		
		/// <y:doc><summary>
		/// Сумма
		/// </summary></y:doc>
		private System.Nullable<decimal> sum;
		
		/// <y:doc><summary>
		/// Баланс после операции
		/// </summary></y:doc>
		private System.Nullable<decimal> balance;
		
		/// <y:doc><summary>
		/// Номер второй транзакции операции
		/// </summary></y:doc>
		private System.Int32 secondTransactionId;
		
		/// <summary>
		/// Used by the data framework when reading an item; all numbers start at zero and strings
		/// at null.
		/// </summary>
		protected WeldelixCardReportItem()
		{
		}
		
		/// <summary>
		/// Values are stored without checks; zero is a valid value for transactionId and
		/// secondTransactionId, so it cannot be read as "absent".
		/// </summary>
		public WeldelixCardReportItem(System.String locationName, System.String terminalId, System.String login, System.Int32 transactionId, System.String operationTime, System.Int32 operationType, System.Nullable<decimal> sum, System.Nullable<decimal> balance, System.Int32 secondTransactionId)
		{
			this.locationName = locationName;
			this.terminalId = terminalId;
			this.login = login;
			this.transactionId = transactionId;
			this.operationTime = operationTime;
			// Operation type is a raw number; no mapping to names is done in this class.
			this.operationType = operationType;
			// Sum and balance are nullable, so a missing amount stays null rather than becoming
			// zero.
			this.sum = sum;
			this.balance = balance;
			// A second transaction number ties the item to a paired transaction of the same
			// operation; it is zero when none was given.
			this.secondTransactionId = secondTransactionId;
		}
		
		/// <y:doc><summary>
		/// Название локации
		/// </summary></y:doc>
		public System.String LocationName
		{
			get
			{
			    return this.locationName;
			}
			set
			{
			    this.locationName = value;
			}
		}
		
		/// <y:doc><summary>
		/// Номер терминала
		/// </summary></y:doc>
		public System.String TerminalId
		{
			get
			{
			    return this.terminalId;
			}
			set
			{
			    this.terminalId = value;
			}
		}
		
		/// <y:doc><summary>
		/// Логин
		/// </summary></y:doc>
		public System.String Login
		{
			get
			{
			    return this.login;
			}
			set
			{
			    this.login = value;
			}
		}
		
		/// <y:doc><summary>
		/// Номер транзакции
		/// </summary></y:doc>
		public System.Int32 TransactionId
		{
			get
			{
			    return this.transactionId;
			}
			set
			{
			    this.transactionId = value;
			}
		}
		
		/// <y:doc><summary>
		/// Дата/время транзакции
		/// </summary></y:doc>
		public System.String OperationTime
		{
			get
			{
			    return this.operationTime;
			}
			set
			{
			    this.operationTime = value;
			}
		}
		
		/// <y:doc><summary>
		/// Тип операции
		/// </summary></y:doc>
		public System.Int32 OperationType
		{
			get
			{
			    return this.operationType;
			}
			set
			{
			    this.operationType = value;
			}
		}
		
		/// <y:doc><summary>
		/// Сумма
		/// </summary></y:doc>
		public System.Nullable<decimal> Sum
		{
			get
			{
			    return this.sum;
			}
			set
			{
			    this.sum = value;
			}
		}
		
		/// <y:doc><summary>
		/// Баланс после операции
		/// </summary></y:doc>
		public System.Nullable<decimal> Balance
		{
			get
			{
			    return this.balance;
			}
			set
			{
			    this.balance = value;
			}
		}
		
		/// <y:doc><summary>
		/// Номер второй транзакции операции
		/// </summary></y:doc>
		public System.Int32 SecondTransactionId
		{
			get
			{
			    return this.secondTransactionId;
			}
			set
			{
			    this.secondTransactionId = value;
			}
		}
	}
}
