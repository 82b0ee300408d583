/*
 * Maps rows of the Plugins table to PluginMetadata objects and writes them back through plain
 * ADO.NET commands. Every read runs SELECT * and passes its reader to EnsureColumnIndices, which
 * records each column's ordinal once in a shared static container. Read then pulls values by those
 * cached ordinals, so a reader must go through EnsureColumnIndices before Read is called on it.
 * Writes reuse one command inside the caller's transaction. UpdateOrInsertAndDelete tries an
 * UPDATE keyed on Name for each item, inserts the item when that UPDATE does not touch exactly one
 * row, and then deletes the listed names.
 */
using Brarovo.CashServer.Plugins;
using Brarovo.CashServer;
using Brarovo.CashServer.LinqToDB;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class PluginMetadataHelpers
    {
        internal const string TableName = "Plugins";

        internal const string PkIndexName = "PK_Plugins";

        // Lazily initialized
        private static ColumnIndicesContainer columnIndices = null;
        /// <summary>
        /// Throws InvalidOperationException until EnsureColumnIndices has stored the ordinals, so
        /// calling Read on a record before any reader has passed through EnsureColumnIndices fails
        /// here instead of reading a wrong column.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                return columnIndices
                    ?? throw new InvalidOperationException("Column indices for PluginMetadata haven't been initialized yet.");
            }
        }

        /// <remarks>
        /// Should Only be invoked by the Read and ReadAll methods after executing a command that's returned a IDataRecord
        /// </remarks>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Only the first record ever seen sets the ordinals; later calls keep them even when
            // given a different reader. Every later reader is read with the same positions, which
            // holds because all reads here use SELECT * on the same table.
            if (columnIndices == null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }
        
        /// <exception cref="System.ArgumentNullException"><paramref name="record" /> is <see langword="null" />.</exception>
        internal static PluginMetadata Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // ModuleId and RestartOnCrash are the only columns checked with IsDBNull, and they
            // become null on DBNull. The other six columns are read directly with typed getters,
            // so each row is expected to hold non-null values of those types; LastWrite is read as
            // a 64-bit integer.
            return new PluginMetadata
            {
                Name = record.GetString(ColumnIndices.Name),
                FileName = record.GetString(ColumnIndices.FileName),
                TypeName = record.GetString(ColumnIndices.TypeName),
                ApiVersion = record.GetString(ColumnIndices.ApiVersion),
                ModuleId = record.IsDBNull(ColumnIndices.ModuleId) ? (int?)null : record.GetInt32(ColumnIndices.ModuleId),
                IsSingleInstance = record.GetBoolean(ColumnIndices.IsSingleInstance),
                RestartOnCrash = record.IsDBNull(ColumnIndices.RestartOnCrash) ? (bool?)null : record.GetBoolean(ColumnIndices.RestartOnCrash),
                LastWrite = record.GetInt64(ColumnIndices.LastWrite)
            };
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="connection" /> is <see langword="null" />.</exception>
        internal static IReadOnlyList<PluginMetadata> ReadAll(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // The command is disposed when the inner ReadAll returns, but the list is already
            // fully filled by then, so the returned result does not depend on the command or
            // reader staying open.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <param name="command">Command without parameters</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="command" /> is <see langword="null" />.</exception>
        internal static IReadOnlyList<PluginMetadata> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clearing Transaction runs the query outside any transaction the passed command was
            // bound to, and the caller's command keeps Transaction null after this returns.
            command.Transaction = null;
            command.CommandText =
        @"SELECT * FROM [Plugins]";

            var result = new List<PluginMetadata>();

            using (var reader = command.ExecuteReader())
            {
                // Ordinals are taken from the reader's schema before the first Read call, so they
                // are captured even when the table is empty and the loop never runs.
                EnsureColumnIndices(reader);

                while (reader.Read())
                {
                    result.Add(Read(reader));
                }

                return result;
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="connection"></paramref> is <see langword="null" />.</exception>
        internal static PluginMetadata ReadOrDefault(IDbConnection connection, string name)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand())
            {
                command.CommandText =
    @"SELECT * FROM [Plugins] WHERE [Name]=@Name";
                // A freshly created command carries no earlier parameters, so unlike the
                // IDbCommand overload no Clear is needed before @Name is added.
                command.AddParameter("Name", name);
                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    // Only the first matching row is read, and null is returned when no row has
                    // this Name.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <param name="command">Command zeroed of parameters</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="command" /> is <see langword="null" />.</exception>
        internal static PluginMetadata ReadOrDefault(IDbCommand command, string name)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText =
@"SELECT * FROM [Plugins] WHERE [Name]=@Name";
            // Clearing drops parameters left by an earlier use of the same command, for example
            // the eight added by Insert or Update, so only @Name is bound for this query.
            command.Parameters.Clear();
            command.AddParameter("Name", name);
            command.Transaction = null;

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read() ? Read(reader) : null;
            }
        }

        /// <returns>Number of affected rows</returns>
        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static int Insert(PluginMetadata pluginMetadata, IDbCommand command)
        {
            if (pluginMetadata == null)
            {
                throw new ArgumentNullException(nameof(pluginMetadata));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText =
@"INSERT INTO [Plugins] ([Name], [FileName], [TypeName], [ApiVersion], [ModuleId], [IsSingleInstance], [RestartOnCrash], [LastWrite])
VALUES (@Name, @FileName, @TypeName, @ApiVersion, @ModuleId, @IsSingleInstance, @RestartOnCrash, @LastWrite)";
            command.Parameters.Clear();
            command.AddParameter("Name", pluginMetadata.Name);
            command.AddParameter("FileName", pluginMetadata.FileName);
            command.AddParameter("TypeName", pluginMetadata.TypeName);
            command.AddParameter("ApiVersion", pluginMetadata.ApiVersion);
            // A ModuleId or RestartOnCrash without a value is sent as DBNull, the inverse of the
            // IsDBNull checks in Read, so a null round-trips as null.
            command.AddParameter("ModuleId", pluginMetadata.ModuleId.HasValue ? (object)pluginMetadata.ModuleId.Value : DBNull.Value);
            command.AddParameter("IsSingleInstance", pluginMetadata.IsSingleInstance);
            command.AddParameter("RestartOnCrash", pluginMetadata.RestartOnCrash.HasValue ? (object)pluginMetadata.RestartOnCrash.Value : DBNull.Value);
            command.AddParameter("LastWrite", pluginMetadata.LastWrite);

            // The count from ExecuteNonQueryChecked is returned unchanged; UpdateOrInsertAndDelete
            // ignores it for inserts.
            return command.ExecuteNonQueryChecked();
        }

        /// <returns>Number of affected rows</returns>
        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static int Update(PluginMetadata pluginMetadata, IDbCommand command)
        {
            if (pluginMetadata == null)
            {
                throw new ArgumentNullException(nameof(pluginMetadata));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Name appears only in the WHERE clause, so an update never renames a row, and a Name
            // with no matching row yields a count of 0, which is what sends
            // UpdateOrInsertAndDelete to Insert.
            command.CommandText =
@"UPDATE [Plugins] SET [FileName]=@FileName, [TypeName]=@TypeName, [ApiVersion]=@ApiVersion, [ModuleId]=@ModuleId, [IsSingleInstance]=@IsSingleInstance, [RestartOnCrash]=@RestartOnCrash, [LastWrite]=@LastWrite WHERE [Name]=@Name";
            command.Parameters.Clear();
            command.AddParameter("Name", pluginMetadata.Name);
            command.AddParameter("FileName", pluginMetadata.FileName);
            command.AddParameter("TypeName", pluginMetadata.TypeName);
            command.AddParameter("ApiVersion", pluginMetadata.ApiVersion);
            command.AddParameter("ModuleId", pluginMetadata.ModuleId.HasValue ? (object)pluginMetadata.ModuleId.Value : DBNull.Value);
            command.AddParameter("IsSingleInstance", pluginMetadata.IsSingleInstance);
            command.AddParameter("RestartOnCrash", pluginMetadata.RestartOnCrash.HasValue ? (object)pluginMetadata.RestartOnCrash.Value : DBNull.Value);
            command.AddParameter("LastWrite", pluginMetadata.LastWrite);

            return command.ExecuteNonQueryChecked();
        }

        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static void UpdateOrInsert(PluginMetadata pluginMetadata, IDbTransaction transaction)
        {
            if (pluginMetadata == null)
            {
                throw new ArgumentNullException(nameof(pluginMetadata));
            }

            // Wraps the single item in a one-element array so it takes the same batch path; the
            // null check on the transaction happens there.
            UpdateOrInsert(new[] { pluginMetadata }, transaction);
        }

        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static void UpdateOrInsert(IReadOnlyCollection<PluginMetadata> pluginMetadatas, IDbTransaction transaction)
        {
            // Passes an empty delete list, so only the update-or-insert pass runs, without an
            // onUpdate callback.
            UpdateOrInsertAndDelete(pluginMetadatas, Array.Empty<string>(), transaction);
        }

        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<PluginMetadata> pluginMetadatas,
            IReadOnlyCollection<string> idsToDelete,
            IDbTransaction transaction,
            Action<PluginMetadata> onUpdate = null)
        {
            if (pluginMetadatas == null)
            {
                throw new ArgumentNullException(nameof(pluginMetadatas));
            }
            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // One command, bound to the caller's transaction, is reused for every statement.
            // Update, Insert and the delete loop each replace its text and clear its parameters
            // before running, so nothing from the previous statement leaks into the next.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;

                foreach (var item in pluginMetadatas)
                {
                    var updatedItemsCount = Update(item, command);
                    // Example: an item whose Name already has a row makes Update return 1, so
                    // onUpdate receives it and the insert is skipped. An item with a new Name
                    // makes Update return 0, and the item is inserted. onUpdate is never called
                    // for inserted items.
                    if (updatedItemsCount == 1)
                    {
                        onUpdate?.Invoke(item);
                        continue;
                    }
                    
                    Insert(item, command);

                }

                // Deletes run only after every update and insert, so a Name that is both in
                // pluginMetadatas and in idsToDelete ends up deleted. Nothing here commits;
                // whether any of these changes persist depends on what the caller does with the
                // transaction.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = @"DELETE FROM [Plugins] WHERE [Name]=@Name";
                    command.Parameters.Clear();
                    command.AddParameter("Name", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        ///<remarks>Lazily initialized the first time a reading command is executed</remarks>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int Name;
            internal readonly int FileName;
            internal readonly int TypeName;
            internal readonly int ApiVersion;
            internal readonly int ModuleId;
            internal readonly int IsSingleInstance;
            internal readonly int RestartOnCrash;
            internal readonly int LastWrite;

            /// <summary>
            /// GetOrdinal looks each column up by name, so the physical column order of the table
            /// does not matter as long as all eight names are present in the result set.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Name = record.GetOrdinal("Name");
                FileName = record.GetOrdinal("FileName");
                TypeName = record.GetOrdinal("TypeName");
                ApiVersion = record.GetOrdinal("ApiVersion");
                ModuleId = record.GetOrdinal("ModuleId");
                IsSingleInstance = record.GetOrdinal("IsSingleInstance");
                RestartOnCrash = record.GetOrdinal("RestartOnCrash");
                LastWrite = record.GetOrdinal("LastWrite");
            }
        }
    }
}
