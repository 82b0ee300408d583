/*
 * Narrows the product order item builder to service items, adding read-only service data and a
 * settable state.
 */
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    public interface IServiceOrderItemBuilder : IProductOrderItemBuilder {
        IServiceOrderItemData Data { get; }
        ServiceOrderItemState Status { get; set; }
    }
}
