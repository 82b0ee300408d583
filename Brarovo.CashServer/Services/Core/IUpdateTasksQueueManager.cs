using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Core
{
    /// <summary>
    /// Сервис для поддержки работы с очередью задач по обновлению данных
    /// </summary>
    public interface IUpdateTasksQueueManager : IDisposable
    {
        /// <summary>
        /// Добавить сущность в очередь обновления сущностей
        /// </summary>
        /// <param name="rmsEntity">сущность</param>
        void AddEntityToUpdateQueue(CachedEntity rmsEntity);
        
        /// <summary>
        /// Добавить сущности в очередь обновления сущностей
        /// </summary>
        /// <param name="rmsEntities">сущности</param>
        void AddEntitiesToUpdateQueue<T>(IEnumerable<T> rmsEntities) where T: CachedEntity;

        /// <summary>
        /// Отправить сущности синхронно
        /// </summary>
        /// <param name="rmsEntities">сущности</param>
        void SendEntitiesSync<T>(IEnumerable<T> rmsEntities) where T: CachedEntity;

        /// <summary>
        /// Пуста ли очередь задач по обновлению
        /// </summary>
        bool QueueIsEmpty { get; }
    }
}
