using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
/// <summary>
/// Helper class for <see cref="ProductsBarcodesTableItem"/>.
/// </summary>
internal static class ProductsBarcodesTableItemHelpers
{
    // --- Const fields ---

    /// <summary>
    /// Table name.
    /// </summary>
    public const string TableName = "ProductsBarcodes";
    /// <summary>
    /// Primary key index name.
    /// </summary>
    public const string PkIndexName = "PK_ProductsBarcodes";

    // --- Properties ---

    /// <summary>
    /// Column indices container. <see cref="EnsureColumnIndices"/> must be called before <see cref="Read"/>.
    /// </summary>
    public static ColumnIndicesContainer ColumnIndices
    {
        // Throwing here instead of returning null makes a missed EnsureColumnIndices call fail
        // with a clear message.
        get
        {
            if (columnIndices == null)
                throw new System.InvalidOperationException("Column indices for ProductsBarcodesTableItem haven't been initialized yet.");

            return columnIndices;
        }
    }

    // --- Fields ---

    private static ColumnIndicesContainer columnIndices;

    // --- Methods ---

    /// <summary>
    /// Ensures that all column indices are initialized based on the passed <paramref name="record"/> (SELECT *).<para/>
    /// You may need to call this method manually before calling <see cref="Read"/> if you're working with
    /// <see cref="ProductsBarcodesTableItem"/> more directly (not using logic provided by LinqToDb
    /// <see cref="ExpressionQuery{T}"/>).
    /// </summary>
    internal static void EnsureColumnIndices(IDataRecord record)
    {
        // The ordinals from the first record are cached for the process lifetime. Callers must
        // pass SELECT * records so that the column positions match.
        if (columnIndices != null)
            return;

        // This is not locked. Concurrent first calls may each build a container, and the last one
        // wins.
        columnIndices = new ColumnIndicesContainer(record);
    }

    /// <summary>
    /// Builds a <see cref="ProductsBarcodesTableItem"/> entity instance directly from <paramref name="record"/> using
    /// hardcoded column indices.<para/>
    /// You MUST call <see cref="EnsureColumnIndices"/> with <paramref name="record"/> before the first call to this
    /// method, otherwise <see cref="InvalidOperationException"/> will be thrown. Alternatively you can call
    /// helper method like <see cref="ReadAll"/>, etc., which will do it for you OR you can
    /// use LinqToDb API (<see cref="ExpressionQuery{T}"/>, <see cref="ITable{T}"/>, SqlToolsExtensions, linq2db, etc.),
    /// which also will do it for you in most cases.
    /// </summary>
    /// <param name="record">Reader record (SELECT * FROM [ProductsBarcodes]).</param>
    /// <exception cref="ArgumentNullException"><paramref name="record"/> is null.</exception>
    public static ProductsBarcodesTableItem Read(IDataRecord record)
    {
        if (record == null)
            throw new System.ArgumentNullException(nameof(record));

        // GetGuid, GetInt32 and GetString throw on DBNull, so all three columns must be non-null
        // in every row mapped here.
        return new ProductsBarcodesTableItem
        {
            ProductId = record.GetGuid(ColumnIndices.ProductId), 
            ContainerNumber = record.GetInt32(ColumnIndices.ContainerNumber), 
            Barcode = record.GetString(ColumnIndices.Barcode),
            Kind = record.GetInt32(ColumnIndices.Kind)
        };
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsBarcodes] table using the provided database connection and returns
    /// all records as a list of <see cref="ProductsBarcodesTableItem"/>.<para/>
    /// This method will try to set <see cref="IDbCommand.Transaction"/> to <see langword="null"/>, because it usually
    /// may not work outside active transaction. If you need to work inside transaction, do the reading yourself.
    /// </summary>
    /// <param name="connection">Connection (MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="connection"/> is null.</exception>
    public static System.Collections.Generic.IReadOnlyList<ProductsBarcodesTableItem> ReadAll(IDbConnection connection)
    {
        if (connection == null)
            throw new System.ArgumentNullException(nameof(connection));

        using (var command = connection.CreateCommand())
            return ReadAll(command);
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsBarcodes] table using the provided database command and returns all
    /// records as a list of <see cref="ProductsBarcodesTableItem"/>.<para/>
    /// This method will try to set <see cref="IDbCommand.Transaction"/> to <see langword="null"/>, because it usually
    /// may not work outside active transaction. If you need to work inside transaction, do the reading yourself.
    /// </summary>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static System.Collections.Generic.IReadOnlyList<ProductsBarcodesTableItem> ReadAll(IDbCommand command)
    {
        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        // Any transaction left on the command is detached. This read always runs outside a
        // transaction.
        command.Transaction = null;
        command.CommandText = "SELECT * FROM [ProductsBarcodes]";

        var result = new System.Collections.Generic.List<ProductsBarcodesTableItem>();

        using (var reader = command.ExecuteReader())
        {
            // Ensured before the row loop so that ordinals are cached even when the table has no
            // rows.
            EnsureColumnIndices(reader);

            while (reader.Read())
                result.Add(Read(reader));
        }

        // An empty table yields an empty list, never null.
        return result;
    }

