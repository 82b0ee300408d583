/*
 * Maintains a SQLite full-text index of customers and streets that follows the common entity
 * store, and answers customer, phone, card, address and street lookups against it. Init hands
 * start-up to a dedicated background thread. That thread opens or rebuilds the index database,
 * loads the entity-id-to-rowid maps, subscribes to store changes and then catches up from the last
 * stored sync revision; every later change set is queued behind that work on the same thread. Each
 * indexing batch deletes and reinserts rows in one transaction together with its sync revision,
 * and only after commit updates the rowid maps and the in-memory revision. Searches build FTS
 * MATCH expressions or plain SQL filters, read matching ids over a pooled connection and resolve
 * them to entities through the store. A reader-writer lock orders the work: start-up and Dispose
 * take the write lock, while indexing batches and the searches that lock take the read lock, so
 * those searches wait until start-up has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using LinqToDB;
using LinqToDB.DataProvider.SQLite;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Common;
using IxteMex.Common.Core;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Search;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.SQLite;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Search;
using Address = Brarovo.CashServer.Services.Data.Address;
using DBVersion = Brarovo.CashServer.Data.DBVersion;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class SearchService: ServiceBase, ISearchService, IInitable
    {
        private IConfigService configService;
        private IMainThreadDispatcher mainThreadDispatcher;
        private IEntitiesManager entitiesManager;

        /// <summary>
        /// Used in two ways: as a window of local revisions during initial catch-up, and as a cap
        /// on entity count when an incremental change set is split.
        /// </summary>
        private const int MaxIndexingEntitiesCount = 1000;

        private const string ConnectionStringFormat = "Data Source={0}; Version=3; " +
                                                      "Busy_Timeout=5000; " +          // Wait for write transactions up to 5s
                                                      "Journal Mode=WAL;";             // WAL is way faster than standart rollback journals
        private const string SubFolderName = "Search";
        private const string DbName = "search.db";

        /// <summary>
        /// Set on the indexing thread before the connection pool is created, because
        /// CreateConnection reads it for every new pooled connection.
        /// </summary>
        private string storagePath;
        /// <summary>
        /// Highest LocalRevision whose rows are committed to the index. It is written on the
        /// indexing thread only after a commit, and SkipOutdatedEntities compares incoming entities
        /// against it.
        /// </summary>
        private volatile int currentSyncRevision;
        /// <summary>
        /// Write lock for start-up and Dispose; read lock for each indexing batch and for searches,
        /// so searches run alongside indexing but never during start-up or after disposal.
        /// </summary>
        private readonly ReaderWriterLockSlim lockSlim;
        private readonly EventLoopScheduler backgroundIndexing;
        private DbConnectionPool<SQLiteConnection, SQLiteTransaction, SQLiteCommand> connectionPool;
        private IDisposable subscription;
        /// <summary>
        /// Set only under the write lock. Readers check it after taking the read lock, except the
        /// wait loop in InitialUpdateSearchIndex, which polls it without a lock.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// With 10 attempts this gives at most 30 seconds of sleep on the indexing thread before
        /// catch-up gives up waiting.
        /// </summary>
        private static readonly TimeSpan WaitForDataInterval = TimeSpan.FromSeconds(3);
        private const int MaxWaitForDataAttempts = 10;

        /// <summary>
        /// Cached so that HasCustomers can answer without a lock or a query; it is refreshed at
        /// start-up and after each committed customer batch.
        /// </summary>
        private volatile bool hasCustomers;
        /// <summary>
        /// Maps entity Id to the SQLite rowid of its index row. CreateCustomerSearch and
        /// CreateStreetSearch read it to tell already-indexed entities from new ones, and
        /// UpdateExistingRowIds keeps it in step after each commit.
        /// </summary>
        private Dictionary<Guid, long> existingCustomerRowIds;
        private Dictionary<Guid, long> existingStreetRowIds;

        public SearchService(IConfigService configService, IMainThreadDispatcher mainThreadDispatcher, IEntitiesManager entitiesManager, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.configService = configService;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.entitiesManager = entitiesManager;

            lockSlim = new ReaderWriterLockSlim();
            // All indexing runs on this one thread in the order it was scheduled, so batches never
            // write concurrently and need only the read lock.
            backgroundIndexing = new EventLoopScheduler(x => new Thread(x) { Name = "BackgroundIndexing" });
        }

        public void Init()
        {
            // Init blocks only until the background thread holds the write lock, not until
            // indexing ends. Any locked search started after Init returns therefore waits on that
            // lock and never sees a null connection pool or null rowid maps.
            using (var initializationStarted = new ManualResetEventSlim(false))
            {
                // Запустить фоновую индексацию
                Scheduler.Schedule(backgroundIndexing, () =>
                {
                    // Database setup and the subscription happen under the write lock. Catch-up
                    // indexing runs after the lock is released and takes the read lock per batch,
                    // so searches can run between catch-up batches.
                    using (lockSlim.GetWriteLock())
                    {
                        if (disposed)
                            return;

                        // Signalled after the write lock is taken, so by the time Init returns the
                        // lock is already held against searches.
                        initializationStarted.Set();

                        // Инициализация БД поиска
                        var searchFolder = Path.Combine(HomePathHelper.EntitiesStoragePath, SubFolderName);
                        // CreateDirectory does nothing if the folder already exists, so this is
                        // safe on every start.
                        Directory.CreateDirectory(searchFolder);

                        storagePath = Path.Combine(searchFolder, DbName);

                        // The pool calls CreateConnection for each new connection; pooled
                        // connections are handed back when the using block ends.
                        connectionPool = new DbConnectionPool<SQLiteConnection, SQLiteTransaction, SQLiteCommand>("SQLite", CreateConnection, Log);
                        using (var pooledConnection = connectionPool.GetConnection())
                        using (var db = new SQLiteDbManager(pooledConnection.GetDbConnection()))
                        {
                            // Проверить версию БД
                            db.CreateTable<DBVersion>();

                            // Any version row other than the current version means the stored
                            // schema must be rebuilt.
                            var shouldRecreate = db.GetTable<DBVersion>().Any(x => x.Id != DBVersion.CurrentVersion);

                            // Создать таблицу настроек, если ее не существует
                            db.CreateTable<SearchSyncState>();

                            // Проверить, на чьей БД база
                            var shouldReindex = db.GetTable<SearchSyncState>().Any(x => x.DatabaseId != entitiesManager.CommonEntities.DatabaseId);

                            // A changed schema version or an index built for another database
                            // leads to dropping all four tables. The sync state goes too, so
                            // GetSyncRevision writes revision 0 below and the whole store is
                            // indexed again.
                            if (shouldRecreate || shouldReindex)
                            {
                                db.DropTable<SearchCustomer>();
                                db.DropTable<SearchStreet>();
                                db.DropTable<SearchSyncState>();
                                db.DropTable<DBVersion>();
                            }

                            // After a drop these create empty tables; otherwise the existing
                            // tables are kept.
                            db.CreateTable<SearchCustomer>(true);
                            db.CreateTable<SearchStreet>(true);
                            db.CreateTable<SearchSyncState>();
                            db.CreateTable<DBVersion>();

                            // After a rebuild the version table is empty, and a brand new database
                            // has no row either; both cases get exactly one current-version row.
                            if (shouldRecreate || !db.GetTable<DBVersion>().Any())
                                db.Insert(new DBVersion { Id = DBVersion.CurrentVersion });

                            // Catch-up starts from this revision, so an index that survives a
                            // restart only receives revisions it has not yet stored.
                            currentSyncRevision = GetSyncRevision(db);

                            // Every stored row has a rowid, so Value does not fail here; these
                            // maps are then kept up to date in memory instead of being queried
                            // again.
                            existingCustomerRowIds = db.GetTable<SearchCustomer>().Select(x => new {x.Id, x.RowId}).ToDictionary(x => x.Id, x => x.RowId.Value, GuidComparer.Default);
                            existingStreetRowIds = db.GetTable<SearchStreet>().Select(x => new {x.Id, x.RowId}).ToDictionary(x => x.Id, x => x.RowId.Value, GuidComparer.Default);
                        }
                        // Computed after the connection is released but still under the write
                        // lock, before any batch can change the map.
                        hasCustomers = existingCustomerRowIds.Any();

                        // Подписаться на обновления БД
                        subscription = entitiesManager.CommonEntities.Changes.Subscribe(entities =>
                        {
                            // The read lock is enough to see disposed consistently. Because
                            // Dispose holds the write lock while it sets the flag, no change set
                            // is scheduled after disposal. Scheduled change sets queue behind the
                            // catch-up work already running on the same thread.
                            using (lockSlim.GetReadLock())
                            {
                                if (disposed)
                                    return;
                                // Индексировать на бэкграунде
                                Scheduler.Schedule(backgroundIndexing, () => IncrementalUpdateSearchIndex(entities));
                            }
                        });
                    }

                    // Инициализировать данные, если они отсутствует либо неактуальны
                    InitialUpdateSearchIndex();
                });

                // Дождаться, пока инициализация дойдет до первой необходимости захвата блокировки
                initializationStarted.Wait();
            }
        }

        /// <summary>
        /// On Windows each pooled connection loads the FTS5 extension, as MATCH queries on the search
        /// tables need it. Elsewhere the system's SQLite that System.Data.SQLite.dll.config maps to
        /// has FTS5 built in.
        /// </summary>
        private SQLiteConnection CreateConnection()
        {
            // Busy_Timeout lets a writer wait for up to five seconds on a locked database, and WAL
            // lets readers keep going while a batch is being written.
            var connection = new SQLiteConnection(string.Format(ConnectionStringFormat, storagePath));
            connection.Open();
            // Extension loading has to be enabled on the connection before LoadExtension is
            // called.
            connection.EnableExtensions(true);
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                connection.LoadExtension("SQLite.Interop.dll", "sqlite3_fts5_init");
            return connection;
        }

        public void Dispose()
        {
            // Taking the write lock waits for any running search or indexing batch to release its
            // read lock before the subscription and the indexing thread are torn down.
            using (lockSlim.GetWriteLock())
            {
                if (disposed)
                    return;

                if (subscription != null)
                    subscription.Dispose();
                // Work still queued on the scheduler, such as pending change sets, is abandoned
                // when the event loop scheduler is disposed.
                backgroundIndexing.Dispose();

                disposed = true;
            }
        }

        /// <summary>
        /// Catches the index up from the stored sync revision to the store's current revision,
        /// reading revision windows in order.
        /// </summary>
        private void InitialUpdateSearchIndex()
        {
            // A local copy drives the loop; UpdateSearchIndex advances currentSyncRevision
            // separately and only when a window actually produced rows.
            var revision = currentSyncRevision;

            // Дождаться когда подтяжка до актуального состояния завершится
            if (revision == 0 && entitiesManager.CommonEntities.CurrentRevision == 0)
            {
                // Runs only when neither the index nor the store has any revision yet. It polls
                // the store every 3 seconds for up to 10 attempts and stops early as soon as the
                // store reports a revision or the service is disposed.
                var attempt = 0;
                for (; attempt < MaxWaitForDataAttempts; attempt++)
                {
                    if (disposed)
                        return;

                    if (entitiesManager.CommonEntities.CurrentRevision > 0)
                        break;

                    Thread.Sleep(WaitForDataInterval);
                }

                // Only a warning: the while loop below then does nothing, and later change sets
                // still reach the index through the subscription.
                if (entitiesManager.CommonEntities.CurrentRevision == 0)
                {
                    Log.Warn($"Search index data is still empty after {MaxWaitForDataAttempts} attempts ({MaxWaitForDataAttempts * WaitForDataInterval.TotalSeconds}s). " +
                             "Entities have not been synced from the main terminal yet. Search will not return results until data is synced and indexed.");
                }
            }

            // Данные ревизий не пересекаются, поэтому можно добавлять их независимо, в текущих транзакциях
            while (revision < entitiesManager.CommonEntities.CurrentRevision)
            {
                if (disposed)
                    return;

                // Windows are counted in revisions, not entities. For example, from revision 0
                // with CurrentRevision 2500 the calls get the ranges (0, 1000), (1000, 2000) and
                // (2000, 3000), and then 3000 ends the loop.
                var end = revision + MaxIndexingEntitiesCount;
                UpdateSearchIndex(entitiesManager.CommonEntities.GetEntitiesByLocalRevisionRange(revision, end));
                revision = end;
            }

            // Checks both maps after catch-up. A non-empty store that yields no indexable rows
            // still leaves the index empty and is only logged.
            if (!disposed && !existingCustomerRowIds.Any() && !existingStreetRowIds.Any())
            {
                Log.Warn("Search index is empty after initial indexing. " +
                         $"CurrentRevision={entitiesManager.CommonEntities.CurrentRevision}, SyncRevision={currentSyncRevision}. " +
                         "Search queries will return no results.");
            }
        }

        /// <summary>
        /// A change set can be larger than the cap. Each chunk gets its own transaction and sync
        /// revision, and chunks come in ascending revision order. If a chunk fails, the chunks
        /// before it stay committed and the exception stops the rest.
        /// </summary>
        private void IncrementalUpdateSearchIndex(CommonEntitiesSet entities)
        {
            // Данные могут быть большими, поэтому split
            foreach (var batch in SplitByLocalRevision(entities, MaxIndexingEntitiesCount))
                UpdateSearchIndex(batch);
        }

        private void UpdateSearchIndex(CommonEntitiesSet entities)
        {
            // Writers are already serialized by the single indexing thread. The read lock only
            // keeps Dispose out while a batch is written, and lets searches continue meanwhile.
            using (lockSlim.GetReadLock())
            {
                if (disposed)
                    return;

                // Entities at or below the stored revision are already indexed; this happens when
                // a change set overlaps revisions that catch-up has already written.
                entities = SkipOutdatedEntities(entities);

                // This early return also ensures the Max over LocalRevision below always has at
                // least one element.
                if (entities.Customers.IsEmpty() && entities.Streets.IsEmpty())
                    return;

                using (var pooledConnection = connectionPool.GetConnection())
                using (var manager = new SQLiteDbManager(pooledConnection.GetDbConnection()))
                {
                    var sw = Stopwatch.StartNew();

                    try
                    {
                        var personalDataProcessingSettings = configService.CorporatedProps.PersonalDataProcessingSettings;
                        // One date is used for both consent checks, so the two filters below
                        // cannot disagree across midnight.
                        var businessDate = DateTime.Today;

                        var conversionCache = CreateConversionCache(entities);

                        // Rows to remove are customers deleted in the store, plus customers whose
                        // consent status hides them, or whose consent data is incomplete while the
                        // transfer type is NOT_SEND. Only those that already have a rowid need
                        // deleting, so customers without a row are dropped by the last filter.
                        var deletedCustomers = entities.Customers.Where(x =>
                            {
                                if (x.IsDeleted)
                                    return true;
                                var consent = PersonalDataConsentExtension.DetermineConsentStatus(personalDataProcessingSettings.IsPdpConsentRequired, businessDate,
                                    PersonalDataExtensions.ToServerStatus(x.PersonalDataStatus), x.PersonalDataConsent,
                                    x.ConsentDateFrom, x.ConsentDateTo, x.ProcessingDateFrom, x.ProcessingDateTo);
                                return consent != null && (!consent.Visible ||
                                    consent.IncompleteConsentData && personalDataProcessingSettings.CustomerDataTransferType == CustomerDataTransferType.NOT_SEND);
                            })
                            .Select(x => CreateCustomerSearch(x, conversionCache))
                            .Where(x => x.RowId != null).ToArray();
                        // This predicate is the exact complement of the one above, so each
                        // customer in the batch lands in exactly one of the two lists. This list
                        // holds both new customers and already-indexed ones.
                        var updatedCustomers  = entities.Customers.Where(x =>
                            {
                                if (x.IsDeleted)
                                    return false;
                                var consent = PersonalDataConsentExtension.DetermineConsentStatus(personalDataProcessingSettings.IsPdpConsentRequired, businessDate,
                                    PersonalDataExtensions.ToServerStatus(x.PersonalDataStatus), x.PersonalDataConsent,
                                    x.ConsentDateFrom, x.ConsentDateTo, x.ProcessingDateFrom, x.ProcessingDateTo);
                                return consent == null || consent.Visible &&
                                    (!consent.IncompleteConsentData || personalDataProcessingSettings.CustomerDataTransferType != CustomerDataTransferType.NOT_SEND);
                            })
                            .Select(x => CreateCustomerSearch(x, conversionCache)).ToArray();
                        // Streets have no consent rules, so their split depends on IsDeleted
                        // alone.
                        var deletedStreets = entities.Streets.Where(x => x.IsDeleted).Select(CreateStreetSearch)
                            .Where(x => x.RowId != null).ToArray();
                        var updatedStreets = entities.Streets.Where(x => !x.IsDeleted).Select(CreateStreetSearch).ToArray();

                        // One transaction covers the deletes, the inserts and the sync state row,
                        // so the stored index and its stored revision always change together.
                        manager.BeginTransaction();

                        // Сначала удаляются все записи, а потом добавляются новые
                        foreach (var customer in deletedCustomers)
                            manager.Delete(customer);
                        foreach (var street in deletedStreets)
                            manager.Delete(street);

                        // Обновленные записи сначала удаляются UPSERT-подобным триком, а потом вставляются обратно
                        var removedCustomers = 0;
                        // Already-indexed rows of updated entities are removed first and then
                        // inserted again with fresh content. The returned counts split the log
                        // figures into replaced rows and new rows.
                        foreach (var customer in updatedCustomers.Where(x => x.RowId != null))
                            removedCustomers += manager.Delete(customer);
                        var removedStreets = 0;
                        foreach (var street in updatedStreets.Where(x => x.RowId != null))
                            removedStreets += manager.Delete(street);

                        // The returned id/rowid pairs of the inserted rows are later fed into the
                        // in-memory maps.
                        var customersToInsert = manager.InsertBySetParameters(updatedCustomers);
                        var streetsToInsert = manager.InsertBySetParameters(updatedStreets);
                        // For example, customers at revisions 501 and 503 and a street at 502 give
                        // 503 as the new sync revision.
                        var syncRevision = entities.Customers.Concat<ICommonEntity>(entities.Streets).Max(x => x.LocalRevision);

                        UpdateSyncRevision(entitiesManager.CommonEntities.DatabaseId, syncRevision, manager);
                        manager.CommitTransaction();

                        // The maps change only after a successful commit; if the transaction is
                        // rolled back they keep matching the stored rows.
                        hasCustomers = UpdateExistingRowIds(deletedCustomers, updatedCustomers, customersToInsert, existingCustomerRowIds);
                        UpdateExistingRowIds(deletedStreets, updatedStreets, streetsToInsert, existingStreetRowIds);
                        currentSyncRevision = syncRevision;

                        Log.DebugFormat($"Indexed {entities.Customers.Count} customers (-{deletedCustomers.Length} ={removedCustomers} +{updatedCustomers.Length - removedCustomers}), " +
                                        $"{entities.Streets.Count} streets (-{deletedStreets.Length} ={removedStreets} +{updatedStreets.Length - removedStreets}) up to rev {currentSyncRevision} within {sw.ElapsedMilliseconds} ms");
                    }
                    catch
                    {
                        // After a rollback the maps and currentSyncRevision are left untouched,
                        // and the exception leaves this method.
                        manager.RollbackTransaction();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only entities newer than the committed revision. For example, with revision 500
        /// committed and a batch spanning 480 to 520, only entities from 501 to 520 remain.
        /// </summary>
        private CommonEntitiesSet SkipOutdatedEntities(CommonEntitiesSet entities)
        {
            // Оптимизация
            if (entities.Customers.All(e => e.LocalRevision > currentSyncRevision) && entities.Streets.All(e => e.LocalRevision > currentSyncRevision))
                return entities;

            // Snapshots are taken with ToList because currentSyncRevision is volatile and is read
            // again for every element.
            var filteredCustomers = entities.Customers.Where(x => x.LocalRevision > currentSyncRevision).ToList();
            var filteredStreets = entities.Streets.Where(x => x.LocalRevision > currentSyncRevision).ToList();
            return new CommonEntitiesSet(filteredCustomers, filteredStreets);
        }

        /// <summary>
        /// Разделяет объекты <paramref name="entities"/> на порции следующим образом:
        /// 1. Каждая порция содержит не более <paramref name="chunkSize"/> элементов.
        /// 2. Номера локальных ревизий, соответствующих каждой порции, не пересекаются.
        /// 3. Объекты видов Customers и Streets распределены по порциям так, чтобы возрастание локальных ревизий внутри
        ///    каждого вида сохранялось.
        /// </summary>
        /// <param name="entities">Объекты для разделения</param>
        /// <param name="chunkSize">Максимальный размер порции</param>
        /// <returns>Порции в порядке нарастания локальных ревизий</returns>
        private static IEnumerable<CommonEntitiesSet> SplitByLocalRevision(CommonEntitiesSet entities, int chunkSize)
        {
            // Просто возвращает данные, если размер не больше допустимого
            if (entities.Customers.Count + entities.Streets.Count <= chunkSize)
            {
                // A set that already fits is returned as it came, unsorted; one transaction and
                // the maximum revision handle it without splitting.
                yield return entities;
                yield break;
            }

            // Sorting each kind and then merging by revision is what keeps the revision ranges of
            // the chunks from overlapping.
            var allCustomers = entities.Customers.OrderBy(entity => entity.LocalRevision).ToArray();
            var allStreets = entities.Streets.OrderBy(entity => entity.LocalRevision).ToArray();
            var customersIndex = 0;
            var streetsIndex = 0;

            // Example with chunk size 3, customer revisions 1, 4, 5 and street revisions 2, 3, 6.
            // The first chunk takes customer 1 and streets 2 and 3; the second takes customers 4
            // and 5 and then street 6 once the customers run out.
            while (customersIndex < allCustomers.Length || streetsIndex < allStreets.Length)
            {
                var customersCount = 0;
                var streetsCount = 0;
                {
                    var remainingCustomersCount = allCustomers.Length - customersIndex;
                    var remainingStreetsCount = allStreets.Length - streetsIndex;
                    // Each pass takes the next entity with the smaller revision until the chunk is
                    // full or both kinds are used up; on equal revisions the street is taken
                    // first.
                    while (customersCount + streetsCount < chunkSize &&
                           (customersCount < remainingCustomersCount || streetsCount < remainingStreetsCount))
                    {
                        // Выбираются объекты с меньшей ревизией для обработки
                        if (streetsCount == remainingStreetsCount)
                            customersCount++;
                        else if (customersCount == remainingCustomersCount)
                            streetsCount++;
                        else if (allCustomers[customersIndex + customersCount].LocalRevision <
                                 allStreets[streetsIndex + streetsCount].LocalRevision)
                            customersCount++;
                        else
                            streetsCount++;
                    }
                }

                // The segments are views over the sorted arrays; no elements are copied.
                var customers = new ArraySegment<ICustomerEntity>(allCustomers, customersIndex, customersCount);
                var streets = new ArraySegment<IStreetEntity>(allStreets, streetsIndex, streetsCount);

                yield return new CommonEntitiesSet(customers, streets);

                customersIndex += customersCount;
                streetsIndex += streetsCount;
            }
        }

        /// <summary>
        /// When the state table is empty, a row with revision 0 for the current database id is
        /// written, so the next start-up has a DatabaseId to compare against.
        /// </summary>
        private int GetSyncRevision(SQLiteDbManager db)
        {
            var state = db.GetTable<SearchSyncState>().FirstOrDefault();

            if (state != null)
                return state.SyncRevision;

            UpdateSyncRevision(entitiesManager.CommonEntities.DatabaseId, 0, db);
            return 0;
        }

        /// <summary>
        /// The fixed Id of 1 combined with InsertOrReplace keeps exactly one sync state row in the
        /// table.
        /// </summary>
        private static void UpdateSyncRevision(Guid databaseId, int revision, SQLiteDbManager db)
        {
            var settings = new SearchSyncState
            {
                Id = 1,
                DatabaseId = databaseId,
                SyncRevision = revision
            };

            db.InsertOrReplace(settings);
        }

        /// <summary>
        /// Used by SearchCustomers: it matches the FTS table, reads up to limit ids and resolves
        /// them through the supplied callback.
        /// </summary>
        private IReadOnlyCollection<TEntity> Search<TEntity, TSearchEntity>(
            string sourceQuery, Search.SearchQuery<TSearchEntity> searchQuery, Func<IReadOnlyCollection<Guid>, IReadOnlyCollection<TEntity>> getEntitiesByIds, int limit, string operationName)
            where TEntity : ICommonEntity
            where TSearchEntity : class, ISearchEntity
        {
            using (GetReadLock())
            {
                Guid[] ids;
                using (var pooledConnection = connectionPool.GetConnection())
                using (var db = new SQLiteDbManager(pooledConnection.GetDbConnection()))
                using (Profiler.Start(operationName, sourceQuery, false))
                {
                    var table = db.GetTable<TSearchEntity>();
                    IQueryable<TSearchEntity> query = table;
                    // A null query skips MATCH, so the whole table is read up to limit.
                    if (searchQuery != null)
                        query = Sql.Ext.SQLite().MatchTable(table, searchQuery.ToString());

                    // limit is passed to Take unchanged, including its default of -1.
                    ids = query.Take(limit).Select(x => x.Id).ToArray();
                }

                // Ids are resolved after the connection has gone back to the pool, but while the
                // read lock is still held.
                return getEntitiesByIds(ids);
            }
        }

        /// <summary>
        /// Turns free text into search tokens by splitting on spaces, cleaning each piece and
        /// dropping pieces that end up empty.
        /// </summary>
        private static IReadOnlyCollection<string> SplitQueryByTokens(string query)
        {
            // Distinct runs before cleaning, so "abc," and "abc" both produce "abc". A piece such
            // as "ab-5" becomes the single token "ab 5" with an inner space.
            return query.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Distinct().Select(LeaveOnlyLettersOrDigits).Where(x => !x.IsNullOrEmpty()).ToArray();
        }

        private static string LeaveOnlyLettersOrDigits(string s)
        {
            if (s == null)
                throw new ArgumentNullException(nameof(s));

            // Every character that is not a letter or digit becomes a space and only the ends are
            // trimmed. For example, "a-b,c" gives "a b c" and "--x--" gives "x".
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                sb.Append(char.IsLetterOrDigit(s[i]) ? s[i] : ' ');
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Guards every locked search: it refuses the main thread, then waits for the read lock,
        /// then checks disposal while holding that lock, so Dispose cannot slip in between the
        /// check and the query.
        /// </summary>
        private ReaderWriterLockSlimExtensions.ReadLock GetReadLock()
        {
            if (mainThreadDispatcher.CheckAccess())
                throw new InvalidOperationException("SearchService must not be executed in UI thread");
            var readLock = lockSlim.GetReadLock();
            if (disposed)
                throw new ObjectDisposedException(nameof(SearchService));
            return readLock;
        }

        /// <summary>
        /// Builds the index row for one customer, pulling street and city names for its addresses
        /// from the batch's street cache.
        /// </summary>
        private SearchCustomer CreateCustomerSearch(ICustomerEntity customer, IDictionary<Guid, IStreetEntity> streets)
        {
            // A rowid is present here only when this customer already has a row in the index.
            var rowId = existingCustomerRowIds.GetOrDefault(customer.Id);

            // A deleted customer gets a row object that carries only its RowId.
            if (customer.IsDeleted)
            {
                return new SearchCustomer
                {
                    RowId = rowId
                };
            }

            // IsCounteragent and IsCustomer are the columns that SearchCustomers filters on by
            // type; a record can have both flags set. IsCustomer needs a card number or at least
            // one phone.
            return new SearchCustomer
            {
                Id = customer.Id,
                RowId = rowId,
                InBlackList = customer.InBlackList,
                Name = customer.Name,
                Surname = customer.Surname,
                CardNumber = customer.CardNumber,
                PhoneForSubstringSearch = customer.Phones.Join(" ", x => FormatPhone(x.Number)),
                PhoneForExactMatch = customer.Phones.Join(" ", x => x.Number),
                Address = CreateAddressSearch(customer.Addresses, streets),
                Comment = customer.Comment,
                LinkedCounteragent = customer.LinkedCounteragent?.Name,
                CounteragentName = customer.Counteragent?.Name,
                CounteragentCode = customer.Counteragent?.Code,
                CounteragentAddress = customer.Counteragent?.Address,
                CounteragentAccountingReasonCode = customer.Counteragent?.AccountingReasonCode,
                CounteragentRecipientCode = customer.Counteragent?.RecipientCode,
                CounteragentPublicOrganizationProjectCode = customer.Counteragent?.PublicOrganizationProjectCode,
                CounteragentPublicOrganizationTenderCode = customer.Counteragent?.PublicOrganizationTenderCode,
                CounteragentFullAddress = CreateCountagentFullAddressSearch(customer.Counteragent),
                IsCounteragent = customer.Counteragent != null,
                IsCustomer = !customer.CardNumber.IsNullOrEmpty() || !customer.Phones.IsEmpty()
            };
        }

        /// <summary>
        /// Folds all addresses into one searchable string. An empty list gives an empty string, and
        /// a single address goes to the other overload.
        /// </summary>
        internal string CreateAddressSearch(IReadOnlyList<Address> addresses, IDictionary<Guid, IStreetEntity> streets)
        {
            if (addresses.Count == 0)
                return string.Empty;

            if (addresses.Count == 1)
                return CreateAddressSearch(addresses[0], streets);

            var builder = new StringBuilder();
            foreach (var address in addresses)
            {
                // Addresses on the predefined empty street carry free text in Line1 and Line2
                // instead of a street reference.
                if (address.StreetId == PredefinedGuids.EMPTY_STREET_ID.Id)
                    builder.AppendFormat("{0} {1} ", address.Line1, address.Line2);
                else
                {
                    // A street missing from the cache drops only that address from the text; the
                    // other addresses are still written.
                    if (!streets.TryGetValue(address.StreetId, out var street))
                    {
                        Log.WarnFormat("Street {0} is missing in the search index, address skipped", address.StreetId);
                        continue;
                    }
                    builder.AppendFormat("{0} {1} {2} {3} {4} {5} {6} ",
                        street.City.Name, street.Name, address.House, address.Building, address.Flat, address.Entrance, address.Index);
                }
            }

            // Null parts format as empty text. For example, city "X", street "Y" and house "5"
            // with the remaining parts empty give "X Y 5", because only the outer spaces are
            // trimmed away.
            return LeaveOnlyLettersOrDigits(builder.ToString());
        }

        internal string CreateAddressSearch(Address address, IDictionary<Guid, IStreetEntity> streets)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            // Free-text lines are joined and cleaned, so "12, Oak" and "Apt 3" give "12  Oak Apt
            // 3".
            if (address.StreetId == PredefinedGuids.EMPTY_STREET_ID.Id)
                return LeaveOnlyLettersOrDigits(string.Join(" ", address.Line1, address.Line2));

            if (!streets.TryGetValue(address.StreetId, out var street))
            {
                Log.WarnFormat("Street {0} is missing in the search index, address skipped", address.StreetId);
                return string.Empty;
            }

            // string.Join turns null parts into empty text, so the missing parts of an address
            // leave only extra inner spaces.
            return LeaveOnlyLettersOrDigits(
                string.Join(" ", street.City.Name, street.Name, address.House, address.Building, address.Flat, address.Entrance, address.Index));
        }

        /// <summary>
        /// A null counteragent formats to five spaces, which trim down to an empty string.
        /// </summary>
        private static string CreateCountagentFullAddressSearch(Counteragent counteragent)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0} {1} {2} {3} {4} {5}",
                counteragent?.FullAddressCountry,
                counteragent?.FullAddressRegion,
                counteragent?.FullAddressCity,
                counteragent?.FullAddressStreet,
                counteragent?.FullAddressHouse,
                counteragent?.FullAddressPostCode);
            return LeaveOnlyLettersOrDigits(builder.ToString());
        }

        /// <summary>
        /// Создает кеш преобразований сущностей из одной структуры в другую.
        /// </summary>
        /// <param name="entities">Сущности, из которых нужно создать кеш</param>
        /// <returns>Кеш с сущностями</returns>
        private IDictionary<Guid, IStreetEntity> CreateConversionCache(CommonEntitiesSet entities)
        {
            // Streets from the batch go in first, so street data changed in the same batch is used
            // in place of the store's copy.
            var result = entities.Streets.ToDictionary(street => street.Id, GuidComparer.Default);
            // Добавляются улицы из адресов, отсутствующие в кеше
            var addressStreets = entities.Customers.SelectMany(customer => customer.Addresses).Select(address => address.StreetId)
                .Where(streetId => !result.ContainsKey(streetId))
                .Distinct(GuidComparer.Default).ToList();
            // Only street ids that are missing from the batch are requested. Distinct keeps them
            // unique, so Add does not meet duplicate keys among them.
            foreach (var street in entitiesManager.CommonEntities.GetStreetsByIds(addressStreets))
                result.Add(street.Id, street);
            return result;
        }

        /// <summary>
        /// A null query becomes empty. This overload always searches in Prefix mode across all
        /// fields.
        /// </summary>
        public IReadOnlyCollection<ICustomerEntity> SearchCustomers(string query, int limit = -1, SearchCustomersType searchCustomersType = SearchCustomersType.All)
        {
            return SearchCustomers(query ?? string.Empty, SearchMode.Prefix, SearchCustomerFields.All, limit, searchCustomersType);
        }

        public IReadOnlyCollection<ICustomerEntity> SearchCustomersByPhone(string phone, int limit = -1)
        {
            return SearchCustomersByPhone(new[] { phone }, limit);
        }

        /// <summary>
        /// An empty phone list returns at once, without taking the lock or opening a connection.
        /// </summary>
        public IReadOnlyCollection<ICustomerEntity> SearchCustomersByPhone(IReadOnlyCollection<string> phones, int limit = -1, bool? inBlackList = null, params Guid[] excludeCustomerIds)
        {
            if (phones == null)
                throw new ArgumentNullException(nameof(phones));
            if (phones.IsEmpty())
                return Array.Empty<ICustomerEntity>();

            using (GetReadLock())
            {
                var propositions = new List<Search.SearchQuery<SearchCustomer>>();
                // Each phone is reduced to its digits and matched exactly in PhoneForExactMatch.
                // When normalizing under the current UI culture gives a different form, that form
                // is searched as well.
                foreach (var phone in phones.Select(x => x.LeaveOnlyDigits()))
                {
                    propositions.Add(SearchQuery.CreateQuery<SearchCustomer>(phone, false, nameof(SearchCustomer.PhoneForExactMatch)));
                    var tryNormalize = PhoneUtils.TryNormalize(phone, CultureInfo.CurrentUICulture.Name);
                    if (tryNormalize != phone)
                        propositions.Add(SearchQuery.CreateQuery<SearchCustomer>(tryNormalize, false, nameof(SearchCustomer.PhoneForExactMatch)));
                }

                // A customer matches if any of the phone variants matches.
                var query = SearchQuery.CreateOr(propositions);

                if (inBlackList.HasValue)
                {
                    var blackListQuery = SearchQuery.CreateQuery<SearchCustomer>(true, nameof(SearchCustomer.InBlackList));
                    query = SearchQuery.CreateAnd(new[] { blackListQuery, query });
                }

                Guid[] ids;
                using (var pooledConnection = connectionPool.GetConnection())
                using (var db = new SQLiteDbManager(pooledConnection.GetDbConnection()))
                using (Profiler.Start("SearchCustomersByPhone", null, true))
                {
                    var table = db.GetTable<SearchCustomer>();
                    var sqLiteTable = Sql.Ext.SQLite();
                    var matchExpression = sqLiteTable.MatchTable(table, query.ToString());

                    // Excluded ids are applied as an SQL condition on top of the MATCH result.
                    if (excludeCustomerIds != null && excludeCustomerIds.Length > 0)
                        matchExpression = matchExpression.Where(x => !excludeCustomerIds.Contains(x.Id));

                    // limit is passed to Take unchanged, as in Search.
                    ids = matchExpression.Take(limit).Select(x => x.Id).ToArray();
                }

                return entitiesManager.CommonEntities.GetCustomersByIds(ids, true);
            }
        }

        /// <summary>
        /// Returns the first customer whose indexed address text matches, or null when there are no
        /// addresses, no usable address strings or no match.
        /// </summary>
        public ICustomerEntity SearchCustomerByAddresses(IReadOnlyList<Address> addresses, IReadOnlyCollection<IStreetEntity> streets, bool? inBlackList = null, params Guid[] excludeCustomerIds)
        {
            if (addresses == null)
                throw new ArgumentNullException(nameof(addresses));
            if (addresses.IsEmpty())
                return null;

            using (GetReadLock())
            {
                // Each address becomes one token that may contain spaces. Addresses whose text
                // ends up empty, such as those on a street missing from the dictionary, are
                // dropped.
                var tokens = addresses.Select(a => CreateAddressSearch(a, streets.ToDictionary(k => k.Id, v => v)))
                    .Where(x => !x.IsNullOrEmpty()).ToList();
                if (tokens.Count == 0)
                    return null;

                // Equals mode restricted to the Address column: tokens with letters are ANDed and
                // all-digit tokens ORed, as GetSearchQuery combines them.
                var query = GetSearchQuery(tokens, SearchMode.Equals, SearchCustomerFields.Address);

                if (inBlackList.HasValue)
                {
                    var blackListQuery = SearchQuery.CreateQuery<SearchCustomer>(true, nameof(SearchCustomer.InBlackList));
                    query = SearchQuery.CreateAnd(new[] { blackListQuery, query });
                }

                Guid? resultId;
                using (var pooledConnection = connectionPool.GetConnection())
                using (var db = new SQLiteDbManager(pooledConnection.GetDbConnection()))
                using (Profiler.Start("SearchCustomerByAddresses", null, true))
                {
                    var table = db.GetTable<SearchCustomer>();
                    var sqLiteTable = Sql.Ext.SQLite();
                    var matchExpression = sqLiteTable.MatchTable(table, query.ToString());

                    if (excludeCustomerIds != null && excludeCustomerIds.Length > 0)
                        matchExpression = matchExpression.Where(x => !excludeCustomerIds.Contains(x.Id));

                    // Casting to Guid? makes FirstOrDefault return null rather than an empty Guid
                    // when nothing matches.
                    resultId = matchExpression.Take(1).Select(x => (Guid?)x.Id).FirstOrDefault();
                }

                return resultId.HasValue ? entitiesManager.CommonEntities.Get<ICustomerEntity>(resultId.Value) : null;
            }
        }

        /// <summary>
        /// Tokenizes the query, adds the type filter, and runs the result through Search, resolving
        /// customers through the store.
        /// </summary>
        public IReadOnlyCollection<ICustomerEntity> SearchCustomers(
            string query, SearchMode mode = SearchMode.PrefixAllAndPhoneContains, SearchCustomerFields fields = SearchCustomerFields.All, int limit = -1, SearchCustomersType searchCustomersType = SearchCustomersType.All)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            var queryTokens = SplitQueryByTokens(query);
            // A query made only of spaces or punctuation yields no tokens and no MATCH, so with
            // type All it returns the whole table up to limit.
            var queryObject = queryTokens.Count > 0 ? GetSearchQuery(queryTokens, mode, fields) : null;

            // Customers and Counteragents add a flag match that is ANDed with the text query or
            // used alone; All adds no condition.
            switch (searchCustomersType)
            {
                case SearchCustomersType.Customers:
                    var customerSearchQuery = SearchQuery.CreateQuery<SearchCustomer>(true, nameof(SearchCustomer.IsCustomer));
                    queryObject = queryObject != null ? SearchQuery.CreateAnd(new[] { customerSearchQuery, queryObject }) : customerSearchQuery;
                    break;
                case SearchCustomersType.Counteragents:
                    var counteragentSearchQuery = SearchQuery.CreateQuery<SearchCustomer>(true, nameof(SearchCustomer.IsCounteragent));
                    queryObject = queryObject != null ? SearchQuery.CreateAnd(new[] { counteragentSearchQuery, queryObject }) : counteragentSearchQuery;
                    break;
            }

            return Search(
                query,
                queryObject,
                ids => entitiesManager.CommonEntities.GetCustomersByIds(ids, true),
                limit,
                "Search.Customer");
        }

        /// <summary>
        /// Word tokens are ANDed and numeric tokens ORed, and the two groups are then ANDed. For
        /// example, "abc 12 34" becomes abc AND (12 OR 34). A token such as "12 34", which holds a
        /// space, counts as a word token.
        /// </summary>
        private static Search.SearchQuery<SearchCustomer> GetSearchQuery(IReadOnlyCollection<string> tokens, SearchMode mode, SearchCustomerFields fields)
        {
            // Выделить числовые токены
            var numericTokens = tokens.Where(x => x.All(char.IsDigit)).ToArray();

            // Разбить остальные токены на допустимые варианты
            var characterTokenPropositions = tokens.Except(numericTokens).ToArray()
                .Select(i => GetCharacterTokenProposition(i, mode, fields)).ToArray();

            // Except also removes duplicates among the word tokens.
            var numericTokenPropositions = numericTokens.Select(i => GetNumericTokenProposition(i, mode, fields)).ToArray();

            // Результат вычисляется как сумма по и символьным и числовым запросам
            var characterTokenQuery = characterTokenPropositions.Length > 1
                ? SearchQuery.CreateAnd(characterTokenPropositions)
                : characterTokenPropositions.SingleOrDefault();
            // A single proposition is used as it is, and an empty group gives null, which the
            // checks below handle.
            var numericTokenQuery = numericTokenPropositions.Length > 1
                ? SearchQuery.CreateOr(numericTokenPropositions)
                : numericTokenPropositions.SingleOrDefault();
            if (characterTokenQuery == null)
                return numericTokenQuery;
            if (numericTokenQuery == null)
                return characterTokenQuery;
            return SearchQuery.CreateAnd(new[] { characterTokenQuery, numericTokenQuery });
        }

        /// <summary>
        /// The whole token is searched across every selected column as one proposition.
        /// </summary>
        private static Search.SearchQuery<SearchCustomer> GetCharacterTokenProposition(string token, SearchMode mode, SearchCustomerFields fields)
        {
            var searchPropertyNames = GetSearchPropertyNames(fields);
            // Every mode except Equals matches word tokens by prefix.
            var useSuffix = mode != SearchMode.Equals;

            return SearchQuery.CreateQuery<SearchCustomer>(token, useSuffix, searchPropertyNames);
        }

        /// <summary>
        /// Builds an OR of a query on the general columns and the phone variants of the same
        /// digits.
        /// </summary>
        private static Search.SearchQuery<SearchCustomer> GetNumericTokenProposition(string token, SearchMode mode, SearchCustomerFields fields)
        {
            var searchPropertyNames = GetSearchPropertyNames(fields);
            // Any other mode, including Equals, matches numbers exactly.
            var usePrefix = mode == SearchMode.PrefixAllAndPhoneContains || mode == SearchMode.Prefix;

            var propositions = new List<Search.SearchQuery<SearchCustomer>>();
            // When only Phone is requested the general columns are skipped, because
            // GetSearchPropertyNames would return no column names for that case.
            if ((fields & ~SearchCustomerFields.Phone) != 0)
                propositions.Add(SearchQuery.CreateQuery<SearchCustomer>(token, usePrefix, searchPropertyNames));

            // Normalizing a partial number depends on the current UI culture and may return the
            // token unchanged.
            if (fields.HasFlag(SearchCustomerFields.Phone))
            {
                var normalized = PhoneUtils.TryNormalizeUncompletedPhone(token, CultureInfo.CurrentUICulture.Name);

                // Prefix and PrefixAllAndPhoneContains search the spaced-out phone column, so the digits can match
                // anywhere in the number. Exact mode matches whole numbers in the exact-match
                // column.
                if (usePrefix)
                {
                    // For example, "8912" becomes "8 9 1 2", the same spaced form that
                    // CreateCustomerSearch stores.
                    var phone = FormatPhone(token);
                    var normalizedPhone = FormatPhone(normalized);
                    propositions.Add(SearchQuery.CreateQuery<SearchCustomer>(phone, true, nameof(SearchCustomer.PhoneForSubstringSearch)));
                    if (normalizedPhone != phone)
                        propositions.Add(SearchQuery.CreateQuery<SearchCustomer>(normalizedPhone, true, nameof(SearchCustomer.PhoneForSubstringSearch)));
                }
                else
                {
                    // Exact mode compares whole numbers, so "8912" matches only a phone stored as
                    // exactly those digits.
                    propositions.Add(SearchQuery.CreateQuery<SearchCustomer>(token, false, nameof(SearchCustomer.PhoneForExactMatch)));
                    if (normalized != token)
                        propositions.Add(SearchQuery.CreateQuery<SearchCustomer>(normalized, false, nameof(SearchCustomer.PhoneForExactMatch)));
                }
            }

            // Any one proposition is enough for a match.
            return SearchQuery.CreateOr(propositions);
        }

        /// <summary>
        /// All maps to a fixed list of ten columns that leaves out the phone and flag columns;
        /// phones are reached only through GetNumericTokenProposition.
        /// </summary>
        private static string[] GetSearchPropertyNames(SearchCustomerFields fields)
        {
            if (fields == SearchCustomerFields.All)
                return new[]
                {
                    nameof(SearchCustomer.Name),
                    nameof(SearchCustomer.Surname),
                    nameof(SearchCustomer.CardNumber),
                    nameof(SearchCustomer.Address),
                    nameof(SearchCustomer.Comment),
                    nameof(SearchCustomer.LinkedCounteragent),
                    nameof(SearchCustomer.CounteragentName),
                    nameof(SearchCustomer.CounteragentCode),
                    nameof(SearchCustomer.CounteragentAddress),
                    nameof(SearchCustomer.CounteragentFullAddress)
                };

            // For any other combination, each set flag adds its own column.
            var result = new List<string>();
            if (fields.HasFlag(SearchCustomerFields.Name))
                result.Add(nameof(SearchCustomer.Name));
            if (fields.HasFlag(SearchCustomerFields.Surname))
                result.Add(nameof(SearchCustomer.Surname));
            if (fields.HasFlag(SearchCustomerFields.CardNumber))
                result.Add(nameof(SearchCustomer.CardNumber));
            if (fields.HasFlag(SearchCustomerFields.Address))
                result.Add(nameof(SearchCustomer.Address));
            if (fields.HasFlag(SearchCustomerFields.Comment))
                result.Add(nameof(SearchCustomer.Comment));
            if (fields.HasFlag(SearchCustomerFields.LinkedCounteragent))
                result.Add(nameof(SearchCustomer.LinkedCounteragent));
            if (fields.HasFlag(SearchCustomerFields.CounteragentName))
                result.Add(nameof(SearchCustomer.CounteragentName));
            if (fields.HasFlag(SearchCustomerFields.CounteragentCode))
                result.Add(nameof(SearchCustomer.CounteragentCode));
            if (fields.HasFlag(SearchCustomerFields.CounteragentAddress))
                result.Add(nameof(SearchCustomer.CounteragentAddress));
            if (fields.HasFlag(SearchCustomerFields.CounteragentFullAddress))
                result.Add(nameof(SearchCustomer.CounteragentFullAddress));
            return result.ToArray();
        }

        /// <summary>
        /// Plain SQL equality on the card number, with no MATCH. Rows with a null or empty card are
        /// excluded, and only the first hit is returned.
        /// </summary>
        public ICustomerEntity SearchCustomerByCardEqual(string cardNumber, bool? inBlackList = null, params Guid[] excludeCustomerIds)
        {
            using (GetReadLock())
            {
                Guid? result;
                using (var pooledConnection = connectionPool.GetConnection())
                using (var db = new SQLiteDbManager(pooledConnection.GetDbConnection()))
                using (Profiler.Start("SearchCustomerByCardEqual", null, true))
                {
                    result = GetSearchCustomersQuery(db, inBlackList, true, excludeCustomerIds)
                        .Where(x => x.CardNumber == cardNumber)
                        .Take(1)
                        .Select(x => (Guid?)x.Id)
                        .FirstOrDefault();
                }

                return result.HasValue ? entitiesManager.CommonEntities.Get<ICustomerEntity>(result.Value) : null;
            }
        }

        public IReadOnlyCollection<ICustomerEntity> SearchCustomersByCardMatch(string cardNumberOrTemplate, int limit = -1, bool? inBlackList = null, params Guid[] excludeCustomerIds)
        {
            using (GetReadLock())
            {
                // Shell-style wildcards become LIKE wildcards: "1234*" becomes "1234%" and "12?4"
                // becomes "12_4". A % or _ already in the input also acts as a wildcard, and a
                // null template throws NullReferenceException here.
                cardNumberOrTemplate = cardNumberOrTemplate.Replace("*", "%").Replace("?", "_");
                Guid[] ids;
                using (var pooledConnection = connectionPool.GetConnection())
                using (var db = new SQLiteDbManager(pooledConnection.GetDbConnection()))
                using (Profiler.Start("SearchCustomersByCardMatch", null, true))
                {
                    ids = GetSearchCustomersQuery(db, inBlackList, true, excludeCustomerIds)
                        .Where(x => Sql.Like(x.CardNumber, cardNumberOrTemplate))
                        .Take(limit)
                        .Select(x => x.Id)
                        .ToArray();
                }

                return entitiesManager.CommonEntities.GetCustomersByIds(ids, true);
            }
        }

        /// <summary>
        /// Lock-free: the value reflects the last committed batch, or the start-up load.
        /// </summary>
        public bool HasCustomers()
        {
            return hasCustomers;
        }

        /// <summary>
        /// Each argument adds its Where clause only when it is given, so calling with only db
        /// returns the whole table.
        /// </summary>
        private static IQueryable<SearchCustomer> GetSearchCustomersQuery(
            SQLiteDbManager db, bool? inBlackList = null, bool? withCard = null, params Guid[] excludeCustomerIds)
        {
            IQueryable<SearchCustomer> query = db.GetTable<SearchCustomer>();

            if (inBlackList.HasValue)
                query = query.Where(x => x.InBlackList == inBlackList);

            if (withCard.HasValue)
            {
                // Null and empty strings both count as having no card.
                query = withCard.Value ?
                    query.Where(x => x.CardNumber != null && x.CardNumber != "") :
                    query.Where(x => x.CardNumber == null || x.CardNumber == "");
            }

            if (excludeCustomerIds != null && excludeCustomerIds.Length > 0)
                query = query.Where(x => !excludeCustomerIds.Contains(x.Id));

            return query;
        }

        /// <summary>
        /// A digit-by-digit join with spaces, for example "8912" gives "8 9 1 2". It must stay the
        /// same for indexing and querying, or substring phone matches stop working.
        /// </summary>
        /// <summary>
        /// After commit: rows of deleted and updated entities leave the map, the inserted rows come
        /// in with their new rowids. Returns whether the map still holds any row.
        /// </summary>
        private static bool UpdateExistingRowIds<T>(IReadOnlyCollection<T> deleted, IReadOnlyCollection<T> updated,
            IReadOnlyCollection<Pair<Guid, long>> inserted, Dictionary<Guid, long> existingRowIds)
            where T : ISearchEntity
        {
            // Deleted rows carry only their RowId, so they are found in the map by value.
            var deletedRowIds = new HashSet<long>(deleted.Select(x => x.RowId.Value));
            // Keys are collected with ToList first, because removing entries from a dictionary
            // while enumerating it throws.
            foreach (var id in existingRowIds.Where(x => deletedRowIds.Contains(x.Value)).Select(x => x.Key).ToList())
                existingRowIds.Remove(id);
            // Updated entities lose their old rowid here; the rowid of the reinserted row arrives
            // through inserted. For a new entity the Remove does nothing.
            foreach (var entity in updated)
                existingRowIds.Remove(entity.Id);
            // The indexer adds the key or overwrites it, so re-adding an id that was just removed
            // is fine.
            foreach (var row in inserted)
                existingRowIds[row.First] = row.Second;
            return existingRowIds.Count > 0;
        }

        private static string FormatPhone(string phone)
        {
            // Null passes through as null; Join of char spaces out each character, including any
            // non-digit ones.
            return phone != null ? string.Join<char>(" ", phone) : null;
        }

        /// <summary>
        /// Results come from the external address search and are bound to the predefined empty
        /// street: the found street is the address line and the hint's title, its city the hint's
        /// subtitle. Entries without a distance sort last.
        /// </summary>
        IReadOnlyCollection<IAddress> ISearchService.SearchAddress(string query)
        {
            // A null query is searched as an empty string.
            query = query ?? string.Empty;
            var emptyStreet = new Street(PredefinedGuids.EMPTY_STREET_ID.Id, "----------");
            // A missing house becomes "-" and the other missing parts become empty strings.
            return ServiceProviderFactory.Extensions.GetExternalAddressSearch(query)
                .Select(x => new Brarovo.Data.Address(false, x.street, "", x.Item8.house ?? "-", x.Item8.housing ?? "", "", x.Item8.gateNumber ?? "", x.floor ?? "", "", x.Item8.extraPart ?? "", emptyStreet, null, "", "", x.street, x.city, null))
                .OrderBy(x => x.Distance ?? Int32.MaxValue)
                .ToList();
        }

        /// <summary>
        /// Returns the street only when the index holds exactly one street, and null when it holds
        /// none or several.
        /// </summary>
        public IStreetEntity GetSingleStreetOrNull()
        {
            using (var pooledConnection = connectionPool.GetConnection())
            using (var db = new SQLiteDbManager(pooledConnection.GetDbConnection()))
            {
                // Two rows are enough to tell exactly one street from several without counting the
                // whole table.
                var streets = db.GetTable<SearchStreet>().Take(2).ToList();
                if (streets.Count == 1)
                    return entitiesManager.CommonEntities.GetStreetsByIds(new[] {streets[0].Id}).FirstOrDefault();
                return null;
            }
        }

        public IReadOnlyCollection<IStreetEntity> SearchStreets(
            string query, IReadOnlyCollection<ICity> cities = null, SearchMode mode = SearchMode.PrefixAllAndPhoneContains, SearchStreetFields fields = SearchStreetFields.Name, int limit = -1)
        {
            // A null query is treated as empty.
            query = query ?? string.Empty;

            var queryTokens = SplitQueryByTokens(query);
            // A non-null city list builds a query even when there are no tokens, so streets can be
            // listed by city alone.
            var queryObject = queryTokens.Count > 0 || cities != null ? GetSearchQuery(queryTokens, mode, fields, cities) : null;

            // Resolves the found ids to street entities through the store.
            return SearchStreets(query, queryObject, entitiesManager.CommonEntities.GetStreetsByIds, limit, mode, fields);
        }

        /// <summary>
        /// Runs the FTS match and, in Equals mode, adds an exact comparison on the whole query.
        /// </summary>
        private IReadOnlyCollection<IStreetEntity> SearchStreets(
            string sourceQuery, Search.SearchQuery<SearchStreet> searchQuery, Func<IReadOnlyCollection<Guid>, IReadOnlyCollection<IStreetEntity>> getEntitiesByIds, int limit, SearchMode mode, SearchStreetFields fields)
        {
            using (GetReadLock())
            {
                Guid[] ids;
                using (var pooledConnection = connectionPool.GetConnection())
                using (var db = new SQLiteDbManager(pooledConnection.GetDbConnection()))
                using (Profiler.Start("Search.Street", sourceQuery, false))
                {
                    var table = db.GetTable<SearchStreet>();
                    IQueryable<SearchStreet> query = table;
                    if (searchQuery != null)
                        query = Sql.Ext.SQLite().MatchTable(table, searchQuery.ToString());

                    // The MATCH alone would accept partial word matches, so Equals mode adds an
                    // SQL equality on the whole trimmed query. It is lowercased because
                    // CreateStreetSearch stores lowercased values.
                    if (mode == SearchMode.Equals)
                    {
                        // For example, " Main St " becomes "main st" and matches only a street
                        // named exactly that.
                        sourceQuery = sourceQuery.Trim().ToLower();
                        if (fields == SearchStreetFields.Name)
                            query = query.Where(s => s.Name == sourceQuery);
                        else if (fields == SearchStreetFields.ExternalId)
                            query = query.Where(s => s.ExternalId != null && s.ExternalId == sourceQuery);
                        else if (fields == SearchStreetFields.NameOrExternalId)
                            query = query.Where(s => s.Name == sourceQuery || s.ExternalId != null && s.ExternalId == sourceQuery);
                    }

                    ids = query.Take(limit).Select(x => x.Id).ToArray();
                }

                return getEntitiesByIds(ids);
            }
        }

        /// <summary>
        /// Every token must match the selected columns, and when cities are given the street must
        /// also belong to one of them.
        /// </summary>
        private static Search.SearchQuery<SearchStreet> GetSearchQuery(IReadOnlyCollection<string> tokens, SearchMode mode, SearchStreetFields fields, IReadOnlyCollection<ICity> cities)
        {
            var searchProperties = GetSearchPropertyNames(fields);
            var useSuffix = mode != SearchMode.Equals;

            var parts = tokens.Select(token => SearchQuery.CreateQuery<SearchStreet>(
                token, useSuffix, searchProperties)).ToList();
            // City ids are written in "N" format, 32 hex digits without hyphens, the same form
            // that CreateStreetSearch stores in CityId.
            if (cities != null)
                parts.Add(SearchQuery.CreateOr(cities.Select(city => SearchQuery.CreateQuery<SearchStreet>(
                    city.Id.ToString("N"), false, nameof(SearchStreet.CityId))).ToList()));

            return SearchQuery.CreateAnd(parts.ToList());
        }

        private static string[] GetSearchPropertyNames(SearchStreetFields fields)
        {
            // This combination returns null instead of a column list; every other combination
            // lists one column per set flag.
            if (fields == SearchStreetFields.NameOrExternalId)
                return null;

            List<string> list = new List<string>();
            if (fields.HasFlag(SearchStreetFields.Name))
                list.Add(nameof(SearchStreet.Name));
            if (fields.HasFlag(SearchStreetFields.ExternalId))
                list.Add(nameof(SearchStreet.ExternalId));
            if (fields.HasFlag(SearchStreetFields.CityName))
                list.Add(nameof(SearchStreet.CityName));
            return list.ToArray();
        }

        private SearchStreet CreateStreetSearch(IStreetEntity street)
        {
            var rowId = existingStreetRowIds.GetOrDefault(street.Id);

            // A deleted street gets a row object that carries only its RowId.
            if (street.IsDeleted)
            {
                return new SearchStreet
                {
                    RowId = rowId
                };
            }

            // Name, ExternalId and city name are lowercased with the current culture, which the
            // exact comparisons in SearchStreets rely on. A null ExternalId stays null.
            return new SearchStreet
            {
                Id = street.Id,
                RowId = rowId,
                Name = street.Name.ToLower(),
                ExternalId = street.ExternalId?.ToLower(),
                CityName = street.City.Name.ToLower(),
                CityId = street.City.Id.ToString("N")
            };
        }
    }
}
