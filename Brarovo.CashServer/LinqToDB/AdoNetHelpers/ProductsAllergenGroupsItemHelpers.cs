using System.Data;
using Brarovo.CashServer.Data.AllergenGroups;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
/// <summary>
/// Helper class for <see cref="ProductsAllergenGroupsItem"/>.
/// </summary>
internal static class ProductsAllergenGroupsItemHelpers
{
    // --- Const fields ---

    /// <summary>
    /// Table name.
    /// </summary>
    public const string TableName = "ProductsAllergenGroups";
    /// <summary>
    /// Primary key index name.
    /// </summary>
    public const string PkIndexName = "PK_ProductsAllergenGroups";

    // --- Properties ---

    /// <summary>
    /// Column indices container. <see cref="EnsureColumnIndices"/> must be called before <see cref="Read"/>.
    /// </summary>
    public static ColumnIndicesContainer ColumnIndices
    {
        // Throwing here instead of returning null means a missed EnsureColumnIndices call surfaces
        // as a clear InvalidOperationException, not as a NullReferenceException deep inside Read.
        get
        {
            if (columnIndices == null)
                throw new System.InvalidOperationException("Column indices for ProductsAllergenGroupsItem haven't been initialized yet.");

            return columnIndices;
        }
    }

    // --- Fields ---

    private static ColumnIndicesContainer columnIndices;

    // --- Methods ---

    /// <summary>
    /// Ensures that all column indices are initialized based on the passed <paramref name="record"/> (SELECT *).<para/>
    /// You may need to call this method manually before calling <see cref="Read"/> if you're working with
    /// <see cref="ProductsAllergenGroupsItem"/> more directly (not using logic provided by LinqToDb <see cref="ExpressionQuery{T}"/>).
    /// </summary>
    internal static void EnsureColumnIndices(IDataRecord record)
    {
        // Only the first record ever passed decides the cached ordinals, and they are kept for the
        // life of the process. A later reader with a different column order would still be mapped
        // by the first positions, so every caller must use SELECT * over this table.
        if (columnIndices != null)
            return;

        // The check and the assignment are not locked. Two concurrent first calls may both build a
        // container, and the last assignment wins. If GetOrdinal throws for a missing column,
        // nothing is cached and the next call tries again.
        columnIndices = new ColumnIndicesContainer(record);
    }

