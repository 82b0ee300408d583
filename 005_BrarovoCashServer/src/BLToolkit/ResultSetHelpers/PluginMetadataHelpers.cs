/*
 * Maps rows of the Plugins table to plugin metadata objects and back through SQL Server Compact
 * TableDirect result sets, so no SQL text is built. Column ordinals are looked up once, from the
 * first result set these helpers open, and cached in a static field that Read, Insert and Update
 * all index by. ReadAll, ReadOrDefault and UpdateOrInsertAndDelete fill that cache before touching
 * columns. Calling Read, Insert or Update first throws InvalidOperationException. Reads run with
 * no transaction. Writes run inside the caller's transaction on one updatable result set that
 * seeks rows by Name through the primary key index.
 */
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
	internal static class PluginMetadataHelpers
	{
		/// <summary>
		/// The name of the table whose entities this class describes.
		/// </summary>
		public const string TableName = "Plugins";

		/// <summary>
		/// The name of the primary key index of the table <see cref="TableName"/>.
		/// 
		/// It is used by methods reading existing rows based on their primary key
		/// (<see cref="ReadOrDefault(SqlCeConnection, string)"/> and <see cref="UpdateOrInsert(IReadOnlyCollection{Brarovo.CashServer.Plugins.PluginMetadata}, SqlCeTransaction)"/>).
		/// </summary>
		public const string PkIndexName = "PK_Plugins";

		/// <summary>
		/// Holds the ordinal of every column, resolved by name from a result set, so per-row code
		/// indexes by number. GetOrdinal fails if any of the eight names is absent from the result
		/// set.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Name;
			public readonly int FileName;
			public readonly int TypeName;
			public readonly int ApiVersion;
			public readonly int ModuleId;
			public readonly int IsSingleInstance;
			public readonly int RestartOnCrash;
			public readonly int LastWrite;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				Name = resultSet.GetOrdinal("Name");
				FileName = resultSet.GetOrdinal("FileName");
				TypeName = resultSet.GetOrdinal("TypeName");
				ApiVersion = resultSet.GetOrdinal("ApiVersion");
				ModuleId = resultSet.GetOrdinal("ModuleId");
				IsSingleInstance = resultSet.GetOrdinal("IsSingleInstance");
				RestartOnCrash = resultSet.GetOrdinal("RestartOnCrash");
				LastWrite = resultSet.GetOrdinal("LastWrite");
			}
		}

		/// <summary>
		/// Shared by every method and every call. Once set it is never replaced, so all later
		/// result sets are assumed to have the same column layout.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				// Null means none of the entry points has opened a result set yet.
				if (columnIndices == null)
				{
					throw new InvalidOperationException("Column indices for PluginMetadata haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// The first caller wins, and later calls return at once whatever result set they pass.
		/// Each entry point calls this right after ExecuteResultSet and before the first Read, Seek
		/// or write.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
			{
				return;
			}
			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		/// <summary>
		/// The record must already be positioned on a row. Only ModuleId and RestartOnCrash are
		/// checked for DBNull and mapped to null; the other six columns are read directly and are
		/// expected to hold values.
		/// </summary>
		public static Brarovo.CashServer.Plugins.PluginMetadata Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}
			return new Brarovo.CashServer.Plugins.PluginMetadata
			{
				Name = record.GetString(ColumnIndices.Name),
				FileName = record.GetString(ColumnIndices.FileName),
				TypeName = record.GetString(ColumnIndices.TypeName),
				ApiVersion = record.GetString(ColumnIndices.ApiVersion),
				ModuleId = record.IsDBNull(ColumnIndices.ModuleId) ? default(int?) : record.GetInt32(ColumnIndices.ModuleId),
				IsSingleInstance = record.GetBoolean(ColumnIndices.IsSingleInstance),
				RestartOnCrash = record.IsDBNull(ColumnIndices.RestartOnCrash) ? default(bool?) : record.GetBoolean(ColumnIndices.RestartOnCrash),
				LastWrite = record.GetInt64(ColumnIndices.LastWrite),
			};
		}

		/// <remarks>
		/// You are supposed to dispose off the <paramref name="connection"/> yourself.
		/// </remarks>
		public static IReadOnlyList<Brarovo.CashServer.Plugins.PluginMetadata> ReadAll(SqlCeConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			using (var command = connection.CreateCommand())
			{
				// Only the command created here is disposed; the connection stays open and belongs
				// to the caller.
				return ReadAll(command);
			}
		}

		/// <remarks>
		/// The <see cref="SqlCeCommand.Transaction"/> of the <paramref name="command"/> is reset to none.
		/// You are supposed to dispose off the <paramref name="command"/> yourself.
		/// </remarks>
		public static IReadOnlyList<Brarovo.CashServer.Plugins.PluginMetadata> ReadAll(SqlCeCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// Clearing the transaction makes the read run outside any transaction the command
			// carried. With TableDirect the table name itself is the command text.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;
			var result = new List<Brarovo.CashServer.Plugins.PluginMetadata>();
			// ResultSetOptions.None opens a read-only result set. Rows come in the order the table
			// yields them, since no index is named.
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
		public static Brarovo.CashServer.Plugins.PluginMetadata ReadOrDefault(SqlCeConnection connection, string name)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			// Naming the primary key index is what makes the Seek on Name possible.
			using (var command = new SqlCeCommand(TableName, connection)
			{
				CommandType = CommandType.TableDirect,
				IndexName = PkIndexName,
				Transaction = null,
			})
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				// Seek only positions the cursor and reports whether a key matched. For a name
				// that is not stored, it returns false and the method returns null.
				if (!resultSet.Seek(DbSeekOptions.FirstEqual, name))
				{
					return null;
				}
				// Read moves onto the row that Seek found, so that Read(resultSet) maps the
				// matched row rather than the cursor position before it.
				resultSet.Read();
				return Read(resultSet);
			}
		}

		public static void Insert(Brarovo.CashServer.Plugins.PluginMetadata pluginMetadata, SqlCeResultSet resultSet)
		{
			if (pluginMetadata == null)
			{
				throw new ArgumentNullException("pluginMetadata");
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException("resultSet");
			}
			// CreateRecord yields an empty record with this result set's column layout. A null
			// ModuleId or RestartOnCrash is written with SetDefault, which stores the column's
			// default value.
			var record = resultSet.CreateRecord();
			record.SetString(ColumnIndices.Name, pluginMetadata.Name);
			record.SetString(ColumnIndices.FileName, pluginMetadata.FileName);
			record.SetString(ColumnIndices.TypeName, pluginMetadata.TypeName);
			record.SetString(ColumnIndices.ApiVersion, pluginMetadata.ApiVersion);
			if (pluginMetadata.ModuleId != null)
			{
				record.SetInt32(ColumnIndices.ModuleId, pluginMetadata.ModuleId.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ModuleId);
			}
			record.SetBoolean(ColumnIndices.IsSingleInstance, pluginMetadata.IsSingleInstance);
			if (pluginMetadata.RestartOnCrash != null)
			{
				record.SetBoolean(ColumnIndices.RestartOnCrash, pluginMetadata.RestartOnCrash.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.RestartOnCrash);
			}
			record.SetInt64(ColumnIndices.LastWrite, pluginMetadata.LastWrite);
			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// Expects the result set to have just been positioned by a successful Seek. Name is not
		/// written because it is the key that located the row.
		/// </summary>
		public static void Update(Brarovo.CashServer.Plugins.PluginMetadata pluginMetadata, SqlCeResultSet record)
		{
			if (pluginMetadata == null)
			{
				throw new ArgumentNullException("pluginMetadata");
			}
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			// Makes the sought row current; without it the setters would not target the matched
			// row.
			record.Read();
			
			record.SetString(ColumnIndices.FileName, pluginMetadata.FileName);
			record.SetString(ColumnIndices.TypeName, pluginMetadata.TypeName);
			record.SetString(ColumnIndices.ApiVersion, pluginMetadata.ApiVersion);
			if (pluginMetadata.ModuleId != null)
			{
				record.SetInt32(ColumnIndices.ModuleId, pluginMetadata.ModuleId.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ModuleId);
			}
			record.SetBoolean(ColumnIndices.IsSingleInstance, pluginMetadata.IsSingleInstance);
			if (pluginMetadata.RestartOnCrash != null)
			{
				record.SetBoolean(ColumnIndices.RestartOnCrash, pluginMetadata.RestartOnCrash.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.RestartOnCrash);
			}
			record.SetInt64(ColumnIndices.LastWrite, pluginMetadata.LastWrite);
			// Writes the changed values of the current row back through the result set.
			record.UpdateChecked();
		}

		/// <remarks>
		/// Index used: <see cref="PkIndexName"/> and result set options <see cref="ResultSetOptions.Updatable"/> because of the seek.
		/// </remarks>
		public static void UpdateOrInsert(Brarovo.CashServer.Plugins.PluginMetadata pluginMetadata, SqlCeTransaction transaction)
		{
			if (pluginMetadata == null)
			{
				throw new ArgumentNullException("pluginMetadata");
			}
			// Wraps the single item in a one-element array so the batch path does all the work.
			UpdateOrInsert(new[]{pluginMetadata}, transaction);
		}

		/// <remarks>
		/// Index used: <see cref="PkIndexName"/> and result set options <see cref="ResultSetOptions.Updatable"/> because of the iteration and seek.
		/// </remarks>
		public static void UpdateOrInsert(IReadOnlyCollection<Brarovo.CashServer.Plugins.PluginMetadata> pluginMetadatas, SqlCeTransaction transaction)
		{
			// An empty delete list turns the batch method into a pure update-or-insert.
			UpdateOrInsertAndDelete(pluginMetadatas, new string[0], transaction);
		}

		/// <remarks>
		/// Index used: <see cref="PkIndexName"/> and result set options <see cref="ResultSetOptions.Updatable"/> because of the iteration and seek.
		///
		/// <paramref name="onUpdate"/> is invoked after each existing row has been updated.
		/// </remarks>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<Brarovo.CashServer.Plugins.PluginMetadata> pluginMetadatas, IReadOnlyCollection<string> idsToDelete, SqlCeTransaction transaction, Action<Brarovo.CashServer.Plugins.PluginMetadata> onUpdate = null)
		{
			if (pluginMetadatas == null)
			{
				throw new ArgumentNullException("pluginMetadatas");
			}
			if (idsToDelete == null)
			{
				throw new ArgumentNullException("idsToDelete");
			}
			if (transaction == null)
			{
				throw new ArgumentNullException("transaction");
			}
			// The command must share the transaction's connection. The cast assumes it is a
			// SqlCeConnection.
			using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
			{
				CommandType = CommandType.TableDirect,
				IndexName = PkIndexName,
			})
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
			{
				EnsureColumnIndices(resultSet);
				foreach (var pluginMetadata in pluginMetadatas)
				{
					// Each item is looked up by Name. For example, if A is stored and B is not, A
					// is updated and onUpdate(A) runs, while B is inserted. onUpdate is never
					// called for inserts.
					if (resultSet.Seek(DbSeekOptions.FirstEqual, pluginMetadata.Name))
					{
						Update(pluginMetadata, resultSet);
						if (onUpdate != null)
						{
							onUpdate(pluginMetadata);
						}
					}
					else
					{
						Insert(pluginMetadata, resultSet);
					}
				}
				// Deletes run only after all upserts. So a name that appears both among the items
				// and in idsToDelete ends up deleted, and ids with no stored row are skipped
				// silently.
				foreach (var idToDelete in idsToDelete)
				{
					if (resultSet.Seek(DbSeekOptions.FirstEqual, idToDelete))
					{
						// As in Update, Read makes the sought row current so that Delete removes
						// it.
						resultSet.Read();
						resultSet.Delete();
					}
				}
			}
		}
	}
}
