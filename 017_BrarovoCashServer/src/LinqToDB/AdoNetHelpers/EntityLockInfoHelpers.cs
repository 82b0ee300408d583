/*
 * Reads and writes entity lock records in the EntityLocks table through plain ADO.NET commands,
 * where each record ties an entity id to a user id and a terminal id. Reads cache the column
 * ordinals from the first result set in a static field and then map each row through Read. Writes
 * reuse one command whose text and parameters are reset per statement. The batch method binds that
 * command to the caller's transaction, matches each record on EntityId, updates it or inserts it
 * if missing, and finally deletes the rows for the given entity ids.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using Brarovo.CashServer.Sync.DataManager;

  internal static class EntityLockInfoHelpers
  {
    /// <summary>
    /// The queries below hard-code the table name, so this constant and the SQL text have to be
    /// kept in step by hand.
    /// </summary>
    internal const string TableName = "EntityLocks";
    internal const string PkIndexName = "PK_EntityLocks";

    /// <summary>
    /// Filled by the first EnsureColumnIndices call and never replaced, so every later Read uses
    /// the ordinals of that first result set.
    /// </summary>
    private static ColumnIndicesContainer columnIndices;
    /// <summary>
    /// Fails with InvalidOperationException if Read is reached on a record before
    /// EnsureColumnIndices has run.
    /// </summary>
    private static ColumnIndicesContainer ColumnIndices => columnIndices ?? throw new InvalidOperationException("Column indices for EntityLockInfo haven't been initialized yet.");

    internal static void EnsureColumnIndices(IDataRecord record)
    {
      if (columnIndices == null)
        columnIndices = new ColumnIndicesContainer(record);
    }

    /// <summary>
    /// All three columns are read with GetGuid and no IsDBNull check, so each is expected to hold a
    /// Guid on every row.
    /// </summary>
    internal static EntityLockInfo Read(IDataRecord record)
    {
      if (record == null) throw new ArgumentNullException(nameof(record));

      return new EntityLockInfo()
      {
        EntityId = record.GetGuid(ColumnIndices.EntityId),
        UserId = record.GetGuid(ColumnIndices.UserId),
        TerminalId = record.GetGuid(ColumnIndices.TerminalId),
      };
    }

    internal static IReadOnlyList<EntityLockInfo> ReadAll(IDbConnection connection)
    {
      if (connection == null) throw new ArgumentNullException(nameof(connection));

      // Owns the command only for this call; the list is complete and the reader is closed before
      // the command is disposed.
      using (var command = connection.CreateCommand())
      {
        return ReadAll(command);
      }
    }

    internal static IReadOnlyList<EntityLockInfo> ReadAll(IDbCommand command)
    {
      if (command == null) throw new ArgumentNullException(nameof(command));

      // Clears any transaction left on a reused command before the unfiltered select runs.
      command.Transaction = null;
      command.CommandText = "SELECT * FROM [EntityLocks]";

      var result = new List<EntityLockInfo>();
      using (var reader = command.ExecuteReader())
      {
        // Populates the ordinal cache before the loop, because Read throws without it.
        EnsureColumnIndices(reader);
        while (reader.Read()) result.Add(Read(reader));
        return result;
      }
    }

    internal static EntityLockInfo ReadOrDefault(IDbConnection connection, Guid entityId)
    {
      if (connection == null) throw new ArgumentNullException(nameof(connection));

      using (var command = connection.CreateCommand())
      {
        // Looks up the lock by EntityId and returns the first matching row, or null when the
        // entity has no lock row.
        command.CommandText = "SELECT * FROM [EntityLocks] WHERE [EntityId]=@EntityId";
        command.AddParameter("EntityId", entityId);

        command.Transaction = null;
        using (var reader = command.ExecuteReader())
        {
          EnsureColumnIndices(reader);

          if (reader.Read()) return Read(reader);
          return null;
        }
      }
    }

    internal static EntityLockInfo ReadOrDefault(IDbCommand command, Guid entityId)
    {
      if (command == null) throw new ArgumentNullException(nameof(command));

      command.CommandText = "SELECT * FROM [EntityLocks] WHERE [EntityId]=@EntityId";

      // Removes parameters left by an earlier use of the same command, so only the EntityId
      // parameter is bound.
      command.Parameters.Clear();
      command.AddParameter("EntityId", entityId);

      command.Transaction = null;
      using (var reader = command.ExecuteReader())
      {
        EnsureColumnIndices(reader);

        if (reader.Read()) return Read(reader);
        return null;
      }
    }

    internal static int Insert(EntityLockInfo entityLockInfo, IDbCommand command)
    {
      if (entityLockInfo == null) throw new ArgumentNullException(nameof(entityLockInfo));
      if (command == null) throw new ArgumentNullException(nameof(command));

      command.CommandText = "INSERT INTO [EntityLocks] ([EntityId], [UserId], [TerminalId]) VALUES (@EntityId, @UserId, @TerminalId)";

      command.Parameters.Clear();
      command.AddParameter("EntityId", entityLockInfo.EntityId);
      command.AddParameter("UserId", entityLockInfo.UserId);
      command.AddParameter("TerminalId", entityLockInfo.TerminalId);

      return command.ExecuteNonQueryChecked();
    }

    internal static int Update(EntityLockInfo entityLockInfo, IDbCommand command)
    {
      if (entityLockInfo == null) throw new ArgumentNullException(nameof(entityLockInfo));
      if (command == null) throw new ArgumentNullException(nameof(command));

      // The row is matched on EntityId alone; UserId and TerminalId are overwritten with the
      // record's values.
      command.CommandText = "UPDATE [EntityLocks] SET [UserId]=@UserId, [TerminalId]=@TerminalId WHERE [EntityId]=@EntityId";

      command.Parameters.Clear();
      command.AddParameter("EntityId", entityLockInfo.EntityId);
      command.AddParameter("UserId", entityLockInfo.UserId);
      command.AddParameter("TerminalId", entityLockInfo.TerminalId);

      return command.ExecuteNonQueryChecked();
    }

    internal static void UpdateOrInsert(EntityLockInfo entityLockInfo, IDbTransaction transaction)
    {
      // Rejects a null record up front, before it is wrapped in a one-element array and before a
      // command is created.
      if (entityLockInfo == null)
        throw new ArgumentNullException(nameof(entityLockInfo));
      UpdateOrInsert(new[] { entityLockInfo }, transaction);
    }

    internal static void UpdateOrInsert(IReadOnlyCollection<EntityLockInfo> entityLockInfos, IDbTransaction transaction)
    {
      UpdateOrInsertAndDelete(entityLockInfos, Array.Empty<Guid>(), transaction);
    }

    internal static void UpdateOrInsertAndDelete(
      IReadOnlyCollection<EntityLockInfo> entityLockInfos,
      IReadOnlyCollection<Guid> idsToDelete,
      IDbTransaction transaction,
      Action<EntityLockInfo> onUpdate = null)
    {
      if (entityLockInfos == null) throw new ArgumentNullException(nameof(entityLockInfos));
      if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
      if (transaction == null) throw new ArgumentNullException(nameof(transaction));

      using (var command = transaction.Connection.CreateCommand())
      {
        // Every statement in this method runs on this single command inside the caller's
        // transaction; this method never commits.
        command.Transaction = transaction;

        foreach (var entityLockInfo in entityLockInfos)
        {
          // Example: a lock whose EntityId has no row yet yields 0 from the UPDATE, so it is
          // inserted and onUpdate is skipped; onUpdate fires only when exactly one row was
          // updated.
          var updated = Update(entityLockInfo, command);
          if (updated == 1)
          {
            onUpdate?.Invoke(entityLockInfo);
            continue;
          }

          Insert(entityLockInfo, command);
        }

        // Runs after all updates and inserts, so an entity id listed in both inputs has its lock
        // row deleted in the end.
        foreach (var id in idsToDelete)
        {
          command.CommandText = "DELETE FROM [EntityLocks] WHERE [EntityId]=@EntityId";
          command.Parameters.Clear();
          command.AddParameter("EntityId", id);
          command.ExecuteNonQueryChecked();
        }
      }
    }

    /// <summary>
    /// Resolves the EntityId, UserId and TerminalId ordinals by column name once, so Read can
    /// access the values by index on each row.
    /// </summary>
    internal sealed class ColumnIndicesContainer
    {
      internal readonly int EntityId;
      internal readonly int UserId;
      internal readonly int TerminalId;

      public ColumnIndicesContainer(IDataRecord record)
      {
        EntityId = record.GetOrdinal("EntityId");
        UserId = record.GetOrdinal("UserId");
        TerminalId = record.GetOrdinal("TerminalId");
      }
    }
  }
}
