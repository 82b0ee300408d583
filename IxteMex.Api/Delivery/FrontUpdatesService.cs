/*
 * Builds a DeliveryUpdate from the delivery orders that PluginContext.Operations reports as
 * changed since the given revision. InconsistentOrdersRevisions is left empty.
 */
using System.Linq;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Delivery
{
    internal sealed class FrontUpdatesService : IFrontUpdatesService
    {
        public DeliveryUpdate GetFrontDeliveryUpdate(int revisionFrom)
        {
            var revisionResult = PluginContext.Operations.GetChangedDeliveryOrders(revisionFrom);
            // Drops null entities and deleted orders, but keeps deleted orders whose delivery
            // status is Cancelled.
            var changedDeliveryOrders = revisionResult.Entities.Where(x => x.Entity != null && (x.Entity.Status != OrderStatus.Deleted || x.Entity.DeliveryStatus == Data.Brd.DeliveryStatus.Cancelled)).Select(e => e.Entity).ToList();

            var net = new DeliveryUpdate() { Deliveries = changedDeliveryOrders };

            return net;
        }
    }
}
