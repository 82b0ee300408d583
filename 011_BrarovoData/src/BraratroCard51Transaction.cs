/*
 * Card transaction record that adds one optional credential string to the fields kept by
 * CardTransaction; id, department, date, sum, flags and the original transaction id are passed
 * straight to the base constructors.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BraratroCard51Transaction")]
	public class BraratroCard51Transaction : CardTransaction
	{
		string credential;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroCard51Transaction()
		{
		}

		/// <summary>
		/// The first ten arguments go unchanged to CardTransaction in the same order; only the
		/// credential is kept here.
		/// </summary>
		public BraratroCard51Transaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, Nullable<decimal> sum, Nullable<bool> executed, Nullable<bool> accepted, Nullable<bool> verified, Nullable<Guid> originalTransactionId, string credential) : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
		{
			this.credential = credential;
		}

		public BraratroCard51Transaction(Guid id, DateTime date) : base(id, date)
		{
		}
		
		public string Credential
		{
			get
			{
				return this.credential;
			}
			set
			{
				// value can be null
				this.credential = value;
			}
		}
	}
}
