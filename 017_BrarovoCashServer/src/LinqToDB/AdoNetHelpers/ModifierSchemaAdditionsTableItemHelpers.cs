/*
 * Maps rows of the ModifierSchemaAdditions table to ModifierSchemaAdditionsTableItem objects and
 * writes them back through ADO.NET commands. It follows the same pattern as the other row helpers.
 * Column ordinals are cached in a static field by the first reader passed to EnsureColumnIndices,
 * and ReadAll fills that cache before calling Read on each row. Insert and Update overwrite the
 * text and parameters of a caller-supplied command. A row is identified by three Guid columns:
 * ProductId, ModifierProductGroupId and ModifierProductId.
 */
using JetBrains.Annotations;
using LinqToDB;
using Brarovo.CashServer.LinqToDB.DataAccessors.Attributes;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;
using System;
using System.Collections.Generic;
using System.Data;
using DBNull = System.DBNull;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	internal static class ModifierSchemaAdditionsTableItemHelpers {
		internal const string TableName = "ModifierSchemaAdditions";
		internal const string PkIndexName = "PK_ModifierSchemaAdditions";

		#region Column indices

		/// <summary>
		/// Holds the ordinal of each column. Each ordinal is looked up by a name equal to the
		/// matching item property.
		/// </summary>
		internal sealed class ColumnIndicesContainer {
			internal readonly int ProductId;
			internal readonly int ModifierProductGroupId;
			internal readonly int ModifierProductId;
			internal readonly int FreeOfChargeAmount;
			internal readonly int DefaultAmount;
			internal readonly int MinimumAmount;
			internal readonly int MaximumAmount;

			public ColumnIndicesContainer(IDataRecord record) {
				ProductId = record.GetOrdinal(nameof(ModifierSchemaAdditionsTableItem.ProductId));
				ModifierProductGroupId = record.GetOrdinal(nameof(ModifierSchemaAdditionsTableItem.ModifierProductGroupId));
				ModifierProductId = record.GetOrdinal(nameof(ModifierSchemaAdditionsTableItem.ModifierProductId));
				FreeOfChargeAmount = record.GetOrdinal(nameof(ModifierSchemaAdditionsTableItem.FreeOfChargeAmount));
				DefaultAmount = record.GetOrdinal(nameof(ModifierSchemaAdditionsTableItem.DefaultAmount));
				MinimumAmount = record.GetOrdinal(nameof(ModifierSchemaAdditionsTableItem.MinimumAmount));
				MaximumAmount = record.GetOrdinal(nameof(ModifierSchemaAdditionsTableItem.MaximumAmount));
			}
		}

		#region Boilerplate

		/// <summary>
		/// Filled once by the first reader and reused for all later ones, so every query must
		/// return the same column layout.
		/// </summary>
		private static ColumnIndicesContainer columnIndices = null;
		/// <summary>
		/// Read throws InvalidOperationException here if EnsureColumnIndices has not run yet.
		/// </summary>
		private static ColumnIndicesContainer ColumnIndices => columnIndices ?? throw new InvalidOperationException("Column indices for ModifierSchemaAdditionsTableItem haven't been initialized yet.");

		/// <summary>
		/// Only the first call builds the ordinals. Every later call returns at once.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record) {
			if (columnIndices != null)
				return;

			columnIndices = new ColumnIndicesContainer(record);
		}

		#endregion

		#endregion

		[Trusted] [ContractAnnotation("record:null => halt")]
		internal static ModifierSchemaAdditionsTableItem Read([NotNull] IDataRecord record) {
			if (record == null)
				throw new ArgumentNullException(nameof(record));

			var obj = new ModifierSchemaAdditionsTableItem {
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				ModifierProductGroupId = record.GetGuid(ColumnIndices.ModifierProductGroupId),
				ModifierProductId = record.GetGuid(ColumnIndices.ModifierProductId),
				FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
				DefaultAmount = record.GetInt32(ColumnIndices.DefaultAmount),
				MinimumAmount = record.IsDBNull(ColumnIndices.MinimumAmount) ? default(int?) : record.GetInt32(ColumnIndices.MinimumAmount),
				MaximumAmount = record.IsDBNull(ColumnIndices.MaximumAmount) ? default(int?) : record.GetInt32(ColumnIndices.MaximumAmount),
			};

			return obj;
		}

		[Trusted] [ContractAnnotation("connection:null => halt")]
		internal static IReadOnlyList<ModifierSchemaAdditionsTableItem> ReadAll([NotNull] IDbConnection connection) {
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			using (var command = connection.CreateCommand())
				return ReadAll(command);
		}

		[Trusted] [ContractAnnotation("command:null => halt")]
		internal static IReadOnlyList<ModifierSchemaAdditionsTableItem> ReadAll([NotNull] IDbCommand command) {
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			command.CommandText = $"SELECT * FROM [{TableName}]";

			var result = new List<ModifierSchemaAdditionsTableItem>();
			using (var reader = command.ExecuteReader()) {
				// The column ordinals are available before the first row is read, so the cache is
				// filled even for an empty table.
				EnsureColumnIndices(reader);
				while (reader.Read())
					result.Add(Read(reader));

				return result;
			}
		}

		[Trusted] [UsedImplicitly]
		[ContractAnnotation("modifierSchemaAdditionsTableItem:null => halt; command:null => halt")]
		internal static int Insert([NotNull] ModifierSchemaAdditionsTableItem modifierSchemaAdditionsTableItem, Guid productId, [NotNull] IDbCommand command) {
			if (modifierSchemaAdditionsTableItem == null)
				throw new ArgumentNullException(nameof(modifierSchemaAdditionsTableItem));
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			// ProductId is written as a literal column name, while the other columns use nameof.
			command.CommandText = $"INSERT INTO [{TableName}] ([ProductId], [{nameof(ModifierSchemaAdditionsTableItem.ModifierProductGroupId)}], [{nameof(ModifierSchemaAdditionsTableItem.ModifierProductId)}], [{nameof(ModifierSchemaAdditionsTableItem.FreeOfChargeAmount)}], [{nameof(ModifierSchemaAdditionsTableItem.DefaultAmount)}], [{nameof(ModifierSchemaAdditionsTableItem.MinimumAmount)}], [{nameof(ModifierSchemaAdditionsTableItem.MaximumAmount)}]) VALUES "
				+ $"(@ProductId, @{nameof(ModifierSchemaAdditionsTableItem.ModifierProductGroupId)}, @{nameof(ModifierSchemaAdditionsTableItem.ModifierProductId)}, @{nameof(ModifierSchemaAdditionsTableItem.FreeOfChargeAmount)}, @{nameof(ModifierSchemaAdditionsTableItem.DefaultAmount)}, @{nameof(ModifierSchemaAdditionsTableItem.MinimumAmount)}, @{nameof(ModifierSchemaAdditionsTableItem.MaximumAmount)})";
			command.Parameters.Clear();
			command.AddParameter("ProductId", productId);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.ModifierProductGroupId), modifierSchemaAdditionsTableItem.ModifierProductGroupId);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.ModifierProductId), modifierSchemaAdditionsTableItem.ModifierProductId);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.FreeOfChargeAmount), modifierSchemaAdditionsTableItem.FreeOfChargeAmount);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.DefaultAmount), modifierSchemaAdditionsTableItem.DefaultAmount);
			// Null minimum or maximum amounts are sent as DBNull, matching the nullable reads in
			// Read.
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.MinimumAmount), modifierSchemaAdditionsTableItem.MinimumAmount ?? (object)DBNull.Value);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.MaximumAmount), modifierSchemaAdditionsTableItem.MaximumAmount ?? (object)DBNull.Value);

			return command.ExecuteNonQueryChecked();
		}

		[Trusted] [UsedImplicitly]
		[ContractAnnotation("modifierSchemaAdditionsTableItem:null => halt; command:null => halt")]
		internal static int Update([NotNull] ModifierSchemaAdditionsTableItem modifierSchemaAdditionsTableItem, [NotNull] IDbCommand command) {
			if (modifierSchemaAdditionsTableItem == null)
				throw new ArgumentNullException(nameof(modifierSchemaAdditionsTableItem));
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			// ModifierProductGroupId and ModifierProductId appear both in SET and in WHERE with
			// the same parameters, so those columns keep their values. Only the four amount
			// columns can change. ProductId is never set.
			command.CommandText = $"UPDATE [{TableName}] SET [{nameof(ModifierSchemaAdditionsTableItem.ModifierProductGroupId)}]=@{nameof(ModifierSchemaAdditionsTableItem.ModifierProductGroupId)}, [{nameof(ModifierSchemaAdditionsTableItem.ModifierProductId)}]=@{nameof(ModifierSchemaAdditionsTableItem.ModifierProductId)}, [{nameof(ModifierSchemaAdditionsTableItem.FreeOfChargeAmount)}]=@{nameof(ModifierSchemaAdditionsTableItem.FreeOfChargeAmount)}, [{nameof(ModifierSchemaAdditionsTableItem.DefaultAmount)}]=@{nameof(ModifierSchemaAdditionsTableItem.DefaultAmount)}, [{nameof(ModifierSchemaAdditionsTableItem.MinimumAmount)}]=@{nameof(ModifierSchemaAdditionsTableItem.MinimumAmount)}, [{nameof(ModifierSchemaAdditionsTableItem.MaximumAmount)}]=@{nameof(ModifierSchemaAdditionsTableItem.MaximumAmount)} WHERE [ProductId]=@ProductId AND [ModifierProductGroupId]=@ModifierProductGroupId AND [ModifierProductId]=@ModifierProductId";
			command.Parameters.Clear();
			command.AddParameter("ProductId", modifierSchemaAdditionsTableItem.ProductId);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.ModifierProductGroupId), modifierSchemaAdditionsTableItem.ModifierProductGroupId);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.ModifierProductId), modifierSchemaAdditionsTableItem.ModifierProductId);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.FreeOfChargeAmount), modifierSchemaAdditionsTableItem.FreeOfChargeAmount);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.DefaultAmount), modifierSchemaAdditionsTableItem.DefaultAmount);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.MinimumAmount), modifierSchemaAdditionsTableItem.MinimumAmount ?? (object)DBNull.Value);
			command.AddParameter(nameof(ModifierSchemaAdditionsTableItem.MaximumAmount), modifierSchemaAdditionsTableItem.MaximumAmount ?? (object)DBNull.Value);

			return command.ExecuteNonQueryChecked();
		}
	}
}
