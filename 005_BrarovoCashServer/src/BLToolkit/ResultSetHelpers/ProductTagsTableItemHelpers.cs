/*
 * Maps rows of the ProductsTags table, each pairing a product id with a tag id, to
 * ProductTagsTableItem objects, and writes them back through a SqlCeResultSet. Column ordinals are
 * read once by EnsureColumnIndices into a static field that Read, Insert, Update and
 * UpdateOrInsert all use, so ReadAll or EnsureColumnIndices must be called first. UpdateOrInsert
 * brings a product's stored tags in line with a list only by deleting and inserting rows; an
 * existing row is never rewritten.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers {
    internal static class ProductTagsTableItemHelpers {
        public const string TableName = "ProductsTags";

        /// <summary>
        /// Index that the result set given to UpdateOrInsert is opened on; Seek uses it to find a
        /// product's rows by product id.
        /// </summary>
        public const string PkIndexName = "PK_ProductsTags";

        /// <summary>
        /// Filled by the first EnsureColumnIndices call and kept from then on. Later result sets
        /// are assumed to have the same column order.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws InvalidOperationException until the ordinals have been cached.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices {
            get {
                if(columnIndices == null) {
                    throw new InvalidOperationException("Column indices for ProductTagsTableItem haven't been initialized yet.");
                }
                
                return columnIndices;
            }
        }

        internal class ColumnIndicesContainer {
            public readonly int ProductId;
            public readonly int ProductTagId;

            /// <summary>
            /// GetOrdinal throws when either column name is missing from the result set.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet) {
                ProductId = resultSet.GetOrdinal("ProductId");
                ProductTagId = resultSet.GetOrdinal("ProductTagId");
            }
        }

        /// <summary>
        /// Only the first result set seen decides the ordinals; later calls return at once.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet) {
            if(columnIndices != null) {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static ProductTagsTableItem Read(IDataRecord record) {
            if(record == null) {
                throw new ArgumentNullException("record");
            }

        // Reads the current row at the cached ordinals, so the record must already be positioned
        // by Read.
        return new ProductTagsTableItem {
                ProductId = record.GetGuid(ColumnIndices.ProductId)
                , ProductTagId = record.GetGuid(ColumnIndices.ProductTagId)
            };
        }

        public static IReadOnlyList<ProductTagsTableItem> ReadAll(SqlCeConnection connection) {
            if(connection == null) {
                throw new ArgumentNullException("connection");
            }

            using(var cmd = connection.CreateCommand()) {
                return ReadAll(cmd);
            }
        }

        public static IReadOnlyList<ProductTagsTableItem> ReadAll(SqlCeCommand command) {
            if(command == null) {
                throw new ArgumentNullException("command");
            }

            // Drops any transaction left on a reused command. TableDirect with the table name then
            // returns every row of ProductsTags.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var items = new List<ProductTagsTableItem>();
            // A plain result set is enough for reading. An empty table yields an empty list.
            using(var resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
                EnsureColumnIndices(resultSet);
                while(resultSet.Read()) {
                    items.Add(Read(resultSet));
            }
        }

            return items;

        }

        /// <summary>
        /// The row's ProductId is taken from productId, not from the item's own ProductId.
        /// </summary>
        public static void Insert(ProductTagsTableItem productTagsTableItem, Guid productId, SqlCeResultSet resultSet) {
            if(productTagsTableItem == null) {
                throw new ArgumentNullException("productTagsTableItem");
            }

            if(resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            var newRecord = resultSet.CreateRecord();
            newRecord.SetGuid(ColumnIndices.ProductId, productId);
            newRecord.SetGuid(ColumnIndices.ProductTagId, productTagsTableItem.ProductTagId);
            resultSet.InsertChecked(newRecord);
        }

        public static void Update(ProductTagsTableItem productTagsTableItem, SqlCeResultSet record) {
            if(productTagsTableItem == null) {
                throw new ArgumentNullException("productTagsTableItem");
            }

            if(record == null) {
                throw new ArgumentNullException("record");
            }


            // Rewrites the tag on an existing row of the product.
            record.SetGuid(ColumnIndices.ProductTagId, productTagsTableItem.ProductTagId);
            // UpdateChecked saves the current row of the result set, which must be updatable.
            record.UpdateChecked();
        }

        /// <summary>
        /// Stored rows of the product whose tag is in the list are kept, the others are deleted and
        /// missing ones inserted; an empty list clears the product's tags. The result set must be opened on
        /// PkIndexName, updatable and scrollable.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<ProductTagsTableItem> productTagsTableItems, Guid productId, SqlCeResultSet resultSet) {
            if(productTagsTableItems == null) {
                throw new ArgumentNullException("productTagsTableItems");
            }

            if(resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            // Holds the wanted tag ids. Each id is removed once it is found stored or has been
            // inserted, so a tag listed twice counts once.
            var pendingTagIds = new HashSet<Guid>();
            foreach(var item in productTagsTableItems) {
                pendingTagIds.Add(item.ProductTagId);
            }
            // If the product has no stored rows, Seek fails and every distinct tag in the list is
            // inserted below.
            if(resultSet.Seek(DbSeekOptions.FirstEqual, productId)) {
                while(resultSet.Read()) {
                    // The product's rows are adjacent in index order, so the first row of another
                    // product stops the scan.
                    if(resultSet.GetGuid(ColumnIndices.ProductId) != productId) {
                    break;
                }

                    // Rows whose tag is not in the list are deleted; the others are kept.
                    if (!pendingTagIds.Remove(resultSet.GetGuid(ColumnIndices.ProductTagId))) {
                        // A second stored row with an already matched tag also lands here, because
                        // its id has already left the set.
                        resultSet.Delete();
                    }
            }
        }

            // Walks the caller's list instead of the set, so new rows go in in list order; Remove
            // returning true lets each missing tag through once. Example: stored T1 and T2 with
            // the list T2, T3, T3 gives T1 deleted, T2 kept, and T3 inserted once.
            for(var index = 0; index < productTagsTableItems.Count; index++) {
                if(pendingTagIds.Remove(productTagsTableItems[index].ProductTagId)) {
                    Insert(productTagsTableItems[index], productId, resultSet);
                }
            }
        }
    }
}
