using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Возвращает необходимые закрытые чеки
    /// </summary>
    public interface IPastOrdersServices
    {
        /// <summary>
        /// Получить данные по закрытому чеку
        /// </summary>
        /// <param name="orderId">Идентификатор чека в БД</param>
        /// <param name="orderNumber">Номер чека</param>
        /// <returns>Закрытый чек</returns>
        [CanBeNull]
        PastOrder TryGetPastOrderById(Guid orderId, int? orderNumber = null);

        /// <summary>
        /// Получить данные по строкам чека, которые были удалены
        /// </summary>
        /// <param name="itemSaleEventId">Идентификатор, пробитого в чеке, запроса на сторнирование</param>
        /// <returns>Коллекция строк чека</returns>
        [CanBeNull]
        IEnumerable<ItemSaleEvent> TryGetStornedItemSaleEventsById(Guid itemSaleEventId);
        
        /// <summary>
        /// Получить закрытые чеки по номеру
        /// </summary>
        /// <param name="searchNumber">Номер чека</param>
        /// <param name="minCloseTime">Минимальная дата закрытия чека(включительно)</param>
        /// <param name="maxCloseTime">Максимальная дата закрытия чека(невключительно, если найден чек с таким же номером, то он тоже отобразится)</param>
        /// <param name="isNumberPartial">Признак того, что номер чека указывается не полностью и что нужно выбрать закрытые чеки, у которых номер начинается с указанной последовательности</param>
        /// <returns>Закрытые чеки</returns>
        ICollection<PastOrder> GetPastOrdersByNumber(int? searchNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isNumberPartial = false);

        /// <summary>
        /// Получить закрытые чеки по внешнему номеру
        /// </summary>
        /// <param name="searchExternalNumber">Внешний номер чека</param>
        /// <param name="minCloseTime">Минимальная дата закрытия чека(включительно)</param>
        /// <param name="maxCloseTime">Максимальная дата закрытия чека(невключительно, если найден чек с таким же номером, то он тоже отобразится)</param>
        /// <param name="isNumberPartial">Признак того, что номер чека указывается не полностью и что нужно выбрать закрытые чеки, у которых внешний номер начинается с указанной последовательности</param>
        /// <returns>Закрытые чеки</returns>
        ICollection<PastOrder> GetPastOrdersByExternalNumber(string searchExternalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isNumberPartial = true);

        /// <summary>
        /// Получить закрытые чеки, в которых был внесен указанный платеж
        /// </summary>
        /// <param name="minSum">Минимальная сумма(в основной валюте) платежа(включительно)</param>
        /// <param name="maxSum">Максимальная сумма(в основной валюте) платежа(включительно)</param>
        /// <param name="minCloseTime">Минимальная дата закрытия чека(включительно)</param>
        /// <param name="maxCloseTime">Максимальная дата закрытия чека(невключительно, если найден чек с таким же номером, то он тоже отобразится)</param>
        /// <returns>Закрытые чеки</returns>
        ICollection<PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime);
    }
}
