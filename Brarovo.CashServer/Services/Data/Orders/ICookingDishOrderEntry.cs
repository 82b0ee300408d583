using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Cooking dish order entry.
    /// </summary>
    public interface ICookingDishOrderEntry:IDishOrderEntry
    {
        /// <summary>
        /// Cooking event.
        /// </summary>
        Guid ItemCookingEventId { get;  }
    }
}
