/*
 * Reads and writes rows of the Plugins table as PluginMetadata objects, with rows matched by the
 * Name column. Read turns one record into an object using column ordinals that EnsureColumnIndices
 * caches in a static field, and every reading method calls EnsureColumnIndices on its reader
 * before Read. ReadAll and ReadOrDefault query without a transaction. Insert and Update overwrite
 * a caller's command and send null ModuleId and RestartOnCrash values as DBNull.
 * UpdateOrInsertAndDelete combines these inside one transaction: it tries Update for each item,
 * falls back to Insert when no row matched, and then deletes rows by name.
 */
#nullable disable
using Brarovo.CashServer.Plugins;
using System;
using System.Collections.Generic;
using System.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class PluginMetadataHelpers
	{
		public const string TableName = "Plugins";
		public const string PkIndexName = "PK_Plugins";

		#region Column indices caching

		/// <summary>
		/// Filled once from the first reader and reused afterwards. Every later query must yield
		/// the same column order, which holds here because each query selects all columns of the
		/// same table.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;		

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				var localColumnIndices = columnIndices;
				if (localColumnIndices is null)
					throw new InvalidOperationException("Column indices for PluginMetadata haven't been initialized yet.");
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
			public readonly int Name;
			public readonly int FileName;
			public readonly int TypeName;
			public readonly int ApiVersion;
			public readonly int ModuleId;
			public readonly int IsSingleInstance;
			public readonly int RestartOnCrash;
			public readonly int LastWrite;

			public ColumnIndicesContainer(IDataRecord record)
			{
				Name = record.GetOrdinal("Name");
				FileName = record.GetOrdinal("FileName");
				TypeName = record.GetOrdinal("TypeName");
				ApiVersion = record.GetOrdinal("ApiVersion");
				ModuleId = record.GetOrdinal("ModuleId");
				IsSingleInstance = record.GetOrdinal("IsSingleInstance");
				RestartOnCrash = record.GetOrdinal("RestartOnCrash");
				LastWrite = record.GetOrdinal("LastWrite");
			}
		}

		#endregion

		#region Single item read

		public static PluginMetadata Read(IDataRecord record)
		{
			if (record is null)
				throw new ArgumentNullException(nameof(record));
			// Only ModuleId and RestartOnCrash are checked with IsDBNull and mapped to null. The
			// other columns are read with typed getters directly, so a NULL in any of them is not
			// handled here.
			return new PluginMetadata
			{
				Name = record.GetString(ColumnIndices.Name),
				FileName = record.GetString(ColumnIndices.FileName),
				TypeName = record.GetString(ColumnIndices.TypeName),
				ApiVersion = record.GetString(ColumnIndices.ApiVersion),
				ModuleId = (record.IsDBNull(ColumnIndices.ModuleId)) ? null : record.GetInt32(ColumnIndices.ModuleId),
				IsSingleInstance = record.GetBoolean(ColumnIndices.IsSingleInstance),
				RestartOnCrash = (record.IsDBNull(ColumnIndices.RestartOnCrash)) ? null : record.GetBoolean(ColumnIndices.RestartOnCrash),
				LastWrite = record.GetInt64(ColumnIndices.LastWrite)
			};
		}
		#endregion

		#region All items read
		public static IReadOnlyList<PluginMetadata> ReadAll(IDbConnection connection)
		{
			if (connection is null)
				throw new ArgumentNullException(nameof(connection));
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<PluginMetadata> ReadAll(IDbCommand command)
		{
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			// Clears any transaction left on a reused command, so the read always runs without
			// one.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [Plugins]";
			var result = new List<PluginMetadata>();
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

		#region Single item read using PK index [PK_Plugins]
		
		/// <summary>
		/// Returns null when no row has the given name, and otherwise maps only the first row read.
		/// The command is new, so there are no earlier parameters to clear.
		/// </summary>
		public static PluginMetadata ReadOrDefault(IDbConnection connection, string name)
		{
			if (connection is null)
				throw new ArgumentNullException(nameof(connection));
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "SELECT * FROM [Plugins] WHERE [Name]=@Name";
				command.AddParameter("Name", name);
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
		
		public static PluginMetadata ReadOrDefault(IDbCommand command, string name)
		{
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			command.CommandText = "SELECT * FROM [Plugins] WHERE [Name]=@Name";			
			// Removes parameters left from earlier uses of the command, so only Name is bound.
			command.Parameters.Clear();
			command.AddParameter("Name", name);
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

		public static int Insert(PluginMetadata pluginMetadata, IDbCommand command)
		{
			if (pluginMetadata is null)
				throw new ArgumentNullException(nameof(pluginMetadata));
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			command.CommandText = "INSERT INTO [Plugins] ([Name], [FileName], [TypeName], [ApiVersion], [ModuleId], [IsSingleInstance], [RestartOnCrash], [LastWrite]) VALUES (@Name, @FileName, @TypeName, @ApiVersion, @ModuleId, @IsSingleInstance, @RestartOnCrash, @LastWrite)";
			command.Parameters.Clear();
			command.AddParameter("Name", pluginMetadata.Name);
			command.AddParameter("FileName", pluginMetadata.FileName);
			command.AddParameter("TypeName", pluginMetadata.TypeName);
			command.AddParameter("ApiVersion", pluginMetadata.ApiVersion);
			// A null ModuleId is bound as DBNull.Value, which ADO.NET sends as SQL NULL. For
			// example, ModuleId 5 stores 5, while a null ModuleId stores NULL, which Read turns
			// back into null.
			if (pluginMetadata.ModuleId is int ModuleId)
			{
				command.AddParameter("ModuleId", ModuleId);
			}
			else
			{
				command.AddParameter("ModuleId", DBNull.Value);
			}
			command.AddParameter("IsSingleInstance", pluginMetadata.IsSingleInstance);
			// RestartOnCrash follows the same rule: true or false is stored as given, and null
			// becomes DBNull.Value.
			if (pluginMetadata.RestartOnCrash is bool RestartOnCrash)
			{
				command.AddParameter("RestartOnCrash", RestartOnCrash);
			}
			else
			{
				command.AddParameter("RestartOnCrash", DBNull.Value);
			}
			command.AddParameter("LastWrite", pluginMetadata.LastWrite);
			return command.ExecuteNonQueryChecked();
		}
		#endregion
		
		#region Update

		public static int Update(PluginMetadata pluginMetadata, IDbCommand command)
		{
			if (pluginMetadata is null)
				throw new ArgumentNullException(nameof(pluginMetadata));
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			// Name appears only in the WHERE clause, so this cannot rename a plugin. An item whose
			// Name matches no row updates nothing, and the caller sees that through the returned
			// count.
			command.CommandText = "UPDATE [Plugins] SET [FileName]=@FileName, [TypeName]=@TypeName, [ApiVersion]=@ApiVersion, [ModuleId]=@ModuleId, [IsSingleInstance]=@IsSingleInstance, [RestartOnCrash]=@RestartOnCrash, [LastWrite]=@LastWrite WHERE [Name]=@Name";
			command.Parameters.Clear();
			command.AddParameter("Name", pluginMetadata.Name);			
			command.AddParameter("FileName", pluginMetadata.FileName);
			command.AddParameter("TypeName", pluginMetadata.TypeName);
			command.AddParameter("ApiVersion", pluginMetadata.ApiVersion);
			if (pluginMetadata.ModuleId is int ModuleId)
			{
				command.AddParameter("ModuleId", ModuleId);
			}
			else
			{
				command.AddParameter("ModuleId", DBNull.Value);
			}
			command.AddParameter("IsSingleInstance", pluginMetadata.IsSingleInstance);
			if (pluginMetadata.RestartOnCrash is bool RestartOnCrash)
			{
				command.AddParameter("RestartOnCrash", RestartOnCrash);
			}
			else
			{
				command.AddParameter("RestartOnCrash", DBNull.Value);
			}
			command.AddParameter("LastWrite", pluginMetadata.LastWrite);
			return command.ExecuteNonQueryChecked();
		}
		#endregion

		#region UpdateOrInsert

		public static void UpdateOrInsert(PluginMetadata pluginMetadata, IDbTransaction transaction)
		{
			if (pluginMetadata == null)
				throw new ArgumentNullException(nameof(pluginMetadata));
			// Wraps the single item in an array so it goes through the same batch path.
			UpdateOrInsert(new[] { pluginMetadata }, transaction);
		}
		
		public static void UpdateOrInsert(IReadOnlyCollection<PluginMetadata> pluginMetadatas, IDbTransaction transaction)
		{
			// Passes no names to delete, so only the update-or-insert pass runs.
			UpdateOrInsertAndDelete(pluginMetadatas, Array.Empty<string>(), transaction);
		}
		
		/// <summary>
		/// All work runs on transaction.Connection, through one command bound to the transaction,
		/// so every update, insert and delete commits or rolls back with it. onUpdate is called
		/// only for items that matched an existing row, never for inserted ones.
		/// </summary>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<PluginMetadata> pluginMetadatas,
			IReadOnlyCollection<string> idsToDelete,
			IDbTransaction transaction,
			Action<PluginMetadata> onUpdate = null)
		{
			if (pluginMetadatas is null)
				throw new ArgumentNullException(nameof(pluginMetadatas));
			if (idsToDelete is null)
				throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction is null)
				throw new ArgumentNullException(nameof(transaction));
			using (var onUpdateAndInsertCommand = transaction.Connection.CreateCommand())
			{
				onUpdateAndInsertCommand.Transaction = transaction;
				foreach (var pluginMetadata in pluginMetadatas)
				{						
					// A count of 1 means the name already existed. For example, with stored plugin
					// A and new plugin B, A updates one row and triggers onUpdate, while B updates
					// 0 rows and falls through to Insert.
					if (Update(pluginMetadata, onUpdateAndInsertCommand) == 1)
					{
						onUpdate?.Invoke(pluginMetadata);
						continue;
					}

					Insert(pluginMetadata, onUpdateAndInsertCommand);
				}
				// Deletes run after all upserts, so a name present in both collections ends up
				// deleted. The command text is reset on each pass because Update and Insert
				// replaced it.
				foreach (var id in idsToDelete)
				{
					onUpdateAndInsertCommand.CommandText = "DELETE FROM [Plugins] WHERE [Name]=@Name";
					onUpdateAndInsertCommand.Parameters.Clear();
					onUpdateAndInsertCommand.AddParameter("Name", id);
					onUpdateAndInsertCommand.ExecuteNonQueryChecked();
				}
			}
		}
		#endregion
	}
}
