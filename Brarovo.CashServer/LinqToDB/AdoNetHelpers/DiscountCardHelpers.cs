/*
 * Maps rows of the DiscountCards table to DiscountCard objects and back using plain ADO.NET
 * commands. Every read runs through a shared cache of column ordinals that EnsureColumnIndices
 * fills from the first reader it is given. Read then builds each entity through the caller's
 * deserialization context and turns the two Guid reference columns into objects. Writes are
 * parameterized INSERT and UPDATE statements keyed by Id. UpdateOrInsertAndDelete runs them inside
 * a caller-owned transaction: it tries an update first, inserts when no row matched, and then
 * deletes the requested ids.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Reflection;
    using Brarovo.CashServer.Data;

    internal static class DiscountCardHelpers
    {
        /// <summary>
        /// Interpolated in square brackets into every statement this class builds, so all queries
        /// and writes target the table named here.
        /// </summary>
        public const string TableName = "DiscountCards";
        public const string PkIndexName = "PK_DiscountCards";

        /// <summary>
        /// Stores the position of each column in a result set, so Read can call the typed getters
        /// by index instead of resolving a name for every row.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Revision;
            public readonly int Deleted;
            public readonly int Card;
            public readonly int OwnerNameValue;
            public readonly int OwnerNameResourceId;
            public readonly int Type;
            public readonly int PriceCategory;

            public ColumnIndicesContainer(IDataRecord record)
            {
                this.Id = record.GetOrdinal(nameof(Id));
                this.Revision = record.GetOrdinal(nameof(Revision));
                this.Deleted = record.GetOrdinal(nameof(Deleted));
                this.Card = record.GetOrdinal(nameof(Card));
                this.OwnerNameValue = record.GetOrdinal(nameof(OwnerNameValue));
                this.OwnerNameResourceId = record.GetOrdinal(nameof(OwnerNameResourceId));
                // The Type and PriceCategory properties live in columns whose names differ from
                // the property names, so these two lookups use the column names. GetOrdinal throws
                // if a column is missing, so a schema without one of these columns fails here
                // rather than in Read.
                this.Type = record.GetOrdinal("CardDiscountTypeId");
                this.PriceCategory = record.GetOrdinal("PriceCategoryId");
            }
        }

        /// <summary>
        /// One instance is shared by every reader in the process. EnsureColumnIndices sets it once
        /// and nothing replaces it, so every later result set is read with the ordinals taken from
        /// the first one. Every query here is SELECT * on the same table, so the ordinals follow
        /// that table's column order.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Reached when Read is called on a record before any query method has run
                // EnsureColumnIndices.
                if (columnIndices is null)
                {
                    throw new InvalidOperationException($"Column indices for {nameof(DiscountCard)} haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Only the first call does any work. Later records, even from other readers, reuse the
            // cached ordinals.
            if (!(columnIndices is null))
            {
                return;
            }

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Maps the row the record is currently positioned on; the ordinal cache must already be
        /// filled. The entity is created through the context from its id before any field is set.
        /// The context is notified only after every column has been copied onto it.
        /// </summary>
        public static DiscountCard Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            var id = record.GetGuid(ColumnIndices.Id);
            var result = deserializationContext.CreateRootEntity<DiscountCard>(id, typeof(DiscountCard));

            result.Id = record.GetGuid(ColumnIndices.Id);
            result.Revision = record.GetInt32(ColumnIndices.Revision);
            result.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            // A NULL string column becomes a null property, so GetString is never called on
            // DBNull.
            result.Card = record.IsDBNull(ColumnIndices.Card) ? null : record.GetString(ColumnIndices.Card);
            result.OwnerNameValue = record.IsDBNull(ColumnIndices.OwnerNameValue) ? null : record.GetString(ColumnIndices.OwnerNameValue);
            result.OwnerNameResourceId = record.IsDBNull(ColumnIndices.OwnerNameResourceId) ? null : record.GetString(ColumnIndices.OwnerNameResourceId);
            // The reference columns hold only a Guid. The mapping schema converts that Guid into
            // the referenced object using the same context, and a NULL column leaves the property
            // null.
            result.Type = record.IsDBNull(ColumnIndices.Type) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICardDiscountType>(record.GetGuid(ColumnIndices.Type), deserializationContext);
            result.PriceCategory = record.IsDBNull(ColumnIndices.PriceCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IClientPriceCategory>(record.GetGuid(ColumnIndices.PriceCategory), deserializationContext);

            // The context is notified before the entity's own AfterDeserialization runs, and both
            // see a fully populated object.
            deserializationContext.OnDeserialized(result);
            result.AfterDeserialization();

            return result;
        }

        /// <summary>
        /// Creates a command on the caller's connection, delegates to the command overload and
        /// disposes the command afterwards. The connection itself is not closed here.
        /// </summary>
        public static IReadOnlyList<DiscountCard> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        public static IReadOnlyList<DiscountCard> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // The command is detached from any transaction and its text replaced, so a command
            // that was used elsewhere runs this full-table read outside that transaction.
            command.Transaction = null;
            command.CommandText = $@"SELECT * FROM [{TableName}]";

            var result = new List<DiscountCard>();
            using (var reader = command.ExecuteReader())
            {
                // Called before the first Read so the ordinals are taken from the reader's schema
                // even when the table has no rows; in that case the returned list is empty.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader, deserializationContext));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the row with the given Id, or null when there is none. If several rows matched,
        /// only the first would be mapped.
        /// </summary>
        public static DiscountCard ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            using (var command = connection.CreateCommand())
            {
                // The id is bound as a parameter; only the constant table name is part of the SQL
                // text.
                command.CommandText = $@"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
                command.AddParameter("Id", id);

                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    if (reader.Read())
                    {
                        var item = Read(reader, deserializationContext);
                        return item;
                    }
                    return null;
                }
            }
        }

        public static DiscountCard ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            command.CommandText = $@"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
            // This overload may receive a command that has been used before, so its old parameters
            // are cleared before @Id is added.
            command.Parameters.Clear();
            command.AddParameter("Id", id);

            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                if (reader.Read())
                {
                    var item = Read(reader, deserializationContext);
                    return item;
                }
                return null;
            }
        }

        /// <summary>
        /// Writes all eight columns from the entity and returns the row count from
        /// ExecuteNonQueryChecked. The caller owns the command and its transaction; its text and
        /// parameters are overwritten.
        /// </summary>
        public static int Insert(DiscountCard discountCard, IDbCommand command)
        {
            if (discountCard is null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }

            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = $@"INSERT INTO [{TableName}] ([{nameof(discountCard.Id)}], [{nameof(discountCard.Revision)}], [{nameof(discountCard.Deleted)}], [{nameof(discountCard.Card)}], [{nameof(discountCard.OwnerNameValue)}], [{nameof(discountCard.OwnerNameResourceId)}], [CardDiscountTypeId], [PriceCategoryId]) VALUES (@{nameof(discountCard.Id)}, @{nameof(discountCard.Revision)}, @{nameof(discountCard.Deleted)}, @{nameof(discountCard.Card)}, @{nameof(discountCard.OwnerNameValue)}, @{nameof(discountCard.OwnerNameResourceId)}, @CardDiscountTypeId, @PriceCategoryId)";

            // Cleared first because UpdateOrInsertAndDelete reuses one command for every update,
            // insert and delete.
            command.Parameters.Clear();
            command.AddParameter(nameof(discountCard.Id), discountCard.Id);
            command.AddParameter(nameof(discountCard.Revision), discountCard.Revision);
            command.AddParameter(nameof(discountCard.Deleted), discountCard.Deleted);
            // A null string is bound as DBNull.Value so the column is stored as NULL, which Read
            // maps back to null.
            if (discountCard.Card != null)
            {
                command.AddParameter(nameof(discountCard.Card), discountCard.Card);
            }
            else
            {
                command.AddParameter(nameof(discountCard.Card), DBNull.Value);
            }

            if (discountCard.OwnerNameValue != null)
            {
                command.AddParameter(nameof(discountCard.OwnerNameValue), discountCard.OwnerNameValue);
            }
            else
            {
                command.AddParameter(nameof(discountCard.OwnerNameValue), DBNull.Value);
            }

            if (discountCard.OwnerNameResourceId != null)
            {
                command.AddParameter(nameof(discountCard.OwnerNameResourceId), discountCard.OwnerNameResourceId);
            }
            else
            {
                command.AddParameter(nameof(discountCard.OwnerNameResourceId), DBNull.Value);
            }

            // References are stored by their Id only, and a null reference writes NULL to the id
            // column.
            if (!(discountCard.Type is null))
            {
                command.AddParameter("CardDiscountTypeId", discountCard.Type.Id);
            }
            else
            {
                command.AddParameter("CardDiscountTypeId", DBNull.Value);
            }

            if (!(discountCard.PriceCategory is null))
            {
                command.AddParameter("PriceCategoryId", discountCard.PriceCategory.Id);
            }
            else
            {
                command.AddParameter("PriceCategoryId", DBNull.Value);
            }

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Overwrites every column except Id on the row keyed by Id and returns the number of rows
        /// changed. UpdateOrInsertAndDelete uses that count to decide whether the row already
        /// existed.
        /// </summary>
        public static int Update(DiscountCard discountCard, IDbCommand command)
        {
            if (discountCard is null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }

            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = $@"UPDATE [{TableName}] SET [{nameof(discountCard.Revision)}]=@{nameof(discountCard.Revision)}, [{nameof(discountCard.Deleted)}]=@{nameof(discountCard.Deleted)}, [{nameof(discountCard.Card)}]=@{nameof(discountCard.Card)}, [{nameof(discountCard.OwnerNameValue)}]=@{nameof(discountCard.OwnerNameValue)}, [{nameof(discountCard.OwnerNameResourceId)}]=@{nameof(discountCard.OwnerNameResourceId)}, [CardDiscountTypeId]=@CardDiscountTypeId, [PriceCategoryId]=@PriceCategoryId WHERE [{nameof(discountCard.Id)}]=@{nameof(discountCard.Id)}";

            command.Parameters.Clear();
            // Id is bound even though it appears only in the WHERE clause, since it selects the
            // row to change.
            command.AddParameter(nameof(discountCard.Id), discountCard.Id);
            command.AddParameter(nameof(discountCard.Revision), discountCard.Revision);
            command.AddParameter(nameof(discountCard.Deleted), discountCard.Deleted);
            if (discountCard.Card != null)
            {
                command.AddParameter(nameof(discountCard.Card), discountCard.Card);
            }
            else
            {
                command.AddParameter(nameof(discountCard.Card), DBNull.Value);
            }

            if (discountCard.OwnerNameValue != null)
            {
                command.AddParameter(nameof(discountCard.OwnerNameValue), discountCard.OwnerNameValue);
            }
            else
            {
                command.AddParameter(nameof(discountCard.OwnerNameValue), DBNull.Value);
            }

            if (discountCard.OwnerNameResourceId != null)
            {
                command.AddParameter(nameof(discountCard.OwnerNameResourceId), discountCard.OwnerNameResourceId);
            }
            else
            {
                command.AddParameter(nameof(discountCard.OwnerNameResourceId), DBNull.Value);
            }

            if (!(discountCard.Type is null))
            {
                command.AddParameter("CardDiscountTypeId", discountCard.Type.Id);
            }
            else
            {
                command.AddParameter("CardDiscountTypeId", DBNull.Value);
            }

            if (!(discountCard.PriceCategory is null))
            {
                command.AddParameter("PriceCategoryId", discountCard.PriceCategory.Id);
            }
            else
            {
                command.AddParameter("PriceCategoryId", DBNull.Value);
            }

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps the single card in a one-element array, so it takes the same update-then-insert
        /// path with no deletes and no callback.
        /// </summary>
        public static void UpdateOrInsert(DiscountCard discountCard, IDbTransaction transaction)
        {
            if (discountCard == null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }

            UpdateOrInsert(new[] { discountCard }, transaction);
        }

        /// <summary>
        /// Passes an empty delete list and no onUpdate callback, so only updates and inserts run.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<DiscountCard> discountCards, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(discountCards, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Runs every statement on one command bound to the caller's transaction; committing or
        /// rolling back is left to the caller. All cards are written before any delete, so an id
        /// that appears in both collections ends up deleted. Empty collections run no statements.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<DiscountCard> discountCards, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<DiscountCard> onUpdate = null)
        {
            if (discountCards == null)
            {
                throw new ArgumentNullException(nameof(discountCards));
            }

            if (idsToDelete is null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // The command is created on the transaction's connection and disposed when all
            // statements are done.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;

                foreach (var item in discountCards)
                {
                    var rows = Update(item, command);
                    // A count of 1 means the row existed. Any other count, normally 0 for an
                    // unknown Id, leads to an insert on the same command, and onUpdate runs only
                    // for updated cards. Example: card A is stored and card B is new. Update(A)
                    // returns 1, so onUpdate(A) runs; Update(B) returns 0, so B is inserted.
                    if (rows == 1)
                    {
                        onUpdate?.Invoke(item);
                    }
                    else
                    {
                        Insert(item, command);
                    }
                }

                foreach (var id in idsToDelete)
                {
                    // The text is set on every pass because Update and Insert overwrote it. Each
                    // id gets its own DELETE statement.
                    command.CommandText = $@"DELETE FROM [{TableName}] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
