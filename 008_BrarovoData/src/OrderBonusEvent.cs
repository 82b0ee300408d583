using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Случай начисления бонусов
    /// </summary>
    [DataClass("OrderBonusEvent")]
    public class OrderBonusEvent : BrarovoEvent
    {
        /// <summary>
        /// Для внутреннего использования при сериализации/десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE!!!
        protected OrderBonusEvent() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public OrderBonusEvent(Guid id, DepartmentEntity department, DateTime date, OrderPaymentEvent order, decimal? bonus, bool cancelled, string cardNumber)
            : base(id, department, date)
        {
            // Type is not a constructor argument; it is set only through its property.
            this.order = order;
            this.bonus = bonus;
            this.cancelled = cancelled;
            this.cardNumber = cardNumber;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public OrderBonusEvent(Guid id, DateTime date)
            : base(id, date)
        {
        }

        private OrderPaymentEvent order;
        /// <summary>
        /// Null means no amount was given, which is not the same as zero.
        /// </summary>
        private decimal? bonus;
        /// <summary>
        /// False after the (id, date) and serialization constructors.
        /// </summary>
        private bool cancelled;
        /// <summary>
        /// The card is kept as a number string, not a reference to a card entity, and the number is
        /// not checked.
        /// </summary>
        private string cardNumber;
        private string type;

        /// <summary>
        /// Один из платежей заказа
        /// </summary>
        public OrderPaymentEvent Order { get { return order; } set { order = value; } }
        /// <summary>
        /// Сумма начисления
        /// </summary>
        public decimal? Bonus { get { return bonus; } set { bonus = value; } }
        /// <summary>
        /// Факт отмены начисления
        /// </summary>
        public bool Cancelled { get { return cancelled; } set { cancelled = value; } }
        /// <summary>
        /// Номер карты, на которую начисляем
        /// </summary>
        public string CardNumber { get { return cardNumber; } set { cardNumber = value; } }

        public string Type { get { return type; } set { type = value; } }
    }
}
