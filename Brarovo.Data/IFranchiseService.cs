using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Сервис для работы с функционалом сетей. Является сервисом сетевого front-office.
    /// </summary>
    public interface IFranchiseService
    {
        /// <summary>
        /// Создает или обновляет подключение к другой braratro-установке.
        /// </summary>
        /// <returns>созданная или обновленная группа соединений</returns>
        IServiceMethodCall<ConnectionGroup> CreateOrUpdateConnectionGroup(ByValue<ConnectionGroup> connectionGroup);
        
        /// <summary>
        /// Удаляет или восстанавливает группу подключений.
        /// </summary>
        /// <param name="connectionGroupId">Id группы подключений</param>
        /// <param name="delete">Удалить или восстановить группу подключений</param>
        IServiceMethodCall<object> DeleteOrRestoreConnectionGroup(Guid? connectionGroupId, bool delete);

        /// <summary>
        /// Вернуть пинги в периоде.
        /// </summary>
        IServiceMethodCall<List<PingMessageRecord>> GetPingMessages(DateTime? dateFrom, DateTime? dateTo);

        /// <summary>
        /// Пингануть установки.
        /// </summary>
        IServiceMethodCall<object> Ping(Guid? sourceConnectionGroupId);

        #region Вызовы с обработчиками ошибки и результата

        /// <see cref="CreateOrUpdateConnectionGroup" />
        void CreateOrUpdateConnectionGroup(ByValue<ConnectionGroup> connectionGroup, AsyncErrorHandler errorHandler, Action<ConnectionGroup> resultHandler);

        /// <see cref="DeleteOrRestoreConnectionGroup" />
        void DeleteOrRestoreConnectionGroup(Guid? connectionGroupId, bool delete, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <see cref="GetPingMessages" />
        void GetPingMessages(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<List<PingMessageRecord>> resultHandler);

        /// <see cref="Ping" />
        void Ping(Guid? sourceConnectionGroupId, AsyncErrorHandler errorHandler, Action resultHandler);

        #endregion Вызовы с обработчиками ошибки и результата

        #region Поддержка метода с object asyncState и возвращением Task

        /// <summary>
        /// This returns the ConnectionGroup produced by the call, not the ByValue wrapper that was
        /// passed in.
        /// </summary>
        Task<ConnectionGroup> CreateOrUpdateConnectionGroup(ByValue<ConnectionGroup> connectionGroup, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// A single bool selects between delete and restore, so one call covers both directions.
        /// connectionGroupId is nullable.
        /// </summary>
        Task<object> DeleteOrRestoreConnectionGroup(Guid? connectionGroupId, bool delete, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// Both period bounds are nullable, matching the call-object and callback forms.
        /// </summary>
        Task<List<PingMessageRecord>> GetPingMessages(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// sourceConnectionGroupId is nullable, and the call returns no data, so the result is
        /// Task&lt;object&gt;.
        /// </summary>
        Task<object> Ping(Guid? sourceConnectionGroupId, object asyncState, TimeSpan? requestTimeout = null);

        #endregion Поддержка метода с object asyncState и возвращением Task
    }
}
