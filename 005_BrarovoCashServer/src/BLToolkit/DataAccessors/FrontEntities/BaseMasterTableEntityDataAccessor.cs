using System;
using System.Collections.Generic;
using System.Linq;
using BLToolkit.Data.Linq;
using BLToolkit.Reflection;
using log4net;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.BLToolkit.DataAccessors.FrontEntities
{
    /// <summary>
    /// Базовый класс для главных таблиц фронт-сущностей (т.е. прямых таблиц-реализаций, с суффиксом <see cref="Server"/>), реализующий доступ к базе бехейвора.
    /// </summary>
    internal abstract class BaseMasterTableEntityDataAccessor<TEntity> where TEntity : FrontEntity
    {
        /// <summary>
        /// <c>true</c>, если бехейвор поддерживает полное удаление сущности из БД.
        /// </summary>
        protected abstract bool SupportDelete { get; }

        /// <summary>
        /// Создает объекты доступа к зависимым таблицам для указанного объекта соединения с БД.
        /// Далее, если БД загружается полностью (снапшот), то в первую очередь вызываются DeleteFromBackupStorageForMasterEntity, т.е. сразу все зависимые таблицы чистятся от ВСЕГО содержимого.
        /// После этого InsertForMasterEntities - сразу все зависимые таблицы заполняются содержимым всех (!) сущностей из главной таблицы.
        /// Таким образом, каждая главная таблица DA проводит ровно одну операцию очистки и ровно одну операцию вставки в каждой зависимой таблице.
        /// Если же загружается только дельта (т.е. снепшот не первый и записей в БД много), то имеет место последовательность Load - Delete - Insert для каждой изменившейся сущности.
        /// В этом случае производительность будет определятся производительностью конкретных реализаций таких методов у зависимых таблиц.
        /// </summary>
        /// <param name="db">БД</param>
        /// <returns>Конкретные DA объекты зависимых таблиц для данной главной таблицы</returns>
        protected abstract IEnumerable<IRelatedTableDataAccessor<TEntity>> CreateRelatedTableDataAccessors(CashServerDbManager db);

        /// <summary>
        /// Загружает указанные записи из БД и разворачивает связи
        /// </summary>
        /// <param name="restoreReferences">Действие по разворачиванию связей</param>
        /// <param name="db">БД</param>
        /// <returns>Загруженные сущности</returns>
        protected List<TEntity> Load(Action<TEntity> restoreReferences, CashServerDbManager db)
        {
            // Loads the whole table and does not filter by entity.
            if (restoreReferences == null)
            {
                throw new ArgumentNullException("restoreReferences");
            }
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }

            UpdateDeserializationContext deserializationContext = db.DeserializationContext;
            var entities = db.GetTable<TEntity>().ToList();
            // на каждую сущность навешиваем восстановление связей.
            foreach (var entity in entities)
            {
                // References are restored before OnDeserialized, so the context sees entities
                // whose links are already resolved.
                restoreReferences(entity);
                // и DeserializationContext.OnDeserialized
                deserializationContext.OnDeserialized(entity);
            }
            return entities;
        }

        /// <summary>
        /// Записывает указанные сущности в БД
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="db">БД</param>
        internal void InsertOrReplace(IEnumerable<TEntity> entities, CashServerDbManager db)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }
            var entityList = entities.ToList();
            // An empty input returns before any accessors or commands are created.
            if (entityList.Count == 0) //Обычное явление для дельта-синка
            {
                return;
            }
            try
            {
                // The accessors are built once into a list because both loops below must use the
                // same instances.
                var relatedTableDataAccessors = CreateRelatedTableDataAccessors(db).ToList();
                var updatedEntities = new List<TEntity>();
                var entitiesToInsert = new List<TEntity>();
                // The Update command is prepared from the first entity, so every entity in the
                // list must have the same mapping.
                db.SetCommand(entityList[0], "Update"); //считается, что первый объект отражает все остальные
                for (int i = 0; i < entityList.Count; i++)
                {
                    db.AssignParameterValues(entityList[i]);
                    //Единичка, потому что ручное обновление НЕ переопределяет @@IDENTITY
                    if (db.ExecuteNonQuery() == 1)
                    {
                        updatedEntities.Add(entityList[i]);
                    }
                    else
                    {
                        entitiesToInsert.Add(entityList[i]);
                    }
                }
                if (entitiesToInsert.Count > 0)
                {
                    // New rows are inserted as one batch after all updates have run.
                    db.InsertBatch(entitiesToInsert);
                }

                //Удаление в зависимых таблицах
                foreach (var relatedTableDataAccessor in relatedTableDataAccessors)
                {
                    // Related rows are deleted only for entities that already existed, because new
                    // entities have none yet. All deletes run before any insert so that fresh
                    // related rows are not wiped out.
                    relatedTableDataAccessor.DeleteForMasterEntities(updatedEntities);
                }
                //Вставка в зависимые таблицы
                foreach (var relatedTableDataAccessor in relatedTableDataAccessors)
                {
                    // Related rows are inserted for every entity, both updated and new.
                    relatedTableDataAccessor.InsertForMasterEntities(entityList);
                }
            }
            catch
            {
                // The error is logged with the entity type and the original exception is rethrown.
                Log.ErrorFormat("Can't insert or replace database entities '{0}'", typeof(TEntity));
                throw;
            }
        }

        /// <summary>
        /// Удаляет указанные сущности из БД
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="db">БД</param>
        internal void Delete(IEnumerable<TEntity> entities, CashServerDbManager db)
        {
            // The check comes before argument validation, so a type without delete support throws
            // NotSupportedException even for null input.
            if (!SupportDelete)
            {
                throw new NotSupportedException();
            }
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }
            var entityList = entities.ToList();
            // Unlike InsertOrReplace, an empty list here is treated as an error.
            if (entityList.Count == 0)
            {
                throw new ArgumentException("entities cannot be empty", "entities");
            }

            try
            {
                //Удаление в зависимых таблицах
                foreach (IRelatedTableDataAccessor<TEntity> relatedTableDataAccessor in CreateRelatedTableDataAccessors(db))
                {
                    // Related rows are removed before the master rows, so nothing is left pointing
                    // at a master row that has already been deleted.
                    relatedTableDataAccessor.DeleteForMasterEntities(entityList);
                }
                // The Delete command is prepared from the first entity and reused for every
                // entity; affected row counts are not checked.
                db.SetCommand(entityList[0], "Delete"); //считается, что первый объект отражает все остальные
                for (var i = 0; i < entityList.Count; i++)
                {
                    db.AssignParameterValues(entityList[i]);
                    db.ExecuteNonQuery();
                }
            }
            catch
            {
                Log.ErrorFormat("Can't delete database entities '{0}'", typeof(TEntity));
                throw;
            }
        }

        private static readonly ILog Log = Framework.Common.LogFactory.Instance.GetLogger(typeof(BaseMasterTableEntityDataAccessor<TEntity>));
    }
}
