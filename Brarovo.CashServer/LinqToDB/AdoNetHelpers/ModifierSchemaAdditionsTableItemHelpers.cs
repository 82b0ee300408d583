/*
 * Maps rows of the ModifierSchemaAdditions table to and from ModifierSchemaAdditionsTableItem
 * objects over plain ADO.NET interfaces. It uses the same caching scheme as the message helpers,
 * but with a separate static cache: ordinals are resolved by name from the first reader passed to
 * EnsureColumnIndices and reused by Read for every later row. Rows are keyed by three identifiers
 * together: ProductId, ModifierProductGroupId and ModifierProductId. Insert takes the product
 * identifier as a separate argument rather than from the item, while Update finds the row by all
 * three identifiers stored on the item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
  /// <summary>
  /// <see cref="ModifierSchemaAdditionsTableItem"/>-related linq2db-independent of ADO.NET extensions and helpers
  /// </summary>
  internal static class ModifierSchemaAdditionsTableItemHelpers
  {
    #region Constants

    /// <summary>
    /// Table name
    /// </summary>
    public const string TableName = "ModifierSchemaAdditions";

    /// <summary>
    /// Primary key index name
    /// </summary>
    public const string PkIndexName = "PK_ModifierSchemaAdditions";

    #endregion

    #region Column Indices

    /// <summary>
    /// Holder for column indices
    /// </summary>
    internal class ColumnIndicesContainer
    {
      /// <summary>
      /// Each field holds the zero-based ordinal of the same-named column, resolved once and then
      /// used for positional reads.
      /// </summary>
      public readonly Int32 ProductId;
      public readonly Int32 ModifierProductGroupId;
      public readonly Int32 ModifierProductId;
      public readonly Int32 FreeOfChargeAmount;
      public readonly Int32 DefaultAmount;
      public readonly Int32 MinimumAmount;
      public readonly Int32 MaximumAmount;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="record"><see cref="IDataRecord"/></param>
      public ColumnIndicesContainer(IDataRecord record)
      {
        // A missing column makes GetOrdinal throw here, before any row is read.
        ProductId = record.GetOrdinal("ProductId");
        ModifierProductGroupId = record.GetOrdinal("ModifierProductGroupId");
        ModifierProductId = record.GetOrdinal("ModifierProductId");
        FreeOfChargeAmount = record.GetOrdinal("FreeOfChargeAmount");
        DefaultAmount = record.GetOrdinal("DefaultAmount");
        MinimumAmount = record.GetOrdinal("MinimumAmount");
        MaximumAmount = record.GetOrdinal("MaximumAmount");
      }
    }

    /// <summary>
    /// Set once per process and never replaced; every later reader is assumed to expose these seven
    /// columns at the same positions as the first.
    /// </summary>
    private static ColumnIndicesContainer columnIndices;

    /// <summary>
    /// Column indices
    /// </summary>
    public static ColumnIndicesContainer ColumnIndices
    {
      get
      {
        // Read fails here if no reader has yet been passed to EnsureColumnIndices.
        if(columnIndices == null)
          throw new InvalidOperationException($"Column indices for ModifierSchemaAdditionsTableItem haven't been initialized yet.");
        return columnIndices;
      }
    }

    internal static void EnsureColumnIndices(IDataRecord record)
    {
      // After the first successful call this returns immediately, whatever columns the new reader
      // has.
      if(columnIndices != null)
        return;

      columnIndices = new ColumnIndicesContainer(record);
    }

    #endregion

    #region Read

    /// <summary>
    /// Reads <see cref="ModifierSchemaAdditionsTableItem"/> from off <see cref="IDataRecord"/>
    /// </summary>
    /// <param name="record"><see cref="IDataRecord"/></param>
    /// <returns><see cref="ModifierSchemaAdditionsTableItem"/></returns>
    public static ModifierSchemaAdditionsTableItem Read(IDataRecord record)
    {
      if(record == null)
        throw new ArgumentNullException(nameof(record));

      // The three identifiers and the two required amounts are read directly, so DBNull in any of
      // them fails the read. MinimumAmount and MaximumAmount map DBNull to a null Int32?, for
      // example a stored NULL minimum yields MinimumAmount without a value.
      return new ModifierSchemaAdditionsTableItem
      {
        ProductId = record.GetGuid(ColumnIndices.ProductId),
        ModifierProductGroupId = record.GetGuid(ColumnIndices.ModifierProductGroupId),
        ModifierProductId = record.GetGuid(ColumnIndices.ModifierProductId),
        FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
        DefaultAmount = record.GetInt32(ColumnIndices.DefaultAmount),
        MinimumAmount = record.IsDBNull(ColumnIndices.MinimumAmount) ? default(Int32?) : record.GetInt32(ColumnIndices.MinimumAmount),
        MaximumAmount = record.IsDBNull(ColumnIndices.MaximumAmount) ? default(Int32?) : record.GetInt32(ColumnIndices.MaximumAmount)
      };
    }

    /// <summary>
    /// Reads all <see cref="ModifierSchemaAdditionsTableItem"/> within <paramref name="connection"/>
    /// </summary>
    /// <param name="connection"><see cref="IDbConnection"/></param>
    /// <returns>List of <see cref="ModifierSchemaAdditionsTableItem"/></returns>
    public static IReadOnlyList<ModifierSchemaAdditionsTableItem> ReadAll(IDbConnection connection)
    {
      if(connection == null)
        throw new ArgumentNullException(nameof(connection));

      // The list is built in full before the command is disposed, so the caller can use it
      // afterwards.
      using(var command = connection.CreateCommand())
        return ReadAll(command);
    }

    /// <summary>
    /// Reads all <see cref="ModifierSchemaAdditionsTableItem"/> within <paramref name="command"/>
    /// </summary>
    /// <param name="command"><see cref="IDbCommand"/></param>
    /// <returns>List of <see cref="ModifierSchemaAdditionsTableItem"/></returns>
    public static IReadOnlyList<ModifierSchemaAdditionsTableItem> ReadAll(IDbCommand command)
    {
      if(command == null)
        throw new ArgumentNullException(nameof(command));

      // Only the command text is replaced; parameters already on the command stay, and the query
      // uses none.
      command.CommandText = @"SELECT * FROM [ModifierSchemaAdditions]";

      var result = new List<ModifierSchemaAdditionsTableItem>();
      using(var reader = command.ExecuteReader())
      {
        // Resolved before the first row so that Read can use the cache, and filled even when the
        // table is empty.
        EnsureColumnIndices(reader);

        while(reader.Read())
        {
          var modifierSchemaAdditionsTableItem = Read(reader);
          result.Add(modifierSchemaAdditionsTableItem);
        }
      }

      return result;
    }

    #endregion

    #region Insert

    /// <summary>
    /// Inserts specified <paramref name="modifierSchemaAdditionsTableItem"/> for a specified <paramref name="productId"/> within <paramref name="command"/>
    /// </summary>
    /// <param name="modifierSchemaAdditionsTableItem"><see cref="ModifierSchemaAdditionsTableItem"/></param>
    /// <param name="productId">Product identifier</param>
    /// <param name="command"><see cref="IDbCommand"/></param>
    /// <returns>Number of affected rows</returns>
    public static int Insert(ModifierSchemaAdditionsTableItem modifierSchemaAdditionsTableItem, Guid productId, IDbCommand command)
    {
      if(modifierSchemaAdditionsTableItem == null)
        throw new ArgumentNullException(nameof(modifierSchemaAdditionsTableItem));
      if(command == null)
        throw new ArgumentNullException(nameof(command));

      // The values list matches the column list one to one, and each placeholder is bound by name
      // below.
      command.CommandText = @"INSERT INTO [ModifierSchemaAdditions] ([ProductId], [ModifierProductGroupId], [ModifierProductId], [FreeOfChargeAmount], [DefaultAmount], [MinimumAmount], [MaximumAmount]) VALUES (@ProductId, @ModifierProductGroupId, @ModifierProductId, @FreeOfChargeAmount, @DefaultAmount, @MinimumAmount, @MaximumAmount)";
      // Clearing allows the caller to reuse one command for several inserts without earlier
      // parameters remaining bound.
      command.Parameters.Clear();

      // The stored ProductId comes from the productId argument, and the item's own ProductId is
      // ignored: an item holding product X inserted with productId Y is stored under Y.
      DbCommandExtensions.AddParameter(command, "ProductId", productId, null);
      DbCommandExtensions.AddParameter(command, "ModifierProductGroupId", modifierSchemaAdditionsTableItem.ModifierProductGroupId, null);
      DbCommandExtensions.AddParameter(command, "ModifierProductId", modifierSchemaAdditionsTableItem.ModifierProductId, null);
      DbCommandExtensions.AddParameter(command, "FreeOfChargeAmount", modifierSchemaAdditionsTableItem.FreeOfChargeAmount, null);
      DbCommandExtensions.AddParameter(command, "DefaultAmount", modifierSchemaAdditionsTableItem.DefaultAmount, null);
      // A missing limit is sent as DBNull.Value so the column holds SQL NULL, which Read turns
      // back into a null Int32?.
      if(modifierSchemaAdditionsTableItem.MinimumAmount.HasValue)
        DbCommandExtensions.AddParameter(command, "MinimumAmount", modifierSchemaAdditionsTableItem.MinimumAmount.Value, null);
      else
        DbCommandExtensions.AddParameter(command, "MinimumAmount", DBNull.Value, null);
      if(modifierSchemaAdditionsTableItem.MaximumAmount.HasValue)
        DbCommandExtensions.AddParameter(command, "MaximumAmount", modifierSchemaAdditionsTableItem.MaximumAmount.Value, null);
      else
        DbCommandExtensions.AddParameter(command, "MaximumAmount", DBNull.Value, null);

      // The insert's affected-row count is returned to the caller.
      return DbCommandExtensions.ExecuteNonQueryChecked(command);
    }

    #endregion

    #region Update

    /// <summary>
    /// Updates specified <paramref name="modifierSchemaAdditionsTableItem"/> within <paramref name="command"/>
    /// </summary>
    /// <param name="modifierSchemaAdditionsTableItem"><see cref="ModifierSchemaAdditionsTableItem"/></param>
    /// <param name="command"><see cref="IDbCommand"/></param>
    /// <returns>Number of affected rows</returns>
    public static int Update(ModifierSchemaAdditionsTableItem modifierSchemaAdditionsTableItem, IDbCommand command)
    {
      if(modifierSchemaAdditionsTableItem == null)
        throw new ArgumentNullException(nameof(modifierSchemaAdditionsTableItem));
      if(command == null)
        throw new ArgumentNullException(nameof(command));

      // The row is matched on all three identifiers. The two modifier identifiers also appear in
      // SET, but with the same values as in WHERE, so in effect only the amount columns change.
      // The result is 0 when no row matches.
      command.CommandText = @"UPDATE [ModifierSchemaAdditions] SET [ModifierProductGroupId]=@ModifierProductGroupId, [ModifierProductId]=@ModifierProductId, [FreeOfChargeAmount]=@FreeOfChargeAmount, [DefaultAmount]=@DefaultAmount, [MinimumAmount]=@MinimumAmount, [MaximumAmount]=@MaximumAmount WHERE [ProductId]=@ProductId AND [ModifierProductGroupId]=@ModifierProductGroupId AND [ModifierProductId]=@ModifierProductId";
      // Clearing lets a reused command start with only the parameters bound below.
      command.Parameters.Clear();

      // Unlike Insert, the product identifier here is taken from the item itself, so the item must
      // already carry the product it belongs to.
      DbCommandExtensions.AddParameter(command, "ProductId", modifierSchemaAdditionsTableItem.ProductId, null);
      DbCommandExtensions.AddParameter(command, "ModifierProductGroupId", modifierSchemaAdditionsTableItem.ModifierProductGroupId, null);
      DbCommandExtensions.AddParameter(command, "ModifierProductId", modifierSchemaAdditionsTableItem.ModifierProductId, null);
      DbCommandExtensions.AddParameter(command, "FreeOfChargeAmount", modifierSchemaAdditionsTableItem.FreeOfChargeAmount, null);
      DbCommandExtensions.AddParameter(command, "DefaultAmount", modifierSchemaAdditionsTableItem.DefaultAmount, null);
      // The nullable limits follow the same rule as in Insert: a value is bound when present and
      // DBNull.Value otherwise, so an update can also clear a stored limit.
      if(modifierSchemaAdditionsTableItem.MinimumAmount.HasValue)
        DbCommandExtensions.AddParameter(command, "MinimumAmount", modifierSchemaAdditionsTableItem.MinimumAmount.Value, null);
      else
        DbCommandExtensions.AddParameter(command, "MinimumAmount", DBNull.Value, null);
      if(modifierSchemaAdditionsTableItem.MaximumAmount.HasValue)
        DbCommandExtensions.AddParameter(command, "MaximumAmount", modifierSchemaAdditionsTableItem.MaximumAmount.Value, null);
      else
        DbCommandExtensions.AddParameter(command, "MaximumAmount", DBNull.Value, null);

      // The affected-row count is returned, letting a caller tell an updated row (1) from no match
      // (0).
      return DbCommandExtensions.ExecuteNonQueryChecked(command);
    }

    #endregion
  }
}
