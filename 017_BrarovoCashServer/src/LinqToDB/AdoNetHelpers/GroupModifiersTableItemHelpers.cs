/*
 * Maps rows of the GroupModifiers table to GroupModifiersTableItem objects over ADO.NET and writes
 * them back with parameterized INSERT and UPDATE statements. Column ordinals are looked up by name
 * once, from the first record passed in, and kept in a static field that every later Read call
 * uses. Read therefore needs EnsureColumnIndices to have run first; ReadAll does this. Insert and
 * Update reuse the caller's command and overwrite its text and parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	internal static class GroupModifiersTableItemHelpers {
		internal const string TableName = "GroupModifiers";
		internal const string PkIndexName = "PK_GroupModifiers";

		/// <summary>
		/// Set by the first EnsureColumnIndices call and never replaced afterwards.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		private static ColumnIndicesContainer ColumnIndices =>
			columnIndices ?? throw new InvalidOperationException("Column indices for GroupModifiersTableItem haven't been initialized yet.");

		/// <summary>
		/// Only the first call builds the container. Later calls keep the cached ordinals whatever
		/// record they receive.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record) {
			if(columnIndices == null) {
				columnIndices = new ColumnIndicesContainer(record);
			}
		}

		/// <summary>
		/// Reads only the current row through the cached ordinals. If EnsureColumnIndices has not
		/// run, ColumnIndices throws InvalidOperationException.
		/// </summary>
		internal static GroupModifiersTableItem Read(IDataRecord record) {
			if(record == null) {
				throw new ArgumentNullException(nameof(record));
			}
			return new GroupModifiersTableItem {
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				ProductGroupId = record.GetGuid(ColumnIndices.ProductGroupId),
				MinimumAmount = record.GetInt32(ColumnIndices.MinimumAmount),
				MaximumAmount = record.GetInt32(ColumnIndices.MaximumAmount),
				FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
				Rank = record.GetInt32(ColumnIndices.Rank),
				IsSplittable = record.GetBoolean(ColumnIndices.IsSplittable)
			};
		}

		internal static IReadOnlyList<GroupModifiersTableItem> ReadAll(IDbConnection connection) {
			if(connection == null) {
				throw new ArgumentNullException(nameof(connection));
			}
			// The list is fully built before ReadAll returns, so the command can be disposed right
			// after.
			using(var command = connection.CreateCommand()) {
				return ReadAll(command);
			}
		}

		internal static IReadOnlyList<GroupModifiersTableItem> ReadAll(IDbCommand command) {
			if(command == null) {
				throw new ArgumentNullException(nameof(command));
			}
			// A reused command may still carry a transaction from earlier work. Clearing it runs
			// the select without one.
			command.Transaction = null;
			command.CommandText = @"SELECT * FROM [GroupModifiers]";

			List<GroupModifiersTableItem> result = new List<GroupModifiersTableItem>();

			using(var reader = command.ExecuteReader()) {
				// Ordinals come from the reader's schema before the first Read call, so an empty
				// table still initializes them. In that case the returned list is empty.
				EnsureColumnIndices(reader);
				while(reader.Read()) {
					result.Add(Read(reader));
				}
				return result;
			}
		}

		/// <summary>
		/// The stored ProductId comes from the productId argument; the item's own ProductId is not
		/// used.
		/// </summary>
		internal static int Insert(GroupModifiersTableItem groupModifiersTableItem, Guid productId, IDbCommand command) {
			if(groupModifiersTableItem == null) {
				throw new ArgumentNullException(nameof(groupModifiersTableItem));
			}
			if(command == null) {
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText = @"INSERT INTO [GroupModifiers] ([ProductId], [ProductGroupId], [MinimumAmount], [MaximumAmount], [FreeOfChargeAmount], [Rank], [IsSplittable]) VALUES (@ProductId, @ProductGroupId, @MinimumAmount, @MaximumAmount, @FreeOfChargeAmount, @Rank, @IsSplittable)";
			// Without clearing, parameters from an earlier use of the same command would stay
			// attached alongside the new ones.
			command.Parameters.Clear();
			command.AddParameter(@"ProductId", productId);
			command.AddParameter(@"ProductGroupId", groupModifiersTableItem.ProductGroupId);
			command.AddParameter(@"MinimumAmount", groupModifiersTableItem.MinimumAmount);
			command.AddParameter(@"MaximumAmount", groupModifiersTableItem.MaximumAmount);
			command.AddParameter(@"FreeOfChargeAmount", groupModifiersTableItem.FreeOfChargeAmount);
			command.AddParameter(@"Rank", groupModifiersTableItem.Rank);
			command.AddParameter(@"IsSplittable", groupModifiersTableItem.IsSplittable);
			// Returns whatever ExecuteNonQueryChecked reports for the insert.
			return command.ExecuteNonQueryChecked();
		}

		internal static int Update(GroupModifiersTableItem groupModifiersTableItem, IDbCommand command) {
			if(groupModifiersTableItem == null) {
				throw new ArgumentNullException(nameof(groupModifiersTableItem));
			}
			if(command == null) {
				throw new ArgumentNullException(nameof(command));
			}
			// The WHERE clause matches on both ProductId and ProductGroupId, and ProductGroupId is
			// also set to the same value. This update therefore cannot move a row to another
			// group. It changes only the amounts, Rank and IsSplittable.
			command.CommandText = @"UPDATE [GroupModifiers] SET [ProductGroupId]=@ProductGroupId, [MinimumAmount]=@MinimumAmount, [MaximumAmount]=@MaximumAmount, [FreeOfChargeAmount]=@FreeOfChargeAmount, [Rank]=@Rank, [IsSplittable]=@IsSplittable WHERE [ProductId]=@ProductId AND [ProductGroupId]=@ProductGroupId";
			command.Parameters.Clear();
			command.AddParameter(@"ProductId", groupModifiersTableItem.ProductId);
			command.AddParameter(@"ProductGroupId", groupModifiersTableItem.ProductGroupId);
			command.AddParameter(@"MinimumAmount", groupModifiersTableItem.MinimumAmount);
			command.AddParameter(@"MaximumAmount", groupModifiersTableItem.MaximumAmount);
			command.AddParameter(@"FreeOfChargeAmount", groupModifiersTableItem.FreeOfChargeAmount);
			command.AddParameter(@"Rank", groupModifiersTableItem.Rank);
			command.AddParameter(@"IsSplittable", groupModifiersTableItem.IsSplittable);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Holds ordinals resolved by column name, so the column order returned by SELECT * does
		/// not matter.
		/// </summary>
		internal sealed class ColumnIndicesContainer {
			internal readonly int ProductId;
			internal readonly int ProductGroupId;
			internal readonly int MinimumAmount;
			internal readonly int MaximumAmount;
			internal readonly int FreeOfChargeAmount;
			internal readonly int Rank;
			internal readonly int IsSplittable;

			/// <summary>
			/// GetOrdinal throws if any of the seven columns is missing from the record.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record) {
				ProductId = record.GetOrdinal(@"ProductId");
				ProductGroupId = record.GetOrdinal(@"ProductGroupId");
				MinimumAmount = record.GetOrdinal(@"MinimumAmount");
				MaximumAmount = record.GetOrdinal(@"MaximumAmount");
				FreeOfChargeAmount = record.GetOrdinal(@"FreeOfChargeAmount");
				Rank = record.GetOrdinal(@"Rank");
				IsSplittable = record.GetOrdinal(@"IsSplittable");
			}
		}
	}
}
