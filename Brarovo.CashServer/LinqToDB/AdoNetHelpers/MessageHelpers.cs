/*
 * Maps rows of the Messages table to and from Message objects over plain ADO.NET interfaces.
 * Column ordinals are resolved by name from the first reader any method opens and kept in one
 * static cache, which Read then uses for every row. Because of that cache, EnsureColumnIndices
 * must run on a reader before Read is called on it. The read methods build their own SELECT text.
 * Insert and Update rewrite the text and parameters of a caller's command, so one command can be
 * reused for many statements. UpdateOrInsertAndDelete joins these on one command inside a
 * caller-owned transaction: it tries an update first, inserts when that fails to match, then
 * deletes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;

#pragma warning disable CA1801

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
  /// <summary>
  /// <see cref="Message"/>-related linq2db-independent of ADO.NET extensions and helpers
  /// </summary>
  internal static class MessageHelpers
  {
    #region Constants

    /// <summary>
    /// Table name
    /// </summary>
    public const string TableName = "Messages";

    /// <summary>
    /// Primary key index name
    /// </summary>
    public const string PkIndexName = "PK_Messages";

    #endregion

    #region Column Indices

    /// <summary>
    /// Holder for column indices
    /// </summary>
    internal class ColumnIndicesContainer
    {
      /// <summary>
      /// Each field holds the zero-based ordinal of the same-named column in the reader the
      /// container was built from; Read uses them for positional access instead of looking up names
      /// per row.
      /// </summary>
      public readonly Int32 Id;
      public readonly Int32 Text;
      public readonly Int32 CheckerId;
      public readonly Int32 Sender;
      public readonly Int32 ReceiveTime;
      public readonly Int32 ExpireTime;
      public readonly Int32 Type;
      public readonly Int32 IsUnread;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="record"><see cref="IDataRecord"/></param>
      public ColumnIndicesContainer(IDataRecord record)
      {
        // GetOrdinal throws if a column name is absent, so a reader missing any of these eight
        // columns fails here, before any row is read.
        Id = record.GetOrdinal("Id");
        Text = record.GetOrdinal("Text");
        CheckerId = record.GetOrdinal("CheckerId");
        Sender = record.GetOrdinal("Sender");
        ReceiveTime = record.GetOrdinal("ReceiveTime");
        ExpireTime = record.GetOrdinal("ExpireTime");
        Type = record.GetOrdinal("Type");
        IsUnread = record.GetOrdinal("IsUnread");
      }
    }

    /// <summary>
    /// Shared by every caller for the life of the process; once set it is never replaced, so all
    /// later readers are assumed to return the columns at the same positions as the first one did.
    /// </summary>
    private static ColumnIndicesContainer columnIndices;

    /// <summary>
    /// Column indices
    /// </summary>
    public static ColumnIndicesContainer ColumnIndices
    {
      get
      {
        // Guards the required order: Read called on a reader before EnsureColumnIndices has ever
        // run fails here rather than reading wrong positions.
        if(columnIndices == null)
          throw new InvalidOperationException($"Column indices for Message haven't been initialized yet.");
        return columnIndices;
      }
    }

    internal static void EnsureColumnIndices(IDataRecord record)
    {
      // Only the first call does any work; later readers, even with a different column layout,
      // reuse the cached ordinals.
      if(columnIndices != null)
        return;

      columnIndices = new ColumnIndicesContainer(record);
    }

    #endregion

    #region Read

    /// <summary>
    /// Reads <see cref="Message"/> from off <see cref="IDataRecord"/>
    /// </summary>
    /// <param name="record"><see cref="IDataRecord"/></param>
    /// <returns><see cref="Message"/></returns>
    public static Message Read(IDataRecord record)
    {
      if(record == null)
        throw new ArgumentNullException(nameof(record));

      // Text, CheckerId and Sender map DBNull to null, while the other five columns are read
      // directly and so cannot hold DBNull here. Type is cast from its stored integer, and the
      // cast accepts any integer, including one with no named MessageType member.
      return new Message
      {
        Id = record.GetGuid(ColumnIndices.Id),
        Text = record.IsDBNull(ColumnIndices.Text) ? null : record.GetString(ColumnIndices.Text),
        CheckerId = record.IsDBNull(ColumnIndices.CheckerId) ? null : record.GetString(ColumnIndices.CheckerId),
        Sender = record.IsDBNull(ColumnIndices.Sender) ? null : record.GetString(ColumnIndices.Sender),
        ReceiveTime = record.GetDateTime(ColumnIndices.ReceiveTime),
        ExpireTime = record.GetDateTime(ColumnIndices.ExpireTime),
        Type = (MessageType) record.GetInt32(ColumnIndices.Type),
        IsUnread = record.GetBoolean(ColumnIndices.IsUnread)
      };
    }

    /// <summary>
    /// Reads all <see cref="Message"/> within <paramref name="connection"/>
    /// </summary>
    /// <param name="connection"><see cref="IDbConnection"/></param>
    /// <returns>List of <see cref="Message"/></returns>
    public static IReadOnlyList<Message> ReadAll(IDbConnection connection)
    {
      if(connection == null)
        throw new ArgumentNullException(nameof(connection));

      // The list is filled completely inside ReadAll(command), so it stays usable after this
      // command is disposed.
      using(var command = connection.CreateCommand())
        return ReadAll(command);
    }

    /// <summary>
    /// Reads all <see cref="Message"/> within <paramref name="command"/>
    /// </summary>
    /// <param name="command"><see cref="IDbCommand"/></param>
    /// <returns>List of <see cref="Message"/></returns>
    public static IReadOnlyList<Message> ReadAll(IDbCommand command)
    {
      if(command == null)
        throw new ArgumentNullException(nameof(command));

      // Only the text is set; any parameters already on the command are left untouched, and the
      // query uses none.
      command.CommandText = @"SELECT * FROM [Messages]";

      var result = new List<Message>();
      using(var reader = command.ExecuteReader())
      {
        // Called before the first Read so the cache is filled even when the table is empty, since
        // a reader exposes its columns before any row is fetched.
        EnsureColumnIndices(reader);

        while(reader.Read())
        {
          var message = Read(reader);
          result.Add(message);
        }
      }

      return result;
    }

    #endregion

    #region ReadOrDefault

    /// <summary>
    /// Reads specified <see cref="Message"/> within <paramref name="connection"/>
    /// </summary>
    /// <param name="connection"><see cref="IDbConnection"/></param>
    /// <param name="id"><see cref="Message"/> identifier</param>
    /// <returns><see cref="Message"/></returns>
    public static Message ReadOrDefault(IDbConnection connection, Guid id)
    {
      if(connection == null)
        throw new ArgumentNullException(nameof(connection));

      using(var command = connection.CreateCommand())
      {
        command.CommandText = @"SELECT * FROM [Messages] WHERE [Id]=@Id";

        DbCommandExtensions.AddParameter(command, "Id", id, null);

        // Clears the transaction on this new command, so the lookup runs without any transaction,
        // unlike the command overload, which keeps whatever transaction its command carries.
        command.Transaction = null;

        using(var reader = command.ExecuteReader())
        {
          EnsureColumnIndices(reader);

          // Only the first matching row is read; when none matches, null is returned rather than
          // an exception being thrown.
          if(reader.Read())
          {
            var result = Read(reader);
            return result;
          }
          return null;
        }
      }
    }

    /// <summary>
    /// Reads specified <see cref="Message"/> within <paramref name="command"/>
    /// </summary>
    /// <param name="command"><see cref="IDbCommand"/></param>
    /// <param name="id"><see cref="Message"/> identifier</param>
    /// <returns><see cref="Message"/></returns>
    public static Message ReadOrDefault(IDbCommand command, Guid id)
    {
      if(command == null)
        throw new ArgumentNullException(nameof(command));

      command.CommandText = @"SELECT * FROM [Messages] WHERE [Id]=@Id";
      // The command may carry parameters from an earlier statement; clearing them means the single
      // @Id added below is the only one bound.
      command.Parameters.Clear();

      DbCommandExtensions.AddParameter(command, "Id", id, null);

      using(var reader = command.ExecuteReader())
      {
        EnsureColumnIndices(reader);

        if(reader.Read())
        {
          var result = Read(reader);
          return result;
        }
        return null;
      }
    }

    #endregion

    #region Insert

    /// <summary>
    /// Inserts specified <paramref name="message"/> within <paramref name="command"/>
    /// </summary>
    /// <param name="message"><see cref="Message"/></param>
    /// <param name="command"><see cref="IDbCommand"/></param>
    /// <returns>Number of affected rows</returns>
    public static int Insert(Message message, IDbCommand command)
    {
      if(message == null)
        throw new ArgumentNullException(nameof(message));
      if(command == null)
        throw new ArgumentNullException(nameof(command));

      command.CommandText = @"INSERT INTO [Messages] ([Id], [Text], [CheckerId], [Sender], [ReceiveTime], [ExpireTime], [Type], [IsUnread]) VALUES (@Id, @Text, @CheckerId, @Sender, @ReceiveTime, @ExpireTime, @Type, @IsUnread)";
      // Clearing first lets one command be reused across statements, as UpdateOrInsertAndDelete
      // does, without stale parameters from the previous call.
      command.Parameters.Clear();

      DbCommandExtensions.AddParameter(command, "Id", message.Id, null);
      // A null string is sent as DBNull.Value so the column is stored as SQL NULL, which Read
      // turns back into null.
      if(message.Text != null)
        DbCommandExtensions.AddParameter(command, "Text", message.Text, null);
      else
        DbCommandExtensions.AddParameter(command, "Text", DBNull.Value, null);
      if(message.CheckerId != null)
        DbCommandExtensions.AddParameter(command, "CheckerId", message.CheckerId, null);
      else
        DbCommandExtensions.AddParameter(command, "CheckerId", DBNull.Value, null);
      if(message.Sender != null)
        DbCommandExtensions.AddParameter(command, "Sender", message.Sender, null);
      else
        DbCommandExtensions.AddParameter(command, "Sender", DBNull.Value, null);
      DbCommandExtensions.AddParameter(command, "ReceiveTime", message.ReceiveTime, null);
      DbCommandExtensions.AddParameter(command, "ExpireTime", message.ExpireTime, null);
      // The enum is stored as its integer value, matching the GetInt32 cast in Read.
      DbCommandExtensions.AddParameter(command, "Type", (int) message.Type, null);
      DbCommandExtensions.AddParameter(command, "IsUnread", message.IsUnread, null);

      // The insert's affected-row count is returned to the caller.
      return DbCommandExtensions.ExecuteNonQueryChecked(command);
    }

    #endregion

    #region Update

    /// <summary>
    /// Updates specified <paramref name="message"/> within <paramref name="command"/>
    /// </summary>
    /// <param name="message"><see cref="Message"/></param>
    /// <param name="command"><see cref="IDbCommand"/></param>
    /// <returns>Number of affected rows</returns>
    public static int Update(Message message, IDbCommand command)
    {
      if(message == null)
        throw new ArgumentNullException(nameof(message));
      if(command == null)
        throw new ArgumentNullException(nameof(command));

      // Every column except Id is overwritten; Id only selects the row, so the count is 0 when no
      // row has that Id, and UpdateOrInsertAndDelete relies on that count.
      command.CommandText = @"UPDATE [Messages] SET [Text]=@Text, [CheckerId]=@CheckerId, [Sender]=@Sender, [ReceiveTime]=@ReceiveTime, [ExpireTime]=@ExpireTime, [Type]=@Type, [IsUnread]=@IsUnread WHERE [Id]=@Id";
      command.Parameters.Clear();

      DbCommandExtensions.AddParameter(command, "Id", message.Id, null);
      if(message.Text != null)
        DbCommandExtensions.AddParameter(command, "Text", message.Text, null);
      else
        DbCommandExtensions.AddParameter(command, "Text", DBNull.Value, null);
      if(message.CheckerId != null)
        DbCommandExtensions.AddParameter(command, "CheckerId", message.CheckerId, null);
      else
        DbCommandExtensions.AddParameter(command, "CheckerId", DBNull.Value, null);
      if(message.Sender != null)
        DbCommandExtensions.AddParameter(command, "Sender", message.Sender, null);
      else
        DbCommandExtensions.AddParameter(command, "Sender", DBNull.Value, null);
      DbCommandExtensions.AddParameter(command, "ReceiveTime", message.ReceiveTime, null);
      DbCommandExtensions.AddParameter(command, "ExpireTime", message.ExpireTime, null);
      DbCommandExtensions.AddParameter(command, "Type", (int) message.Type, null);
      DbCommandExtensions.AddParameter(command, "IsUnread", message.IsUnread, null);

      return DbCommandExtensions.ExecuteNonQueryChecked(command);
    }

    #endregion

    #region UpdateOrInsert

    /// <summary>
    /// Updates or inserts specified <paramref name="message"/> within <paramref name="transaction"/>
    /// </summary>
    /// <param name="message"><see cref="Message"/></param>
    /// <param name="transaction"><see cref="IDbTransaction"/></param>
    public static void UpdateOrInsert(Message message, IDbTransaction transaction)
    {
      if(message == null)
        throw new ArgumentNullException(nameof(message));

      // A null message is rejected above; otherwise it is wrapped in a one-element array and
      // follows the same path as a batch.
      UpdateOrInsert(new []{message}, transaction);
    }

    /// <summary>
    /// Updates or inserts specified <paramref name="messages"/> within <paramref name="transaction"/>
    /// </summary>
    /// <param name="messages"><see cref="Message"/></param>
    /// <param name="transaction"><see cref="IDbTransaction"/></param>
    public static void UpdateOrInsert(IReadOnlyCollection<Message> messages, IDbTransaction transaction)
    {
      // An empty delete list means only the update-or-insert pass runs.
      UpdateOrInsertAndDelete(messages, Array.Empty<Guid>(), transaction);
    }

    /// <summary>
    /// Update or inserts <paramref name="messages"/>
    /// and deletes <paramref name="idsToDelete"/>
    /// within specified <paramref name="transaction"/>
    /// </summary>
    /// <param name="messages">List of <see cref="Message"/></param>
    /// <param name="idsToDelete"><see cref="Message"/> identifiers to delete</param>
    /// <param name="transaction"><see cref="IDbTransaction"/></param>
    /// <param name="onUpdate"><see cref="Message"/> update handler</param>
    public static void UpdateOrInsertAndDelete(
      IReadOnlyCollection<Message> messages,
      IReadOnlyCollection<Guid> idsToDelete,
      IDbTransaction transaction,
      Action<Message> onUpdate = null)
    {
      if(messages == null)
        throw new ArgumentNullException(nameof(messages));
      if(idsToDelete == null)
        throw new ArgumentNullException(nameof(idsToDelete));
      if(transaction == null)
        throw new ArgumentNullException(nameof(transaction));

      // One command serves every statement in the batch; each call replaces its text and
      // parameters, so nothing carries over between messages.
      using(var command = transaction.Connection.CreateCommand())
      {
        // The command is bound to the caller's transaction, but this method never commits or rolls
        // back; that is left to the caller.
        command.Transaction = transaction;

        foreach(var message in messages)
        {
          // A null entry in messages makes Update throw ArgumentNullException, stopping the batch
          // partway while still inside the caller's transaction.
          var affectedRows = Update(message, command);
          switch (affectedRows)
          {
            // Example: for messages A (already stored) and B (new), Update(A) returns 1, so
            // onUpdate receives A; Update(B) returns 0, so the default branch inserts B. onUpdate
            // is never invoked for inserted messages.
            case 1:
              onUpdate?.Invoke(message);
              break;
            default:
              Insert(message, command);
              break;
          }
        }

        // Deletes run only after every message has been written, so an Id present in both lists is
        // written first and then deleted.
        foreach(var id in idsToDelete)
        {
          command.CommandText = @"DELETE FROM [Messages] WHERE [Id]=@Id";
          command.Parameters.Clear();

          DbCommandExtensions.AddParameter(command, "Id", id, null);

          // The affected-row count is discarded, so an Id with no stored row is not reported here.
          DbCommandExtensions.ExecuteNonQueryChecked(command);
        }
      }
    }

    #endregion
  }
}
