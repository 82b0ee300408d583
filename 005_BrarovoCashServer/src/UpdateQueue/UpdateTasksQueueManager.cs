/*
 * Owns the single update queue of the cash server and the folder its files are kept in.
 * Constructing with a callback restores the queue from saved files at once; with the parameterless
 * constructor LoadState has to be called first, otherwise StartUpdateThread does nothing and add
 * calls only log an error. The context built here binds the queue's storage to XML files in the
 * UpdateQueue folder and its connection check to the RMS connection status.
 */
namespace Brarovo.CashServer.UpdateQueue
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using log4net;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using IxteMex.Common.Core;
    using IxteMex.Localization.Resources;

    public sealed class UpdateTasksQueueManager : IUpdateTasksQueueManager
    {
        private readonly string saveDir;
        
        private readonly LogWrapper logWrapper = new LogWrapper(typeof(UpdateTasksQueueManager));
        private ILog Log
        {
            get { return logWrapper.Log; }
        }

        private readonly object syncObj = new object();

        private IUpdateTasksQueue updateQueue;

        public UpdateTasksQueueManager()
        {
            // The folder is created if missing, so later saves and loads can rely on it existing.
            saveDir = Path.Combine(HomePathHelper.HomePath, @"UpdateQueue");
            Directory.CreateDirectory(saveDir);
        }

        public UpdateTasksQueueManager(Action<string> changeStateCallback)
            : this()
        {
            LoadState(changeStateCallback);
        }

        public void Dispose()
        {
            // The queue's Dispose waits for its pending notifications; clearing the field makes
            // later add calls only log.
            if (updateQueue != null)
            {
                updateQueue.Dispose();
                updateQueue = null;
            }
        }

        private UpdateQueueContext CreateContext()
        {
            // Config limits are copied into the context when it is created, so later config
            // changes do not reach an existing queue; every file goes to saveDir with the given
            // prefix and an .xml extension.
            return new UpdateQueueContext
            {
                TasksInChainLimit = ServiceFactory.Instance.Config.CashServerConfig.UpdateQueueTasksInChainLimit,
                MergedServerUpdateCount = ServiceFactory.Instance.Config.CashServerConfig.UpdateQueueMergedServerUpdateCount,
                UpdateService = ServiceClientFactory.FrontUpdateService,
                IsConnected = () => ServiceFactory.Instance.RmsConnection.ConnectionStatus == ConnectionStatus.Connected,
                DeleteObjectFile = (objectId, prefix) => ObjectSerializationHelper.DeleteObjectFile(saveDir, objectId, prefix, @".xml"),
                SaveObjectState = (entity, prefix) => ObjectSerializationHelper.SaveObjectState(saveDir, entity, prefix, @".xml"),
                LoadObjectState = (objectId, objectType, prefix) => ObjectSerializationHelper.LoadObject(saveDir, objectId, objectType, prefix, @".xml"),
            };
        }

        /// <summary>
        /// Выполняет синхронную отправку entity на updater. Очередь сообщений будет не затронута.
        /// </summary>
        public void SendEntitiesSync<T>(IEnumerable<T> rmsEntities) where T : CachedEntity
        {
            // Goes straight to the server and waits for the answer; nothing is queued or saved, so
            // on failure nothing is kept for a retry.
            ServiceClientFactory.FrontUpdateService
                .PerformBatchUpdate(new List<CachedEntity>(rmsEntities))
                .CallSync(new StandaloneDeserializationContext());
        }

        /// <summary>
        /// Добавляет в очередь на обновление сущности, перечисленные в списке
        /// </summary>
        /// <param name="rmsEntities">сущности, добавляемые в очередь на обновление</param>
        public void AddEntitiesToUpdateQueue<T>(IEnumerable<T> rmsEntities) where T : CachedEntity
        {
            // Before LoadState or after Dispose the entities are dropped with only a log entry.
            if (updateQueue == null)
            {
                Log.Error("Can not add entity to update queue. Update queue has been stopped (or not started).");
                return;
            }
            updateQueue.AddEntitiesToUpdateQueue(rmsEntities);
        }

        public void StartUpdateThread()
        {
            // Without a loaded queue this does nothing.
            if (updateQueue != null)
            {
                updateQueue.Start();
            }
        }

        /// <summary>
        /// Adds entity to update queue
        /// </summary>
        /// <param name="rmsEntity"></param>
        public void AddEntityToUpdateQueue(CachedEntity rmsEntity)
        {
            if (updateQueue == null)
            {
                Log.Error("Can not add entity to update queue. Update queue has been stopped (or not started).");
                return;
            }
            updateQueue.AddEntityToUpdateQueue(rmsEntity);
        }

        public void LoadState(Action<string> changeStateCallback)
        {
            Log.Debug("Loading update queue state");
            if (updateQueue != null)
            {
                // Only one load per manager; Dispose clears updateQueue, after which loading again
                // is allowed.
                throw new BrarovoException("UpdateQueue already initialized.");
            }
            lock (syncObj)
            {
                var updateQueueContext = CreateContext();
                if (changeStateCallback != null)
                {
                    changeStateCallback(CommonLocalResources.SystemRecoveryInProgress);
                }
                // Recover rebuilds the queue from the files in saveDir; it is not started here.
                updateQueue = UpdateTasksQueueRecover.Recover(saveDir, updateQueueContext);
            }
        }

        /// <summary>
        /// true, если очередь задач на обновление пуста
        /// </summary>
        public bool QueueIsEmpty
        {
            get
            {
                return updateQueue.IsEmpty;
            }
        }
    }
}
