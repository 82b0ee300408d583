using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Controllers.Interfaces.Kitchen
{
    /// <summary>
    /// Методы управления контроллером экрана отображения на кухни.
    /// </summary>
    public interface IKitchenScreenController : IDisposable
    {
        /// <summary>
        /// Отменяет отложенное изменение статуса позиций.
        /// </summary>
        /// <param name="delayedItemsProcessingStatus">Коллекция идентификаторов позиций, изменения статуса которых были отложены</param>
        void CancelDelayedProcessingStatusChanging(IEnumerable<Guid> delayedItemsProcessingStatus);

        /// <summary>
        /// Запускает или изменяет таймер изменения статуса позиций.
        /// </summary>
        /// <param name="delayedItems">Коллекция позиций, для которых требуется изменить статус, и их количество.</param>
        /// <param name="newStatus">Новый статус</param>
        /// <param name="order">Заказ, к которому относятся все позиции.</param>
         void StartOrChangeItemsProcessingStatusTimer(
            IReadOnlyCollection<(IKitchenOrderItemModel OrderItem, decimal Count)> delayedItems,
            ProductProcessingStatus newStatus,
            IKitchenOrderModel order);
    }
}
