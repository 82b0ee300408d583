/*
 * Two implementations of LuckyTicketChequeInfo. LuckyTicketCheque is also a Cheque and records the
 * outcome of a card operation: its type, id, card number, amount, print count, error text and
 * method. LuckyTicketChequeStub keeps only the error text, host date, operation id and a
 * serialized transaction string. Both are plain field holders with no checks.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Реализация инфы по чеку скидочной карты.
	/// </summary>
	[DataClass("LuckyTicketCheque")]
	public class LuckyTicketCheque : Cheque, LuckyTicketChequeInfo
	{
		/// <summary>
		/// Copies all nine arguments into fields without validation; with no base call written, the
		/// Cheque part is built by its parameterless constructor.
		/// </summary>
		public LuckyTicketCheque(int operationType, DateTime? hostData, int? operationId, bool success,
			string cardNumber, decimal? amount, int printCount, string errorCause,
			LuckyTicketPaymentMethod method)
		{
			this.operationType = operationType;
			this.hostData = hostData;
			this.operationId = operationId;
			this.success = success;
			this.cardNumber = cardNumber;
			this.amount = amount;
			this.printCount = printCount;
			this.errorCause = errorCause;
			this.method = method;
		}

		// для рпц
		protected LuckyTicketCheque()
		{
		}

		public int OperationType
		{
			get { return operationType; }
			set { operationType = value; }
		}

		public DateTime? HostData
		{
			get { return hostData; }
			set { hostData = value; }
		}

		public int? OperationId
		{
			get { return operationId; }
			set { operationId = value; }
		}

		/// <summary>
		/// Success and ErrorCause are independent fields, and nothing here keeps them consistent
		/// with each other.
		/// </summary>
		public bool Success
		{
			get { return success; }
			set { success = value; }
		}

		public string CardNumber
		{
			get { return cardNumber; }
			set { cardNumber = value; }
		}

		public decimal? Amount 
		{ 
			get { return amount; }
			set { amount = value; }
		}

		/// <summary>
		/// A plain int with no lower bound enforced here.
		/// </summary>
		public int PrintCount
		{
			get { return printCount; }
			set { printCount = value; }
		}

		public string ErrorCause
		{
			get { return errorCause; }
			set { errorCause = value; }
		}

		public LuckyTicketPaymentMethod Method
		{
			get { return method; }
			set { method = value; }
		}

		private int operationType;
		private DateTime? hostData;
		private int? operationId;
		private bool success;
		private string cardNumber;
		private decimal? amount;
		private int printCount;
		private string errorCause;
		private LuckyTicketPaymentMethod method;
	}

	/// <summary>
	/// Информация о чеке, длй которого не получилось создать ни транзакции ни шаблона чека.
	/// </summary>
	[DataClass("LuckyTicketChequeStub")]
	public class LuckyTicketChequeStub : LuckyTicketChequeInfo
	{
		/// <summary>
		/// The stub keeps the transaction only as text in serializedTransaction, a field
		/// LuckyTicketCheque does not have.
		/// </summary>
		public LuckyTicketChequeStub(string errorCause, DateTime? hostData, int? operationId, string serializedTransaction)
		{
			this.errorCause = errorCause;
			this.hostData = hostData;
			this.operationId = operationId;
			this.serializedTransaction = serializedTransaction;
		}

		/// <summary>
		/// Leaves every field null.
		/// </summary>
		public LuckyTicketChequeStub()
		{
		}

		public string ErrorCause
		{
			get { return errorCause; }
			set { errorCause = value; }
		}

		public DateTime? HostData
		{
			get { return hostData; }
			set { hostData = value; }
		}

		public int? OperationId
		{
			get { return operationId; }
			set { operationId = value; }
		}

		public string SerializedTransaction
		{
			get { return serializedTransaction; }
			set { serializedTransaction = value; }
		}

		private string errorCause;
		private DateTime? hostData;
		private int? operationId;
		private string serializedTransaction;
	}
}
