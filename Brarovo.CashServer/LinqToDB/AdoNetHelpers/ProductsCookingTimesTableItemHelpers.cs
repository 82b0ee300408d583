using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
/// <summary>
/// Helper class for <see cref="ProductsCookingTimesTableItem"/>.
/// </summary>
internal static class ProductsCookingTimesTableItemHelpers
{
    // --- Const fields ---

    /// <summary>
    /// Table name.
    /// </summary>
    public const string TableName = "ProductsCookingTimes";
    /// <summary>
    /// Primary key index name.
    /// </summary>
    public const string PkIndexName = "PK_ProductsCookingTimes";

    // --- Properties ---

    /// <summary>
    /// Column indices container. <see cref="EnsureColumnIndices"/> must be called before <see cref="Read"/>.
    /// </summary>
    public static ColumnIndicesContainer ColumnIndices
    {
        // This throws instead of returning null, so a missed EnsureColumnIndices call fails with a
        // clear message.
        get
        {
            if (columnIndices == null)
                throw new System.InvalidOperationException("Column indices for ProductsCookingTimesTableItem haven't been initialized yet.");

            return columnIndices;
        }
    }

    // --- Fields ---

    private static ColumnIndicesContainer columnIndices;

    // --- Methods ---

    /// <summary>
    /// Ensures that all column indices are initialized based on the passed <paramref name="record"/> (SELECT *).<para/>
    /// You may need to call this method manually before calling <see cref="Read"/> if you're working with
    /// <see cref="ProductsCookingTimesTableItem"/> more directly (not using logic provided by LinqToDb
    /// <see cref="ExpressionQuery{T}"/>).
    /// </summary>
    internal static void EnsureColumnIndices(IDataRecord record)
    {
        // The first record fixes the cached ordinals for the process lifetime. Readers must be
        // SELECT * over this table.
        if (columnIndices != null)
            return;

        // This is not locked. Concurrent first calls may both assign, and the last one wins.
        columnIndices = new ColumnIndicesContainer(record);
    }

