/*
 * Maps rows of the ProductsExcludedSections table, each pairing a product with a restaurant
 * section, to ProductsExcludedSectionsTableItem objects and back. For reads, ReadAll(connection)
 * wraps a new command and hands it to ReadAll(command). That overload runs a SELECT *, fills the
 * static ordinal cache from its first reader via EnsureColumnIndices, and converts each row with
 * Read. Because the cache is static and filled lazily, Read throws until some ReadAll or explicit
 * EnsureColumnIndices call has set it. Insert and Update replace the text and parameters of a
 * command the caller supplies before executing it.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Data;

using JetBrains.Annotations;

using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities.ColumnTypes;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class ProductsExcludedSectionsTableItemHelpers
    {
        internal const string TableName = "ProductsExcludedSections";
        internal const string PkIndexName = "PK_ProductsExcludedSections";
        
        /// <summary>
        /// Holds the positions of ProductId and RestaurantSectionId in a reader's result, found by
        /// name. Construction throws if either column is missing.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ProductId;
            internal readonly int RestaurantSectionId;
            
            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                RestaurantSectionId = record.GetOrdinal("RestaurantSectionId");
            }
        }

        /// <summary>
        /// Null until the first EnsureColumnIndices call, then fixed for the process's lifetime.
        /// The column positions seen by that first reader are reused for every later one.
        /// </summary>
        private static ColumnIndicesContainer? columnIndices;

        /// <summary>
        /// Throws InvalidOperationException when read before initialization, so Read cannot index
        /// fields with missing ordinals.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices
            ?? throw new InvalidOperationException("Column indices for ProductsExcludedSectionsTableItem haven't been initialized yet.");
        
        /// <summary>
        /// Checks if column indices have been initialized and, if they haven't, initializes them by <paramref name="record"/>.
        /// THIS MUST BE DONE BEFORE READ.
        /// </summary>
        /// <param name="record">DataReader.</param>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Does nothing once the ordinals are cached, whatever reader is passed.
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Returns current row as ProductsExcludedSectionsTableItem.
        /// </summary>
        /// <param name="record">DataRecord.</param>
        /// <returns>Record object.</returns>
        internal static ProductsExcludedSectionsTableItem Read(IDataRecord record)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Both ids are read with GetGuid and no DBNull check, so a NULL in either column makes
            // the read fail. Example: with ordinals 0 and 1, the row (p1, s1) yields ProductId p1
            // and RestaurantSectionId s1.
            return new ProductsExcludedSectionsTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                RestaurantSectionId = record.GetGuid(ColumnIndices.RestaurantSectionId),
            };
        }

        /// <summary>
        /// Reads all records of ProductsExcludedSections table. <paramref name="connection"/> must be opened.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <returns>All records of ProductsExcludedSections table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductsExcludedSectionsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // Disposing the command after the call is fine, because ReadAll(command) returns a
            // list that is already fully materialized.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Reads all records of ProductsExcludedSections table.
        /// </summary>
        /// <param name="command">Database connection command.</param>
        /// <returns>All records of ProductsExcludedSections table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductsExcludedSectionsTableItem> ReadAll(IDbCommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clears any transaction attached to a reused command, so the SELECT runs without one.
            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsExcludedSections]";

            var result = new List<ProductsExcludedSectionsTableItem>();
            using (var reader = command.ExecuteReader())
            {
                // Runs before the first reader.Read call, so the ordinals get cached even when the
                // query returns no rows. In that case an empty list comes back.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }
                return result;
            }
        }

        /// <summary>
        /// Binds the productId argument, not the item's ProductId, so the caller chooses the owning
        /// product. Only RestaurantSectionId comes from the item.
        /// </summary>
        internal static int Insert(ProductsExcludedSectionsTableItem productsExcludedSectionsTableItem, Guid productId, IDbCommand command)
        {
            if (productsExcludedSectionsTableItem is null)
            {
                throw new ArgumentNullException(nameof(productsExcludedSectionsTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "INSERT INTO [ProductsExcludedSections] ([ProductId], [RestaurantSectionId]) VALUES (@ProductId, @RestaurantSectionId)";

            // Removes parameters left over from a previous use of the command, so only the two
            // named here are bound.
            command.Parameters.Clear();
            command.AddParameter("ProductId", productId);
            command.AddParameter("RestaurantSectionId", productsExcludedSectionsTableItem.RestaurantSectionId);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Matches on both ProductId and RestaurantSectionId from the item and returns the value
        /// given by ExecuteNonQueryChecked.
        /// </summary>
        internal static int Update(ProductsExcludedSectionsTableItem productsExcludedSectionsTableItem, IDbCommand command)
        {
            if (productsExcludedSectionsTableItem is null)
            {
                throw new ArgumentNullException(nameof(productsExcludedSectionsTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "UPDATE [ProductsExcludedSections] SET [RestaurantSectionId]=@RestaurantSectionId WHERE [ProductId]=@ProductId AND [RestaurantSectionId]=@RestaurantSectionId";

            command.Parameters.Clear();
            command.AddParameter("ProductId", productsExcludedSectionsTableItem.ProductId);
            command.AddParameter("RestaurantSectionId", productsExcludedSectionsTableItem.RestaurantSectionId);

            return command.ExecuteNonQueryChecked();
        }
    }
}
