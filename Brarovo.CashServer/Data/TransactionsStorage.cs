/*
 * Stores front-desk transaction events in a SQLite file kept in the Transactions subfolder.
 * SaveEvents writes a batch inside one database transaction: it updates rows whose Id already
 * exists and inserts the rest. SelectEventsList reads rows through a read-only context, filtered
 * by concrete type or by event codes. DeleteObjectsByCase removes rows with a raw SQL condition
 * and then shrinks the file. CheckDbVersion runs when the environment is prepared and decides
 * whether the database must be recreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.LinqToDB;
using Brarovo.Framework.Common.XmlSerialization;
using LinqToDB;
using LinqToDB.Data;

namespace Brarovo.CashServer.Data
{
    public sealed class TransactionsStorage : BaseDataStorage<TransactionsDataContext>
    {
        /// <summary>
        /// Used only by the raw SQL in DeleteObjectsByCase, so it must match the mapped table name
        /// of FrontDataTransaction.
        /// </summary>
        private const string TableName = "FrontDataTransaction";

        /// <summary>
        /// Compiled function for performance purposes
        /// </summary>
        private static readonly Func<TransactionsDataContext, Guid, bool> HasOldValue =
            CompiledQuery.Compile<TransactionsDataContext, Guid, bool>(
                (ctx, id) => ctx.Entities.Any(e => e.Id == id));

        /// <summary>
        /// Compiled function for performance purposes
        /// </summary>
        private static readonly Func<TransactionsDataContext, Guid, FrontDataTransaction> GetOldValue =
            CompiledQuery.Compile<TransactionsDataContext, Guid, FrontDataTransaction>(
                (ctx, id) => ctx.Entities.First(e => e.Id == id));

        /// <summary>
        /// Skips PrepareEnvironment, so no version check or recreation happens for instances built
        /// this way.
        /// </summary>
        internal TransactionsStorage(string storageRootPath) : base(storageRootPath)
        { }

        /// <summary>
        /// PrepareEnvironment receives verifyDatabase and is the path that leads to CheckDbVersion.
        /// </summary>
        public TransactionsStorage(string storageRootPath, bool verifyDatabase)
            : base(storageRootPath)
        {
            PrepareEnvironment(verifyDatabase);
        }

        protected override string SubFolderName
        {
            get
            {
                return "Transactions";
            }
        }

        protected override string DbName
        {
            get
            {
                return "transactions";
            }
        }

        #region Get Last

        /// <summary>
        /// Returns null when no row has the event's Id. The lookup takes two queries, Any and then
        /// First, and both run on the caller's context, so they see rows written earlier in the
        /// same transaction.
        /// </summary>
        private static FrontDataTransaction TryGetOldValue(FrontDataTransaction brarovoEvent, DataConnection dataContext)
        {
            return !HasOldValue((TransactionsDataContext)dataContext, brarovoEvent.Id) ?
                null :
                GetOldValue((TransactionsDataContext)dataContext, brarovoEvent.Id);
        }

        #endregion

        #region Save

        /// <summary>
        /// Batch upsert keyed by Id. The whole sequence is one transaction, so one failing entity
        /// discards every earlier insert and update in the batch.
        /// </summary>
        public void SaveEvents(IEnumerable<FrontDataTransaction> entities)
        {
            using (var connection = GetConnection())
            using (var transaction = connection.BeginTransaction())
            using (var dataContext = GetDataContext(transaction, AccessMode.ReadWrite))
            {
                try
                {
                    foreach (var entity in entities)
                    {
                        var old = TryGetOldValue(entity, dataContext);
                        if (old != null)
                        {
                            // For an existing row, the stored EventCode is kept rather than the
                            // incoming one, before the two objects are merged.
                            entity.EventCode = old.EventCode;
                            Serializer.ShallowCopy(entity, old);
                            dataContext.Update(entity);
                        }
                        else
                        {
                            dataContext.Insert(entity);
                        }
                    }

                    Log.Debug("Submiting transactions to db");
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    // After the rollback, the error and every entity's id and type are logged,
                    // then the original exception is rethrown to the caller.
                    transaction.Rollback();
                    Log.Error("Can't save entities to database", e);
                    var builder = new System.Text.StringBuilder();
                    entities.ForEach(entity => builder.AppendFormat("id={0}, type={1}", entity.Id, entity.GetType().FullName));
                    Log.Error(builder.ToString());
                    throw;
                }
            }
        }

        #endregion

        /// <summary>
        /// Has three outcomes. If the version check passes, nothing changes. If it fails, the
        /// transaction table is probed for rows and the result goes to
        /// RecreateDatabaseAndTryRestoreDatabaseData; for example, an outdated but empty table
        /// passes false. If opening or probing throws, for instance because the table is missing,
        /// recreation is forced with true.
        /// </summary>
        protected override void CheckDbVersion()
        {
            bool isTablesExist;
            try
            {
                using (var connection = CreateConnection(DatabaseFileFullPath))
                using (var dataContext = GetDataContext(connection, AccessMode.ReadOnly))
                {
                    if (dataContext.IsDbUpToDate())
                    {
                        return;
                    }

                    // Any() tests whether rows exist, not whether the table is present. A missing
                    // table throws here and lands in the catch below.
                    isTablesExist = dataContext.GetTable<FrontDataTransaction>().Any();
                }
            }
            catch (Exception e)
            {
                Log.Warn(String.Empty, e);
                RecreateDatabaseAndTryRestoreDatabaseData(true);
                return;
            }

            RecreateDatabaseAndTryRestoreDatabaseData(isTablesExist);
        }

        /// <summary>
        /// Opens its own connection via GetConnection and passes the storage's shared Sync object,
        /// so the access mode decides how it coordinates with other contexts.
        /// </summary>
        public TransactionsDataContext GetDataContext(AccessMode mode) => new(GetConnection(), Sync, mode, DbLog);
        protected override TransactionsDataContext GetDataContext(System.Data.Common.DbConnection connection, AccessMode mode)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return new(connection, Sync, mode, DbLog);
        }

        /// <summary>
        /// Binds the context to an open transaction, which SaveEvents needs so that lookups and
        /// writes share one transaction.
        /// </summary>
        public TransactionsDataContext GetDataContext(System.Data.Common.DbTransaction transaction, AccessMode mode)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            return new(transaction, Sync, mode, DbLog);
        }

        #region Select

        /// <summary>
        /// Returns all rows of type T that match the optional condition, with null meaning no
        /// filter. The query is built lazily, so database errors only surface at ToList, where they
        /// are logged and rethrown.
        /// </summary>
        public List<T> SelectEventsList<T>(Expression<Func<T, bool>> condition = null)
            where T : Services.Data.IFrontDataTransaction
        {
            Log.Debug("Waiting to load events");
            using (var dataContext = GetDataContext(AccessMode.ReadOnly))
            {
                Log.Debug("Loading events from db");

                IQueryable<T> query;
                // Abstract types cannot be materialised by OfType. OrderPaymentTransaction is the
                // only abstract type accepted, and any other abstract T throws ArgumentException.
                if (typeof(T).IsAbstract)
                {
                    // NOTE: This is a feature that makes it possible to retrieve all OrderPaymentTransaction objects from DB irrespective of their subtype.
                    if (typeof(T) == typeof(OrderPaymentTransaction))
                    {
                        // NOTE: When retrieving OrderPaymentTransaction objects, it's possible to tell which subtype the object must be deserialized to by the value of EventCode field.
                        var validEventCodes = new List<String> {
                                    "COT", "COPPT", "COPPCT", "CODT",
                                    "CardOT", "NOPPT", "NOPPCT", "NODT",
                                    "VouchOT", "VouchPPT", "VouchPCT",
                                    "CredOT", "CredPPT", "CredPCT"
                                };
                        // Rows are selected by EventCode membership in the list above, and Cast<T>
                        // relies on each such row mapping to a subtype of OrderPaymentTransaction.
                        query = dataContext.GetTable<FrontDataTransaction>().Where(e => validEventCodes.Contains(e.EventCode)).Cast<T>();
                    }
                    else
                    {
                        throw new ArgumentException("Transaction of abstract type \"" + typeof(T) + "\" cannot be retreived from database.");
                    }
                }
                else
                {
                    // Concrete T is selected through the mapping's type filter on the shared
                    // FrontDataTransaction table.
                    query = dataContext.GetTable<FrontDataTransaction>().OfType<T>();
                }
                if (condition != null)
                {
                    // The caller's predicate is composed into the same query, so it is translated
                    // to SQL rather than applied in memory.
                    query = query.Where(condition);
                }

                try
                {
                    var result = query.ToList();
                    Log.Debug("Fisnished loading events from db");
                    return result;
                }
                catch (Exception e)
                {
                    Log.Error("Error while selecting", e);
                    throw;
                }
            }
        }

        /// <summary>
        /// The argument is appended verbatim after the table name. The caller must therefore supply
        /// the leading space and the WHERE keyword, for example " where X" gives "delete from
        /// FrontDataTransaction where X".
        /// </summary>
        public void DeleteObjectsByCase(string where)
        {
            Log.Debug("Wait to delete");
            Log.Debug("Before deleting objects from db" + where);
            using (var dataContext = GetDataContext(AccessMode.ReadWrite))
            {
                Log.Debug("Deleting objects from db" + where);
                try
                {
                    // The inner catch logs the failed condition and rethrows, which skips
                    // ShrinkDb. The outer catch then logs again and swallows the error, so this
                    // method never reports failure to its caller.
                    try
                    {
                        dataContext.Execute("delete from " + TableName + where);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Can't delete entities from table " + TableName + " by condition:" + where, e);
                        throw;
                    }

                    ShrinkDb();
                }
                catch (Exception e)
                {
                    Log.Error("Failed to delete objects from db", e);
                }
                finally
                {
                    Log.Debug("Finished deleting objects from db");
                }
            }
        }

        #endregion
    }
}
