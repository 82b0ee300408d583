using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// This class represents the root item for all items which hold order child items (child items have <see cref="IChildOrderEntry"/> as an ancestor interface). The class holds all necessary for the child items information. 
    /// For example, it stores the guest, entitled to accept all its child items. Or determines that all child items,
    /// bound to the root item, are mixable. Or says, that the root item was ordered to take away.
    /// Root items may have (if the childs are cooking) a printed check item.
    /// </summary>
    public interface IRootOrderItemBuilder : IEntityBuilder, IRootOrderItem {
        /// <summary>
        /// Guest id, cooking place and waiter for the root item.
        /// </summary>
        Guid GuestId { get; set; }
        IRestaurantSection CookingPlace { get; set; }
        /// <summary>
        /// Read-only list of extra cooking places, replaced whole through the setter.
        /// </summary>
        IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces { get; set; }
        ICookingPlaceType CookingPlaceType { get; set; }
        DateTime? PrintTime { get; set; }
        IUser Waiter { get; set; }
        int OrderRank { get; set; }
        IOrderDeletionMethod DeletionMethod { get; set; }

        IRootOrderItem ToRootOrderItem();
    }
}
