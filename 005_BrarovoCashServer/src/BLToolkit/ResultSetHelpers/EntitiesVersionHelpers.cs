/*
 * Persists EntitiesVersion records in SQL Server Compact, converting rows to EntitiesVersion
 * objects and back with TableDirect result sets keyed by a Guid Id on the primary-key index. Each
 * public entry point opens its result set and calls EnsureColumnIndices before Read, Insert or
 * Update, since those look up ordinals in a static cache filled once from the first result set
 * opened. Reads run outside any transaction. Writes go through UpdateOrInsertAndDelete, which
 * upserts the supplied entities and then deletes the supplied ids inside the caller's transaction
 * on one updatable result set. Each row carries several revision counters, two optional dates and
 * a server instance id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class EntitiesVersionHelpers
    {
        public const string TableName = "EntitiesVersion";

        public const string PkIndexName = "PK_EntitiesVersion";

        /// <summary>
        /// Static ordinals shared by every call in the process, populated lazily and never reset
        /// afterwards.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Guard used by Read, Insert and Update: without a prior EnsureColumnIndices call these
        /// fail with InvalidOperationException rather than reading or writing at a wrong ordinal.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException("Column indices for EntitiesVersion haven't been initialized yet.");

        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            // The first caller wins. Once set, the cache is reused for all later result sets,
            // which relies on every one of them having the same column layout.
            if (columnIndices != null)
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static EntitiesVersion Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Expects the record to be on a row. Only EgaisEntitiesDateTo and
            // MenuChangeDocumentsTargetDay are checked for DBNull and become null. The other
            // columns use typed getters, Int32 for most revisions and Int64 for CustomersRevision
            // and StreetsRevision, so the column types must match those getters.
            var entitiesVersion = new EntitiesVersion
            {
                Id = record.GetGuid(ColumnIndices.Id),
                ServerInstanceId = record.GetGuid(ColumnIndices.ServerInstanceId),
                ServerEntitiesRevision = record.GetInt32(ColumnIndices.ServerEntitiesRevision),
                EgaisEntitiesRevision = record.GetInt32(ColumnIndices.EgaisEntitiesRevision),
                EgaisMarksRevision = record.GetInt32(ColumnIndices.EgaisMarksRevision),
                EgaisEntitiesDateTo = record.IsDBNull(ColumnIndices.EgaisEntitiesDateTo) ? default(DateTime?) : record.GetDateTime(ColumnIndices.EgaisEntitiesDateTo),
                MenuChangeDocumentsRevision = record.GetInt32(ColumnIndices.MenuChangeDocumentsRevision),
                MenuChangeDocumentsTargetDay = record.IsDBNull(ColumnIndices.MenuChangeDocumentsTargetDay) ? default(DateTime?) : record.GetDateTime(ColumnIndices.MenuChangeDocumentsTargetDay),
                CompositeRepositoriesRevision = record.GetInt32(ColumnIndices.CompositeRepositoriesRevision),
                CustomersRevision = record.GetInt64(ColumnIndices.CustomersRevision),
                StreetsRevision = record.GetInt64(ColumnIndices.StreetsRevision),
            };
            return entitiesVersion;
        }

        public static IReadOnlyList<EntitiesVersion> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<EntitiesVersion> ReadAll(SqlCeCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Whatever the caller configured on the command is replaced: the transaction is
            // cleared and the command becomes a TableDirect read of EntitiesVersion.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<EntitiesVersion>();
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // Each row is materialized through Read; an empty table returns an empty list.
                while (resultSet.Read())
                {
                    result.Add(Read(resultSet));
                }
            }

            return result;
        }

        public static EntitiesVersion ReadOrDefault(SqlCeConnection connection, Guid id)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = new SqlCeCommand(TableName, connection)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                // Seeks with FirstEqual on the Guid primary key. If no row has that Id, null is
                // returned and the using blocks dispose the result set and command.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                {
                    return null;
                }

                // The seek positions the cursor but does not load the row; Read makes its values
                // available to Read(resultSet).
                resultSet.Read();
                return Read(resultSet);
            }
        }

        public static void Insert(EntitiesVersion entitiesVersion, SqlCeResultSet resultSet)
        {
            if (entitiesVersion == null)
            {
                throw new ArgumentNullException(nameof(entitiesVersion));
            }
            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            // Builds a blank record. All eleven columns are set below, each either explicitly or
            // through SetDefault, and nothing reaches the table until InsertChecked.
            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, entitiesVersion.Id);
            record.SetGuid(ColumnIndices.ServerInstanceId, entitiesVersion.ServerInstanceId);
            record.SetInt32(ColumnIndices.ServerEntitiesRevision, entitiesVersion.ServerEntitiesRevision);
            record.SetInt32(ColumnIndices.EgaisEntitiesRevision, entitiesVersion.EgaisEntitiesRevision);
            record.SetInt32(ColumnIndices.EgaisMarksRevision, entitiesVersion.EgaisMarksRevision);
            if (entitiesVersion.EgaisEntitiesDateTo.HasValue)
            {
                record.SetDateTime(ColumnIndices.EgaisEntitiesDateTo, entitiesVersion.EgaisEntitiesDateTo.Value);
            }
            else
            {
                // A null date goes through SetDefault, giving the column its default value instead
                // of an explicit date; MenuChangeDocumentsTargetDay below is handled the same way.
                record.SetDefault(ColumnIndices.EgaisEntitiesDateTo);
            }
            record.SetInt32(ColumnIndices.MenuChangeDocumentsRevision, entitiesVersion.MenuChangeDocumentsRevision);
            if (entitiesVersion.MenuChangeDocumentsTargetDay.HasValue)
            {
                record.SetDateTime(ColumnIndices.MenuChangeDocumentsTargetDay, entitiesVersion.MenuChangeDocumentsTargetDay.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.MenuChangeDocumentsTargetDay);
            }
            record.SetInt32(ColumnIndices.CompositeRepositoriesRevision, entitiesVersion.CompositeRepositoriesRevision);
            // These two revisions are 64-bit, unlike the Int32 counters above, and are written
            // with SetInt64 to match the GetInt64 calls in Read.
            record.SetInt64(ColumnIndices.CustomersRevision, entitiesVersion.CustomersRevision);
            record.SetInt64(ColumnIndices.StreetsRevision, entitiesVersion.StreetsRevision);
            resultSet.InsertChecked(record);
        }

        public static void Update(EntitiesVersion entitiesVersion, SqlCeResultSet record)
        {
            if (entitiesVersion == null)
            {
                throw new ArgumentNullException(nameof(entitiesVersion));
            }
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Requires a preceding successful Seek on this result set. Read loads the found row so
            // the setters modify it, and UpdateChecked then commits the change to that current
            // row.
            record.Read();
            // Id is the lookup key and is not written. Every other column is overwritten from the
            // entity, and a null date resets the column to its default.
            record.SetGuid(ColumnIndices.ServerInstanceId, entitiesVersion.ServerInstanceId);
            record.SetInt32(ColumnIndices.ServerEntitiesRevision, entitiesVersion.ServerEntitiesRevision);
            record.SetInt32(ColumnIndices.EgaisEntitiesRevision, entitiesVersion.EgaisEntitiesRevision);
            record.SetInt32(ColumnIndices.EgaisMarksRevision, entitiesVersion.EgaisMarksRevision);
            if (entitiesVersion.EgaisEntitiesDateTo.HasValue)
            {
                record.SetDateTime(ColumnIndices.EgaisEntitiesDateTo, entitiesVersion.EgaisEntitiesDateTo.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.EgaisEntitiesDateTo);
            }
            record.SetInt32(ColumnIndices.MenuChangeDocumentsRevision, entitiesVersion.MenuChangeDocumentsRevision);
            if (entitiesVersion.MenuChangeDocumentsTargetDay.HasValue)
            {
                record.SetDateTime(ColumnIndices.MenuChangeDocumentsTargetDay, entitiesVersion.MenuChangeDocumentsTargetDay.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.MenuChangeDocumentsTargetDay);
            }
            record.SetInt32(ColumnIndices.CompositeRepositoriesRevision, entitiesVersion.CompositeRepositoriesRevision);
            record.SetInt64(ColumnIndices.CustomersRevision, entitiesVersion.CustomersRevision);
            record.SetInt64(ColumnIndices.StreetsRevision, entitiesVersion.StreetsRevision);
            record.UpdateChecked();
        }

        public static void UpdateOrInsert(EntitiesVersion entitiesVersion, SqlCeTransaction transaction)
        {
            if (entitiesVersion == null)
            {
                throw new ArgumentNullException(nameof(entitiesVersion));
            }

            UpdateOrInsert(new[] { entitiesVersion }, transaction);
        }

        public static void UpdateOrInsert(IReadOnlyCollection<EntitiesVersion> entitiesVersions, SqlCeTransaction transaction)
        {
            // Delegates with an empty id list, so no rows are deleted.
            UpdateOrInsertAndDelete(entitiesVersions, Array.Empty<Guid>(), transaction);
        }

        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<EntitiesVersion> entitiesVersions,
                                                   IReadOnlyCollection<Guid> idsToDelete,
                                                   SqlCeTransaction transaction,
                                                   Action<EntitiesVersion> onUpdate = null)
        {
            if (entitiesVersions == null)
            {
                throw new ArgumentNullException(nameof(entitiesVersions));
            }
            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // A single updatable result set over PK_EntitiesVersion is bound to the caller's
            // transaction and its connection. It is reused for every operation, so they all share
            // that transaction's outcome.
            using (var command = new SqlCeCommand(TableName, transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                foreach (var entitiesVersion in entitiesVersions)
                {
                    // An existing Id is updated in place and reported to onUpdate, while a missing
                    // Id is inserted. For example, passing one entity whose Id is not in the table
                    // inserts one row and never calls onUpdate.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, entitiesVersion.Id))
                    {
                        Update(entitiesVersion, resultSet);
                        onUpdate?.Invoke(entitiesVersion);
                    }
                    else
                    {
                        Insert(entitiesVersion, resultSet);
                    }
                }

                // Deletion happens only after the upsert loop, so an Id that is both upserted and
                // listed for deletion is removed; ids with no matching row are ignored.
                foreach (var idToDelete in idsToDelete)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, idToDelete))
                    {
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int ServerInstanceId;
            public readonly int ServerEntitiesRevision;
            public readonly int EgaisEntitiesRevision;
            public readonly int EgaisMarksRevision;
            public readonly int EgaisEntitiesDateTo;
            public readonly int MenuChangeDocumentsRevision;
            public readonly int MenuChangeDocumentsTargetDay;
            public readonly int CompositeRepositoriesRevision;
            public readonly int CustomersRevision;
            public readonly int StreetsRevision;

            /// <summary>
            /// Maps each column name to its ordinal a single time. GetOrdinal throws
            /// IndexOutOfRangeException if any of the eleven names is missing from the result set,
            /// so a missing column surfaces when the cache is first built.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.Id = resultSet.GetOrdinal("Id");
                this.ServerInstanceId = resultSet.GetOrdinal("ServerInstanceId");
                this.ServerEntitiesRevision = resultSet.GetOrdinal("ServerEntitiesRevision");
                this.EgaisEntitiesRevision = resultSet.GetOrdinal("EgaisEntitiesRevision");
                this.EgaisMarksRevision = resultSet.GetOrdinal("EgaisMarksRevision");
                this.EgaisEntitiesDateTo = resultSet.GetOrdinal("EgaisEntitiesDateTo");
                this.MenuChangeDocumentsRevision = resultSet.GetOrdinal("MenuChangeDocumentsRevision");
                this.MenuChangeDocumentsTargetDay = resultSet.GetOrdinal("MenuChangeDocumentsTargetDay");
                this.CompositeRepositoriesRevision = resultSet.GetOrdinal("CompositeRepositoriesRevision");
                this.CustomersRevision = resultSet.GetOrdinal("CustomersRevision");
                this.StreetsRevision = resultSet.GetOrdinal("StreetsRevision");
            }
        }
    }
}