    /// <summary>
    /// Builds a <see cref="ProductsCookingTimesTableItem"/> entity instance directly from <paramref name="record"/> using
    /// hardcoded column indices.<para/>
    /// You MUST call <see cref="EnsureColumnIndices"/> with <paramref name="record"/> before the first call to this
    /// method, otherwise <see cref="InvalidOperationException"/> will be thrown. Alternatively you can call
    /// helper method like <see cref="ReadAll"/>, etc., which will do it for you OR you can
    /// use LinqToDb API (<see cref="ExpressionQuery{T}"/>, <see cref="ITable{T}"/>, SqlToolsExtensions, linq2db, etc.),
    /// which also will do it for you in most cases.
    /// </summary>
    /// <param name="record">Reader record (SELECT * FROM [ProductsCookingTimes]).</param>
    /// <exception cref="ArgumentNullException"><paramref name="record"/> is null.</exception>
    public static ProductsCookingTimesTableItem Read(IDataRecord record)
    {
        if (record == null)
            throw new System.ArgumentNullException(nameof(record));

        // Normal and Peak are read as raw values and passed through the mapping schema's
        // conversion, not read with a typed getter. This keeps reads consistent with how
        // ConvertParameterValue stores them in Insert and Update.
        return new ProductsCookingTimesTableItem
        {
            ProductId = record.GetGuid(ColumnIndices.ProductId), 
            Normal = (System.TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Normal), typeof(System.TimeSpan)), 
            Peak = (System.TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Peak), typeof(System.TimeSpan))
        };
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsCookingTimes] table using the provided database connection and
    /// returns all records as a list of <see cref="ProductsCookingTimesTableItem"/>.<para/>
    /// This method will try to set <see cref="IDbCommand.Transaction"/> to <see langword="null"/>, because it usually
    /// may not work outside active transaction. If you need to work inside transaction, do the reading yourself.
    /// </summary>
    /// <param name="connection">Connection (MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="connection"/> is null.</exception>
    public static System.Collections.Generic.IReadOnlyList<ProductsCookingTimesTableItem> ReadAll(IDbConnection connection)
    {
        if (connection == null)
            throw new System.ArgumentNullException(nameof(connection));

        using (var command = connection.CreateCommand())
            return ReadAll(command);
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsCookingTimes] table using the provided database command and returns
    /// all records as a list of <see cref="ProductsCookingTimesTableItem"/>.<para/>
    /// This method will try to set <see cref="IDbCommand.Transaction"/> to <see langword="null"/>, because it usually
    /// may not work outside active transaction. If you need to work inside transaction, do the reading yourself.
    /// </summary>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static System.Collections.Generic.IReadOnlyList<ProductsCookingTimesTableItem> ReadAll(IDbCommand command)
    {
        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        // Any transaction on the command is detached, so this read runs outside it.
        command.Transaction = null;
        command.CommandText = "SELECT * FROM [ProductsCookingTimes]";

        var result = new System.Collections.Generic.List<ProductsCookingTimesTableItem>();

        using (var reader = command.ExecuteReader())
        {
            // Ensured before the loop so that ordinals are cached even for an empty table.
            EnsureColumnIndices(reader);

            while (reader.Read())
                result.Add(Read(reader));
        }

        // An empty table yields an empty list, never null.
        return result;
    }

    /// <summary>
    /// Inserts a row into [ProductsCookingTimes] table using <paramref name="productsCookingTimesTableItem"/> as a data
    /// source and returns the result of <see cref="IDbCommand.ExecuteNonQuery"/>.<para/>
    /// This method does not alter <paramref name="command"/>.<see cref="IDbCommand.Transaction"/> property (consider
    /// executing it inside transaction and assign transaction before the call).
    /// </summary>
    /// <param name="productsCookingTimesTableItem">Source <see cref="ProductsCookingTimesTableItem"/>.</param>
    /// <param name="productId">ProductId primary key part (not mapped for inserts - since it's a part of foreign key, it must be passed from above).</param>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsCookingTimesTableItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static int Insert(ProductsCookingTimesTableItem productsCookingTimesTableItem, System.Guid productId, IDbCommand command)
    {
        if (productsCookingTimesTableItem == null)
            throw new System.ArgumentNullException(nameof(productsCookingTimesTableItem));

        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        command.CommandText = @"INSERT INTO [ProductsCookingTimes]
            ([ProductId], [Normal], [Peak])
            VALUES
            (@ProductId, @Normal, @Peak)
        ";

        // The command may be reused, so earlier parameters are dropped before binding.
        command.Parameters.Clear();
        // Here ProductId comes from the argument; in Update it comes from the item itself.
        command.AddParameter("ProductId", productId);
        // Both TimeSpan values go through the same mapping schema used by Read, so a written value
        // reads back as the same TimeSpan.
        command.AddParameter(nameof(productsCookingTimesTableItem.Normal), CashServerMappingSchema.Instance.ConvertParameterValue(productsCookingTimesTableItem.Normal, typeof(System.TimeSpan)));
        command.AddParameter(nameof(productsCookingTimesTableItem.Peak), CashServerMappingSchema.Instance.ConvertParameterValue(productsCookingTimesTableItem.Peak, typeof(System.TimeSpan)));

        return command.ExecuteNonQueryChecked();
    }

    /// <summary>
    /// Updates a row in [ProductsCookingTimes] table using <paramref name="productsCookingTimesTableItem"/> as a data
    /// source and returns the result of <see cref="IDbCommand.ExecuteNonQuery"/>.<para/>
    /// This method does not alter <paramref name="command"/>.<see cref="IDbCommand.Transaction"/> property (consider
    /// executing it inside transaction and assign transaction before the call).
    /// </summary>
    /// <param name="productsCookingTimesTableItem">Source <see cref="ProductsCookingTimesTableItem"/>.</param>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsCookingTimesTableItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static int Update(ProductsCookingTimesTableItem productsCookingTimesTableItem, IDbCommand command)
    {
        if (productsCookingTimesTableItem == null)
            throw new System.ArgumentNullException(nameof(productsCookingTimesTableItem));

        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        // The row is matched by ProductId alone, so this table holds at most one cooking-times row
        // per product. A count of 0 means no row exists for that product.
        command.CommandText = @"UPDATE [ProductsCookingTimes] SET
            [Normal]=@Normal,
            [Peak]=@Peak
            WHERE [ProductId]=@ProductId
        ";

        command.Parameters.Clear();
        // Unlike Insert, the key is taken from the item, so the item's ProductId must be set
        // before calling Update.
        command.AddParameter(nameof(productsCookingTimesTableItem.ProductId), productsCookingTimesTableItem.ProductId);
        command.AddParameter(nameof(productsCookingTimesTableItem.Normal), CashServerMappingSchema.Instance.ConvertParameterValue(productsCookingTimesTableItem.Normal, typeof(System.TimeSpan)));
        command.AddParameter(nameof(productsCookingTimesTableItem.Peak), CashServerMappingSchema.Instance.ConvertParameterValue(productsCookingTimesTableItem.Peak, typeof(System.TimeSpan)));

        return command.ExecuteNonQueryChecked();
    }

    // --- Nested types ---

    internal class ColumnIndicesContainer
    {
        // --- Fields ---

        public readonly int ProductId;
        public readonly int Normal;
        public readonly int Peak;

        // --- Constructor ---

        public ColumnIndicesContainer(IDataRecord record)
        {
            // GetOrdinal throws on a missing column, so the record must include all three columns.
            ProductId = record.GetOrdinal("ProductId");
            Normal = record.GetOrdinal("Normal");
            Peak = record.GetOrdinal("Peak");
        }
    }
}
}
