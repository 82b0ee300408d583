/*
 * Maps rows of the EntitiesVersion table, keyed by a Guid Id, to EntitiesVersion objects and back
 * with plain ADO.NET commands. Each row carries two Guids, several revision counters and two
 * optional dates. Every read path runs a SELECT, calls EnsureColumnIndices on the reader so the
 * twelve column ordinals are looked up once and cached in static state, and then converts each row
 * with Read. Insert and Update bind every column as a parameter on a command the caller supplies.
 * UpdateOrInsertAndDelete runs them inside a transaction, updating first and inserting when the
 * update did not report exactly one row, and then deletes by Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class EntitiesVersionHelpers
    {
        /// <summary>
        /// The queries below write the table name inline, so this constant does not affect any SQL
        /// in this class.
        /// </summary>
        public const string TableName = "EntitiesVersion";
        public const string PkIndexName = "PK_EntitiesVersion";

        /// <summary>
        /// Holds ordinals for every EntitiesVersion reader in the process. It is set by the first
        /// query and never reset, so every later result set is assumed to have the same column
        /// positions.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Throws until some query in this class has run EnsureColumnIndices, so calling Read on a
        /// record before that fails here rather than reading wrong columns.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for EntitiesVersion haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call does any work; later calls return at once without comparing their
        /// record's layout with the cached one. Callers pass the reader before the first Read(),
        /// since GetOrdinal needs only the schema.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Reads twelve columns. Id and ServerInstanceId are Guids; six revisions use GetInt32,
        /// while CustomersRevision and StreetsRevision use GetInt64. Only EgaisEntitiesDateTo and
        /// MenuChangeDocumentsTargetDay are checked for DBNull, and they become null. A NULL in any
        /// other column makes its Get call fail, and each getter must match the stored column type.
        /// </summary>
        public static EntitiesVersion Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            return new EntitiesVersion
            {
                Id = record.GetGuid(ColumnIndices.Id),
                ServerInstanceId = record.GetGuid(ColumnIndices.ServerInstanceId),
                ServerEntitiesRevision = record.GetInt32(ColumnIndices.ServerEntitiesRevision),
                EgaisEntitiesRevision = record.GetInt32(ColumnIndices.EgaisEntitiesRevision),
                EgaisMarksRevision = record.GetInt32(ColumnIndices.EgaisMarksRevision),
                EgaisEntitiesDateTo = record.IsDBNull(ColumnIndices.EgaisEntitiesDateTo) ? null : record.GetDateTime(ColumnIndices.EgaisEntitiesDateTo),
                StopListRevision = record.GetInt32(ColumnIndices.StopListRevision),
                MenuChangeDocumentsRevision = record.GetInt32(ColumnIndices.MenuChangeDocumentsRevision),
                MenuChangeDocumentsTargetDay = record.IsDBNull(ColumnIndices.MenuChangeDocumentsTargetDay) ? null : record.GetDateTime(ColumnIndices.MenuChangeDocumentsTargetDay),
                CompositeRepositoriesRevision = record.GetInt32(ColumnIndices.CompositeRepositoriesRevision),
                CustomersRevision = record.GetInt64(ColumnIndices.CustomersRevision),
                StreetsRevision = record.GetInt64(ColumnIndices.StreetsRevision),
            };
        }

        /// <summary>
        /// Creates and disposes its own command. The connection must already be open, because this
        /// method never opens it.
        /// </summary>
        public static IReadOnlyList<EntitiesVersion> ReadAll(IDbConnection connection)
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

        /// <summary>
        /// Reuses the given command by clearing its transaction and replacing its text, but it does
        /// not clear its parameters. The whole table is buffered into a list before the reader
        /// closes, and an empty table gives an empty list.
        /// </summary>
        public static IReadOnlyList<EntitiesVersion> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [EntitiesVersion]";
            var rows = new List<EntitiesVersion>();
            // The ordinals are cached before the loop, so Read inside the loop can use
            // ColumnIndices without throwing.
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    rows.Add(Read(reader));
                }
            }
            return rows;
        }

        /// <summary>
        /// Looks up by primary key on a new command and returns the row, or null when no row has
        /// that Id. Setting Transaction to null runs the lookup outside any transaction.
        /// </summary>
        public static EntitiesVersion ReadOrDefault(IDbConnection connection, Guid id)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [EntitiesVersion] WHERE [Id]=@Id";
                command.AddParameter("Id", id);
                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    if (reader.Read())
                    {
                        return Read(reader);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Does the same lookup on a caller's command. Because the command may be reused, this
        /// overload resets the text, the parameters and the transaction before executing.
        /// </summary>
        public static EntitiesVersion ReadOrDefault(IDbCommand command, Guid id)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "SELECT * FROM [EntitiesVersion] WHERE [Id]=@Id";
            // Clearing the parameters keeps earlier parameters, such as the eleven left by Update,
            // from staying attached next to @Id.
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                if (reader.Read())
                {
                    return Read(reader);
                }
                return null;
            }
        }

        /// <summary>
        /// Writes a full row. Each of the twelve columns gets a parameter named after it, and the
        /// two nullable dates are sent as DBNull.Value when they have no value. The command's
        /// transaction is left as the caller set it.
        /// </summary>
        public static int Insert(EntitiesVersion entitiesVersion, IDbCommand command)
        {
            if (entitiesVersion == null)
            {
                throw new ArgumentNullException(nameof(entitiesVersion));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "INSERT INTO [EntitiesVersion] ([Id], [ServerInstanceId], [ServerEntitiesRevision], [EgaisEntitiesRevision], [EgaisMarksRevision], [EgaisEntitiesDateTo], [StopListRevision], [MenuChangeDocumentsRevision], [MenuChangeDocumentsTargetDay], [CompositeRepositoriesRevision], [CustomersRevision], [StreetsRevision]) VALUES (@Id, @ServerInstanceId, @ServerEntitiesRevision, @EgaisEntitiesRevision, @EgaisMarksRevision, @EgaisEntitiesDateTo, @StopListRevision, @MenuChangeDocumentsRevision, @MenuChangeDocumentsTargetDay, @CompositeRepositoriesRevision, @CustomersRevision, @StreetsRevision)";
            command.Parameters.Clear();
            command.AddParameter("Id", entitiesVersion.Id);
            command.AddParameter("ServerInstanceId", entitiesVersion.ServerInstanceId);
            command.AddParameter("ServerEntitiesRevision", entitiesVersion.ServerEntitiesRevision);
            command.AddParameter("EgaisEntitiesRevision", entitiesVersion.EgaisEntitiesRevision);
            command.AddParameter("EgaisMarksRevision", entitiesVersion.EgaisMarksRevision);
            // For example, EgaisEntitiesDateTo = null binds DBNull.Value and stores NULL, which
            // Read turns back into null.
            if (entitiesVersion.EgaisEntitiesDateTo.HasValue)
            {
                command.AddParameter("EgaisEntitiesDateTo", entitiesVersion.EgaisEntitiesDateTo.Value);
            }
            else
            {
                command.AddParameter("EgaisEntitiesDateTo", DBNull.Value);
            }
            command.AddParameter("StopListRevision", entitiesVersion.StopListRevision);
            command.AddParameter("MenuChangeDocumentsRevision", entitiesVersion.MenuChangeDocumentsRevision);
            if (entitiesVersion.MenuChangeDocumentsTargetDay.HasValue)
            {
                command.AddParameter("MenuChangeDocumentsTargetDay", entitiesVersion.MenuChangeDocumentsTargetDay.Value);
            }
            else
            {
                command.AddParameter("MenuChangeDocumentsTargetDay", DBNull.Value);
            }
            command.AddParameter("CompositeRepositoriesRevision", entitiesVersion.CompositeRepositoriesRevision);
            command.AddParameter("CustomersRevision", entitiesVersion.CustomersRevision);
            command.AddParameter("StreetsRevision", entitiesVersion.StreetsRevision);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Replaces every non-key column of the row whose Id matches, so each revision counter and
        /// date takes the object's value, with no merge against the stored values. Id is bound only
        /// for the WHERE clause. UpdateOrInsertAndDelete uses the returned count to detect a
        /// missing row.
        /// </summary>
        public static int Update(EntitiesVersion entitiesVersion, IDbCommand command)
        {
            if (entitiesVersion == null)
            {
                throw new ArgumentNullException(nameof(entitiesVersion));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "UPDATE [EntitiesVersion] SET [ServerInstanceId]=@ServerInstanceId, [ServerEntitiesRevision]=@ServerEntitiesRevision, [EgaisEntitiesRevision]=@EgaisEntitiesRevision, [EgaisMarksRevision]=@EgaisMarksRevision, [EgaisEntitiesDateTo]=@EgaisEntitiesDateTo, [StopListRevision]=@StopListRevision, [MenuChangeDocumentsRevision]=@MenuChangeDocumentsRevision, [MenuChangeDocumentsTargetDay]=@MenuChangeDocumentsTargetDay, [CompositeRepositoriesRevision]=@CompositeRepositoriesRevision, [CustomersRevision]=@CustomersRevision, [StreetsRevision]=@StreetsRevision WHERE [Id]=@Id";
            command.Parameters.Clear();
            // Id is added here although it is used only in the WHERE clause; its parameter must
            // still be present for the statement to match a row.
            command.AddParameter("Id", entitiesVersion.Id);
            command.AddParameter("ServerInstanceId", entitiesVersion.ServerInstanceId);
            command.AddParameter("ServerEntitiesRevision", entitiesVersion.ServerEntitiesRevision);
            command.AddParameter("EgaisEntitiesRevision", entitiesVersion.EgaisEntitiesRevision);
            command.AddParameter("EgaisMarksRevision", entitiesVersion.EgaisMarksRevision);
            if (entitiesVersion.EgaisEntitiesDateTo.HasValue)
            {
                command.AddParameter("EgaisEntitiesDateTo", entitiesVersion.EgaisEntitiesDateTo.Value);
            }
            else
            {
                command.AddParameter("EgaisEntitiesDateTo", DBNull.Value);
            }
            command.AddParameter("StopListRevision", entitiesVersion.StopListRevision);
            command.AddParameter("MenuChangeDocumentsRevision", entitiesVersion.MenuChangeDocumentsRevision);
            if (entitiesVersion.MenuChangeDocumentsTargetDay.HasValue)
            {
                command.AddParameter("MenuChangeDocumentsTargetDay", entitiesVersion.MenuChangeDocumentsTargetDay.Value);
            }
            else
            {
                command.AddParameter("MenuChangeDocumentsTargetDay", DBNull.Value);
            }
            command.AddParameter("CompositeRepositoriesRevision", entitiesVersion.CompositeRepositoriesRevision);
            command.AddParameter("CustomersRevision", entitiesVersion.CustomersRevision);
            command.AddParameter("StreetsRevision", entitiesVersion.StreetsRevision);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Sends a single object through the batch path as a one-element array. The object is
        /// checked for null first, because the batch path checks only the collection.
        /// </summary>
        public static void UpdateOrInsert(EntitiesVersion entitiesVersion, IDbTransaction transaction)
        {
            if (entitiesVersion == null)
            {
                throw new ArgumentNullException(nameof(entitiesVersion));
            }
            UpdateOrInsert(new[] { entitiesVersion }, transaction);
        }

        /// <summary>
        /// Upserts with an empty delete list. The collection and transaction null checks happen in
        /// UpdateOrInsertAndDelete.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<EntitiesVersion> entitiesVersions, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(
                entitiesVersions: entitiesVersions,
                idsToDelete: Array.Empty<Guid>(),
                transaction: transaction);
        }

        /// <summary>
        /// Runs every statement on one command tied to the transaction, so the caller's commit or
        /// rollback covers all of them. Each object is updated first. If the count is 1, onUpdate
        /// receives it; otherwise it is inserted and onUpdate is skipped. Deletes run only after
        /// all upserts. For example, if Id X is stored, Y is new and X is also in idsToDelete, the
        /// calls run UPDATE X (onUpdate), UPDATE Y then INSERT Y, and finally DELETE X, which
        /// leaves only Y.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<EntitiesVersion> entitiesVersions,
            IReadOnlyCollection<Guid> idsToDelete,
            IDbTransaction transaction,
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
            // The command comes from the transaction's own connection and is disposed when the
            // batch finishes or throws.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                foreach (var entitiesVersion in entitiesVersions)
                {
                    var updated = Update(
                        entitiesVersion: entitiesVersion,
                        command: command);
                    // Only a count of exactly 1 counts as an update, and any other count, such as
                    // 0 for an unknown Id, falls through to an insert.
                    if (updated == 1)
                    {
                        onUpdate?.Invoke(entitiesVersion);
                    }
                    else
                    {
                        Insert(
                            entitiesVersion: entitiesVersion,
                            command: command);
                    }
                }
                // The delete text is set again on each pass because the command still holds the
                // last upsert statement. Parameters are cleared so only the current Id is bound.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = "DELETE FROM [EntitiesVersion] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Holds the ordinal of each of the twelve columns, looked up by name because the queries
        /// use SELECT *. A column missing from the result set makes construction throw.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int ServerInstanceId;
            public readonly int ServerEntitiesRevision;
            public readonly int EgaisEntitiesRevision;
            public readonly int EgaisMarksRevision;
            public readonly int EgaisEntitiesDateTo;
            public readonly int StopListRevision;
            public readonly int MenuChangeDocumentsRevision;
            public readonly int MenuChangeDocumentsTargetDay;
            public readonly int CompositeRepositoriesRevision;
            public readonly int CustomersRevision;
            public readonly int StreetsRevision;

            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                ServerInstanceId = record.GetOrdinal("ServerInstanceId");
                ServerEntitiesRevision = record.GetOrdinal("ServerEntitiesRevision");
                EgaisEntitiesRevision = record.GetOrdinal("EgaisEntitiesRevision");
                EgaisMarksRevision = record.GetOrdinal("EgaisMarksRevision");
                EgaisEntitiesDateTo = record.GetOrdinal("EgaisEntitiesDateTo");
                StopListRevision = record.GetOrdinal("StopListRevision");
                MenuChangeDocumentsRevision = record.GetOrdinal("MenuChangeDocumentsRevision");
                MenuChangeDocumentsTargetDay = record.GetOrdinal("MenuChangeDocumentsTargetDay");
                CompositeRepositoriesRevision = record.GetOrdinal("CompositeRepositoriesRevision");
                CustomersRevision = record.GetOrdinal("CustomersRevision");
                StreetsRevision = record.GetOrdinal("StreetsRevision");
            }
        }
    }
}
