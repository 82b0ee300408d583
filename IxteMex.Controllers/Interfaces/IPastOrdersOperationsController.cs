using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер операций с историей закрытых заказов.
    /// </summary>
    public interface IPastOrdersOperationsController
    {
        /// <summary>
        /// Получает историю закрытого заказа (статистики) по внутреннему номеру.
        /// </summary>
        /// <param name="searchNumber">Внутренний номер заказа.</param>
        /// <returns>Список найденных заказов.</returns>
        IReadOnlyList<PastOrder> GetPastOrders(int searchNumber);

        /// <summary>
        /// Получает историю закрытого заказа (статистики) по временному интервалу.
        /// </summary>
        /// <param name="minCloseTime">Начальное время закрытия заказа.</param>
        /// <param name="maxCloseTime">Конечное время закрытия заказа.</param>
        /// <returns>Список найденных заказов.</returns>
        IReadOnlyList<PastOrder> GetPastOrders(DateTime minCloseTime, DateTime maxCloseTime);

        /// <summary>
        /// Получает историю закрытого заказа (статистики) по внешному номеру.
        /// </summary>
        /// <param name="searchExternalNumber">Внешний номер заказа.</param>
        /// <returns>Список найденных заказов.</returns>
        IReadOnlyList<PastOrder> GetPastOrders(string searchExternalNumber);
    }
}
