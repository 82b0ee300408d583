/*
 * Records an aggregator commission as an accounting transaction in the shared FrontDataTransaction
 * table. It moves the sum from the configured revenue-incoming account to a given account and
 * carries its own event code.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
	[Table(Name = "FrontDataTransaction")]
	public class AggregatorCommissionTransaction : AccountingTransaction, IAggregatorCommissionTransaction
	{
		internal new const string Code = "AComT";

		public AggregatorCommissionTransaction()
		{
			EventCode = Code;
		}

		/// <summary>
		/// The From account is read from the cafe setup's chart of accounts when the object is
		/// built; the base constructor sets EventCode to "AT", which the body then replaces.
		/// </summary>
		public AggregatorCommissionTransaction(DateTime date, IAccount to, decimal sum)
			: base(date, TransactionType.AGGREGATOR_COMMISSION, new AccountingTransactionPart(ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming, null),
				new AccountingTransactionPart(to, null), sum)
		{
			EventCode = Code;
		}

		public Brarovo.Data.AggregatorCommissionTransaction ConvertTo()
		{
			// Unlike the base class, conversion here is a public method; it creates the
			// aggregator-specific target before the inherited WriteFields fills it.
			var result = CreateServerAggregatorCommissionTransaction();
			WriteFields(result);
			return result;
		}

		protected Brarovo.Data.AggregatorCommissionTransaction CreateServerAggregatorCommissionTransaction()
		{
			return new Brarovo.Data.AggregatorCommissionTransaction();
		}
	}
}
