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
	/// Результат списка операций за смену
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixOperationsReportItem")]
	public class WeldelixOperationsReportItem
	{
		
		/// <y:doc><summary>
		/// Номер транзакции
		/// </summary></y:doc>
		private System.Int32 transactionId;
		
		/// <y:doc><summary>
		/// Дата/время транзакции
		/// </summary></y:doc>
		private System.String operationTime;
		
		/// <y:doc><summary>
		/// Номер карты
		/// </summary></y:doc>
		private System.String cardNumber;
		
		/// <y:doc><summary>
		/// Тип карты
		/// </summary></y:doc>
		private System.Int32 cardType;
		
		/// <y:doc><summary>
		/// Тип операции
		/// </summary></y:doc>
		private System.Int32 operationType;
		
		/// <y:doc><summary>
		/// Имя типа операции
		/// </summary></y:doc>
		private System.String operationName;
		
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
		/// Used by the data framework; numbers start at zero and strings at null.
		/// </summary>
		protected WeldelixOperationsReportItem()
		{
		}
		
		/// <summary>
		/// Unlike the card report item, this holds the card number and type for each row, since a
		/// shift report spans many cards.
		/// </summary>
		public WeldelixOperationsReportItem(System.Int32 transactionId, System.String operationTime, System.String cardNumber, System.Int32 cardType, System.Int32 operationType, System.String operationName, System.Nullable<decimal> sum, System.Nullable<decimal> balance, System.Int32 secondTransactionId)
		{
			this.transactionId = transactionId;
			this.operationTime = operationTime;
			this.cardNumber = cardNumber;
			this.cardType = cardType;
			// Both the numeric type and its name are kept, so a display does not need to map the
			// number.
			this.operationType = operationType;
			this.operationName = operationName;
			// Nullable amounts keep a missing value apart from zero.
			this.sum = sum;
			this.balance = balance;
			// Zero here is stored like any other number.
			this.secondTransactionId = secondTransactionId;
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
		/// Номер карты
		/// </summary></y:doc>
		public System.String CardNumber
		{
			get
			{
			    return this.cardNumber;
			}
			set
			{
			    this.cardNumber = value;
			}
		}
		
		/// <y:doc><summary>
		/// Тип карты
		/// </summary></y:doc>
		public System.Int32 CardType
		{
			get
			{
			    return this.cardType;
			}
			set
			{
			    this.cardType = value;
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
		/// Имя типа операции
		/// </summary></y:doc>
		public System.String OperationName
		{
			get
			{
			    return this.operationName;
			}
			set
			{
			    this.operationName = value;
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
