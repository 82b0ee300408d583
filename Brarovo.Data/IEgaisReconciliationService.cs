using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Асинхронный сервис для работы со сверками, ЕГАИС-документами.
    /// </summary>
    public interface IEgaisReconciliationService {

        #region Сверки

        /// <summary>
        /// Получает данные для сверки для нового использования.
        /// </summary>
        /// <param name="fsRarIds">ID подразделений.</param>
        /// <param name="lastReconciliationDate">Дата актуальности последней сверки для подразделения.</param>
        /// <remarks>
        /// Получает только сверки, с датой составления больше, чем дата последней сверки резолверане.
        /// Задание указанной даты дает возможность получить не все сверки, а только те, про которые не было сообщено сразу.
        /// Обычно используется для периодического получения сверок, на случай, если ошибках в EhAgent не вызвано событие об изменении резолверае.
        /// </remarks>
        IServiceMethodCall<Dictionary<string, ICollection<EgaisReconciliationItem>>> GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate);

        /// <summary>
        /// Получает ЕГАИС-документ сверки остатков по ID.
        /// </summary>
        /// <param name="id">ID ЕГАИС сверки остатков.</param>
        IServiceMethodCall<EgaisReconciliationDocument> GetEgaisReconciliationDocument(Guid? id);

        /// <summary>
        /// Получает все ЕГАИС-документы сверки остатков по данному ID торгового предприятия.
        /// </summary>
        /// <param name="fsRarId">ID торгового предприятия.</param>
        /// <param name="dateFrom">Начальная дата.</param>
        /// <param name="dateTo">Конечная дата.</param>
        IServiceMethodCall<ICollection<EgaisReconciliationDocumentListRecord>> GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo);

        /// <summary>
        /// Получает ЕГАИС-документ сверки остатков по ID.
        /// А так же, возвращает 1000 движений до и после последней сверки.
        /// </summary>
        /// <param name="id">ID ЕГАИС-документа.</param>
        IServiceMethodCall<EgaisReconciliationDocumentResponse> GetEgaisReconciliationDocumentWithMovements(Guid? id);

        /// <summary>
        /// Получает незакрытые марки алко.продукции.
        /// </summary>
        /// <param name="fsRarIds">Коды ФСРАР магазинов.</param>
        /// <param name="knownRevision">Версия последних полученных данных на клиенте.</param>
        IServiceMethodCall<EgaisOpenedPouringMarksResult> GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision);

        /// <summary>
        /// Получает данные для сверки для нового использования.
        /// </summary>
        /// <param name="fsRarId">ID подразделения.</param>
        /// <param name="lastReconciliationDate">Дата актуальности последней сверки для подразделения.</param>
        /// <remarks>
        /// Получает только сверки, с датой составления больше, чем дата последней сверки резолверане.
        /// Задание указанной даты дает возможность получить не все сверки, а только те, про которые не было сообщено сразу.
        /// Обычно используется для периодического получения сверок, на случай, если ошибках в EhAgent не вызвано событие об изменении резолверае.
        /// </remarks>
        IServiceMethodCall<ICollection<EgaisReconciliationItem>> GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate);

        /// <summary>
        /// Callback form of GetBatchReconciliationData; the result dictionary is keyed by FSRAR id,
        /// one entry per requested department, and lastReconciliationDate limits it to
        /// reconciliations made after that date.
        /// </summary>
        void GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate, AsyncErrorHandler errorHandler, Action<Dictionary<string, ICollection<EgaisReconciliationItem>>> resultHandler);

        /// <summary>
        /// Callback form of GetEgaisReconciliationDocument.
        /// </summary>
        void GetEgaisReconciliationDocument(Guid? id, AsyncErrorHandler errorHandler, Action<EgaisReconciliationDocument> resultHandler);

        /// <summary>
        /// Callback form of GetEgaisReconciliationDocumentList; it returns list records for one
        /// trading enterprise within the given dates.
        /// </summary>
        void GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EgaisReconciliationDocumentListRecord>> resultHandler);

        /// <summary>
        /// Callback form of GetEgaisReconciliationDocumentWithMovements; the response includes up
        /// to 1000 movements before and after the last reconciliation, so the payload can be large.
        /// </summary>
        void GetEgaisReconciliationDocumentWithMovements(Guid? id, AsyncErrorHandler errorHandler, Action<EgaisReconciliationDocumentResponse> resultHandler);

        /// <summary>
        /// Callback form of GetOpenedPouringMarks; knownRevision is the revision the client last
        /// received, so the server can reply with data newer than it.
        /// </summary>
        void GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision, AsyncErrorHandler errorHandler, Action<EgaisOpenedPouringMarksResult> resultHandler);

        /// <summary>
        /// Callback form of GetReconciliationData, the single-department variant of
        /// GetBatchReconciliationData that returns a flat collection.
        /// </summary>
        void GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate, AsyncErrorHandler errorHandler, Action<ICollection<EgaisReconciliationItem>> resultHandler);

        /// <summary>
        /// Task form of GetBatchReconciliationData; asyncState is passed through, and a null
        /// requestTimeout leaves the timeout to the implementation.
        /// </summary>
        Task<Dictionary<string, ICollection<EgaisReconciliationItem>>> GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetEgaisReconciliationDocument.
        /// </summary>
        Task<EgaisReconciliationDocument> GetEgaisReconciliationDocument(Guid? id, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetEgaisReconciliationDocumentList.
        /// </summary>
        Task<ICollection<EgaisReconciliationDocumentListRecord>> GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetEgaisReconciliationDocumentWithMovements; because of the movement
        /// history this can take longer than a plain document fetch, so requestTimeout may need to
        /// be raised.
        /// </summary>
        Task<EgaisReconciliationDocumentResponse> GetEgaisReconciliationDocumentWithMovements(Guid? id, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetOpenedPouringMarks; the client should keep the revision from the result
        /// and pass it as knownRevision on the next poll.
        /// </summary>
        Task<EgaisOpenedPouringMarksResult> GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetReconciliationData.
        /// </summary>
        Task<ICollection<EgaisReconciliationItem>> GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
