/*
 * Wraps a pay-in, pay-out or pay-collection transaction entity for print templates, exposing its
 * sum, whether it is a pay-in, and its type converted to the template enum. The constructor
 * rejects a null entity and any other transaction type, so every instance holds one of the three
 * accepted types.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.Data;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Framework.Common;
using PayInOutTransaction = Brarovo.CashServer.Data.Entities.PayInOutTransaction;

namespace Brarovo.CashServer.Reports.TransactionRazorWrappers {
	internal sealed class PayInOutFiscalTransaction : IPayInOutFiscalTransaction {
		/// <summary>
		/// These are the only types the constructor accepts; TransactionsProvider filters with this
		/// same array before wrapping, so its fiscal query never reaches the constructor's
		/// ArgumentException.
		/// </summary>
		internal static readonly TransactionType[] ValidTransactionTypes = {
			Brarovo.Data.TransactionType.PAYIN, Brarovo.Data.TransactionType.PAYOUT, Brarovo.Data.TransactionType.PAY_COLLECTION
		};

		private readonly PayInOutTransaction transaction;

		public PayInOutFiscalTransaction(PayInOutTransaction transaction) {
			if(transaction == null) {
				throw new ArgumentNullException(nameof(transaction));
			}
			if(transaction.Type.NotIn(ValidTransactionTypes)) {
				throw new ArgumentException($"Invalid transaction type '{transaction.Type}", nameof(transaction));
			}
			this.transaction = transaction;
		}

		public decimal Sum { get { return transaction.Sum; } }

		/// <summary>
		/// False for both PAYOUT and PAY_COLLECTION; callers that must tell those two apart read
		/// TransactionType instead.
		/// </summary>
		public bool IsPayIn => transaction.Type == Brarovo.Data.TransactionType.PAYIN;

		public PayInOutTransactionType TransactionType {
			get { return EnumConverters.Convert(transaction.Type); }
		}
	}
}
