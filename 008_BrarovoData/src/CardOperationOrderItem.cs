/*
 * Abstract order item for a service that ends in an operation on a client card: it adds the
 * payment system, card transaction and cheque to the fields of ServiceOrderItem. The full
 * constructor passes its first thirteen arguments to the base constructor and keeps the last three
 * itself. The id-only and parameterless constructors leave all three null until the property
 * setters fill them. The setters store any value, null included.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Заказ, после которого производится операция с карточкой клиента
    /// </summary>
    [DataClass("CardOperationOrderItem")]
    public abstract class CardOperationOrderItem : ServiceOrderItem
    {
        /// <summary>
        /// Для внутреннего использования при сериализации/десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE!!!
        protected CardOperationOrderItem() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected CardOperationOrderItem(Guid id, Product dish, Decimal? amount, Decimal? fixedPrice, OrderDeletionMethod delMethod, RemovalType removalType, OrderItemStatus status, CookingCourse cookingCourse, Boolean delivered, Boolean printed, DateTime? cookingStartTime, OrderGuest guest, Decimal? price, PaymentSystem paymentSystem, CardTransaction transaction, Cheque cheque)
          : base(id, dish, amount, fixedPrice, delMethod, removalType, status, cookingCourse, delivered, printed, cookingStartTime, guest, price)
        { this.paymentSystem = paymentSystem; this.transaction = transaction; this.cheque = cheque;}

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected CardOperationOrderItem(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// The payment system of the card operation. Only this class stores it, and the base class
        /// never reads it.
        /// </summary>
        private PaymentSystem paymentSystem;
        /// <summary>
        /// CardTransaction is abstract, so a concrete transaction subtype is stored here.
        /// </summary>
        private CardTransaction transaction;
        /// <summary>
        /// The cheque tied to the card operation. It is kept alongside the transaction and set at
        /// the same time by the full constructor.
        /// </summary>
        private Cheque cheque;

        ///<summary>
        ///Платежная система
        ///</summary>
        public PaymentSystem /*!*/PaymentSystem { get { return paymentSystem; } set { paymentSystem = value; } }
        ///<summary>
        ///Транзакция
        ///</summary>
        public CardTransaction /*!*/Transaction { get { return transaction; } set { transaction = value; } }
        ///<summary>
        ///Чек
        ///</summary>
        public Cheque /*!*/Cheque { get { return cheque; } set { cheque = value; } }
    }
}
