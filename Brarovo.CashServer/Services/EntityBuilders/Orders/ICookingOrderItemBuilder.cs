using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// Baseclass for those <see cref="ProductOrderItem"/>s and <see cref="ServiceOrderItem"/>s, that really are cooked in the kitchen.
    /// Is used to hide such implementation details, as ItemCookingEvent logic and actual dish cooking.
    /// Also stores additional info, concerning the dish cooking, such as the customer's comments to the way the dish has to be prepared.
    /// </summary>
    public interface ICookingOrderItemBuilder : IRootOrderItemBuilder, ICookingOrderItem {
        /// <summary>
        /// Serve group number for the item.
        /// </summary>
        int ServeGroupNumber { get; set; }
        /// <summary>
        /// Whether this item's MIX was printed. Is true, if MIX printing enabled in parameters
        /// and the dish is not packed or it is served and auto packing during service is enabled.
        /// </summary>
        bool HasMix { get; set; }
        /// <summary>
        /// Indicated whether MIX was deleted for serving order.
        /// If flag is true it means that MIX cannot be printed.
        /// </summary>
        bool MixDeleted { get; set; }
        /// <summary>
        /// Nullable stage times stay null until that cooking stage happens.
        /// </summary>
        DateTime? CookingStartTime { get; set; }
        DateTime? PackedTime { get; set; }
        DateTime? CookingFinishTime { get; set; }
        DateTime? ServeTime { get; set; }
        DateTime? AutoServicePrintDelayStart { get; set; }
        bool CookingStartedByWaiter { get; set; }
        bool ServedOrUnservedByUser { get; set; }
        /// <summary>
        /// Course number of the item.
        /// </summary>
        int Course { get; set; }
        IProductOrderItemComment Comment { get; set; }
        TimeSpan? CookingRequiredTime { get; set; }
        /// <summary>
        /// Size of the product in the order item. It can be null if the product
        /// has no sizes.
        /// </summary>
        IProductSize ProductSize { get; set; }
        Guid CopiedFromItemId { get; set; }
        /// <summary>
        /// Service cheque numbers for the dish.
        /// </summary>
        IList<int> ServiceCheques { get; }
    }
}
