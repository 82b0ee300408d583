/*
 * Card transaction that adds an optional external card id and an optional operation Guid to the
 * CardTransaction fields. All shared data is handed to the base constructors, and both extra
 * properties accept null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BraratroNetTransaction")]
	public class BraratroNetTransaction : CardTransaction
	{
		string cardExternalId;
		Nullable<Guid> operationId;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroNetTransaction()
		{

		}

		/// <summary>
		/// The first ten arguments pass unchanged to CardTransaction; the last two are stored here.
		/// </summary>
		public BraratroNetTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, Nullable<decimal> sum, Nullable<bool> executed, Nullable<bool> accepted, Nullable<bool> verified, Nullable<Guid> originalTransactionId, string cardExternalId, Nullable<Guid> operationId) : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
		{
			this.cardExternalId = cardExternalId;
			this.operationId = operationId;
		}

		/// <summary>
		/// Minimal form with only id and date: both extra fields stay null.
		/// </summary>
		public BraratroNetTransaction(Guid id, DateTime date) : base(id, date)
		{
		}
		
		public string CardExternalId
		{
			get
			{
				return this.cardExternalId;
			}
			set
			{
				// value can be null
				this.cardExternalId = value;
			}
		}
		
		public Nullable<Guid> OperationId
		{
			get
			{
				return this.operationId;
			}
			set
			{
				this.operationId = value;
			}
		}
	}
}
