using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация о том, как обрабатывать тип оплаты чаевых.
    /// </summary>
    [DataClass("TipsPaymentInfo")]
    public class TipsPaymentInfo
    {
        private PaymentType paymentType;
        private Account account;
        private bool visibleOnFront;
        private bool deleted;

        /// <summary>
        /// Protected so that only derived classes and the data layer can create an empty instance
        /// to be populated afterwards.
        /// </summary>
        protected TipsPaymentInfo()
        {
        }

        /// <summary>
        /// Every value is stored as given; nothing here enforces that the account is null for
        /// non-cash payment types.
        /// </summary>
        public TipsPaymentInfo(PaymentType paymentType, Account account, bool visibleOnFront, bool deleted)
        {
            this.paymentType = paymentType;
            this.account = account;
            this.visibleOnFront = visibleOnFront;
            this.deleted = deleted;
        }

        /// <summary>
        /// Тип оплаты.
        /// </summary>
        public PaymentType PaymentType
        {
            get { return paymentType; }
            set { paymentType = value; }
        }

        /// <summary>
        /// Cчёт, на котором будет приммущественно учитываться оплата. Имеет смысл только для типа оплаты "Наличные", для остальных должен быть null.
        /// </summary>
        public Account Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// Признак видимости на фронте.
        /// </summary>
        public bool VisibleOnFront
        {
            get { return visibleOnFront; }
            set { visibleOnFront = value; }
        }

        /// <summary>
        /// An instance flagged as deleted stays in the object; filtering it out is left to whoever
        /// reads it.
        /// </summary>
        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }
    }

}
