/*
 * Reads and writes rows of the PosAvailabilityChangedEvent table as PosAvailabilityChangedEvent
 * objects, matched by the integer Id column. Read maps a record using column ordinals that
 * EnsureColumnIndices caches in a static field, and every reading method fills that cache from its
 * reader before the first Read. ReadAll and ReadOrDefault query without a transaction. Insert and
 * Update overwrite a caller's command and send a null CrmId as DBNull. UpdateOrInsertAndDelete
 * runs updates, then inserts for unmatched events, then deletes by Id, all under one transaction.
 */
#nullable disable
using Brarovo.CashServer.Data;
using System;
using System.Collections.Generic;
using System.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class PosAvailabilityChangedEventHelpers
	{
		public const string TableName = "PosAvailabilityChangedEvent";
		public const string PkIndexName = "PK_PosAvailabilityChangedEvent";

		#region Column indices caching

		/// <summary>
		/// Filled once from the first reader and reused afterwards. Every later query must yield
		/// the same column order, which holds because each query selects all columns of this table.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;		

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				var localColumnIndices = columnIndices;
				if (localColumnIndices is null)
					throw new InvalidOperationException("Column indices for PosAvailabilityChangedEvent haven't been initialized yet.");
				return localColumnIndices;
			}
		}

		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (!(columnIndices is null))
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		internal class ColumnIndicesContainer
		{
			public readonly int Id;
			public readonly int DateTime;
			public readonly int CrmId;
			public readonly int Value;

			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
				DateTime = record.GetOrdinal("DateTime");
				CrmId = record.GetOrdinal("CrmId");
				Value = record.GetOrdinal("Value");
			}
		}

		#endregion

		#region Single item read

		public static PosAvailabilityChangedEvent Read(IDataRecord record)
		{
			if (record is null)
				throw new ArgumentNullException(nameof(record));
			// Only CrmId is checked for NULL and mapped to null. Id, DateTime and Value are read
			// with typed getters directly.
			return new PosAvailabilityChangedEvent
			{
				Id = record.GetInt32(ColumnIndices.Id),
				DateTime = record.GetDateTime(ColumnIndices.DateTime),
				CrmId = (record.IsDBNull(ColumnIndices.CrmId)) ? null : record.GetString(ColumnIndices.CrmId),
				Value = record.GetBoolean(ColumnIndices.Value)
			};
		}
		#endregion

		#region All items read
		public static IReadOnlyList<PosAvailabilityChangedEvent> ReadAll(IDbConnection connection)
		{
			if (connection is null)
				throw new ArgumentNullException(nameof(connection));
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<PosAvailabilityChangedEvent> ReadAll(IDbCommand command)
		{
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			// Clears any transaction left on a reused command, so the read always runs without
			// one.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [PosAvailabilityChangedEvent]";
			var result = new List<PosAvailabilityChangedEvent>();
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				while (reader.Read())
				{
					result.Add(Read(reader));
				}
			}
			return result;
		}
		#endregion

		#region Single item read using PK index [PK_PosAvailabilityChangedEvent]
		
		/// <summary>
		/// Returns null when no row has the given Id. The command is new, so there are no earlier
		/// parameters to clear.
		/// </summary>
		public static PosAvailabilityChangedEvent ReadOrDefault(IDbConnection connection, int id)
		{
			if (connection is null)
				throw new ArgumentNullException(nameof(connection));
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "SELECT * FROM [PosAvailabilityChangedEvent] WHERE [Id]=@Id";
				command.AddParameter("Id", id);
				command.Transaction = null;
				using (var reader = command.ExecuteReader())
				{
					EnsureColumnIndices(reader);
					if (reader.Read())
						return Read(reader);
					return null;
				}
			}
		}
		
		public static PosAvailabilityChangedEvent ReadOrDefault(IDbCommand command, int id)
		{
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			command.CommandText = "SELECT * FROM [PosAvailabilityChangedEvent] WHERE [Id]=@Id";			
			// Removes parameters left from earlier uses of the command, so only Id is bound.
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				if (reader.Read())
					return Read(reader);
				return null;
			}
		}
		#endregion

		#region Insert

		public static int Insert(PosAvailabilityChangedEvent posAvailabilityChangedEvent, IDbCommand command)
		{
			if (posAvailabilityChangedEvent is null)
				throw new ArgumentNullException(nameof(posAvailabilityChangedEvent));
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			// Id is not in the column list, so the new row's Id comes from the table rather than
			// from the item. An event inserted through UpdateOrInsertAndDelete can therefore be
			// stored under an Id different from the one it carries.
			command.CommandText = "INSERT INTO [PosAvailabilityChangedEvent] ([DateTime], [CrmId], [Value]) VALUES (@DateTime, @CrmId, @Value)";
			command.Parameters.Clear();
			command.AddParameter("DateTime", posAvailabilityChangedEvent.DateTime);
			// CrmId is a string, so null is tested directly and bound as DBNull.Value, which Read
			// maps back to null.
			if (posAvailabilityChangedEvent.CrmId != null)
			{
				command.AddParameter("CrmId", posAvailabilityChangedEvent.CrmId);
			}
			else
			{
				command.AddParameter("CrmId", DBNull.Value);
			}
			command.AddParameter("Value", posAvailabilityChangedEvent.Value);
			return command.ExecuteNonQueryChecked();
		}
		#endregion
		
		#region Update

		public static int Update(PosAvailabilityChangedEvent posAvailabilityChangedEvent, IDbCommand command)
		{
			if (posAvailabilityChangedEvent is null)
				throw new ArgumentNullException(nameof(posAvailabilityChangedEvent));
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			// Matches by Id and rewrites every other column. An Id with no stored row updates
			// nothing and returns what ExecuteNonQueryChecked reports for zero rows.
			command.CommandText = "UPDATE [PosAvailabilityChangedEvent] SET [DateTime]=@DateTime, [CrmId]=@CrmId, [Value]=@Value WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", posAvailabilityChangedEvent.Id);
			command.AddParameter("DateTime", posAvailabilityChangedEvent.DateTime);
			if (posAvailabilityChangedEvent.CrmId != null)
			{
				command.AddParameter("CrmId", posAvailabilityChangedEvent.CrmId);
			}
			else
			{
				command.AddParameter("CrmId", DBNull.Value);
			}
			command.AddParameter("Value", posAvailabilityChangedEvent.Value);
			return command.ExecuteNonQueryChecked();
		}
		#endregion

		#region UpdateOrInsert

		public static void UpdateOrInsert(PosAvailabilityChangedEvent posAvailabilityChangedEvent, IDbTransaction transaction)
		{
			if (posAvailabilityChangedEvent == null)
				throw new ArgumentNullException(nameof(posAvailabilityChangedEvent));
			// Wraps the single event in an array so it goes through the same batch path.
			UpdateOrInsert(new[] { posAvailabilityChangedEvent }, transaction);
		}
		
		public static void UpdateOrInsert(IReadOnlyCollection<PosAvailabilityChangedEvent> posAvailabilityChangedEvents, IDbTransaction transaction)
		{
			// Passes no Ids to delete, so only the update-or-insert pass runs.
			UpdateOrInsertAndDelete(posAvailabilityChangedEvents, Array.Empty<int>(), transaction);
		}
		
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<PosAvailabilityChangedEvent> posAvailabilityChangedEvents,
			IReadOnlyCollection<int> idsToDelete,
			IDbTransaction transaction,
			Action<PosAvailabilityChangedEvent> onUpdate = null)
		{
			if (posAvailabilityChangedEvents is null)
				throw new ArgumentNullException(nameof(posAvailabilityChangedEvents));
			if (idsToDelete is null)
				throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction is null)
				throw new ArgumentNullException(nameof(transaction));
			// One command bound to the transaction carries every statement, so the whole batch
			// commits or rolls back together. Update and Insert each reset the command's text and
			// parameters before use.
			using (var onUpdateAndInsertCommand = transaction.Connection.CreateCommand())
			{
				onUpdateAndInsertCommand.Transaction = transaction;
				foreach (var posAvailabilityChangedEvent in posAvailabilityChangedEvents)
				{						
					// For example, an event with Id 7 that is already stored updates one row and
					// triggers onUpdate. An event whose Id is not stored updates 0 rows, is
					// inserted instead, and does not trigger onUpdate.
					if (Update(posAvailabilityChangedEvent, onUpdateAndInsertCommand) == 1)
					{
						onUpdate?.Invoke(posAvailabilityChangedEvent);
						continue;
					}

					Insert(posAvailabilityChangedEvent, onUpdateAndInsertCommand);
				}
				// Deletes run after all upserts, so an Id present in both collections ends up
				// deleted. The text is reset on each pass because the preceding Update or Insert
				// replaced it.
				foreach (var id in idsToDelete)
				{
					onUpdateAndInsertCommand.CommandText = "DELETE FROM [PosAvailabilityChangedEvent] WHERE [Id]=@Id";
					onUpdateAndInsertCommand.Parameters.Clear();
					onUpdateAndInsertCommand.AddParameter("Id", id);
					onUpdateAndInsertCommand.ExecuteNonQueryChecked();
				}
			}
		}
		#endregion
	}
}
