/*
 * Disposable model of a product being cooked, linked to its opened order by item id, with its
 * state and nullable cooking start and finish times; UpdateFields takes a fresh order info item.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель блюда в состоянии приготовлении.
    /// </summary>
    public interface ICookedProductModel : IDisposable
    {
        string Name { get; }
        Guid OrderItemId { get; }
        void UpdateFields(IOrderInfoItem orderItem);
        bool IsDead { get; }
        IOpenedOrderInfoModel Order { get; }
        OrderProductState State { get; }
        DateTime? CookingStartTime { get; }
        DateTime? CookingFinishTime { get; }
    }
}
