using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

// ReSharper disable once CheckNamespace
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	/// <summary>
	/// Reads data from and writes data to the table <see cref="TableName"/>.
	/// </summary>
	internal static class PosAvailabilityChangedEventHelpers
	{
		/// <summary>
		/// The name of the table whose entities this class describes.
		/// </summary>
		public const string TableName = "PosAvailabilityChangedEvent";

		/// <summary>
		/// The name of the primary key index of the table <see cref="TableName"/>.
		/// 
		/// It is used by methods reading existing rows based on their primary key
		/// (<see cref="ReadOrDefault(SqlCeConnection, int)"/> and <see cref="UpdateOrInsert(IReadOnlyCollection{Brarovo.CashServer.Data.PosAvailabilityChangedEvent}, SqlCeTransaction)"/>).
		/// </summary>
		public const string PkIndexName = "PK_PosAvailabilityChangedEvent";

		/// <summary>
		/// Caches the ordinal of each column of the table so that rows can be read and written by
		/// position instead of by name.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Id;
			public readonly int DateTime;
			public readonly int CrmId;
			public readonly int Value;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				Id = resultSet.GetOrdinal("Id");
				DateTime = resultSet.GetOrdinal("DateTime");
				CrmId = resultSet.GetOrdinal("CrmId");
				Value = resultSet.GetOrdinal("Value");
			}
		}

		/// <summary>
		/// Shared by every caller for the lifetime of the process and set at most once, by the
		/// first result set opened on the table.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException("Column indices for PosAvailabilityChangedEvent haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call does any work; later calls keep the indices already cached.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
			{
				return;
			}
			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		public static Brarovo.CashServer.Data.PosAvailabilityChangedEvent Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}
			return new Brarovo.CashServer.Data.PosAvailabilityChangedEvent
			{
				Id = record.GetInt32(ColumnIndices.Id),
				DateTime = record.GetDateTime(ColumnIndices.DateTime),
				CrmId = record.GetString(ColumnIndices.CrmId),
				Value = record.GetBoolean(ColumnIndices.Value),
			};
		}

		/// <remarks>
		/// You are supposed to dispose off the <paramref name="connection"/> yourself.
		/// </remarks>
		public static IReadOnlyList<Brarovo.CashServer.Data.PosAvailabilityChangedEvent> ReadAll(SqlCeConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		/// <remarks>
		/// The <see cref="SqlCeCommand.Transaction"/> of the <paramref name="command"/> is reset to none.
		/// You are supposed to dispose off the <paramref name="command"/> yourself.
		/// </remarks>
		public static IReadOnlyList<Brarovo.CashServer.Data.PosAvailabilityChangedEvent> ReadAll(SqlCeCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// The command is always run outside any transaction, whatever the caller set on it.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;
			var result = new List<Brarovo.CashServer.Data.PosAvailabilityChangedEvent>();
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				while (resultSet.Read())
				{
					result.Add(Read(resultSet));
				}
			}
			return result;
		}

		/// <remarks>
		/// You are supposed to dispose off the <paramref name="connection"/> yourself.
		///
		/// Index used: <see cref="PkIndexName"/>.
		/// </remarks>
		public static Brarovo.CashServer.Data.PosAvailabilityChangedEvent ReadOrDefault(SqlCeConnection connection, int id)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			using (var command = new SqlCeCommand(TableName, connection)
			{
				CommandType = CommandType.TableDirect,
				IndexName = PkIndexName,
				Transaction = null,
			})
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				// Returns null when no row has the id; otherwise Read moves onto the row found by
				// the seek.
				if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
				{
					return null;
				}
				resultSet.Read();
				return Read(resultSet);
			}
		}

		public static void Insert(Brarovo.CashServer.Data.PosAvailabilityChangedEvent posAvailabilityChangedEvent, SqlCeResultSet resultSet)
		{
			if (posAvailabilityChangedEvent == null)
			{
				throw new ArgumentNullException("posAvailabilityChangedEvent");
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException("resultSet");
			}
			// Id is never written, so the stored Id is whatever the database assigns, not the Id
			// of the event passed in.
			var record = resultSet.CreateRecord();
			record.SetDateTime(ColumnIndices.DateTime, posAvailabilityChangedEvent.DateTime);
			record.SetString(ColumnIndices.CrmId, posAvailabilityChangedEvent.CrmId);
			record.SetBoolean(ColumnIndices.Value, posAvailabilityChangedEvent.Value);
			resultSet.InsertChecked(record);
		}

		public static void Update(Brarovo.CashServer.Data.PosAvailabilityChangedEvent posAvailabilityChangedEvent, SqlCeResultSet record)
		{
			if (posAvailabilityChangedEvent == null)
			{
				throw new ArgumentNullException("posAvailabilityChangedEvent");
			}
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			// Moves onto the row found by the preceding Seek; the Id key column is left unchanged.
			record.Read();
			
			record.SetDateTime(ColumnIndices.DateTime, posAvailabilityChangedEvent.DateTime);
			record.SetString(ColumnIndices.CrmId, posAvailabilityChangedEvent.CrmId);
			record.SetBoolean(ColumnIndices.Value, posAvailabilityChangedEvent.Value);
			record.UpdateChecked();
		}

		/// <remarks>
		/// Index used: <see cref="PkIndexName"/> and result set options <see cref="ResultSetOptions.Updatable"/> because of the seek.
		/// </remarks>
		public static void UpdateOrInsert(Brarovo.CashServer.Data.PosAvailabilityChangedEvent posAvailabilityChangedEvent, SqlCeTransaction transaction)
		{
			if (posAvailabilityChangedEvent == null)
			{
				throw new ArgumentNullException("posAvailabilityChangedEvent");
			}
			UpdateOrInsert(new[]{posAvailabilityChangedEvent}, transaction);
		}

		/// <remarks>
		/// Index used: <see cref="PkIndexName"/> and result set options <see cref="ResultSetOptions.Updatable"/> because of the iteration and seek.
		/// </remarks>
		public static void UpdateOrInsert(IReadOnlyCollection<Brarovo.CashServer.Data.PosAvailabilityChangedEvent> posAvailabilityChangedEvents, SqlCeTransaction transaction)
		{
			// Passing an empty id list means nothing is deleted.
			UpdateOrInsertAndDelete(posAvailabilityChangedEvents, new int[0], transaction);
		}

		/// <remarks>
		/// Index used: <see cref="PkIndexName"/> and result set options <see cref="ResultSetOptions.Updatable"/> because of the iteration and seek.
		///
		/// <paramref name="onUpdate"/> is invoked after each existing row has been updated.
		/// </remarks>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<Brarovo.CashServer.Data.PosAvailabilityChangedEvent> posAvailabilityChangedEvents, IReadOnlyCollection<int> idsToDelete, SqlCeTransaction transaction, Action<Brarovo.CashServer.Data.PosAvailabilityChangedEvent> onUpdate = null)
		{
			if (posAvailabilityChangedEvents == null)
			{
				throw new ArgumentNullException("posAvailabilityChangedEvents");
			}
			if (idsToDelete == null)
			{
				throw new ArgumentNullException("idsToDelete");
			}
			if (transaction == null)
			{
				throw new ArgumentNullException("transaction");
			}
			using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
			{
				CommandType = CommandType.TableDirect,
				IndexName = PkIndexName,
			})
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
			{
				EnsureColumnIndices(resultSet);
				foreach (var posAvailabilityChangedEvent in posAvailabilityChangedEvents)
				{
					// When no row has this Id, the event is inserted and receives an Id from the
					// database instead, so calling this again with the same event inserts it
					// again.
					if (resultSet.Seek(DbSeekOptions.FirstEqual, posAvailabilityChangedEvent.Id))
					{
						Update(posAvailabilityChangedEvent, resultSet);
						if (onUpdate != null)
						{
							onUpdate(posAvailabilityChangedEvent);
						}
					}
					else
					{
						Insert(posAvailabilityChangedEvent, resultSet);
					}
				}
				// Deletes run after every update and insert; ids with no row are skipped.
				foreach (var idToDelete in idsToDelete)
				{
					if (resultSet.Seek(DbSeekOptions.FirstEqual, idToDelete))
					{
						resultSet.Read();
						resultSet.Delete();
					}
				}
			}
		}
	}
}
