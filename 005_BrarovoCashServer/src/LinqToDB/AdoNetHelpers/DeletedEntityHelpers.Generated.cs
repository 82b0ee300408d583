/*
 * Reads and writes DeletedEntity rows of the DeletedEntities table through plain ADO.NET, with a
 * second set of overloads for SQL Server Compact that works on the table directly through its
 * primary-key index instead of SQL text. Each generic entry point first checks whether its
 * connection, command or transaction is the SqlCe type and, if so, hands off to that overload.
 * Both paths read columns through one static ordinal cache. EnsureColumnIndices fills it from the
 * first result set opened, and Read and the SqlCe writers rely on it, so each reader is passed to
 * EnsureColumnIndices before any row is read or written.
 */
using Brarovo.CashServer.Data.Entities.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class DeletedEntityHelpers
	{
		public const String TableName = "DeletedEntities";
		public const String PkIndexName = "PK_DeletedEntities";

		/// <summary>
		/// Holds column ordinals looked up by name once, so per-row reads and writes use positions
		/// instead of names; GetOrdinal throws if a column is missing.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly Int32 Id;
			public readonly Int32 Type;
			public readonly Int32 Revision;
			public readonly Int32 Date;

			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
				Type = record.GetOrdinal("Type");
				Revision = record.GetOrdinal("Revision");
				Date = record.GetOrdinal("Date");
			}
		}

		/// <summary>
		/// Filled once and never reset, so every later result set is assumed to have the same
		/// column positions as the first one.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				// Stops Read and the SqlCe writers from running before any result set has gone
				// through EnsureColumnIndices.
				if (columnIndices == null)
				{
                    throw new InvalidOperationException("Column indices for DeletedEntity haven't been initialized yet.");
				}

				return columnIndices;
			}
		}

		internal static void EnsureColumnIndices(IDataRecord record)
		{
			// Later calls keep the first ordinals, even if the record passed has a different
			// column order.
			if (columnIndices != null)
				return;

			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Converts the row the record is currently on, so the caller must already have advanced it
		/// onto a row.
		/// </summary>
		public static DeletedEntity Read(IDataRecord record)
		{
			if (record == null) throw new ArgumentNullException("record");

			return new DeletedEntity
			{
				Id = record.GetGuid(ColumnIndices.Id),
				Type = record.GetString(ColumnIndices.Type),
				Revision = record.GetInt32(ColumnIndices.Revision),
				Date = record.GetDateTime(ColumnIndices.Date),
			};
		}

		public static IReadOnlyList<DeletedEntity> ReadAll(IDbConnection connection)
		{
			if (connection == null) throw new ArgumentNullException("connection");

			using (var command = connection.CreateCommand())
			{
				// Disposing the command here is fine because ReadAll builds the full list before
				// returning.
				return ReadAll(command);
			}
			
		}

		public static IReadOnlyList<DeletedEntity> ReadAll(IDbCommand command)
		{
			// A SqlCeCommand takes the TableDirect path; a null command fails the cast and reaches
			// the null check below.
			var ceCommand = command as SqlCeCommand;

			if (ceCommand != null)
				return ReadAll(ceCommand);

			if (command == null) throw new ArgumentNullException("command");

			// Detaches any transaction the command carried before the query runs.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [DeletedEntities]";

			var list = new List<DeletedEntity>();

			using (var resultSet = command.ExecuteReader())
			{
				EnsureColumnIndices(resultSet);

				while (resultSet.Read())
				{
					list.Add(Read(resultSet));
				}
			}

			return list;
		}

		public static DeletedEntity ReadOrDefault(IDbConnection connection, Guid id)
		{
			if (connection == null) throw new ArgumentNullException("connection");

			var ceConnection = connection as SqlCeConnection;

			// For SQL Server Compact, the row is found by seeking the primary-key index instead of
			// running the SELECT below.
			if (ceConnection != null)
				return ReadOrDefault(ceConnection, id);

			using (var command = connection.CreateCommand())
			{
				command.CommandText = "SELECT * FROM [DeletedEntities] WHERE [Id]=@Id";
				command.AddParameter("Id", id);

				command.Transaction = null;

				using (var resultSet = command.ExecuteReader())
				{
					EnsureColumnIndices(resultSet);

					// Only the first row is read, since Id is the key; no row yields null.
					if (resultSet.Read())
					{
						return Read(resultSet);
					}

					return null;
				}
			}
		}

		public static DeletedEntity ReadOrDefault(IDbCommand command, Guid id)
		{
			if (command == null) throw new ArgumentNullException("command");

			command.CommandText = "SELECT * FROM [DeletedEntities] WHERE [Id]=@Id";
			// Clears parameters left by an earlier use of the same command so @Id is not added
			// twice.
			command.Parameters.Clear();
			command.AddParameter("Id", id);

			command.Transaction = null;

			using (var resultSet = command.ExecuteReader())
			{
				EnsureColumnIndices(resultSet);

				if (resultSet.Read())
				{
					return Read(resultSet);
				}

				return null;
			}
		}

		/// <summary>
		/// Returns the affected-row count from ExecuteNonQueryChecked.
		/// </summary>
		public static Int32 Insert(DeletedEntity deletedEntity, IDbCommand command)
		{
			if (deletedEntity == null) throw new ArgumentNullException("deletedEntity");
			if (command == null) throw new ArgumentNullException("command");

            command.CommandText = "INSERT INTO [DeletedEntities] ([Id], [Type], [Revision], [Date]) VALUES (@Id, @Type, @Revision, @Date)";
            command.Parameters.Clear();
            
            command.AddParameter("Id", deletedEntity.Id);
            command.AddParameter("Type", deletedEntity.Type);
            command.AddParameter("Revision", deletedEntity.Revision);
            command.AddParameter("Date", deletedEntity.Date);

            return command.ExecuteNonQueryChecked();
		}

		public static Int32 Update(DeletedEntity deletedEntity, IDbCommand command)
		{
			if (deletedEntity == null) throw new ArgumentNullException("deletedEntity");
			if (command == null) throw new ArgumentNullException("command");
			
			// Id only selects the row and the other three columns are overwritten; an Id with no
			// row gives a count of 0, which UpdateOrInsertAndDelete uses to choose Insert.
			command.CommandText = "UPDATE [DeletedEntities] SET [Type]=@Type, [Revision]=@Revision, [Date]=@Date WHERE [Id]=@Id";
			command.Parameters.Clear();
			
			command.AddParameter("Id", deletedEntity.Id);
			command.AddParameter("Type", deletedEntity.Type);
			command.AddParameter("Revision", deletedEntity.Revision);
			command.AddParameter("Date", deletedEntity.Date);

			return command.ExecuteNonQueryChecked();
		}

		public static void UpdateOrInsert(DeletedEntity deletedEntity, IDbTransaction transaction)
		{
			if (deletedEntity == null) throw new ArgumentNullException("deletedEntity");

			UpdateOrInsert(new[] { deletedEntity }, transaction);
		}

		public static void UpdateOrInsert(IReadOnlyCollection<DeletedEntity> deletedEntities, IDbTransaction transaction)
		{
			// An empty delete list means only the upserts run.
			UpdateOrInsertAndDelete(deletedEntities, Array.Empty<Guid>(), transaction);
		}

		public static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<DeletedEntity> deletedEntities,
			IReadOnlyCollection<Guid> idsToDelete,
			IDbTransaction transaction,
			Action<DeletedEntity> onUpdate = null)
		{
			// Dispatch happens before the null checks; the SqlCe overload repeats them.
			var ceTransaction = transaction as SqlCeTransaction;

			if (ceTransaction != null)
			{
				UpdateOrInsertAndDelete(deletedEntities, idsToDelete, ceTransaction, onUpdate);
				return;
			}
			
			if (deletedEntities == null) throw new ArgumentNullException("deletedEntities");
			if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
			if (transaction == null) throw new ArgumentNullException("transaction");
            
            // One command serves every statement; each helper replaces its text and clears its
            // parameters.
            using (var command = transaction.Connection.CreateCommand())
			{
				command.Transaction = transaction;

				foreach (var deletedEntity in deletedEntities)
				{
					// An entity whose Id exists updates 1 row and is passed to onUpdate; one with
					// a new Id updates 0 rows and is inserted, so onUpdate never sees inserts.
					if (Update(deletedEntity, command) == 1)
					{
                        onUpdate?.Invoke(deletedEntity);
					}
                    else
                    {
						Insert(deletedEntity, command);
                    }
                }

				// Deletes run after all upserts, so an Id present in both lists ends up removed.
				foreach (var id in idsToDelete)
				{
					command.CommandText = "DELETE FROM [DeletedEntities] WHERE [Id]=@Id";
					command.Parameters.Clear();

					command.AddParameter("Id", id);

					command.ExecuteNonQueryChecked();
				}
			}
		}

		public static IReadOnlyList<DeletedEntity> ReadAll(SqlCeCommand command)
		{
			if (command == null) throw new ArgumentNullException("command");

			command.Transaction = null;
			// TableDirect with the table name as text opens the whole table without any SQL.
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var list = new List<DeletedEntity>();

			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);

				while (resultSet.Read())
				{
					list.Add(Read(resultSet));
				}
			}

			return list;
		}

		public static DeletedEntity ReadOrDefault(SqlCeConnection connection, Guid id)
		{
			if (connection == null) throw new ArgumentNullException("connection");
			
			// Opening the table on its primary-key index is what lets Seek find the row by Id.
			using (var command = new SqlCeCommand(TableName, connection)
			{
				CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null,
            })

            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                // Seek only positions the cursor; the Read below must follow before values can be
                // taken.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    return null;

                resultSet.Read();

                return Read(resultSet);
            }
		}

		public static void Insert(DeletedEntity deletedEntity, SqlCeResultSet resultSet)
		{
			if (deletedEntity == null) throw new ArgumentNullException("deletedEntity");
			if (resultSet == null) throw new ArgumentNullException("resultSet");
			
			// CreateRecord gives an empty record shaped like the table, filled through the cached
			// ordinals.
			var record = resultSet.CreateRecord();

			record.SetGuid(ColumnIndices.Id, deletedEntity.Id);
			record.SetString(ColumnIndices.Type, deletedEntity.Type);
			record.SetInt32(ColumnIndices.Revision, deletedEntity.Revision);
			record.SetDateTime(ColumnIndices.Date, deletedEntity.Date);

			resultSet.InsertChecked(record);
		}

		public static void Update(DeletedEntity deletedEntity, SqlCeResultSet record)
		{
			if (deletedEntity == null) throw new ArgumentNullException("deletedEntity");
			if (record == null) throw new ArgumentNullException("record");
			
			// The caller has just positioned the cursor with Seek, and Read moves onto that row so
			// the setters change it; Id stays as is because it is the seek key.
			record.Read();

			record.SetString(ColumnIndices.Type, deletedEntity.Type);
			record.SetInt32(ColumnIndices.Revision, deletedEntity.Revision);
			record.SetDateTime(ColumnIndices.Date, deletedEntity.Date);

			record.UpdateChecked();
		}

		public static void UpdateOrInsert(DeletedEntity deletedEntity, SqlCeTransaction transaction)
		{
			if (deletedEntity == null) throw new ArgumentNullException("deletedEntity");

			UpdateOrInsert(new[] { deletedEntity }, transaction);
		}

		public static void UpdateOrInsert(IReadOnlyCollection<DeletedEntity> deletedEntities, SqlCeTransaction transaction)
		{
			UpdateOrInsertAndDelete(deletedEntities, Array.Empty<Guid>(), transaction);
		}

		public static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<DeletedEntity> deletedEntities,
			IReadOnlyCollection<Guid> idsToDelete,
			SqlCeTransaction transaction,
			Action<DeletedEntity> onUpdate = null)
		{
			if (deletedEntities == null) throw new ArgumentNullException("deletedEntities");
			if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
			if (transaction == null) throw new ArgumentNullException("transaction");
			
			// The command joins the caller's transaction, and Updatable lets this one result set
			// take inserts, updates and deletes.
			using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
			{
				CommandType = CommandType.TableDirect,
				IndexName = PkIndexName,
			})
			
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
			{
				EnsureColumnIndices(resultSet);

				foreach (var entity in deletedEntities)
				{
					// Seek on the primary-key index decides update versus insert; onUpdate fires
					// only after an existing row was changed.
					if (resultSet.Seek(DbSeekOptions.FirstEqual, entity.Id))
					{
						Update(entity, resultSet);

						onUpdate?.Invoke(entity);
					}
					else
                    {
                        Insert(entity, resultSet);
                    }
                }

				foreach (var id in idsToDelete)
				{
					// An id with no row is skipped without error, whereas the generic path issues
					// a DELETE for every id.
					if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
					{
						resultSet.Read();

						resultSet.Delete();
					}
				}
			}
		}
	}
}
