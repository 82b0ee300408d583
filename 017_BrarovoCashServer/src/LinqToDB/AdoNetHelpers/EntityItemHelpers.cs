/*
 * Maps rows of the Entities table to EntityItem objects and writes them back through plain ADO.NET
 * commands. Readers run a SELECT and cache the column ordinals from the first result set they see
 * in a static field, then build one item per row through Read. Writers reuse a single command and
 * reset its text and parameters for each statement. UpdateOrInsertAndDelete binds that command to
 * the caller's transaction, tries an UPDATE for each item, falls back to an INSERT, and then
 * deletes the listed ids.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using Brarovo.CashServer.Data;

  internal static class EntityItemHelpers
  {
    /// <summary>
    /// The SQL strings in this class spell the table name literally, so changing this constant
    /// alone does not retarget the queries.
    /// </summary>
    internal const string TableName = "Entities";
    internal const string PkIndexName = "PK_Entities";

    /// <summary>
    /// Set once by EnsureColumnIndices and shared by every later Read, so the ordinals come from
    /// whichever result set arrived first and are assumed to hold for all later readers.
    /// </summary>
    private static ColumnIndicesContainer columnIndices;
    /// <summary>
    /// Throws when Read runs before any EnsureColumnIndices call, for example on a reader opened
    /// without going through ReadAll or ReadOrDefault.
    /// </summary>
    private static ColumnIndicesContainer ColumnIndices => columnIndices ?? throw new InvalidOperationException("Column indices for EntityItem haven't been initialized yet.");

    internal static void EnsureColumnIndices(IDataRecord record)
    {
      if (columnIndices == null)
        columnIndices = new ColumnIndicesContainer(record);
    }

    /// <summary>
    /// Builds an item from the current row using the cached ordinals; a database NULL in Xml
    /// becomes a null string, while Id and Type are read without a null check.
    /// </summary>
    internal static EntityItem Read(IDataRecord record)
    {
      if (record == null) throw new ArgumentNullException(nameof(record));

      return new EntityItem()
      {
        Id = record.GetGuid(ColumnIndices.Id),
        Type = record.GetString(ColumnIndices.Type),
        Xml = record.IsDBNull(ColumnIndices.Xml) ? null : record.GetString(ColumnIndices.Xml),
      };
    }

    internal static IReadOnlyList<EntityItem> ReadAll(IDbConnection connection)
    {
      if (connection == null) throw new ArgumentNullException(nameof(connection));

      // The command created here is disposed on return, after ReadAll has closed its reader and
      // filled the list.
      using (var command = connection.CreateCommand())
      {
        return ReadAll(command);
      }
    }

    internal static IReadOnlyList<EntityItem> ReadAll(IDbCommand command)
    {
      if (command == null) throw new ArgumentNullException(nameof(command));

      // Detaches the select from any transaction that a reused command may still carry.
      command.Transaction = null;
      command.CommandText = "SELECT * FROM [Entities]";

      var result = new List<EntityItem>();
      using (var reader = command.ExecuteReader())
      {
        // Must run before the first Read so that ColumnIndices is populated; later calls leave the
        // existing cache untouched.
        EnsureColumnIndices(reader);
        while (reader.Read()) result.Add(Read(reader));
        return result;
      }
    }

    internal static EntityItem ReadOrDefault(IDbConnection connection, Guid id)
    {
      if (connection == null) throw new ArgumentNullException(nameof(connection));

      using (var command = connection.CreateCommand())
      {
        // Only the first row read is returned; when no row matches the Id, the method yields null
        // rather than throwing.
        command.CommandText = "SELECT * FROM [Entities] WHERE [Id]=@Id";
        command.AddParameter("Id", id);

        command.Transaction = null;
        using (var reader = command.ExecuteReader())
        {
          EnsureColumnIndices(reader);

          if (reader.Read()) return Read(reader);
          return null;
        }
      }
    }

    internal static EntityItem ReadOrDefault(IDbCommand command, Guid id)
    {
      if (command == null) throw new ArgumentNullException(nameof(command));

      command.CommandText = "SELECT * FROM [Entities] WHERE [Id]=@Id";

      // Cleared because the command may still hold parameters from an earlier statement, so only
      // this statement's @Id is bound.
      command.Parameters.Clear();
      command.AddParameter("Id", id);

      command.Transaction = null;
      using (var reader = command.ExecuteReader())
      {
        EnsureColumnIndices(reader);

        if (reader.Read()) return Read(reader);
        return null;
      }
    }

    internal static int Insert(EntityItem entityItem, IDbCommand command)
    {
      if (entityItem == null) throw new ArgumentNullException(nameof(entityItem));
      if (command == null) throw new ArgumentNullException(nameof(command));

      command.CommandText = "INSERT INTO [Entities] ([Id], [Type], [Xml]) VALUES (@Id, @Type, @Xml)";

      command.Parameters.Clear();
      command.AddParameter("Id", entityItem.Id);
      command.AddParameter("Type", entityItem.Type);
      // A null Xml is sent as DBNull.Value, which is the counterpart of the IsDBNull check in
      // Read.
      command.AddParameter("Xml", entityItem.Xml ?? (object)DBNull.Value);

      return command.ExecuteNonQueryChecked();
    }

    internal static int Update(EntityItem entityItem, IDbCommand command)
    {
      if (entityItem == null) throw new ArgumentNullException(nameof(entityItem));
      if (command == null) throw new ArgumentNullException(nameof(command));

      // The returned count is compared with 1 in UpdateOrInsertAndDelete to decide whether the row
      // already existed.
      command.CommandText = "UPDATE [Entities] SET [Type]=@Type, [Xml]=@Xml WHERE [Id]=@Id";

      command.Parameters.Clear();
      command.AddParameter("Id", entityItem.Id);
      command.AddParameter("Type", entityItem.Type);
      command.AddParameter("Xml", entityItem.Xml ?? (object)DBNull.Value);

      return command.ExecuteNonQueryChecked();
    }

    internal static void UpdateOrInsert(EntityItem entityItem, IDbTransaction transaction)
    {
      // Checked here so that a null item fails before any command is created on the transaction's
      // connection.
      if (entityItem == null)
        throw new ArgumentNullException(nameof(entityItem));
      UpdateOrInsert(new[] { entityItem }, transaction);
    }

    internal static void UpdateOrInsert(IReadOnlyCollection<EntityItem> entityItems, IDbTransaction transaction)
    {
      UpdateOrInsertAndDelete(entityItems, Array.Empty<Guid>(), transaction);
    }

    internal static void UpdateOrInsertAndDelete(
      IReadOnlyCollection<EntityItem> entityItems,
      IReadOnlyCollection<Guid> idsToDelete,
      IDbTransaction transaction,
      Action<EntityItem> onUpdate = null)
    {
      if (entityItems == null) throw new ArgumentNullException(nameof(entityItems));
      if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
      if (transaction == null) throw new ArgumentNullException(nameof(transaction));

      using (var command = transaction.Connection.CreateCommand())
      {
        // One command bound to the caller's transaction serves every update, insert and delete
        // below; committing or rolling back is left to the caller.
        command.Transaction = transaction;

        foreach (var entityItem in entityItems)
        {
          // Example: for an item whose Id is not in the table, the UPDATE returns 0, so the item
          // falls through to Insert and onUpdate is not called; any result other than 1 takes the
          // insert path.
          var updated = Update(entityItem, command);
          if (updated == 1)
          {
            onUpdate?.Invoke(entityItem);
            continue;
          }

          Insert(entityItem, command);
        }

        // Deletes run after all upserts, so an Id that appears both in entityItems and in
        // idsToDelete ends up removed.
        foreach (var id in idsToDelete)
        {
          command.CommandText = "DELETE FROM [Entities] WHERE [Id]=@Id";
          command.Parameters.Clear();
          command.AddParameter("Id", id);
          command.ExecuteNonQueryChecked();
        }
      }
    }

    /// <summary>
    /// Holds the column ordinals, looked up by name once, so that Read can fetch each row's values
    /// by index.
    /// </summary>
    internal sealed class ColumnIndicesContainer
    {
      internal readonly int Id;
      internal readonly int Type;
      internal readonly int Xml;

      public ColumnIndicesContainer(IDataRecord record)
      {
        Id = record.GetOrdinal("Id");
        Type = record.GetOrdinal("Type");
        Xml = record.GetOrdinal("Xml");
      }
    }
  }
}
