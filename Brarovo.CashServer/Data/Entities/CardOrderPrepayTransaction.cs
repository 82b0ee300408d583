/*
 * Card-payment prepay transaction stored as a row of the shared FrontDataTransaction table, where
 * EventCode marks its kind. The full constructor passes the configured chart-of-accounts prepay
 * account and the given accountTo to the card order base, and chooses PREPAY_RETURN when the event
 * is a return, otherwise PREPAY.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Data.Entities
{
    [global::LinqToDB.Mapping.TableAttribute(Name = "FrontDataTransaction")]
    public sealed class CardOrderPrepayTransaction : global::Brarovo.CashServer.Data.CardOrderTransaction, global::Brarovo.CashServer.Services.Data.IOrderPrepayTransaction
    {
        public const string Code = "NOPPT";

        /// <summary>
        /// Rows built through this constructor also get EventCode set, so loaded objects carry
        /// Code.
        /// </summary>
        public CardOrderPrepayTransaction()
        {
            EventCode = Code;
        }

        public CardOrderPrepayTransaction(IOrderPrepayInfo evt, IAccount accountTo, string paymentRegisterId, bool isDefaultNonCash, bool isPurchase, bool isWaiterDebt) 
            : base(evt, global::Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.PrepayAccount, accountTo,
                evt.IsReturn ? global::Brarovo.Data.TransactionType.PREPAY_RETURN : global::Brarovo.Data.TransactionType.PREPAY, paymentRegisterId, isDefaultNonCash, evt.ExternalCashDrawer, isPurchase, isWaiterDebt)
        {
            // The cash flow category comes from the payment type's base type through the prepay
            // mapping.
            this.CashFlowCategory = evt.PaymentType.BaseType.GetPrepayCashFlowCategory();
            NullableIsFiscal = evt.IsFiscal;
            EventCode = Code;
        }
    }
}
