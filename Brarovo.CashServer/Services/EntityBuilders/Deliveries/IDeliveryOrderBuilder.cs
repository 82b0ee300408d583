/*
 * Joins the base order builder with IDeliveryOrder, adding a delivery and an order type.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.Services.EntityBuilders.Deliveries {
    public interface IDeliveryOrderBuilder : IEntityBuilder, IDeliveryOrder, IBaseOrderBuilder {
        IDelivery Delivery { get; set; }
        IOrderType OrderType { get; set; }

        /// <summary>
        /// Hides the inherited ToBaseOrder, which returns IBaseOrderEntity; through this interface
        /// the result is typed IDeliveryOrderEntity.
        /// </summary>
        IDeliveryOrderEntity ToBaseOrder();
    }
}
