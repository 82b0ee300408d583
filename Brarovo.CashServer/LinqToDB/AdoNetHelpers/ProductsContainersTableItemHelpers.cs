using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
/// <summary>
/// Helper class for <see cref="ProductsContainersTableItem"/>.
/// </summary>
internal static class ProductsContainersTableItemHelpers
{
    // --- Const fields ---

    /// <summary>
    /// Table name.
    /// </summary>
    public const string TableName = "ProductsContainers";
    /// <summary>
    /// Primary key index name.
    /// </summary>
    public const string PkIndexName = "PK_ProductsContainers";

    // --- Properties ---

    /// <summary>
    /// Column indices container. <see cref="EnsureColumnIndices"/> must be called before <see cref="Read"/>.
    /// </summary>
    public static ColumnIndicesContainer ColumnIndices
    {
        // This throws instead of returning null, so a missed EnsureColumnIndices call is reported
        // clearly.
        get
        {
            if (columnIndices == null)
                throw new System.InvalidOperationException("Column indices for ProductsContainersTableItem haven't been initialized yet.");

            return columnIndices;
        }
    }

    // --- Fields ---

    private static ColumnIndicesContainer columnIndices;

    // --- Methods ---

    /// <summary>
    /// Ensures that all column indices are initialized based on the passed <paramref name="record"/> (SELECT *).<para/>
    /// You may need to call this method manually before calling <see cref="Read"/> if you're working with
    /// <see cref="ProductsContainersTableItem"/> more directly (not using logic provided by LinqToDb
    /// <see cref="ExpressionQuery{T}"/>).
    /// </summary>
    internal static void EnsureColumnIndices(IDataRecord record)
    {
        // The first record fixes the cached ordinals for the process lifetime. Later records must
        // be SELECT * over this table so that positions match.
        if (columnIndices != null)
            return;

        // This is not locked. Concurrent first calls may both assign, and the last one wins.
        columnIndices = new ColumnIndicesContainer(record);
    }

    /// <summary>
    /// Builds a <see cref="ProductsContainersTableItem"/> entity instance directly from <paramref name="record"/> using
    /// hardcoded column indices.<para/>
    /// You MUST call <see cref="EnsureColumnIndices"/> with <paramref name="record"/> before the first call to this
    /// method, otherwise <see cref="InvalidOperationException"/> will be thrown. Alternatively you can call
    /// helper method like <see cref="ReadAll"/>, etc., which will do it for you OR you can
    /// use LinqToDb API (<see cref="ExpressionQuery{T}"/>, <see cref="ITable{T}"/>, SqlToolsExtensions, linq2db, etc.),
    /// which also will do it for you in most cases.
    /// </summary>
    /// <param name="record">Reader record (SELECT * FROM [ProductsContainers]).</param>
    /// <exception cref="ArgumentNullException"><paramref name="record"/> is null.</exception>
    public static ProductsContainersTableItem Read(IDataRecord record)
    {
        if (record == null)
            throw new System.ArgumentNullException(nameof(record));

        // Every getter here throws on DBNull. Weight, Amount and Gross are read as decimal, and
        // IsDefault as boolean, so the stored values must convert to those types.
        return new ProductsContainersTableItem
        {
            ProductId = record.GetGuid(ColumnIndices.ProductId), 
            ContainerNumber = record.GetInt32(ColumnIndices.ContainerNumber), 
            Name = record.GetString(ColumnIndices.Name), 
            Weight = record.GetDecimal(ColumnIndices.Weight), 
            Amount = record.GetDecimal(ColumnIndices.Amount), 
            Gross = record.GetDecimal(ColumnIndices.Gross), 
            IsDefault = record.GetBoolean(ColumnIndices.IsDefault)
        };
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsContainers] table using the provided database connection and returns
    /// all records as a list of <see cref="ProductsContainersTableItem"/>.<para/>
    /// This method will try to set <see cref="IDbCommand.Transaction"/> to <see langword="null"/>, because it usually
    /// may not work outside active transaction. If you need to work inside transaction, do the reading yourself.
    /// </summary>
    /// <param name="connection">Connection (MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="connection"/> is null.</exception>
    public static System.Collections.Generic.IReadOnlyList<ProductsContainersTableItem> ReadAll(IDbConnection connection)
    {
        if (connection == null)
            throw new System.ArgumentNullException(nameof(connection));

        using (var command = connection.CreateCommand())
            return ReadAll(command);
    }

