using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Драйвер платежной системы Пульсар
	/// </summary>
	[DataClass( "PulsarDriver" )]
	public partial class PulsarDriver : CardProcessingDriver {
		/// <summary>
		/// Заголовок чека для печати на бумаге банка
		/// </summary>
		private String bankBillHeader;

		/// <summary>
		/// Идентификатор операции
		/// </summary>
		private int transactionId;

		/// <summary>
		/// Left empty for the RPC layer; the header stays null and the transaction id zero.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public PulsarDriver() {
		}

		/// <summary>
		/// The device goes to the card processing base; both other values are stored as passed.
		/// </summary>
		public PulsarDriver( CardProcessingDevice device, String bankBillHeader, int transactionId )
			: base( device ) {
			this.bankBillHeader = bankBillHeader;
			this.transactionId = transactionId;
		}

		/// <summary>
		/// Заголовок чека для печати на бумаге банка
		/// </summary>
		public String BankBillHeader {
			get { return bankBillHeader; }
			set { bankBillHeader = value; }
		}

		/// <summary>
		/// Идентификатор операции
		/// </summary>
		public int TransactionId {
			get { return transactionId; }
			set { transactionId = value; }
		}
	}
}
