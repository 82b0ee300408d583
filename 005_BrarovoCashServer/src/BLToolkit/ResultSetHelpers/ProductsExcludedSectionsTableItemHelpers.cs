/*
 * Maps rows of the ProductsExcludedSections table, pairs of product id and restaurant section id,
 * to ProductsExcludedSectionsTableItem objects, and writes them back through a SqlCeResultSet. A
 * static cache of column ordinals, filled once by EnsureColumnIndices, is shared by Read, Insert,
 * Update and UpdateOrInsert, so ReadAll or EnsureColumnIndices has to run before any of them.
 * UpdateOrInsert seeks to one product's rows, deletes those that no listed section matches, and
 * inserts the listed sections that had no stored row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers {
    internal static class ProductsExcludedSectionsTableItemHelpers {
        public const string TableName = "ProductsExcludedSections";

        /// <summary>
        /// Index that UpdateOrInsert's result set is opened on, so that Seek can locate rows by
        /// product id.
        /// </summary>
        public const string PkIndexName = "PK_ProductsExcludedSections";

        /// <summary>
        /// Set by the first EnsureColumnIndices call and never replaced; every later result set is
        /// read with these ordinals.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws InvalidOperationException while the cache is empty, which is the case until
        /// EnsureColumnIndices or ReadAll has run.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices {
            get {
                if(columnIndices == null) {
                    throw new InvalidOperationException("Column indices for ProductsExcludedSectionsTableItem haven't been initialized yet.");
                }
                
                return columnIndices;
            }
        }

        internal class ColumnIndicesContainer {
            public readonly int ProductId;
            public readonly int RestaurantSectionId;

            /// <summary>
            /// GetOrdinal throws when a named column is absent, so no container is cached for a
            /// result set lacking either column.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet) {
                ProductId = resultSet.GetOrdinal("ProductId");
                RestaurantSectionId = resultSet.GetOrdinal("RestaurantSectionId");
            }
        }

        /// <summary>
        /// Returns at once once the ordinals are cached, so only the first result set decides them.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet) {
            if(columnIndices != null) {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static ProductsExcludedSectionsTableItem Read(IDataRecord record) {
            if(record == null) {
                throw new ArgumentNullException("record");
            }

        // Copies both ids from the row the record is currently on, using the cached ordinals.
        return new ProductsExcludedSectionsTableItem {
                ProductId = record.GetGuid(ColumnIndices.ProductId)
                , RestaurantSectionId = record.GetGuid(ColumnIndices.RestaurantSectionId)
            };
        }

        public static IReadOnlyList<ProductsExcludedSectionsTableItem> ReadAll(SqlCeConnection connection) {
            if(connection == null) {
                throw new ArgumentNullException("connection");
            }

            using(var cmd = connection.CreateCommand()) {
                return ReadAll(cmd);
            }
        }

        public static IReadOnlyList<ProductsExcludedSectionsTableItem> ReadAll(SqlCeCommand command) {
            if(command == null) {
                throw new ArgumentNullException("command");
            }

            // Clears a transaction that a reused command may still carry, so the read runs outside
            // it.
            command.Transaction = null;
            // TableDirect treats CommandText as a table name and returns all its rows.
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var items = new List<ProductsExcludedSectionsTableItem>();
            // A plain result set is enough because rows are only copied into the list. An empty
            // table gives an empty list.
            using(var resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
                EnsureColumnIndices(resultSet);
                while(resultSet.Read()) {
                    items.Add(Read(resultSet));
            }
        }

            return items;

        }

        /// <summary>
        /// ProductId is written from the productId argument, whatever the item's own ProductId
        /// holds.
        /// </summary>
        public static void Insert(ProductsExcludedSectionsTableItem productsExcludedSectionsTableItem, Guid productId, SqlCeResultSet resultSet) {
            if(productsExcludedSectionsTableItem == null) {
                throw new ArgumentNullException("productsExcludedSectionsTableItem");
            }

            if(resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            // CreateRecord gives an empty record shaped like the result set's row; InsertChecked
            // then adds it, which needs an updatable result set.
            var newRecord = resultSet.CreateRecord();
            newRecord.SetGuid(ColumnIndices.ProductId, productId);
            newRecord.SetGuid(ColumnIndices.RestaurantSectionId, productsExcludedSectionsTableItem.RestaurantSectionId);
            resultSet.InsertChecked(newRecord);
        }

        /// <summary>
        /// Overwrites the section of the row the result set is positioned on and saves it with
        /// UpdateChecked; the ProductId column is left as stored.
        /// </summary>
        public static void Update(ProductsExcludedSectionsTableItem productsExcludedSectionsTableItem, SqlCeResultSet record) {
            if(productsExcludedSectionsTableItem == null) {
                throw new ArgumentNullException("productsExcludedSectionsTableItem");
            }

            if(record == null) {
                throw new ArgumentNullException("record");
            }


            record.SetGuid(ColumnIndices.RestaurantSectionId, productsExcludedSectionsTableItem.RestaurantSectionId);
            record.UpdateChecked();
        }

        /// <summary>
        /// Matches the product's existing rows with the list by RestaurantSectionId: stored rows
        /// whose section is listed are kept, other stored rows are deleted, and listed sections
        /// not yet stored are inserted. An empty list deletes every row of the product. The result set must be opened
        /// on PkIndexName, updatable and scrollable, so that Seek and Delete work.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<ProductsExcludedSectionsTableItem> productsExcludedSectionsTableItems, Guid productId, SqlCeResultSet resultSet) {
            if(productsExcludedSectionsTableItems == null) {
                throw new ArgumentNullException("productsExcludedSectionsTableItems");
            }

            if(resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            // A copy of the list from which each matched item is removed. Duplicate entries in the
            // input stay as separate items.
            var pendingItems = new List<ProductsExcludedSectionsTableItem>(productsExcludedSectionsTableItems);
            // Seek uses only the product id. When the product has no rows, the loop is skipped and
            // every listed item is inserted.
            if(resultSet.Seek(DbSeekOptions.FirstEqual, productId)) {
                while(resultSet.Read()) {
                    // A product's rows are adjacent in index order, so reaching another product's
                    // row ends the scan.
                    if(resultSet.GetGuid(ColumnIndices.ProductId) != productId) {
                    break;
                }

                    // A stored row whose section is still listed is kept as it is; any other
                    // stored row is surplus and is removed.
                    var storedSectionId = resultSet.GetGuid(ColumnIndices.RestaurantSectionId);
                    // FindIndex takes the first pending item with the stored section. Example:
                    // stored S1 and S2 with the list S2 and S3 gives S1 deleted, S2 matched and
                    // dropped from pendingItems, and S3 inserted.
                    var matchIndex = pendingItems.FindIndex(item => item.RestaurantSectionId == storedSectionId);
                    if (matchIndex < 0) {
                        resultSet.Delete();
                    } else {
                        // Once its match is removed, a second stored row with the same section
                        // finds nothing and is deleted, while a duplicate list entry is inserted
                        // later.
                        pendingItems.RemoveAt(matchIndex);
                    }
            }
        }

            // Every item still pending had no stored row; Insert writes it with productId as its
            // ProductId.
            for(var index = 0; index < pendingItems.Count; index++) {
                Insert(pendingItems[index], productId, resultSet);
            }
        }
    }
}
