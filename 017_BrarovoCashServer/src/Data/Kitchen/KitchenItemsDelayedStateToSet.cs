namespace Brarovo.CashServer.Data.Kitchen
{
    using System;

    using Brarovo.CashServer.Services.Kitchen;

    /// <summary>
    /// Устанавливаемое позже состояние позиций
    /// </summary>
    [Serializable]
    public sealed class KitchenItemsDelayedStateToSet
    {
        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        private readonly Guid orderId;

        /// <summary>
        /// Идентификатор позиции заказа.
        /// </summary>
        private readonly Guid orderItemId;

        /// <summary>
        /// Состояние в кухне.
        /// </summary>
        private readonly KitchenStateToSet state;

        /// <summary>
        /// Конструктор.
        /// </summary>
        private KitchenItemsDelayedStateToSet()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="orderItemId"> Идентификатор позиции заказа</param>
        /// <param name="orderId"> Идентификатора заказа </param>
        /// <param name="state"> Состояние в кухне </param>
        public KitchenItemsDelayedStateToSet(Guid orderItemId, Guid orderId, KitchenStateToSet state)
        {
            // Parameter order is item id first, then order id, while the fields are declared the
            // other way round; callers must pass them in that order.
            this.orderItemId = orderItemId;
            this.orderId = orderId;
            this.state = state;
        }

        /// <summary>
        /// Состояние в кухне
        /// </summary>
        public KitchenStateToSet State => this.state;

        /// <summary>
        /// Идентификатор позиции заказа
        /// </summary>
        public Guid OrderItemId => this.orderItemId;

        /// <summary>
        /// Идентификатор заказа
        /// </summary>
        public Guid OrderId => this.orderId;
    }
}
