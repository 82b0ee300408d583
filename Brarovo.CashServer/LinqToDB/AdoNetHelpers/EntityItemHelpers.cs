/*
 * Maps rows of the Entities table to EntityItem objects and back, using plain ADO.NET commands.
 * Readers look up the Id, Type and Xml column positions once and keep them in a static cache
 * through EnsureColumnIndices. Read then pulls values by those cached positions, so it can only
 * run after some reader has filled the cache. Write methods take a caller-supplied command and
 * overwrite its text and parameters each time, so one command can carry many statements.
 * UpdateOrInsertAndDelete puts these together inside one transaction: it updates each item,
 * inserts it when the update does not hit exactly one row, and then deletes the listed ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    // ReSharper disable once InconsistentNaming
    internal static class EntityItemHelpers
    {
        /// <summary>
        /// The SQL strings in this class spell the table name out literally, so renaming the table
        /// means changing them as well as this constant.
        /// </summary>
        public const string TableName = @"Entities";
        public const string PkIndexName = @"PK_Entities";

        /// <remarks>
        /// Indices are valid (if not null) only within ADO .NET data reader where they were acquired.
        /// </remarks>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Read goes through this getter for every column, so reading before any reader has passed
        /// through EnsureColumnIndices throws InvalidOperationException rather than reading at some
        /// default position.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException(@"Column indices for EntityItem haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// Fills the cache from the first record passed in and returns at once on every later call,
        /// so column positions are looked up once, not once per reader or per row.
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
        /// Holds each column's position, found by name, so SELECT * results can be read by position
        /// whatever order the columns come in.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Type;
            public readonly int Xml;

            /// <summary>
            /// GetOrdinal resolves by column name, so a result set missing any of the three columns
            /// fails here, before any row is read.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal(@"Id");
                Type = record.GetOrdinal(@"Type");
                Xml = record.GetOrdinal(@"Xml");
            }
        }

        /// <summary>
        /// Builds one EntityItem from the reader's current row without advancing it, so the caller
        /// must already have called Read on the reader.
        /// </summary>
        public static EntityItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Only Xml is checked for database NULL and turned into a null string, matching the
            // DBNull.Value that Insert and Update write; Id and Type are read directly.
            return new EntityItem
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                Xml = record.IsDBNull(ColumnIndices.Xml) ? null : record.GetString(ColumnIndices.Xml),
            };
        }

        /// <summary>
        /// Reads all instances from database.
        /// </summary>
        public static IReadOnlyList<EntityItem> ReadAll(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // The command is created and disposed here, which is fine because ReadAll copies every
            // row into a list before it returns.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<EntityItem> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clears any transaction left on a reused command, so the select runs outside it.
            command.Transaction = null;
            
            command.CommandText = @"SELECT * FROM [Entities]";

            // Rows are gathered eagerly because the reader closes when its using block ends; an
            // empty table gives an empty list, never null.
            var items = new List<EntityItem>();

            using (var reader = command.ExecuteReader())
            {
                // Column positions must be cached before the first Read call below, which reads
                // through ColumnIndices.
                EnsureColumnIndices(reader);

                while (reader.Read())
                {
                    items.Add(Read(reader));
                }
            }

            return items;
        }

        /// <returns>
        /// An instance or null if not found.
        /// </returns>
        public static EntityItem ReadOrDefault(IDbConnection connection, Guid id)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // A fresh command has no earlier parameters, so unlike the command overload this one
            // does not clear them.
            using (var command = connection.CreateCommand())
            {
                command.CommandText = @"SELECT * FROM [Entities] WHERE [Id]=@Id";
                command.AddParameter(@"Id", id);

                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);

                    // Only the first row is read; the result is null when the query returns none.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <returns>
        /// An instance or null if not found.
        /// </returns>
        public static EntityItem ReadOrDefault(IDbCommand command, Guid id)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"SELECT * FROM [Entities] WHERE [Id]=@Id";

            // A reused command may still hold parameters from an earlier statement, so they are
            // cleared to avoid a duplicate @Id.
            command.Parameters.Clear();
            command.AddParameter(@"Id", id);

            command.Transaction = null;

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                return reader.Read() ? Read(reader) : null;
            }
        }

        /// <returns>
        /// A number of affected rows in the database.
        /// </returns>
        public static int Insert(EntityItem entityItem, IDbCommand command)
        {
            if (entityItem == null)
            {
                throw new ArgumentNullException(nameof(entityItem));
            }

            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"INSERT INTO [Entities] ([Id], [Type], [Xml]) VALUES (@Id, @Type, @Xml)";

            // Clearing first lets the same command be reused straight after an Update or another
            // Insert.
            command.Parameters.Clear();
            
            command.AddParameter(@"Id", entityItem.Id);
            command.AddParameter(@"Type", entityItem.Type);
            // A null Xml is sent as DBNull.Value so the column stores SQL NULL, which Read turns
            // back into null.
            if (entityItem.Xml != null)
            {
                command.AddParameter(@"Xml", entityItem.Xml);
            }
            else
            {
                command.AddParameter(@"Xml", DBNull.Value);
            }

            return command.ExecuteNonQueryChecked();
        }

        /// <returns>
        /// A number of affected rows in the database.
        /// </returns>
        public static int Update(EntityItem entityItem, IDbCommand command)
        {
            if (entityItem == null)
            {
                throw new ArgumentNullException(nameof(entityItem));
            }

            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The row is matched on Id only, and the returned count shows whether such a row
            // existed. When no row matches, nothing changes and the count is 0, which
            // UpdateOrInsertAndDelete reads as the signal to insert.
            command.CommandText = @"UPDATE [Entities] SET [Type]=@Type, [Xml]=@Xml WHERE [Id]=@Id";

            command.Parameters.Clear();

            command.AddParameter(@"Id", entityItem.Id);
            command.AddParameter(@"Type", entityItem.Type);
            if (entityItem.Xml != null)
            {
                command.AddParameter(@"Xml", entityItem.Xml);
            }
            else
            {
                command.AddParameter(@"Xml", DBNull.Value);
            }

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// The item is checked here because the collection overload would only see a one-element
        /// array.
        /// </summary>
        public static void UpdateOrInsert(EntityItem entityItem, IDbTransaction transaction)
        {
            if (entityItem == null)
            {
                throw new ArgumentNullException(nameof(entityItem));
            }

            UpdateOrInsert(new[] { entityItem }, transaction);
        }

        /// <remarks>
        /// Tries to update items. Items that were not updated are inserted into the database.
        /// </remarks>
        public static void UpdateOrInsert(IReadOnlyCollection<EntityItem> entityItems, IDbTransaction transaction)
        {
            // Passes an empty id list and no callback, so nothing is deleted and updated items are
            // not reported.
            UpdateOrInsertAndDelete(entityItems, Array.Empty<Guid>(), transaction, null);
        }

        /// <remarks>
        /// Tries to update items. Items that were not updated are inserted into the database.
        /// Items with the given ids are deleted from the database.
        /// </remarks>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<EntityItem> entityItems, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<EntityItem> onUpdate = null)
        {
            if (entityItems == null)
            {
                throw new ArgumentNullException(nameof(entityItems));
            }

            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // One command serves every statement, because each helper rewrites CommandText and
            // clears Parameters before binding its own.
            using (var command = transaction.Connection.CreateCommand())
            {
                // Every update, insert and delete joins the caller's transaction; commit and
                // rollback are left to the caller.
                command.Transaction = transaction;

                foreach (var entityItem in entityItems)
                {
                    var cnt = Update(entityItem, command);
                    // Example: for an item whose Id is not in the table, cnt is 0, so onUpdate is
                    // skipped and the item is inserted. For an existing Id, cnt is 1, so onUpdate
                    // runs and no insert follows. Any count other than 1 leads to an insert.
                    if (cnt == 1)
                    {
                        onUpdate?.Invoke(entityItem);

                        continue;
                    }

                    Insert(entityItem, command);
                }

                // Deletes run only after all updates and inserts, so an id that appears both among
                // the items and in idsToDelete ends up removed.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = @"DELETE FROM [Entities] WHERE [Id]=@Id";

                    // Drops the Id, Type and Xml parameters left by the last update or insert, or
                    // the previous delete's @Id, before binding this delete's single @Id.
                    command.Parameters.Clear();
                    command.AddParameter(@"Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
