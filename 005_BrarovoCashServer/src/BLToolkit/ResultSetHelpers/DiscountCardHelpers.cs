/*
 * Maps the DiscountCards table of a SQL Server Compact database to DiscountCard objects and back,
 * using table-direct result sets instead of SQL text. Every method that opens a result set first
 * calls EnsureColumnIndices, which caches the column ordinals in a static field shared by all
 * calls; Read, Insert and Update then address columns only through that cache. Reads run with no
 * transaction and go through the deserialization context, which creates each entity by id and is
 * told when it is filled. Writes run inside a caller-supplied transaction: each card is looked up
 * by its primary key and then updated or inserted, and ids marked for deletion are removed
 * afterwards.
 */
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;


namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class DiscountCardHelpers
    {
        public const string TableName = "DiscountCards";

        public const string PkIndexName = "PK_DiscountCards";

        /// <summary>
        /// Set once by the first result set and never recomputed, so every later call reuses the
        /// same ordinals for the life of the process.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws until some method that opens a result set has run, so calling Insert or Update
        /// directly with a result set before any read or upsert fails here.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for DiscountCard haven't been initialized yet.");
                return columnIndices;
            }
        }

        /// <summary>
        /// The first caller wins; later result sets are assumed to have the same column layout and
        /// are not inspected.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Expects the record to be already positioned on a row. Type and PriceCategory are stored
        /// as Guid foreign keys and are turned back into objects through the mapping schema with
        /// the same context; a database null gives a null reference.
        /// </summary>
        public static DiscountCard Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));
            var id = record.GetGuid(ColumnIndices.Id);
            // The context creates the entity from its id before any field is set, and
            // OnDeserialized is called only after all columns have been copied.
            var discountCard = deserializationContext.CreateRootEntity<DiscountCard>(id, typeof(DiscountCard));
            discountCard.Id = record.GetGuid(ColumnIndices.Id);
            discountCard.Revision = record.GetInt32(ColumnIndices.Revision);
            discountCard.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            discountCard.Card = record.IsDBNull(ColumnIndices.Card) ? null : record.GetString(ColumnIndices.Card);
            discountCard.OwnerNameValue = record.IsDBNull(ColumnIndices.OwnerNameValue) ? null : record.GetString(ColumnIndices.OwnerNameValue);
            discountCard.OwnerNameResourceId = record.IsDBNull(ColumnIndices.OwnerNameResourceId) ? null : record.GetString(ColumnIndices.OwnerNameResourceId);
            discountCard.Type = record.IsDBNull(ColumnIndices.Type) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICardDiscountType>(record.GetGuid(ColumnIndices.Type), deserializationContext);
            discountCard.PriceCategory = record.IsDBNull(ColumnIndices.PriceCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IClientPriceCategory>(record.GetGuid(ColumnIndices.PriceCategory), deserializationContext);
            deserializationContext.OnDeserialized(discountCard);
            discountCard.AfterDeserialization();
            return discountCard;
        }

        /// <summary>
        /// The command is created here and disposed when the read ends; the result list is already
        /// fully built by then.
        /// </summary>
        public static IReadOnlyList<DiscountCard> ReadAll(SqlCeConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));
            using (var command = connection.CreateCommand())
                return ReadAll(command, deserializationContext);
        }

        /// <summary>
        /// Clears any transaction on the command and points it at the table itself, so all rows are
        /// read in storage order. An empty table gives an empty list.
        /// </summary>
        public static IReadOnlyList<DiscountCard> ReadAll(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = "DiscountCards";
            List<DiscountCard> discountCardList = new List<DiscountCard>();
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                DiscountCardHelpers.EnsureColumnIndices((IDataRecord)resultSet);
                // Each Read moves to the next row and is false after the last one, ending the
                // loop.
                while (resultSet.Read())
                    discountCardList.Add(DiscountCardHelpers.Read((IDataRecord)resultSet, deserializationContext));
            }
            return (IReadOnlyList<DiscountCard>)discountCardList;
        }

        /// <summary>
        /// Returns null when no row has this id. The seek uses the primary key index, so only one
        /// row can match.
        /// </summary>
        public static DiscountCard ReadOrDefault(SqlCeConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));
            using (var command = new SqlCeCommand("DiscountCards", connection) { CommandType = CommandType.TableDirect, IndexName = "PK_DiscountCards", Transaction = (SqlCeTransaction)null })
            {
                using (var record = command.ExecuteResultSet(ResultSetOptions.None))
                {
                    DiscountCardHelpers.EnsureColumnIndices((IDataRecord)record);
                    if (!record.Seek(DbSeekOptions.FirstEqual, new object[] { id }))
                        return (DiscountCard)null;
                    // Seek only positions the cursor; Read is needed to load that row before its
                    // values can be read.
                    record.Read();
                    return DiscountCardHelpers.Read((IDataRecord)record, deserializationContext);
                }
            }
        }

        /// <summary>
        /// Writes every column, including the Id key. Null strings and null references are stored
        /// with SetDefault, so the column gets its default value rather than an explicit value.
        /// </summary>
        public static void Insert(DiscountCard discountCard, SqlCeResultSet resultSet)
        {
            if (discountCard == null)
                throw new ArgumentNullException(nameof(discountCard));
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));
            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, discountCard.Id);
            record.SetInt32(ColumnIndices.Revision, discountCard.Revision);
            record.SetBoolean(ColumnIndices.Deleted, discountCard.Deleted);
            if (discountCard.Card != null)
                record.SetString(ColumnIndices.Card, discountCard.Card);
            else
                record.SetDefault(ColumnIndices.Card);
            if (discountCard.OwnerNameValue != null)
                record.SetString(ColumnIndices.OwnerNameValue, discountCard.OwnerNameValue);
            else
                record.SetDefault(ColumnIndices.OwnerNameValue);
            if (discountCard.OwnerNameResourceId != null)
                record.SetString(ColumnIndices.OwnerNameResourceId, discountCard.OwnerNameResourceId);
            else
                record.SetDefault(ColumnIndices.OwnerNameResourceId);
            if (discountCard.Type != null)
                record.SetGuid(ColumnIndices.Type, discountCard.Type.Id);
            else
                record.SetDefault(ColumnIndices.Type);
            if (discountCard.PriceCategory != null)
                record.SetGuid(ColumnIndices.PriceCategory, discountCard.PriceCategory.Id);
            else
                record.SetDefault(ColumnIndices.PriceCategory);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// The caller must already have sought the row by Id; Read loads it, then every column
        /// except Id is overwritten, so the key never changes here.
        /// </summary>
        public static void Update(DiscountCard discountCard, SqlCeResultSet record)
        {
            if (discountCard == null)
                throw new ArgumentNullException(nameof(discountCard));
            if (record == null)
                throw new ArgumentNullException(nameof(record));
            record.Read();
            record.SetInt32(ColumnIndices.Revision, discountCard.Revision);
            record.SetBoolean(ColumnIndices.Deleted, discountCard.Deleted);
            if (discountCard.Card != null)
                record.SetString(ColumnIndices.Card, discountCard.Card);
            else
                record.SetDefault(ColumnIndices.Card);
            if (discountCard.OwnerNameValue != null)
                record.SetString(ColumnIndices.OwnerNameValue, discountCard.OwnerNameValue);
            else
                record.SetDefault(ColumnIndices.OwnerNameValue);
            if (discountCard.OwnerNameResourceId != null)
                record.SetString(ColumnIndices.OwnerNameResourceId, discountCard.OwnerNameResourceId);
            else
                record.SetDefault(ColumnIndices.OwnerNameResourceId);
            if (discountCard.Type != null)
                record.SetGuid(ColumnIndices.Type, discountCard.Type.Id);
            else
                record.SetDefault(ColumnIndices.Type);
            if (discountCard.PriceCategory != null)
                record.SetGuid(ColumnIndices.PriceCategory, discountCard.PriceCategory.Id);
            else
                record.SetDefault(ColumnIndices.PriceCategory);
            record.UpdateChecked();
        }

        /// <summary>
        /// Wraps the card in a one-element array and runs the batch path with nothing to delete and
        /// no update callback.
        /// </summary>
        public static void UpdateOrInsert(DiscountCard discountCard, SqlCeTransaction transaction)
        {
            if (discountCard == null)
                throw new ArgumentNullException(nameof(discountCard));
            UpdateOrInsert((IReadOnlyCollection<DiscountCard>)new DiscountCard[1] { discountCard }, transaction);
        }

        public static void UpdateOrInsert(IReadOnlyCollection<DiscountCard> discountCards, SqlCeTransaction transaction)
        {
            UpdateOrInsertAndDelete(discountCards, (IReadOnlyCollection<Guid>)Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Opens one updatable result set on the primary key inside the given transaction, so all
        /// changes commit or roll back with it. For each card, a found Id means update and a call
        /// to onUpdate; otherwise a new row is inserted and onUpdate is not called. Deletes run
        /// after all upserts, so an id present in both lists is written first and then deleted.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<DiscountCard> discountCards, 
                                                   IReadOnlyCollection<Guid> idsToDelete, 
                                                   SqlCeTransaction transaction, 
                                                   Action<DiscountCard> onUpdate = null)
        {
            if (discountCards == null)
                throw new ArgumentNullException(nameof(discountCards));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));
            using (var command = new SqlCeCommand("DiscountCards", (SqlCeConnection)transaction.Connection, transaction) { CommandType = CommandType.TableDirect, IndexName = "PK_DiscountCards" })
            {
                using (var record = command.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    DiscountCardHelpers.EnsureColumnIndices((IDataRecord)record);
                    foreach (var discountCard in discountCards)
                    {
                        if (record.Seek(DbSeekOptions.FirstEqual, new object[] { discountCard.Id }))
                        {
                            DiscountCardHelpers.Update(discountCard, record);
                            if (onUpdate != null)
                                onUpdate(discountCard);
                        }
                        else
                            DiscountCardHelpers.Insert(discountCard, record);
                    }

                    // Ids with no matching row are skipped without error.
                    foreach (var guid in idsToDelete)
                    {
                        if (record.Seek(DbSeekOptions.FirstEqual, new object[] { guid }))
                        {
                            record.Read();
                            record.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the ordinal of each column looked up by name once. Type and PriceCategory map to
        /// the CardDiscountTypeId and PriceCategoryId columns.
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

            /// <summary>
            /// GetOrdinal throws if a column name is missing, so a changed table layout fails at
            /// this point.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                Id = resultSet.GetOrdinal("Id");
                Revision = resultSet.GetOrdinal("Revision");
                Deleted = resultSet.GetOrdinal("Deleted");
                Card = resultSet.GetOrdinal("Card");
                OwnerNameValue = resultSet.GetOrdinal("OwnerNameValue");
                OwnerNameResourceId = resultSet.GetOrdinal("OwnerNameResourceId");
                Type = resultSet.GetOrdinal("CardDiscountTypeId");
                PriceCategory = resultSet.GetOrdinal("PriceCategoryId");
            }
        }
    }
}
