/*
 * Card transaction that links a JettonCard and records an optional operation time and transaction
 * Guid on top of the CardTransaction fields. The full constructor passes the ten common arguments
 * to the base and keeps the three extras. The short constructor sets only id and date, leaving the
 * card null and both nullable values empty.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("JettonCardTransaction")]
	public class JettonCardTransaction : CardTransaction
	{
		/// <summary>
		/// Holds a reference to the card entity itself rather than its id; it may be null.
		/// </summary>
		JettonCard jettonCard;
		/// <summary>
		/// Null when no operation time was supplied.
		/// </summary>
		Nullable<DateTime> jettonOperationTime;
		Nullable<Guid> jettonTransactionId;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public JettonCardTransaction()
		{
		}

		public JettonCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, Nullable<decimal> sum, Nullable<bool> executed, Nullable<bool> accepted, Nullable<bool> verified, Nullable<Guid> originalTransactionId, JettonCard jettonCard, Nullable<DateTime> jettonOperationTime, Nullable<Guid> jettonTransactionId) : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
		{
			this.jettonCard = jettonCard;
			this.jettonOperationTime = jettonOperationTime;
			this.jettonTransactionId = jettonTransactionId;
		}

		public JettonCardTransaction(Guid id, DateTime date) : base(id, date)
		{
		}
		
		public JettonCard JettonCard
		{
			get
			{
				return this.jettonCard;
			}
			set
			{
				// value can be null
				this.jettonCard = value;
			}
		}
		
		public Nullable<DateTime> JettonOperationTime
		{
			get
			{
				return this.jettonOperationTime;
			}
			set
			{
				this.jettonOperationTime = value;
			}
		}
		
		public Nullable<Guid> JettonTransactionId
		{
			get
			{
				return this.jettonTransactionId;
			}
			set
			{
				this.jettonTransactionId = value;
			}
		}
	}
}
