/*
 * Maps rows of the MenuChangeDocumentItems table to MenuChangeDocumentItem objects and back, using
 * TableDirect commands and SqlCeResultSet cursors. Product, ProductSize and TaxCategory are stored
 * as Guid keys. Reading turns each key into a typed reference through CashServerMappingSchema with
 * the caller's deserialization context, and writing stores the referenced object's Id, so read
 * paths need that context while writes do not. Column ordinals are cached in a static field from
 * the first result set opened, and Read, Insert and Update reach them through ColumnIndices.
 * Single reads and the combined update, insert and delete pass find rows by Id through the primary
 * key index.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using JetBrains.Annotations;
using BLToolkit.Mapping;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Data.PriceList;
using Brarovo.CashServer.Services.Data;

using SqlCeRecord = System.Data.SqlServerCe.SqlCeUpdatableRecord;

#endregion

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    // ReSharper disable once InconsistentNaming
    internal static class MenuChangeDocumentItemHelpers
    {
        #region Constants and fields

        /// <summary>
        /// Also the CommandText of every TableDirect command here; the key index name
        /// "PK_MenuChangeDocumentItems" is built from it.
        /// </summary>
        public const string TableName = "MenuChangeDocumentItems";
        public const string PkIndexName = "PK_" + TableName;

        /// <summary>
        /// This cache is separate from the one for the documents table. Only EnsureColumnIndices
        /// assigns it, and only while it is null.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        [NotNull]
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Reached when Read, Insert or Update runs before any method here has opened a
                // result set on this table.
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for MenuChangeDocumentItem haven't been initialized yet.");
                return columnIndices;
            }
        }

        #endregion

        #region Methods

        #region Reading

        internal static void EnsureColumnIndices([NotNull] IDataRecord resultSet)
        {
            // Later calls return here, so only the first result set's column layout is ever read.
            if (columnIndices != null) return;
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Reads object from record.
        /// </summary>
        /// <remarks>Column indices should be initialized first.</remarks>
        [Pure, NotNull]
        [MustUseReturnValue]
        public static MenuChangeDocumentItem Read(
            [NotNull] IDataRecord record,
            [NotNull] IDeserializationContext deserializationContext
            )
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            // Product is read without a DBNull check, so its column must hold a Guid. ProductSize
            // and TaxCategory may be DBNull; they then stay null and the mapping schema is not
            // called for them. Each stored Guid is passed to ConvertChangeType with the same
            // deserializationContext to obtain an IProduct, IProductSize or ITaxCategory. Price
            // and the two string columns also map DBNull to null, and the three flags are read
            // directly.
            return new MenuChangeDocumentItem
            {
                Id = record.GetGuid(ColumnIndices.Id),
                DocumentId = record.GetGuid(ColumnIndices.DocumentId),
                Product = CashServerMappingSchema.Instance.ConvertChangeType<IProduct>(record.GetGuid(ColumnIndices.Product), deserializationContext),
                ProductSize = record.IsDBNull(ColumnIndices.ProductSize) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IProductSize>(record.GetGuid(ColumnIndices.ProductSize), deserializationContext),
                IsIncludedInMenu = record.GetBoolean(ColumnIndices.IsIncludedInMenu),
                Price = record.IsDBNull(ColumnIndices.Price) ? null : (decimal?)record.GetDecimal(ColumnIndices.Price),
                IsTaxCategoryOverridden = record.GetBoolean(ColumnIndices.IsTaxCategoryOverridden),
                TaxCategory = record.IsDBNull(ColumnIndices.TaxCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ITaxCategory>(record.GetGuid(ColumnIndices.TaxCategory), deserializationContext),
                CategoriesWithNonBaseMenuInclusionString = record.IsDBNull(ColumnIndices.CategoriesWithNonBaseMenuInclusionString) ? null : record.GetString(ColumnIndices.CategoriesWithNonBaseMenuInclusionString),
                PricesByCategoriesString = record.IsDBNull(ColumnIndices.PricesByCategoriesString) ? null : record.GetString(ColumnIndices.PricesByCategoriesString),
                IsFlyerProgram = record.GetBoolean(ColumnIndices.IsFlyerProgram),
            };
        }

        /// <summary>
        /// Reads all records as a list.
        /// </summary>
        [NotNull]
        [Pure]
        [MustUseReturnValue]
        public static IReadOnlyList<MenuChangeDocumentItem> ReadAll([NotNull] SqlCeConnection connection, [NotNull] IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            // The command is created here, configured and run by the overload below, and disposed
            // when that returns.
            using (var command = connection.CreateCommand())
                return ReadAll(command, deserializationContext);
        }

        /// <summary>
        /// Reads all records as a list.
        /// </summary>
        [NotNull]
        [Pure]
        [MustUseReturnValue]
        public static IReadOnlyList<MenuChangeDocumentItem> ReadAll(
            [NotNull] SqlCeCommand command,
            [NotNull] IDeserializationContext deserializationContext
            )
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            // The caller's command is changed in place: any transaction, command type or text set
            // on it before the call is overwritten for a TableDirect read of this table.
            command.Transaction = null; // No need for transaction in read-only mode
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<MenuChangeDocumentItem>();
            // ResultSetOptions.None opens a non-updatable cursor. Every row is converted with the
            // same context, and an empty table gives an empty list.
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // The ordinals must be cached before the first Read below, because Read takes
                // every column position from ColumnIndices.
                EnsureColumnIndices(resultSet);
                while (resultSet.Read())
                    result.Add(Read(resultSet, deserializationContext));
            }
            return result;
        }

        /// <summary>
        /// Reads single record with specified Id. Returns null if there is no such record.
        /// </summary>
        [Pure]
        [MustUseReturnValue]
        public static MenuChangeDocumentItem ReadOrDefault(
            [NotNull] SqlCeConnection connection,
            Guid id,
            [NotNull] IDeserializationContext deserializationContext
            )
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            // Seek needs IndexName to be set; the Guid passed to Seek is matched against the
            // primary key index.
            using (var command = new SqlCeCommand(TableName, connection)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null // No need for transaction in read-only mode
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // Seek only positions the cursor, and the Read that follows moves onto the matched
                // row. When no row has this Id, null is returned and the deserialization context
                // is never used.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    return null;
                resultSet.Read();
                return Read(resultSet, deserializationContext);
            }
        }
        #endregion

        #region Writing
        /// <summary>
        /// Inserts record into table.
        /// </summary>
        public static void Insert([NotNull] MenuChangeDocumentItem menuChangeDocumentItem, SqlCeResultSet resultSet)
        {
            if (menuChangeDocumentItem == null) throw new ArgumentNullException(nameof(menuChangeDocumentItem));
            if (resultSet == null) throw new ArgumentNullException(nameof(resultSet));

            // CreateRecord builds a detached record with this result set's column layout. Nothing
            // reaches the table until the record is inserted at the end.
            var record = resultSet.CreateRecord();

            record.SetGuid(ColumnIndices.Id, menuChangeDocumentItem.Id);
            record.SetGuid(ColumnIndices.DocumentId, menuChangeDocumentItem.DocumentId);
            // Product must be set, because its Id is written without a null check. The optional
            // references below fall back to the column default when null. Only the Ids of
            // referenced objects are stored, which is the reverse of the conversion in Read.
            record.SetGuid(ColumnIndices.Product, menuChangeDocumentItem.Product.Id);
            if (menuChangeDocumentItem.ProductSize != null)
                record.SetGuid(ColumnIndices.ProductSize, menuChangeDocumentItem.ProductSize.Id);
            else
                record.SetDefault(ColumnIndices.ProductSize);
            record.SetBoolean(ColumnIndices.IsIncludedInMenu, menuChangeDocumentItem.IsIncludedInMenu);
            // A Price without a value is stored through SetDefault. Read turns a DBNull there back
            // into null, never into zero.
            if (menuChangeDocumentItem.Price.HasValue)
                record.SetDecimal(ColumnIndices.Price, menuChangeDocumentItem.Price.Value);
            else
                record.SetDefault(ColumnIndices.Price);
            // The override flag is written as given, whether or not a TaxCategory is present.
            record.SetBoolean(ColumnIndices.IsTaxCategoryOverridden, menuChangeDocumentItem.IsTaxCategoryOverridden);
            if (menuChangeDocumentItem.TaxCategory != null)
                record.SetGuid(ColumnIndices.TaxCategory, menuChangeDocumentItem.TaxCategory.Id);
            else
                record.SetDefault(ColumnIndices.TaxCategory);
            // Both string columns follow the same rule as the optional references: null goes to
            // the column default, and any other value is written as is.
            if (menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString != null)
                record.SetString(ColumnIndices.CategoriesWithNonBaseMenuInclusionString, menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString);
            else
                record.SetDefault(ColumnIndices.CategoriesWithNonBaseMenuInclusionString);
            if (menuChangeDocumentItem.PricesByCategoriesString != null)
                record.SetString(ColumnIndices.PricesByCategoriesString, menuChangeDocumentItem.PricesByCategoriesString);
            else
                record.SetDefault(ColumnIndices.PricesByCategoriesString);
            record.SetBoolean(ColumnIndices.IsFlyerProgram, menuChangeDocumentItem.IsFlyerProgram);

            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Updates current record.
        /// </summary>
        /// <remarks>This method will do exactly one <see cref="SqlCeDataReader.Read"/> on passed result set, so it must point to the record being updated.</remarks>
        public static void Update([NotNull] MenuChangeDocumentItem menuChangeDocumentItem, [NotNull] SqlCeResultSet record)
        {
            if (menuChangeDocumentItem == null) throw new ArgumentNullException(nameof(menuChangeDocumentItem));
            if (record == null) throw new ArgumentNullException(nameof(record));

            // This Read moves the cursor from the Seek position onto the row itself.
            // UpdateOrInsertAndDelete calls Update straight after a successful Seek and does not
            // call Read itself.
            record.Read();

            // Every column except Id is rewritten, DocumentId included. An update can therefore
            // move an item to another document while its key stays the same.
            record.SetGuid(ColumnIndices.DocumentId, menuChangeDocumentItem.DocumentId);
            record.SetGuid(ColumnIndices.Product, menuChangeDocumentItem.Product.Id);
            if (menuChangeDocumentItem.ProductSize != null)
                record.SetGuid(ColumnIndices.ProductSize, menuChangeDocumentItem.ProductSize.Id);
            else
                record.SetDefault(ColumnIndices.ProductSize);
            record.SetBoolean(ColumnIndices.IsIncludedInMenu, menuChangeDocumentItem.IsIncludedInMenu);
            if (menuChangeDocumentItem.Price.HasValue)
                record.SetDecimal(ColumnIndices.Price, menuChangeDocumentItem.Price.Value);
            else
                record.SetDefault(ColumnIndices.Price);
            record.SetBoolean(ColumnIndices.IsTaxCategoryOverridden, menuChangeDocumentItem.IsTaxCategoryOverridden);
            if (menuChangeDocumentItem.TaxCategory != null)
                record.SetGuid(ColumnIndices.TaxCategory, menuChangeDocumentItem.TaxCategory.Id);
            else
                record.SetDefault(ColumnIndices.TaxCategory);
            if (menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString != null)
                record.SetString(ColumnIndices.CategoriesWithNonBaseMenuInclusionString, menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString);
            else
                record.SetDefault(ColumnIndices.CategoriesWithNonBaseMenuInclusionString);
            if (menuChangeDocumentItem.PricesByCategoriesString != null)
                record.SetString(ColumnIndices.PricesByCategoriesString, menuChangeDocumentItem.PricesByCategoriesString);
            else
                record.SetDefault(ColumnIndices.PricesByCategoriesString);
            record.SetBoolean(ColumnIndices.IsFlyerProgram, menuChangeDocumentItem.IsFlyerProgram);

            // All ten non-key columns are set before this call, so values from the previous row
            // state are not left behind.
            record.UpdateChecked();
        }

        /// <summary>
        /// Updates single record or inserts new if there is no record with specified Id.
        /// </summary>
        public static void UpdateOrInsert([NotNull] MenuChangeDocumentItem menuChangeDocumentItem, SqlCeTransaction transaction)
        {
            if (menuChangeDocumentItem == null) throw new ArgumentNullException(nameof(menuChangeDocumentItem));

            // Wraps the item in a one-element array so it takes the same single result-set pass as
            // the batch overload.
            UpdateOrInsert(new[] { menuChangeDocumentItem }, transaction);
        }

        public static void UpdateOrInsert([NotNull] IReadOnlyCollection<MenuChangeDocumentItem> menuChangeDocumentItems, SqlCeTransaction transaction)
        {
            // An empty id list makes the combined pass do no deletions, and onUpdate stays null.
            UpdateOrInsertAndDelete(menuChangeDocumentItems, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Updates or inserts and/or deletes records in a single result set pass.
        /// Given ids are assumed to be unique.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
            [NotNull] IReadOnlyCollection<MenuChangeDocumentItem> menuChangeDocumentItems,
            [NotNull] IReadOnlyCollection<Guid> idsToDelete,
            [NotNull] SqlCeTransaction transaction,
            [CanBeNull] Action<MenuChangeDocumentItem> onUpdate = null)
        {
            if (menuChangeDocumentItems == null) throw new ArgumentNullException(nameof(menuChangeDocumentItems));
            if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));

            // The command runs on the transaction's connection and within that transaction, so
            // every write and delete below commits or rolls back with the caller's work.
            using (var command = new SqlCeCommand(TableName, (SqlCeConnection) transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                // The ordinals must be cached before Update or Insert runs, because both take
                // their column positions from ColumnIndices.
                EnsureColumnIndices(resultSet);

                foreach (var mcDocument in menuChangeDocumentItems)
                {
                    // Each item is looked up by Id. A found row is overwritten through Update and
                    // then reported to onUpdate; a missing one is inserted. For example, if item X
                    // is already stored and Y is not, X is updated and passed to onUpdate, while Y
                    // is inserted without a callback.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, mcDocument.Id))
                    {
                        Update(mcDocument, resultSet);
                        onUpdate?.Invoke(mcDocument);
                    }
                    else
                        Insert(mcDocument, resultSet);
                }
                
                // Deletions run after all writes, so an Id present in both lists is written first
                // and then removed if Seek finds it. An Id with no row is skipped without error.
                foreach (var id in idsToDelete)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    {
                        // Seek does not land on the row, so Read must move onto it before Delete
                        // removes the current row.
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Holds the ordinals of the eleven columns this helper reads or writes, resolved by name
        /// from the first result set.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int DocumentId;
            public readonly int Product;
            public readonly int ProductSize;
            public readonly int IsIncludedInMenu;
            public readonly int Price;
            public readonly int IsTaxCategoryOverridden;
            public readonly int TaxCategory;
            public readonly int CategoriesWithNonBaseMenuInclusionString;
            public readonly int PricesByCategoriesString;
            public readonly int IsFlyerProgram;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                // GetOrdinal throws when a name is absent, so a table missing any of these columns
                // fails when the cache is built, before any row is read or written.
                Id = resultSet.GetOrdinal("Id");
                DocumentId = resultSet.GetOrdinal("DocumentId");
                Product = resultSet.GetOrdinal("Product");
                ProductSize = resultSet.GetOrdinal("ProductSize");
                IsIncludedInMenu = resultSet.GetOrdinal("IsIncludedInMenu");
                Price = resultSet.GetOrdinal("Price");
                IsTaxCategoryOverridden = resultSet.GetOrdinal("IsTaxCategoryOverridden");
                TaxCategory = resultSet.GetOrdinal("TaxCategory");
                CategoriesWithNonBaseMenuInclusionString = resultSet.GetOrdinal("CategoriesWithNonBaseMenuInclusionString");
                PricesByCategoriesString = resultSet.GetOrdinal("PricesByCategoriesString");
                IsFlyerProgram = resultSet.GetOrdinal("IsFlyerProgram");
            }
        }
    }
}
