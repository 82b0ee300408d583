/*
 * Maps rows of the ProductGroups table to ProductGroup entities and writes them back using plain
 * ADO.NET commands. Reads run a SELECT, capture the column ordinals once through
 * EnsureColumnIndices, and then build each entity with Read, which registers it with the
 * deserialization context. Writes go through UpdateOrInsertAndDelete, which tries an UPDATE for
 * each entity and falls back to an INSERT when no row matched, then deletes the given ids, all on
 * one command bound to the caller's transaction. The cached ordinals are static and shared by
 * every reader, so every query must return the same column layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;


namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
  internal static class ProductGroupHelpers
  {
    internal const string TableName = "ProductGroups";
    internal const string PkIndexName = "PK_ProductGroups";

    /// <summary>
    /// Holds the ordinal of each ProductGroups column, so fields are read by position instead of
    /// being looked up by name for every row.
    /// </summary>
    internal sealed class ColumnIndicesContainer
    {
      internal readonly int Id;
      internal readonly int Revision;
      internal readonly int Deleted;
      internal readonly int NameValue;
      internal readonly int NameResourceId;
      internal readonly int Parent;
      internal readonly int Color;
      internal readonly int FontColor;
      internal readonly int Position;
      internal readonly int Num;
      internal readonly int ImageId;
      internal readonly int IsVisibleInCurrentDepartment;
      internal readonly int FastCode;

      /// <summary>
      /// Resolves all thirteen ordinals from the record's schema in one pass. GetOrdinal throws
      /// when a column is absent, so a result set missing any of these columns fails here before
      /// any row is read.
      /// </summary>
      public ColumnIndicesContainer(IDataRecord record)
      {
        Id = record.GetOrdinal("Id");
        Revision = record.GetOrdinal("Revision");
        Deleted = record.GetOrdinal("Deleted");
        NameValue = record.GetOrdinal("NameValue");
        NameResourceId = record.GetOrdinal("NameResourceId");
        // The property is named Parent, but the column is ParentId and holds only the parent's
        // Guid.
        Parent = record.GetOrdinal("ParentId");
        Color = record.GetOrdinal("Color");
        FontColor = record.GetOrdinal("FontColor");
        Position = record.GetOrdinal("Position");
        Num = record.GetOrdinal("Num");
        ImageId = record.GetOrdinal("ImageId");
        IsVisibleInCurrentDepartment = record.GetOrdinal("IsVisibleInCurrentDepartment");
        FastCode = record.GetOrdinal("FastCode");
      }
    }

    /// <summary>
    /// Set by the first reader that reaches EnsureColumnIndices and never reset. Later result sets
    /// are read with these same positions, so they must keep the first one's column order.
    /// </summary>
    private static ColumnIndicesContainer columnIndices;
    private static ColumnIndicesContainer ColumnIndices
    {
      get
      {
        // Read relies on the ordinals being set. Calling it before any EnsureColumnIndices call
        // ends here with an InvalidOperationException.
        if (columnIndices == null)
          throw new InvalidOperationException("Column indices for ProductGroup haven't been initialized yet.");
        return columnIndices;
      }
    }

    /// <summary>
    /// Only the first call builds the container. Every later call keeps the existing ordinals, even
    /// if the given record orders its columns differently.
    /// </summary>
    internal static void EnsureColumnIndices(IDataRecord record)
    {
      if (columnIndices == null)
        columnIndices = new ColumnIndicesContainer(record);
    }

    /// <summary>
    /// Builds one entity from the reader's current row using the cached ordinals. Nullable columns
    /// are checked with IsDBNull and map to null. Revision, Deleted, Position, Num and FastCode are
    /// read without a NULL check.
    /// </summary>
    internal static ProductGroup Read(IDataRecord record, IDeserializationContext deserializationContext)
    {
      if (record == null)
        throw new ArgumentNullException(nameof(record));
      if (deserializationContext == null)
        throw new ArgumentNullException(nameof(deserializationContext));

      // The context creates the instance keyed by the row's Id before any field is filled in.
      var rootId = record.GetGuid(ColumnIndices.Id);
      var productGroup = deserializationContext.CreateRootEntity<ProductGroup>(rootId, typeof(ProductGroup));

      productGroup.Id = record.GetGuid(ColumnIndices.Id);
      productGroup.Revision = record.GetInt32(ColumnIndices.Revision);
      productGroup.Deleted = record.GetBoolean(ColumnIndices.Deleted);
      productGroup.NameValue =
        record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
      productGroup.NameResourceId =
        record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
      // The stored parent Guid is turned into an IProductGroup by the mapping schema, which
      // receives the same deserialization context.
      productGroup.Parent =
        record.IsDBNull(ColumnIndices.Parent)
          ? null
          : CashServerMappingSchema.Instance.ConvertChangeType<IProductGroup>(record.GetGuid(ColumnIndices.Parent), deserializationContext);
      // The raw database value is converted to RgbColor? by the mapping schema. The stored
      // representation is whatever that schema defines.
      productGroup.Color =
        record.IsDBNull(ColumnIndices.Color) ? (RgbColor?) null : (RgbColor?) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Color), typeof (RgbColor?));
      productGroup.FontColor =
        record.IsDBNull(ColumnIndices.FontColor) ? (RgbColor?) null : (RgbColor?) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.FontColor), typeof (RgbColor?));
      productGroup.Position = record.GetInt32(ColumnIndices.Position);
      productGroup.Num = record.GetString(ColumnIndices.Num);
      productGroup.ImageId = record.IsDBNull(ColumnIndices.ImageId) ? (Guid?) null : record.GetGuid(ColumnIndices.ImageId);
      productGroup.IsVisibleInCurrentDepartment = record.IsDBNull(ColumnIndices.IsVisibleInCurrentDepartment) ? (bool?) null: record.GetBoolean(ColumnIndices.IsVisibleInCurrentDepartment);
      productGroup.FastCode = record.GetString(ColumnIndices.FastCode);

      // The context is notified only after every column is set, and AfterDeserialization runs
      // last, so both see a fully populated object.
      deserializationContext.OnDeserialized(productGroup);
      productGroup.AfterDeserialization();

      return productGroup;
    }

    /// <summary>
    /// Creates its own command and disposes it once the overload below has materialized every row
    /// into a list.
    /// </summary>
    internal static IReadOnlyList<ProductGroup> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
    {
      if (connection == null)
        throw new ArgumentNullException("connection");
      if (deserializationContext == null)
        throw new ArgumentNullException(nameof(deserializationContext));

      using (var command = connection.CreateCommand())
      {
        return ReadAll(command, deserializationContext);
      }
    }

    /// <summary>
    /// Loads the whole table, including rows whose Deleted flag is set, because the query has no
    /// filter. Returns an empty list when the table has no rows.
    /// </summary>
    internal static IReadOnlyList<ProductGroup> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
    {
      if (command == null)
        throw new ArgumentNullException("command");
      if (deserializationContext == null)
        throw new ArgumentNullException(nameof(deserializationContext));

      // Detaches the command from any transaction it carried, so this read runs outside that
      // transaction.
      command.Transaction = null;
      command.CommandText = "SELECT * FROM [ProductGroups]";
      var productGroups = new List<ProductGroup>();
      using (var reader = command.ExecuteReader())
      {
        // Ordinals come from the reader's schema before the first Read call, so capturing them
        // works even when the result has no rows.
        EnsureColumnIndices(reader);

        while (reader.Read())
        {
          productGroups.Add(Read(reader, deserializationContext));
        }
        return productGroups;
      }
    }

    /// <summary>
    /// Returns null when no row has the given id. Only the first matching row is read.
    /// </summary>
    internal static ProductGroup ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
    {
      if (connection == null)
        throw new ArgumentNullException("connection");
      if (deserializationContext == null)
        throw new ArgumentNullException(nameof(deserializationContext));

      using (var command = connection.CreateCommand())
      {
        command.CommandText = "SELECT * FROM [ProductGroups] WHERE [Id]=@Id";
        command.AddParameter("Id", id);
        command.Transaction = null;

        using (var reader = command.ExecuteReader())
        {
          EnsureColumnIndices(reader);
          return reader.Read() ? Read(reader, deserializationContext) : null;
        }
      }
    }

    internal static ProductGroup ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
    {
      if (command == null)
        throw new ArgumentNullException("command");
      if (deserializationContext == null)
        throw new ArgumentNullException(nameof(deserializationContext));

      command.CommandText = "SELECT * FROM [ProductGroups] WHERE [Id]=@Id";
      command.Parameters.Clear();
      command.AddParameter("Id", id);
      command.Transaction = null;

      using (var reader = command.ExecuteReader())
      {
        EnsureColumnIndices(reader);
        return reader.Read() ? Read(reader, deserializationContext) : null;
      }
    }

    /// <summary>
    /// Writes every column, Id included, as one new row. UpdateOrInsertAndDelete ignores this
    /// result.
    /// </summary>
    internal static int Insert(ProductGroup productGroup, IDbCommand command)
    {
      if (productGroup == null)
        throw new ArgumentNullException("productGroup");
      if (command == null)
        throw new ArgumentNullException("command");

      command.CommandText =
        "INSERT INTO [ProductGroups] ([Id], [Revision], [Deleted], [NameValue], [NameResourceId], [ParentId], [Color], [FontColor], [Position], [Num], [ImageId], [IsVisibleInCurrentDepartment], [FastCode]) VALUES (@Id, @Revision, @Deleted, @NameValue, @NameResourceId, @ParentId, @Color, @FontColor, @Position, @Num, @ImageId, @IsVisibleInCurrentDepartment, @FastCode)";
      command.Parameters.Clear();
      command.AddParameter("Id", productGroup.Id);
      command.AddParameter("Revision", productGroup.Revision);
      command.AddParameter("Deleted", productGroup.Deleted);
      // ADO.NET parameters take DBNull.Value rather than null to send SQL NULL, so each nullable
      // property is mapped that way.
      command.AddParameter("NameValue", (object) productGroup.NameValue ?? DBNull.Value);
      command.AddParameter("NameResourceId", (object) productGroup.NameResourceId ?? DBNull.Value);
      // Only the parent's Id is stored, which is the inverse of the ParentId conversion in Read.
      command.AddParameter("ParentId", ((productGroup.Parent == null) ? (object) DBNull.Value : (object) productGroup.Parent.Id));
      // Colors pass through the mapping schema's parameter conversion, the write-side counterpart
      // of the ConvertChangeType call used when reading.
      command.AddParameter("Color", productGroup.Color.HasValue ? (object) CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.Color, typeof(RgbColor?)) : DBNull.Value);
      command.AddParameter("FontColor", productGroup.FontColor.HasValue ? (object) CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.FontColor, typeof(RgbColor?)) : DBNull.Value);
      command.AddParameter("Position", productGroup.Position);
      command.AddParameter("Num", productGroup.Num);
      command.AddParameter("ImageId", (object) productGroup.ImageId ?? DBNull.Value);
      command.AddParameter("IsVisibleInCurrentDepartment", (object) productGroup.IsVisibleInCurrentDepartment ?? DBNull.Value);
      command.AddParameter("FastCode", productGroup.FastCode);
      return command.ExecuteNonQueryChecked();
    }

    /// <summary>
    /// Overwrites every column except Id for the row whose Id matches. UpdateOrInsertAndDelete
    /// treats the result as the affected-row count and inserts whenever it is not 1.
    /// </summary>
    internal static int Update(ProductGroup productGroup, IDbCommand command)
    {
      if (productGroup == null)
        throw new ArgumentNullException("productGroup");
      if (command == null)
        throw new ArgumentNullException("command");

      command.CommandText =
        "UPDATE [ProductGroups] SET [Revision]=@Revision, [Deleted]=@Deleted, [NameValue]=@NameValue, [NameResourceId]=@NameResourceId, [ParentId]=@ParentId, [Color]=@Color, [FontColor]=@FontColor, [Position]=@Position, [Num]=@Num, [ImageId]=@ImageId, [IsVisibleInCurrentDepartment]=@IsVisibleInCurrentDepartment, [FastCode]=@FastCode WHERE [Id]=@Id";
      command.Parameters.Clear();
      // Id appears only in the WHERE clause, so an update never changes a row's key.
      command.AddParameter("Id", productGroup.Id);
      command.AddParameter("Revision", productGroup.Revision);
      command.AddParameter("Deleted", productGroup.Deleted);
      command.AddParameter("NameValue", (object) productGroup.NameValue ?? DBNull.Value);
      command.AddParameter("NameResourceId", (object) productGroup.NameResourceId ?? DBNull.Value);
      command.AddParameter("ParentId", ((productGroup.Parent == null) ? (object) DBNull.Value : (object) productGroup.Parent.Id));
      command.AddParameter("Color", productGroup.Color.HasValue ? (object) CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.Color, typeof(RgbColor?)) : DBNull.Value);
      command.AddParameter("FontColor", productGroup.FontColor.HasValue ? (object) CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.FontColor, typeof(RgbColor?)) : DBNull.Value);
      command.AddParameter("Position", productGroup.Position);
      command.AddParameter("Num", productGroup.Num);
      command.AddParameter("ImageId", (object) productGroup.ImageId ?? DBNull.Value);
      command.AddParameter("IsVisibleInCurrentDepartment", (object) productGroup.IsVisibleInCurrentDepartment ?? DBNull.Value);
      command.AddParameter("FastCode", productGroup.FastCode);
      return command.ExecuteNonQueryChecked();
    }


    /// <summary>
    /// Wraps the single entity in a one-element array. The null check on the transaction happens
    /// further down, in UpdateOrInsertAndDelete.
    /// </summary>
    internal static void UpdateOrInsert(ProductGroup productGroup, IDbTransaction transaction)
    {
      if (productGroup == null)
        throw new ArgumentNullException("productGroup");

      UpdateOrInsert(new[] { productGroup }, transaction);
    }

    /// <summary>
    /// Performs the upsert with an empty delete list, so no DELETE statements run.
    /// </summary>
    internal static void UpdateOrInsert(IReadOnlyCollection<ProductGroup> productGroups, IDbTransaction transaction)
    {
      UpdateOrInsertAndDelete(productGroups, Array.Empty<Guid>(), transaction);
    }
    
    /// <summary>
    /// Every statement runs on one command tied to the caller's transaction, and this method never
    /// commits or rolls back. onUpdate is invoked only for entities whose UPDATE matched exactly
    /// one row. With two empty collections, no statement executes.
    /// </summary>
    internal static void UpdateOrInsertAndDelete(
      IReadOnlyCollection<ProductGroup> productGroups,
      IReadOnlyCollection<Guid> idsToDelete,
      IDbTransaction transaction,
      Action<ProductGroup> onUpdate = null)
    {
      if (productGroups == null)
        throw new ArgumentNullException(nameof(productGroups));
      if (idsToDelete == null)
        throw new ArgumentNullException(nameof(idsToDelete));
      if (transaction == null)
        throw new ArgumentNullException(nameof(transaction));

      // One command is reused for every statement. Update, Insert and the delete loop each reset
      // CommandText and clear Parameters first, so nothing from one statement carries into the
      // next.
      using (var command = transaction.Connection.CreateCommand())
      {
        command.Transaction = transaction;

        foreach (var productGroup in productGroups)
        {
          // Example: given two groups where only the first exists, the first UPDATE returns 1 and
          // onUpdate is called for it. The second returns 0, so it is inserted and onUpdate is
          // skipped for it.
          if (Update(productGroup, command) != 1)
          {
            Insert(productGroup, command);
            continue;
          }

          onUpdate?.Invoke(productGroup);
        }

        // Deletes run only after all upserts, so an id that appears in both collections ends up
        // deleted.
        foreach (var itemId in idsToDelete)
        {
          // Rows are removed from the table outright here, rather than flagged through the Deleted
          // column.
          command.CommandText = "DELETE FROM [ProductGroups] WHERE [Id]=@Id";
          command.Parameters.Clear();
          command.AddParameter("Id", itemId);
          command.ExecuteNonQueryChecked();
        }
      }
    }
  }
}
