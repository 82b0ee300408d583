/*
 * Carries delivery orders to pass on, plus a map from order id to revision for orders recorded as
 * inconsistent. Both collections start empty.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Delivery
{
    internal sealed class DeliveryUpdate
    {
        public IList<IDeliveryOrder> Deliveries { get; set; }

        public IDictionary<Guid, int> InconsistentOrdersRevisions { get; }

        public DeliveryUpdate()
        {
            Deliveries = new List<IDeliveryOrder>();
            InconsistentOrdersRevisions = new Dictionary<Guid, int>();
        }

        public void Add(IDeliveryOrder delivery)
        {
            Deliveries.Add(delivery);
        }

        public void AddInconsistentDelivery(IDeliveryOrder delivery, int revision)
        {
            // Keyed by delivery.Id through Dictionary.Add, so adding the same order twice throws
            // ArgumentException.
            InconsistentOrdersRevisions.Add(delivery.Id, revision);
        }
    }
}
