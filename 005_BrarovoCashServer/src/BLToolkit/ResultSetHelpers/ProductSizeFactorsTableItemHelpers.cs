/*
 * Maps rows of the ProductsSizeFactors table, opened by name through SQL Server Compact, to
 * ProductSizeFactorsTableItem objects, and writes items back through a SqlCeResultSet. Column
 * ordinals are looked up once by EnsureColumnIndices and cached in a static field that Read,
 * Insert, Update and UpdateOrInsert all use, so ReadAll or EnsureColumnIndices must run before any
 * of them. UpdateOrInsert seeks to one product's rows and matches them with a list of items by
 * SizeId, using Update and Delete. It then calls Insert for the items that are left over.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers {
    internal static class ProductSizeFactorsTableItemHelpers {
        public const string TableName = "ProductsSizeFactors";

        /// <summary>
        /// Name of the index that the result set given to UpdateOrInsert is opened on; Seek uses
        /// that index to look up rows by product id.
        /// </summary>
        public const string PkIndexName = "PK_ProductsSizeFactors";

        /// <summary>
        /// Set by the first EnsureColumnIndices call and then kept for the life of the process.
        /// Later result sets are read with these ordinals, with no check of their layout.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws InvalidOperationException until EnsureColumnIndices has run, so Read, Insert,
        /// Update and UpdateOrInsert all fail this way if called first.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices {
            get {
                if(columnIndices == null) {
                    throw new InvalidOperationException("Column indices for ProductSizeFactorsTableItem haven't been initialized yet.");
                }
                
                return columnIndices;
            }
        }

        internal class ColumnIndicesContainer {
            public readonly int ProductId;
            public readonly int SizeId;
            public readonly int Amount;
            public readonly int Factor;

            /// <summary>
            /// GetOrdinal throws when a column name is missing, so a container is only built from a
            /// result set that has all four columns.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet) {
                ProductId = resultSet.GetOrdinal("ProductId");
                SizeId = resultSet.GetOrdinal("SizeId");
                Amount = resultSet.GetOrdinal("Amount");
                Factor = resultSet.GetOrdinal("Factor");
            }
        }

        /// <summary>
        /// Only the first result set seen decides the ordinals; any later call returns at once,
        /// even if its result set is laid out differently.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet) {
            if(columnIndices != null) {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static ProductSizeFactorsTableItem Read(IDataRecord record) {
            if(record == null) {
                throw new ArgumentNullException("record");
            }

        // Builds a new item from the row the record is positioned on, using the cached ordinals,
        // so Read must already have moved to a row.
        return new ProductSizeFactorsTableItem {
                ProductId = record.GetGuid(ColumnIndices.ProductId)
                , SizeId = record.GetGuid(ColumnIndices.SizeId)
                , Amount = record.GetDecimal(ColumnIndices.Amount)
                , Factor = record.GetDecimal(ColumnIndices.Factor)
            };
        }

        public static IReadOnlyList<ProductSizeFactorsTableItem> ReadAll(SqlCeConnection connection) {
            if(connection == null) {
                throw new ArgumentNullException("connection");
            }

            // The command is disposed once the list is built; ExecuteResultSet needs the
            // connection to be open.
            using(var cmd = connection.CreateCommand()) {
                return ReadAll(cmd);
            }
        }

        public static IReadOnlyList<ProductSizeFactorsTableItem> ReadAll(SqlCeCommand command) {
            if(command == null) {
                throw new ArgumentNullException("command");
            }

            // Clears any transaction carried by a reused command, so the read runs without one.
            command.Transaction = null;
            // TableDirect opens the whole table by name rather than through a query, so every row
            // of ProductsSizeFactors comes back; an empty table gives an empty list.
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var items = new List<ProductSizeFactorsTableItem>();
            // A result set with no options is enough here because rows are only copied out; it is
            // disposed before the list is returned.
            using(var resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
                // The ordinals are cached before the first Read call needs them.
                EnsureColumnIndices(resultSet);
                while(resultSet.Read()) {
                    items.Add(Read(resultSet));
            }
        }

            return items;

        }

        /// <summary>
        /// The stored ProductId comes from the productId argument, not from the item, so any item
        /// can be attached to the product being written.
        /// </summary>
        public static void Insert(ProductSizeFactorsTableItem productSizeFactorsTableItem, Guid productId, SqlCeResultSet resultSet) {
            if(productSizeFactorsTableItem == null) {
                throw new ArgumentNullException("productSizeFactorsTableItem");
            }

            if(resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            var newRecord = resultSet.CreateRecord();
            newRecord.SetGuid(ColumnIndices.ProductId, productId);
            newRecord.SetGuid(ColumnIndices.SizeId, productSizeFactorsTableItem.SizeId);
            newRecord.SetDecimal(ColumnIndices.Amount, productSizeFactorsTableItem.Amount);
            newRecord.SetDecimal(ColumnIndices.Factor, productSizeFactorsTableItem.Factor);
            // InsertChecked adds the new row through the result set, which must have been opened
            // as updatable.
            resultSet.InsertChecked(newRecord);
        }

        /// <summary>
        /// SizeId is written along with the values; rows are matched by size, so it keeps its stored
        /// value.
        /// </summary>
        public static void Update(ProductSizeFactorsTableItem productSizeFactorsTableItem, SqlCeResultSet record) {
            if(productSizeFactorsTableItem == null) {
                throw new ArgumentNullException("productSizeFactorsTableItem");
            }

            if(record == null) {
                throw new ArgumentNullException("record");
            }


            record.SetGuid(ColumnIndices.SizeId, productSizeFactorsTableItem.SizeId);
            record.SetDecimal(ColumnIndices.Amount, productSizeFactorsTableItem.Amount);
            record.SetDecimal(ColumnIndices.Factor, productSizeFactorsTableItem.Factor);
            // Saves the row the result set is positioned on; ProductId is not written, so the row
            // stays with its product.
            record.UpdateChecked();
        }

        /// <summary>
        /// Size-based replace: a stored row takes the item with its SizeId, stored rows without such
        /// an item are deleted, remaining items are inserted. An index opened on PkIndexName is needed for Seek, and the result
        /// set must allow updates.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<ProductSizeFactorsTableItem> productSizeFactorsTableItems, Guid productId, SqlCeResultSet resultSet) {
            if(productSizeFactorsTableItems == null) {
                throw new ArgumentNullException("productSizeFactorsTableItems");
            }

            if(resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            // Works on a copy, so matched items can be removed without changing the caller's list;
            // whatever is left at the end gets inserted.
            var remainingItems = new List<ProductSizeFactorsTableItem>(productSizeFactorsTableItems);
            // Seek with productId alone lands on the product's first row. If the product has none,
            // the loop is skipped and every item is inserted.
            if(resultSet.Seek(DbSeekOptions.FirstEqual, productId)) {
                while(resultSet.Read()) {
                    // A product's rows lie next to each other in index order, so the first row of
                    // another product ends the scan.
                    if(resultSet.GetGuid(ColumnIndices.ProductId) != productId) {
                    break;
                }

                    // No remaining item has this row's size; the row is deleted.
                    var storedSizeId = resultSet.GetGuid(ColumnIndices.SizeId);
                    // FindIndex takes the first item with the same size, so a second list item of
                    // that size stays behind and is inserted later. Example: stored sizes A and B
                    // with items B and C gives A deleted, B updated from its item, and C inserted.
                    var itemIndex = remainingItems.FindIndex(item => item.SizeId == storedSizeId);
                    if (itemIndex < 0) {
                        resultSet.Delete();
                    } else {
                        Update(remainingItems[itemIndex], resultSet);
                        remainingItems.RemoveAt(itemIndex);
                    }
            }
        }

            // Each item left over had no stored row of its size. With an empty list nothing is
            // inserted, and every stored row of the product was already deleted above.
            for(var index = 0; index < remainingItems.Count; index++) {
                Insert(remainingItems[index], productId, resultSet);
            }
        }
    }
}
