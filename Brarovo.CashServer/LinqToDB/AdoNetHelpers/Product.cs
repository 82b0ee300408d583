/*
 * Maps rows of five product tables (ProductsExcludedSections, ProductsFoodComponents,
 * ProductsFoodValues, ProductsSizeFactors and ProductsTags) to and from their table item objects
 * through ADO.NET, with one static helper class per table. Every helper follows the same path:
 * ReadAll runs SELECT * on a command, caches the column ordinals of the first reader it opens in a
 * static ColumnIndicesContainer, and then Read turns each row into an item using those cached
 * ordinals. Read depends on that cache, so it throws until EnsureColumnIndices or ReadAll has run
 * once for that table. Insert and Update fill a caller-supplied command with SQL text and
 * parameters and return the int from ExecuteNonQueryChecked.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Reads and writes rows of ProductsExcludedSections, where each row pairs a product Guid with
    /// a restaurant section Guid.
    /// </summary>
    internal static class ProductsExcludedSectionsTableItemHelpers
    {
        public const string TableName = "ProductsExcludedSections";

        public const string PkIndexName = "PK_ProductsExcludedSections";

        /// <summary>
        /// Ordinals shared by every caller in the process. This stays null until
        /// EnsureColumnIndices runs and is never reset, so each later Read assumes the column
        /// layout of that first result set.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <exception cref="InvalidOperationException">Column indices for ProductsExcludedSectionsTableItem haven't been initialized yet.</exception>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Stops Read from indexing with unknown ordinals, for example when Read is given a
                // reader before any ReadAll or EnsureColumnIndices call for this table.
                if (columnIndices==null)
                    throw new InvalidOperationException("Column indices for ProductsExcludedSectionsTableItem haven't been initialized yet.");
            
                return columnIndices;
            }
        }

        /// <summary>
        /// Builds the ordinals only once. Later calls return at once without looking at the record,
        /// even when it comes from a different query.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices!=null)
                return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <exception cref="ArgumentNullException">record is null reference.</exception>
        public static ProductsExcludedSectionsTableItem Read(IDataRecord record)
        {
            if (record==null)
                throw new ArgumentNullException("record");

            // Both columns are read with GetGuid and no IsDBNull check, so both are expected to
            // hold values in every row.
            return new ProductsExcludedSectionsTableItem
                   {
                        ProductId = record.GetGuid(ColumnIndices.ProductId),
                        RestaurantSectionId = record.GetGuid(ColumnIndices.RestaurantSectionId),
                   };
        }

        public static IReadOnlyList<ProductsExcludedSectionsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection==null)
                throw new ArgumentNullException("connection");

            // The created command is disposed only after ReadAll(IDbCommand) has filled and
            // returned the whole list, so the items do not depend on the command or its reader.
            using (var cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        public static IReadOnlyList<ProductsExcludedSectionsTableItem> ReadAll(IDbCommand command)
        {
            if (command==null)
                throw new ArgumentNullException("command");

            // Clears any transaction the command carried, so the SELECT runs with no transaction
            // attached.
            command.Transaction = null;
            // SELECT * returns columns in table order, which is why Read looks them up by name
            // through the cached ordinals instead of assuming positions.
            command.CommandText = @"SELECT * FROM [ProductsExcludedSections]";

            var items = new List<ProductsExcludedSectionsTableItem>();
            using (var reader = command.ExecuteReader())
            {
                // Runs before the first reader.Read(), so the ordinals are set even when the table
                // is empty. With no rows the result is an empty list, not null.
                EnsureColumnIndices(reader);

                while (reader.Read())
                    items.Add(Read(reader));
            }
            return items;
        }

        /// <summary>
        /// The ProductId column takes the productId argument, not the item's own ProductId, so the
        /// item supplies only RestaurantSectionId.
        /// </summary>
        public static int Insert(ProductsExcludedSectionsTableItem productsExcludedSectionsTableItem
            , Guid productId
            , IDbCommand command)
        {
            if (productsExcludedSectionsTableItem==null)
                throw new ArgumentNullException("productsExcludedSectionsTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            command.CommandText = @"INSERT INTO [ProductsExcludedSections] ([ProductId], [RestaurantSectionId]) VALUES (@ProductId, @RestaurantSectionId)";
            // Removes parameters left from an earlier use of the same command; otherwise they
            // would stay in the collection next to the new ones.
            command.Parameters.Clear();

            command.AddParameter("ProductId", productId);
            command.AddParameter("RestaurantSectionId", productsExcludedSectionsTableItem.RestaurantSectionId);

            return command.ExecuteNonQueryChecked();
        }

        public static int Update(ProductsExcludedSectionsTableItem productsExcludedSectionsTableItem
            , IDbCommand command)
        {
            if (productsExcludedSectionsTableItem==null)
                throw new ArgumentNullException("productsExcludedSectionsTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            // The row is matched by the item's ProductId and RestaurantSectionId.
            command.CommandText = @"UPDATE [ProductsExcludedSections] SET [RestaurantSectionId]=@RestaurantSectionId WHERE [ProductId]=@ProductId AND [RestaurantSectionId]=@RestaurantSectionId";
            command.Parameters.Clear();

            // One @RestaurantSectionId parameter serves both the SET and the WHERE clause, so both
            // use the item's RestaurantSectionId.
            command.AddParameter("RestaurantSectionId", productsExcludedSectionsTableItem.RestaurantSectionId);
            command.AddParameter("ProductId", productsExcludedSectionsTableItem.ProductId);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Holds the column ordinals looked up by name from one record. The fields are readonly, so
        /// a container never changes after it is built.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int ProductId;
            public readonly int RestaurantSectionId;

            public ColumnIndicesContainer(IDataRecord record)
            {
                // GetOrdinal throws IndexOutOfRangeException when a column is missing. The
                // constructor then fails, and the cache in EnsureColumnIndices stays null.
                ProductId = record.GetOrdinal("ProductId");
                RestaurantSectionId = record.GetOrdinal("RestaurantSectionId");
            }
        }
    }

    /// <summary>
    /// Reads and writes ProductsFoodComponents rows: a product, an optional size, a component, its
    /// Amount and Priority, and an optional DepartmentIds string.
    /// </summary>
    internal static class ProductsFoodComponentsTableItemHelpers
    {
        public const string TableName = "ProductsFoodComponents";

        public const string PkIndexName = "PK_ProductsFoodComponents";

        /// <summary>
        /// Separate from the other helpers' caches, so each table's ordinals come from its own
        /// SELECT.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <exception cref="InvalidOperationException">Column indices for ProductsFoodComponentsTableItem haven't been initialized yet.</exception>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices==null)
                    throw new InvalidOperationException("Column indices for ProductsFoodComponentsTableItem haven't been initialized yet.");
            
                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices!=null)
                return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <exception cref="ArgumentNullException">record is null reference.</exception>
        public static ProductsFoodComponentsTableItem Read(IDataRecord record)
        {
            if (record==null)
                throw new ArgumentNullException("record");

            // Only SizeId and DepartmentIds are checked with IsDBNull, and NULL becomes null. For
            // example, a row with SizeId NULL and DepartmentIds 'a' reads as SizeId null and
            // DepartmentIds 'a'. The other four columns are read directly and must hold values.
            return new ProductsFoodComponentsTableItem
                   {
                        ProductId = record.GetGuid(ColumnIndices.ProductId),
                        SizeId = record.IsDBNull(ColumnIndices.SizeId) ? null : record.GetGuid(ColumnIndices.SizeId),
                        ComponentId = record.GetGuid(ColumnIndices.ComponentId),
                        Amount = record.GetDecimal(ColumnIndices.Amount),
                        Priority = record.GetInt32(ColumnIndices.Priority),
                        DepartmentIds = record.IsDBNull(ColumnIndices.DepartmentIds) ? null : record.GetString(ColumnIndices.DepartmentIds),
                   };
        }

        public static IReadOnlyList<ProductsFoodComponentsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection==null)
                throw new ArgumentNullException("connection");

            using (var cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        public static IReadOnlyList<ProductsFoodComponentsTableItem> ReadAll(IDbCommand command)
        {
            if (command==null)
                throw new ArgumentNullException("command");

            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsFoodComponents]";

            var items = new List<ProductsFoodComponentsTableItem>();
            // All rows are copied into the list before the reader is disposed, so the caller gets
            // a complete snapshot that does not depend on an open reader.
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                while (reader.Read())
                    items.Add(Read(reader));
            }
            return items;
        }

        /// <summary>
        /// As in the other Insert methods, the row's ProductId comes from the productId argument
        /// rather than from the item.
        /// </summary>
        public static int Insert(ProductsFoodComponentsTableItem productsFoodComponentsTableItem
            , Guid productId
            , IDbCommand command)
        {
            if (productsFoodComponentsTableItem==null)
                throw new ArgumentNullException("productsFoodComponentsTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            command.CommandText = @"INSERT INTO [ProductsFoodComponents] ([ProductId], [SizeId], [ComponentId], [Amount], [Priority], [DepartmentIds]) VALUES (@ProductId, @SizeId, @ComponentId, @Amount, @Priority, @DepartmentIds)";
            command.Parameters.Clear();

            command.AddParameter("ProductId", productId);
            // A SizeId without a value is sent as DBNull.Value, so the column gets SQL NULL. Read
            // turns that NULL back into null, so an item with SizeId null reads back with SizeId
            // null.
            if (productsFoodComponentsTableItem.SizeId.HasValue)
                command.AddParameter("SizeId", productsFoodComponentsTableItem.SizeId.Value);
            else
                command.AddParameter("SizeId", DBNull.Value);
            command.AddParameter("ComponentId", productsFoodComponentsTableItem.ComponentId);
            command.AddParameter("Amount", productsFoodComponentsTableItem.Amount);
            command.AddParameter("Priority", productsFoodComponentsTableItem.Priority);
            // A null DepartmentIds is sent as DBNull.Value, so the column is stored as NULL. A
            // non-null string is passed through as it is.
            if (productsFoodComponentsTableItem.DepartmentIds!=null)
                command.AddParameter("DepartmentIds", productsFoodComponentsTableItem.DepartmentIds);
            else
                command.AddParameter("DepartmentIds", DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        public static int Update(ProductsFoodComponentsTableItem productsFoodComponentsTableItem
            , IDbCommand command)
        {
            if (productsFoodComponentsTableItem==null)
                throw new ArgumentNullException("productsFoodComponentsTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            command.CommandText = @"UPDATE [ProductsFoodComponents] SET [SizeId]=@SizeId, [ComponentId]=@ComponentId, [Amount]=@Amount, [Priority]=@Priority, [DepartmentIds]=@DepartmentIds WHERE ";
            command.Parameters.Clear();

            // The nullable values are bound the same way as in Insert, with DBNull.Value standing
            // for a missing SizeId or a null DepartmentIds.
            if (productsFoodComponentsTableItem.SizeId.HasValue)
                command.AddParameter("SizeId", productsFoodComponentsTableItem.SizeId.Value);
            else
                command.AddParameter("SizeId", DBNull.Value);
            command.AddParameter("ComponentId", productsFoodComponentsTableItem.ComponentId);
            command.AddParameter("Amount", productsFoodComponentsTableItem.Amount);
            command.AddParameter("Priority", productsFoodComponentsTableItem.Priority);
            if (productsFoodComponentsTableItem.DepartmentIds!=null)
                command.AddParameter("DepartmentIds", productsFoodComponentsTableItem.DepartmentIds);
            else
                command.AddParameter("DepartmentIds", DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Six ordinals, one for each column that Read uses.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int ProductId;
            public readonly int SizeId;
            public readonly int ComponentId;
            public readonly int Amount;
            public readonly int Priority;
            public readonly int DepartmentIds;

            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                // The nullable SizeId and DepartmentIds columns must still be present in the
                // result set, because GetOrdinal is called for them as for any other column.
                SizeId = record.GetOrdinal("SizeId");
                ComponentId = record.GetOrdinal("ComponentId");
                Amount = record.GetOrdinal("Amount");
                Priority = record.GetOrdinal("Priority");
                DepartmentIds = record.GetOrdinal("DepartmentIds");
            }
        }
    }

    /// <summary>
    /// Reads and writes ProductsFoodValues rows: a product, an optional size, a Caloricity value
    /// and an optional DepartmentIds string.
    /// </summary>
    internal static class ProductsFoodValuesTableItemHelpers
    {
        public const string TableName = "ProductsFoodValues";

        public const string PkIndexName = "PK_ProductsFoodValues";

        private static ColumnIndicesContainer columnIndices;

        /// <exception cref="InvalidOperationException">Column indices for ProductsFoodValuesTableItem haven't been initialized yet.</exception>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices==null)
                    throw new InvalidOperationException("Column indices for ProductsFoodValuesTableItem haven't been initialized yet.");
            
                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices!=null)
                return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <exception cref="ArgumentNullException">record is null reference.</exception>
        public static ProductsFoodValuesTableItem Read(IDataRecord record)
        {
            if (record==null)
                throw new ArgumentNullException("record");

            // Caloricity is read with GetDecimal and no null check. SizeId and DepartmentIds turn
            // NULL into null, matching how Insert writes them.
            return new ProductsFoodValuesTableItem
                   {
                        ProductId = record.GetGuid(ColumnIndices.ProductId),
                        SizeId = record.IsDBNull(ColumnIndices.SizeId) ? null : record.GetGuid(ColumnIndices.SizeId),
                        Caloricity = record.GetDecimal(ColumnIndices.Caloricity),
                        DepartmentIds = record.IsDBNull(ColumnIndices.DepartmentIds) ? null : record.GetString(ColumnIndices.DepartmentIds),
                   };
        }

        public static IReadOnlyList<ProductsFoodValuesTableItem> ReadAll(IDbConnection connection)
        {
            if (connection==null)
                throw new ArgumentNullException("connection");

            using (var cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        public static IReadOnlyList<ProductsFoodValuesTableItem> ReadAll(IDbCommand command)
        {
            if (command==null)
                throw new ArgumentNullException("command");

            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsFoodValues]";

            var items = new List<ProductsFoodValuesTableItem>();
            // The whole result set is buffered into the list inside the using block, and the
            // reader is closed before the list is returned.
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                while (reader.Read())
                    items.Add(Read(reader));
            }
            return items;
        }

        /// <summary>
        /// The productId argument, not the item's ProductId, fills the ProductId column.
        /// </summary>
        public static int Insert(ProductsFoodValuesTableItem productsFoodValuesTableItem
            , Guid productId
            , IDbCommand command)
        {
            if (productsFoodValuesTableItem==null)
                throw new ArgumentNullException("productsFoodValuesTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            command.CommandText = @"INSERT INTO [ProductsFoodValues] ([ProductId], [SizeId], [Caloricity], [DepartmentIds]) VALUES (@ProductId, @SizeId, @Caloricity, @DepartmentIds)";
            command.Parameters.Clear();

            command.AddParameter("ProductId", productId);
            // When SizeId has no value it is written as NULL through DBNull.Value, so Read returns
            // it as null.
            if (productsFoodValuesTableItem.SizeId.HasValue)
                command.AddParameter("SizeId", productsFoodValuesTableItem.SizeId.Value);
            else
                command.AddParameter("SizeId", DBNull.Value);
            // Caloricity is passed as the item's decimal with no null branch, in line with Read
            // expecting the column to always hold a value.
            command.AddParameter("Caloricity", productsFoodValuesTableItem.Caloricity);
            if (productsFoodValuesTableItem.DepartmentIds!=null)
                command.AddParameter("DepartmentIds", productsFoodValuesTableItem.DepartmentIds);
            else
                command.AddParameter("DepartmentIds", DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        public static int Update(ProductsFoodValuesTableItem productsFoodValuesTableItem
            , IDbCommand command)
        {
            if (productsFoodValuesTableItem==null)
                throw new ArgumentNullException("productsFoodValuesTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            command.CommandText = @"UPDATE [ProductsFoodValues] SET [SizeId]=@SizeId, [Caloricity]=@Caloricity, [DepartmentIds]=@DepartmentIds WHERE ";
            command.Parameters.Clear();

            // Same null handling as Insert: a SizeId without a value and a null DepartmentIds both
            // go to the database as DBNull.Value.
            if (productsFoodValuesTableItem.SizeId.HasValue)
                command.AddParameter("SizeId", productsFoodValuesTableItem.SizeId.Value);
            else
                command.AddParameter("SizeId", DBNull.Value);
            command.AddParameter("Caloricity", productsFoodValuesTableItem.Caloricity);
            if (productsFoodValuesTableItem.DepartmentIds!=null)
                command.AddParameter("DepartmentIds", productsFoodValuesTableItem.DepartmentIds);
            else
                command.AddParameter("DepartmentIds", DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Four ordinals, matching the four columns that Read uses.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int ProductId;
            public readonly int SizeId;
            public readonly int Caloricity;
            public readonly int DepartmentIds;

            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                SizeId = record.GetOrdinal("SizeId");
                Caloricity = record.GetOrdinal("Caloricity");
                DepartmentIds = record.GetOrdinal("DepartmentIds");
            }
        }
    }

    /// <summary>
    /// Reads and writes rows of the ProductsSizeFactors table (the spelling in TableName and in
    /// every SQL string here), each holding a product, a size, an Amount and a Factor.
    /// </summary>
    internal static class ProductSizeFactorsTableItemHelpers
    {
        public const string TableName = "ProductsSizeFactors";

        public const string PkIndexName = "PK_ProductsSizeFactors";

        private static ColumnIndicesContainer columnIndices;

        /// <exception cref="InvalidOperationException">Column indices for ProductSizeFactorsTableItem haven't been initialized yet.</exception>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices==null)
                    throw new InvalidOperationException("Column indices for ProductSizeFactorsTableItem haven't been initialized yet.");
            
                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices!=null)
                return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <exception cref="ArgumentNullException">record is null reference.</exception>
        public static ProductSizeFactorsTableItem Read(IDataRecord record)
        {
            if (record==null)
                throw new ArgumentNullException("record");

            // All four columns are read without IsDBNull checks. Unlike in the two food tables,
            // SizeId here is read straight with GetGuid, so a row is expected to always name a
            // size.
            return new ProductSizeFactorsTableItem
                   {
                        ProductId = record.GetGuid(ColumnIndices.ProductId),
                        SizeId = record.GetGuid(ColumnIndices.SizeId),
                        Amount = record.GetDecimal(ColumnIndices.Amount),
                        Factor = record.GetDecimal(ColumnIndices.Factor),
                   };
        }

        public static IReadOnlyList<ProductSizeFactorsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection==null)
                throw new ArgumentNullException("connection");

            using (var cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        public static IReadOnlyList<ProductSizeFactorsTableItem> ReadAll(IDbCommand command)
        {
            if (command==null)
                throw new ArgumentNullException("command");

            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsSizeFactors]";

            var items = new List<ProductSizeFactorsTableItem>();
            // EnsureColumnIndices inside this block is called before any row is read, so even an
            // empty table sets up the ordinals for later Read calls.
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                while (reader.Read())
                    items.Add(Read(reader));
            }
            return items;
        }

        public static int Insert(ProductSizeFactorsTableItem productSizeFactorsTableItem
            , Guid productId
            , IDbCommand command)
        {
            if (productSizeFactorsTableItem==null)
                throw new ArgumentNullException("productSizeFactorsTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            command.CommandText = @"INSERT INTO [ProductsSizeFactors] ([ProductId], [SizeId], [Amount], [Factor]) VALUES (@ProductId, @SizeId, @Amount, @Factor)";
            command.Parameters.Clear();

            command.AddParameter("ProductId", productId);
            // SizeId is bound directly, with no DBNull branch, in line with Read treating the
            // column as always present.
            command.AddParameter("SizeId", productSizeFactorsTableItem.SizeId);
            command.AddParameter("Amount", productSizeFactorsTableItem.Amount);
            command.AddParameter("Factor", productSizeFactorsTableItem.Factor);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// SET writes SizeId and Amount from the same parameters the WHERE clause matches on, so
        /// only Factor can change in a matched row. For example, an item (P, S, 2, 1.5) sets Factor
        /// to 1.5 on the row keyed P, S, 2. If no row has that key, no row is updated.
        /// </summary>
        public static int Update(ProductSizeFactorsTableItem productSizeFactorsTableItem
            , IDbCommand command)
        {
            if (productSizeFactorsTableItem==null)
                throw new ArgumentNullException("productSizeFactorsTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            // The row is matched by the item's ProductId, SizeId and Amount.
            command.CommandText = @"UPDATE [ProductsSizeFactors] SET [SizeId]=@SizeId, [Amount]=@Amount, [Factor]=@Factor WHERE [ProductId]=@ProductId AND [SizeId]=@SizeId AND [Amount]=@Amount";
            command.Parameters.Clear();
            // Unlike Insert, which takes ProductId as a separate argument, Update binds it from
            // the item, because it is part of the WHERE key.
            command.AddParameter("ProductId", productSizeFactorsTableItem.ProductId);

            command.AddParameter("SizeId", productSizeFactorsTableItem.SizeId);
            command.AddParameter("Amount", productSizeFactorsTableItem.Amount);
            command.AddParameter("Factor", productSizeFactorsTableItem.Factor);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Caches the ordinals of ProductId, SizeId, Amount and Factor from the first
        /// ProductsSizeFactors reader.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int ProductId;
            public readonly int SizeId;
            public readonly int Amount;
            public readonly int Factor;

            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                SizeId = record.GetOrdinal("SizeId");
                Amount = record.GetOrdinal("Amount");
                Factor = record.GetOrdinal("Factor");
            }
        }
    }

    /// <summary>
    /// Reads and writes ProductsTags rows, each linking a product Guid to a product tag Guid.
    /// </summary>
    internal static class ProductTagsTableItemHelpers
    {
        public const string TableName = "ProductsTags";

        public const string PkIndexName = "PK_ProductsTags";

        /// <summary>
        /// This helper's own ordinal cache. It is filled by the first ReadAll or
        /// EnsureColumnIndices call and reused afterwards.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <exception cref="InvalidOperationException">Column indices for ProductTagsTableItem haven't been initialized yet.</exception>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices==null)
                    throw new InvalidOperationException("Column indices for ProductTagsTableItem haven't been initialized yet.");
            
                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices!=null)
                return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <exception cref="ArgumentNullException">record is null reference.</exception>
        public static ProductTagsTableItem Read(IDataRecord record)
        {
            if (record==null)
                throw new ArgumentNullException("record");

            // Both Guids are read without a null check, so every row must hold both values.
            return new ProductTagsTableItem
                   {
                        ProductId = record.GetGuid(ColumnIndices.ProductId),
                        ProductTagId = record.GetGuid(ColumnIndices.ProductTagId),
                   };
        }

        public static IReadOnlyList<ProductTagsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection==null)
                throw new ArgumentNullException("connection");

            using (var cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        public static IReadOnlyList<ProductTagsTableItem> ReadAll(IDbCommand command)
        {
            if (command==null)
                throw new ArgumentNullException("command");

            // As in the other ReadAll methods, the transaction is cleared so this SELECT runs
            // without one.
            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsTags]";

            var items = new List<ProductTagsTableItem>();
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                while (reader.Read())
                    items.Add(Read(reader));
            }
            return items;
        }

        /// <summary>
        /// The product comes from the productId argument, and only ProductTagId is taken from the
        /// item.
        /// </summary>
        public static int Insert(ProductTagsTableItem productTagsTableItem
            , Guid productId
            , IDbCommand command)
        {
            if (productTagsTableItem==null)
                throw new ArgumentNullException("productTagsTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            command.CommandText = @"INSERT INTO [ProductsTags] ([ProductId], [ProductTagId]) VALUES (@ProductId, @ProductTagId)";
            // Clearing first means only the two parameters added below are sent with this INSERT.
            command.Parameters.Clear();

            command.AddParameter("ProductId", productId);
            command.AddParameter("ProductTagId", productTagsTableItem.ProductTagId);

            return command.ExecuteNonQueryChecked();
        }

        public static int Update(ProductTagsTableItem productTagsTableItem
            , IDbCommand command)
        {
            if (productTagsTableItem==null)
                throw new ArgumentNullException("productTagsTableItem");

            if (command==null)
                throw new ArgumentNullException("command");

            // The row is matched by the item's ProductId and ProductTagId.
            command.CommandText = @"UPDATE [ProductsTags] SET [ProductTagId]=@ProductTagId WHERE [ProductId]=@ProductId AND [ProductTagId]=@ProductTagId";
            command.Parameters.Clear();
            // ProductId is bound from the item, because the WHERE clause needs it to find the row.
            command.AddParameter("ProductId", productTagsTableItem.ProductId);

            // A single @ProductTagId parameter feeds both SET and WHERE, so both use the item's
            // ProductTagId.
            command.AddParameter("ProductTagId", productTagsTableItem.ProductTagId);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Two ordinals, for ProductId and ProductTagId, looked up by name from the first
        /// ProductsTags reader.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int ProductId;
            public readonly int ProductTagId;

            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                ProductTagId = record.GetOrdinal("ProductTagId");
            }
        }
    }
}
