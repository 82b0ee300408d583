/*
 * Moves rows of the FrontEntities table into FrontEntityItem objects and writes them back through
 * ADO.NET. The Id, Type and Xml column positions are looked up once by EnsureColumnIndices and
 * kept in a static field, and Read fetches each value through that field. Insert and Update each
 * reset the command they receive, so callers can run a sequence of statements on one command
 * object. UpdateOrInsertAndDelete drives that sequence in a single transaction: an update per
 * item, an insert for any item whose update did not affect exactly one row, then a delete per
 * listed id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    // ReSharper disable once InconsistentNaming
    internal static class FrontEntityItemHelpers
    {
        /// <summary>
        /// The queries in this class hard-code the table name, so renaming the table means changing
        /// them as well as this constant.
        /// </summary>
        public const string TableName = @"FrontEntities";
        public const string PkIndexName = @"PK_FrontEntities";

        /// <remarks>
        /// Indices are valid (if not null) only within ADO .NET data reader where they were acquired.
        /// </remarks>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Read goes through this getter for every column it reads, so calling Read before any
        /// reader has filled the cache throws InvalidOperationException.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException(@"Column indices for FrontEntityItem haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// The first record passed in fixes the cached positions; every later call sees a non-null
        /// cache and returns without looking anything up.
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
        /// Keeps the position of each column, found by its name, so SELECT * output can be read by
        /// position.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Type;
            public readonly int Xml;

            /// <summary>
            /// If the result set has no Id, Type or Xml column, GetOrdinal fails here before any
            /// row is read.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal(@"Id");
                Type = record.GetOrdinal(@"Type");
                Xml = record.GetOrdinal(@"Xml");
            }
        }

        /// <summary>
        /// Reads the row the reader is currently on and leaves the reader where it is; callers
        /// advance it first.
        /// </summary>
        public static FrontEntityItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Xml is the only column checked for NULL and becomes a null string, mirroring the
            // DBNull.Value that the write methods send; Id and Type are read as Guid and string
            // directly.
            return new FrontEntityItem
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                Xml = record.IsDBNull(ColumnIndices.Xml) ? null : record.GetString(ColumnIndices.Xml),
            };
        }

        /// <summary>
        /// Reads all instances from database.
        /// </summary>
        public static IReadOnlyList<FrontEntityItem> ReadAll(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // The list returned by ReadAll is already complete, so disposing the command here
            // leaves the result unaffected.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<FrontEntityItem> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Resets any transaction a reused command still holds from earlier writes, so the
            // select runs outside it.
            command.Transaction = null;
            
            command.CommandText = @"SELECT * FROM [FrontEntities]";

            // Every row is copied before the reader closes at the end of its using block; no rows
            // give an empty list.
            var items = new List<FrontEntityItem>();

            using (var reader = command.ExecuteReader())
            {
                // Positions must be cached before the loop, because Read depends on ColumnIndices.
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
        public static FrontEntityItem ReadOrDefault(IDbConnection connection, Guid id)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // The command is new here, so @Id can be added without first clearing parameters.
            using (var command = connection.CreateCommand())
            {
                command.CommandText = @"SELECT * FROM [FrontEntities] WHERE [Id]=@Id";
                command.AddParameter(@"Id", id);

                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);

                    // Reads just the first row; the result is null when no row has that Id.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <returns>
        /// An instance or null if not found.
        /// </returns>
        public static FrontEntityItem ReadOrDefault(IDbCommand command, Guid id)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"SELECT * FROM [FrontEntities] WHERE [Id]=@Id";

            // Clearing first keeps parameters from an earlier statement on this command from
            // clashing with @Id.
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
        public static int Insert(FrontEntityItem frontEntityItem, IDbCommand command)
        {
            if (frontEntityItem == null)
            {
                throw new ArgumentNullException(nameof(frontEntityItem));
            }

            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"INSERT INTO [FrontEntities] ([Id], [Type], [Xml]) VALUES (@Id, @Type, @Xml)";

            // Earlier parameters are removed so this command can follow an Update or Insert on the
            // same object.
            command.Parameters.Clear();
            
            command.AddParameter(@"Id", frontEntityItem.Id);
            command.AddParameter(@"Type", frontEntityItem.Type);
            // A null Xml becomes DBNull.Value so the database stores NULL, which Read later maps
            // back to null.
            if (frontEntityItem.Xml != null)
            {
                command.AddParameter(@"Xml", frontEntityItem.Xml);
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
        public static int Update(FrontEntityItem frontEntityItem, IDbCommand command)
        {
            if (frontEntityItem == null)
            {
                throw new ArgumentNullException(nameof(frontEntityItem));
            }

            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Matches by Id alone. If no row has the Id, nothing is written and the count is 0,
            // which tells UpdateOrInsertAndDelete to insert the item instead.
            command.CommandText = @"UPDATE [FrontEntities] SET [Type]=@Type, [Xml]=@Xml WHERE [Id]=@Id";

            command.Parameters.Clear();

            command.AddParameter(@"Id", frontEntityItem.Id);
            command.AddParameter(@"Type", frontEntityItem.Type);
            if (frontEntityItem.Xml != null)
            {
                command.AddParameter(@"Xml", frontEntityItem.Xml);
            }
            else
            {
                command.AddParameter(@"Xml", DBNull.Value);
            }

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// The item is checked here because the collection overload would see only the array
        /// wrapping it.
        /// </summary>
        public static void UpdateOrInsert(FrontEntityItem frontEntityItem, IDbTransaction transaction)
        {
            if (frontEntityItem == null)
            {
                throw new ArgumentNullException(nameof(frontEntityItem));
            }

            UpdateOrInsert(new[] { frontEntityItem }, transaction);
        }

        /// <remarks>
        /// Tries to update items. Items that were not updated are inserted into the database.
        /// </remarks>
        public static void UpdateOrInsert(IReadOnlyCollection<FrontEntityItem> frontEntityItems, IDbTransaction transaction)
        {
            // Runs the combined method with an empty id list and no callback, so only updates and
            // inserts happen.
            UpdateOrInsertAndDelete(frontEntityItems, Array.Empty<Guid>(), transaction, null);
        }

        /// <remarks>
        /// Tries to update items. Items that were not updated are inserted into the database.
        /// Items with the given ids are deleted from the database.
        /// </remarks>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<FrontEntityItem> frontEntityItems, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<FrontEntityItem> onUpdate = null)
        {
            if (frontEntityItems == null)
            {
                throw new ArgumentNullException(nameof(frontEntityItems));
            }

            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // One command is shared by all statements below; each helper sets its own text and
            // parameters before running.
            using (var command = transaction.Connection.CreateCommand())
            {
                // Every statement in this call joins the caller's transaction, and the caller
                // decides whether to commit.
                command.Transaction = transaction;

                foreach (var frontEntityItem in frontEntityItems)
                {
                    var cnt = Update(frontEntityItem, command);
                    // Example: a new Id gives cnt 0 and the item is inserted without onUpdate; an
                    // Id already in the table gives cnt 1, onUpdate is invoked and the insert is
                    // skipped.
                    if (cnt == 1)
                    {
                        onUpdate?.Invoke(frontEntityItem);

                        continue;
                    }

                    Insert(frontEntityItem, command);
                }

                // Deletes come after all updates and inserts, so an Id in both lists ends up
                // deleted.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = @"DELETE FROM [FrontEntities] WHERE [Id]=@Id";

                    // Clears whatever parameters the last update, insert or delete left behind
                    // before binding this delete's @Id.
                    command.Parameters.Clear();
                    command.AddParameter(@"Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