    /// <summary>
    /// Executes <c>SELECT *</c> over the [ProductsContainers] table using the provided database command and returns
    /// all records as a list of <see cref="ProductsContainersTableItem"/>.<para/>
    /// This method will try to set <see cref="IDbCommand.Transaction"/> to <see langword="null"/>, because it usually
    /// may not work outside active transaction. If you need to work inside transaction, do the reading yourself.
    /// </summary>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static System.Collections.Generic.IReadOnlyList<ProductsContainersTableItem> ReadAll(IDbCommand command)
    {
        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        // Any transaction on the command is detached, so this read runs outside it.
        command.Transaction = null;
        command.CommandText = "SELECT * FROM [ProductsContainers]";

        var result = new System.Collections.Generic.List<ProductsContainersTableItem>();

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
    /// Inserts a row into [ProductsContainers] table using <paramref name="productsContainersTableItem"/> as a data
    /// source and returns the result of <see cref="IDbCommand.ExecuteNonQuery"/>.<para/>
    /// This method does not alter <paramref name="command"/>.<see cref="IDbCommand.Transaction"/> property (consider
    /// executing it inside transaction and assign transaction before the call).
    /// </summary>
    /// <param name="productsContainersTableItem">Source <see cref="ProductsContainersTableItem"/>.</param>
    /// <param name="productId">ProductId primary key part (not mapped for inserts - since it's a part of foreign key, it must be passed from above).</param>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsContainersTableItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static int Insert(ProductsContainersTableItem productsContainersTableItem, System.Guid productId, IDbCommand command)
    {
        if (productsContainersTableItem == null)
            throw new System.ArgumentNullException(nameof(productsContainersTableItem));

        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        command.CommandText = @"INSERT INTO [ProductsContainers]
            ([ProductId], [ContainerNumber], [Name], [Weight], [Amount], [Gross], [IsDefault])
            VALUES
            (@ProductId, @ContainerNumber, @Name, @Weight, @Amount, @Gross, @IsDefault)
        ";

        // The command may be reused, so earlier parameters are dropped before binding.
        command.Parameters.Clear();
        // ProductId comes from the argument; the item's own ProductId is not used on insert.
        command.AddParameter("ProductId", productId);
        command.AddParameter(nameof(productsContainersTableItem.ContainerNumber), productsContainersTableItem.ContainerNumber);
        command.AddParameter(nameof(productsContainersTableItem.Name), productsContainersTableItem.Name);
        command.AddParameter(nameof(productsContainersTableItem.Weight), productsContainersTableItem.Weight);
        command.AddParameter(nameof(productsContainersTableItem.Amount), productsContainersTableItem.Amount);
        command.AddParameter(nameof(productsContainersTableItem.Gross), productsContainersTableItem.Gross);
        command.AddParameter(nameof(productsContainersTableItem.IsDefault), productsContainersTableItem.IsDefault);

        return command.ExecuteNonQueryChecked();
    }

    /// <summary>
    /// Updates a row in [ProductsContainers] table using <paramref name="productsContainersTableItem"/> as a data
    /// source and returns the result of <see cref="IDbCommand.ExecuteNonQuery"/>.<para/>
    /// This method does not alter <paramref name="command"/>.<see cref="IDbCommand.Transaction"/> property (consider
    /// executing it inside transaction and assign transaction before the call).
    /// </summary>
    /// <param name="productsContainersTableItem">Source <see cref="ProductsContainersTableItem"/>.</param>
    /// <param name="command">Command (connection MUST BE OPENED).</param>
    /// <exception cref="ArgumentNullException"><paramref name="productsContainersTableItem"/> is null.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="command"/> is null.</exception>
    public static int Update(ProductsContainersTableItem productsContainersTableItem, IDbCommand command)
    {
        if (productsContainersTableItem == null)
            throw new System.ArgumentNullException(nameof(productsContainersTableItem));

        if (command == null)
            throw new System.ArgumentNullException(nameof(command));

        command.CommandText = @"UPDATE [ProductsContainers] SET
            [ContainerNumber]=@ContainerNumber,
            [Name]=@Name,
            [Weight]=@Weight,
            [Amount]=@Amount,
            [Gross]=@Gross,
            [IsDefault]=@IsDefault
            WHERE [ProductId]=@ProductId AND [ContainerNumber]=@ContainerNumber
        ";

        command.Parameters.Clear();
        command.AddParameter(nameof(productsContainersTableItem.ProductId), productsContainersTableItem.ProductId);
        command.AddParameter(nameof(productsContainersTableItem.ContainerNumber), productsContainersTableItem.ContainerNumber);
        command.AddParameter(nameof(productsContainersTableItem.Name), productsContainersTableItem.Name);
        command.AddParameter(nameof(productsContainersTableItem.Weight), productsContainersTableItem.Weight);
        command.AddParameter(nameof(productsContainersTableItem.Amount), productsContainersTableItem.Amount);
        command.AddParameter(nameof(productsContainersTableItem.Gross), productsContainersTableItem.Gross);
        command.AddParameter(nameof(productsContainersTableItem.IsDefault), productsContainersTableItem.IsDefault);

        return command.ExecuteNonQueryChecked();
    }

    // --- Nested types ---

    internal class ColumnIndicesContainer
    {
        // --- Fields ---

        public readonly int ProductId;
        public readonly int ContainerNumber;
        public readonly int Name;
        public readonly int Weight;
        public readonly int Amount;
        public readonly int Gross;
        public readonly int IsDefault;

        // --- Constructor ---

        public ColumnIndicesContainer(IDataRecord record)
        {
            // GetOrdinal throws on a missing column, so the record must include all seven columns.
            ProductId = record.GetOrdinal("ProductId");
            ContainerNumber = record.GetOrdinal("ContainerNumber");
            Name = record.GetOrdinal("Name");
            Weight = record.GetOrdinal("Weight");
            Amount = record.GetOrdinal("Amount");
            Gross = record.GetOrdinal("Gross");
            IsDefault = record.GetOrdinal("IsDefault");
        }
    }
}
}
