/*
 * Maps rows of the Products table to Product objects and back through plain ADO.NET commands.
 * Every read first resolves column ordinals by name into a ColumnIndicesContainer, through
 * EnsureColumnIndices, and caches it in a static field; Read then turns each reader row into a
 * Product through the deserialization context. Insert and Update bind every Product property to a
 * named parameter. They write DBNull in place of null strings, references and nullable values, and
 * each referenced entity is stored as its Id. UpdateOrInsertAndDelete drives the writes inside a
 * caller's transaction: it tries Update first, falls back to Insert when no row matched, then runs
 * the deletes. Nothing here commits.
 */
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.LinqToDB;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Helpers for work with table 'Products'.
    /// </summary>
    [SuppressMessage("ReSharper", "ConvertConditionalExpressionToNullCoalescingExpression")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
	internal static class ProductHelpers
    {
        /// <summary>
        /// Name of the table as a string for use outside this class; the SQL texts in this class
        /// write it inline as [Products].
        /// </summary>
        public const string TableName = "Products";
        public const string PkIndexName = "PK_Products";

		/// <summary>
		/// Holds the ordinal of every Products column that Read needs. Each ordinal is looked up by
		/// name once, so reading a row uses integer positions instead of name lookups.
		/// </summary>
		internal class ColumnIndicesContainer
        {
            public readonly Int32 Id;
            public readonly Int32 Revision;
            public readonly Int32 Deleted;
            public readonly Int32 NameValue;
            public readonly Int32 NameResourceId;
            /// <summary>
            /// Ordinal of the ParentId column; the field takes the name of the Product property it
            /// fills, not the column name.
            /// </summary>
            public readonly Int32 Parent;
            public readonly Int32 Color;
            public readonly Int32 FontColor;
            public readonly Int32 Position;
            public readonly Int32 Num;
            public readonly Int32 ImageId;
            public readonly Int32 FastCode;
            public readonly Int32 PrechequePrintable;
            public readonly Int32 ChequePrintable;
            public readonly Int32 Type;
            public readonly Int32 ItemCategory;
            public readonly Int32 TransferType;
            public readonly Int32 TaxCategory;
            public readonly Int32 CookingPlaceType;
            public readonly Int32 CookWithMainDish;
            public readonly Int32 Category;
            public readonly Int32 UseBalanceForSell;
            public readonly Int32 UseBalanceForInventory;
            public readonly Int32 MeasuringUnit;
            public readonly Int32 ExpirationTime;
            public readonly Int32 Description;
            public readonly Int32 PrintOnAdd;
            public readonly Int32 FullName;
            public readonly Int32 FullNameEnglish;
            public readonly Int32 DescriptionEnglish;
            public readonly Int32 KitchenName;
            public readonly Int32 AmountIndependentOfParentAmount;
            public readonly Int32 AccountingCategory;
            public readonly Int32 SalePrice;
            public readonly Int32 CanSetOpenPrice;
            public readonly Int32 DefaultCourse;
            public readonly Int32 OuterEconomicActivityNomenclatureCode;
            public readonly Int32 UzFiscalCode;
            public readonly Int32 CanChangeCookedDishAmount;
            public readonly Int32 IsIncludedInMenuDefault;
            /// <summary>
            /// Ordinal of the IsFlyerProgram column; the field keeps the Core suffix of the Product
            /// property it fills.
            /// </summary>
            public readonly Int32 IsFlyerProgramCore;
            public readonly Int32 IsForPurchase;
            public readonly Int32 InvoiceSupplier;
            public readonly Int32 UnitWeight;
            public readonly Int32 IsCalculatedUnitWeight;
            public readonly Int32 Scale;
            public readonly Int32 ModifierSchema;

            /// <summary>
            /// Resolves each ordinal with GetOrdinal on the given record, so the record must expose
            /// every column named here. GetOrdinal throws for a name it cannot find, and then no
            /// container is created. Only column names are used, not row data.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                Revision = record.GetOrdinal("Revision");
                Deleted = record.GetOrdinal("Deleted");
                NameValue = record.GetOrdinal("NameValue");
                NameResourceId = record.GetOrdinal("NameResourceId");
                // The Product property is Parent, but the column holds the parent's Id, hence
                // ParentId.
                Parent = record.GetOrdinal("ParentId");
                Color = record.GetOrdinal("Color");
                FontColor = record.GetOrdinal("FontColor");
                Position = record.GetOrdinal("Position");
                Num = record.GetOrdinal("Num");
                ImageId = record.GetOrdinal("ImageId");
                FastCode = record.GetOrdinal("FastCode");
                PrechequePrintable = record.GetOrdinal("PrechequePrintable");
                ChequePrintable = record.GetOrdinal("ChequePrintable");
                Type = record.GetOrdinal("Type");
                ItemCategory = record.GetOrdinal("ItemCategory");
                TransferType = record.GetOrdinal("TransferType");
                TaxCategory = record.GetOrdinal("TaxCategory");
                CookingPlaceType = record.GetOrdinal("CookingPlaceType");
                CookWithMainDish = record.GetOrdinal("CookWithMainDish");
                Category = record.GetOrdinal("Category");
                UseBalanceForSell = record.GetOrdinal("UseBalanceForSell");
                UseBalanceForInventory = record.GetOrdinal("UseBalanceForInventory");
                MeasuringUnit = record.GetOrdinal("MeasuringUnit");
                ExpirationTime = record.GetOrdinal("ExpirationTime");
                Description = record.GetOrdinal("Description");
                PrintOnAdd = record.GetOrdinal("PrintOnAdd");
                FullName = record.GetOrdinal("FullName");
                FullNameEnglish = record.GetOrdinal("FullNameEnglish");
                DescriptionEnglish = record.GetOrdinal("DescriptionEnglish");
                KitchenName = record.GetOrdinal("KitchenName");
                AmountIndependentOfParentAmount = record.GetOrdinal("AmountIndependentOfParentAmount");
                AccountingCategory = record.GetOrdinal("AccountingCategory");
                SalePrice = record.GetOrdinal("SalePrice");
                CanSetOpenPrice = record.GetOrdinal("CanSetOpenPrice");
                DefaultCourse = record.GetOrdinal("DefaultCourse");
                OuterEconomicActivityNomenclatureCode = record.GetOrdinal("OuterEconomicActivityNomenclatureCode");
                UzFiscalCode = record.GetOrdinal("UzFiscalCode");
                CanChangeCookedDishAmount = record.GetOrdinal("CanChangeCookedDishAmount");
                IsIncludedInMenuDefault = record.GetOrdinal("IsIncludedInMenuDefault");
                // The column is named IsFlyerProgram; Insert and Update use the same name for
                // their parameter.
                IsFlyerProgramCore = record.GetOrdinal("IsFlyerProgram");
                IsForPurchase = record.GetOrdinal("IsForPurchase");
                InvoiceSupplier = record.GetOrdinal("InvoiceSupplier");
                UnitWeight = record.GetOrdinal("UnitWeight");
                IsCalculatedUnitWeight = record.GetOrdinal("IsCalculatedUnitWeight");
                Scale = record.GetOrdinal("Scale");
                ModifierSchema = record.GetOrdinal("ModifierSchema");
            }
        }

		/// <summary>
		/// Static, so one set of ordinals serves every call to this class. It stays null until the
		/// first EnsureColumnIndices call and is kept from then on.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		public static ColumnIndicesContainer ColumnIndices
		{
		    get
            {
			    // While EnsureColumnIndices has not yet run, this throws
			    // InvalidOperationException, so Read cannot work on a record before the ordinals
			    // exist.
			    if (columnIndices == null) {
                    throw new InvalidOperationException("Column indices for Product haven't been initialized yet.");
                }
                return columnIndices;
			}
		}

		/// <summary>
		/// Must be called before deserializing items from table (so column indices can be obtained).
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
		    // Once set, the cache is never rebuilt. A later reader is read with the first reader's
		    // ordinals, so every query that feeds Read must return the table's columns in one
		    // fixed layout, as the SELECT * statements in this class do.
		    if (columnIndices != null) {
                return;
            }
            // The container is built from the columns of the record passed in, which is the reader
            // of the query about to be read.
            columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Read record to object.
		/// </summary>
        /// <param name="record">Record to read, not null</param>
        /// <param name="deserializationContext">Deserialization context for the read, not null</param>
        /// <returns>Deserialized object</returns>
        public static Product Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            // Both arguments are checked before any column is touched. ColumnIndices below still
            // throws if EnsureColumnIndices has not been called with a reader first.
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }
			// The Id is read up front because CreateRootEntity needs it to create the entity. The
			// property itself is then set again from the same column.
			var id = record.GetGuid(ColumnIndices.Id);
		    var entity = deserializationContext.CreateRootEntity<Product>(id, typeof(Product));
			entity.Id = record.GetGuid(ColumnIndices.Id);
			entity.Revision = record.GetInt32(ColumnIndices.Revision);
			entity.Deleted = record.GetBoolean(ColumnIndices.Deleted);
			// Nullable text columns follow one pattern: IsDBNull maps a database null to a C#
			// null, and any other value is read as a string.
			entity.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
			entity.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
			// Reference columns hold the Guid of another entity. The Guid and the deserialization
			// context go to the mapping schema's ConvertChangeType, which returns the
			// IProductGroup reference assigned here. A DBNull column gives a null reference and no
			// conversion call.
			entity.Parent = record.IsDBNull(ColumnIndices.Parent) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IProductGroup>(record.GetGuid(ColumnIndices.Parent), deserializationContext);
			// Color is read as a raw value and converted to RgbColor? by the mapping schema; the
			// cast unboxes the converted object. FontColor on the next line works the same way.
			entity.Color = record.IsDBNull(ColumnIndices.Color) ? null : (Brarovo.CashServer.Services.Data.RgbColor?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Color), typeof(Brarovo.CashServer.Services.Data.RgbColor?));
			entity.FontColor = record.IsDBNull(ColumnIndices.FontColor) ? null : (Brarovo.CashServer.Services.Data.RgbColor?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.FontColor), typeof(Brarovo.CashServer.Services.Data.RgbColor?));
			// Columns without an IsDBNull check are read with the typed getter directly, so a
			// database null in one of them is not mapped to null here. These include Position,
			// Num, FastCode, the boolean flags, SalePrice and UnitWeight.
			entity.Position = record.GetInt32(ColumnIndices.Position);
			entity.Num = record.GetString(ColumnIndices.Num);
			// ImageId is a plain nullable Guid, not a reference, so it is read with GetGuid and
			// needs no conversion.
			entity.ImageId = record.IsDBNull(ColumnIndices.ImageId) ? null : record.GetGuid(ColumnIndices.ImageId);
			entity.FastCode = record.GetString(ColumnIndices.FastCode);
			entity.PrechequePrintable = record.GetBoolean(ColumnIndices.PrechequePrintable);
			entity.ChequePrintable = record.GetBoolean(ColumnIndices.ChequePrintable);
			// A non-null Type value is converted to ProductType by the mapping schema and then
			// cast; TransferType below uses the same pattern with ProductTransferType.
			entity.Type = record.IsDBNull(ColumnIndices.Type) ? null : (Brarovo.Data.ProductType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Type), typeof(Brarovo.Data.ProductType));
			// ItemCategory and the later reference columns take the same Guid-to-reference path as
			// Parent, each with its own interface type.
			entity.ItemCategory = record.IsDBNull(ColumnIndices.ItemCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IProductItemCategory>(record.GetGuid(ColumnIndices.ItemCategory), deserializationContext);
			entity.TransferType = record.IsDBNull(ColumnIndices.TransferType) ? null : (Brarovo.Data.ProductTransferType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.TransferType), typeof(Brarovo.Data.ProductTransferType));
			entity.TaxCategory = record.IsDBNull(ColumnIndices.TaxCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ITaxCategory>(record.GetGuid(ColumnIndices.TaxCategory), deserializationContext);
			entity.CookingPlaceType = record.IsDBNull(ColumnIndices.CookingPlaceType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICookingPlaceType>(record.GetGuid(ColumnIndices.CookingPlaceType), deserializationContext);
			entity.CookWithMainDish = record.GetBoolean(ColumnIndices.CookWithMainDish);
			entity.Category = record.IsDBNull(ColumnIndices.Category) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IProductCategory>(record.GetGuid(ColumnIndices.Category), deserializationContext);
			entity.UseBalanceForSell = record.GetBoolean(ColumnIndices.UseBalanceForSell);
			entity.UseBalanceForInventory = record.GetBoolean(ColumnIndices.UseBalanceForInventory);
			entity.MeasuringUnit = record.IsDBNull(ColumnIndices.MeasuringUnit) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IMeasuringUnit>(record.GetGuid(ColumnIndices.MeasuringUnit), deserializationContext);
			// ExpirationTime has no DBNull branch. The raw column value always goes through the
			// mapping schema's conversion to TimeSpan, and the cast unboxes the result.
			entity.ExpirationTime = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.ExpirationTime), typeof(TimeSpan));
			entity.Description = record.IsDBNull(ColumnIndices.Description) ? null : record.GetString(ColumnIndices.Description);
			entity.PrintOnAdd = record.GetBoolean(ColumnIndices.PrintOnAdd);
			entity.FullName = record.IsDBNull(ColumnIndices.FullName) ? null : record.GetString(ColumnIndices.FullName);
			entity.FullNameEnglish = record.IsDBNull(ColumnIndices.FullNameEnglish) ? null : record.GetString(ColumnIndices.FullNameEnglish);
			entity.DescriptionEnglish = record.IsDBNull(ColumnIndices.DescriptionEnglish) ? null : record.GetString(ColumnIndices.DescriptionEnglish);
			entity.KitchenName = record.IsDBNull(ColumnIndices.KitchenName) ? null : record.GetString(ColumnIndices.KitchenName);
			entity.AmountIndependentOfParentAmount = record.GetBoolean(ColumnIndices.AmountIndependentOfParentAmount);
			entity.AccountingCategory = record.IsDBNull(ColumnIndices.AccountingCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IAccountingCategory>(record.GetGuid(ColumnIndices.AccountingCategory), deserializationContext);
			// SalePrice, like UnitWeight below, is read as a decimal with no null branch.
			entity.SalePrice = record.GetDecimal(ColumnIndices.SalePrice);
			entity.CanSetOpenPrice = record.GetBoolean(ColumnIndices.CanSetOpenPrice);
			// DefaultCourse is the one nullable integer column: a database null becomes a null
			// value and anything else is read with GetInt32.
			entity.DefaultCourse = record.IsDBNull(ColumnIndices.DefaultCourse) ? null : record.GetInt32(ColumnIndices.DefaultCourse);
			entity.OuterEconomicActivityNomenclatureCode = record.IsDBNull(ColumnIndices.OuterEconomicActivityNomenclatureCode) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(record.GetGuid(ColumnIndices.OuterEconomicActivityNomenclatureCode), deserializationContext);
			entity.UzFiscalCode = record.IsDBNull(ColumnIndices.UzFiscalCode) ? null : record.GetString(ColumnIndices.UzFiscalCode);
			entity.CanChangeCookedDishAmount = record.GetBoolean(ColumnIndices.CanChangeCookedDishAmount);
			entity.IsIncludedInMenuDefault = record.GetBoolean(ColumnIndices.IsIncludedInMenuDefault);
			// IsFlyerProgramCore is filled from the IsFlyerProgram column, through the ordinal
			// mapped in the constructor.
			entity.IsFlyerProgramCore = record.GetBoolean(ColumnIndices.IsFlyerProgramCore);
			entity.IsForPurchase = record.GetBoolean(ColumnIndices.IsForPurchase);
			// InvoiceSupplier resolves to an IUser reference through the same Guid conversion.
			entity.InvoiceSupplier = record.IsDBNull(ColumnIndices.InvoiceSupplier) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.InvoiceSupplier), deserializationContext);
			entity.UnitWeight = record.GetDecimal(ColumnIndices.UnitWeight);
			entity.IsCalculatedUnitWeight = record.GetBoolean(ColumnIndices.IsCalculatedUnitWeight);
			entity.Scale = record.IsDBNull(ColumnIndices.Scale) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IProductScale>(record.GetGuid(ColumnIndices.Scale), deserializationContext);
			entity.ModifierSchema = record.IsDBNull(ColumnIndices.ModifierSchema) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IModifierSchema>(record.GetGuid(ColumnIndices.ModifierSchema), deserializationContext);
			// The context is told the entity is complete first. Then the entity runs its own
			// AfterDeserialization step. The entity is returned only after both have run.
			deserializationContext.OnDeserialized(entity);
			entity.AfterDeserialization();
            return entity;
        }

		/// <summary>
		/// Read all records from using given command, deserializing objects.
		/// </summary>
		/// <param name="connection">Connection, not null</param>
		/// <param name="deserializationContext">Deserialization context for the read, not null</param>
		/// <returns>A list with deserialized objects</returns>
        public static IReadOnlyList<Product> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            // Checks its arguments, then creates its own command and disposes it once the list is
            // built. The list is filled before disposal, so the returned Products do not depend on
            // the command.
            if (connection == null)
            {
		        throw new ArgumentNullException("connection");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }
            using (var command = connection.CreateCommand())
            {
		        return ReadAll(command, deserializationContext);
            }
		}

		/// <summary>
		/// Read all records from using given command, deserializing objects.
		/// </summary>
		/// <param name="command">Command to use, not null</param>
		/// <param name="deserializationContext">Deserialization context for the read, not null</param>
		/// <returns>A list with deserialized objects</returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public static IReadOnlyList<Product> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            // This overload takes a command the caller owns. It replaces the command's text and
            // transaction but does not dispose the command.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            // Any transaction left on a reused command, for example by UpdateOrInsertAndDelete, is
            // detached before the select.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [Products]";
		    // An empty table gives an empty list, not null.
		    var result = new List<Product>();
            using (var rdr = command.ExecuteReader())
            {
				// Ordinals are taken from this reader before the first Read call, so the cache is
				// in place before any row becomes a Product. On later calls this returns at once.
				EnsureColumnIndices(rdr);
                while (rdr.Read())
                {
                    // Every row goes through Read with the same deserialization context.
                    result.Add(Read(rdr, deserializationContext));
                }
            }
		    return result;
        }

		/// <summary>
		/// Read single object from reader, or null.
		/// </summary>
		/// <param name="connection">Connection, not null</param>
		/// <param name="id">Entity id</param>
		/// <param name="deserializationContext">Deserialization context for the read, not null</param>
		/// <returns>Deserialized object, or null</returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		public static Product ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
			// Same argument checks as ReadAll. A Guid needs no null check; an Id that matches no
			// row simply yields null.
			if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }
            // A fresh command is created and disposed here, so no parameters from earlier use can
            // be present, unlike in the command overload below.
            using (var command = connection.CreateCommand())
		    {
                command.CommandText = "SELECT * FROM [Products] WHERE [Id]=@Id";
                // The Id is passed as the parameter @Id rather than written into the SQL text.
                command.AddParameter("Id", id);
                command.Transaction = null;
			    using (var rdr = command.ExecuteReader())
			    {
					EnsureColumnIndices(rdr);
				    // Only the first row is read. An Id with no row skips the if, and the method
				    // returns null after the reader has been disposed.
				    if (rdr.Read())
				    {
					    // Returning from inside both using blocks still disposes the reader and
					    // then the command; the Product is fully built before that happens.
					    return Read(rdr, deserializationContext);
				    }
			    }
			    return null;
            }
		}

		/// <summary>
		/// Read single object from reader, or null.
		/// </summary>
		/// <param name="command">Command to use, not null</param>
		/// <param name="id">Entity id</param>
		/// <param name="deserializationContext">Deserialization context for the read, not null</param>
		/// <returns>Deserialized object, or null</returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		public static Product ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            // The command belongs to the caller and may have been used before, so its text,
            // parameters and transaction are all reset below.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }
            command.CommandText = "SELECT * FROM [Products] WHERE [Id]=@Id";
            // Clearing first leaves @Id as the only parameter on the command.
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;
            using (var rdr = command.ExecuteReader())
            {
				EnsureColumnIndices(rdr);
                // Same as the connection overload: the first row is returned, and no row gives
                // null.
                if (rdr.Read())
                {
                    return Read(rdr, deserializationContext);
                }
		    }
		    return null;
        }

		/// <summary>
		/// Insert set of values to DB.
		/// WARNING! This method don't commit! Please do it yourself.
		/// </summary>
		/// <param name="product">Element, not null</param>
		/// <param name="command">Command to use, not null</param>
		/// <returns>The number of affected rows</returns>
        public static Int32 Insert(Product product, IDbCommand command)
        {
            // The arguments are checked before the command is touched, so a null argument leaves
            // the command's text and parameters as they were.
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // The column list and the VALUES list run in the same order, and each @name has a
            // matching AddParameter call below. A new column has to be added in all three places,
            // and likewise in Update and ColumnIndicesContainer. Parent is stored as ParentId and
            // IsFlyerProgramCore as IsFlyerProgram.
            command.CommandText = "INSERT INTO [Products] ([Id], [Revision], [Deleted], [NameValue], [NameResourceId], [ParentId], [Color], [FontColor], [Position], [Num], [ImageId], [FastCode], [PrechequePrintable], [ChequePrintable], [Type], [ItemCategory], [TransferType], [TaxCategory], [CookingPlaceType], [CookWithMainDish], [Category], [UseBalanceForSell], [UseBalanceForInventory], [MeasuringUnit], [ExpirationTime], [Description], [PrintOnAdd], [FullName], [FullNameEnglish], [DescriptionEnglish], [KitchenName], [AmountIndependentOfParentAmount], [AccountingCategory], [SalePrice], [CanSetOpenPrice], [DefaultCourse], [OuterEconomicActivityNomenclatureCode], [UzFiscalCode], [CanChangeCookedDishAmount], [IsIncludedInMenuDefault], [IsFlyerProgram], [IsForPurchase], [InvoiceSupplier], [UnitWeight], [IsCalculatedUnitWeight], [Scale], [ModifierSchema]) VALUES (@Id, @Revision, @Deleted, @NameValue, @NameResourceId, @ParentId, @Color, @FontColor, @Position, @Num, @ImageId, @FastCode, @PrechequePrintable, @ChequePrintable, @Type, @ItemCategory, @TransferType, @TaxCategory, @CookingPlaceType, @CookWithMainDish, @Category, @UseBalanceForSell, @UseBalanceForInventory, @MeasuringUnit, @ExpirationTime, @Description, @PrintOnAdd, @FullName, @FullNameEnglish, @DescriptionEnglish, @KitchenName, @AmountIndependentOfParentAmount, @AccountingCategory, @SalePrice, @CanSetOpenPrice, @DefaultCourse, @OuterEconomicActivityNomenclatureCode, @UzFiscalCode, @CanChangeCookedDishAmount, @IsIncludedInMenuDefault, @IsFlyerProgram, @IsForPurchase, @InvoiceSupplier, @UnitWeight, @IsCalculatedUnitWeight, @Scale, @ModifierSchema)";
            // UpdateOrInsertAndDelete reuses one command for every statement, so the parameters of
            // the previous statement are dropped first.
            command.Parameters.Clear();
            command.AddParameter("Id", product.Id );
            command.AddParameter("Revision", product.Revision );
            command.AddParameter("Deleted", product.Deleted );
			// A null string is bound as DBNull.Value rather than as null. The same if/else shape
			// repeats for each nullable column below.
			if (product.NameValue != null)
			{
                command.AddParameter("NameValue", product.NameValue );
			}
			else
			{
                command.AddParameter("NameValue", DBNull.Value );
			}
			if (product.NameResourceId != null)
			{
                command.AddParameter("NameResourceId", product.NameResourceId );
			}
			else
			{
                command.AddParameter("NameResourceId", DBNull.Value );
			}
			// References are stored only as the Id of the referenced entity; a null reference
			// gives a database null in ParentId.
			if (product.Parent != null)
			{
                command.AddParameter("ParentId", product.Parent.Id );
			}
			else
			{
                command.AddParameter("ParentId", DBNull.Value );
			}
			if (product.Color != null)
			{
                // Color is passed to ConvertParameterValue with the RgbColor? type, matching the
                // RgbColor? conversion Read applies to this column.
                command.AddParameter("Color", CashServerMappingSchema.Instance.ConvertParameterValue(product.Color, typeof(Brarovo.CashServer.Services.Data.RgbColor?)) );
			}
			else
			{
                command.AddParameter("Color", DBNull.Value );
			}
			if (product.FontColor != null)
			{
                command.AddParameter("FontColor", CashServerMappingSchema.Instance.ConvertParameterValue(product.FontColor, typeof(Brarovo.CashServer.Services.Data.RgbColor?)) );
			}
			else
			{
                command.AddParameter("FontColor", DBNull.Value );
			}
            // Position, Num, FastCode and the boolean flags are bound as the Product holds them,
            // with no DBNull branch.
            command.AddParameter("Position", product.Position );
            command.AddParameter("Num", product.Num );
			if (product.ImageId != null)
			{
                // ImageId is a nullable Guid, so the Guid itself is bound when it has a value.
                command.AddParameter("ImageId", product.ImageId.Value );
			}
			else
			{
                command.AddParameter("ImageId", DBNull.Value );
			}
            command.AddParameter("FastCode", product.FastCode );
            command.AddParameter("PrechequePrintable", product.PrechequePrintable );
            command.AddParameter("ChequePrintable", product.ChequePrintable );
			// Type is converted with no null check, and whatever ConvertParameterValue returns for
			// it is bound as is. TransferType is handled the same way below.
			command.AddParameter("Type", CashServerMappingSchema.Instance.ConvertParameterValue(product.Type, typeof(Brarovo.Data.ProductType)) );
			if (product.ItemCategory != null)
			{
                command.AddParameter("ItemCategory", product.ItemCategory.Id );
			}
			else
			{
                command.AddParameter("ItemCategory", DBNull.Value );
			}
			command.AddParameter("TransferType", CashServerMappingSchema.Instance.ConvertParameterValue(product.TransferType, typeof(Brarovo.Data.ProductTransferType)) );
			if (product.TaxCategory != null)
			{
                command.AddParameter("TaxCategory", product.TaxCategory.Id );
			}
			else
			{
                command.AddParameter("TaxCategory", DBNull.Value );
			}
			if (product.CookingPlaceType != null)
			{
                command.AddParameter("CookingPlaceType", product.CookingPlaceType.Id );
			}
			else
			{
                command.AddParameter("CookingPlaceType", DBNull.Value );
			}
            command.AddParameter("CookWithMainDish", product.CookWithMainDish );
			if (product.Category != null)
			{
                command.AddParameter("Category", product.Category.Id );
			}
			else
			{
                command.AddParameter("Category", DBNull.Value );
			}
            command.AddParameter("UseBalanceForSell", product.UseBalanceForSell );
            command.AddParameter("UseBalanceForInventory", product.UseBalanceForInventory );
			if (product.MeasuringUnit != null)
			{
                command.AddParameter("MeasuringUnit", product.MeasuringUnit.Id );
			}
			else
			{
                command.AddParameter("MeasuringUnit", DBNull.Value );
			}
			// ExpirationTime always goes through ConvertParameterValue with TimeSpan as the type,
			// like the TimeSpan conversion in Read.
			command.AddParameter("ExpirationTime", CashServerMappingSchema.Instance.ConvertParameterValue(product.ExpirationTime, typeof(TimeSpan)) );
			if (product.Description != null)
			{
                command.AddParameter("Description", product.Description );
			}
			else
			{
                command.AddParameter("Description", DBNull.Value );
			}
            command.AddParameter("PrintOnAdd", product.PrintOnAdd );
			if (product.FullName != null)
			{
                command.AddParameter("FullName", product.FullName );
			}
			else
			{
                command.AddParameter("FullName", DBNull.Value );
			}
			if (product.FullNameEnglish != null)
			{
                command.AddParameter("FullNameEnglish", product.FullNameEnglish );
			}
			else
			{
                command.AddParameter("FullNameEnglish", DBNull.Value );
			}
			if (product.DescriptionEnglish != null)
			{
                command.AddParameter("DescriptionEnglish", product.DescriptionEnglish );
			}
			else
			{
                command.AddParameter("DescriptionEnglish", DBNull.Value );
			}
			if (product.KitchenName != null)
			{
                command.AddParameter("KitchenName", product.KitchenName );
			}
			else
			{
                command.AddParameter("KitchenName", DBNull.Value );
			}
            command.AddParameter("AmountIndependentOfParentAmount", product.AmountIndependentOfParentAmount );
			if (product.AccountingCategory != null)
			{
                command.AddParameter("AccountingCategory", product.AccountingCategory.Id );
			}
			else
			{
                command.AddParameter("AccountingCategory", DBNull.Value );
			}
            command.AddParameter("SalePrice", product.SalePrice );
            command.AddParameter("CanSetOpenPrice", product.CanSetOpenPrice );
			if (product.DefaultCourse != null)
			{
                // When DefaultCourse has a value, the bound value is the int itself rather than
                // the nullable wrapper.
                command.AddParameter("DefaultCourse", product.DefaultCourse.Value );
			}
			else
			{
                command.AddParameter("DefaultCourse", DBNull.Value );
			}
			if (product.OuterEconomicActivityNomenclatureCode != null)
			{
                command.AddParameter("OuterEconomicActivityNomenclatureCode", product.OuterEconomicActivityNomenclatureCode.Id );
			}
			else
			{
                command.AddParameter("OuterEconomicActivityNomenclatureCode", DBNull.Value );
			}
			if (product.UzFiscalCode != null)
			{
                command.AddParameter("UzFiscalCode", product.UzFiscalCode );
			}
			else
			{
                command.AddParameter("UzFiscalCode", DBNull.Value );
			}
            command.AddParameter("CanChangeCookedDishAmount", product.CanChangeCookedDishAmount );
            command.AddParameter("IsIncludedInMenuDefault", product.IsIncludedInMenuDefault );
            // The parameter is named IsFlyerProgram to match the column, while the value comes
            // from IsFlyerProgramCore.
            command.AddParameter("IsFlyerProgram", product.IsFlyerProgramCore );
            command.AddParameter("IsForPurchase", product.IsForPurchase );
			if (product.InvoiceSupplier != null)
			{
                command.AddParameter("InvoiceSupplier", product.InvoiceSupplier.Id );
			}
			else
			{
                command.AddParameter("InvoiceSupplier", DBNull.Value );
			}
            command.AddParameter("UnitWeight", product.UnitWeight );
            command.AddParameter("IsCalculatedUnitWeight", product.IsCalculatedUnitWeight );
			if (product.Scale != null)
			{
                command.AddParameter("Scale", product.Scale.Id );
			}
			else
			{
                command.AddParameter("Scale", DBNull.Value );
			}
			if (product.ModifierSchema != null)
			{
                command.AddParameter("ModifierSchema", product.ModifierSchema.Id );
			}
			else
			{
                command.AddParameter("ModifierSchema", DBNull.Value );
			}
            // Runs the INSERT on whatever transaction the command carries and returns the
            // affected-row count from ExecuteNonQueryChecked. Committing is left to the owner of
            // that transaction.
            return command.ExecuteNonQueryChecked();
        }

		/// <summary>
		/// Try update value in DB. 
		/// WARNING! This method don't commit! Please do it yourself.
		/// </summary>
		/// <param name="product">Element, not null</param>
		/// <param name="command">Command to use, not null</param>
        public static Int32 Update(Product product, IDbCommand command)
        {
            // The same argument checks as Insert, made before the command's text or parameters
            // change.
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Every column except Id is set from the Product, and Id only selects the row, so
            // Update never changes a row's key. The parameter set matches Insert one for one, so
            // the two methods have to change together.
            command.CommandText = "UPDATE [Products] SET [Revision]=@Revision, [Deleted]=@Deleted, [NameValue]=@NameValue, [NameResourceId]=@NameResourceId, [ParentId]=@ParentId, [Color]=@Color, [FontColor]=@FontColor, [Position]=@Position, [Num]=@Num, [ImageId]=@ImageId, [FastCode]=@FastCode, [PrechequePrintable]=@PrechequePrintable, [ChequePrintable]=@ChequePrintable, [Type]=@Type, [ItemCategory]=@ItemCategory, [TransferType]=@TransferType, [TaxCategory]=@TaxCategory, [CookingPlaceType]=@CookingPlaceType, [CookWithMainDish]=@CookWithMainDish, [Category]=@Category, [UseBalanceForSell]=@UseBalanceForSell, [UseBalanceForInventory]=@UseBalanceForInventory, [MeasuringUnit]=@MeasuringUnit, [ExpirationTime]=@ExpirationTime, [Description]=@Description, [PrintOnAdd]=@PrintOnAdd, [FullName]=@FullName, [FullNameEnglish]=@FullNameEnglish, [DescriptionEnglish]=@DescriptionEnglish, [KitchenName]=@KitchenName, [AmountIndependentOfParentAmount]=@AmountIndependentOfParentAmount, [AccountingCategory]=@AccountingCategory, [SalePrice]=@SalePrice, [CanSetOpenPrice]=@CanSetOpenPrice, [DefaultCourse]=@DefaultCourse, [OuterEconomicActivityNomenclatureCode]=@OuterEconomicActivityNomenclatureCode, [UzFiscalCode]=@UzFiscalCode, [CanChangeCookedDishAmount]=@CanChangeCookedDishAmount, [IsIncludedInMenuDefault]=@IsIncludedInMenuDefault, [IsFlyerProgram]=@IsFlyerProgram, [IsForPurchase]=@IsForPurchase, [InvoiceSupplier]=@InvoiceSupplier, [UnitWeight]=@UnitWeight, [IsCalculatedUnitWeight]=@IsCalculatedUnitWeight, [Scale]=@Scale, [ModifierSchema]=@ModifierSchema WHERE [Id]=@Id";
            // Keeps only this statement's parameters on a command that may still hold those of an
            // earlier Insert, Update or DELETE.
            command.Parameters.Clear();
            // @Id is bound like the other values but is used only in the WHERE clause.
            command.AddParameter("Id", product.Id );
            command.AddParameter("Revision", product.Revision );
            command.AddParameter("Deleted", product.Deleted );
			if (product.NameValue != null)
			{
                command.AddParameter("NameValue", product.NameValue );
			}
			else
			{
                command.AddParameter("NameValue", DBNull.Value );
			}
			if (product.NameResourceId != null)
			{
                command.AddParameter("NameResourceId", product.NameResourceId );
			}
			else
			{
                command.AddParameter("NameResourceId", DBNull.Value );
			}
			if (product.Parent != null)
			{
                // As in Insert, the parent is written as its Id into ParentId.
                command.AddParameter("ParentId", product.Parent.Id );
			}
			else
			{
                command.AddParameter("ParentId", DBNull.Value );
			}
			if (product.Color != null)
			{
                command.AddParameter("Color", CashServerMappingSchema.Instance.ConvertParameterValue(product.Color, typeof(Brarovo.CashServer.Services.Data.RgbColor?)) );
			}
			else
			{
                command.AddParameter("Color", DBNull.Value );
			}
			if (product.FontColor != null)
			{
                command.AddParameter("FontColor", CashServerMappingSchema.Instance.ConvertParameterValue(product.FontColor, typeof(Brarovo.CashServer.Services.Data.RgbColor?)) );
			}
			else
			{
                command.AddParameter("FontColor", DBNull.Value );
			}
            command.AddParameter("Position", product.Position );
            command.AddParameter("Num", product.Num );
			if (product.ImageId != null)
			{
                command.AddParameter("ImageId", product.ImageId.Value );
			}
			else
			{
                command.AddParameter("ImageId", DBNull.Value );
			}
            command.AddParameter("FastCode", product.FastCode );
            command.AddParameter("PrechequePrintable", product.PrechequePrintable );
            command.AddParameter("ChequePrintable", product.ChequePrintable );
			command.AddParameter("Type", CashServerMappingSchema.Instance.ConvertParameterValue(product.Type, typeof(Brarovo.Data.ProductType)) );
			if (product.ItemCategory != null)
			{
                command.AddParameter("ItemCategory", product.ItemCategory.Id );
			}
			else
			{
                command.AddParameter("ItemCategory", DBNull.Value );
			}
			command.AddParameter("TransferType", CashServerMappingSchema.Instance.ConvertParameterValue(product.TransferType, typeof(Brarovo.Data.ProductTransferType)) );
			if (product.TaxCategory != null)
			{
                command.AddParameter("TaxCategory", product.TaxCategory.Id );
			}
			else
			{
                command.AddParameter("TaxCategory", DBNull.Value );
			}
			if (product.CookingPlaceType != null)
			{
                command.AddParameter("CookingPlaceType", product.CookingPlaceType.Id );
			}
			else
			{
                command.AddParameter("CookingPlaceType", DBNull.Value );
			}
            command.AddParameter("CookWithMainDish", product.CookWithMainDish );
			if (product.Category != null)
			{
                command.AddParameter("Category", product.Category.Id );
			}
			else
			{
                command.AddParameter("Category", DBNull.Value );
			}
            command.AddParameter("UseBalanceForSell", product.UseBalanceForSell );
            command.AddParameter("UseBalanceForInventory", product.UseBalanceForInventory );
			if (product.MeasuringUnit != null)
			{
                command.AddParameter("MeasuringUnit", product.MeasuringUnit.Id );
			}
			else
			{
                command.AddParameter("MeasuringUnit", DBNull.Value );
			}
			command.AddParameter("ExpirationTime", CashServerMappingSchema.Instance.ConvertParameterValue(product.ExpirationTime, typeof(TimeSpan)) );
			if (product.Description != null)
			{
                command.AddParameter("Description", product.Description );
			}
			else
			{
                command.AddParameter("Description", DBNull.Value );
			}
            command.AddParameter("PrintOnAdd", product.PrintOnAdd );
			if (product.FullName != null)
			{
                command.AddParameter("FullName", product.FullName );
			}
			else
			{
                command.AddParameter("FullName", DBNull.Value );
			}
			if (product.FullNameEnglish != null)
			{
                command.AddParameter("FullNameEnglish", product.FullNameEnglish );
			}
			else
			{
                command.AddParameter("FullNameEnglish", DBNull.Value );
			}
			if (product.DescriptionEnglish != null)
			{
                command.AddParameter("DescriptionEnglish", product.DescriptionEnglish );
			}
			else
			{
                command.AddParameter("DescriptionEnglish", DBNull.Value );
			}
			if (product.KitchenName != null)
			{
                command.AddParameter("KitchenName", product.KitchenName );
			}
			else
			{
                command.AddParameter("KitchenName", DBNull.Value );
			}
            command.AddParameter("AmountIndependentOfParentAmount", product.AmountIndependentOfParentAmount );
			if (product.AccountingCategory != null)
			{
                command.AddParameter("AccountingCategory", product.AccountingCategory.Id );
			}
			else
			{
                command.AddParameter("AccountingCategory", DBNull.Value );
			}
            command.AddParameter("SalePrice", product.SalePrice );
            command.AddParameter("CanSetOpenPrice", product.CanSetOpenPrice );
			if (product.DefaultCourse != null)
			{
                command.AddParameter("DefaultCourse", product.DefaultCourse.Value );
			}
			else
			{
                command.AddParameter("DefaultCourse", DBNull.Value );
			}
			if (product.OuterEconomicActivityNomenclatureCode != null)
			{
                command.AddParameter("OuterEconomicActivityNomenclatureCode", product.OuterEconomicActivityNomenclatureCode.Id );
			}
			else
			{
                command.AddParameter("OuterEconomicActivityNomenclatureCode", DBNull.Value );
			}
			if (product.UzFiscalCode != null)
			{
                command.AddParameter("UzFiscalCode", product.UzFiscalCode );
			}
			else
			{
                command.AddParameter("UzFiscalCode", DBNull.Value );
			}
            command.AddParameter("CanChangeCookedDishAmount", product.CanChangeCookedDishAmount );
            command.AddParameter("IsIncludedInMenuDefault", product.IsIncludedInMenuDefault );
            // The value comes from IsFlyerProgramCore, and the parameter name matches the
            // IsFlyerProgram column.
            command.AddParameter("IsFlyerProgram", product.IsFlyerProgramCore );
            command.AddParameter("IsForPurchase", product.IsForPurchase );
			if (product.InvoiceSupplier != null)
			{
                command.AddParameter("InvoiceSupplier", product.InvoiceSupplier.Id );
			}
			else
			{
                command.AddParameter("InvoiceSupplier", DBNull.Value );
			}
            command.AddParameter("UnitWeight", product.UnitWeight );
            command.AddParameter("IsCalculatedUnitWeight", product.IsCalculatedUnitWeight );
			if (product.Scale != null)
			{
                command.AddParameter("Scale", product.Scale.Id );
			}
			else
			{
                command.AddParameter("Scale", DBNull.Value );
			}
			if (product.ModifierSchema != null)
			{
                command.AddParameter("ModifierSchema", product.ModifierSchema.Id );
			}
			else
			{
                command.AddParameter("ModifierSchema", DBNull.Value );
			}
            // The returned count is what UpdateOrInsertAndDelete tests. A count of 0 means no row
            // had this Id, and that caller answers it with an Insert.
            return command.ExecuteNonQueryChecked();
        }

		/// <summary>
		/// Try to update single row in DB, and if row doesn't exists in DB - insert it.
		/// This should not be used in big batch operations! For such cases try the batch version of this method.
		/// </summary>
		/// <param name="product">Element, not null</param>
		/// <param name="transaction">Transaction to use (with it's connection), not null</param>
		public static void UpdateOrInsert(Product product, IDbTransaction transaction)
		{
		    // The null check is made here because an array wrapping null would pass the batch
		    // method's null check on the collection.
		    if (product == null) {
                throw new ArgumentNullException("product");
            }
            // A one-element array reuses the batch path, with its Update-then-Insert logic and no
            // deletes.
            UpdateOrInsert(new[]{product}, transaction);
		}

		/// <summary>
		/// Try to update rows in DB, and if row doesn't exists in DB - insert it.
		/// </summary>
		/// <param name="products">Data to save, not null</param>
		/// <param name="transaction">Transaction to use (with it's connection), not null</param>
		public static void UpdateOrInsert(IReadOnlyCollection<Product> products, IDbTransaction transaction)
		{
			// An empty delete list means UpdateOrInsertAndDelete only saves. onUpdate stays null,
			// so no callback runs for updated rows.
			UpdateOrInsertAndDelete(products, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// Save changes in the table and delete/update rows.
		/// </summary>
		/// <param name="products">Data to save, not null</param>
		/// <param name="idsToDelete">Rows to delete, not null</param>
		/// <param name="transaction">Transaction to use, not null</param>
		/// <param name="onUpdate">Action to do on update (for concurrency check, etc)</param>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<Product> products, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<Product> onUpdate = null)
		{
			// All three required arguments are checked before a command is created; onUpdate may
			// be null.
			if (products == null) {
				throw new ArgumentNullException(nameof(products));
			}
		    if (idsToDelete == null) {
		        throw new ArgumentNullException(nameof(idsToDelete));
		    }
            if (transaction == null) {
                throw new ArgumentNullException("transaction");
            }
			// One command is created on the transaction's connection and reused for every
			// statement, and each write method resets its text and parameters. The command is
			// disposed at the end, but the transaction is neither committed nor rolled back here.
			using (var command = transaction.Connection.CreateCommand()) {
                // Every statement below runs in the caller's transaction, which the caller commits
                // or rolls back afterwards.
                command.Transaction = transaction;

				foreach (var product in products)
				{
					// Update is tried first. A count of exactly 1 means the row was rewritten, so
					// onUpdate runs and Insert is skipped. Example: for products A (row exists)
					// and B (no row), Update(A) returns 1 and onUpdate(A) runs; Update(B) returns
					// 0, so Insert(B) follows.
					if (Update(product, command) == 1)
					{
					    // The callback runs after the row is written, inside the same transaction.
					    // If it throws, the loop stops, the remaining products are not saved, and
					    // the command is still disposed.
					    onUpdate?.Invoke(product);
					    continue;
					}
					// Reached for any count other than 1. If the same Product appears twice in the
					// list, the second pass finds the row the first pass inserted and updates it.
					Insert(product, command);
				}
				// Deletes run after all saves, so an Id present both in products and in
				// idsToDelete ends up deleted. The text and parameters are set again on every
				// pass, and the count each DELETE returns is not used by this loop.
				foreach (var id in idsToDelete) {
                    command.CommandText = "DELETE FROM [Products] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
				}
			}
		}
    }
}
