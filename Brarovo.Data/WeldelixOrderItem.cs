using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Заказ, после которого производится операция с карточкой клиента - ПЛАСТЭК
    /// </summary>
    [DataClass("WeldelixOrderItem")]
    public abstract class WeldelixOrderItem : CardOperationOrderItem
    {
        /// <summary>
        /// Для внутреннего использования при сериализации/десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE!!!
        protected WeldelixOrderItem() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected WeldelixOrderItem(Guid id, Product dish, Decimal? amount, Decimal? fixedPrice, OrderDeletionMethod delMethod, RemovalType removalType, OrderItemStatus status, CookingCourse cookingCourse, Boolean delivered, Boolean printed, DateTime? cookingStartTime, OrderGuest guest, Decimal? price, PaymentSystem paymentSystem, CardTransaction transaction, Cheque cheque)
            : base(id, dish, amount, fixedPrice, delMethod, removalType, status, cookingCourse, delivered, printed, cookingStartTime, guest, price, paymentSystem, transaction, cheque)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected WeldelixOrderItem(Guid id)
            : base(id)
        {
        }
}
}
