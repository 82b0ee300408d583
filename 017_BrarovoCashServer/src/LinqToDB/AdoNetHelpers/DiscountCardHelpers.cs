/*
 * Maps DiscountCard entities to and from the DiscountCards table using plain ADO.NET commands.
 * Readers run SELECT * queries, cache the column ordinals of the first result set in a static
 * container, and pass each row to Read. Read builds the card through the caller's deserialization
 * context and resolves its two foreign-key Guids into referenced objects. Writers load a card's
 * fields into named parameters and run an UPDATE, then an INSERT when no row changed, all on one
 * command bound to the caller's transaction. Deletions by Id run after every upsert.
 */
using System.Collections.Generic;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Brarovo.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Text;
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class DiscountCardHelpers
    {
        internal const string TableName = "DiscountCards";
        internal const string PkIndexName = "PK_DiscountCards";
        /// <summary>
        /// Holds the ordinals taken from the first reader passed to EnsureColumnIndices. It is
        /// never reset, so every later reader is read with those same positions; this holds only
        /// while each query returns the table's columns in the same order.
        /// </summary>
        private static ColumnIndicesContainer columnIndices = null;
        /// <summary>
        /// Throws InvalidOperationException instead of returning null, so calling Read before any
        /// EnsureColumnIndices fails with a clear message rather than a NullReferenceException.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices is null)
                {
                    throw new InvalidOperationException("Column indices for DiscountCard haven't been initialized yet.");
                }
                return columnIndices;
            }
        }
        /// <summary>
        /// Builds the ordinal cache only on its first call; later calls ignore the record, so a
        /// reader with a different column layout does not refresh it.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Expects the record to be on a row and the column cache to be filled. The Id is read
        /// first because the context creates the root entity from it. On DBNull, the nullable Card,
        /// OwnerNameValue and OwnerNameResourceId become null. After all fields are set, the
        /// context is told the entity is complete, and then the card runs its own
        /// AfterDeserialization, in that order.
        /// </summary>
        internal static DiscountCard Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            var discountCardId = record.GetGuid(ColumnIndices.Id);
            DiscountCard discountCard = deserializationContext.CreateRootEntity<DiscountCard>(discountCardId, typeof(DiscountCard));
            discountCard.Id = record.GetGuid(ColumnIndices.Id);
            discountCard.Revision = record.GetInt32(ColumnIndices.Revision);
            discountCard.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            discountCard.Card = record.IsDBNull(ColumnIndices.Card) ? null : record.GetString(ColumnIndices.Card);
            discountCard.OwnerNameValue = record.IsDBNull(ColumnIndices.OwnerNameValue) ? null : record.GetString(ColumnIndices.OwnerNameValue);
            discountCard.OwnerNameResourceId = record.IsDBNull(ColumnIndices.OwnerNameResourceId) ? null : record.GetString(ColumnIndices.OwnerNameResourceId);
            // The CardDiscountTypeId and PriceCategoryId columns hold Guids. The mapping schema
            // turns each one into an ICardDiscountType or IClientPriceCategory through the same
            // context, and DBNull leaves the reference null.
            discountCard.Type = record.IsDBNull(ColumnIndices.Type) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICardDiscountType>(record.GetGuid(ColumnIndices.Type), deserializationContext);
            discountCard.PriceCategory = record.IsDBNull(ColumnIndices.PriceCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IClientPriceCategory>(record.GetGuid(ColumnIndices.PriceCategory), deserializationContext);
            deserializationContext.OnDeserialized((IRootEntity)discountCard);
            discountCard.AfterDeserialization();
            return discountCard;
        }

        /// <summary>
        /// Creates its own command and disposes it once the rows have been read into the list.
        /// </summary>
        internal static IReadOnlyList<DiscountCard> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            using (IDbCommand command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Overwrites the command's text and clears its transaction, so the query runs outside any
        /// transaction the command carried. Returns an empty list when the table has no rows.
        /// </summary>
        internal static IReadOnlyList<DiscountCard> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [DiscountCards]";
            List<DiscountCard> discountCards = new List<DiscountCard>();
            using (IDataReader reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    discountCards.Add(Read(reader, deserializationContext));
                }
                return discountCards;
            }
        }

        /// <summary>
        /// Returns the card whose Id equals id, or null when no row matches; only the first row of
        /// the result is read. The new command has no parameters yet, so none are cleared.
        /// </summary>
        internal static DiscountCard? ReadOrDefault(IDbConnection connection, System.Guid id, IDeserializationContext deserializationContext)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [DiscountCards] WHERE [Id]=@Id";
                command.AddParameter("Id", id);
                command.Transaction = null;
                using (IDataReader reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    return reader.Read()
                        ? Read(reader, deserializationContext)
                        : null;
                }
            }
        }

        /// <summary>
        /// Clears the parameters first because the command may be reused, so values bound by an
        /// earlier statement do not stay on it. Also drops the command's transaction before
        /// executing.
        /// </summary>
        internal static DiscountCard? ReadOrDefault(IDbCommand command, System.Guid id, IDeserializationContext deserializationContext)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }
            command.CommandText = "SELECT * FROM [DiscountCards] WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;
            using (IDataReader reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read()
                    ? Read(reader, deserializationContext)
                    : null;
            }
        }

        /// <summary>
        /// Writes every column, including Id, and returns the count from ExecuteNonQueryChecked.
        /// Null strings and null references are sent as DBNull.
        /// </summary>
        internal static int Insert(DiscountCard discountCard, IDbCommand command)
        {
            if (discountCard is null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "INSERT INTO [DiscountCards] ([Id], [Revision], [Deleted], [Card], [OwnerNameValue], [OwnerNameResourceId], [CardDiscountTypeId], [PriceCategoryId]) " +
                "VALUES (@Id, @Revision, @Deleted, @Card, @OwnerNameValue, @OwnerNameResourceId, @CardDiscountTypeId, @PriceCategoryId)";
            command.Parameters.Clear();
            command.AddParameter("Id", discountCard.Id);
            command.AddParameter("Revision", discountCard.Revision);
            command.AddParameter("Deleted", discountCard.Deleted);
            command.AddParameter("Card", (object)discountCard.Card ?? DBNull.Value);
            command.AddParameter("OwnerNameValue", (object)discountCard.OwnerNameValue ?? DBNull.Value);
            command.AddParameter("OwnerNameResourceId", (object)discountCard.OwnerNameResourceId ?? DBNull.Value);
            // The reference is cast to IWithId<Guid> and its Id is read with ?., so a null Type
            // gives a null object, which ?? turns into DBNull. A set Type stores only its Guid.
            command.AddParameter("CardDiscountTypeId", (object)((IWithId<Guid>)discountCard.Type)?.Id ?? DBNull.Value);
            command.AddParameter("PriceCategoryId", (object)((IWithId<Guid>)discountCard.PriceCategory)?.Id ?? DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Matches on Id and sets every other column. The returned count is 0 when no row has that
        /// Id, and UpdateOrInsertAndDelete uses that to decide on an insert.
        /// </summary>
        internal static int Update(DiscountCard discountCard, IDbCommand command)
        {
            if (discountCard is null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "UPDATE [DiscountCards] SET [Revision]=@Revision, [Deleted]=@Deleted, [Card]=@Card, [OwnerNameValue]=@OwnerNameValue, " +
                "[OwnerNameResourceId]=@OwnerNameResourceId, [CardDiscountTypeId]=@CardDiscountTypeId, [PriceCategoryId]=@PriceCategoryId WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", discountCard.Id);
            command.AddParameter("Revision", discountCard.Revision);
            command.AddParameter("Deleted", discountCard.Deleted);
            command.AddParameter("Card", (object)discountCard.Card ?? DBNull.Value);
            command.AddParameter("OwnerNameValue", (object)discountCard.OwnerNameValue ?? DBNull.Value);
            command.AddParameter("OwnerNameResourceId", (object)discountCard.OwnerNameResourceId ?? DBNull.Value);
            command.AddParameter("CardDiscountTypeId", (object)((IWithId<Guid>)discountCard.Type)?.Id ?? DBNull.Value);
            command.AddParameter("PriceCategoryId", (object)((IWithId<Guid>)discountCard.PriceCategory)?.Id ?? DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps the single card in a one-element array and takes the batch path with no deletions
        /// and no callback.
        /// </summary>
        internal static void UpdateOrInsert(DiscountCard discountCard, IDbTransaction transaction)
        {
            if (discountCard is null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }
            UpdateOrInsert(new[] { discountCard }, transaction);
        }

        /// <summary>
        /// A null collection is rejected inside UpdateOrInsertAndDelete.
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<DiscountCard> discountCards, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete
            (
                discountCards,
                idsToDelete: Array.Empty<System.Guid>(),
                transaction,
                onUpdate: null
            );
        }

        /// <summary>
        /// Runs every statement on one command bound to transaction, so the caller commits or rolls
        /// back. Each card is updated first: if exactly one row is affected, onUpdate is called;
        /// otherwise the card is inserted. For cards A (already stored) and B (new), Update(A)
        /// returns 1 and onUpdate(A) runs, while Update(B) returns 0 and Insert(B) runs. Deletions
        /// run only after all upserts, so an Id that appears in both lists ends up deleted.
        /// </summary>
        internal static void UpdateOrInsertAndDelete
        (
            IReadOnlyCollection<DiscountCard> discountCards,
            IReadOnlyCollection<System.Guid> idsToDelete,
            IDbTransaction transaction,
            Action<DiscountCard>? onUpdate = null
        )
        {
            if (discountCards is null)
            {
                throw new ArgumentNullException(nameof(discountCards));
            }
            if (idsToDelete is null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction is null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }
            // The command comes from the transaction's connection, so the transaction must still
            // have one.
            using (IDbCommand command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                foreach (DiscountCard discountCard in discountCards)
                {
                    if (Update(discountCard, command) == 1)
                    {
                        onUpdate?.Invoke(discountCard);
                    }
                    else
                    {
                        Insert(discountCard, command);
                    }
                }
                foreach (System.Guid id in idsToDelete)
                {
                    // The text is reset inside the loop because the shared command may last have
                    // held an UPDATE or INSERT. Parameters are cleared each time so only the
                    // current @Id is bound.
                    command.CommandText = "DELETE FROM [DiscountCards] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Stores the position of each needed column in a result set, looked up once by name;
        /// GetOrdinal throws if a column is missing.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {

            internal readonly int Id;
            internal readonly int Revision;
            internal readonly int Deleted;
            internal readonly int Card;
            internal readonly int OwnerNameValue;
            internal readonly int OwnerNameResourceId;
            internal readonly int Type;
            internal readonly int PriceCategory;

            public ColumnIndicesContainer(IDataRecord record)
            {
                this.Id = record.GetOrdinal("Id");
                this.Revision = record.GetOrdinal("Revision");
                this.Deleted = record.GetOrdinal("Deleted");
                this.Card = record.GetOrdinal("Card");
                this.OwnerNameValue = record.GetOrdinal("OwnerNameValue");
                this.OwnerNameResourceId = record.GetOrdinal("OwnerNameResourceId");
                // The Type and PriceCategory fields hold the positions of the foreign-key columns
                // CardDiscountTypeId and PriceCategoryId.
                this.Type = record.GetOrdinal("CardDiscountTypeId");
                this.PriceCategory = record.GetOrdinal("PriceCategoryId");
            }
        }
    }
}
