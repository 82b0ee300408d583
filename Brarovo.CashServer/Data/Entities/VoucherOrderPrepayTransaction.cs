/*
 * Voucher prepay transaction stored in the shared FrontDataTransaction table. Its full constructor
 * takes both accounts from the configured chart of accounts: the prepay account and CashInTheWay,
 * not an account supplied by the caller. A return event gives PREPAY_RETURN and any other event
 * gives PREPAY. The cash flow category and fiscal flag come from the event.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Data.Entities
{
    [global::LinqToDB.Mapping.TableAttribute(Name = "FrontDataTransaction")]
    public sealed class VoucherOrderPrepayTransaction : global::Brarovo.CashServer.Data.Entities.VoucherOrderTransaction, global::Brarovo.CashServer.Services.Data.IOrderPrepayTransaction
    {
        public const string Code = "VouchPPT";

        /// <summary>
        /// EventCode is also set here, so objects created through the parameterless constructor,
        /// such as loaded rows, still carry Code.
        /// </summary>
        public VoucherOrderPrepayTransaction()
        {
            EventCode = Code;
        }

        public VoucherOrderPrepayTransaction(IOrderPrepayInfo evt, string paymentRegisterId, bool isDefaultNonCash, bool isPurchase, bool isWaiterDebt) 
            : base(evt, global::Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.PrepayAccount, 
                global::Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.CashInTheWay, evt.IsReturn ? global::Brarovo.Data.TransactionType.PREPAY_RETURN : global::Brarovo.Data.TransactionType.PREPAY, 
                paymentRegisterId, isDefaultNonCash, evt.ExternalCashDrawer, isPurchase, isWaiterDebt)
        {
            CashFlowCategory = evt.PaymentType.BaseType.GetPrepayCashFlowCategory();
            NullableIsFiscal = evt.IsFiscal;
            EventCode = Code;
        }
    }
}
