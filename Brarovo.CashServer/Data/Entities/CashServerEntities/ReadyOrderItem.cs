/*
 * Links an order item to its order under its own Guid id. All three ids are fixed at construction
 * and exposed read-only.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    using System;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.Framework.Data;

    [FrontRootEntity(IsImmutable = true, IsConstant = true)]
    public sealed class ReadyOrderItem : SynchronizedFrontEntity, IReadyOrderItem
    {
        // serialization only
        private ReadyOrderItem() {}

        /// <summary>
        /// The entity's own id goes to the SynchronizedFrontEntity base, and the item and order ids
        /// are kept here.
        /// </summary>
        public ReadyOrderItem(Guid id, Guid orderItemId, Guid orderId)
            : base(id)
        {
            this.orderItemId = orderItemId;
            this.orderId = orderId;
        }

        private readonly Guid orderItemId;
        private readonly Guid orderId;

        public Guid OrderItemId { get { return this.orderItemId; } }

        public Guid OrderId { get { return this.orderId; } }
    }
}
