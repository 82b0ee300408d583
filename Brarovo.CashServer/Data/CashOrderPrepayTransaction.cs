/*
 * Records a cash prepayment, or its return, on an order as a transfer out of the prepay account
 * into a given account. It carries the discriminator code that makes stored rows load back as this
 * type.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Транзакция предоплаты наличными.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public sealed class CashOrderPrepayTransaction : CashOrderTransaction, IOrderPrepayTransaction
	{
		/// <summary>
		/// Discriminator value kept in EventCode; the inheritance mapping on FrontDataTransaction
		/// uses it to pick this class when a row is read.
		/// </summary>
		public new const string Code = "COPPT";
		public CashOrderPrepayTransaction()
		{
			EventCode = Code;
		}

		/// <summary>
		/// When evt.IsReturn is true, the type becomes PREPAY_RETURN; otherwise it is PREPAY.
		/// </summary>
		public CashOrderPrepayTransaction(IOrderPrepayInfo evt, IAccount accountTo, bool isPurchase, bool isWaiterDebt)
			: base(evt, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.PrepayAccount, accountTo, evt.IsReturn ? Brarovo.Data.TransactionType.PREPAY_RETURN : Brarovo.Data.TransactionType.PREPAY, evt.ExternalCashDrawer, isPurchase, isWaiterDebt, evt.CurrencyInfo)
		{
			// Set after the base constructors have run, so these values replace any they assigned.
			CashFlowCategory = evt.PaymentType.BaseType.GetPrepayCashFlowCategory();
			NullableIsFiscal = evt.IsFiscal;
			EventCode = Code;
		}
	}
}
