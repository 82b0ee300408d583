/*
 * Raises front-end status events for kitchen order items whose processing status moved from a
 * known old status to one shared new status. For each id it searches the whole item tree, children
 * included. It derives the display status name from the item's kitchen cooking scenario and the
 * estimated cooking start. It then picks the forward or backward event by comparing the enum
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.Helpers
{
    public static class EventsHelper
    {
        public static void FireStatusChangedEvents(
            IKitchenOrder order,
            IEnumerable<(Guid ItemId, ProductProcessingStatus OldStatus)> itemsInfo,
            ProductProcessingStatus newStatus,
            IUser user = null)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (itemsInfo == null)
                throw new ArgumentNullException(nameof(itemsInfo));

            foreach (var (itemId, oldStatus) in itemsInfo)
            {
                var item = order.Items.SelectMany(i => i.WithAllChildren()).FirstOrDefault(i => i.BaseOrderItemId == itemId);
                // Ids not found anywhere in the order are skipped silently.
                if (item == null)
                    continue;
                var currentStatus = item.Kitchen.CookingScenario.GetStatusName(newStatus.CalculateCookingStatus(item.EstimatedCookingBeginTime));
                // Relies on the enum's numeric order; an unchanged status fires no event at all.
                if (oldStatus < newStatus)
                    ServiceFactory.Instance.FrontEvents.FireStatusChangedToNext(order, item, currentStatus, user);
                else if (oldStatus > newStatus)
                    ServiceFactory.Instance.FrontEvents.FireStatusChangedToPrevious(order, item, currentStatus, user);
            }
        }
    }
}