    /// <summary>
    /// Inserts a row into [ProductsBarcodes] table using <paramref name="productsBarcodesTableItem"/> as a data source
    /// and returns the result of <see cref="IDbCommand.ExecuteNonQuery"/>.<para/>
    /// This method does not alter <paramref name="command"/>.<see cref="IDbCommand.Transaction"/> property (consider
    /// executing it inside transaction and assign transaction before the call).
    /// </summary>
    /// <param name="productsBarcodesTableItem">Source <see cref="ProductsBarcodesTableItem"/>.</param>
    /// <param name="productId">ProductId primary key part (not mapped for inserts - since it's a part of foreign key, it must be passed from above).</param>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsBarcodesTableItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static int Insert(ProductsBarcodesTableItem productsBarcodesTableItem, System.Guid productId, IDbCommand command)
    {
        if (productsBarcodesTableItem == null)
            throw new System.ArgumentNullException(nameof(productsBarcodesTableItem));

        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        command.CommandText = @"INSERT INTO [ProductsBarcodes]
            ([ProductId], [ContainerNumber], [Barcode])
            VALUES
            (@ProductId, @ContainerNumber, @Barcode)
        ";

        // The command may be reused, so earlier parameters are dropped before binding.
        command.Parameters.Clear();
        // ProductId is bound from the argument, not from the item. The item's own ProductId is
        // ignored on insert.
        command.AddParameter("ProductId", productId);
        command.AddParameter(nameof(productsBarcodesTableItem.ContainerNumber), productsBarcodesTableItem.ContainerNumber);
        command.AddParameter(nameof(productsBarcodesTableItem.Barcode), productsBarcodesTableItem.Barcode);

        return command.ExecuteNonQueryChecked();
    }

    /// <summary>
    /// Updates a row in [ProductsBarcodes] table using <paramref name="productsBarcodesTableItem"/> as a data source
    /// and returns the result of <see cref="IDbCommand.ExecuteNonQuery"/>.<para/>
    /// This method does not alter <paramref name="command"/>.<see cref="IDbCommand.Transaction"/> property (consider
    /// executing it inside transaction and assign transaction before the call).
    /// </summary>
    /// <param name="productsBarcodesTableItem">Source <see cref="ProductsBarcodesTableItem"/>.</param>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsBarcodesTableItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static int Update(ProductsBarcodesTableItem productsBarcodesTableItem, IDbCommand command)
    {
        if (productsBarcodesTableItem == null)
            throw new System.ArgumentNullException(nameof(productsBarcodesTableItem));

        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        command.CommandText = @"UPDATE [ProductsBarcodes] SET
            [ContainerNumber]=@ContainerNumber,
            [Barcode]=@Barcode
            WHERE [ProductId]=@ProductId AND [ContainerNumber]=@ContainerNumber AND [Barcode]=@Barcode
        ";

        command.Parameters.Clear();
        command.AddParameter(nameof(productsBarcodesTableItem.ProductId), productsBarcodesTableItem.ProductId);
        command.AddParameter(nameof(productsBarcodesTableItem.ContainerNumber), productsBarcodesTableItem.ContainerNumber);
        command.AddParameter(nameof(productsBarcodesTableItem.Barcode), productsBarcodesTableItem.Barcode);

        return command.ExecuteNonQueryChecked();
    }

    // --- Nested types ---

    internal class ColumnIndicesContainer
    {
        // --- Fields ---

        public readonly int ProductId;
        public readonly int ContainerNumber;
        public readonly int Barcode;
        public readonly int Kind;

        // --- Constructor ---

        public ColumnIndicesContainer(IDataRecord record)
        {
            // GetOrdinal throws if a column is missing, so the record must include all three
            // columns.
            ProductId = record.GetOrdinal("ProductId");
            ContainerNumber = record.GetOrdinal("ContainerNumber");
            Barcode = record.GetOrdinal("Barcode");
            Kind = record.GetOrdinal("Kind");
        }
    }
}
}
