using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Асинхронный сервис для работы с движениями по вскрытию продукции в ЕГАИС.
    /// </summary>
    public interface IEgaisUnsealService {

        #region Вскрытия

        /// <summary>
        /// Возвращает true если возможно отменить вскрытие по ЕГАИС-марке.
        /// </summary>
        IServiceMethodCall<bool> CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode);

        /// <summary>
        /// Удалить вскрытия.
        /// </summary>
        IServiceMethodCall<int> DeleteUnsealEvents(ICollection<Guid> ids);

        /// <summary>
        /// Получает изменения состояний ЕГАИС-марок.
        /// </summary>
        /// <param name="knownRevision">Версия последних полученных данных на клиенте.</param>
        /// <param name="fsRarIds">Список ID подразделений.</param>
        IServiceMethodCall<EgaisMarkStateUpdate> GetEgaisMarkStateUpdate(int knownRevision, ICollection<string> fsRarIds);

        /// <summary>
        /// Получает список ЕГАИС-вскрытий с группировкой по датам и коду алкогольной продукции.
        /// </summary>
        /// <param name="fsRarId">Список ID подразделений.</param>
        /// <param name="dateFrom">Начальная дата (фильтр по дате продажи). Если не задана, то отбор сверху не осуществляется.</param>
        /// <param name="dateTo">Конечная дата (фильтр по дате продажи). Если не задана, то отбор снизу не осуществляется.</param>
        IServiceMethodCall<List<EgaisUnsealEvent>> GetUnsealEvents(ICollection<string> fsRarId, DateTime? dateFrom, DateTime? dateTo);

        /// <summary>
        /// Обновить вскрытия.
        /// </summary>
        IServiceMethodCall<int> RenewUnsealEvents(ICollection<Guid> ids);

        /// <summary>
        /// Восстановить вскрытия
        /// </summary>
        IServiceMethodCall<int> UnDeleteUnsealEvents(ICollection<Guid> ids);

        /// <summary>
        /// Callback form of CanBeCancelledNow; the bool says whether the opening for this mark can
        /// be cancelled at the time of the call, so it may no longer hold later.
        /// </summary>
        void CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode, AsyncErrorHandler errorHandler, Action<bool> resultHandler);

        /// <summary>
        /// Callback form of DeleteUnsealEvents; the int result is a count returned by the server.
        /// </summary>
        void DeleteUnsealEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler);

        /// <summary>
        /// Callback form of GetEgaisMarkStateUpdate; knownRevision comes first here, which is the
        /// reverse of GetOpenedPouringMarks.
        /// </summary>
        void GetEgaisMarkStateUpdate(int knownRevision, ICollection<string> fsRarIds, AsyncErrorHandler errorHandler, Action<EgaisMarkStateUpdate> resultHandler);

        /// <summary>
        /// Callback form of GetUnsealEvents; despite its singular name, fsRarId is a collection of
        /// department ids.
        /// </summary>
        void GetUnsealEvents(ICollection<string> fsRarId, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<List<EgaisUnsealEvent>> resultHandler);

        /// <summary>
        /// Callback form of RenewUnsealEvents.
        /// </summary>
        void RenewUnsealEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler);

        /// <summary>
        /// Callback form of UnDeleteUnsealEvents, the inverse of DeleteUnsealEvents.
        /// </summary>
        void UnDeleteUnsealEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler);

        /// <summary>
        /// Task form of CanBeCancelledNow.
        /// </summary>
        Task<bool> CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of DeleteUnsealEvents.
        /// </summary>
        Task<int> DeleteUnsealEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetEgaisMarkStateUpdate; pass the revision from the last result to receive
        /// only later changes.
        /// </summary>
        Task<EgaisMarkStateUpdate> GetEgaisMarkStateUpdate(int knownRevision, ICollection<string> fsRarIds, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetUnsealEvents; a null dateFrom or dateTo leaves that side of the date
        /// filter unbounded.
        /// </summary>
        Task<List<EgaisUnsealEvent>> GetUnsealEvents(ICollection<string> fsRarId, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of RenewUnsealEvents.
        /// </summary>
        Task<int> RenewUnsealEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of UnDeleteUnsealEvents.
        /// </summary>
        Task<int> UnDeleteUnsealEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
