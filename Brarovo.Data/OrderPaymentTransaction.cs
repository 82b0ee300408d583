using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Базовый класс для транзакций, связанных с оплатой заказа.
    /// </summary>
    [DataClass("OrderPaymentTransaction")]
    public abstract class OrderPaymentTransaction : CafeSessionTransaction
    {
        private PaymentType paymentType;
        private System.Guid? orderId;
        private int? chequeNumber;
        /// <summary>
        /// Three-valued: true, false, or null when fiscality is not specified.
        /// </summary>
        private bool? isFiscal;
        private CurrencyRateInfo currencyRateInfo;
        /// <summary>
        /// Null until set, because no constructor fills it in.
        /// </summary>
        private decimal? sumInCurrency;

        protected OrderPaymentTransaction()
        {
        }

        /// <summary>
        /// Payment fields are set only after the base constructor has run; currencyRateInfo and
        /// sumInCurrency are not parameters here and stay null until their setters are called.
        /// </summary>
        protected OrderPaymentTransaction(System.Guid id,
                                          DepartmentEntity department,
                                          System.DateTime date,
                                          ProductSize productSize,
                                          TransactionType type,
                                          AccountingTransactionPart from,
                                          AccountingTransactionPart to,
                                          decimal? sum,
                                          string num,
                                          System.Guid? documentId,
                                          System.Guid? documentItemId,
                                          string comment,
                                          System.Guid? sessionId,
                                          System.Guid? causeEventId,
                                          User cashier,
                                          AuthData auth,
                                          PaymentType paymentType,
                                          System.Guid? orderId,
                                          int? chequeNumber,
                                          bool? isFiscal) :
            base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth)
        {
            this.paymentType = paymentType;
            this.orderId = orderId;
            this.chequeNumber = chequeNumber;
            this.isFiscal = isFiscal;
        }

        /// <summary>
        /// With the short form all payment fields stay null, so PaymentType, OrderId, ChequeNumber
        /// and IsFiscal must be set separately when they are needed.
        /// </summary>
        protected OrderPaymentTransaction(System.Guid id, System.DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to) :
            base(id, date, type, from, to)
        {
        }

        /// <summary>
        /// Тип оплаты, для которой сделана данная транзакция.
        /// </summary>
        public PaymentType PaymentType
        {
            get { return paymentType; }
            set { paymentType = value; }
        }

        /// <summary>
        /// Id заказа, связанного с транзакцией.
        /// </summary>
        public System.Guid? OrderId
        {
            get { return orderId; }
            set { orderId = value; }
        }

        /// <summary>
        /// Номер чека, связанного с транзакцией.
        /// </summary>
        public int? ChequeNumber
        {
            get { return chequeNumber; }
            set { chequeNumber = value; }
        }

        /// <summary>
        /// Флаг фискальности для транзакции, null если не указано.
        /// </summary>
        public bool? IsFiscal
        {
            get { return isFiscal; }
            set { isFiscal = value; }
        }

        /// <summary>
        /// Информация о курсе валют и его способе применения в транзакции.
        /// </summary>
        public CurrencyRateInfo CurrencyRateInfo
        {
            get { return currencyRateInfo; }
            set { currencyRateInfo = value; }
        }

        /// <summary>
        /// Сумма в валюте по курсу. Для валют RUB и USD и EUR аналогична полю Sum сущности AccountingTransaction.
        /// Для остальных валют в ней указывается сумма в валюте по формуле: amountSum * amountCurrency / amountRUB;
        /// </summary>
        public decimal? SumInCurrency
        {
            get { return sumInCurrency; }
            set { sumInCurrency = value; }
        }
    }
}
