/*
 * Persists the cash server's data in a local SQLite database file and serves it back: server
 * entities stored as XML rows or in relational tables, front entities and reserves, messages, menu
 * change documents, allergen groups, Egais marks and products, sync states, plugin metadata, the
 * upload queue, customers and streets. Most operations take the shared Sync read or write lock,
 * open a connection, and run writes in one transaction that is committed at the end or rolled back
 * and rethrown on error. Revision counters for each data kind live in the single EntitiesVersion
 * row, which many writes update in the same transaction as their data. PrepareDatabase must run
 * once before use; when the database is rebuilt, front entities and the upload queue are read from
 * the old file (or from files on disk) into a temporary database that then replaces it. A nested
 * LinkedListCache keeps the most recently used customers or streets in memory.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Data.Entities;
using System.Data;
using System.Data.Common;
using LinqToDB;
using Brarovo.CashServer;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Attributes.JetBrains;
using EnumerableEx = System.Linq.EnumerableEx;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using LinqToDB.Data;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Reserves;
using Brarovo.CashServer.EntityBuilders.Common;
using Brarovo.CashServer.EntityBuilders.Reserves;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Plugins;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.UpgradeTool.Core.Legacy;
using Brarovo.Common;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using IxteMex.Common.Core;
using Customer = Brarovo.CashServer.Data.Entities.Common.Customer;
using Reserve = Brarovo.CashServer.Data.Entities.Reserves.Reserve;
using Street = Brarovo.CashServer.Data.Entities.Common.Street;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace Brarovo.CashServer.Data {
    /// <summary>
    /// Хранилище для entities, сериализованных в xml и записанных в таблицу
    /// </summary>
    internal sealed partial class EntitiesStorage : BaseDataStorage<EntitiesDataContext> {
        #region Properties

        /// <summary>
        /// Name of the temporary file a rebuilt database is written to before it replaces the
        /// current one: the current DBVersion, an underscore, then the database's file name, e.g.
        /// "&lt;version&gt;_entities.db". It sits in StorageFolderPath next to the live file, and
        /// including the version keeps temp files of different schema versions apart.
        /// </summary>
        private string NewDbTemporaryFileName => $"{DBVersion.CurrentVersion}_{Path.GetFileName(DatabaseFileFullPath)}";

        #endregion

        #region Fields

        /// <summary>
        /// Produces the read lock guarding the in-memory server entities. Read methods that resolve
        /// stored ids into server entities take this lock first and Sync's read lock inside it, so
        /// that order must be kept wherever both are needed.
        /// </summary>
        private readonly Func<ReaderWriterLockSlimExtensions.ReadLock> getServerEntitiesReadLock;
        /// <summary>
        /// Handed to every EntitiesDataContext this class creates; it is not used directly here.
        /// </summary>
        private readonly ISerializableConfigService serializableConfigService;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the dependencies; rootFolderName goes to the base class. Nothing touches the
        /// database until PrepareDatabase is called.
        /// </summary>
        public EntitiesStorage(string rootFolderName, [NotNull] Func<ReaderWriterLockSlimExtensions.ReadLock> getServerEntitiesReadLock, ISerializableConfigService serializableConfigService)
            : base(rootFolderName) {
            this.getServerEntitiesReadLock = getServerEntitiesReadLock;
            this.serializableConfigService = serializableConfigService;
        }

        #endregion

        #region Logging

        /// <summary>
        /// A storage that was never prepared is disposed without opening a context, so no database
        /// is created or touched just to log its information.
        /// </summary>
        protected override void DisposeCore() {
            if (Prepared) {
                using (var db = GetEntitiesDataContext(AccessMode.ReadOnly)) {
                    db.LogDatabaseInformation();
                }
            }
            base.DisposeCore();
        }

        #endregion

        #region Overridden abstract

        /// <summary>
        /// Runs before the storage folder and schema are checked. An absent database file is left
        /// alone, since there is nothing to alter yet; otherwise the AppVersion column is added to
        /// the DBVersion table if it is missing.
        /// </summary>
        protected override void BeforeCheckStorageFolder() {
            if (!File.Exists(DatabaseFileFullPath)) {
                return;
            }

            // InsertColumnInDb skips columns that already exist, so this runs harmlessly on every
            // start.
            InsertColumnInDb(new[] {
                new SqlColumnInfo("AppVersion", "DBVersion", "nvarchar(255)")
            });
        }

        /// <summary>
        /// Logs the database information once its version has been checked.
        /// </summary>
        protected override void AfterDbVersionChecked(EntitiesDataContext dataContext) {
            dataContext.LogDatabaseInformation();
        }

        /// <summary>
        /// Builds a context over a raw DbConnection; a null connection throws before any context
        /// exists.
        /// </summary>
        protected override EntitiesDataContext GetDataContext(DbConnection connection, AccessMode mode) {
            // Коннекшн необходим, чтобы не ссылаться на обертку, с которой не работает Linq2Db
            if (connection == null) {
                throw new ArgumentNullException(nameof(connection));
            }
            return new EntitiesDataContext(connection, Sync, mode, DbLog, serializableConfigService);
        }

        /// <summary>
        /// Context over a connection from GetConnection, not tied to any transaction, so each
        /// statement it runs stands alone. Every shown caller disposes it with using.
        /// </summary>
        internal EntitiesDataContext GetEntitiesDataContext(AccessMode mode) {
            return new EntitiesDataContext(GetConnection(), Sync, mode, DbLog, serializableConfigService);
        }

        /// <summary>
        /// Context bound to a caller's transaction, so its writes commit or roll back together with
        /// the caller's other statements on that transaction.
        /// </summary>
        private EntitiesDataContext GetEntitiesDataContext(DbTransaction transaction, AccessMode mode) {
            return new EntitiesDataContext(transaction, Sync, mode, DbLog, serializableConfigService);
        }

        protected override string SubFolderName => "Entities";

        /// <summary>
        /// Splitting "entities.db" at '.' and taking element 0 gives "entities".
        /// </summary>
        protected override string DbName => "entities.db".Split('.')[0];

        #endregion

        /// <summary>
        /// Set only after PrepareEnvironment returns without throwing; DisposeCore reads it to
        /// decide whether to log database information.
        /// </summary>
        private bool Prepared { get; set; }

        /// <summary>
        /// Вызывается при старте кассового сервера
        /// </summary>
        public void PrepareDatabase(bool verifyDatabase) {
            // A second call throws. If PrepareEnvironment throws, Prepared stays false and the
            // call can be repeated.
            if (Prepared) {
                throw new InvalidOperationException("Database already prepared.");
            }
            PrepareEnvironment(verifyDatabase);
            Prepared = true;
        }

        #region XML API

        /// <summary>
        /// Метод записывает все entities в базу
        /// </summary>
        /// <param name="entitiesSet"></param>
        /// <param name="serverInstanceId"></param>
        /// <param name="serverEntitiesRevision"></param>
        internal void RewriteEntities(ServerEntitiesSet entitiesSet, Guid serverInstanceId, int serverEntitiesRevision) {
            // Replaces all server entities: under the write lock and in one transaction it empties
            // the XML entity table and the relational server entity tables, writes the new set,
            // and records the instance id and revision. An exception leaves the using blocks
            // before Commit, so the transaction is disposed uncommitted and the previous contents
            // stay.
            if (entitiesSet == null) {
                throw new ArgumentNullException(nameof(entitiesSet));
            }
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            TruncateTables(db);
                            // An empty XML list skips the bulk copy; the tables are already
                            // emptied above.
                            if (entitiesSet.XmlEntities.Count > 0) {
                                db.BulkCopyWa(entitiesSet.XmlEntities);
                            }
                            ServerEntitiesDataAccessor.Insert(transaction, entitiesSet.RelationalStoredEntities);
                            // The version row is written in the same transaction, so the stored
                            // revision always matches the stored content after a commit.
                            SetEntitiesVersion(serverInstanceId, serverEntitiesRevision, transaction);
                            transaction.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Метод получает версию entities из базы
        /// </summary>
        /// <returns></returns>
        public EntitiesVersion GetEntitiesVersion() {
            // SingleOrDefault returns null while no version row has been written yet and throws if
            // more than one row exists.
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    return EntitiesVersionHelpers.ReadAll(connection.GetDbConnection()).SingleOrDefault();
                }
            }
        }

        /// <summary>
        /// With a transaction the update joins it; without one (the SaveEntities path) it runs in
        /// its own context on a new connection. The first call inserts the row, later calls update
        /// it; a changed instance id is logged as a warning and then overwritten. Only the instance
        /// id and ServerEntitiesRevision are set here, so the other revision columns keep their
        /// stored values.
        /// </summary>
        private void SetEntitiesVersion(
            Guid serverInstanceId,
            int serverEntitiesRevision,
            DbTransaction transaction = null
        ) {
            using (var db = transaction != null ? GetEntitiesDataContext(transaction, AccessMode.ReadWrite) : GetEntitiesDataContext(AccessMode.ReadWrite))
            {
                try {
                    var ev = db.EntitiesVersion.SingleOrDefault();
                    var isFirst = ev == null;
                    // No row yet: a new EntitiesVersion is created for this instance and inserted
                    // below instead of updated.
                    if (ev == null) {
                        ev = new EntitiesVersion(serverInstanceId);
                    } else {
                        if (ev.ServerInstanceId != serverInstanceId) {
                            Log.Warn($"Server instance id has changed from {ev.ServerInstanceId} to {serverInstanceId}");
                        }
                        ev.ServerInstanceId = serverInstanceId;
                    }

                    ev.ServerEntitiesRevision = serverEntitiesRevision;

                    if (isFirst) {
                        db.Insert(ev);
                    }
                    else {
                        db.Update(ev);
                    }

                    Log.Debug("Submiting data to db");
                } catch (Exception ex) {
                    Log.Error("Can't set entities version", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Single throws when the version row does not exist, so SetEntitiesVersion must have run
        /// first. A null revision still reads the row but writes nothing.
        /// </summary>
        internal void UpdateEntitiesVersion(int? compositeRepositoriesRevision) {
            using (var db = GetEntitiesDataContext(AccessMode.ReadWrite))
            {
                try {
                    var ev = db.EntitiesVersion.Single();
                    if (compositeRepositoriesRevision.HasValue) {
                        ev.CompositeRepositoriesRevision = compositeRepositoriesRevision.Value;
                        db.Update(ev);
                    }

                    Log.Debug("Submiting data to db");
                }
                catch (Exception ex) {
                    Log.Error("Can't update entities version", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the menu change revision and target day into the version row inside the caller's
        /// transaction, which must not be null. The version row is expected to exist.
        /// DeleteAllMenuChangeDocumentsAndItems passes -1 and null here.
        /// </summary>
        private void SetMenuChangeRevisions(
            DbConnection connection,
            DbTransaction transaction,
            int menuChangeDocumentsRevision,
            DateTime? menuChangeDocumentsTargetDay
        ) {
            if (transaction == null) {
                throw new ArgumentNullException(nameof(transaction));
            }
            using (var db = GetEntitiesDataContext(transaction, AccessMode.ReadWrite))
            {
                var ev = db.EntitiesVersion.SingleOrDefault();
                ev.MenuChangeDocumentsRevision = menuChangeDocumentsRevision;
                ev.MenuChangeDocumentsTargetDay = menuChangeDocumentsTargetDay;
                db.Update(ev);
            }
        }

        /// <summary>
        /// Same as SetMenuChangeRevisions for the Egais entities revision and its end date, inside
        /// the caller's transaction.
        /// </summary>
        private void SetEgaisRevisions(
            DbConnection connection,
            DbTransaction transaction,
            int egaisEntitiesRevision,
            DateTime? egaisEntitiesDateTo
        ) {
            if (transaction == null) {
                throw new ArgumentNullException(nameof(transaction));
            }
            using (var db = GetEntitiesDataContext(transaction, AccessMode.ReadWrite))
            {
                var ev = db.EntitiesVersion.SingleOrDefault();
                ev.EgaisEntitiesRevision = egaisEntitiesRevision;
                ev.EgaisEntitiesDateTo = egaisEntitiesDateTo;
                db.Update(ev);
            }
        }

        /// <summary>
        /// Writes only the Egais marks revision into the version row; DeleteEgaisMarksInfo passes
        /// -1.
        /// </summary>
        private void SetEgaisMarksRevisions(
            DbConnection connection,
            DbTransaction transaction,
            int egaisMarksRevision
        ) {
            if (transaction == null) {
                throw new ArgumentNullException(nameof(transaction));
            }
            using (var db = GetEntitiesDataContext(transaction, AccessMode.ReadWrite))
            {
                var ev = db.EntitiesVersion.SingleOrDefault();
                ev.EgaisMarksRevision = egaisMarksRevision;
                db.Update(ev);
            }
        }

        /// <summary>
        /// Copies CustomersRevision and StreetsRevision from the given values into the version row.
        /// Single throws when the row is missing or duplicated; the error is logged and rethrown so
        /// the caller rolls back.
        /// </summary>
        private void SetRmsLocalRevisions(
            DbConnection connection,
            RmsLocalRevisions rmsLocalRevisions
        )
        {
            if (connection == null) {
                throw new ArgumentNullException(nameof(connection));
            }
            using (var db = GetDataContext(connection, AccessMode.ReadWrite))
            {
                try {
                    var ev = db.EntitiesVersion.Single();
                    ev.CustomersRevision = rmsLocalRevisions.CustomersRevision;
                    ev.StreetsRevision = rmsLocalRevisions.StreetsRevision;
                    db.Update(ev);
                } catch (Exception ex) {
                    Log.Error("Can't set common entities rms local version", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Empties the XML entity table and every relational server entity table; front entities
        /// and all other tables keep their rows. Used by RewriteEntities and
        /// DeleteNonUpgradableEntities, always on the caller's transaction.
        /// </summary>
        private static void TruncateTables(CashServerDbManager db) {
            if (db == null) {
                throw new ArgumentNullException(nameof(db));
            }
            try {
                db.GetTable<EntityItem>().Delete();
                ServerEntitiesDataAccessor.DeleteAll(db);
            } catch (Exception ex) {
                Log.Error("Can't truncate table", ex);
                throw;
            }
        }

        /// <summary>
        /// Runs inside UpgradeEntities' transaction: clears the server entity tables, then removes
        /// every front entity row whose stored type ShouldRemoveFrontEntity rejects. Rows of
        /// upgradable types are kept.
        /// </summary>
        private static void DeleteNonUpgradableEntities(DbTransaction transaction) {
            using (var db = new CashServerDbManager(transaction)) {
                // очищаем таблицы, чтобы гарантированно удалить невалидные энтитии
                TruncateTables(db);
                Log.Info("Deleting non-upgradable entities on version update...");
                // Distinct runs in SQL so each type name is checked once; AsEnumerable switches to
                // memory because ShouldRemoveFrontEntity uses reflection and logging, which cannot
                // be translated into SQL.
                var entityTypesToRemove = db.GetTable<FrontEntityItem>().Select(e => e.Type).Distinct().AsEnumerable().Where(ShouldRemoveFrontEntity).ToList();
                // The filter list holds only type names that were judged removable, so an empty
                // list deletes nothing.
                db.GetTable<FrontEntityItem>().Where(e => entityTypesToRemove.Contains(e.Type)).Delete();
            }
        }

        /// <summary>
        /// Возвращает признак необходимости удаления данных во время апгрейда, метод нужен для очистки базы перед апдейтом сущностей.
        /// </summary>
        /// <param name="entityTypeName">Имя типа сущности</param>
        /// <returns>True - данные необходимо удалить, False - данные могут быть апгрейднуты</returns>
        private static bool ShouldRemoveFrontEntity(string entityTypeName) {
            // A type is removed in three cases, each logged: its name no longer resolves, it no
            // longer carries FrontRootEntityAttribute (looked up including inherited attributes),
            // or the attribute marks it as not upgradable.
            if (entityTypeName == null) {
                throw new ArgumentNullException(nameof(entityTypeName));
            }
            Type entityType;
            if (!GetEntityTypeFromTypeName(entityTypeName, out entityType)) {
                Log.DebugFormat("Removing entities of type “{0}” (the type doesn't exist anymore)", entityTypeName);
                return true;
            }
            var frontEntityAttribute = entityType.GetCustomAttribute<FrontRootEntityAttribute>(true);
            if (frontEntityAttribute == null) {
                Log.DebugFormat("Removing entities of type “{0}” (the type isn't front entity anymore)", entityType.FullName);
                return true;
            }
            if (!frontEntityAttribute.IsUpgradable) {
                Log.DebugFormat("Removing entities of type “{0}” (the type isn't upgradable)", entityType.FullName);
                return true;
            }
            Log.DebugFormat("Keeping entities of type “{0}” (the type is upgradable)", entityType.FullName);
            return false;
        }

        /// <summary>
        /// Метод находит тип в доменах приложения
        /// </summary>
        /// <param name="typeName">Тип в формате, который можно получить call typeInfo.ToString()</param>
        /// <param name="entityType">найденный тип, либо способ его получить</param>
        /// <returns></returns>
        private static bool GetEntityTypeFromTypeName(string typeName, out Type entityType) {
            // Type.GetType is tried first without throwing; when it finds nothing, each assembly
            // loaded in the current AppDomain is asked in turn and the first match wins. Returns
            // false, with entityType null, when no assembly knows the name. Unlike the private
            // GetType(string) below, a miss never throws.
            if (typeName == null) {
                throw new ArgumentNullException(nameof(typeName));
            }
            entityType = Type.GetType(typeName, false);
            if (entityType == null) {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                    entityType = assembly.GetType(typeName, false);
                    if (entityType != null) {
                        break;
                    }
                }
            }
            return entityType != null;
        }

        /// <summary>
        /// Save entities and favorites config to database.
        /// </summary>
        /// <param name="entitiesSet">Entities to save</param>
        /// <param name="serverInstanceId">Server instance id</param>
        /// <param name="serverEntitiesRevision">Server entities version.</param>
        internal void SaveEntities(ServerEntitiesSet entitiesSet, Guid serverInstanceId, int serverEntitiesRevision) {
            // Upserts the entities in their own transaction, then writes the version row in a
            // separate context; the two are not one transaction, and the version is written only
            // after the data has been committed.
            if (entitiesSet == null) {
                throw new ArgumentNullException(nameof(entitiesSet));
            }
            SaveEntitiesToDatabase(entitiesSet);
            SetEntitiesVersion(serverInstanceId, serverEntitiesRevision);
        }

        /// <summary>
        /// Save entities to database and update server entities revision.
        /// </summary>
        /// <param name="entitiesSet">Entities to save</param>
        private void SaveEntitiesToDatabase(ServerEntitiesSet entitiesSet) {
            // Unlike RewriteEntities nothing is deleted first: XML entities are updated or
            // inserted and relational entities are inserted or replaced, all in one transaction
            // under the write lock.
            if (entitiesSet == null) {
                throw new ArgumentNullException(nameof(entitiesSet));
            }
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        if (entitiesSet.XmlEntities.Count > 0) {
                            try {
                                entitiesSet.XmlEntities.ForEach(entity => {
                                    EntityItemHelpers.UpdateOrInsert(entitiesSet.XmlEntities, transaction);
                                });
                            }
                            catch (Exception ex) {
                                // The error log lists "id=…, type=…" for every entity in the set,
                                // one per line, before the exception is rethrown and the
                                // transaction is disposed uncommitted.
                                var logException = new System.Text.StringBuilder()
                                    .AppendLine("Can't save entities to database")
                                    .AppendJoin(Environment.NewLine, entitiesSet.XmlEntities.Select(entity => string.Format("id={0}, type={1}", entity.Id, entity.Type)));
                                Log.Error(logException.ToString(), ex);
                                throw;
                            }
                        }
                        ServerEntitiesDataAccessor.InsertOrReplace(transaction, entitiesSet.RelationalStoredEntities);
                        transaction.Commit();
                    }
                }
            }
        }

        #endregion

        #region Messages

        /// <summary>
        /// Bulk-inserts the new messages and deletes the old ones one by one in a single
        /// transaction, so readers never see both a new message and the old one it replaces. Any
        /// failure rolls back, logs and rethrows; both arguments must be non-null.
        /// </summary>
        internal void AddNewAndDeleteDuplicatedMessages(IEnumerable<Message> newMessages, IEnumerable<Message> oldMessages) {
            if (newMessages == null) {
                throw new ArgumentNullException(nameof(newMessages));
            }
            if (oldMessages == null) {
                throw new ArgumentNullException(nameof(oldMessages));
            }
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            try {
                                db.BulkCopyWa(newMessages);
                                foreach (var oldMessage in oldMessages) {
                                    db.Delete(oldMessage);
                                }
                            }
                            catch (Exception ex) {
                                transaction.Rollback();
                                Log.Error("Can't update table 'Messages'", ex);
                                throw;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One UPDATE sets IsUnread to false on every message row; it runs on the plain connection
        /// without an explicit transaction.
        /// </summary>
        internal void MarkMessagesAsRead() {
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var db = new CashServerDbManager(connection.GetDbConnection())) {
                        db.GetTable<Message>().Set(m => m.IsUnread, false).Update();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes messages whose ExpireTime is strictly earlier than the given time, so a message
        /// expiring exactly at now is kept until the next call.
        /// </summary>
        internal void DeleteExpiredMessages(DateTime now) {
            using (var db = GetEntitiesDataContext(AccessMode.ReadWrite)) {
                db.Messages.Where(m => m.ExpireTime < now).Delete();
            }
        }

        /// <summary>
        /// Reads every message under the read lock.
        /// </summary>
        internal IReadOnlyCollection<Message> GetAllMessages() {
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    return MessageHelpers.ReadAll(connection.GetDbConnection());
                }
            }
        }

        #endregion

        #region Menu change

        /// <summary>
        /// The deserialization context is built before any lock is taken; items need it to resolve
        /// their references to server entities. The server entities read lock is taken first, then
        /// Sync's read lock, and documents and items are read on the same connection.
        /// </summary>
        internal Pair<IReadOnlyList<PriceList.MenuChangeDocument>, IReadOnlyList<PriceList.MenuChangeDocumentItem>> GetAllMenuChangeDocumentsAndItems() {
            var entityDeserializationContext = new DeserializationContext(ServiceFactory.Instance.EntitiesManager, false, false);
            using (getServerEntitiesReadLock.Invoke()) {
                using (Sync.GetReadLock())
                {
                    using (var connection = GetConnection()) {
                        var documents = MenuChangeDocumentHelpers.ReadAll(
                            connection.GetDbConnection()
                        );
                        var items = MenuChangeDocumentItemHelpers.ReadAll(
                            connection.GetDbConnection(),
                            entityDeserializationContext
                        );
                        return new Pair<IReadOnlyList<PriceList.MenuChangeDocument>, IReadOnlyList<PriceList.MenuChangeDocumentItem>>(
                            documents,
                            items
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Upserts and deletes menu change documents and items and records the new revision in one
        /// transaction. A helper call is skipped when both its write and delete lists are empty,
        /// but the revision and target day are written every time, even when nothing else changes.
        /// Failure rolls back, logs and rethrows.
        /// </summary>
        internal void InsertOrUpdateOrDeleteMenuChangeDocumentsAndItems(
            IReadOnlyCollection<PriceList.MenuChangeDocument> documents,
            IReadOnlyCollection<PriceList.MenuChangeDocumentItem> items,
            int revision,
            DateTime? targetDay,
            IReadOnlyCollection<Guid> documentsToDelete,
            IReadOnlyCollection<Guid> itemsToDelete
        ) {
            if (documents == null) {
                throw new ArgumentNullException(nameof(documents));
            }
            if (items == null) {
                throw new ArgumentNullException(nameof(items));
            }
            if (documentsToDelete == null) {
                throw new ArgumentNullException(nameof(documentsToDelete));
            }
            if (itemsToDelete == null) {
                throw new ArgumentNullException(nameof(itemsToDelete));
            }
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            if (documents.Count > 0 || documentsToDelete.Count > 0) {
                                MenuChangeDocumentHelpers.UpdateOrInsertAndDelete(
                                    documents,
                                    documentsToDelete,
                                    transaction
                                );
                            }
                            if (items.Count > 0 || itemsToDelete.Count > 0) {
                                MenuChangeDocumentItemHelpers.UpdateOrInsertAndDelete(
                                    items,
                                    itemsToDelete,
                                    transaction
                                );
                            }
                            SetMenuChangeRevisions(
                                connection.GetDbConnection(),
                                transaction,
                                revision,
                                targetDay
                            );
                            transaction.Commit();
                        } catch (Exception ex) {
                            transaction.Rollback();
                            Log.Error($"Can't update tables '{DataTableNames.MenuChangeDocuments}', " +
                                      $"'{DataTableNames.MenuChangeDocumentItems}'.", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the items table, then the documents table, then resets the menu change revision
        /// to -1 with no target day, all in one transaction.
        /// </summary>
        internal void DeleteAllMenuChangeDocumentsAndItems() {
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            using (var cashServerDb = new CashServerDbManager(transaction)) {
                                cashServerDb.GetTable<PriceList.MenuChangeDocumentItem>().Delete();
                                cashServerDb.GetTable<PriceList.MenuChangeDocument>().Delete();
                                SetMenuChangeRevisions(
                                    connection.GetDbConnection(),
                                    transaction,
                                    -1,
                                    null
                                );
                                transaction.Commit();
                            }
                        } catch (Exception ex) {
                            transaction.Rollback();
                            Log.Error($"Can't delete tables '{DataTableNames.MenuChangeDocuments}', " +
                                      $"'{DataTableNames.MenuChangeDocumentItems}'.", ex);
                            throw;
                        }
                    }
                }
            }
        }

        #endregion

        #region Allergen groups

        /// <summary>
        /// Upserts itemsToAdd and deletes rows keyed by (ProductId, AllergenGroupId), in one
        /// transaction. Only those two fields of each item in itemsToDelete are used.
        /// </summary>
        internal void UpdateOrInsertAndDeleteAllergenGroups(
            IReadOnlyCollection<AllergenGroups.ProductsAllergenGroupsItem> itemsToAdd,
            IReadOnlyCollection<AllergenGroups.ProductsAllergenGroupsItem> itemsToDelete
        ) {
            if (itemsToAdd == null) {
                throw new ArgumentNullException(nameof(itemsToAdd));
            }
            if (itemsToDelete == null) {
                throw new ArgumentNullException(nameof(itemsToDelete));
            }
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            ProductsAllergenGroupsItemHelpers.UpdateOrInsertAndDelete(
                                itemsToAdd,
                                itemsToDelete.Select(x => (x.ProductId, x.AllergenGroupId)).ToList(),
                                transaction
                            );
                            transaction.Commit();
                        } catch (Exception ex) {
                            transaction.Rollback();
                            Log.Error($"Can't insert or delete from table '{DataTableNames.ProductsAllergenGroups}'.", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the server entities read lock around Sync's read lock, in the same order as the
        /// other reads that combine with server entities.
        /// </summary>
        internal IReadOnlyCollection<AllergenGroups.ProductsAllergenGroupsItem> GetAllProductsAllergenGroups() {
            using (getServerEntitiesReadLock())
            {
                using (Sync.GetReadLock())
                {
                    using (var connection = GetConnection()) {
                        return ProductsAllergenGroupsItemHelpers.ReadAll(
                            connection.GetDbConnection()
                        );
                    }
                }
            }
        }

        #endregion

        #region Egais

        /// <summary>
        /// Empties the Egais marks table and sets its revision to -1 in one transaction, so the
        /// revision and the data always agree after a commit.
        /// </summary>
        internal void DeleteEgaisMarksInfo() {
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            using (var db = new CashServerDbManager(transaction)) {
                                db.GetTable<EgaisMarkInfo>().Delete();
                                SetEgaisMarksRevisions(
                                    connection.GetDbConnection(),
                                    transaction,
                                    -1
                                );
                                transaction.Commit();
                            }
                        } catch (Exception ex) {
                            transaction.Rollback();
                            Log.Error($"Can't update table '{DataTableNames.EgaisMarksInfo}'", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Upserts the given marks (skipped when the list is empty), then deletes every mark whose
        /// DateTo is at or before the local DateTime.Now, then records the revision, all in one
        /// transaction. A mark whose DateTo has already passed is inserted and removed again before
        /// the commit, e.g. one ending an hour ago never remains stored.
        /// </summary>
        internal void InsertOrUpdateEgaisMarksInfo(
            IReadOnlyCollection<EgaisMarkInfo> egaisMarks,
            int revision
        ) {
            if (egaisMarks == null) {
                throw new ArgumentNullException(nameof(egaisMarks));
            }
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            using (var db = new CashServerDbManager(transaction)) {
                                UpdateOrInsertEgaisMarksInfoIfRequired(egaisMarks, transaction);
                                db.GetTable<EgaisMarkInfo>().Where(e => e.DateTo <= DateTime.Now).Delete();
                                SetEgaisMarksRevisions(
                                    connection.GetDbConnection(),
                                    transaction,
                                    revision
                                );
                                transaction.Commit();
                            }
                        } catch (Exception ex) {
                            transaction.Rollback();
                            Log.Error($"Can't update table '{DataTableNames.EgaisMarksInfo}'", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes StopListRevision into the version row in its own transaction; the row is expected
        /// to exist. Failure rolls back, logs and rethrows.
        /// </summary>
        internal void SetStopListRevision(int stopListRevisionTo) {
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            using (var db = new CashServerDbManager(transaction)) {
                                var entry = db.GetTable<EntitiesVersion>().SingleOrDefault();
                                entry.StopListRevision = stopListRevisionTo;
                                db.Update(entry);
                            }
                            transaction.Commit();
                        } catch (Exception ex) {
                            transaction.Rollback();
                            Log.Error($"Can't update table '{DataTableNames.EntitiesVersion}'", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both arguments must be non-null; an empty collection returns without touching the
        /// database.
        /// </summary>
        private static void UpdateOrInsertEgaisMarksInfoIfRequired(IReadOnlyCollection<EgaisMarkInfo> egaisMarks, DbTransaction transaction) {
            if (egaisMarks == null) {
                throw new ArgumentNullException(nameof(egaisMarks));
            }
            if (transaction == null) {
                throw new ArgumentNullException(nameof(transaction));
            }
            if (egaisMarks.IsEmpty()) {
                return;
            }
            EgaisMarkInfoHelpers.UpdateOrInsert(egaisMarks, transaction);
        }

        /// <summary>
        /// Rows whose MarkSigned and FsRarIdOrganization both equal the arguments exactly. The
        /// transaction is opened only for reading and is disposed without a commit, which ends it
        /// without changes.
        /// </summary>
        internal IReadOnlyList<EgaisMarkInfo> GetEgaisMarkInfo(string markSigned, string fsRarIdOrganization) {
            if (markSigned == null) {
                throw new ArgumentNullException(nameof(markSigned));
            }
            if (fsRarIdOrganization == null) {
                throw new ArgumentNullException(nameof(fsRarIdOrganization));
            }
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            return db.GetTable<EgaisMarkInfo>()
                                .Where(p => markSigned == p.MarkSigned && fsRarIdOrganization == p.FsRarIdOrganization)
                                .ToList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All rows for the mark, whatever their organization.
        /// </summary>
        internal IReadOnlyList<EgaisMarkInfo> GetEgaisMarkInfo(string markSigned) {
            if (markSigned == null) {
                throw new ArgumentNullException(nameof(markSigned));
            }
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            return db.GetTable<EgaisMarkInfo>()
                                .Where(p => markSigned == p.MarkSigned)
                                .ToList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Upserts product info, replaces mappings and records revision and end date in one
        /// transaction. A null or empty product list skips the upsert; a null or empty mapping list
        /// keeps the existing mappings; the revision is written in every case.
        /// </summary>
        internal void InsertOrUpdateEgaisProductsInfo(
            IReadOnlyCollection<EgaisProductInfo> egaisProducts,
            IReadOnlyCollection<EgaisProductMapping> egaisProductsMapping,
            int revision,
            DateTime? dateTo
        ) {
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            using (var db = new CashServerDbManager(transaction)) {
                                UpdateOrInsertEgaisProductsInfoIfRequired(egaisProducts, transaction);
                                ReloadMappingsIfRequired(egaisProductsMapping, db);
                                SetEgaisRevisions(
                                    connection.GetDbConnection(),
                                    transaction,
                                    revision,
                                    dateTo
                                );
                                transaction.Commit();
                            }
                        } catch (Exception ex) {
                            transaction.Rollback();
                            Log.Error($"Can't update tables '{DataTableNames.EgaisProductsInfo}' and " +
                                      "'EgaisProductsMapping'", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SingleOrDefault returns null when no row has this code and throws if several rows share
        /// it.
        /// </summary>
        internal EgaisProductInfo GetEgaisProductsInfo(string alcCode) {
            if (alcCode == null) {
                throw new ArgumentNullException(nameof(alcCode));
            }
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            return db.GetTable<EgaisProductInfo>().SingleOrDefault(p => alcCode == p.AlcCode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the transaction is required; a null or empty product collection returns without
        /// writing.
        /// </summary>
        private static void UpdateOrInsertEgaisProductsInfoIfRequired(IReadOnlyCollection<EgaisProductInfo> egaisProducts, DbTransaction transaction) {
            if (transaction == null) {
                throw new ArgumentNullException(nameof(transaction));
            }
            if (egaisProducts == null || egaisProducts.IsEmpty()) {
                return;
            }
            EgaisProductInfoHelpers.UpdateOrInsert(egaisProducts, transaction);
        }

        /// <summary>
        /// Product ids are read from the mapping table, then resolved through the in-memory server
        /// entities; that is why the server entities read lock is held around Sync's read lock for
        /// this read.
        /// </summary>
        internal IReadOnlyList<IProduct> GetProductsByAlcCode(string alcCode) {
            if (alcCode == null) {
                throw new ArgumentNullException(nameof(alcCode));
            }
            using (getServerEntitiesReadLock())
            {
                using (Sync.GetReadLock())
                {
                    using (var connection = GetConnection()) {
                        using (var transaction = connection.BeginTransaction()) {
                            using (var db = new CashServerDbManager(transaction)) {
                                var productIds = db.GetTable<EgaisProductMapping>()
                                    .Where(m => alcCode == m.AlcCode)
                                    .Select(m => m.ProductId)
                                    .ToList();
                                return ServiceFactory.Instance.EntitiesManager.ServerEntities.TryGetByIds<IProduct>(productIds);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverse lookup from product id to codes; it reads only the mapping table, so Sync's read
        /// lock is enough.
        /// </summary>
        internal IReadOnlyCollection<string> GetAlcCodesByProduct(Guid productId) {
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            return db.GetTable<EgaisProductMapping>().Where(m => m.ProductId == productId)
                                    .Select(m => m.AlcCode).ToList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty list replaces the whole mapping table: every row is deleted, then the list
        /// is bulk-copied, inside the caller's transaction so readers never see an empty table. A
        /// null or empty list leaves the table as it is.
        /// </summary>
        private static void ReloadMappingsIfRequired(IReadOnlyCollection<EgaisProductMapping> egaisProductsMapping, DataConnection db) {
            if (db == null) {
                throw new ArgumentNullException(nameof(db));
            }
            if (egaisProductsMapping == null || egaisProductsMapping.IsEmpty()) {
                return;
            }
            db.GetTable<EgaisProductMapping>().Delete();
            db.BulkCopyWa(egaisProductsMapping);
        }

        #endregion

        #region PosAvailabilityChangedEvent

        /// <summary>
        /// A negative count throws ArgumentException; 0 returns an empty list; otherwise at most
        /// count events are returned.
        /// </summary>
        internal IReadOnlyList<PosAvailabilityChangedEvent> GetPosAvailabilityChangedEvents(int count) {
            if (count < 0) {
                throw new ArgumentException(
                    $"{nameof(count)} should be greater or equal zero: {count}");
            }
            using (Sync.GetReadLock()) {
                using (var db = GetEntitiesDataContext(AccessMode.ReadOnly)) {
                    return db.PosAvailabilityChangedEvents.Take(count).ToList();
                }
            }
        }

        /// <summary>
        /// Updates or inserts one event in its own transaction; failure rolls back, logs with the
        /// table name and rethrows.
        /// </summary>
        public void AddPosAvailabilityChangedEvent(PosAvailabilityChangedEvent entity) {
            using (Sync.GetWriteLock())
            {
                using (var connection = GetConnection())
                {
                    using (var transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            PosAvailabilityChangedEventHelpers.UpdateOrInsert(
                                entity,
                                transaction
                            );
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            Log.Error($"Can't add {typeof(PosAvailabilityChangedEvent)} to table '" +
                                $"{DataTableNames.PosAvailabilityChangedEvent}'.", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty array is passed as the rows to write, so the helper only deletes the events
        /// with the given integer keys.
        /// </summary>
        public void DeletePosAvailabilityChangedEvent(IReadOnlyCollection<int> toDelete) {
            using (Sync.GetWriteLock())
            {
                using (var connection = GetConnection())
                {
                    using (var transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            PosAvailabilityChangedEventHelpers.UpdateOrInsertAndDelete(
                                new PosAvailabilityChangedEvent[0],
                                toDelete,
                                transaction
                            );
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            Log.Error($"Can't delete {typeof(PosAvailabilityChangedEvent)} from table '" +
                                $"{DataTableNames.PosAvailabilityChangedEvent}'.", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the events table holds at least one row, without loading any of them.
        /// </summary>
        public bool IsAnyPosAvailabilityChangedEvent() {
            using (Sync.GetReadLock()) {
                using (var db = GetEntitiesDataContext(AccessMode.ReadOnly)) {
                    return db.PosAvailabilityChangedEvents.Any();
                }
            }
        }

        #endregion

        #region SyncState

        /// <summary>
        /// Returns the stored state for the agent, or the helper's default when there is none.
        /// </summary>
        internal SyncState GetSyncState(Guid agentId)
        {
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection())
                {
                    return SyncStateHelpers.ReadOrDefault(connection.GetDbConnection(), agentId);
                }
            }
        }

        /// <summary>
        /// Resets the agent's sync state to a new database id with MaxRevision and SyncRevision
        /// both equal to startRevision: an existing row is updated, a missing one is inserted. The
        /// row is found by AgentId alone.
        /// </summary>
        internal void ResetSyncState(Guid agentId, Guid newDatabaseId, int startRevision)
        {
            using (Sync.GetWriteLock())
            {
                using (var connection = GetConnection())
                {
                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var db = GetDataContext(connection.GetDbConnection(), AccessMode.ReadWrite))
                        {
                            var syncState = db.SyncStates.SingleOrDefault(x => x.AgentId == agentId);
                            if (syncState == null)
                            {
                                var initialSyncState = new SyncState
                                {
                                    AgentId = agentId,
                                    DatabaseId = newDatabaseId,
                                    MaxRevision = startRevision,
                                    SyncRevision = startRevision
                                };
                                db.Insert(initialSyncState);
                            }
                            else
                            {
                                syncState.MaxRevision = startRevision;
                                syncState.SyncRevision = startRevision;
                                syncState.DatabaseId = newDatabaseId;
                                db.Update(syncState);
                            }

                            transaction.Commit();
                        }
                    }
                }
            }
        }

        #endregion

        #region Plugins

        /// <summary>
        /// Reads all plugin metadata under the read lock.
        /// </summary>
        internal IReadOnlyCollection<PluginMetadata> GetAllPluginsMetadata()
        {
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    return PluginMetadataHelpers.ReadAll(connection.GetDbConnection());
                }
            }
        }

        /// <summary>
        /// Upserts toSave and deletes by plugin Name, in one transaction; only the Name of each
        /// item in toDelete is used. Failure logs, rolls back and rethrows.
        /// </summary>
        internal void SavePluginsMetadata(
            IReadOnlyCollection<PluginMetadata> toSave,
            IReadOnlyCollection<PluginMetadata> toDelete
        ) {
            if (toSave == null) {
                throw new ArgumentNullException(nameof(toSave));
            }
            if (toDelete == null) {
                throw new ArgumentNullException(nameof(toDelete));
            }
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            PluginMetadataHelpers.UpdateOrInsertAndDelete(
                                toSave,
                                toDelete.Select(m => m.Name).ToList(),
                                transaction
                            );
                            transaction.Commit();
                        }
                        catch (Exception e) {
                            Log.Error("Cannot save plugins metadata", e);
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
            }
        }

        #endregion

        #region UploadQueue

        /// <summary>
        /// Upserts the given items and deletes the rows with the given integer keys, in one
        /// transaction; both collections must be non-null.
        /// </summary>
        internal void SaveUploadQueueItems(
            IReadOnlyCollection<UploadQueueItem> itemsToUpdateOrInsert,
            IReadOnlyCollection<int> itemsToDelete
        ) {
            if (itemsToUpdateOrInsert == null) {
                throw new ArgumentNullException(nameof(itemsToUpdateOrInsert));
            }
            if (itemsToDelete == null) {
                throw new ArgumentNullException(nameof(itemsToDelete));
            }
            using (Sync.GetWriteLock())
            {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try
                        {
                            UploadQueueItemHelpers.UpdateOrInsertAndDelete(
                                itemsToUpdateOrInsert,
                                itemsToDelete,
                                transaction
                            );
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            Log.Error("Cannot save upload queue items", e);
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one item per requested index, reusing a single command, and returns them in the
        /// order of the indices, e.g. [5, 7] gives item 5 then item 7. A missing index throws
        /// ArgumentException for the whole call, and a repeated index is read and returned twice.
        /// </summary>
        internal IReadOnlyCollection<UploadQueueItem> LoadUploadQueueItems(
            IReadOnlyList<int> indices
        ) {
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    using (var command = connection.CreateCommand()) {
                        var result = new UploadQueueItem[indices.Count];
                        for (var i = 0; i < indices.Count; ++i) {
                            var index = indices[i];
                            var item = UploadQueueItemHelpers.ReadOrDefault(command, index);
                            if (item == null) {
                                throw new ArgumentException(
                                    $"Upload queue item with index {index} doesn't exist."
                                );
                            }
                            result[i] = item;
                        }
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// The queue's index range [head, tail): the lowest stored index and one past the highest;
        /// (0, 0) for an empty queue.
        /// </summary>
        internal (int head, int tail) LoadUploadQueueBounds() {
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    using (var command = connection.CreateCommand()) {
                        command.CommandText = $"SELECT MIN([Index]), MAX([Index]) FROM [{UploadQueueItemHelpers.TableName}]";
                        using (var reader = command.ExecuteReader()) {
                            // An aggregate query always yields exactly one row, so Read is not
                            // checked; on an empty table both MIN and MAX are NULL, and column 0
                            // alone decides. Stored indices 3 through 9 give (3, 10).
                            reader.Read();
                            return reader.IsDBNull(0) ? (0, 0) : (reader.GetInt32(0), reader.GetInt32(1) + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens its own connection to the given file, outside this storage's connections and
        /// locks, and reads every upload queue item from it. The path is put into
        /// ConnectionStringFormat; a null path throws.
        /// </summary>
        internal static IReadOnlyCollection<UploadQueueItem> LoadAllUploadQueueItemsFromDatabase(
            string databaseFileFullPath
        ) {
            if (databaseFileFullPath == null) {
                throw new ArgumentNullException(nameof(databaseFileFullPath));
            }
            using (var connection = DatabaseManager.CreateConnection(
                string.Format(ConnectionStringFormat, databaseFileFullPath),
                false
            )) {
                connection.Open();
                return UploadQueueItemHelpers.ReadAll(connection);
            }
        }

        #endregion

        #region DBAndAppVersion

        /// <summary>
        /// Single requires exactly one version row and throws on zero or several.
        /// </summary>
        internal DBAndAppVersion GetDbAndAppVersion()
        {
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    return DBAndAppVersionHelpers.ReadAll(connection.GetDbConnection()).Single();
                }
            }
        }

        /// <summary>
        /// Updates the existing row matched by the entity's key; no row is inserted, so one must
        /// already exist. A null argument throws.
        /// </summary>
        internal void SaveDbAndAppVersion(DBAndAppVersion dbVersion)
        {
            if (dbVersion == null) {
                throw new ArgumentNullException(nameof(dbVersion));
            }
            using (Sync.GetWriteLock())
            {
                using (var connection = GetConnection()) {
                    using (var db = new CashServerDbManager(connection.GetDbConnection())) {
                        db.Update(dbVersion);
                    }
                }
            }
        }
        #endregion

        #region Admin API

        /// <summary>
        /// Saves a non-empty batch of front entities. Before any write, ids already recorded in
        /// DeletedSynchronizedFrontEntities reject the whole batch with InvalidOperationException.
        /// Reserves go to their own table through ReservesDataAccessor; the remaining entities are
        /// serialized to XML items; both happen in one transaction.
        /// </summary>
        [SuppressMessage(
            "ReSharper",
            "ComplexConditionExpression",
            Justification = "Switch, not complex."
        )]
        internal void UpdateOrInsertFrontEntities(
            [NotNull] IReadOnlyCollection<FrontEntity> entities
        ) {
            if (entities == null) {
                throw new ArgumentNullException(nameof(entities));
            }
            if (entities.Count == 0) {
                throw new ArgumentException(@"Entities collection is empty", nameof(entities));
            }
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    // The check runs under the write lock but before the transaction begins; it
                    // stops at the first id that has a deletion record.
                    var deletedEntity = GetFirstOrDefaultDeletedSynchronizedFrontEntity(entities.Select(e => e.Id).ToList(), connection.GetDbConnection());
                    if (deletedEntity != null) {
                        // Single also throws, with its own InvalidOperationException, when the
                        // batch holds the rejected id more than once.
                        var entity = entities.Single(e => e.Id == deletedEntity.Id);
                        var message = $"Cannot save entity {entity.Id} of type “{entity.GetType().FullName}”, because entity with the same id has already been deleted on {deletedEntity.Date} with rev {deletedEntity.SyncRevision}";
                        Log.Error(message);
                        throw new InvalidOperationException(message);
                    }
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            // Сохраняем резервы в отдельной таблице
                            if (entities.OfType<Reserve>().Any()) {
                                // Split separates the reserves from the other entities, and
                                // entities is narrowed to the latter so they are not written again
                                // as XML.
                                entities.Split(out List<Reserve> reserves, out List<FrontEntity> usualEntities);
                                entities = usualEntities;
                                using (var db = new CashServerDbManager(transaction)) {
                                    new ReservesDataAccessor().InsertOrReplace(reserves, db);
                                }
                            }
                            // A batch made only of reserves skips this step, because
                            // ConvertFrontEntities and the private UpdateOrInsertFrontEntities
                            // both throw on empty input.
                            if (entities.Count > 0) {
                                UpdateOrInsertFrontEntities(
                                    ConvertFrontEntities(entities),
                                    Enumerable.Empty<Guid>().ToList(),
                                    transaction
                                );
                            }
                            transaction.Commit();
                        } catch (Exception ex) {
                            Log.Error("Can't update or insert front entities", ex);
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records and removes front entities in one transaction, with one timestamp shared by all
        /// records. Each entity gets a DeletedFrontEntities record carrying its local revision; on
        /// the main cash, synchronized entities also get a DeletedSynchronizedFrontEntities record
        /// with their sync revision, which later makes UpdateOrInsertFrontEntities reject the same
        /// id. InsertOrReplace means deleting an id twice overwrites the earlier record with the
        /// newer date.
        /// </summary>
        internal void DeleteFrontEntities([NotNull] IReadOnlyList<FrontEntity> deletingEntities) {
            if (deletingEntities == null) {
                throw new ArgumentNullException(nameof(deletingEntities));
            }
            var now = DateTime.Now;
            using (Sync.GetWriteLock()) {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            try {
                                // Сохраняем в таблицу DeletedSynchronizedFrontEntities только в главе,
                                // чтобы не создавать в дополнение к этой таблице ещё и таблицу востановления последовательности ревизий
                                if (ServiceFactory.Instance.MainCash.IsMainCash) {
                                    var deletedSynchronizedEntities = deletingEntities.OfType<ISynchronizedFrontEntity>()
                                        .Select(e => new DeletedSynchronizedFrontEntity {
                                            Id = e.Id,
                                            Type = e.GetType().FullName,
                                            Date = now,
                                            SyncRevision = e.SyncRevision
                                        });
                                    foreach (var deletedSynchronizedEntity in deletedSynchronizedEntities) {
                                        db.InsertOrReplace(deletedSynchronizedEntity);
                                    }
                                }
                                var deletedEntities = deletingEntities
                                    .Select(e => new DeletedFrontEntity {
                                        Id = e.Id,
                                        Type = e.GetType().FullName,
                                        Date = now,
                                        LocalRevision = e.LocalRevision
                                    });
                                foreach (var deletedEntity in deletedEntities) {
                                    db.InsertOrReplace(deletedEntity);
                                }
                                // Reserves are removed through ReservesDataAccessor; only the
                                // remaining entities are deleted by id from the front entity
                                // table.
                                if (deletingEntities.OfType<Reserve>().Any()) {
                                    deletingEntities.Split(
                                        out List<Reserve> reserves,
                                        out List<FrontEntity> usualEntities
                                    );
                                    deletingEntities = usualEntities;
                                    new ReservesDataAccessor().Delete(reserves, db);
                                }
                                FrontEntityItemHelpers.UpdateOrInsertAndDelete(
                                    Enumerable.Empty<FrontEntityItem>().ToList(),
                                    deletingEntities.Select(x => x.Id).ToList(),
                                    transaction
                                );
                                transaction.Commit();
                            }
                            catch (Exception ex) {
                                transaction.Rollback();
                                Log.Error("Can't delete entities", ex);
                                throw;
                            }
                        }
                    }
                } 
            }
        }

        /// <summary>
        /// Removes deletion records older than DaysToSaveDeleted days. In DeletedFrontEntities the
        /// record with the highest LocalRevision is always kept, however old, so
        /// GetDeletedFrontEntitiesMaxRevision never drops back; e.g. old records at revisions 4 and
        /// 9 lose only 4. DeletedSynchronizedFrontEntities has no such exception.
        /// </summary>
        public void DeleteOldDeletedEntities() {
            using (var db = GetEntitiesDataContext(AccessMode.ReadWrite)) {
                var maxRevision = db.DeletedFrontEntities.Max(x => (int?)x.LocalRevision);
                if (maxRevision != null) {
                    db.DeletedFrontEntities
                        .Where(e => e.Date < DateTime.Now.SubstractDays(ServiceFactory.Instance.Config.CashServerConfig.DaysToSaveDeleted) && e.LocalRevision != maxRevision.Value)
                        .Delete();
                }
                db.DeletedSynchronizedFrontEntities
                    .Where(e => e.Date < DateTime.Now.SubstractDays(ServiceFactory.Instance.Config.CashServerConfig.DaysToSaveDeleted))
                    .Delete();
            }
        }

        /// <summary>
        /// Casting to int? makes Max return null on an empty table instead of throwing.
        /// </summary>
        public int? GetDeletedFrontEntitiesMaxRevision() {
            using (var db = GetEntitiesDataContext(AccessMode.ReadOnly)) {
                return db.DeletedFrontEntities.Max(x => (int?)x.LocalRevision);
            }
        }

        /// <summary>
        /// Records with LocalRevision strictly above fromRevision, each with its type resolved by
        /// GetType, which throws when a stored type name no longer resolves.
        /// </summary>
        public IReadOnlyCollection<(Guid entityId, Type entityType, int rev)> GetDeletedFrontEntities(int fromRevision) {
            using (var db = GetEntitiesDataContext(AccessMode.ReadOnly)) {
                // приводим к AsEnumerable, чтобы не было исключения "Duplicate xml namespace definition"
                return db.DeletedFrontEntities.Where(entity => entity.LocalRevision > fromRevision).AsEnumerable().Select(
                    entity => (entity.Id, GetType(entity.Type), entity.LocalRevision)
                ).ToList();
            }
        }

        /// <summary>
        /// Maps every recorded deleted synchronized entity's id to its sync revision.
        /// </summary>
        public IReadOnlyDictionary<Guid, int> GetDeletedSynchronizedFrontEntities() {
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    return DeletedSynchronizedFrontEntityHelpers.ReadAll(connection.GetDbConnection()).ToDictionary(
                        entity => entity.Id,
                        entity => entity.SyncRevision
                        );
                }
            }
        }

        /// <summary>
        /// Both bounds are exclusive: from 5 to 8 returns revisions 6 and 7 only.
        /// </summary>
        public IReadOnlyDictionary<Guid, int> GetDeletedSynchronizedFrontEntities(int fromRevision, int toRevision) {
            using (var db = GetEntitiesDataContext(AccessMode.ReadOnly)) {
                return db.DeletedSynchronizedFrontEntities.Where(entity => entity.SyncRevision > fromRevision && entity.SyncRevision < toRevision).ToDictionary(
                    entity => entity.Id,
                    entity => entity.SyncRevision
                );
            }
        }

        /// <summary>
        /// Records with SyncRevision strictly above fromRevision, with their types resolved by
        /// GetType.
        /// </summary>
        public IReadOnlyCollection<(Guid entityId, Type entityType, int rev)> GetDeletedSynchronizedFrontEntities(int fromRevision) {
            using (var db = GetEntitiesDataContext(AccessMode.ReadOnly)) {
                // приводим к AsEnumerable, чтобы не было исключения "Duplicate xml namespace definition"
                return db.DeletedSynchronizedFrontEntities.Where(entity => entity.SyncRevision > fromRevision).AsEnumerable().Select(
                    entity => (entity.Id, GetType(entity.Type), entity.SyncRevision)
                ).ToList();
            }
        }

        /// <summary>
        /// Returns the first of the given ids, in list order, that has a deleted synchronized
        /// record, or null when none has one. A null list throws.
        /// </summary>
        public Guid? GetFirstOrDefaultDeletedSynchronizedFrontEntityId(IReadOnlyList<Guid> entityIds) {
            if (entityIds == null) {
                throw new ArgumentNullException(nameof(entityIds));
            }
            using (Sync.GetReadLock()) {
                using (var connection = GetConnection()) {
                    var deletedEntity = GetFirstOrDefaultDeletedSynchronizedFrontEntity(entityIds, connection.GetDbConnection());
                    return deletedEntity?.Id;
                }
            }
        }

        /// <summary>
        /// One lookup per id, in order, stopping at the first hit; an empty list returns null
        /// without querying.
        /// </summary>
        private static DeletedSynchronizedFrontEntity GetFirstOrDefaultDeletedSynchronizedFrontEntity(IReadOnlyList<Guid> entityIds, DbConnection connection) {
            for (var i = 0; i < entityIds.Count; ++i) {
                var deletedSynchronizedFrontEntity = DeletedSynchronizedFrontEntityHelpers.ReadOrDefault(connection, entityIds[i]);
                if (deletedSynchronizedFrontEntity != null) {
                    return deletedSynchronizedFrontEntity;
                }
            }
            return null;
        }

        /// <summary>
        /// Loads reserves together with their tables: each reserve-table link is resolved through
        /// context.GetExistingServerEntity and grouped by reserve id. A reserve with no links gets
        /// an empty TablesList, since a lookup returns an empty sequence for a missing key.
        /// </summary>
        private IReadOnlyList<Reserve> GetAllReserves(
            [NotNull] IDeserializationContext context
        ) {
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    var tablesByReserve = ReservesTablesTableItemHelpers.ReadAll(connection.GetDbConnection()).ToLookup(
                        table => table.ReserveId,
                        table => context.GetExistingServerEntity<Table>(table.TableId),
                        GuidComparer.Default
                    );
                    // Do attaches the tables to each row as it passes through, before the row is
                    // converted to a Reserve.
                    return ReserveHelpers.ReadAll(connection.GetDbConnection(), context)
                        .Do(reserve => reserve.ReservedTables = new TablesList(tablesByReserve[reserve.Id]))
                        .Select(p => (Reserve)p.ToReserve())
                        .ToList();
                }
            }
        }

        /// <summary>
        /// Reads every XML server entity row under the read lock.
        /// </summary>
        internal IReadOnlyList<EntityItem> GetAllEntityItems() {
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    return EntityItemHelpers.ReadAll(connection.GetDbConnection());
                }
            }
        }

        /// <summary>
        /// Reads every stored front entity XML row under the read lock.
        /// </summary>
        internal IReadOnlyList<FrontEntityItem> GetXmlSavedFrontEntityItems() {
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    return FrontEntityItemHelpers.ReadAll(connection.GetDbConnection());
                }
            }
        }

        /// <summary>
        /// Deserializes each stored item using the type named in its row, then appends the reserves
        /// from their own table. A failing item logs its type, id and full XML and rethrows, so one
        /// bad row fails the whole load. A null context throws.
        /// </summary>
        internal IReadOnlyList<FrontEntity> GetAllFrontEntities([NotNull] IDeserializationContext cache) {
            if (cache == null) {
                throw new ArgumentNullException(nameof(cache));
            }
            var items = GetXmlSavedFrontEntityItems();
            var entities = new List<FrontEntity>(items.Count);
            foreach (var item in items) {
                try {
                    var type = GetType(item.Type);
                    entities.Add((FrontEntity)ServiceFactory.Instance.Serialization.FromXml(item.Xml, type, cache));
                }
                catch (Exception) {
                    Log.Error($@"Cannot deserialize entity of type {
                        item.Type
                    } ({
                        item.Id
                    }):{
                        Environment.NewLine
                    }{
                        item.Xml
                    }");
                    throw;
                }
            }
            entities.AddRange(GetAllReserves(cache));
            return entities;
        }

        #endregion

        #region ServerEntities

        /// <summary>
        /// Reads every stored street, resolving references through the given context.
        /// </summary>
        internal IReadOnlyCollection<Street> GetAllStreets(IDeserializationContext deserializationContext) {
            if (deserializationContext == null) {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    return StreetHelpers.ReadAll(connection.GetDbConnection(), deserializationContext);
                }
            }
        }

        /// <summary>
        /// Writes customers, then streets, then the sync states and RMS revisions, all in one
        /// transaction, and returns only the entities actually written. localRevision is advanced
        /// in place as entities are inserted; e.g. starting at 10, two new customers get 11 and 12,
        /// one new street 13, and 13 is stored as the local MaxRevision. The value is changed
        /// before the commit, so after an exception the caller's variable has already moved. Both
        /// lists empty throws.
        /// </summary>
        internal CommonEntitiesSet UpdateOrInsertCommonEntities(
            IReadOnlyList<Customer> customers,
            IReadOnlyCollection<Street> streets,
            Guid localAgentId,
            Guid databaseId,
            ref int localRevision,
            SyncState remoteState,
            RmsLocalRevisions rmsLocalRevisions
        ) {
            if (customers == null) {
                throw new ArgumentNullException(nameof(customers));
            }
            if (streets == null) {
                throw new ArgumentNullException(nameof(streets));
            }
            if (customers.Count == 0 && streets.Count == 0) {
                throw new ArgumentException("Customers and streets are empty.");
            }
            IReadOnlyList<Customer> addedOrUpdatedCustomers = Array.Empty<Customer>();
            IReadOnlyList<Street> addedOrUpdatedStreets = Array.Empty<Street>();
            using (Sync.GetWriteLock())
            {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            try {
                                if (customers.Any()) {
                                    addedOrUpdatedCustomers = UpdateOrInsertCustomers(customers, transaction, ref localRevision); // will throw in case of error
                                }
                                if (streets.Any()) {
                                    addedOrUpdatedStreets = UpdateOrInsertStreets(streets, transaction, ref localRevision); // will throw in case of error
                                }
                                // The local agent's row gets the new MaxRevision and a
                                // SyncRevision of -1; nothing changes when no row matches this
                                // agent and database id.
                                TryUpdateLocalRevision(
                                    db,
                                    localAgentId,
                                    databaseId,
                                    localRevision,
                                    -1
                                );
                                // A remote state, when given, is copied into its matching row with
                                // both its revisions.
                                if (remoteState != null) {
                                    TryUpdateLocalRevision(
                                        db,
                                        remoteState.AgentId,
                                        remoteState.DatabaseId,
                                        remoteState.MaxRevision,
                                        remoteState.SyncRevision
                                    );
                                }
                                // Null RMS revisions leave CustomersRevision and StreetsRevision
                                // in the version row unchanged.
                                if (rmsLocalRevisions != null)
                                {
                                    SetRmsLocalRevisions(
                                        connection.GetDbConnection(),
                                        rmsLocalRevisions
                                    );
                                }
                            }
                            catch (Exception e) {
                                transaction.Rollback();
                                Log.Error("Can't truncate table", e);
                                throw;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
            return new CommonEntitiesSet(addedOrUpdatedCustomers, addedOrUpdatedStreets);
        }

        /// <summary>
        /// Ids go to SQL in chunks of this many parameters, within SQLite's limit per statement.
        /// </summary>
        private const int MaxIdsPerQuery = 500;

        /// <summary>
        /// Customers with their addresses, phones, e-mails and counteragent; ids that are not
        /// stored are absent from the result. With readStreets, each address gets its street, from
        /// the cache or else from the database (then cached too).
        /// </summary>
        internal IReadOnlyList<ICustomerEntity> GetCustomersByIds(
            IReadOnlyCollection<Guid> ids,
            IDeserializationContext deserializationContext,
            LinkedListCache<IStreetEntity> streetCache,
            bool readStreets = true
        ) {
            if (ids == null) {
                throw new ArgumentNullException(nameof(ids));
            }
            if (deserializationContext == null) {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            if (streetCache == null) {
                throw new ArgumentNullException(nameof(streetCache));
            }
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    var dbConnection = connection.GetDbConnection();
                    // ReadByIds removes duplicate ids and queries in chunks, so any number of ids
                    // stays within the parameter limit per statement.
                    var customers = ReadByIds(ids, (condition, addParameters) =>
                        ReadCustomers(dbConnection, condition, addParameters, deserializationContext));
                    // Passing false skips the street lookups and leaves addresses without streets.
                    if (readStreets) {
                        SetAddressesStreets(dbConnection, customers, streetCache, deserializationContext);
                    }
                    return customers;
                }
            }
        }

        /// <summary>
        /// Reads the streets for the given ids in chunks of distinct ids; ids that are not stored
        /// are absent from the result. Both arguments must be non-null.
        /// </summary>
        internal IReadOnlyList<IStreetEntity> GetStreetsByIds(IReadOnlyCollection<Guid> ids, IDeserializationContext deserializationContext) {
            if (ids == null) {
                throw new ArgumentNullException(nameof(ids));
            }
            if (deserializationContext == null) {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    return ReadStreetsByIds(connection.GetDbConnection(), ids, deserializationContext);
                }
            }
        }

        /// <summary>
        /// Customers whose local revision is above fromRevisionExclusive and at most
        /// toRevisionInclusive.
        /// </summary>
        internal IReadOnlyList<ICustomerEntity> GetCustomersByLocalRevisionRange(int fromRevisionExclusive, int toRevisionInclusive, IDeserializationContext deserializationContext) {
            if (deserializationContext == null) {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    // The range condition uses alias c, which ReadCustomers gives the Customers
                    // table; from 10 to 15 selects revisions 11 through 15.
                    return ReadCustomers(connection.GetDbConnection(), LocalRevisionRangeCondition,
                        command => AddLocalRevisionRange(command, fromRevisionExclusive, toRevisionInclusive), deserializationContext);
                }
            }
        }

        /// <summary>
        /// Streets whose local revision is above fromRevisionExclusive and at most
        /// toRevisionInclusive; ReadStreets aliases its table c so the shared condition applies.
        /// </summary>
        internal IReadOnlyList<IStreetEntity> GetStreetsByLocalRevisionRange(int fromRevisionExclusive, int toRevisionInclusive, IDeserializationContext deserializationContext) {
            if (deserializationContext == null) {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    return ReadStreets(connection.GetDbConnection(), LocalRevisionRangeCondition,
                        command => AddLocalRevisionRange(command, fromRevisionExclusive, toRevisionInclusive), deserializationContext);
                }
            }
        }

        /// <summary>
        /// Ids of the given customers that are not stored, or are stored with an older revision.
        /// </summary>
        internal IReadOnlyCollection<Guid> GetNewCustomers(IEnumerable<Pair<Guid, CommonEntityRevision>> revisions) {
            // Delegates to GetNewOrNewer against the customers table.
            return GetNewOrNewer(CustomerHelpers.TableName, revisions);
        }

        /// <summary>
        /// Ids of the given streets that are not stored, or are stored with an older revision.
        /// </summary>
        internal IReadOnlyCollection<Guid> GetNewStreets(IEnumerable<Pair<Guid, CommonEntityRevision>> revisions) {
            // Delegates to GetNewOrNewer against the streets table.
            return GetNewOrNewer(StreetHelpers.TableName, revisions);
        }

        /// <summary>
        /// The given street ids that are not stored.
        /// </summary>
        internal IReadOnlyCollection<Guid> GetNewStreets(IReadOnlyCollection<Guid> ids) {
            if (ids == null) {
                throw new ArgumentNullException(nameof(ids));
            }
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    // Only the presence of a row is checked here; stored revisions are ignored.
                    // Duplicate ids in the input are returned once.
                    var stored = ReadRevisions(connection.GetDbConnection(), null, StreetHelpers.TableName, ids);
                    return ids.Where(id => !stored.ContainsKey(id)).Distinct(GuidComparer.Default).ToList();
                }
            }
        }

        /// <summary>
        /// Returns each given id that is not stored, or whose stored (Timestamp, TimestampId)
        /// compares lower than the given revision through CommonEntityRevision.CompareTo. An equal
        /// revision counts as not newer and is left out. Duplicate ids are returned once, in order
        /// of first appearance.
        /// </summary>
        private IReadOnlyCollection<Guid> GetNewOrNewer(string tableName, IEnumerable<Pair<Guid, CommonEntityRevision>> revisions) {
            if (revisions == null) {
                throw new ArgumentNullException(nameof(revisions));
            }
            // The sequence is materialized once because it is enumerated twice, for the id lookup
            // and for the filter.
            var remote = revisions.ToList();
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    var stored = ReadRevisions(connection.GetDbConnection(), null, tableName, remote.Select(x => x.First).ToList());
                    return remote
                        .Where(x => !stored.TryGetValue(x.First, out var local) || new CommonEntityRevision(local.Timestamp, local.TimestampId).CompareTo(x.Second) < 0)
                        .Select(x => x.First)
                        .Distinct(GuidComparer.Default)
                        .ToList();
                }
            }
        }

        /// <summary>
        /// A customer not stored yet is inserted with the next local revision; a stored one is
        /// overwritten only by a newer revision (CustomerHelpers.TryUpdate), and then its
        /// addresses, phones, e-mails and counteragent are written anew. Returns the customers
        /// written.
        /// </summary>
        private static IReadOnlyList<Customer> UpdateOrInsertCustomers(IReadOnlyList<Customer> customers, IDbTransaction transaction, ref int localRevision) {
            // Stored revisions are read through the same transaction, so rows written earlier in
            // it are visible.
            var stored = ReadRevisions(transaction.Connection, transaction, CustomerHelpers.TableName, customers.Select(c => c.Id).ToList());
            var written = new List<Customer>();
            // One command is reused for every statement; each use replaces its text and clears its
            // parameters first.
            using (var command = transaction.Connection.CreateCommand()) {
                command.Transaction = transaction;
                foreach (var customer in customers) {
                    if (stored.TryGetValue(customer.Id, out var revision)) {
                        // When TryUpdate declines, the customer is skipped entirely: its child
                        // rows stay untouched and it is not returned.
                        if (!CustomerHelpers.TryUpdate(customer, command, revision.Timestamp, revision.TimestampId, ref localRevision)) {
                            continue;
                        }
                        // An updated customer's addresses, phones, e-mails and counteragent are
                        // deleted before the new ones are inserted, so rows removed on the source
                        // side do not linger.
                        foreach (var table in new[] { CustomerAddressHelpers.TableName, CustomerPhoneHelpers.TableName, CustomerEmailHelpers.TableName, CustomerCounteragentHelpers.TableName }) {
                            command.CommandText = $"DELETE FROM [{table}] WHERE [CustomerId] = @CustomerId";
                            command.Parameters.Clear();
                            command.AddParameter("CustomerId", customer.Id);
                            command.ExecuteNonQueryChecked();
                        }
                    }
                    else {
                        // Pre-increment: a counter at 10 gives this customer 11 and leaves
                        // localRevision at 11.
                        customer.UpdateLocalRevision(++localRevision);
                        CustomerHelpers.Insert(customer, command);
                    }
                    // Null entries (see SaveInternal) are not written.
                    foreach (var address in customer.Addresses.Where(a => a != null)) {
                        CustomerAddressHelpers.Insert(address, customer.Id, command);
                    }
                    foreach (var phone in customer.Phones.Where(p => p != null)) {
                        CustomerPhoneHelpers.Insert(phone, customer.Id, command);
                    }
                    foreach (var email in customer.Emails.Where(e => e != null)) {
                        CustomerEmailHelpers.Insert(email, customer.Id, command);
                    }
                    if (customer.Counteragent != null) {
                        CustomerCounteragentHelpers.Insert(customer.Counteragent, customer.Id, command);
                    }
                    // Recording the written revision means a second entry with the same id later
                    // in the batch goes through TryUpdate against it instead of being inserted
                    // twice.
                    stored[customer.Id] = (customer.Timestamp, customer.TimestampId);
                    written.Add(customer);
                }
            }
            return written;
        }

        /// <summary>
        /// As UpdateOrInsertCustomers, for streets.
        /// </summary>
        private static IReadOnlyList<Street> UpdateOrInsertStreets(IReadOnlyCollection<Street> streets, IDbTransaction transaction, ref int localRevision) {
            // Same flow as UpdateOrInsertCustomers: the stored revisions are read in the
            // transaction, a stored street is written only when TryUpdate accepts it, a new one is
            // inserted with the next local revision, and the written streets are returned. Streets
            // have no child rows to rewrite.
            var stored = ReadRevisions(transaction.Connection, transaction, StreetHelpers.TableName, streets.Select(s => s.Id).ToList());
            var written = new List<Street>();
            using (var command = transaction.Connection.CreateCommand()) {
                command.Transaction = transaction;
                foreach (var street in streets) {
                    if (stored.TryGetValue(street.Id, out var revision)) {
                        if (!StreetHelpers.TryUpdate(street, command, revision.Timestamp, revision.TimestampId, ref localRevision)) {
                            continue;
                        }
                    }
                    else {
                        street.UpdateLocalRevision(++localRevision);
                        StreetHelpers.Insert(street, command);
                    }
                    // Same reason as for customers: a repeated id later in the batch is compared
                    // against this revision rather than inserted again.
                    stored[street.Id] = (street.Timestamp, street.TimestampId);
                    written.Add(street);
                }
            }
            return written;
        }

        /// <summary>
        /// Shared by the customer and street range reads; it refers to alias c, which both queries
        /// give their main table.
        /// </summary>
        private const string LocalRevisionRangeCondition = "c.[LocalRevision] > @FromRevision AND c.[LocalRevision] <= @ToRevision";

        private static void AddLocalRevisionRange(IDbCommand command, int fromRevisionExclusive, int toRevisionInclusive) {
            command.AddParameter("FromRevision", fromRevisionExclusive);
            command.AddParameter("ToRevision", toRevisionInclusive);
        }

        /// <summary>
        /// Runs read once per chunk of the distinct ids, with the condition "c.[Id] IN (...)" and
        /// its parameters.
        /// </summary>
        private static List<T> ReadByIds<T>(IReadOnlyCollection<Guid> ids, Func<string, Action<IDbCommand>, IReadOnlyList<T>> read) {
            // Duplicates are removed, then Buffer splits the ids into lists of at most
            // MaxIdsPerQuery; 1200 distinct ids give chunks of 500, 500 and 200 and three calls to
            // read. An empty collection never calls read and returns an empty list.
            var result = new List<T>(ids.Count);
            foreach (var chunk in ids.Distinct(GuidComparer.Default).Buffer(MaxIdsPerQuery)) {
                // Each chunk gets its own command, so parameter names restart at @Id0 and the last
                // one is @Id499 for a full chunk.
                var condition = "c.[Id] IN (" + string.Join(", ", chunk.Select((_, i) => "@Id" + i)) + ")";
                result.AddRange(read(condition, command => {
                    for (var i = 0; i < chunk.Count; ++i) {
                        command.AddParameter("Id" + i, chunk[i]);
                    }
                }));
            }
            return result;
        }

        /// <summary>
        /// Stored revisions (Timestamp, TimestampId) of the given ids in [Customers] or [Streets].
        /// </summary>
        private static Dictionary<Guid, (long Timestamp, Guid TimestampId)> ReadRevisions(IDbConnection connection, IDbTransaction transaction, string tableName, IReadOnlyCollection<Guid> ids) {
            // Each chunk runs in its own command, joined to the given transaction or to none when
            // null. The dictionary is returned mutable because the upsert methods record their new
            // revisions in it.
            var rows = ReadByIds(ids, (condition, addParameters) => {
                using (var command = connection.CreateCommand()) {
                    command.Transaction = transaction;
                    command.CommandText = $"SELECT c.[Id], c.[Timestamp], c.[TimestampId] FROM [{tableName}] c WHERE {condition}";
                    addParameters(command);
                    var timestamps = new List<Pair<Guid, (long Timestamp, Guid TimestampId)>>();
                    using (var reader = command.ExecuteReader()) {
                        while (reader.Read()) {
                            timestamps.Add(Tuples.Pair(reader.GetGuid(0), (reader.GetInt64(1), reader.GetGuid(2))));
                        }
                    }
                    return timestamps;
                }
            });
            return rows.ToDictionary(x => x.First, x => x.Second, GuidComparer.Default);
        }

        /// <summary>
        /// Streets for the given ids, read chunk by chunk through ReadStreets.
        /// </summary>
        private static IReadOnlyList<IStreetEntity> ReadStreetsByIds(IDbConnection connection, IReadOnlyCollection<Guid> ids, IDeserializationContext deserializationContext) {
            return ReadByIds(ids, (condition, addParameters) => ReadStreets(connection, condition, addParameters, deserializationContext));
        }

        /// <summary>
        /// Selects from [Streets] aliased c with the caller's condition and parameters. Column
        /// indices are prepared on the reader once before any row is read.
        /// </summary>
        private static IReadOnlyList<IStreetEntity> ReadStreets(IDbConnection connection, string condition, Action<IDbCommand> addParameters, IDeserializationContext deserializationContext) {
            using (var command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [Streets] c WHERE " + condition;
                addParameters(command);
                var streets = new List<IStreetEntity>();
                using (var reader = command.ExecuteReader()) {
                    StreetHelpers.EnsureColumnIndices(reader);
                    while (reader.Read()) {
                        streets.Add(StreetHelpers.Read(reader, deserializationContext));
                    }
                }
                return streets;
            }
        }

        /// <summary>
        /// Customers that match the condition on [Customers] c, each with its rows of [Addresses],
        /// [Phones], [Emails] and [Counteragents].
        /// </summary>
        private static IReadOnlyList<ICustomerEntity> ReadCustomers(IDbConnection connection, string condition, Action<IDbCommand> addParameters, IDeserializationContext deserializationContext) {
            // Reads the matching customer rows first; if none match, the four child tables are not
            // queried. Each child query repeats the same condition through a join on [Customers]
            // c, and addParameters is called again for every new command because parameters belong
            // to a command.
            var builders = new List<CustomerBuilder>();
            using (var command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [Customers] c WHERE " + condition;
                addParameters(command);
                using (var reader = command.ExecuteReader()) {
                    CustomerHelpers.EnsureColumnIndices(reader);
                    while (reader.Read()) {
                        builders.Add(CustomerHelpers.Read(reader, deserializationContext));
                    }
                }
            }
            if (builders.Count == 0) {
                return Array.Empty<ICustomerEntity>();
            }
            var addresses = ReadCustomersRows(connection, CustomerAddressHelpers.TableName, condition, addParameters, CustomerAddressHelpers.EnsureColumnIndices,
                record => Tuples.Pair(record.GetGuid(CustomerAddressHelpers.ColumnIndices.CustomerId), CustomerAddressHelpers.Read(record, deserializationContext)));
            var phones = ReadCustomersRows(connection, CustomerPhoneHelpers.TableName, condition, addParameters, CustomerPhoneHelpers.EnsureColumnIndices,
                record => Tuples.Pair(record.GetGuid(CustomerPhoneHelpers.ColumnIndices.CustomerId), CustomerPhoneHelpers.Read(record)));
            var emails = ReadCustomersRows(connection, CustomerEmailHelpers.TableName, condition, addParameters, CustomerEmailHelpers.EnsureColumnIndices,
                record => Tuples.Pair(record.GetGuid(CustomerEmailHelpers.ColumnIndices.CustomerId), CustomerEmailHelpers.Read(record)));
            var counteragents = ReadCustomersRows(connection, CustomerCounteragentHelpers.TableName, condition, addParameters, CustomerCounteragentHelpers.EnsureColumnIndices,
                record => Tuples.Pair(record.GetGuid(CustomerCounteragentHelpers.ColumnIndices.CustomerId), CustomerCounteragentHelpers.Read(record)));
            foreach (var builder in builders) {
                // Lookups return an empty sequence for a customer without rows in a child table.
                builder.SetAddresses(addresses[builder.Id]);
                builder.SetPhones(phones[builder.Id]);
                builder.SetEmails(emails[builder.Id]);
                // Only one counteragent is used: the first row read, or null when there is none.
                builder.Counteragent = counteragents[builder.Id].FirstOrDefault();
            }
            return builders.Select(builder => builder.ToCustomer()).ToList();
        }

        /// <summary>
        /// Reads the rows of one child table for the customers matching the condition and groups
        /// them by customer id. The inner join limits the rows to children of those customers.
        /// </summary>
        private static ILookup<Guid, T> ReadCustomersRows<T>(
            IDbConnection connection,
            string tableName,
            string condition,
            Action<IDbCommand> addParameters,
            Action<IDataRecord> ensureColumnIndices,
            Func<IDataRecord, Pair<Guid, T>> read
        ) {
            var rows = new List<Pair<Guid, T>>();
            using (var command = connection.CreateCommand()) {
                command.CommandText = $"SELECT t.* FROM [{tableName}] t INNER JOIN [Customers] c ON c.[Id] = t.[CustomerId] WHERE {condition}";
                addParameters(command);
                using (var reader = command.ExecuteReader()) {
                    ensureColumnIndices(reader);
                    while (reader.Read()) {
                        rows.Add(read(reader));
                    }
                }
            }
            return rows.ToLookup(x => x.First, x => x.Second, GuidComparer.Default);
        }

        /// <summary>
        /// Gives each address its street: distinct street ids are looked up in the cache first, the
        /// misses are read from the database and added to the cache. E.g. addresses on streets A, A
        /// and B with A cached give one query, for B. An address whose street is found in neither
        /// stays without a street.
        /// </summary>
        private static void SetAddressesStreets(IDbConnection connection, IReadOnlyList<ICustomerEntity> customers, LinkedListCache<IStreetEntity> streetCache, IDeserializationContext deserializationContext) {
            var addresses = customers.SelectMany(customer => customer.Addresses).ToList();
            if (addresses.Count == 0) {
                return;
            }
            var streets = streetCache.TryGet(addresses.Select(address => address.StreetId).Distinct(GuidComparer.Default).ToList(), out var notCachedIds);
            if (notCachedIds.Count > 0) {
                var readStreets = ReadStreetsByIds(connection, notCachedIds, deserializationContext);
                streetCache.AddOrUpdate(readStreets);
                streets.AddRange(readStreets);
            }
            var streetsById = streets.ToDictionary(street => street.Id, GuidComparer.Default);
            foreach (var address in addresses) {
                if (streetsById.TryGetValue(address.StreetId, out var street)) {
                    address.SetStreet(street);
                }
            }
        }

        /// <summary>
        /// Updates the sync state row for this agent and database id in its own transaction; when
        /// no row matches, nothing changes and the empty transaction is committed.
        /// </summary>
        internal void TryUpdateLocalRevision(
            Guid agentId,
            Guid databaseId,
            int maxRevision,
            int syncRevision
        ) {
            using (Sync.GetWriteLock())
            {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        using (var db = new CashServerDbManager(transaction)) {
                            try {
                                TryUpdateLocalRevision(db, agentId, databaseId, maxRevision, syncRevision);
                            }
                            catch (Exception e) {
                                transaction.Rollback();
                                Log.Error("Can't truncate table", e);
                                throw;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches on both agentId and databaseId, so a row for the agent under another database id
        /// is left as it is. SingleOrDefault throws when several rows match.
        /// </summary>
        private static void TryUpdateLocalRevision(
            DataConnection db,
            Guid agentId,
            Guid databaseId,
            int revision,
            int syncRevision
        ) {
            if (db == null) {
                throw new ArgumentNullException(nameof(db));
            }
            var localRevision = db.GetTable<SyncState>()
                                     .SingleOrDefault(x => x.AgentId == agentId && x.DatabaseId == databaseId);
            if (localRevision == null) {
                return;
            }
            localRevision.MaxRevision = revision;
            localRevision.SyncRevision = syncRevision;
            db.Update(localRevision);
        }

        /// <summary>
        /// Loads every relational server entity under the read lock.
        /// </summary>
        internal RelationalStoredServerEntitiesSet GetAllRelationalStoredEntities(IDeserializationContext deserializationContext) {
            using (Sync.GetReadLock())
            {
                using (var connection = GetConnection()) {
                    return ServerEntitiesDataAccessor.Load(connection.GetDbConnection(), deserializationContext);
                }
            }
        }

        #endregion

        /// <summary>
        /// Entities of a relational stored type are deleted through ServerEntitiesDataAccessor in a
        /// transaction; any other entity is deleted from the XML entity table by its id.
        /// </summary>
        internal void Delete(ServerEntity entity) {
            if (entity == null) {
                throw new ArgumentNullException(nameof(entity));
            }
            if (ServerEntitiesDataAccessor.IsRelationalStoredType(entity.GetType())) {
                using (Sync.GetWriteLock())
                {
                    using (var connection = GetConnection()) {
                        using (var transaction = connection.BeginTransaction()) {
                            try {
                                ServerEntitiesDataAccessor.Delete(transaction, entity);
                            }
                            catch {
                                transaction.Rollback();
                                throw;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
            else {
                Delete(entityItem => entityItem.Id == entity.Id);
            }
        }

        /// <summary>
        /// LinqToDB turns the expression into the WHERE clause of a single DELETE statement.
        /// </summary>
        private void Delete(Expression<Func<EntityItem, bool>> condition) {
            using (var db = GetEntitiesDataContext(AccessMode.ReadWrite)) {
                Log.Debug("Deleting events from db (long version)");
                db.Entities.Where(condition).Delete();
                Log.Debug("Finished deleting events from db");
            }
        }

        #region override BaseDataStorage

        /// <summary>
        /// Rebuilds the database file: optional backup, close pooled connections so the file can be
        /// removed, create a fresh database at the temporary path, migrate front entities and the
        /// upload queue into it, then delete the old file and move the temporary one into its
        /// place.
        /// </summary>
        protected override void RecreateDatabaseAndTryRestoreDatabaseData(bool backupOldDb) {
            Log.Debug("Started restoring DB");
            if (backupOldDb) {
                BackupDb();
            }
            ClosePooledConnections();
            var newDatabase = Path.Combine(StorageFolderPath, NewDbTemporaryFileName);
            // A new temporary database is created when the old file exists or no temporary file
            // exists; any old temporary file is deleted first. Only when the old file is gone and
            // a temporary file is present is that temporary file reused as it is.
            if (File.Exists(DatabaseFileFullPath) || !File.Exists(newDatabase)) {
                using (var connection = CreateConnection(newDatabase)) {
                    if (File.Exists(newDatabase)) {
                        File.Delete(newDatabase);
                    }
                    using (var db = GetDataContext(connection, AccessMode.ReadWrite)) {
                        db.RecreateDb();
                        Log.Debug($"Database file '{NewDbTemporaryFileName}' is created.");
                    }
                }
            }
            // Must run before the old file is deleted below, because it reads the data to migrate
            // from that file.
            MigrateData(newDatabase);
            if (File.Exists(DatabaseFileFullPath)) {
                File.Delete(DatabaseFileFullPath);
                Log.Debug($"Database file '{DatabaseFileFullPath}' is deleted.");
            }
            File.Move(newDatabase, DatabaseFileFullPath);
            Log.Debug($"Database file '{newDatabase}' is renamed to '{DatabaseFileFullPath}'.");
        }

        /// <summary>
        /// Reads the old database's front entities and upload queue, writes them into the new
        /// database, and only then deletes the file-based copies of both, so a failed save leaves
        /// those files in place.
        /// </summary>
        private void MigrateData(string newDatabase) {
            var oldData = TryReadDataToMigrate(DatabaseFileFullPath);
            var frontEntities = oldData.frontEntities;
            var uploadQueue = oldData.uploadQueue;
            SaveDataToMigrate(frontEntities, uploadQueue, newDatabase);
            FrontEntityFilesAccessor.Delete(
                frontEntities.Select(x => (x.Id, x.Type)),
                RootFolderName,
                Log
            );
            UpdateQueueFilesAccessor.Delete(
                HomePathHelper.HomePath,
                Log
            );
        }

        /// <summary>
        /// Each data set is chosen on its own: from its table when the old file exists and the
        /// table does too, otherwise from the files on disk. E.g. an old database without the
        /// upload queue table gives front entities from the table and the queue from files. Errors
        /// are logged and rethrown.
        /// </summary>
        private (IReadOnlyCollection<FrontEntityItem> frontEntities, IReadOnlyCollection<UploadQueueItem> uploadQueue) TryReadDataToMigrate(string dbPath) {
            if (dbPath == null) {
                throw new ArgumentNullException(nameof(dbPath));
            }
            Log.Debug("Reading data to migrate...");
            IReadOnlyCollection<FrontEntityItem> frontEntiti = null;
            IReadOnlyCollection<UploadQueueItem> uploadQueue = null;
            try {
                if (File.Exists(dbPath)) {
                    using (var connection = CreateConnection(dbPath)) {
                        using (var db = GetDataContext(connection, AccessMode.ReadOnly)) {
                            db.LogDatabaseInformation();
                            if (db.EntityTableExists(DataTableNames.FrontEntities)) {
                                frontEntiti = db.GetTable<FrontEntityItem>().ToList();
                            }
                            if (db.EntityTableExists(DataTableNames.UploadQueue)) {
                                uploadQueue = db.GetTable<UploadQueueItem>().ToList();
                            }
                        }
                    }
                }
                if (frontEntiti == null) {
                    frontEntiti = FrontEntityFilesAccessor.Load(RootFolderName, Log).Select(x => new FrontEntityItem {
                        Id = x.id,
                        Type = x.type,
                        Xml = x.xml
                    }).ToList();
                }
                if (uploadQueue == null) {
                    uploadQueue = UpdateQueueFilesAccessor.Load(HomePathHelper.HomePath, Log).Select(x => new UploadQueueItem {
                        Id = x.id,
                        Index = x.index,
                        IsDeleted = x.isDeleted,
                        Type = x.type,
                        Xml = x.xml
                    }).ToList();
                }
                return (frontEntiti.ToList(), uploadQueue.ToList());
            } catch (Exception ex) {
                Log.Error("Can't read data to migrate", ex);
                throw;
            }
        }

        /// <summary>
        /// Does nothing when both collections are empty. Otherwise it logs the id and type of every
        /// item, then bulk-copies front entities and upload queue into the new database in one
        /// transaction.
        /// </summary>
        private void SaveDataToMigrate(IReadOnlyCollection<FrontEntityItem> frontEntities, IReadOnlyCollection<UploadQueueItem> uploadQueue, string newDatabase) {
            if (frontEntities == null) {
                throw new ArgumentNullException(nameof(frontEntities));
            }
            if (uploadQueue == null) {
                throw new ArgumentNullException(nameof(uploadQueue));
            }
            if (frontEntities.IsEmpty() && uploadQueue.IsEmpty()) {
                Log.Debug("Nothing to migrate");
                return;
            }
            var log = new System.Text.StringBuilder()
                .AppendLine($"Saving {frontEntities.Count} front entities:")
                .AppendJoin(Environment.NewLine, frontEntities.Select(entity => string.Format("id={0}, type={1}", entity.Id, entity.Type)))
                .AppendLine()
                .AppendLine($"Saving {uploadQueue.Count} upload queue items:") 
                .AppendJoin(Environment.NewLine, uploadQueue.Select(i => string.Format("id={0}, type={1}", i.Id, i.Type)));
            Log.Debug(log.ToString());
            using (var connection = CreateConnection(newDatabase)) {
                // The connection is opened only when it is still closed, because BeginTransaction
                // needs an open connection.
                if (connection.State == ConnectionState.Closed) {
                    connection.Open();
                }
                using (var transaction = connection.BeginTransaction()) {
                    using (var db = GetEntitiesDataContext(transaction, AccessMode.ReadWrite)) {
                        try {
                            db.BulkCopyWa(frontEntities);
                            db.BulkCopyWa(uploadQueue);
                            transaction.Commit();
                            Log.Debug("Front entities and upload queue are saved to database.");
                        } catch (Exception ex) {
                            Log.Error("Can't save front entities and upload queue to database", ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Обновить xml-представление front-энтитей (только на мастере).
        /// При возникновении ошибки - откат транзакции.
        /// </summary>
        /// <param name="updatedFrontEntites">Front-энтити для обновления</param>
        /// <param name="deletedFrontEntityIds">Front-энтити для удаления</param>
        internal void UpgradeEntities(
            IReadOnlyCollection<FrontEntityItem> updatedFrontEntites,
            IReadOnlyCollection<Guid> deletedFrontEntityIds
        ) {
            if (updatedFrontEntites == null) {
                throw new ArgumentNullException(nameof(updatedFrontEntites));
            }
            if (deletedFrontEntityIds == null) {
                throw new ArgumentNullException(nameof(deletedFrontEntityIds));
            }
            using (Sync.GetWriteLock())
            {
                using (var connection = GetConnection()) {
                    using (var transaction = connection.BeginTransaction()) {
                        try {
                            // The upsert is skipped when there is nothing to write or delete,
                            // since the private UpdateOrInsertFrontEntities throws on two empty
                            // inputs.
                            if (updatedFrontEntites.Any() || deletedFrontEntityIds.Any()) {
                                UpdateOrInsertFrontEntities(
                                    updatedFrontEntites,
                                    deletedFrontEntityIds,
                                    transaction
                                );
                            }
                            if (updatedFrontEntites.Any()) {
                                Log.Debug(new System.Text.StringBuilder()
                                    .AppendLine("Upgraded front entities are saved:")
                                    .AppendJoin(Environment.NewLine, updatedFrontEntites.Select(entity => string.Format("id={0}, type={1}", entity.Id, entity.Type)))
                                    .ToString());
                            }
                            
                            // Runs on every upgrade, after the upgraded items are written: it
                            // clears the server entity tables and removes rows of front entity
                            // types that cannot be upgraded, so an upgraded item of such a type is
                            // removed again in the same transaction.
                            DeleteNonUpgradableEntities(transaction);
                            transaction.Commit();
                        }
                        catch (Exception) {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One column to add: its name, its table and its SQL type text. All three are required;
        /// the constructor throws on any null.
        /// </summary>
        private struct SqlColumnInfo {
            #region Properties

            public string Name { get; }
            public string Table { get; }
            public string Type { get; }

            #endregion

            #region Constructors
            public SqlColumnInfo(string name, string table, string type) {
                if (name == null) {
                    throw new ArgumentNullException(nameof(name));
                }
                if (table == null) {
                    throw new ArgumentNullException(nameof(table));
                }
                if (type == null) {
                    throw new ArgumentNullException(nameof(type));
                }
                Name = name;
                Table = table;
                Type = type;
            }

            #endregion
        }

        /// <summary>
        /// Under the write lock, on its own connection to DatabaseFileFullPath, adds each listed
        /// column that the table does not have yet, so repeated calls change nothing. The column
        /// name is bracketed in the ALTER TABLE statement, while the table name and type are
        /// inserted as given.
        /// </summary>
        private void InsertColumnInDb(IReadOnlyCollection<SqlColumnInfo> sqlColumnInfos) {
            if (sqlColumnInfos == null) {
                throw new ArgumentNullException(nameof(sqlColumnInfos));
            }

            using (Sync.GetWriteLock()) {
                using (var connection = CreateConnection(DatabaseFileFullPath)) {
                    using (var esDataContext = GetDataContext(connection, AccessMode.ReadWrite)) {
                        foreach (var sqlColumnInfo in sqlColumnInfos) {
                            if (!esDataContext.EntityTableColumnExists(
                                sqlColumnInfo.Table,
                                sqlColumnInfo.Name)
                            ) {
                                esDataContext.Execute(
                                    "ALTER TABLE "
                                        + sqlColumnInfo.Table
                                        + " ADD COLUMN ["
                                        + sqlColumnInfo.Name
                                        + "] "
                                        + sqlColumnInfo.Type
                                );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes and deletes front entity items inside the caller's transaction; committing or
        /// rolling back is left to the caller. All arguments must be non-null and at least one
        /// collection non-empty, otherwise it throws.
        /// </summary>
        private void UpdateOrInsertFrontEntities(
            IReadOnlyCollection<FrontEntityItem> frontEntityItems,
            IReadOnlyCollection<Guid> deletedEntityItemIds,
            IDbTransaction transaction
        ) {
            if (frontEntityItems == null) {
                throw new ArgumentNullException(nameof(frontEntityItems));
            }
            if (deletedEntityItemIds == null) {
                throw new ArgumentNullException(nameof(deletedEntityItemIds));
            }
            if (transaction == null) {
                throw new ArgumentNullException(nameof(transaction));
            }
            if (frontEntityItems.IsEmpty() && deletedEntityItemIds.IsEmpty()) {
                throw new InvalidOperationException(
                    $"Both {nameof(frontEntityItems)} and {nameof(deletedEntityItemIds)} are empty."
                );
            }
            try {
                FrontEntityItemHelpers.UpdateOrInsertAndDelete(
                    frontEntityItems,
                    deletedEntityItemIds,
                    transaction
                );
            } catch (Exception ex) {
                Log.Error("Can't truncate table", ex);
                throw;
            }
        }

        /// <summary>
        /// Serializes each entity to XML without a declaration or indentation and stores it with
        /// its id and its type's full name, the name GetType resolves when the item is read back.
        /// Empty input throws. ToArray runs the serialization immediately, and a failure logs the
        /// type and id before rethrowing.
        /// </summary>
        private static IReadOnlyCollection<FrontEntityItem> ConvertFrontEntities(
            IReadOnlyCollection<FrontEntity> frontEntities
        ) {
            if (frontEntities == null) {
                throw new ArgumentNullException(nameof(frontEntities));
            }
            if (!frontEntities.Any()) {
                throw new InvalidOperationException("frontEntities is empty");
            }
            return frontEntities.Select(e => {
                try
                {
                    return new FrontEntityItem(
                        e.Id,
                        e.GetType().FullName,
                        Serializer.GetXmlText(e, SerializationFormatSettings.WithoutXmlDeclarationAndIndentation)
                    );
                }
                catch (Exception ex)
                {
                    Log.Error($"Entity type: {e.GetType().FullName}, Id: {e.Id}", ex);
                    throw;
                }
            }).ToArray();
        }

        private static Type GetType(string xmlItemType) {
            // Stored type names are full names without an assembly: they are looked up in the assembly
            // that holds the front entities, and resolution throws if the type is not found.
            return typeof(FrontEntity).Assembly.GetType(xmlItemType, throwOnError: true);
        }

        #endregion

        internal sealed partial class LinkedListCache<T> where T : ICommonEntity {

            #region Methods

            /// <summary>
            /// A hit moves the entity to the front as most recently used; a miss returns
            /// default(T).
            /// </summary>
            public T TryGet(Guid id) {
                lock (syncObj) {
                    return TryGetEntity(id);
                }
            }

            /// <summary>
            /// Returns the cached entities and, through notFoundIds, every requested id that
            /// missed, in request order and repeated if requested twice. Every hit is moved to the
            /// front. An empty request returns at once without taking the lock.
            /// </summary>
            public List<T> TryGet(IReadOnlyCollection<Guid> ids, out List<Guid> notFoundIds) {
                if (ids == null) {
                    throw new ArgumentNullException(nameof(ids));
                }
                notFoundIds = new List<Guid>();
                if (ids.IsEmpty()) {
                    return new List<T>();
                }
                lock (syncObj) {
                    var foundEntities = new List<T>();
                    foreach (var id in ids) {
                        var entity = TryGetEntity(id);
                        if (entity != null) {
                            foundEntities.Add(entity);
                        } else {
                            notFoundIds.Add(id);
                        }
                    }

                    return foundEntities;
                }
            }

            /// <summary>
            /// Caches one entity per id and no more than limit of them, so a batch larger than the
            /// cache cannot evict itself while being added. Each goes to the front in turn, so the
            /// last one added ends up most recent.
            /// </summary>
            public void AddOrUpdate(IReadOnlyCollection<T> entities) {
                if (entities == null) {
                    throw new ArgumentNullException(nameof(entities));
                }
                lock (syncObj) {
                    var entitiesToCache = entities.Distinct(e => e.Id).Take(limit);
                    foreach (var entity in entitiesToCache) {
                        AddOrUpdate(entity);
                    }
                }
            }

            /// <summary>
            /// A null entity throws before the lock is taken.
            /// </summary>
            public void AddOrUpdate(T entity) {
                if (entity == null) {
                    throw new ArgumentNullException(nameof(entity));
                }
                lock (syncObj) {
                    // A cached entity is replaced and moved to the front; a new one goes to the
                    // front, and the least recently used one is dropped once limit is passed.
                    if (commonEntityIdWithNode.TryGetValue(entity.Id, out var node)) {
                        node.Value = entity;
                        Update(node);
                        return;
                    }
                    commonEntityIdWithNode[entity.Id] = commonEntities.AddFirst(entity);
                    // With limit 2 and the list holding B then A, adding C gives C then B, and A
                    // is removed from both the list and the map.
                    if (commonEntities.Count > limit) {
                        commonEntityIdWithNode.Remove(commonEntities.Last.Value.Id);
                        commonEntities.RemoveLast();
                    }
                }
            }

            /// <summary>
            /// Callers must already hold syncObj. A hit is moved to the front before it is
            /// returned.
            /// </summary>
            private T TryGetEntity(Guid id) {
                if (!commonEntityIdWithNode.TryGetValue(id, out var node)) {
                    return default(T);
                }
                Update(node);
                return node.Value;
            }

            /// <summary>
            /// The same node is unlinked and relinked at the front, so the dictionary entry
            /// pointing at it stays valid.
            /// </summary>
            private void Update(LinkedListNode<T> node) {
                if (node == null) {
                    throw new ArgumentNullException(nameof(node));
                }
                commonEntities.Remove(node);
                commonEntities.AddFirst(node);
            }

            #endregion

            #region Fields

            /// <summary>
            /// Guards the list and the map; every public method locks on it.
            /// </summary>
            private readonly object syncObj;

            /// <summary>
            /// Most recently used entity first, least recently used last; eviction takes the last
            /// node.
            /// </summary>
            private readonly LinkedList<T> commonEntities;

            /// <summary>
            /// Maps each cached id to its list node, so lookup and move-to-front need no search of
            /// the list.
            /// </summary>
            private readonly Dictionary<Guid, LinkedListNode<T>> commonEntityIdWithNode;

            /// <summary>
            /// Maximum number of entities kept; also caps how many a batch AddOrUpdate caches.
            /// </summary>
            private int limit;
            #endregion

            #region Constructors
            /// <summary>
            /// Holds up to 1000 entities unless another limit is given; ids are compared with
            /// GuidComparer.Default.
            /// </summary>
            public LinkedListCache(int limit = 1000) {
                this.limit = limit;
                syncObj = new object();
                commonEntities = new LinkedList<T>();
                commonEntityIdWithNode = new Dictionary<Guid, LinkedListNode<T>>(GuidComparer.Default);
            }

            #endregion
        }
    }
}
