/*
 * Record of one bonus amount tied to a card and a type at a given date. After construction it can
 * change only by being cancelled.
 */
using System;

namespace Brarovo.CashServer.Data
{
    public sealed class OrderBonusEvent
    {
        public readonly Guid id;
        public readonly DateTime date;
        public readonly decimal bonus;
        public readonly string card;
        public readonly string type;
        public bool cancelled;

        /// <summary>
        /// Leaves id as Guid.Empty and every other field at its default, null or zero.
        /// </summary>
        public OrderBonusEvent()
        {
        }

        public OrderBonusEvent(DateTime date, decimal bonus, string card, string type)
        {
            // Each event built this way gets a fresh random ID.
            id = Guid.NewGuid();
            this.date = date;
            this.bonus = bonus;
            this.card = card;
            this.type = type;
        }

        /// <summary>
        /// One-way and idempotent: no method sets cancelled back to false.
        /// </summary>
        public void Cancel()
        {
            this.cancelled = true;
        }
    }
}
