/*
 * Credit prepay transaction stored in the shared FrontDataTransaction table and tagged with its
 * own EventCode. The full constructor uses the configured prepay account on one side. On the other
 * side it uses the account that GetAccountFromCounteragent derives from the counteragent, and it
 * also passes the counteragent itself to the base.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Data.Entities
{
    [global::LinqToDB.Mapping.TableAttribute(Name = "FrontDataTransaction")]
    public sealed class CreditOrderPrepayTransaction : global::Brarovo.CashServer.Data.CreditOrderTransaction, global::Brarovo.CashServer.Services.Data.IOrderPrepayTransaction
    {
        public const string Code = "CredPPT";

        public CreditOrderPrepayTransaction()
        {
            EventCode = Code;
        }

        public CreditOrderPrepayTransaction(
            IOrderPrepayInfo evt, IUser counteragent,
            string paymentRegisterId, bool isDefaultNonCash, bool isPurchase, bool isWaiterDebt)
            : base(evt, global::Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.PrepayAccount,
                GetAccountFromCounteragent(counteragent), counteragent,
                evt.IsReturn ? global::Brarovo.Data.TransactionType.PREPAY_RETURN : global::Brarovo.Data.TransactionType.PREPAY,
                paymentRegisterId, isDefaultNonCash, evt.ExternalCashDrawer, isPurchase, isWaiterDebt)
        {
            // Derived from the payment type's base type, as in the other prepay transactions.
            CashFlowCategory = evt.PaymentType.BaseType.GetPrepayCashFlowCategory();
            NullableIsFiscal = evt.IsFiscal;
            EventCode = Code;
        }
    }
}
