/*
 * Adds a settable cooking event id to the dish order entry builder and joins it with
 * ICookingDishOrderEntry.
 */
using Brarovo.CashServer.Services.Data.Orders;
using System;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    public interface ICookingDishOrderEntryBuilder : IDishOrderEntryBuilder, ICookingDishOrderEntry {
        Guid ItemCookingEventId { get; set; }
    }
}
