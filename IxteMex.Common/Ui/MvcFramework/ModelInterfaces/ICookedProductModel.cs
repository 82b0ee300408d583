/*
 * Tracks one order item among cooked products: name, id, owning opened order, cooking state and
 * optional start and finish times; UpdateFields takes an order item to refresh them.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ICookedProductModel : IDisposable
    {
        String Name { get; }
        Guid OrderItemId { get; }
        void UpdateFields(IOrderInfoItem orderItem);
        bool IsDead { get; }
        IOpenedOrderInfoModel Order { get; }
        OrderProductState State { get; }
        DateTime? CookingStartTime { get; }
        DateTime? CookingFinishTime { get; }
    }
}
