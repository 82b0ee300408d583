/*
 * Maps rows of the GroupModifiers table to and from GroupModifiersTableItem objects through plain
 * ADO.NET commands. ReadAll selects every row, looks up the column ordinals from the first reader
 * it opens, and caches them in a static field that Read uses for every row after. Read throws
 * until that cache has been filled. Insert and Update reuse a command the caller supplies: each
 * replaces the command's text and parameters and then runs it through ExecuteNonQueryChecked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{

	internal static class GroupModifiersTableItemHelpers
	{
		public const string TableName = "GroupModifiers";
		public const string PkIndexName = "PK_GroupModifiers";
		/// <summary>
		/// Stays null until EnsureColumnIndices first runs and is never replaced after that, so
		/// every later reader is assumed to return columns in the same positions.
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
		/// Only the first call builds the container; later calls return at once, even when the
		/// record has a different column layout.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
			{
				return;
			}
			columnIndices = new ColumnIndicesContainer(record);
		}


		/// <summary>
		/// Reads the reader's current row, so the caller must already have advanced it with Read()
		/// and filled the column indices.
		/// </summary>
		public static GroupModifiersTableItem Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			return new GroupModifiersTableItem
			{
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				ProductGroupId = record.GetGuid(ColumnIndices.ProductGroupId),
				MinimumAmount = record.GetInt32(ColumnIndices.MinimumAmount),
				MaximumAmount = record.GetInt32(ColumnIndices.MaximumAmount),
				FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
				Rank = record.GetInt32(ColumnIndices.Rank),
				IsSplittable = record.GetBoolean(ColumnIndices.IsSplittable),
			};
		}

		/// <summary>
		/// The connection is not opened here, so it must already be usable for ExecuteReader. The
		/// command created for the query is disposed once the list has been built.
		/// </summary>
		public static IReadOnlyList<GroupModifiersTableItem> ReadAll(IDbConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			using (var cmd = connection.CreateCommand())
			{
				return ReadAll(cmd);
			}
		}

		public static IReadOnlyList<GroupModifiersTableItem> ReadAll(IDbCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// Clears any transaction left on a reused command, so the SELECT runs without it.
			command.Transaction = null;
			command.CommandText = @"SELECT * FROM [GroupModifiers]";

			var rez = new List<GroupModifiersTableItem>();
			using (var record = command.ExecuteReader())
			{
				// Ordinals come from the reader's schema, so they can be resolved before the first
				// row is read. This also works when the table is empty.
				EnsureColumnIndices(record);
				while (record.Read())
				{
					rez.Add(Read(record));
				}
			}
			return rez;
		}

		/// <summary>
		/// The row takes its ProductId from the productId argument, not from the item, so the
		/// caller decides which product the row belongs to.
		/// </summary>
		public static int Insert(GroupModifiersTableItem groupModifiersTableItem, Guid productId, IDbCommand command)
		{
			if (groupModifiersTableItem == null)
			{
				throw new ArgumentNullException("groupModifiersTableItem");
			}
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			command.CommandText = @"INSERT INTO [GroupModifiers] ([ProductId], [ProductGroupId], [MinimumAmount], [MaximumAmount], [FreeOfChargeAmount], [Rank], [IsSplittable]) VALUES (@ProductId, @ProductGroupId, @MinimumAmount, @MaximumAmount, @FreeOfChargeAmount, @Rank, @IsSplittable)";
			// Parameters left over from earlier use of the shared command are removed so they
			// cannot clash with the new ones.
			command.Parameters.Clear();
			DbCommandExtensions.AddParameter(command, "ProductId", productId);
			DbCommandExtensions.AddParameter(command, "ProductGroupId", groupModifiersTableItem.ProductGroupId);
			DbCommandExtensions.AddParameter(command, "MinimumAmount", groupModifiersTableItem.MinimumAmount);
			DbCommandExtensions.AddParameter(command, "MaximumAmount", groupModifiersTableItem.MaximumAmount);
			DbCommandExtensions.AddParameter(command, "FreeOfChargeAmount", groupModifiersTableItem.FreeOfChargeAmount);
			DbCommandExtensions.AddParameter(command, "Rank", groupModifiersTableItem.Rank);
			DbCommandExtensions.AddParameter(command, "IsSplittable", groupModifiersTableItem.IsSplittable);
			return DbCommandExtensions.ExecuteNonQueryChecked(command);
		}

		public static int Update(GroupModifiersTableItem groupModifiersTableItem, IDbCommand command)
		{
			if (groupModifiersTableItem == null)
			{
				throw new ArgumentNullException("groupModifiersTableItem");
			}
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// Rows are matched on both ProductId and ProductGroupId, so the SET of ProductGroupId
			// writes back the same value. An item therefore cannot be moved to another group
			// through this statement.
			command.CommandText = @"UPDATE [GroupModifiers] SET [ProductGroupId]=@ProductGroupId, [MinimumAmount]=@MinimumAmount, [MaximumAmount]=@MaximumAmount, [FreeOfChargeAmount]=@FreeOfChargeAmount, [Rank]=@Rank, [IsSplittable]=@IsSplittable WHERE [ProductId]=@ProductId AND [ProductGroupId]=@ProductGroupId";
			command.Parameters.Clear();
			DbCommandExtensions.AddParameter(command, "ProductId", groupModifiersTableItem.ProductId);
			DbCommandExtensions.AddParameter(command, "ProductGroupId", groupModifiersTableItem.ProductGroupId);
			DbCommandExtensions.AddParameter(command, "MinimumAmount", groupModifiersTableItem.MinimumAmount);
			DbCommandExtensions.AddParameter(command, "MaximumAmount", groupModifiersTableItem.MaximumAmount);
			DbCommandExtensions.AddParameter(command, "FreeOfChargeAmount", groupModifiersTableItem.FreeOfChargeAmount);
			DbCommandExtensions.AddParameter(command, "Rank", groupModifiersTableItem.Rank);
			DbCommandExtensions.AddParameter(command, "IsSplittable", groupModifiersTableItem.IsSplittable);
			return DbCommandExtensions.ExecuteNonQueryChecked(command);
		}


		/// <summary>
		/// Holds column positions resolved once by name, so Read can use positional getters. For
		/// example, if SELECT * returns ProductId first, the ProductId field holds 0.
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

			public ColumnIndicesContainer(IDataRecord record)
			{
				// GetOrdinal throws when a named column is missing from the result.
				this.ProductId = record.GetOrdinal("ProductId");
				this.ProductGroupId = record.GetOrdinal("ProductGroupId");
				this.MinimumAmount = record.GetOrdinal("MinimumAmount");
				this.MaximumAmount = record.GetOrdinal("MaximumAmount");
				this.FreeOfChargeAmount = record.GetOrdinal("FreeOfChargeAmount");
				this.Rank = record.GetOrdinal("Rank");
				this.IsSplittable = record.GetOrdinal("IsSplittable");
			}
		}
	}

}
