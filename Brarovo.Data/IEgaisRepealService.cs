using System;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Асинхронный сервис для работы с заявками на отмену организации
    /// </summary>
    public interface IEgaisRepealService {

        #region Заявки на отмену

        /// <summary>
        /// Подтверждает запрос возврата.
        /// </summary>
        /// <param name="repealId">ID ЕГАИС-запроса возврата.</param>
        IServiceMethodCall<EgaisRequestRepeal> ConfirmRequestRepeal(Guid? repealId);

        /// <summary>
        /// Отклоняет запрос возврата.
        /// </summary>
        /// <param name="repealId">Id запроса возврата.</param>
        IServiceMethodCall<EgaisRequestRepeal> RejectRequestRepeal(Guid? repealId);

        /// <summary>
        /// Отправляет запрос на отмену в УТМ.
        /// </summary>
        /// <param name="documentId">ID документа.</param>
        IServiceMethodCall<EgaisRequestRepeal> SendRequestRepeal(Guid? documentId);

        /// <summary>
        /// Callback form of ConfirmRequestRepeal; resultHandler receives the repeal request as
        /// returned after confirmation.
        /// </summary>
        void ConfirmRequestRepeal(Guid? repealId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler);

        /// <summary>
        /// Callback form of RejectRequestRepeal.
        /// </summary>
        void RejectRequestRepeal(Guid? repealId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler);

        /// <summary>
        /// Callback form of SendRequestRepeal; it takes the id of the document to repeal, not a
        /// repeal id, unlike the confirm and reject calls.
        /// </summary>
        void SendRequestRepeal(Guid? documentId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler);

        /// <summary>
        /// Task form of ConfirmRequestRepeal.
        /// </summary>
        Task<EgaisRequestRepeal> ConfirmRequestRepeal(Guid? repealId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of RejectRequestRepeal.
        /// </summary>
        Task<EgaisRequestRepeal> RejectRequestRepeal(Guid? repealId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of SendRequestRepeal; it also takes a document id rather than a repeal id.
        /// </summary>
        Task<EgaisRequestRepeal> SendRequestRepeal(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
