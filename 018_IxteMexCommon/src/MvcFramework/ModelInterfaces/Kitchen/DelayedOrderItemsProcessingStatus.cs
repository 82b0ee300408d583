/*
 * Groups a kitchen order, selected items paired with their earlier processing status, one new
 * status for them, item id and revision entries, and a restaurant section, all in get-only
 * properties.
 */
#nullable enable

using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
    public sealed class DelayedOrderItemsProcessingStatus
    {
        public DelayedOrderItemsProcessingStatus(
            IKitchenOrderModel order,
            ICollection<(IKitchenOrderItemModel item, ProductProcessingStatus oldStatus)> separateItemsWithOldStatus,
            ProductProcessingStatus newStatus,
            IEnumerable<Brarovo.CashServer.Services.Kitchen.ItemIdAndRevision> itemsInfo,
            IRestaurantSection kitchen)
        {
            Order = order;
            // The caller's collection is kept as given, so any later changes the caller makes to
            // it show through this property.
            SeparateItemsWithOldStatus = separateItemsWithOldStatus;
            NewStatus = newStatus;
            // ToList enumerates the sequence once here, so ItemsInfo is a list fixed at
            // construction, not a query re-run on each read.
            ItemsInfo = itemsInfo.ToList();
            Kitchen = kitchen;
        }

        public IKitchenOrderModel Order { get; }

        public ICollection<(IKitchenOrderItemModel item, ProductProcessingStatus oldStatus)> SeparateItemsWithOldStatus { get; }
        
        public ProductProcessingStatus NewStatus { get; }
        
        public IList<Brarovo.CashServer.Services.Kitchen.ItemIdAndRevision> ItemsInfo { get; }

        public IRestaurantSection Kitchen { get; }
    }
}
