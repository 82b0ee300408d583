using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Отложенный статус информации о заказе
    /// </summary>
    [Serializable]
    public sealed class KitchenOrderDelayedStatus
    {
        /// <summary>
        /// Идентификатор заказа
        /// </summary>
        private readonly Guid orderId;

        /// <summary>
        /// Статус приготовления заказа. Если null, то означает, что статус не изменился и должен остаться предыдущим.
        /// </summary>
        private readonly OrderProcessingStatus? orderProcessingStatus;

        /// <summary>
        /// Parameterless constructor leaves orderId as Guid.Empty and the status null, which reads
        /// as "status unchanged".
        /// </summary>
        public KitchenOrderDelayedStatus() { }

        /// <summary>
        /// Создает отложенный статус информации о заказе
        /// </summary>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <param name="orderProcessingStatus">Статус приготовления заказа</param>
        public KitchenOrderDelayedStatus(Guid orderId, OrderProcessingStatus? orderProcessingStatus)
        {
            this.orderId = orderId;
            // A null status is kept as is and means the previous status stays in force.
            this.orderProcessingStatus = orderProcessingStatus;
        }

        /// <summary>
        /// Идентификатор заказа
        /// </summary>
        [PublicAPI]
        public Guid OrderId
        {
            get
            {
                return orderId;
            }
        }

        /// <summary>
        /// Статус приготовления заказа. Если null, то означает, что статус не изменился и должен остаться предыдущим.
        /// </summary>
        [PublicAPI]
        public OrderProcessingStatus? OrderProcessingStatus
        {
            get
            {
                return orderProcessingStatus;
            }
        }
    }
}
