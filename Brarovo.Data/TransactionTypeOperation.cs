/*
 * Enum-style class with exactly five fixed instances. Each instance keeps its constant string and
 * a localization resource id built from that string. Parse turns a string back into one of the
 * five shared instances.
 */
namespace Brarovo.Data
{
	using System;
	using Brarovo.Common.Localization;
	using Brarovo.Framework.Data;

	[DataClass("TransactionTypeOperation")]
	[EnumClass]
	public class TransactionTypeOperation : LocalizableName<TransactionTypeOperation>
	{
		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		/// The constructor is private, so only the five static fields below can create instances.
		/// The resource id is the prefix plus the value, for example PREPAY gives
		/// TRANSACTIONTYPEOPERATION_NAME_PREPAY.
		/// </summary>
		TransactionTypeOperation(string __value)
		{
			this.__value = __value;
			this.__nameResId = "TRANSACTIONTYPEOPERATION_NAME_" + __value;
		}

		/// <summary>
		/// Matching is exact and case-sensitive, and it returns the shared static instance. Any
		/// other string, including null, falls to the default case and throws ArgumentException.
		/// </summary>
		public static TransactionTypeOperation Parse(string value)
		{
			switch (value)
			{
				case "STORNED": return STORNED;
				case "PREPAY": return PREPAY;
				case "PREPAY_RETURN": return PREPAY_RETURN;
				case "NO_PAYMENT": return NO_PAYMENT;
				case "PAYMENT": return PAYMENT;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static readonly TransactionTypeOperation STORNED = new TransactionTypeOperation("STORNED");
		public static readonly TransactionTypeOperation PREPAY = new TransactionTypeOperation("PREPAY");
		public static readonly TransactionTypeOperation PREPAY_RETURN = new TransactionTypeOperation("PREPAY_RETURN");
		public static readonly TransactionTypeOperation NO_PAYMENT = new TransactionTypeOperation("NO_PAYMENT");
		public static readonly TransactionTypeOperation PAYMENT = new TransactionTypeOperation("PAYMENT");

		/// <summary>
		/// Builds a new array on every call, so callers may change it without affecting other
		/// callers.
		/// </summary>
		public static TransactionTypeOperation[] VALUES
		{
			get
			{
				return new TransactionTypeOperation[] {STORNED, PREPAY, PREPAY_RETURN, NO_PAYMENT, PAYMENT};
			}
		}

		public string _Value
		{
			get { return __value; }
		}

		public override string NameResId
		{
			get { return __nameResId; }
		}
	}
}
