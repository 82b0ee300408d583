using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders
{
    /// <summary>
    /// Mutable builder of a child order entry; its parent is the item builder it hangs under.
    /// </summary>
    public interface IChildOrderEntryBuilder : IDishOrderEntryBuilder, IEntityBuilder, IChildOrderEntry
    {
        /// <summary>
        /// Builds the immutable entry from the builder's current state.
        /// </summary>
        IChildOrderEntry ToChildOrderEntry();
    }
}
