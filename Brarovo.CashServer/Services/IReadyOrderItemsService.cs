using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    /// <summary> Сервис хранения уведомлений о готовности </summary>
    public interface IReadyOrderItemsService
    {
        /// <summary> Удаляет уведомление о готовности </summary>
        void Delete(IReadyOrderItem readyOrderItem);

        /// <summary> Создает уведомление о готовности, если это необходимо </summary>
        void CreateIfNecessary(IBaseOrder order, ICookingOrderItem orderItem);

        /// <summary> Получить уведомление по продукту </summary>
        IReadyOrderItem GetByProductId(Guid productId);

        /// <summary>Получение уведомления о готовности заказа по id заказа</summary>
        IEnumerable<IReadyOrderItem> GetByOrderId(Guid orderId);
    }
}
