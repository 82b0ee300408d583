/*
 * Abstract card payment that adds the card transaction and cheque behind the payment to
 * PaymentItem. The full constructor forwards eight arguments, card info included, to PaymentItem
 * and keeps the transaction and cheque. The id-only constructor leaves both null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CardPaymentItem")]
    public abstract class CardPaymentItem : PaymentItem
    {
        /// <summary>
        /// Конструктор, который используется для десериализации.
        /// </summary>
        //NOTE!!! NEVER DELETE!!!
        protected CardPaymentItem() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected CardPaymentItem(Guid id, PaymentItemStatus status, PaymentType type, bool prepay, decimal? amount, bool rollBackOnFinish, Guid? counteragentId, AuthCardInfo cardInfo, CardTransaction transaction, Cheque cheque)
            : base(id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo)
        { this.transaction = transaction; this.cheque = cheque; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected CardPaymentItem(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Both references have no null check and stay null until the full constructor or the
        /// setters fill them.
        /// </summary>
        private CardTransaction transaction;
        private Cheque cheque;


        public CardTransaction Transaction { get { return transaction; } set { transaction = value; } }

        public Cheque Cheque { get { return cheque; } set { cheque = value; } }
    }
}
