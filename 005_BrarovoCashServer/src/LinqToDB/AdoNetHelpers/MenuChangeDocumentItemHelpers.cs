/*
 * Maps rows of the MenuChangeDocumentItems table to MenuChangeDocumentItem objects and back
 * through plain ADO.NET commands. Product, product size and tax category are stored as Guid
 * columns. On reading, they are turned back into IProduct, IProductSize and ITaxCategory objects
 * through CashServerMappingSchema with the caller's deserialization context; on writing, only
 * their Id is sent. EnsureColumnIndices caches column ordinals from the first reader in a static
 * field, and Read reuses them for every row. Insert and Update rebuild a caller-supplied command,
 * and UpdateOrInsertAndDelete runs them in one transaction: it updates first, inserts when no row
 * matched, then deletes the given ids.
 */
#pragma warning disable IDE0060
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	using global::Brarovo.CashServer.Data;
	using global::Brarovo.CashServer.Data.PriceList;
	using global::Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
	using global::Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

	internal static class MenuChangeDocumentItemHelpers
	{
		public const string TableName = "MenuChangeDocumentItems";
		public const string PkIndexName = "PK_MenuChangeDocumentItems";

		/// <summary>
		/// Process-wide cache; it is null until the first reader arrives and is kept unchanged
		/// after that.
		/// </summary>
		private static ColumnIndicesContainer? columnIndices;

		/// <summary>
		/// Throws InvalidOperationException until EnsureColumnIndices has run, so Read cannot
		/// silently use wrong ordinals.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices => columnIndices
			?? throw new InvalidOperationException("Column indices for MenuChangeDocumentItem haven't been initialized yet.");

		/// <summary>
		/// Keeps the ordinals of the first record it sees. Every query here selects all columns of
		/// the same table, so later readers share that layout.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// The record must be positioned on a row and the ordinals must already be cached. Both
		/// arguments are checked before any column is touched.
		/// </summary>
		public static MenuChangeDocumentItem Read(IDataRecord record, IDeserializationContext deserializationContext)
		{
			if (record == null)
				throw new ArgumentNullException(nameof(record));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));
			// Nullable columns (Product, ProductSize, Price, TaxCategory and both string columns)
			// map DBNull to null. Id, DocumentId and the three Boolean columns are read without a
			// null check. Each non-null reference Guid goes through
			// CashServerMappingSchema.Instance.ConvertChangeType with deserializationContext
			// passed along to produce the typed object.
			var menuChangeDocumentItem = new MenuChangeDocumentItem
			{
				Id = record.GetGuid(ColumnIndices.Id),
				DocumentId = record.GetGuid(ColumnIndices.DocumentId),
				Product = record.IsDBNull(ColumnIndices.Product) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IProduct>(record.GetGuid(ColumnIndices.Product), deserializationContext),
				ProductSize = record.IsDBNull(ColumnIndices.ProductSize) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IProductSize>(record.GetGuid(ColumnIndices.ProductSize), deserializationContext),
				IsIncludedInMenu = record.GetBoolean(ColumnIndices.IsIncludedInMenu),
				Price = record.IsDBNull(ColumnIndices.Price) ? (decimal?)null : record.GetDecimal(ColumnIndices.Price),
				IsTaxCategoryOverridden = record.GetBoolean(ColumnIndices.IsTaxCategoryOverridden),
				TaxCategory = record.IsDBNull(ColumnIndices.TaxCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.ITaxCategory>(record.GetGuid(ColumnIndices.TaxCategory), deserializationContext),
				CategoriesWithNonBaseMenuInclusionString = record.IsDBNull(ColumnIndices.CategoriesWithNonBaseMenuInclusionString) ? null : record.GetString(ColumnIndices.CategoriesWithNonBaseMenuInclusionString),
				PricesByCategoriesString = record.IsDBNull(ColumnIndices.PricesByCategoriesString) ? null : record.GetString(ColumnIndices.PricesByCategoriesString),
				IsFlyerProgram = record.GetBoolean(ColumnIndices.IsFlyerProgram)
			};
			return menuChangeDocumentItem;
		}

		/// <summary>
		/// Both arguments are checked here, before a command is created, so a null context fails
		/// without touching the connection.
		/// </summary>
		public static IReadOnlyList<MenuChangeDocumentItem> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));
			// The command is created here and disposed when ReadAll returns, after the reader has
			// been drained into the list.
			using var command = connection.CreateCommand();
			return ReadAll(command, deserializationContext);
		}

		public static IReadOnlyList<MenuChangeDocumentItem> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));
			// Detaches the command from any transaction. Its text is replaced, but parameters it
			// already carries stay in place.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [MenuChangeDocumentItems]";
			var list = new List<MenuChangeDocumentItem>();
			using (var record = command.ExecuteReader())
			{
				// The ordinals are cached from the open reader before any row is read, so Read in
				// the loop below can resolve them.
				EnsureColumnIndices(record);
				while (record.Read())
					list.Add(Read(record, deserializationContext));
			}
			return list;
		}

		public static MenuChangeDocumentItem? ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));
			// A fresh command carries no parameters, so nothing needs clearing before @Id is
			// added.
			using var command = connection.CreateCommand();
			command.CommandText = "SELECT * FROM [MenuChangeDocumentItems] WHERE [Id]=@Id";
			command.AddParameter("Id", id);
			command.Transaction = null;
			using var record = command.ExecuteReader();
			EnsureColumnIndices(record);
			// Reads at most the first row; when no row has the given Id the result is null.
			return record.Read()
				? Read(record, deserializationContext)
				: (MenuChangeDocumentItem?)null;
		}

		public static MenuChangeDocumentItem? ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));
			command.CommandText = "SELECT * FROM [MenuChangeDocumentItems] WHERE [Id]=@Id";
			// A reused command may still carry parameters from an earlier call, so they are
			// dropped before @Id is added.
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;
			using var record = command.ExecuteReader();
			EnsureColumnIndices(record);
			return record.Read()
				? Read(record, deserializationContext)
				: (MenuChangeDocumentItem?)null;
		}

		public static int Insert(MenuChangeDocumentItem menuChangeDocumentItem, IDbCommand command)
		{
			if (menuChangeDocumentItem == null)
				throw new ArgumentNullException(nameof(menuChangeDocumentItem));
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			// The column list and the value list follow the same order, and each of the eleven
			// placeholders gets exactly one parameter below.
			command.CommandText = "INSERT INTO [MenuChangeDocumentItems] ([Id], [DocumentId], [Product], [ProductSize], [IsIncludedInMenu], [Price], [IsTaxCategoryOverridden], [TaxCategory], [CategoriesWithNonBaseMenuInclusionString], [PricesByCategoriesString], [IsFlyerProgram])"
				+ " VALUES (@Id, @DocumentId, @Product, @ProductSize, @IsIncludedInMenu, @Price, @IsTaxCategoryOverridden, @TaxCategory, @CategoriesWithNonBaseMenuInclusionString, @PricesByCategoriesString, @IsFlyerProgram)";
			command.Parameters.Clear();
			command.AddParameter("Id", menuChangeDocumentItem.Id);
			command.AddParameter("DocumentId", menuChangeDocumentItem.DocumentId);
			// Reference objects are written as their Id only, and a null reference becomes
			// DBNull.Value. Example: an item with Product set and Price null sends @Product =
			// Product.Id and @Price = DBNull.Value.
			if (menuChangeDocumentItem.Product != null)
				command.AddParameter("Product", menuChangeDocumentItem.Product.Id);
			else
				command.AddParameter("Product", global::System.DBNull.Value);
			if (menuChangeDocumentItem.ProductSize != null)
				command.AddParameter("ProductSize", menuChangeDocumentItem.ProductSize.Id);
			else
				command.AddParameter("ProductSize", global::System.DBNull.Value);
			command.AddParameter("IsIncludedInMenu", menuChangeDocumentItem.IsIncludedInMenu);
			// Price is a decimal?, so HasValue decides between sending the value and sending SQL
			// NULL.
			if (menuChangeDocumentItem.Price.HasValue)
				command.AddParameter("Price", menuChangeDocumentItem.Price.Value);
			else
				command.AddParameter("Price", global::System.DBNull.Value);
			command.AddParameter("IsTaxCategoryOverridden", menuChangeDocumentItem.IsTaxCategoryOverridden);
			if (menuChangeDocumentItem.TaxCategory != null)
				command.AddParameter("TaxCategory", menuChangeDocumentItem.TaxCategory.Id);
			else
				command.AddParameter("TaxCategory", global::System.DBNull.Value);
			if (menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString != null)
				command.AddParameter("CategoriesWithNonBaseMenuInclusionString", menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString);
			else
				command.AddParameter("CategoriesWithNonBaseMenuInclusionString", global::System.DBNull.Value);
			if (menuChangeDocumentItem.PricesByCategoriesString != null)
				command.AddParameter("PricesByCategoriesString", menuChangeDocumentItem.PricesByCategoriesString);
			else
				command.AddParameter("PricesByCategoriesString", global::System.DBNull.Value);
			// The Boolean flags are non-nullable and are sent as they are, with no DBNull branch.
			command.AddParameter("IsFlyerProgram", menuChangeDocumentItem.IsFlyerProgram);
			return command.ExecuteNonQueryChecked();
		}

		public static int Update(MenuChangeDocumentItem menuChangeDocumentItem, IDbCommand command)
		{
			if (menuChangeDocumentItem == null)
				throw new ArgumentNullException(nameof(menuChangeDocumentItem));
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			// Every column except Id is overwritten, DocumentId included, so an update can also
			// move an item to another document id. The row count is 1 for a stored Id and 0
			// otherwise, and UpdateOrInsertAndDelete uses that count.
			command.CommandText = "UPDATE [MenuChangeDocumentItems] SET"
				+ " [DocumentId]=@DocumentId," + " [Product]=@Product," + " [ProductSize]=@ProductSize," + " [IsIncludedInMenu]=@IsIncludedInMenu," + " [Price]=@Price," + " [IsTaxCategoryOverridden]=@IsTaxCategoryOverridden," + " [TaxCategory]=@TaxCategory," + " [CategoriesWithNonBaseMenuInclusionString]=@CategoriesWithNonBaseMenuInclusionString," + " [PricesByCategoriesString]=@PricesByCategoriesString," + " [IsFlyerProgram]=@IsFlyerProgram"
				+ " WHERE [Id]=@Id";
			// Drops the parameters left by the previous statement on this command, such as those
			// of an earlier Update or Insert in the same loop.
			command.Parameters.Clear();
			command.AddParameter("Id", menuChangeDocumentItem.Id);
			command.AddParameter("DocumentId", menuChangeDocumentItem.DocumentId);
			// Uses the same null-to-DBNull mapping as Insert, so a row written by either method
			// ends up the same for the same item.
			if (menuChangeDocumentItem.Product != null)
				command.AddParameter("Product", menuChangeDocumentItem.Product.Id);
			else
				command.AddParameter("Product", global::System.DBNull.Value);
			if (menuChangeDocumentItem.ProductSize != null)
				command.AddParameter("ProductSize", menuChangeDocumentItem.ProductSize.Id);
			else
				command.AddParameter("ProductSize", global::System.DBNull.Value);
			command.AddParameter("IsIncludedInMenu", menuChangeDocumentItem.IsIncludedInMenu);
			if (menuChangeDocumentItem.Price.HasValue)
				command.AddParameter("Price", menuChangeDocumentItem.Price.Value);
			else
				command.AddParameter("Price", global::System.DBNull.Value);
			command.AddParameter("IsTaxCategoryOverridden", menuChangeDocumentItem.IsTaxCategoryOverridden);
			if (menuChangeDocumentItem.TaxCategory != null)
				command.AddParameter("TaxCategory", menuChangeDocumentItem.TaxCategory.Id);
			else
				command.AddParameter("TaxCategory", global::System.DBNull.Value);
			if (menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString != null)
				command.AddParameter("CategoriesWithNonBaseMenuInclusionString", menuChangeDocumentItem.CategoriesWithNonBaseMenuInclusionString);
			else
				command.AddParameter("CategoriesWithNonBaseMenuInclusionString", global::System.DBNull.Value);
			if (menuChangeDocumentItem.PricesByCategoriesString != null)
				command.AddParameter("PricesByCategoriesString", menuChangeDocumentItem.PricesByCategoriesString);
			else
				command.AddParameter("PricesByCategoriesString", global::System.DBNull.Value);
			command.AddParameter("IsFlyerProgram", menuChangeDocumentItem.IsFlyerProgram);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Wraps the single item in a one-element array and goes through the batch path.
		/// </summary>
		public static void UpdateOrInsert(MenuChangeDocumentItem menuChangeDocumentItem, IDbTransaction transaction)
		{
			if (menuChangeDocumentItem == null)
				throw new ArgumentNullException(nameof(menuChangeDocumentItem));
			UpdateOrInsert(new[] { menuChangeDocumentItem }, transaction);
		}
		/// <summary>
		/// Passes an empty delete list and no onUpdate callback.
		/// </summary>
		public static void UpdateOrInsert(IReadOnlyCollection<MenuChangeDocumentItem> menuChangeDocumentItems, IDbTransaction transaction)
			=> UpdateOrInsertAndDelete(menuChangeDocumentItems, Array.Empty<Guid>(), transaction);
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<MenuChangeDocumentItem> menuChangeDocumentItems, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<MenuChangeDocumentItem>? onUpdate = null)
		{
			if (menuChangeDocumentItems == null)
				throw new ArgumentNullException(nameof(menuChangeDocumentItems));
			if (idsToDelete == null)
				throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));
			// One command on the transaction's connection serves all statements. Update, Insert
			// and each delete reset its text and parameters, so no values carry over from one
			// statement to the next.
			using var command = transaction.Connection.CreateCommand();
			command.Transaction = transaction;
			foreach (var menuChangeDocumentItem in menuChangeDocumentItems)
			{
				// Example: for items X (stored) and Y (new), Update(X) returns 1 and onUpdate(X)
				// runs; Update(Y) returns 0, so Insert(Y) runs without the callback.
				var rowsAffected = Update(menuChangeDocumentItem, command);
				if (rowsAffected == 1)
					onUpdate?.Invoke(menuChangeDocumentItem);
				else
					Insert(menuChangeDocumentItem, command);
			}
			// Deletes come after all upserts, so an id in both lists is deleted in the end. The
			// row count of each delete is not inspected here.
			foreach (var idToDelete in idsToDelete)
			{
				command.CommandText = "DELETE FROM [MenuChangeDocumentItems] WHERE [Id]=@Id";
				command.Parameters.Clear();
				command.AddParameter("Id", idToDelete);
				command.ExecuteNonQueryChecked();
			}
		}

		/// <summary>
		/// Holds the ordinals of the eleven columns that Read uses.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Id, DocumentId, Product, ProductSize, IsIncludedInMenu, Price, IsTaxCategoryOverridden, TaxCategory, CategoriesWithNonBaseMenuInclusionString, PricesByCategoriesString, IsFlyerProgram;

			/// <summary>
			/// GetOrdinal throws for a missing column. The constructor then never completes, so no
			/// cache is stored from a result set that lacks any of these columns.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
				DocumentId = record.GetOrdinal("DocumentId");
				Product = record.GetOrdinal("Product");
				ProductSize = record.GetOrdinal("ProductSize");
				IsIncludedInMenu = record.GetOrdinal("IsIncludedInMenu");
				Price = record.GetOrdinal("Price");
				IsTaxCategoryOverridden = record.GetOrdinal("IsTaxCategoryOverridden");
				TaxCategory = record.GetOrdinal("TaxCategory");
				CategoriesWithNonBaseMenuInclusionString = record.GetOrdinal("CategoriesWithNonBaseMenuInclusionString");
				PricesByCategoriesString = record.GetOrdinal("PricesByCategoriesString");
				IsFlyerProgram = record.GetOrdinal("IsFlyerProgram");
			}
		}
	}
}
#pragma warning restore IDE0060
