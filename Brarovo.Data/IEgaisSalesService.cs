using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Асинхронный сервис для работы с движениями по продажам в ЕГАИС.
    /// </summary>
    /// <remarks>
    /// Работает с запII-2884#137133:
    /// - Просмотр движений по продажам (запII-1031#137133).
    /// - Обновление продаж (запII-1032#137133).
    /// 
    /// Является частью API (запIII-14#157943).
    /// </remarks>
    public interface IEgaisSalesService {

        #region Продажи

        /// <summary>
        /// Удалить продажи.
        /// </summary>
        /// <param name="ids">ID продаж ЕГАИС.</param>
        IServiceMethodCall<int> DeleteSaleEvents(ICollection<Guid> ids);

        /// <summary>
        /// Получает список ЕГАИС-продаж с группировкой по накладным и коду алкогольной продукции.
        /// </summary>
        /// <param name="fsRarIds">Список ID подразделений.</param>
        /// <param name="dateFrom">Начальная дата (фильтр по дате продажи). Если не задана, то отбор сверху не осуществляется.</param>
        /// <param name="dateTo">Конечная дата (фильтр по дате продажи). Если не задана, то отбор снизу не осуществляется.</param>
        IServiceMethodCall<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo);

        /// <summary>
        /// Обновить продажи.
        /// </summary>
        /// <param name="ids">ID продаж ЕГАИС.</param>
        IServiceMethodCall<int> RenewSaleEvents(ICollection<Guid> ids);

        /// <summary>
        /// Восстанавливает продажи.
        /// </summary>
        /// <param name="ids">ID продаж ЕГАИС.</param>
        IServiceMethodCall<int> UnDeleteSaleEvents(ICollection<Guid> ids);

        /// <summary>
        /// Callback form of DeleteSaleEvents; the int result is a count returned by the server for
        /// the given ids.
        /// </summary>
        void DeleteSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler);

        /// <summary>
        /// Callback form of GetSaleEvents; each sale event is a dictionary key mapped to its items,
        /// so the key type must support equality lookups.
        /// </summary>
        void GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> resultHandler);

        /// <summary>
        /// Callback form of RenewSaleEvents; it returns an int count, like the delete and restore
        /// calls.
        /// </summary>
        void RenewSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler);

        /// <summary>
        /// Callback form of UnDeleteSaleEvents, the inverse of DeleteSaleEvents.
        /// </summary>
        void UnDeleteSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler);

        /// <summary>
        /// Task form of DeleteSaleEvents.
        /// </summary>
        Task<int> DeleteSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetSaleEvents; a null dateFrom or dateTo leaves that side of the sale-date
        /// filter unbounded.
        /// </summary>
        Task<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of RenewSaleEvents.
        /// </summary>
        Task<int> RenewSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of UnDeleteSaleEvents.
        /// </summary>
        Task<int> UnDeleteSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
