/*
 * Reads and writes rows of the MenuChangeDocumentItems table with raw ADO.NET commands. Each row
 * becomes a MenuChangeDocumentItem whose product, product size and tax category are turned from
 * stored Guids back into objects through CashServerMappingSchema and a caller-supplied
 * deserialization context. When written, those objects are reduced to their Id values again.
 * Column ordinals are taken from the first reader and kept in a static cache of this class's own,
 * apart from the document helper's cache. The read methods clear the transaction and return an
 * empty list or null when nothing matches. The writes use one transaction-bound command that
 * updates by Id, inserts when the update did not touch exactly one row, and then deletes the given
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.PriceList;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class MenuChangeDocumentItemHelpers
	{
		#region Constants

		internal const string TableName = "MenuChangeDocumentItems";
		internal const string PkIndexName = "PK_MenuChangeDocumentItems";

		#endregion

		#region Fields

		/// <summary>
		/// Static ordinal cache for this table, shared by all callers. It is set once by
		/// EnsureColumnIndices and never refreshed.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		#endregion

		#region Properties

		/// <summary>
		/// Throws InvalidOperationException if Read runs before any reader has passed through
		/// EnsureColumnIndices.
		/// </summary>
		private static ColumnIndicesContainer ColumnIndices =>
			columnIndices ?? throw new InvalidOperationException($"Column indices for {nameof(MenuChangeDocumentItem)} haven't been initialized yet.");

		#endregion

		#region Methods

		/// <summary>
		/// Only the first call has any effect. That holds because every query here uses SELECT * on
		/// the same table, so later readers have the same column layout.
		/// </summary>
		internal static void EnsureColumnIndices([NotNull] IDataRecord record)
		{
			if (columnIndices != null)
				return;

			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Builds one item from the current reader row. The deserialization context is passed on to
		/// ConvertChangeType for each reference column, so the objects that come back depend on
		/// what that context can resolve.
		/// </summary>
		internal static MenuChangeDocumentItem Read(
			[NotNull] IDataRecord record,
			[NotNull] IDeserializationContext deserializationContext)
		{
			if (record == null) throw new ArgumentNullException(nameof(record));
			if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

			// Product, ProductSize and TaxCategory are null when their column is DBNull. Otherwise
			// their Guid is converted to the interface type by the mapping schema.
			return new MenuChangeDocumentItem
			{
				Id = record.GetGuid(ColumnIndices.Id),
				DocumentId = record.GetGuid(ColumnIndices.DocumentId),
				Product = record.IsDBNull(ColumnIndices.Product)
					? null
					: CashServerMappingSchema.Instance.ConvertChangeType<Services.Data.IProduct>(record.GetGuid(ColumnIndices.Product), deserializationContext),
				ProductSize = record.IsDBNull(ColumnIndices.ProductSize)
					? null
					: CashServerMappingSchema.Instance.ConvertChangeType<Services.Data.IProductSize>(record.GetGuid(ColumnIndices.ProductSize), deserializationContext),
				IsIncludedInMenu = record.GetBoolean(ColumnIndices.IsIncludedInMenu),
				Price = record.IsDBNull(ColumnIndices.Price) ? null : record.GetDecimal(ColumnIndices.Price),
				IsTaxCategoryOverridden = record.GetBoolean(ColumnIndices.IsTaxCategoryOverridden),
				TaxCategory = record.IsDBNull(ColumnIndices.TaxCategory)
					? null
					: CashServerMappingSchema.Instance.ConvertChangeType<Services.Data.ITaxCategory>(record.GetGuid(ColumnIndices.TaxCategory), deserializationContext),
				CategoriesWithNonBaseMenuInclusionString = record.IsDBNull(ColumnIndices.CategoriesWithNonBaseMenuInclusionString)
					? null
					: record.GetString(ColumnIndices.CategoriesWithNonBaseMenuInclusionString),
				PricesByCategoriesString = record.IsDBNull(ColumnIndices.PricesByCategoriesString)
					? null
					: record.GetString(ColumnIndices.PricesByCategoriesString),
				IsFlyerProgram = record.GetBoolean(ColumnIndices.IsFlyerProgram),
				ComboGroupId = record.GetGuid(ColumnIndices.ComboGroupId),
				ComboSizeId = record.IsDBNull(ColumnIndices.ComboSizeId) ? null : record.GetGuid(ColumnIndices.ComboSizeId),
			};
		}

		/// <summary>
		/// The command is disposed once ReadAll(IDbCommand, …) returns. The items are already
		/// copied into a list by then.
		/// </summary>
		internal static IReadOnlyList<MenuChangeDocumentItem> ReadAll(
			[NotNull] IDbConnection connection,
			[NotNull] IDeserializationContext deserializationContext)
		{
			if (connection == null) throw new ArgumentNullException(nameof(connection));
			if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

			using (var command = connection.CreateCommand())
				return ReadAll(command, deserializationContext);
		}

		internal static IReadOnlyList<MenuChangeDocumentItem> ReadAll(
			[NotNull] IDbCommand command,
			[NotNull] IDeserializationContext deserializationContext)
		{
			if (command == null) throw new ArgumentNullException(nameof(command));
			if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

			// Clears the transaction before running, so the select does not run under a
			// transaction left on a reused command.
			command.Transaction = null;
			command.CommandText = $"SELECT * FROM [{TableName}]";

			// Although named documents, this list holds items, one per row in table order as
			// returned by the reader.
			var documents = new List<MenuChangeDocumentItem>();

			using (var reader = command.ExecuteReader())
			{
				// Ordinals are resolved before any row is read, even when the table is empty.
				EnsureColumnIndices(reader);

				while (reader.Read())
				{
					documents.Add(Read(reader, deserializationContext));
				}

				return documents;
			}
		}

		/// <summary>
		/// Returns null when no item has this Id. Only the first matching row is used.
		/// </summary>
		internal static MenuChangeDocumentItem ReadOrDefault(
			[NotNull] IDbConnection connection,
			Guid id,
			[NotNull] IDeserializationContext deserializationContext)
		{
			if (connection == null) throw new ArgumentNullException(nameof(connection));
			if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

			using (var command = connection.CreateCommand())
			{
				command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
				// No Parameters.Clear is needed here because the command is new.
				command.AddParameter("Id", id);
				command.Transaction = null;

				using (var reader = command.ExecuteReader())
				{
					EnsureColumnIndices(reader);

					return reader.Read()
						? Read(reader, deserializationContext)
						: null;
				}
			}
		}

		internal static MenuChangeDocumentItem ReadOrDefault(
			[NotNull] IDbCommand command,
			Guid id,
			[NotNull] IDeserializationContext deserializationContext)
		{
			if (command == null) throw new ArgumentNullException(nameof(command));
			if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

			command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
			// Removes parameters left on a reused command, so only one @Id parameter is bound.
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;

			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);

				return reader.Read()
					? Read(reader, deserializationContext)
					: null;
			}
		}

		/// <summary>
		/// Adds a row holding all thirteen columns and returns the affected count from
		/// ExecuteNonQueryChecked. Reference objects are stored as their Id, and any null reference
		/// or nullable value is sent as DBNull. Example: an item with Product set and TaxCategory
		/// null writes Product.Id and SQL NULL for TaxCategory.
		/// </summary>
		internal static int Insert(
			[NotNull] MenuChangeDocumentItem menuChangeDocumentItem,
			[NotNull] IDbCommand command)
		{
			if (menuChangeDocumentItem == null) throw new ArgumentNullException(nameof(menuChangeDocumentItem));
			if (command == null) throw new ArgumentNullException(nameof(command));

			command.CommandText = $"INSERT INTO [{TableName}] " +
			                      "([Id], [DocumentId], [Product], [ProductSize], [IsIncludedInMenu], [Price], [IsTaxCategoryOverridden], [TaxCategory], " +
			                      "[CategoriesWithNonBaseMenuInclusionString], [PricesByCategoriesString], [IsFlyerProgram], [ComboGroupId], [ComboSizeId]) VALUES " +
			                      "(@Id, @DocumentId, @Product, @ProductSize, @IsIncludedInMenu, @Price, @IsTaxCategoryOverridden, @TaxCategory, " +
			                      "@CategoriesWithNonBaseMenuInclusionString, @PricesByCategoriesString, @IsFlyerProgram, @ComboGroupId, @ComboSizeId)";
			// Clearing first stops parameters from an earlier statement on the shared command from
			// being bound here.
			command.Parameters.Clear();

			command.AddParameter("Id", menuChangeDocumentItem.Id);
			command.AddParameter("DocumentId", menuChangeDocumentItem.DocumentId);
			// Null-conditional access means a missing Product is stored as NULL, which Read maps
			// back to a null Product.
			command.AddParameter("Product", menuChangeDocumentItem.Product?.Id ?? (object)DBNull.Value);
			command.AddParameter("ProductSize", menuChangeDocumentItem.ProductSize?.Id ?? (object)DBNull.Value);
			command.AddParameter("IsIncludedInMenu", menuChangeDocumentItem.IsIncludedInMenu);
			command.AddParameter("Price", menuChangeDocumentItem.Price ?? (object)DBNull.Value);
			command.AddParameter("IsTaxCategoryOverridden", menuChangeDocumentItem.IsTaxCategoryOverridden);
			command.AddParameter("TaxCategory", menuChangeDocumentItem.TaxCategory?.Id ?? (object)DBNull.Value);
			command.AddParameter("CategoriesWithNonBaseMenuInclusionString", menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString ?? (object)DBNull.Value);
			command.AddParameter("PricesByCategoriesString", menuChangeDocumentItem.PricesByCategoriesString ?? (object)DBNull.Value);
			command.AddParameter("IsFlyerProgram", menuChangeDocumentItem.IsFlyerProgram);
			command.AddParameter("ComboGroupId", menuChangeDocumentItem.ComboGroupId);
			command.AddParameter("ComboSizeId", menuChangeDocumentItem.ComboSizeId ?? (object)DBNull.Value);

			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Overwrites all twelve non-key columns, DocumentId included, for the row with the same
		/// Id. The returned count drives the insert-or-update choice in UpdateOrInsertAndDelete.
		/// </summary>
		internal static int Update(
			[NotNull] MenuChangeDocumentItem menuChangeDocumentItem,
			[NotNull] IDbCommand command)
		{
			if (menuChangeDocumentItem == null) throw new ArgumentNullException(nameof(menuChangeDocumentItem));
			if (command == null) throw new ArgumentNullException(nameof(command));

			command.CommandText = $"UPDATE [{TableName}] SET " +
			                      "[DocumentId]=@DocumentId, [Product]=@Product, [ProductSize]=@ProductSize, [IsIncludedInMenu]=@IsIncludedInMenu, [Price]=@Price, " +
			                      "[IsTaxCategoryOverridden]=@IsTaxCategoryOverridden, [TaxCategory]=@TaxCategory, " +
			                      "[CategoriesWithNonBaseMenuInclusionString]=@CategoriesWithNonBaseMenuInclusionString, [PricesByCategoriesString]=@PricesByCategoriesString, " +
			                      "[IsFlyerProgram]=@IsFlyerProgram, [ComboGroupId]=@ComboGroupId, [ComboSizeId]=@ComboSizeId " +
			                      "WHERE [Id]=@Id";
			command.Parameters.Clear();

			// Id is added first, though the statement uses it only in WHERE. The parameters are
			// matched by name, so their order does not change the result.
			command.AddParameter("Id", menuChangeDocumentItem.Id);
			command.AddParameter("DocumentId", menuChangeDocumentItem.DocumentId);
			command.AddParameter("Product", menuChangeDocumentItem.Product?.Id ?? (object)DBNull.Value);
			command.AddParameter("ProductSize", menuChangeDocumentItem.ProductSize?.Id ?? (object)DBNull.Value);
			command.AddParameter("IsIncludedInMenu", menuChangeDocumentItem.IsIncludedInMenu);
			command.AddParameter("Price", menuChangeDocumentItem.Price ?? (object)DBNull.Value);
			command.AddParameter("IsTaxCategoryOverridden", menuChangeDocumentItem.IsTaxCategoryOverridden);
			command.AddParameter("TaxCategory", menuChangeDocumentItem.TaxCategory?.Id ?? (object)DBNull.Value);
			command.AddParameter("CategoriesWithNonBaseMenuInclusionString", menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString ?? (object)DBNull.Value);
			command.AddParameter("PricesByCategoriesString", menuChangeDocumentItem.PricesByCategoriesString ?? (object)DBNull.Value);
			command.AddParameter("IsFlyerProgram", menuChangeDocumentItem.IsFlyerProgram);
			command.AddParameter("ComboGroupId", menuChangeDocumentItem.ComboGroupId);
			command.AddParameter("ComboSizeId", menuChangeDocumentItem.ComboSizeId ?? (object)DBNull.Value);

			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Wraps the item in a one-element array so the single case takes the batch path.
		/// </summary>
		internal static void UpdateOrInsert(
			[NotNull] MenuChangeDocumentItem menuChangeDocumentItem,
			[NotNull] IDbTransaction transaction)
		{
			if (menuChangeDocumentItem == null) throw new ArgumentNullException(nameof(menuChangeDocumentItem));

			UpdateOrInsert(new[] { menuChangeDocumentItem }, transaction);
		}

		internal static void UpdateOrInsert(
			[NotNull] IReadOnlyCollection<MenuChangeDocumentItem> menuChangeDocumentItems,
			[NotNull] IDbTransaction transaction)
		{
			// No ids are deleted and no onUpdate callback is given, so only the upsert loop does
			// any work.
			UpdateOrInsertAndDelete(menuChangeDocumentItems, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// All statements share one command bound to the caller's transaction, and each step sets
		/// its own text and parameters. Example: items X, which is stored, and Y, which is not:
		/// Update(X) returns 1 and onUpdate(X) runs, while Update(Y) returns 0 and Insert(Y)
		/// follows. Deletes come after every upsert, so an id in both lists is removed. Committing
		/// is the caller's job.
		/// </summary>
		internal static void UpdateOrInsertAndDelete(
			[NotNull] IReadOnlyCollection<MenuChangeDocumentItem> menuChangeDocumentItems,
			[NotNull] IReadOnlyCollection<Guid> idsToDelete,
			[NotNull] IDbTransaction transaction,
			[CanBeNull] Action<MenuChangeDocumentItem> onUpdate = null)
		{
			if (menuChangeDocumentItems == null) throw new ArgumentNullException(nameof(menuChangeDocumentItems));
			if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction == null) throw new ArgumentNullException(nameof(transaction));

			using (var command = transaction.Connection.CreateCommand())
			{
				command.Transaction = transaction;

				foreach (var menuChangeDocumentItem in menuChangeDocumentItems)
				{
					int affectedCount = Update(menuChangeDocumentItem, command);

					// Any count other than 1 leads to an insert, not only a count of 0.
					if (affectedCount == 1)
					{
						onUpdate?.Invoke(menuChangeDocumentItem);
					}
					else
					{
						Insert(menuChangeDocumentItem, command);
					}
				}

				// Each id in idsToDelete is an item id and is deleted with its own statement. The
				// affected count is not inspected.
				foreach (var menuChangeDocumentId in idsToDelete)
				{
					command.CommandText = $"DELETE FROM [{TableName}] WHERE [Id]=@Id";
					command.Parameters.Clear();
					command.AddParameter("Id", menuChangeDocumentId);

					command.ExecuteNonQueryChecked();
				}
			}
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// Holds one ordinal per column. Each is looked up by a name taken from nameof of its
		/// field, so a field's name must match its column name exactly.
		/// </summary>
		internal sealed class ColumnIndicesContainer
		{
			#region Fields

			internal readonly int Id;
			internal readonly int DocumentId;
			internal readonly int Product;
			internal readonly int ProductSize;
			internal readonly int IsIncludedInMenu;
			internal readonly int Price;
			internal readonly int IsTaxCategoryOverridden;
			internal readonly int TaxCategory;
			internal readonly int CategoriesWithNonBaseMenuInclusionString;
			internal readonly int PricesByCategoriesString;
			internal readonly int IsFlyerProgram;
			internal readonly int ComboGroupId;
			internal readonly int ComboSizeId;

			#endregion

			#region Constructors

			/// <summary>
			/// GetOrdinal throws if any of the thirteen columns is missing from the reader, so a
			/// schema mismatch shows up on the first read.
			/// </summary>
			public ColumnIndicesContainer([NotNull] IDataRecord record)
			{
				Id = record.GetOrdinal(nameof(Id));
				DocumentId = record.GetOrdinal(nameof(DocumentId));
				Product = record.GetOrdinal(nameof(Product));
				ProductSize = record.GetOrdinal(nameof(ProductSize));
				IsIncludedInMenu = record.GetOrdinal(nameof(IsIncludedInMenu));
				Price = record.GetOrdinal(nameof(Price));
				IsTaxCategoryOverridden = record.GetOrdinal(nameof(IsTaxCategoryOverridden));
				TaxCategory = record.GetOrdinal(nameof(TaxCategory));
				CategoriesWithNonBaseMenuInclusionString = record.GetOrdinal(nameof(CategoriesWithNonBaseMenuInclusionString));
				PricesByCategoriesString = record.GetOrdinal(nameof(PricesByCategoriesString));
				IsFlyerProgram = record.GetOrdinal(nameof(IsFlyerProgram));
				ComboGroupId = record.GetOrdinal(nameof(ComboGroupId));
				ComboSizeId = record.GetOrdinal(nameof(ComboSizeId));
			}

			#endregion
		}

		#endregion
	}
}
