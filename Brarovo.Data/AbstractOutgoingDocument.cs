using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Абстрактный расходный презентационный документ. Например - документ списания.
	/// </summary>
	[DataClass("AbstractOutgoingDocument")]
	public abstract class AbstractOutgoingDocument : AbstractInvoiceDocument
	{
		/// <summary>
		/// Счёт учёта списания
		/// </summary>
		private Account revenueAccount;
		public Account RevenueAccount
		{
			get { return this.revenueAccount; }
			set { this.revenueAccount = value; }
		}

		/// <summary>
		/// Счёт учёта списания (дебит)
		/// </summary>
		private Account revenueDebitAccount;
		public Account RevenueDebitAccount
		{
			get { return this.revenueDebitAccount; }
			set { this.revenueDebitAccount = value; }
		}

		/// <summary>
		/// Счёт учёта
		/// </summary>
		private Account accountTo;
		public Account AccountTo
		{
			get { return this.accountTo; }
			set { this.accountTo = value; }
		}

		/// <summary>
		/// Скидки
		/// </summary>
		private Account discountsAccount;
		public Account DiscountsAccount
		{
			get { return this.discountsAccount; }
			set { this.discountsAccount = value; }
		}

		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractOutgoingDocument()
		{}
		
		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractOutgoingDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier, Account revenueAccount, Account revenueDebitAccount, Account accountTo, Account discountsAccount)
			: base(id, dateIncoming, documentNumber, status, supplier)
		{
			// The four accounts are stored as given; none are checked for null.
			this.revenueAccount = revenueAccount;
			this.revenueDebitAccount = revenueDebitAccount;
			this.accountTo = accountTo;
			this.discountsAccount = discountsAccount;
		}
		
		/// <summary>
		/// Accounts, status and supplier stay null with this constructor.
		/// </summary>
		protected AbstractOutgoingDocument(Guid id, DateTime dateIncoming, string documentNumber) : base(id, dateIncoming, documentNumber) {}
	}
}
