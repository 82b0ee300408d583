namespace Brarovo.Data
{
    public partial class ChequeSale
    {
        /// <summary>
        /// How a cheque line is settled: a sale, a prepayment (full or partial) or its refund, a
        /// payment or credit payment line, or the postpay split that the cash server derives from
        /// the fiscal payment methods of the order.
        /// </summary>
        public enum ChequeTransferType
        {
            Sale,

            Advance100,

            AdvanceNo100,

            PostpayInAllChequeSales,

            PrepayIn1SalePostpayInOthers,

            PostpayInSomeChequeSales,

            PAYMENT,

            PAYMENT_CREDIT,

            PREPAY_PAYMENT,

            PREPAY_PAYMENT_REFUND,

            // The agent kinds of a line that API V10 plug-ins name (IxteMex.Api.Data.Device.Tasks.ChequeTransferType).
            BankPayingAgent,

            BankPayingSubagent,

            PayingAgent,

            PayingSubagent,

            Attorney,

            Commissioner,

            Agent,

            // The subjects of a line that API V7 plug-ins name (its IxteMex.Api.Data.Device.Tasks.ChequeTransferType).
            Product,

            Work,

            Service,

            Rate,

            PaymentForResultOfIntellectualActivities,

            PropertyRight,

            ProvidingPropertyRightForUse,
            // The kinds of a line that API V10Preview2 plug-ins name (its ChequeTransferType) and no member above stands for.
            None,
            Rent,
            Credit,
            Exchange,
            FeesPayment,
            HealthService,
            // The receiving and correspondent kinds of a line that API V9 plug-ins name (its ChequeTransferType).
            ReceivingPayment = 30,
            ReceivingPaymentAgent = 31,
            CorrespondentWriteOff = 32,
            CorrespondentPrepayment = 33,
            CorrespondentAcquisition = 34,
            // The agent kinds of a line that API V8 plug-ins name (its ChequeTransferType) and no member above stands for.
            BankingAgent = 35,
            Cashier = 36,
            PaymentAgent = 37,
            Other = 38,
            // The agent kinds of a line that API V6 plug-ins name (its ChequeTransferType) and no member above stands for.
            AgentOfPaymentOperations = 39,
            ProviderOfPaymentOperations = 40,
            OperatorOfEbankService = 41,
            MoneyTransferOperator = 42,
            CashSubAgent = 43,
            SalePoint = 44,
            ProviderOfPaymentOperationsPayment = 45,
        }
    }
}
