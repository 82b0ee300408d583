/*
 * Maps rows of the Permissions table to PermissionsTableItem objects and writes them back, using
 * the same lazily cached column ordinals. Each owner's rows share one PermissionOwnerId.
 * UpdateOrInsert replaces an owner's whole set by walking the existing rows, overwriting them in
 * list order, deleting leftovers and inserting the remaining items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;
using Brarovo.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	internal static class PermissionsTableItemHelpers
	{
		public const string TableName = "Permissions";

		public const string PkIndexName = "PK_Permissions";

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for PermissionsTableItem haven't been initialized yet.");
				return columnIndices;
			}
		}

		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		/// <summary>
		/// Casts the stored int straight to PermissionState. None of the columns is checked for
		/// DBNull.
		/// </summary>
		public static PermissionsTableItem Read(IDataRecord record)
		{
			if (record == null)
				throw new ArgumentNullException("record");

			return new PermissionsTableItem
				{
					PermissionOwnerId = record.GetGuid(ColumnIndices.PermissionOwnerId),
					Permission = record.GetString(ColumnIndices.Permission),
					PermissionState = (PermissionState)record.GetInt32(ColumnIndices.PermissionState)
				};
		}

		public static IReadOnlyList<PermissionsTableItem> ReadAll(SqlCeConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");

			using (var command = connection.CreateCommand())
			    return ReadAll(command);
		}

		public static IReadOnlyList<PermissionsTableItem> ReadAll(SqlCeCommand command)
		{
			if (command == null)
				throw new ArgumentNullException("command");

			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var result = new List<PermissionsTableItem>();

			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);

				while (resultSet.Read())
					result.Add(Read(resultSet));
			}
			return result;
		}

		/// <summary>
		/// Writes the permissionOwnerId argument, not the item's own PermissionOwnerId property.
		/// </summary>
		public static void Insert(PermissionsTableItem permissionsTableItem, Guid permissionOwnerId, SqlCeResultSet resultSet)
		{
			if (permissionsTableItem == null)
				throw new ArgumentNullException("permissionsTableItem");
			if (resultSet == null)
				throw new ArgumentNullException("resultSet");

			var record = resultSet.CreateRecord();

			record.SetGuid(ColumnIndices.PermissionOwnerId, permissionOwnerId);

			record.SetString(ColumnIndices.Permission, permissionsTableItem.Permission);

			record.SetInt32(ColumnIndices.PermissionState, (int)permissionsTableItem.PermissionState);

			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// Does not call Read, so the caller must have made the row current. The owner column is
		/// left unchanged.
		/// </summary>
		public static void Update(PermissionsTableItem permissionsTableItem, SqlCeResultSet record)
		{
			if (permissionsTableItem == null)
				throw new ArgumentNullException("permissionsTableItem");
			if (record == null)
				throw new ArgumentNullException("record");

			record.SetString(ColumnIndices.Permission, permissionsTableItem.Permission);

			record.SetInt32(ColumnIndices.PermissionState, (int)permissionsTableItem.PermissionState);

			record.UpdateChecked();
		}

		/// <summary>
		/// Needs an updatable resultSet opened on an index led by PermissionOwnerId, so that one
		/// owner's rows are adjacent. Example: an owner with 3 stored rows and 2 items gets rows
		/// 1–2 overwritten and row 3 deleted; with 4 items, 3 rows are overwritten and 1 is
		/// inserted. An empty list deletes all of the owner's rows.
		/// </summary>
		public static void UpdateOrInsert(IReadOnlyList<PermissionsTableItem> permissionsTableItems, Guid permissionOwnerId, SqlCeResultSet resultSet)
		{
			if (permissionsTableItems == null)
				throw new ArgumentNullException("permissionsTableItems");
			if (resultSet == null)
				throw new ArgumentNullException("resultSet");

			var recordCount = 0;

			if (resultSet.Seek(DbSeekOptions.FirstEqual, permissionOwnerId))
				while (resultSet.Read())
				{
					// Seek finds only the first match, so the scan stops at the first row that
					// belongs to another owner.
					if (resultSet.GetGuid(ColumnIndices.PermissionOwnerId) != permissionOwnerId)
						break;

					if (recordCount == permissionsTableItems.Count)
						resultSet.Delete();
					else
					{
						Update(permissionsTableItems[recordCount], resultSet);
						recordCount++;
					}
				}

			// Starts after the rows that were overwritten, so items are inserted only for the
			// positions that had no stored row.
			for (var itemIndex = recordCount; itemIndex < permissionsTableItems.Count; itemIndex++)
				Insert(permissionsTableItems[itemIndex], permissionOwnerId, resultSet);
		}

		private static ColumnIndicesContainer columnIndices;

		internal class ColumnIndicesContainer
		{
			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				PermissionOwnerId = resultSet.GetOrdinal("PermissionOwnerId");
				Permission = resultSet.GetOrdinal("Permission");
				PermissionState = resultSet.GetOrdinal("PermissionState");
			}

			public readonly int PermissionOwnerId;

			public readonly int Permission;

			public readonly int PermissionState;
		}
	}
}
