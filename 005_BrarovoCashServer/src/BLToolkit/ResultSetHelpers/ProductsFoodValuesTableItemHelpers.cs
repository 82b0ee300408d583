/*
 * Maps rows of the ProductsFoodValues table, a product id with fat, protein, carbohydrate and
 * caloricity values, to ProductsFoodValuesTableItem objects, and writes them back through a
 * SqlCeResultSet. Column ordinals are cached once by EnsureColumnIndices in a static field used by
 * Read, Insert, Update and UpdateOrInsert, so ReadAll or EnsureColumnIndices must be called before
 * them. UpdateOrInsert pairs a product's stored rows with the list by position: rows are
 * overwritten in order, surplus rows are deleted and surplus items are inserted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers {
    internal static class ProductsFoodValuesTableItemHelpers {
        public const string TableName = "ProductsFoodValues";

        /// <summary>
        /// Index that UpdateOrInsert's result set must be opened on, so that Seek can find rows by
        /// product id.
        /// </summary>
        public const string PkIndexName = "PK_ProductsFoodValues";

        /// <summary>
        /// Filled once by EnsureColumnIndices and kept afterwards; later result sets are assumed to
        /// share the column order.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws InvalidOperationException until the ordinals have been cached.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices {
            get {
                if(columnIndices == null) {
                    throw new InvalidOperationException("Column indices for ProductsFoodValuesTableItem haven't been initialized yet.");
                }
                
                return columnIndices;
            }
        }

        internal class ColumnIndicesContainer {
            public readonly int ProductId;
            public readonly int Fat;
            public readonly int Protein;
            public readonly int Carbohydrate;
            public readonly int Caloricity;

            /// <summary>
            /// GetOrdinal throws if any of the five columns is missing, so a partial container is
            /// never cached.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet) {
                ProductId = resultSet.GetOrdinal("ProductId");
                Fat = resultSet.GetOrdinal("Fat");
                Protein = resultSet.GetOrdinal("Protein");
                Carbohydrate = resultSet.GetOrdinal("Carbohydrate");
                Caloricity = resultSet.GetOrdinal("Caloricity");
            }
        }

        /// <summary>
        /// The first result set seen fixes the ordinals; every later call returns at once.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet) {
            if(columnIndices != null) {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static ProductsFoodValuesTableItem Read(IDataRecord record) {
            if(record == null) {
                throw new ArgumentNullException("record");
            }

        // Reads the four values as decimals from the row the record is on, using the cached
        // ordinals.
        return new ProductsFoodValuesTableItem {
                ProductId = record.GetGuid(ColumnIndices.ProductId)
                , Fat = record.GetDecimal(ColumnIndices.Fat)
                , Protein = record.GetDecimal(ColumnIndices.Protein)
                , Carbohydrate = record.GetDecimal(ColumnIndices.Carbohydrate)
                , Caloricity = record.GetDecimal(ColumnIndices.Caloricity)
            };
        }

        public static IReadOnlyList<ProductsFoodValuesTableItem> ReadAll(SqlCeConnection connection) {
            if(connection == null) {
                throw new ArgumentNullException("connection");
            }

            using(var cmd = connection.CreateCommand()) {
                return ReadAll(cmd);
            }
        }

        public static IReadOnlyList<ProductsFoodValuesTableItem> ReadAll(SqlCeCommand command) {
            if(command == null) {
                throw new ArgumentNullException("command");
            }

            // Clears any transaction left on a reused command before the table is read.
            command.Transaction = null;
            // TableDirect opens ProductsFoodValues by name and returns all of its rows.
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var items = new List<ProductsFoodValuesTableItem>();
            // A plain result set is enough because rows are only read. An empty table gives an
            // empty list.
            using(var resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
                EnsureColumnIndices(resultSet);
                while(resultSet.Read()) {
                    items.Add(Read(resultSet));
            }
        }

            return items;

        }

        /// <summary>
        /// ProductId comes from the productId argument, not from the item.
        /// </summary>
        public static void Insert(ProductsFoodValuesTableItem productsFoodValuesTableItem, Guid productId, SqlCeResultSet resultSet) {
            if(productsFoodValuesTableItem == null) {
                throw new ArgumentNullException("productsFoodValuesTableItem");
            }

            if(resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            var newRecord = resultSet.CreateRecord();
            newRecord.SetGuid(ColumnIndices.ProductId, productId);
            newRecord.SetDecimal(ColumnIndices.Fat, productsFoodValuesTableItem.Fat);
            newRecord.SetDecimal(ColumnIndices.Protein, productsFoodValuesTableItem.Protein);
            newRecord.SetDecimal(ColumnIndices.Carbohydrate, productsFoodValuesTableItem.Carbohydrate);
            newRecord.SetDecimal(ColumnIndices.Caloricity, productsFoodValuesTableItem.Caloricity);
            // InsertChecked adds the record through the result set, which must be updatable.
            resultSet.InsertChecked(newRecord);
        }

        public static void Update(ProductsFoodValuesTableItem productsFoodValuesTableItem, SqlCeResultSet record) {
            if(productsFoodValuesTableItem == null) {
                throw new ArgumentNullException("productsFoodValuesTableItem");
            }

            if(record == null) {
                throw new ArgumentNullException("record");
            }


            // ProductId is not rewritten; only the four values of the current row change.
            record.SetDecimal(ColumnIndices.Fat, productsFoodValuesTableItem.Fat);
            record.SetDecimal(ColumnIndices.Protein, productsFoodValuesTableItem.Protein);
            record.SetDecimal(ColumnIndices.Carbohydrate, productsFoodValuesTableItem.Carbohydrate);
            record.SetDecimal(ColumnIndices.Caloricity, productsFoodValuesTableItem.Caloricity);
            record.UpdateChecked();
        }

        public static void UpdateOrInsert(IReadOnlyList<ProductsFoodValuesTableItem> productsFoodValuesTableItems, Guid productId, SqlCeResultSet resultSet) {
            if(productsFoodValuesTableItems == null) {
                throw new ArgumentNullException("productsFoodValuesTableItems");
            }

            if(resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            // Counts the stored rows already overwritten, and is also the index of the next item
            // to use.
            var recordIndex = 0;
            // With no stored rows for the product, the loop is skipped, recordIndex stays 0 and
            // the whole list is inserted.
            if(resultSet.Seek(DbSeekOptions.FirstEqual, productId)) {
                while(resultSet.Read()) {
                    // The product's rows are adjacent in index order, so another product's row
                    // ends the scan.
                    if(resultSet.GetGuid(ColumnIndices.ProductId) != productId) {
                    break;
                }

                    // Once every item has been used, each further stored row of the product is
                    // deleted. Example: three stored rows and one item means the first row is
                    // updated, recordIndex becomes 1, and the other two rows are deleted.
                    if (recordIndex == productsFoodValuesTableItems.Count) {
                        resultSet.Delete();
                    } else {
                        // Stored rows are paired with items in the order the index returns them,
                        // not by any key in the item.
                        Update(productsFoodValuesTableItems[recordIndex], resultSet);
                        recordIndex++;
                    }
            }
        }

            // Starts after the items already used for updates. Example: one stored row and three
            // items means the row takes item 0 and items 1 and 2 are inserted. An empty list
            // inserts nothing and deletes every row of the product.
            for(var index = recordIndex; index < productsFoodValuesTableItems.Count; index++) {
                Insert(productsFoodValuesTableItems[index], productId, resultSet);
            }
        }
    }
}
