using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that describes employee's transaction.
	/// </summary>
	/// <includeInCommunications />
	[DataClass("EmployeeTransactionInfo")]
	public class EmployeeTransactionInfo
	{
		private Guid id;
		private DateTime date;
		/// <summary>
		/// The setter rejects null, but the constructor stores type unchecked.
		/// </summary>
		[NotNullField]
		private TransactionType type;

		/// <summary>
		/// Defaults to zero; the sign is not restricted here.
		/// </summary>
		[HasDefaultValue]
		private decimal sum;

		/// <summary>
		/// comment and authUserName are not set by the constructor and may be null.
		/// </summary>
		private string comment;

		private string authUserName;

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="EmployeeTransactionInfo"/> instance.
		/// </remarks>
		protected EmployeeTransactionInfo()
		{
		}

		/// <include file='EmployeeTransactionInfo.xml' path='doc/constructor[@name="full"]/*' />
		public EmployeeTransactionInfo(Guid id, DateTime date, TransactionType type, decimal sum)
		{
			this.id = id;
			this.date = date;
			this.type = type;
			this.sum = sum;
		}

		/// <summary>
		/// Gets: Transaction id.
		/// Sets: Transaction id.
		/// </summary>
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets: Transaction date.
		/// Sets: sets transaction date.
		/// </summary>
		public DateTime Date
		{
			get { return date; }
			set { date = value; }
		}

		/// <summary>
		/// Gets: Type of transaction.
		/// Sets: sets type of transaction.
		/// </summary>
		public TransactionType Type
		{
			get { return type; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				type = value;
			}
		}

		/// <summary>
		/// Gets: Transaction sum.
		/// Sets: sets transaction sum.
		/// </summary>
		public decimal Sum
		{
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Gets: Comment for transaction. Can be null.
		/// Sets: This value specifies commet for transaction.
		/// </summary>
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		/// <summary>
		/// Gets: Name of authorized user, that made this transaction.
		/// Sets: This value specifies name of authorized user, that made this transaction
		/// </summary>
		public string AuthUserName
		{
			get { return authUserName; }
			set { authUserName = value; }
		}
	}
}
