/*
 * Keeps the delivery exchange state in a local SQL Server Compact file: the ids of deliveries
 * still to update, per-entity server and converted front revisions, the single row of max known
 * revisions, and the delivery terminal id. The constructor builds one connection, then either
 * creates the database with a zero-revision row or opens the existing file, upgrading its format
 * and schema first. Every public method opens a short-lived LINQ to SQL context over that same
 * connection and disposes it before returning, so results are materialized inside the using block.
 * Dispose closes the shared connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlServerCe;
using System.Linq;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Delivery
{
    internal sealed class ExchangeStateStorage : IDisposable
    {
        /// <summary>
        /// Throws ArgumentNullException for a null path; otherwise the path goes into the
        /// connection string as is. All file setup happens here, so errors from opening, upgrading
        /// or creating the file surface from the constructor.
        /// </summary>
        public ExchangeStateStorage(string storagePath, Guid currentFrontDatabaseId)
        {
            if (storagePath == null)
                throw new ArgumentNullException(nameof(storagePath));

            var connStr = string.Format(ConnectionStringFormat, storagePath);
            connection = new SqlCeConnection(connStr);

            CreateDbIfNeed(currentFrontDatabaseId);
        }

        public IList<Guid> GetUnupdatedDeliveries()
        {
            using (var dc = GetDataContext())
            {
                // ToList runs the query before the context is disposed, and the caller gets a
                // read-only wrapper over that list.
                return dc.UnupdatedDeliveries.Select(d => d.DeliveryId).ToList().AsReadOnly();
            }
        }

        public void SaveUnupdatedDeliveries(IEnumerable<Guid> deliveries)
        {
            if (deliveries == null)
                throw new ArgumentNullException(nameof(deliveries));

            using (var dc = GetDataContext())
            {
                // ExecuteCommand deletes at once, before the inserts are submitted, so the saved
                // set replaces the previous one instead of extending it.
                dc.ExecuteCommand("delete from UnupdatedDeliveriesIds");

                dc.UnupdatedDeliveries.InsertAllOnSubmit(deliveries.Select(id => new UnupdatedDeliveryId { DeliveryId = id }));
                dc.SubmitChanges();
            }
        }

        public int GetServerEntityRevisionOrDefault(Guid entityId)
        {
            using (var dc = GetDataContext())
            {
                // Returns 0 for an entity with no stored revision; more than one matching row
                // would make SingleOrDefault throw.
                return dc.ServerEntitiesRevisions.Where(e => e.EntityId == entityId).Select(e => e.Revision).SingleOrDefault();
            }
        }

        public void AddOrUpdateServerEntitiesRevisions(IDictionary<Guid, int> serverRevisions)
        {
            if (serverRevisions == null)
                throw new ArgumentNullException(nameof(serverRevisions));

            using (var dc = GetDataContext())
            {
                // Each entry costs one lookup query. Rows that are found are changed through the
                // change tracker, missing ones are queued for insert, and the single SubmitChanges
                // below writes both. Example: {A:5} with A stored at 3 updates A to 5, while {B:2}
                // with no B row inserts B with 2.
                foreach (var serverRevision in serverRevisions)
                {
                    var serverEntityRevision = dc.ServerEntitiesRevisions.SingleOrDefault(r => r.EntityId == serverRevision.Key);

                    if (serverEntityRevision != null)
                    {
                        serverEntityRevision.Revision = serverRevision.Value;
                    }
                    else
                    {
                        dc.ServerEntitiesRevisions.InsertOnSubmit(new ServerEntityRevision
                        {
                            EntityId = serverRevision.Key,
                            Revision = serverRevision.Value
                        });
                    }
                }

                dc.SubmitChanges();
            }
        }

        public IMaxKnownRevisions GetMaxKnownRevisions()
        {
            using (var dc = GetDataContext())
            {
                // Single throws unless exactly one row exists; CreateDbIfNeed inserts that row
                // when it creates the file.
                return dc.MaxKnownRevisions.Single();
            }
        }

        public Guid? GetDeliveryTerminalId()
        {
            using (var dc = GetDataContext())
            {
                var deliveryTerminalInformation = dc.DeliveryTerminalInformation.SingleOrDefault();

                // Stays null until ClearDataFromStorage has stored a terminal id, because
                // UpgradeDbIfNeed only creates the empty table.
                return deliveryTerminalInformation?.DeliveryTerminalId;
            }
        }

        public IDictionary<Guid, int> GetLastConvertedFrontRevisions()
        {
            using (var dc = GetDataContext())
            {
                // Materialized into a dictionary while the context is still open, so the result
                // outlives it.
                return dc.LastConvertedFrontRevisions.ToDictionary(lcr => lcr.EntityId, lcr => lcr.Revision).AsReadOnly();
            }
        }

        public void SaveLastConvertedFrontRevisions(IDictionary<Guid, int> lastConvertedRevisions)
        {
            if (lastConvertedRevisions == null)
                throw new ArgumentNullException(nameof(lastConvertedRevisions));

            using (var dc = GetDataContext())
            {
                // Uses the same replace-all pattern as SaveUnupdatedDeliveries: the immediate
                // delete runs first, then the inserts are submitted.
                dc.ExecuteCommand("delete from LastConvertedFrontRevisions");

                dc.LastConvertedFrontRevisions.InsertAllOnSubmit(lastConvertedRevisions.Select(kv => new LastConvertedFrontRevision { EntityId = kv.Key, Revision = kv.Value }));
                dc.SubmitChanges();
            }
        }

        public void SaveMaxKnowRevisions(int maxServerKnownOrdersSyncRevision, int maxKnownServerRevision)
        {
            using (var dc = GetDataContext())
            {
                // A fresh instance always has Id 0, so Attach makes the context treat the stored
                // row as already loaded, without a query. The property changes after Attach become
                // an UPDATE of that row, and UpdateCheck.Never keeps original values out of its
                // WHERE clause. FrontDatabaseId is not touched here.
                var maxKnownRevisions = new MaxKnownRevisions();
                dc.MaxKnownRevisions.Attach(maxKnownRevisions);
                maxKnownRevisions.MaxServerKnownOrdersSyncRevision = maxServerKnownOrdersSyncRevision;
                maxKnownRevisions.MaxKnownServerRevision = maxKnownServerRevision;

                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Resets the exchange for a new terminal. The three per-entity tables are emptied
        /// immediately; then both revision counters are set to 0 and the terminal id is inserted or
        /// replaced, those two in one SubmitChanges. FrontDatabaseId is kept.
        /// </summary>
        public void ClearDataFromStorage(Guid newDeliveryTerminalId)
        {
            using (var dc = GetDataContext())
            {
                dc.ExecuteCommand("delete from LastConvertedFrontRevisions");
                dc.ExecuteCommand("delete from UnupdatedDeliveriesIds");
                dc.ExecuteCommand("delete from ServerEntitiesRevisions");

                // Single relies on the row that was inserted when the file was created.
                var maxKnownRevisions = dc.MaxKnownRevisions.Single();
                maxKnownRevisions.MaxServerKnownOrdersSyncRevision = 0;
                maxKnownRevisions.MaxKnownServerRevision = 0;

                var deliveryTerminalInformation = dc.DeliveryTerminalInformation.SingleOrDefault();
                if (deliveryTerminalInformation == null)
                {
                    dc.DeliveryTerminalInformation.InsertOnSubmit(new DeliveryTerminalInformation {DeliveryTerminalId = newDeliveryTerminalId});
                }
                else
                {
                    deliveryTerminalInformation.DeliveryTerminalId = newDeliveryTerminalId;
                }

                dc.SubmitChanges();
            }
        }

        private ExchangeStateDataContext GetDataContext()
        {
            return new ExchangeStateDataContext(connection);
        }

        private void InitMaxKnownRevisions(ExchangeStateDataContext dataContext, Guid currentFrontDatabaseId, int maxServerKnownOrdersSyncRevision, int maxKnownServerRevision)
        {
            if (dataContext == null)
                throw new ArgumentNullException(nameof(dataContext));

            // The transaction is begun on the context's connection, which must already be open;
            // CreateDbIfNeed opens it before calling here.
            DbTransaction transaction = dataContext.Connection.BeginTransaction();
            try
            {
                dataContext.Transaction = transaction;
                var knownRevisions = new MaxKnownRevisions
                {
                    MaxServerKnownOrdersSyncRevision = maxServerKnownOrdersSyncRevision,
                    MaxKnownServerRevision = maxKnownServerRevision,
                    FrontDatabaseId = currentFrontDatabaseId,
                };
                dataContext.MaxKnownRevisions.InsertOnSubmit(knownRevisions);

                // SubmitChanges uses the transaction set above. The commit then uses
                // CommitMode.Immediate, so the new row is flushed to the file at once rather than
                // waiting for the flush interval.
                dataContext.SubmitChanges();
                ((SqlCeTransaction)transaction).Commit(CommitMode.Immediate);
            }
            catch (Exception)
            {
                // On any failure the insert is rolled back and the exception rethrown, so
                // construction fails without leaving a half-written row.
                transaction.Rollback();
                throw;
            }
        }

        private void CreateDbIfNeed(Guid currentFrontDatabaseId)
        {
            using (var dc = GetDataContext())
            {
                if (dc.DatabaseExists())
                {
                    try
                    {
                        // This call throw exception if DB schema isn't compatible
                        connection.Open();
                    }
                    catch (SqlCeInvalidDatabaseFormatException)
                    {
                        // Upgrade and Open DB again
                        using (var engine = new SqlCeEngine(dc.Connection.ConnectionString))
                        {
                            engine.Upgrade();
                        }

                        connection.Open();
                    }

                    // Must run before the query below, which maps FrontDatabaseId and would fail
                    // on a file that lacks that column. The raw commands it issues need the
                    // connection opened above.
                    UpgradeDbIfNeed();

                    var maxKnownRevisions = dc.MaxKnownRevisions.Single();
                    // Example: when the column is first added, DEFAULT NewID() gives the row a
                    // random id. That id differs from the current one, so the orders sync revision
                    // drops to 0 once. MaxKnownServerRevision is kept either way.
                    var isSameFrontDatabase = currentFrontDatabaseId == maxKnownRevisions.FrontDatabaseId;
                    if (!isSameFrontDatabase)
                    {
                        maxKnownRevisions.MaxServerKnownOrdersSyncRevision = 0;
                        maxKnownRevisions.FrontDatabaseId = currentFrontDatabaseId;
                        dc.SubmitChanges();
                    }
                }
                else
                {
                    dc.CreateDatabase();
                    // Whether CreateDatabase leaves the shared connection open depends on the LINQ to
                    // SQL runtime; the transaction below needs it open.
                    if (connection.State != ConnectionState.Open)
                        connection.Open();
                    // Creates the single row with both revisions at 0 and the current front
                    // database id.
                    InitMaxKnownRevisions(dc, currentFrontDatabaseId, maxServerKnownOrdersSyncRevision: 0, maxKnownServerRevision: 0);
                }
            }
        }

        /// <summary>
        /// Brings older files up to the current mapping by adding the DeliveryTerminalInformation
        /// table and the FrontDatabaseId column when they are missing. Most names come from nameof,
        /// so they must keep matching the mapped properties, whose Column attributes give no
        /// explicit names.
        /// </summary>
        private void UpgradeDbIfNeed()
        {
            if (!TableExist(nameof(DeliveryTerminalInformation)))
            {
                ExecuteQuery("CREATE TABLE {0} ({1} INT PRIMARY KEY NOT NULL, {2} UNIQUEIDENTIFIER NOT NULL)",
                    "DeliveryTerminalInformation",
                    nameof(DeliveryTerminalInformation.Id),
                    nameof(DeliveryTerminalInformation.DeliveryTerminalId));
            }

            if (!ColumnExist(nameof(MaxKnownRevisions), nameof(MaxKnownRevisions.FrontDatabaseId)))
            {
                // A NOT NULL column can only be added to a table that already holds its row when
                // it has a default, and NewID() fills that row.
                ExecuteQuery("ALTER TABLE {0} ADD COLUMN [{1}] UNIQUEIDENTIFIER DEFAULT NewID() NOT NULL", 
                    nameof(MaxKnownRevisions), nameof(MaxKnownRevisions.FrontDatabaseId));
            }
        }

        /// <summary>
        /// Counts matching rows in information_schema and treats any count above 0 as present. The
        /// name is sent as a command parameter, with null passed as DBNull.
        /// </summary>
        private bool TableExist(string tableName)
        {
            using (var cmd = new SqlCeCommand())
            {
                cmd.Connection = (SqlCeConnection)connection;
                cmd.CommandText = "SELECT COUNT(*) FROM information_schema.tables WHERE table_name = @tableName";
                cmd.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);

                var result = Convert.ToInt32(cmd.ExecuteScalar());
                return result > 0;
            }
        }

        /// <summary>
        /// Same check as TableExist, but both the table name and the column name must match.
        /// </summary>
        private bool ColumnExist(string tableName, string columnName)
        {
            using (var cmd = new SqlCeCommand())
            {
                cmd.Connection = (SqlCeConnection)connection;
                cmd.CommandText = "SELECT COUNT(*) FROM information_schema.columns WHERE table_name = @tableName and column_name = @columnName";
                cmd.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@columnName", (object)columnName ?? DBNull.Value);

                var result = Convert.ToInt32(cmd.ExecuteScalar());
                return result > 0;
            }
        }

        /// <summary>
        /// Table and column names cannot be command parameters, so they are formatted into the
        /// text; callers pass only literals or nameof values. A call with no arguments gives an
        /// empty array, not null, so string.Format still runs and literal braces in the query would
        /// need doubling.
        /// </summary>
        private void ExecuteQuery(string query, params string[] parametrs)
        {
            using (var cmd = new SqlCeCommand())
            {
                cmd.Connection = (SqlCeConnection)connection;
                cmd.CommandText = parametrs == null ? query : string.Format(query, parametrs);
                cmd.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        /// <summary>
        /// Sets Shared Read file mode, a 2048 MB size cap, a 300000 ms (five-minute) lock timeout
        /// and a one-second flush interval. The storage path replaces {0}.
        /// </summary>
        private const string ConnectionStringFormat = "Persist Security Info = False; Data Source = {0}; File Mode = 'Shared Read'; Max Database Size = 2048; SSCE:Default Lock Timeout=300000; Flush interval = 1";

        /// <summary>
        /// Shared by every context and raw command; it is opened during construction and disposed
        /// only by Dispose.
        /// </summary>
        private readonly IDbConnection connection;

        /// <summary>
        /// Each property returns the table for one mapped entity type, and these are the tables
        /// CreateDatabase builds for a new file.
        /// </summary>
        private sealed class ExchangeStateDataContext : DataContext
        {
            public ExchangeStateDataContext(IDbConnection dbConnection) : base(dbConnection)
            {
            }

            public Table<MaxKnownRevisions> MaxKnownRevisions => GetTable<MaxKnownRevisions>();

            public Table<LastConvertedFrontRevision> LastConvertedFrontRevisions => GetTable<LastConvertedFrontRevision>();

            public Table<UnupdatedDeliveryId> UnupdatedDeliveries => GetTable<UnupdatedDeliveryId>();

            public Table<ServerEntityRevision> ServerEntitiesRevisions => GetTable<ServerEntityRevision>();

            public Table<DeliveryTerminalInformation> DeliveryTerminalInformation => GetTable<DeliveryTerminalInformation>(); 
        }
    }
}
