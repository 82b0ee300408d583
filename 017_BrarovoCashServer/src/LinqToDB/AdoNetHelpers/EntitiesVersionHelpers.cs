/*
 * Maps rows of the EntitiesVersion table, keyed by a Guid Id, to EntitiesVersion objects holding
 * revision counters and two optional dates, and writes them back through plain ADO.NET commands.
 * Reads call EnsureColumnIndices, which caches column ordinals once from the first reader, and
 * then Read, which builds an object per row from those ordinals. Insert and Update rewrite the
 * text and parameters of a command passed in, so one command can serve a whole batch.
 * UpdateOrInsertAndDelete runs that batch inside a caller's transaction: update each item, insert
 * when the update does not affect exactly one row, then delete the listed Ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Data;
using System.Runtime.CompilerServices;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class EntitiesVersionHelpers
    {
        /// <summary>
        /// Table name placed, inside square brackets, into every SQL statement below.
        /// </summary>
        internal const string TableName = "EntitiesVersion";
        internal const string PkIndexName = "PK_EntitiesVersion";

        /// <summary>
        /// Shared ordinal cache for every query on this table; filled once by EnsureColumnIndices
        /// and kept for the rest of the process.
        /// </summary>
        static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Turns a Read before any EnsureColumnIndices call into an InvalidOperationException with
        /// a clear message instead of a null dereference.
        /// </summary>
        static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException($"Column indices for EntitiesVersion haven't been initialized yet.");

        /// <summary>
        /// Must be called with a reader's record before Read; each read method here does so right
        /// after ExecuteReader.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // The first reader decides the ordinals; later readers with the same SELECT * layout
            // map to the same positions.
            if (columnIndices == null)
                columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Expects ColumnIndices to be set and the record to be positioned on a row.
        /// </summary>
        internal static EntitiesVersion Read(IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));
            // Ten columns are read with non-nullable getters and assume non-NULL cells; only
            // EgaisEntitiesDateTo and MenuChangeDocumentsTargetDay check IsDBNull first, so a NULL
            // there becomes null and a stored date becomes its DateTime value.
            return new EntitiesVersion
                   {
                       Id = record.GetGuid(ColumnIndices.Id),
                       ServerInstanceId = record.GetGuid(ColumnIndices.ServerInstanceId),
                       ServerEntitiesRevision = record.GetInt32(ColumnIndices.ServerEntitiesRevision),
                       EgaisEntitiesRevision = record.GetInt32(ColumnIndices.EgaisEntitiesRevision),
                       EgaisMarksRevision = record.GetInt32(ColumnIndices.EgaisMarksRevision),
                       EgaisEntitiesDateTo = !record.IsDBNull(ColumnIndices.EgaisEntitiesDateTo) ? (DateTime?)record.GetDateTime(ColumnIndices.EgaisEntitiesDateTo) : null,
                       StopListRevision = record.GetInt32(ColumnIndices.StopListRevision),
                       MenuChangeDocumentsRevision = record.GetInt32(ColumnIndices.MenuChangeDocumentsRevision),
                       MenuChangeDocumentsTargetDay = !record.IsDBNull(ColumnIndices.MenuChangeDocumentsTargetDay) ? (DateTime?)record.GetDateTime(ColumnIndices.MenuChangeDocumentsTargetDay) : null,
                       CompositeRepositoriesRevision = record.GetInt32(ColumnIndices.CompositeRepositoriesRevision),
                       CustomersRevision = record.GetInt64(ColumnIndices.CustomersRevision),
                       StreetsRevision = record.GetInt64(ColumnIndices.StreetsRevision),
                   };
        }

        /// <summary>
        /// Список записей из таблицы EntitiesVersion
        /// </summary>
        internal static IReadOnlyList<EntitiesVersion> ReadAll(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            // Creates and disposes its own command; the list is fully built before the reader
            // closes.
            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        /// <summary>
        /// Список записей из таблицы EntitiesVersion
        /// </summary>
        internal static IReadOnlyList<EntitiesVersion> ReadAll(IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            // Clears any transaction left on the command, so the select runs without one.
            command.Transaction = null;
            command.CommandText = $"SELECT * FROM [{TableName}]";
            var result = new List<EntitiesVersion>();
            using (var reader = command.ExecuteReader())
            {
                // Taken before the first row so the ordinals exist even when the table has no
                // rows; an empty table returns an empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                    result.Add(Read(reader));
                return result;
            }
        }

        /// <summary>
        /// Получить запись из EntitiesVersion по первичному ключу
        /// или null, если объект не найден
        /// </summary>
        internal static EntitiesVersion ReadOrDefault(IDbConnection connection, Guid id)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            using (var command = connection.CreateCommand())
            {
                // Filters by the Guid key through the @Id parameter rather than placing the value
                // into the SQL text.
                command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
                command.AddParameter(nameof(EntitiesVersion.Id), id);
                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    // At most the first row is read; no match gives null.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <summary>
        /// Получить запись из EntitiesVersion по первичному ключу
        /// или null, если объект не найден
        /// </summary>
        internal static EntitiesVersion ReadOrDefault(IDbCommand command, Guid id)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
            // A reused command may still hold parameters from earlier statements, so they are
            // cleared before @Id is added.
            command.Parameters.Clear();
            command.AddParameter(nameof(EntitiesVersion.Id), id);
            // Like the connection overload, runs the select without a transaction even if the
            // command was bound to one.
            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read() ? Read(reader) : null;
            }
        }
        
        /// <summary>
        /// Добавить запись в EntitiesVersion
        /// </summary>
        internal static int Insert(EntitiesVersion entitiesVersion, IDbCommand command)
        {
            if (entitiesVersion == null) throw new ArgumentNullException(nameof(entitiesVersion));
            if (command == null) throw new ArgumentNullException(nameof(command));
            // Inserts all twelve columns including the Id key, with placeholders in the same order
            // as the column list.
            command.CommandText = $"INSERT INTO [{TableName}] ([Id], [ServerInstanceId], [ServerEntitiesRevision], [EgaisEntitiesRevision], [EgaisMarksRevision], [EgaisEntitiesDateTo], [StopListRevision], [MenuChangeDocumentsRevision], [MenuChangeDocumentsTargetDay], [CompositeRepositoriesRevision], [CustomersRevision], [StreetsRevision]) VALUES (@Id, @ServerInstanceId, @ServerEntitiesRevision, @EgaisEntitiesRevision, @EgaisMarksRevision, @EgaisEntitiesDateTo, @StopListRevision, @MenuChangeDocumentsRevision, @MenuChangeDocumentsTargetDay, @CompositeRepositoriesRevision, @CustomersRevision, @StreetsRevision)";
            // Clearing first matters because UpdateOrInsertAndDelete reuses one command for Update
            // and then Insert; otherwise the Update's parameters would still be attached.
            command.Parameters.Clear();
            command.AddParameter(nameof(entitiesVersion.Id), entitiesVersion.Id);
            command.AddParameter(nameof(entitiesVersion.ServerInstanceId), entitiesVersion.ServerInstanceId);
            command.AddParameter(nameof(entitiesVersion.ServerEntitiesRevision), entitiesVersion.ServerEntitiesRevision);
            command.AddParameter(nameof(entitiesVersion.EgaisEntitiesRevision), entitiesVersion.EgaisEntitiesRevision);
            command.AddParameter(nameof(entitiesVersion.EgaisMarksRevision), entitiesVersion.EgaisMarksRevision);
            // Null dates are boxed to null and replaced with DBNull.Value, so an unset
            // EgaisEntitiesDateTo is stored as NULL; MenuChangeDocumentsTargetDay below follows
            // the same rule, while the non-nullable fields are passed as they are.
            command.AddParameter(nameof(entitiesVersion.EgaisEntitiesDateTo), (object)entitiesVersion.EgaisEntitiesDateTo ?? DBNull.Value);
            command.AddParameter(nameof(entitiesVersion.StopListRevision), entitiesVersion.StopListRevision);
            command.AddParameter(nameof(entitiesVersion.MenuChangeDocumentsRevision), entitiesVersion.MenuChangeDocumentsRevision);
            command.AddParameter(nameof(entitiesVersion.MenuChangeDocumentsTargetDay), (object)entitiesVersion.MenuChangeDocumentsTargetDay ?? DBNull.Value);
            command.AddParameter(nameof(entitiesVersion.CompositeRepositoriesRevision), entitiesVersion.CompositeRepositoriesRevision);
            command.AddParameter(nameof(entitiesVersion.CustomersRevision), entitiesVersion.CustomersRevision);
            command.AddParameter(nameof(entitiesVersion.StreetsRevision), entitiesVersion.StreetsRevision);
            // The affected-row count from ExecuteNonQueryChecked is returned to the caller.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновить запись в EntitiesVersion
        /// </summary>
        internal static int Update(EntitiesVersion entitiesVersion, IDbCommand command)
        {
            if (entitiesVersion == null) throw new ArgumentNullException(nameof(entitiesVersion));
            if (command == null) throw new ArgumentNullException(nameof(command));
            // Sets every column except Id, which only selects the row; the returned count is 1
            // when that Id exists and 0 when it does not, which UpdateOrInsertAndDelete uses to
            // choose an insert.
            command.CommandText = $"UPDATE [{TableName}] SET [ServerInstanceId]=@ServerInstanceId, [ServerEntitiesRevision]=@ServerEntitiesRevision, [EgaisEntitiesRevision]=@EgaisEntitiesRevision, [EgaisMarksRevision]=@EgaisMarksRevision, [EgaisEntitiesDateTo]=@EgaisEntitiesDateTo, [StopListRevision]=@StopListRevision, [MenuChangeDocumentsRevision]=@MenuChangeDocumentsRevision, [MenuChangeDocumentsTargetDay]=@MenuChangeDocumentsTargetDay, [CompositeRepositoriesRevision]=@CompositeRepositoriesRevision, [CustomersRevision]=@CustomersRevision, [StreetsRevision]=@StreetsRevision WHERE [Id]=@Id";
            command.Parameters.Clear();
            // The @Id value is bound even though Id is not in SET, because the WHERE clause uses
            // it.
            command.AddParameter(nameof(entitiesVersion.Id), entitiesVersion.Id);
            command.AddParameter(nameof(entitiesVersion.ServerInstanceId), entitiesVersion.ServerInstanceId);
            command.AddParameter(nameof(entitiesVersion.ServerEntitiesRevision), entitiesVersion.ServerEntitiesRevision);
            command.AddParameter(nameof(entitiesVersion.EgaisEntitiesRevision), entitiesVersion.EgaisEntitiesRevision);
            command.AddParameter(nameof(entitiesVersion.EgaisMarksRevision), entitiesVersion.EgaisMarksRevision);
            command.AddParameter(nameof(entitiesVersion.EgaisEntitiesDateTo), (object)entitiesVersion.EgaisEntitiesDateTo ?? DBNull.Value);
            command.AddParameter(nameof(entitiesVersion.StopListRevision), entitiesVersion.StopListRevision);
            command.AddParameter(nameof(entitiesVersion.MenuChangeDocumentsRevision), entitiesVersion.MenuChangeDocumentsRevision);
            command.AddParameter(nameof(entitiesVersion.MenuChangeDocumentsTargetDay), (object)entitiesVersion.MenuChangeDocumentsTargetDay ?? DBNull.Value);
            command.AddParameter(nameof(entitiesVersion.CompositeRepositoriesRevision), entitiesVersion.CompositeRepositoriesRevision);
            command.AddParameter(nameof(entitiesVersion.CustomersRevision), entitiesVersion.CustomersRevision);
            command.AddParameter(nameof(entitiesVersion.StreetsRevision), entitiesVersion.StreetsRevision);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновить или добавить запись в EntitiesVersion
        /// </summary>
        internal static void UpdateOrInsert(EntitiesVersion entitiesVersion, IDbTransaction transaction)
        {
            if (entitiesVersion == null) throw new ArgumentNullException(nameof(entitiesVersion));
            // One-item array so the single-object case shares the batch path; the transaction is
            // checked there.
            UpdateOrInsert(new[] { entitiesVersion }, transaction);
        }

        /// <summary>
        /// Обновить или добавить записи в EntitiesVersion
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<EntitiesVersion> entitiesVersions, IDbTransaction transaction)
        {
            // The empty Guid list means no deletes, and onUpdate stays null.
            UpdateOrInsertAndDelete(entitiesVersions, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Обновить или добавить, указанные записи в EntitiesVersion и
        /// удалить, указанные по первичным ключам
        /// </summary>
        internal static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<EntitiesVersion> entitiesVersions, 
            IReadOnlyCollection<Guid> idsToDelete, 
            IDbTransaction transaction,
            Action<EntitiesVersion> onUpdate = null)
        {
            if (entitiesVersions == null) throw new ArgumentNullException(nameof(entitiesVersions));
            if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));
            // The command comes from the transaction's connection and is bound to the transaction,
            // so every statement in the batch commits or rolls back together when the caller ends
            // it.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                // For an item whose Id exists, Update returns 1 and onUpdate receives the item;
                // for a new Id, Update returns 0 and Insert adds the row, so onUpdate is never
                // called for inserted items.
                foreach (var item in entitiesVersions)
                    if (Update(item, command) == 1)
                        onUpdate?.Invoke(item);
                    else
                        Insert(item, command);
                // Deletes follow the upserts, so an Id listed in both collections is first written
                // and then removed.
                foreach (var id in idsToDelete)
                {
                    // Text and parameters are reset on every pass because Update or Insert may
                    // have left their own on the shared command.
                    command.CommandText = $"DELETE FROM [{TableName}] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter(nameof(EntitiesVersion.Id), id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Caches one ordinal per mapped column so Read can use index-based getters for every row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int Id;
            internal readonly int ServerInstanceId;
            internal readonly int ServerEntitiesRevision;
            internal readonly int EgaisEntitiesRevision;
            internal readonly int EgaisMarksRevision;
            internal readonly int EgaisEntitiesDateTo;
            internal readonly int StopListRevision;
            internal readonly int MenuChangeDocumentsRevision;
            internal readonly int MenuChangeDocumentsTargetDay;
            internal readonly int CompositeRepositoriesRevision;
            internal readonly int CustomersRevision;
            internal readonly int StreetsRevision;

            /// <summary>
            /// Resolves all twelve columns by name once; a missing or renamed column makes
            /// GetOrdinal fail here on the first query rather than during Read.
            /// </summary>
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
