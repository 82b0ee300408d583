/*
 * Card payment item that adds a Hoist card and a terminal identifier to the values CardPaymentItem
 * keeps.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("HoistPaymentItem")]
    public class HoistPaymentItem : CardPaymentItem
    {
        #region Fields
        /// <summary>
        /// Held apart from the cardInfo passed to the base; the two are stored independently.
        /// </summary>
        private HoistCard card;
        private string terminalID;
        #endregion

        protected HoistPaymentItem() { }

        /// <summary>
        /// Forwards the ten shared values to the base constructor, which runs first, then stores
        /// the card and terminal identifier.
        /// </summary>
        public HoistPaymentItem(Guid id, PaymentItemStatus status, PaymentType type, bool prepay, decimal? amount,
            Boolean rollBackOnFinish, Guid? counteragentId, AuthCardInfo cardInfo, CardTransaction transaction, Cheque cheque,
            HoistCard card, string terminalID) :
            base(id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo, transaction, cheque)
        {
            this.card = card;
            this.terminalID = terminalID;
        }

        /// <summary>
        /// Sets only the id through the base; the card and terminal identifier stay null until
        /// assigned.
        /// </summary>
        public HoistPaymentItem(Guid id) : base(id) {}

        #region Properties
        public HoistCard Card
        {
            get { return card; }
            set { card = value; }
        }

        public string TerminalID
        {
            get { return terminalID; }
            set { terminalID = value; }
        }
        #endregion
    }
}
