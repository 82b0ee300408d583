/*
 * Maps rows of the GroupModifiers SQL Server Compact table to GroupModifiersTableItem objects and
 * writes them back. Column ordinals are looked up once, by name, from the first result set seen,
 * and cached in a static field that every read and write shares. ReadAll fills that cache; Read,
 * Insert, Update and UpdateOrInsert throw until it is filled. UpdateOrInsert syncs one product's
 * stored rows with a list of items: it walks the product's existing rows and updates them in list
 * order, deletes surplus rows, then inserts leftover items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using JetBrains.Annotations;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	static class GroupModifiersTableItemHelpers
	{
		public const string TableName = "GroupModifiers";
		public const string PkIndexName = "PK_GroupModifiers";

		/// <summary>
		/// Stays null until EnsureColumnIndices runs, then is reused for every later result set.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException("Column indices for GroupModifiersTableItem haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call builds the cache, so a later result set with a different column
		/// order would still be read with the first ordinals.
		/// </summary>
		internal static void EnsureColumnIndices([NotNull] IDataRecord resultSet)
		{
			if (columnIndices != null)
			{
				return;
			}
			
			columnIndices = new ColumnIndicesContainer(resultSet);
		}
		
		/// <summary>
		/// The record must already be positioned on a row.
		/// </summary>
		public static GroupModifiersTableItem Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}

			var groupModifiersTableItem = new GroupModifiersTableItem
			{
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				ProductGroupId = record.GetGuid(ColumnIndices.ProductGroupId),
				MinimumAmount = record.GetInt32(ColumnIndices.MinimumAmount),
				MaximumAmount = record.GetInt32(ColumnIndices.MaximumAmount),
				FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
				Rank = record.GetInt32(ColumnIndices.Rank),
				IsSplittable = record.GetBoolean(ColumnIndices.IsSplittable)
			};

			return groupModifiersTableItem;
		}

		[NotNull, ItemNotNull]
		public static IReadOnlyList<GroupModifiersTableItem> ReadAll([NotNull] SqlCeConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			// The command is disposed only after the inner ReadAll has copied every row into its
			// list.
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		[NotNull, ItemNotNull]
		public static IReadOnlyList<GroupModifiersTableItem> ReadAll([NotNull] SqlCeCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// TableDirect opens the whole table by name with no SQL text. Clearing Transaction
			// means the read runs outside any transaction left on a reused command.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var returnValue = new List<GroupModifiersTableItem>();
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				// Fills the ordinal cache that Read relies on.
				EnsureColumnIndices(resultSet);

				while (resultSet.Read())
				{
					returnValue.Add(Read(resultSet));
				}
			}
			return returnValue;
		}

		/// <summary>
		/// The new row's ProductId comes from productId, not from the item's own ProductId.
		/// </summary>
		public static void Insert(
         	[NotNull] GroupModifiersTableItem groupModifiersTableItem,
         	Guid productId,
			[NotNull] SqlCeResultSet resultSet)
		{
			if (groupModifiersTableItem == null)
			{
				throw new ArgumentNullException(nameof(groupModifiersTableItem));
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException(nameof(resultSet));
			}

			// CreateRecord builds a detached record, and InsertChecked adds it to the result set's
			// table.
			var record = resultSet.CreateRecord();
			record.SetGuid(ColumnIndices.ProductId, productId);
            record.SetGuid(ColumnIndices.ProductGroupId, groupModifiersTableItem.ProductGroupId);
			record.SetInt32(ColumnIndices.MinimumAmount, groupModifiersTableItem.MinimumAmount);
            record.SetInt32(ColumnIndices.MaximumAmount, groupModifiersTableItem.MaximumAmount);
            record.SetInt32(ColumnIndices.FreeOfChargeAmount, groupModifiersTableItem.FreeOfChargeAmount);
            record.SetInt32(ColumnIndices.Rank, groupModifiersTableItem.Rank);
            record.SetBoolean(ColumnIndices.IsSplittable, groupModifiersTableItem.IsSplittable);
			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// Overwrites the row the result set is positioned on. ProductId is left unchanged, so the
		/// row stays under the same product.
		/// </summary>
		public static void Update(
         	[NotNull] GroupModifiersTableItem groupModifiersTableItem,
			[NotNull] SqlCeResultSet record)
		{
			if (groupModifiersTableItem == null)
			{
				throw new ArgumentNullException(nameof(groupModifiersTableItem));
			}
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}

            record.SetGuid(ColumnIndices.ProductGroupId, groupModifiersTableItem.ProductGroupId);
			record.SetInt32(ColumnIndices.MinimumAmount, groupModifiersTableItem.MinimumAmount);
            record.SetInt32(ColumnIndices.MaximumAmount, groupModifiersTableItem.MaximumAmount);
            record.SetInt32(ColumnIndices.FreeOfChargeAmount, groupModifiersTableItem.FreeOfChargeAmount);
            record.SetInt32(ColumnIndices.Rank, groupModifiersTableItem.Rank);
            record.SetBoolean(ColumnIndices.IsSplittable, groupModifiersTableItem.IsSplittable);
			record.UpdateChecked();
		}
		
		/// <summary>
		/// Items are matched to stored rows by position, not by key. Example: with three stored
		/// rows and two items, rows one and two are updated and row three is deleted. With one
		/// stored row and three items, one row is updated and two are inserted.
		/// </summary>
		public static void UpdateOrInsert(
			[NotNull] IReadOnlyList<GroupModifiersTableItem> groupModifiersTableItems,
         	Guid productId,
			[NotNull] SqlCeResultSet resultSet)
		{
			if (groupModifiersTableItems == null)
			{
				throw new ArgumentNullException(nameof(groupModifiersTableItems));
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException(nameof(resultSet));
			}

			var i = 0;
			// Seek needs the result set opened on an index whose leading key is ProductId.
			// FirstEqual positions on the first row with that id, so the product's rows follow one
			// after another.
			if (resultSet.Seek(DbSeekOptions.FirstEqual, productId))
			{
				while (resultSet.Read())
				{
					// In index order the rows are grouped by ProductId, so the first differing id
					// ends this product's rows.
					if (resultSet.GetGuid(ColumnIndices.ProductId) != productId)
					{
						break;
					}
					// Every item has already been used, so any further row for this product is
					// surplus.
					if (i == groupModifiersTableItems.Count)
					{
						resultSet.Delete();
					}
					else
					{
						Update(groupModifiersTableItems[i], resultSet);
						i++;
					}
					
				}
			}
			// Starts after the last updated item. When Seek finds nothing, i is 0 and every item
			// is inserted.
			for (int j = i; j < groupModifiersTableItems.Count; j++)
			{
				Insert(groupModifiersTableItems[j], productId, resultSet);
			}
		}

		/// <summary>
		/// Ordinals are resolved by column name, so the physical column order does not matter.
		/// GetOrdinal throws if a name is missing.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int ProductId;
            public readonly int ProductGroupId;
            public readonly int MinimumAmount;
            public readonly int MaximumAmount;
            public readonly int FreeOfChargeAmount;
            public readonly int Rank;
            public readonly int IsSplittable;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				ProductId = resultSet.GetOrdinal("ProductId");
                ProductGroupId = resultSet.GetOrdinal("ProductGroupId");
                MinimumAmount = resultSet.GetOrdinal("MinimumAmount");
                MaximumAmount = resultSet.GetOrdinal("MaximumAmount");
                FreeOfChargeAmount = resultSet.GetOrdinal("FreeOfChargeAmount");
                Rank = resultSet.GetOrdinal("Rank");
                IsSplittable = resultSet.GetOrdinal("IsSplittable");
			}
		}
	}
}