    /// <summary>
    /// Builds a <see cref="ProductsAllergenGroupsItem"/> entity instance directly from <paramref name="record"/> using
    /// hardcoded column indices.<para/>
    /// You MUST call <see cref="EnsureColumnIndices"/> with <paramref name="record"/> before the first call to this
    /// method, otherwise <see cref="InvalidOperationException"/> will be thrown. Alternatively you can call
    /// helper method like <see cref="ReadAll"/>, <see cref="ReadOrDefault"/>, etc., which will do it for you OR you can
    /// use LinqToDb API (<see cref="ExpressionQuery{T}"/>, <see cref="ITable{T}"/>, SqlToolsExtensions, linq2db, etc.),
    /// which also will do it for you in most cases.
    /// </summary>
    /// <param name="record">Reader record (SELECT * FROM [ProductsAllergenGroups]).</param>
    /// <exception cref="ArgumentNullException"><paramref name="record"/> is null.</exception>
    public static ProductsAllergenGroupsItem Read(IDataRecord record)
    {
        if (record == null)
            throw new System.ArgumentNullException(nameof(record));

        // GetGuid throws on DBNull, so both key columns must be non-null in every row read here.
        return new ProductsAllergenGroupsItem
        {
            ProductId = record.GetGuid(ColumnIndices.ProductId), 
            AllergenGroupId = record.GetGuid(ColumnIndices.AllergenGroupId)
        };
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsAllergenGroups] table using the provided database connection and
    /// returns all records as a list of <see cref="ProductsAllergenGroupsItem"/>.<para/>
    /// This method will try to set <see cref="IDbCommand.Transaction"/> to <see langword="null"/>, because it usually
    /// may not work outside active transaction. If you need to work inside transaction, do the reading yourself.
    /// </summary>
    /// <param name="connection">Connection (MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="connection"/> is null.</exception>
    public static System.Collections.Generic.IReadOnlyList<ProductsAllergenGroupsItem> ReadAll(IDbConnection connection)
    {
        if (connection == null)
            throw new System.ArgumentNullException(nameof(connection));

        using (var command = connection.CreateCommand())
            return ReadAll(command);
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsAllergenGroups] table using the provided database command and
    /// returns all records as a list of <see cref="ProductsAllergenGroupsItem"/>.<para/>
    /// This method will try to set <see cref="IDbCommand.Transaction"/> to <see langword="null"/>, because it usually
    /// may not work outside active transaction. If you need to work inside transaction, do the reading yourself.
    /// </summary>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static System.Collections.Generic.IReadOnlyList<ProductsAllergenGroupsItem> ReadAll(IDbCommand command)
    {
        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        // Cleared before executing so that a transaction left on a reused command is not attached.
        // Reads from this method always run outside any transaction.
        command.Transaction = null;
        command.CommandText = "SELECT * FROM [ProductsAllergenGroups]";

        var result = new System.Collections.Generic.List<ProductsAllergenGroupsItem>();

        // The indices are ensured before the first reader.Read(), because ordinals come from the
        // result schema and are available even when the table is empty.
        using (var reader = command.ExecuteReader())
        {
            EnsureColumnIndices(reader);

            while (reader.Read())
                result.Add(Read(reader));
        }

        // An empty table yields an empty list, never null.
        return result;
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsAllergenGroups] table using provided connection, filtering rows by
    /// primary key columns and returns first matching row as a <see cref="ProductsAllergenGroupsItem"/>. If no row
    /// was matched, this method returns <see langword="null"/>.
    /// </summary>
    /// <param name="connection">Connection (MUST BE OPENED).</param>
    /// <param name="productId">ProductId primary key part.</param>
    /// <param name="allergenGroupId">AllergenGroupId primary key part.</param>
    /// <exception cref="ArgumentNullException"><paramref name="connection" /> is null.</exception>
    public static ProductsAllergenGroupsItem ReadOrDefault(IDbConnection connection, System.Guid productId, System.Guid allergenGroupId)
    {
        if (connection == null)
            throw new System.ArgumentNullException(nameof(connection));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = @"SELECT * FROM [ProductsAllergenGroups] WHERE
                [ProductId]=@ProductId AND
                [AllergenGroupId]=@AllergenGroupId
            ";
            // No Parameters.Clear() is needed here because the command was just created and has no
            // parameters yet.
            command.AddParameter("ProductId", productId);
            command.AddParameter("AllergenGroupId", allergenGroupId);

            command.Transaction = null;

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                // Only the first row is mapped. Both columns form the filter, so at most one row
                // is expected per key pair.
                return reader.Read() ? Read(reader) : null;
            }
        }
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsAllergenGroups] table using provided command, filtering rows by
    /// primary key columns and returns first matching row as a <see cref="ProductsAllergenGroupsItem"/>. If no row
    /// was matched, this method returns <see langword="null"/>.
    /// </summary>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <param name="productId">ProductId primary key part.</param>
    /// <param name="allergenGroupId">AllergenGroupId primary key part.</param>
    /// <exception cref="ArgumentNullException"><paramref name="command" /> is null.</exception>
    public static ProductsAllergenGroupsItem ReadOrDefault(IDbCommand command, System.Guid productId, System.Guid allergenGroupId)
    {
        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        command.CommandText = @"SELECT * FROM [ProductsAllergenGroups] WHERE
            [ProductId]=@ProductId AND
            [AllergenGroupId]=@AllergenGroupId
        ";

        // Cleared because a caller-supplied command may still carry parameters from an earlier
        // statement, and stale or duplicate names would otherwise be sent along.
        command.Parameters.Clear();
        command.AddParameter("ProductId", productId);
        command.AddParameter("AllergenGroupId", allergenGroupId);

        // This overrides any transaction the caller assigned, so this read never sees that
        // transaction's uncommitted rows.
        command.Transaction = null;

        using (var reader = command.ExecuteReader())
        {
            EnsureColumnIndices(reader);

            return reader.Read() ? Read(reader) : null;
        }
    }

    /// <summary>
    /// Inserts a row into [ProductsAllergenGroups] table using <paramref name="productsAllergenGroupsItem"/> as a data
    /// source and returns the result of <see cref="IDbCommand.ExecuteNonQuery"/>.<para/>
    /// This method does not alter <paramref name="command"/>.<see cref="IDbCommand.Transaction"/> property (consider
    /// executing it inside transaction and assign transaction before the call).
    /// </summary>
    /// <param name="productsAllergenGroupsItem">Source <see cref="ProductsAllergenGroupsItem"/>.</param>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static int Insert(ProductsAllergenGroupsItem productsAllergenGroupsItem, IDbCommand command)
    {
        if (productsAllergenGroupsItem == null)
            throw new System.ArgumentNullException(nameof(productsAllergenGroupsItem));

        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        command.CommandText = @"INSERT INTO [ProductsAllergenGroups]
            ([ProductId], [AllergenGroupId])
            VALUES
            (@ProductId, @AllergenGroupId)
        ";

        // The same command is reused by UpdateOrInsertAndDelete, so earlier parameters must be
        // dropped before binding.
        command.Parameters.Clear();
        command.AddParameter(nameof(productsAllergenGroupsItem.ProductId), productsAllergenGroupsItem.ProductId);
        command.AddParameter(nameof(productsAllergenGroupsItem.AllergenGroupId), productsAllergenGroupsItem.AllergenGroupId);

        return command.ExecuteNonQueryChecked();
    }

    /// <summary>
    /// Updates a row in [ProductsAllergenGroups] table using <paramref name="productsAllergenGroupsItem"/> as a data
    /// source and returns the result of <see cref="IDbCommand.ExecuteNonQuery"/>.<para/>
    /// This method does not alter <paramref name="command"/>.<see cref="IDbCommand.Transaction"/> property (consider
    /// executing it inside transaction and assign transaction before the call).
    /// </summary>
    /// <param name="productsAllergenGroupsItem">Source <see cref="ProductsAllergenGroupsItem"/>.</param>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static int Update(ProductsAllergenGroupsItem productsAllergenGroupsItem, IDbCommand command)
    {
        if (productsAllergenGroupsItem == null)
            throw new System.ArgumentNullException(nameof(productsAllergenGroupsItem));

        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        // Every column is part of the key, so SET writes back the same values. The statement
        // therefore acts as an existence probe: it affects 1 row when the pair exists and 0
        // otherwise, and UpdateOrInsertAndDelete relies on that count.
        command.CommandText = @"UPDATE [ProductsAllergenGroups] SET
            [ProductId]=@ProductId,
            [AllergenGroupId]=@AllergenGroupId
            WHERE
            [ProductId]=@ProductId AND
            [AllergenGroupId]=@AllergenGroupId
        ";

        command.Parameters.Clear();
        command.AddParameter(nameof(productsAllergenGroupsItem.ProductId), productsAllergenGroupsItem.ProductId);
        command.AddParameter(nameof(productsAllergenGroupsItem.AllergenGroupId), productsAllergenGroupsItem.AllergenGroupId);

        return command.ExecuteNonQueryChecked();
    }

    /// <summary>
    /// Inserts or updates a row in [ProductsAllergenGroups] table using <paramref name="productsAllergenGroupsItem"/> as a data
    /// source using provided <paramref name="transaction"/>.
    /// </summary>
    /// <param name="productsAllergenGroupsItem">Source <see cref="ProductsAllergenGroupsItem"/>.</param>
    /// <param name="transaction">Transaction.</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="transaction"/> is null.</exception>
    public static void UpdateOrInsert(ProductsAllergenGroupsItem productsAllergenGroupsItem, IDbTransaction transaction)
    {
        if (productsAllergenGroupsItem == null)
            throw new System.ArgumentNullException(nameof(productsAllergenGroupsItem));

        // A null transaction is rejected further down, in UpdateOrInsertAndDelete.
        UpdateOrInsert(new[] { productsAllergenGroupsItem }, transaction);
    }

    /// <summary>
    /// Inserts or updates rows in [ProductsAllergenGroups] table using <paramref name="productsAllergenGroupsItems"/> as a data
    /// source using provided <paramref name="transaction"/>.
    /// </summary>
    /// <param name="productsAllergenGroupsItems">List of source <see cref="ProductsAllergenGroupsItem"/>'s.</param>
    /// <param name="transaction">Transaction.</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItems"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="transaction"/> is null.</exception>
    public static void UpdateOrInsert(System.Collections.Generic.IReadOnlyCollection<ProductsAllergenGroupsItem> productsAllergenGroupsItems, IDbTransaction transaction)
    {
        // Passing an empty delete list turns the call into a pure upsert.
        UpdateOrInsertAndDelete(productsAllergenGroupsItems, System.Array.Empty<(System.Guid ProductId, System.Guid
            AllergenGroupId)>(), transaction);
    }

    /// <summary>
    /// Modifies rows in [ProductsAllergenGroups]: inserts, updates or deletes rows in table using
    /// <paramref name="productsAllergenGroupsItems"/> as a data source and primary keys from
    /// <paramref name="idsToDelete"/> as a list of rows to delete.
    /// </summary>
    /// <param name="productsAllergenGroupsItems">
    /// A list of source <see cref="ProductsAllergenGroupsItem"/>'s. Each item will be treated here as a "required
    /// finished state": if there is a row in a DB with specified primary key, it will be updated, otherwise inserted.
    /// </param>
    /// <param name="idsToDelete">
    /// A list of primary keys of rows to delete.<para/>
    /// You need to pass here both changed keys to delete and keys of the items updated in
    /// <paramref name="productsAllergenGroupsItems"/>, because "changed" keys could identify items requiring
    /// insertion (no item exists yet) instead of actual update. In this case, you need to send "old" primary key for
    /// deletion here too and "new" primary key for insertion with <paramref name="productsAllergenGroupsItems"/>.
    /// </param>
    /// <param name="transaction">Transaction.</param>
    /// <param name="onUpdate">An optional action, invoked for each updated instance, NOT all instances (may be inserted instead).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItems"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="idsToDelete"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="transaction"/> is null.</exception>
    public static void UpdateOrInsertAndDelete(
        System.Collections.Generic.IReadOnlyCollection<ProductsAllergenGroupsItem> productsAllergenGroupsItems,
        System.Collections.Generic.IReadOnlyCollection<(System.Guid ProductId, System.Guid AllergenGroupId)> idsToDelete,
        IDbTransaction transaction,
        System.Action<ProductsAllergenGroupsItem> onUpdate = null)
    {
        if (productsAllergenGroupsItems == null)
            throw new System.ArgumentNullException(nameof(productsAllergenGroupsItems));

        if (idsToDelete == null)
            throw new System.ArgumentNullException(nameof(idsToDelete));

        if (transaction == null)
            throw new System.ArgumentNullException(nameof(transaction));

        // One command on the transaction's connection is reused for every statement. Each helper
        // resets CommandText and Parameters before it runs.
        using (var command = transaction.Connection.CreateCommand())
        {
            // This is set once for the whole batch. Update and Insert leave Transaction untouched,
            // so every statement runs inside the caller's transaction.
            command.Transaction = transaction;

            foreach (var productsAllergenGroupsItem in productsAllergenGroupsItems)
            {
                // A count of exactly 1 means the row existed; any other count falls through to
                // Insert. If the same key appears twice in the input, the first occurrence inserts
                // it and the second only updates it.
                if (Update(productsAllergenGroupsItem, command) == 1)
                {
                    onUpdate?.Invoke(productsAllergenGroupsItem);
                }
                else
                {
                    Insert(productsAllergenGroupsItem, command);
                }
            }

            // Deletes run after all upserts. A key that appears both in the items and in
            // idsToDelete ends up deleted. For example, item (A,B) is inserted, then the (A,B)
            // entry in idsToDelete removes it.
            foreach (var idToDelete in idsToDelete)
            {
                command.CommandText = @"DELETE FROM [ProductsAllergenGroups] WHERE
                    [ProductId]=@ProductId AND
                    [AllergenGroupId]=@AllergenGroupId
                ";

                // The parameters left over from the last Update or Insert are dropped before the
                // key pair is bound.
                command.Parameters.Clear();
                command.AddParameter("ProductId", idToDelete.ProductId);
                command.AddParameter("AllergenGroupId", idToDelete.AllergenGroupId);

                command.ExecuteNonQueryChecked();
            }
        }
    }

    // --- Nested types ---

    internal class ColumnIndicesContainer
    {
        // --- Fields ---

        public readonly int ProductId;
        public readonly int AllergenGroupId;

        // --- Constructor ---

        public ColumnIndicesContainer(IDataRecord record)
        {
            // GetOrdinal throws if a column is absent from the record, so the record must contain
            // both columns.
            ProductId = record.GetOrdinal("ProductId");
            AllergenGroupId = record.GetOrdinal("AllergenGroupId");
        }
    }
}
}
