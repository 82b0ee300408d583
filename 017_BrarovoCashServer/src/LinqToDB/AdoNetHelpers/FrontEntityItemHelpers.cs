/*
 * Converts rows of the FrontEntities table to FrontEntityItem objects and back through plain
 * ADO.NET commands. A select runs first, then EnsureColumnIndices records the column ordinals from
 * that reader in a static cache, and Read uses the cache to build one item per row. Insert and
 * Update each reset the text and parameters of a shared command. UpdateOrInsertAndDelete drives
 * them in order inside the caller's transaction, upserting every item first and deleting the
 * listed ids afterwards.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using Brarovo.CashServer.Data;

  internal static class FrontEntityItemHelpers
  {
    /// <summary>
    /// Not referenced by the SQL text here, which names the table directly, so a rename must touch
    /// both.
    /// </summary>
    internal const string TableName = "FrontEntities";
    internal const string PkIndexName = "PK_FrontEntities";

    /// <summary>
    /// A single cache per process for this table; once set, it is reused for every reader, whatever
    /// query produced it.
    /// </summary>
    private static ColumnIndicesContainer columnIndices;
    /// <summary>
    /// Guards Read: with the cache still empty, this throws instead of reading with wrong ordinals.
    /// </summary>
    private static ColumnIndicesContainer ColumnIndices => columnIndices ?? throw new InvalidOperationException("Column indices for FrontEntityItem haven't been initialized yet.");

    internal static void EnsureColumnIndices(IDataRecord record)
    {
      if (columnIndices == null)
        columnIndices = new ColumnIndicesContainer(record);
    }

    /// <summary>
    /// Turns a NULL Xml column into a null property; Id and Type are read directly and expected to
    /// be non-null.
    /// </summary>
    internal static FrontEntityItem Read(IDataRecord record)
    {
      if (record == null) throw new ArgumentNullException(nameof(record));

      return new FrontEntityItem()
      {
        Id = record.GetGuid(ColumnIndices.Id),
        Type = record.GetString(ColumnIndices.Type),
        Xml = record.IsDBNull(ColumnIndices.Xml) ? null : record.GetString(ColumnIndices.Xml),
      };
    }

    internal static IReadOnlyList<FrontEntityItem> ReadAll(IDbConnection connection)
    {
      if (connection == null) throw new ArgumentNullException(nameof(connection));

      // Creates a command just for this read, and disposes it once ReadAll has drained the reader
      // into the list.
      using (var command = connection.CreateCommand())
      {
        return ReadAll(command);
      }
    }

    internal static IReadOnlyList<FrontEntityItem> ReadAll(IDbCommand command)
    {
      if (command == null) throw new ArgumentNullException(nameof(command));

      // Resets the transaction so the select does not run under one left on a reused command.
      command.Transaction = null;
      command.CommandText = "SELECT * FROM [FrontEntities]";

      var result = new List<FrontEntityItem>();
      using (var reader = command.ExecuteReader())
      {
        // Caches ordinals from this reader if no earlier call has, since Read depends on them.
        EnsureColumnIndices(reader);
        while (reader.Read()) result.Add(Read(reader));
        return result;
      }
    }

    internal static FrontEntityItem ReadOrDefault(IDbConnection connection, Guid id)
    {
      if (connection == null) throw new ArgumentNullException(nameof(connection));

      using (var command = connection.CreateCommand())
      {
        // Returns the first row for this Id, or null when no row matches.
        command.CommandText = "SELECT * FROM [FrontEntities] WHERE [Id]=@Id";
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

    internal static FrontEntityItem ReadOrDefault(IDbCommand command, Guid id)
    {
      if (command == null) throw new ArgumentNullException(nameof(command));

      command.CommandText = "SELECT * FROM [FrontEntities] WHERE [Id]=@Id";

      // Drops parameters from any earlier statement on this command before binding @Id.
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

    internal static int Insert(FrontEntityItem frontEntityItem, IDbCommand command)
    {
      if (frontEntityItem == null) throw new ArgumentNullException(nameof(frontEntityItem));
      if (command == null) throw new ArgumentNullException(nameof(command));

      command.CommandText = "INSERT INTO [FrontEntities] ([Id], [Type], [Xml]) VALUES (@Id, @Type, @Xml)";

      command.Parameters.Clear();
      command.AddParameter("Id", frontEntityItem.Id);
      command.AddParameter("Type", frontEntityItem.Type);
      // Maps a null Xml to DBNull.Value, mirroring the NULL handling in Read.
      command.AddParameter("Xml", frontEntityItem.Xml ?? (object)DBNull.Value);

      return command.ExecuteNonQueryChecked();
    }

    internal static int Update(FrontEntityItem frontEntityItem, IDbCommand command)
    {
      if (frontEntityItem == null) throw new ArgumentNullException(nameof(frontEntityItem));
      if (command == null) throw new ArgumentNullException(nameof(command));

      // Matches on Id and rewrites Type and Xml; the returned count tells the caller whether a row
      // existed.
      command.CommandText = "UPDATE [FrontEntities] SET [Type]=@Type, [Xml]=@Xml WHERE [Id]=@Id";

      command.Parameters.Clear();
      command.AddParameter("Id", frontEntityItem.Id);
      command.AddParameter("Type", frontEntityItem.Type);
      command.AddParameter("Xml", frontEntityItem.Xml ?? (object)DBNull.Value);

      return command.ExecuteNonQueryChecked();
    }

    internal static void UpdateOrInsert(FrontEntityItem frontEntityItem, IDbTransaction transaction)
    {
      // Fails fast on a null item before any command is created on the transaction's connection.
      if (frontEntityItem == null)
        throw new ArgumentNullException(nameof(frontEntityItem));
      UpdateOrInsert(new[] { frontEntityItem }, transaction);
    }

    internal static void UpdateOrInsert(IReadOnlyCollection<FrontEntityItem> frontEntityItems, IDbTransaction transaction)
    {
      UpdateOrInsertAndDelete(frontEntityItems, Array.Empty<Guid>(), transaction);
    }

    internal static void UpdateOrInsertAndDelete(
      IReadOnlyCollection<FrontEntityItem> frontEntityItems,
      IReadOnlyCollection<Guid> idsToDelete,
      IDbTransaction transaction,
      Action<FrontEntityItem> onUpdate = null)
    {
      if (frontEntityItems == null) throw new ArgumentNullException(nameof(frontEntityItems));
      if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
      if (transaction == null) throw new ArgumentNullException(nameof(transaction));

      using (var command = transaction.Connection.CreateCommand())
      {
        // The same command carries every update, insert and delete below within the caller's
        // transaction, which this method neither commits nor rolls back.
        command.Transaction = transaction;

        foreach (var frontEntityItem in frontEntityItems)
        {
          // Example: an item with a new Id updates 0 rows, so Insert runs and onUpdate is not
          // called; an existing Id updates 1 row, onUpdate receives the item and the insert is
          // skipped.
          var updated = Update(frontEntityItem, command);
          if (updated == 1)
          {
            onUpdate?.Invoke(frontEntityItem);
            continue;
          }

          Insert(frontEntityItem, command);
        }

        // Deletes run only after every item has been written, so an Id present in both inputs is
        // deleted at the end.
        foreach (var id in idsToDelete)
        {
          command.CommandText = "DELETE FROM [FrontEntities] WHERE [Id]=@Id";
          command.Parameters.Clear();
          command.AddParameter("Id", id);
          command.ExecuteNonQueryChecked();
        }
      }
    }

    /// <summary>
    /// Captures the Id, Type and Xml ordinals by name once, so that each row is read by index.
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
