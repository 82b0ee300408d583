using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.UpdateQueue
{
    /// <summary>
    /// Хранит список задач на обновление сущностей rms-а в кэше
    /// Или хранит id задачи (это для закрытый цепочек)
    /// </summary>
    [Serializable]
    [CashServerDataClass]
    public sealed class UpdateTasksChain : DateOrderedEntity
    {
        /// <summary>
        /// Stays empty until the chain is closed. After that it holds the id of the batch file
        /// saved under "ServerUpdate".
        /// </summary>
        private Guid updateID = Guid.Empty;

        internal readonly List<CachedEntity> UpdatedEntities = new List<CachedEntity>();

        private bool closed;
        public bool Closed
        {
            get
            {
                return closed;
            }
        }

        public Guid UpdateID
        {
            get
            {
                return updateID;
            }
        }

        internal int Count
        {
            get
            {
                return UpdatedEntities.Count;
            }
        }

        internal UpdateTasksChain()
        {
        }

        // UpdateTasksChain создается из RmsUpdateBatch.
        // Если сервер получил от кассы обновление, а сказать об успешной обработке не успел, и плОХо упал (без всякой сборки мусора),
        // то после старта сереверной кассы мы ее восстановим и снова отправим на сервер, и сервер подумает, что это новое обновлнение.
        // Дубл будет.
        // Чтобы такое не происходило, восстановленное обновление создается конструктором через серверный батч: заметив, что в очереди
        // на обработку лежит чейн с id батча, рмс игнорит обновление
        internal UpdateTasksChain(ServerBatchUpdate serverBatchUpdate)
        {
            if (serverBatchUpdate == null)
            {
                throw new ArgumentNullException("serverBatchUpdate");
            }
            // A restored chain keeps the batch's ordering data and id. Re-sending it lets the
            // server recognise the update as already received.
            Counter = serverBatchUpdate.Counter;
            CreatedDate = serverBatchUpdate.CreatedDate;
            TickCount = serverBatchUpdate.TickCount;
            updateID = serverBatchUpdate.Id;
            closed = true;
        }

        internal void Add(CachedEntity updatedEntity)
        {
            if (Closed)
            {
                throw new BrarovoException("Can't add task. Chain is closed.");
            }
            UpdatedEntities.Add(updatedEntity);
        }

        /// <summary>
        /// Idempotent. The batch file is written before the open chain file is deleted, so a crash
        /// between the two steps keeps the data in at least one file.
        /// </summary>
        internal void Close(UpdateQueueContext context)
        {
            if (Closed)
            {
                return;
            }
            var batchUpdate = new ServerBatchUpdate();
            foreach (var updatedEntity in UpdatedEntities)
            {
                var persistedUpdatedEntity = updatedEntity as PersistedEntity;
                // Each item holds the entity's id, type name and XML. The deletion flag is set
                // only for deleted persisted entities.
                var entityItem = new EntitiesUpdateItem(updatedEntity.Id, updatedEntity.GetType().Name,
                                                        Serializer.GetXmlText(updatedEntity),
                                                        persistedUpdatedEntity != null && persistedUpdatedEntity.Deleted);
                batchUpdate.EntitesUpdate.Items.Add(entityItem);
            }

            context.SaveObjectState(batchUpdate, "ServerUpdate");
            updateID = batchUpdate.Id;
            // A closed chain holds only its batch id; its entities now live in the batch file.
            UpdatedEntities.Clear();

            //Теперь можно удалить незакрытую цепочку
            context.DeleteObjectFile(Id, "OpenChain");
            closed = true;
        }
    }
}
