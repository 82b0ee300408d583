using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Интерфейс веб-сервиса, который отвечает за функционал, связанный c работой с уведомлениями.
    /// </summary>
    public interface INoticeService
    {
        /// <summary>
        /// Возвращает клиенту на запрос сформированный список уведомлений с учетом revision.
        /// </summary>
        /// <param name="revision">отправляемая клиентом ревизия</param>
        IServiceMethodCall<System.Collections.Generic.ICollection<Notice>> GetNoticesByRevision(int revision);

        /// <summary>
        /// Возвращает клиенту на запрос сформированный список уведомлений с учетом revision. Тот же метод что и <see cref="GetNoticesByRevision(System.Int32 revision)"/>, но исполняется асинхронно.
        /// Для часто повторяющихся событий рекомендуется использовать <see cref="GetNoticesByRevision(System.Int32 revision)"/>
        /// </summary>         
        /// <param name="revision">отправляемая клиентом ревизия</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">Результат работы асинхронного метода</param>
        void GetNoticesByRevision(int revision, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<Notice>> resultHandler);

        /// <summary>
        /// Возвращает клиенту на запрос сформированный список уведомлений с учетом revision. Тот же метод что и <see cref="GetNoticesByRevision(System.Int32 revision, AsyncErrorHandler errorHandler, System.Action{System.Collections.Generic.ICollection{Brarovo.Data.Notice}} resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>         
        /// <param name="revision">отправляемая клиентом ревизия</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<System.Collections.Generic.ICollection<Notice>> GetNoticesByRevision(int revision, object asyncState, TimeSpan? requestTimeout = null);
    }
}
