using System;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Интерфейс веб-сервиса по управлению рекламными источниками.
    /// </summary>
    public interface IMarketingSourceService
    {
        /// <summary>
        /// Сохранить рекламный источник.
        /// </summary>
        /// <param name="marketingSource">Рекламный источник</param>
        IServiceMethodCall<object> SaveMarketingSource(ByValue<MarketingSource> marketingSource);

        /// <summary>
        /// Пометить (восстановить) рекламный источник на удаление.
        /// </summary>
        /// <param name="marketingSourceId">Рекламный источник</param>
        /// <param name="deleted">true - пометить на удаление, false - восстановить</param>
        IServiceMethodCall<object> SetMarketingSourceDeleted(Guid? marketingSourceId, bool deleted);

        /// <summary>
        /// Сохранить рекламный источник. Тот же метод что и <see cref="SaveMarketingSource(ByValue{MarketingSource} marketingSource)"/>, но исполняется асинхронно.
        /// Для часто повторяющихся событий рекомендуется использовать <see cref="SaveMarketingSource(ByValue{MarketingSource} marketingSource)"/>
        /// </summary>            
        /// <param name="marketingSource">Рекламный источник</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void SaveMarketingSource(ByValue<MarketingSource> marketingSource, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// Пометить (восстановить) рекламный источник на удаление. Тот же метод что и <see cref="SetMarketingSourceDeleted(Guid? marketingSourceId, bool deleted)"/>, но исполняется асинхронно.
        /// Для часто повторяющихся событий рекомендуется использовать <see cref="SetMarketingSourceDeleted(Guid? marketingSourceId, bool deleted)"/>
        /// </summary>
        /// <param name="marketingSourceId">Рекламный очтоник</param>
        /// <param name="deleted">true - пометить на удаление, false - восстановить</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void SetMarketingSourceDeleted(Guid? marketingSourceId, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// Сохранить рекламный источник. Тот же метод что и <see cref="SaveMarketingSource(ByValue{MarketingSource} marketingSource, AsyncErrorHandler errorHandler, System.Action resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>            
        /// <param name="marketingSource">Рекламный источник</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<object> SaveMarketingSource(ByValue<MarketingSource> marketingSource, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Пометить (восстановить) рекламный источник на удаление. Тот же метод что и <see cref="SetMarketingSourceDeleted(Guid? marketingSourceId, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>
        /// <param name="marketingSourceId">Рекламный очтоник</param>
        /// <param name="deleted">true - пометить на удаление, false - восстановить</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<object> SetMarketingSourceDeleted(Guid? marketingSourceId, bool deleted, object asyncState, TimeSpan? requestTimeout = null);
    }
}
