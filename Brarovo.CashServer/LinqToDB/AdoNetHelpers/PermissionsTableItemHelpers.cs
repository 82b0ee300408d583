/*
 * Maps rows of the Permissions table to PermissionsTableItem objects and writes them back through
 * plain ADO.NET commands. Read relies on column ordinals held in a static cache, and only
 * EnsureColumnIndices fills that cache, so ReadAll calls it on its reader before reading any row.
 * ReadAll prepares and runs its own SELECT on a given or newly created command. Insert and Update
 * take the caller's command, overwrite its text and parameters, and leave any transaction to the
 * caller.
 */
#nullable disable
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;
using Brarovo.Data;
using System;
using System.Collections.Generic;
using System.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class PermissionsTableItemHelpers
	{
		public const string TableName = "Permissions";
		public const string PkIndexName = "PK_Permissions";

		#region Column indices caching

		/// <summary>
		/// Set once, from the first reader passed to EnsureColumnIndices, and never refreshed.
		/// Every later reader must return the three columns at the same ordinals as that first one.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;		

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				// Reads the field once, so the null check and the returned value refer to the same
				// instance.
				var localColumnIndices = columnIndices;
				if (localColumnIndices is null)
					throw new InvalidOperationException("Column indices for PermissionsTableItem haven't been initialized yet.");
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
			public readonly int PermissionOwnerId;
			public readonly int Permission;
			public readonly int PermissionState;

			public ColumnIndicesContainer(IDataRecord record)
			{
				PermissionOwnerId = record.GetOrdinal("PermissionOwnerId");
				Permission = record.GetOrdinal("Permission");
				PermissionState = record.GetOrdinal("PermissionState");
			}
		}

		#endregion

		#region Single item read

		public static PermissionsTableItem Read(IDataRecord record)
		{
			if (record is null)
				throw new ArgumentNullException(nameof(record));
			// PermissionState is stored as an integer and cast straight to the enum, so a stored
			// number with no matching member still produces a value rather than an error.
			return new PermissionsTableItem
			{
				PermissionOwnerId = record.GetGuid(ColumnIndices.PermissionOwnerId),
				Permission = record.GetString(ColumnIndices.Permission),
				PermissionState = (PermissionState)record.GetInt32(ColumnIndices.PermissionState)
			};
		}
		#endregion

		#region All items read

		public static IReadOnlyList<PermissionsTableItem> ReadAll(IDbConnection connection)
		{
			if (connection is null)
				throw new ArgumentNullException(nameof(connection));
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<PermissionsTableItem> ReadAll(IDbCommand command)
		{
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			// Clears any transaction left on a reused command, so the read always runs without
			// one.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [Permissions]";
			var result = new List<PermissionsTableItem>();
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

		#region Insert

		/// <summary>
		/// The owner id is taken from the separate permissionOwnerId argument. The item's own
		/// PermissionOwnerId is not written.
		/// </summary>
		public static int Insert(PermissionsTableItem permissionsTableItem, Guid permissionOwnerId, IDbCommand command)
		{
			if (permissionsTableItem is null)
				throw new ArgumentNullException(nameof(permissionsTableItem));
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			command.CommandText = "INSERT INTO [Permissions] ([PermissionOwnerId], [Permission], [PermissionState]) VALUES (@PermissionOwnerId, @Permission, @PermissionState)";
			command.Parameters.Clear();
			command.AddParameter("PermissionOwnerId", permissionOwnerId);
			command.AddParameter("Permission", permissionsTableItem.Permission);
			command.AddParameter("PermissionState", (int)permissionsTableItem.PermissionState);
			return command.ExecuteNonQueryChecked();
		}
		#endregion
		
		#region Update

		public static int Update(PermissionsTableItem permissionsTableItem, IDbCommand command)
		{
			if (permissionsTableItem is null)
				throw new ArgumentNullException(nameof(permissionsTableItem));
			if (command is null)
				throw new ArgumentNullException(nameof(command));
			// Permission appears in both SET and WHERE with the same value. In effect, only
			// PermissionState changes for the row matching the owner and permission name.
			command.CommandText = "UPDATE [Permissions] SET [Permission]=@Permission, [PermissionState]=@PermissionState WHERE [PermissionOwnerId]=@PermissionOwnerId AND [Permission]=@Permission";
			command.Parameters.Clear();			
			command.AddParameter("Permission", permissionsTableItem.Permission);
			command.AddParameter("PermissionState", (int)permissionsTableItem.PermissionState);
			command.AddParameter("PermissionOwnerId", permissionsTableItem.PermissionOwnerId);
			return command.ExecuteNonQueryChecked();
		}
		#endregion
	}
}
