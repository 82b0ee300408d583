using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Интерфейс асинхронного сервиса для работы с инвентаризайеями в ЕГАИС.
    /// </summary>
    public interface IEgaisInventoryService {

        #region Обработчик печати ЕГАИС избытков

        /// <summary>
        /// Строит отчет по актам инвентаризаций ЕГАИС для печати ЕГАИС избытков.
        /// </summary>
        /// <param name="computeInternalBalances">Вычислять ли расчетный остаток на складе.</param>
        /// <param name="computeInternalMovement">Вычислять ли перемещения по внутреннему складскому учету.</param>
        /// <param name="computeEgaisBalances">Вычислять ли учетные остаки, зарегистрированные в ЕГАИС.</param>
        /// <param name="fsRarIds">ID подразделений.</param>
        /// <param name="departments">Список подразделений, по которым составлятОдится отчет.</param>
        /// <param name="dateFrom">Начальная дата. Если не задана, то отбор сверху не осуществляется.</param>
        /// <param name="dateTo">Конечная дата. Если не задана, то отбор снизу не осуществляется.</param>
        /// <param name="braratroDocumentIds">Список braratro-документов (сейчас может быть только документ с акциями, полученный из функции GetPromoActionsDocuments).
        /// На основе акций будет сформированы сгруппированные строки по алкогольной продукции и штрихкоду)</param>
        /// <returns><see cref="IServiceMethodCall{EgaisInventoryReport}"/>Метод сервиса.</returns>
        IServiceMethodCall<EgaisInventoryReport> BuildInventoryReport(bool computeInternalBalances, bool computeInternalMovement, bool computeEgaisBalances, ICollection<string> fsRarIds, ICollection<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> braratroDocumentIds);

        /// <summary>
        /// Сохраняет документ инвентаризации с переданным списком марок, для последующей отправки в ЕГАИС для печати ЕГАИС избытков.
        /// </summary>
        /// <returns><see cref="IServiceMethodCall{DocumentValidationResult}"/>Метод сервиса.</returns>
        IServiceMethodCall<DocumentValidationResult> SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks);

        /// <summary>
        /// Callback form of BuildInventoryReport; the parameters match the IServiceMethodCall
        /// overload one for one, and a null dateFrom or dateTo leaves that side of the period
        /// unbounded.
        /// </summary>
        void BuildInventoryReport(bool computeInternalBalances, bool computeInternalMovement, bool computeEgaisBalances, ICollection<string> fsRarIds, ICollection<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> braratroDocumentIds, AsyncErrorHandler errorHandler, Action<EgaisInventoryReport> resultHandler);

        /// <summary>
        /// Callback form of SaveEgaisInventoryWithMarks; resultHandler receives the
        /// DocumentValidationResult for the saved inventory and its list of marks.
        /// </summary>
        void SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler);

        /// <summary>
        /// Task form of BuildInventoryReport; asyncState is passed through, and a null
        /// requestTimeout leaves the timeout to the implementation.
        /// </summary>
        Task<EgaisInventoryReport> BuildInventoryReport(bool computeInternalBalances, bool computeInternalMovement, bool computeEgaisBalances, ICollection<string> fsRarIds, ICollection<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> braratroDocumentIds, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of SaveEgaisInventoryWithMarks; the marks are passed as a List, not an
        /// ICollection, as in the other overloads.
        /// </summary>
        Task<DocumentValidationResult> SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
