/*
 * Maps rows of the Products table in a SQL Server Compact database to Product entities and back.
 * It opens the table directly (TableDirect) and finds rows by seeking the primary-key index
 * instead of issuing SQL text. Column ordinals are resolved once, from the first result set
 * opened, and cached in a static container that every read and write then uses by position. Each
 * public entry point that opens a result set calls EnsureColumnIndices before touching
 * ColumnIndices. Reading builds each entity through a deserialization context, which turns
 * foreign-key Guids into related entities. Writing seeks each product by Id inside a caller's
 * transaction to choose between updating and inserting, then deletes rows by id.
 */
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    // ReSharper disable RedundantNameQualifier
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Data;
    using global::System.Data.Common;
    using global::System.Data.Linq;
    using global::System.Data.Linq.Mapping;
    using global::System.Data.OleDb;
    using global::System.Data.SqlServerCe;

    using global::Brarovo.CashServer.Data;
    using Brarovo.CashServer.Services.Data;
    using global::Brarovo.Data;
    using global::Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using global::Brarovo.Framework.Data;
    using global::Brarovo.Framework.Data.Linq;
    using global::Brarovo.Framework.Data.Linq.Annotations;
    using global::IxteMex;
    using global::IxteMex.Api;
    // ReSharper restore RedundantNameQualifier

    using global::BLToolkit.Common;
    using global::BLToolkit.Mapping;
    using global::BLToolkit.Mapping.Construction;
    using global::BLToolkit.Reflection;

    /// <summary>
    /// Holds no per-call state: the only mutable member is the static ordinal cache, so every
    /// caller in the process shares one column layout for the Products table.
    /// </summary>
    internal static class ProductHelpers
    {
        #region Fields

        /// <summary>
        /// With CommandType.TableDirect the command text is the table name itself, not a query, so
        /// this value must match the table exactly.
        /// </summary>
        public const string TableName = "Products";

        /// <summary>
        /// ReadOrDefault and UpdateOrInsertAndDelete set this index on their commands so that Seek
        /// can locate a row from the single Guid passed as the key value.
        /// </summary>
        public const string PkIndexName = "PK_Products";

        /// <summary>
        /// Stays null until the first EnsureColumnIndices call. After that the early return there
        /// keeps the reference from being replaced, except by a racing first initialisation.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        #endregion
        #region Properties

        /// <summary>
        /// Any code path that reads from or writes to a record must run after ordinals are known.
        /// Read, Insert and Update do not initialise the cache themselves, so calling them before
        /// ReadAll, ReadOrDefault, UpdateOrInsertAndDelete or an explicit EnsureColumnIndices
        /// throws here.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null) {
                    throw new InvalidOperationException("Column indices for Product haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The first result set passed in fixes the ordinals for the whole process. Every later
        /// result set is read and written by those same positions, so all of them must expose the
        /// Products columns in the same order.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            // As retrieved ColumnIndices is shared between threads and is immutable,
            // we just need to ensure that the container is initialized.
            // No synchronization is needed, as we don't care if the container gets initialized more than 1 time. 
            if (columnIndices != null) {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Reads the row the record is currently positioned on; callers must have moved onto a row
        /// first, with Read after a Seek or inside a Read loop. Nullable columns are guarded with
        /// IsDBNull and become null. Columns read without a guard, such as Revision, Num, FastCode,
        /// Description, MeasuringUnit, SalePrice and the flags, must hold a value, or the typed
        /// getter fails.
        /// </summary>
        public static Product Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null) {
                throw new ArgumentNullException("record");
            }
            if (deserializationContext == null) {
                throw new ArgumentNullException("deserializationContext");
            }

            // The Id is read before the entity exists because the context needs it to create the
            // root entity. The same column is then assigned onto the entity again below.
            var id = record.GetGuid(ColumnIndices.Id);

            // ReSharper disable UseObjectOrCollectionInitializer
            var entity = deserializationContext.CreateRootEntity<Product>(id, typeof(Product));
            entity.Id = record.GetGuid(ColumnIndices.Id);
            entity.Revision = record.GetInt32(ColumnIndices.Revision);
            entity.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            entity.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
            entity.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
            // A reference column stores only the related entity's Guid. ConvertChangeType receives
            // the context along with the Guid and returns the related entity, while a NULL column
            // leaves the reference null without calling the converter.
            entity.Parent = record.IsDBNull(ColumnIndices.Parent) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IProductGroup>(record.GetGuid(ColumnIndices.Parent), deserializationContext);
            // Colour columns are read as raw values and turned into RgbColor? by the mapping
            // schema. The DBNull check runs first, so the converter only ever sees stored values.
            entity.Color = record.IsDBNull(ColumnIndices.Color) ? null : (System.Nullable<global::Brarovo.CashServer.Services.Data.RgbColor>)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Color), typeof(global::Brarovo.CashServer.Services.Data.RgbColor?));
            entity.FontColor = record.IsDBNull(ColumnIndices.FontColor) ? null : (System.Nullable<global::Brarovo.CashServer.Services.Data.RgbColor>)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.FontColor), typeof(global::Brarovo.CashServer.Services.Data.RgbColor?));
            entity.Position = record.GetInt32(ColumnIndices.Position);
            entity.Num = record.GetString(ColumnIndices.Num);
            entity.ImageId = record.IsDBNull(ColumnIndices.ImageId) ? null : (System.Nullable<System.Guid>)record.GetGuid(ColumnIndices.ImageId);
            entity.FastCode = record.GetString(ColumnIndices.FastCode);
            entity.PrechequePrintable = record.GetBoolean(ColumnIndices.PrechequePrintable);
            entity.ChequePrintable = record.GetBoolean(ColumnIndices.ChequePrintable);
            // Type has no DBNull check, so every row must carry a value that the mapping schema
            // can convert to ProductType.
            entity.Type = (global::Brarovo.Data.ProductType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Type), typeof(global::Brarovo.Data.ProductType));
            entity.ItemCategory = record.IsDBNull(ColumnIndices.ItemCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IProductItemCategory>(record.GetGuid(ColumnIndices.ItemCategory), deserializationContext);
            // TransferType, unlike Type, may be NULL; only non-null raw values go through the enum
            // conversion.
            entity.TransferType = record.IsDBNull(ColumnIndices.TransferType) ? null : (global::Brarovo.Data.ProductTransferType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.TransferType), typeof(global::Brarovo.Data.ProductTransferType));
            entity.TaxCategory = record.IsDBNull(ColumnIndices.TaxCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.ITaxCategory>(record.GetGuid(ColumnIndices.TaxCategory), deserializationContext);
            entity.CookingPlaceType = record.IsDBNull(ColumnIndices.CookingPlaceType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.ICookingPlaceType>(record.GetGuid(ColumnIndices.CookingPlaceType), deserializationContext);
            entity.CookWithMainDish = record.GetBoolean(ColumnIndices.CookWithMainDish);
            entity.Category = record.IsDBNull(ColumnIndices.Category) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IProductCategory>(record.GetGuid(ColumnIndices.Category), deserializationContext);
            entity.UseBalanceForSell = record.GetBoolean(ColumnIndices.UseBalanceForSell);
            entity.UseBalanceForInventory = record.GetBoolean(ColumnIndices.UseBalanceForInventory);
            // MeasuringUnit is the only reference column read without a DBNull check, so every row
            // must carry one. Insert and Update likewise dereference product.MeasuringUnit
            // unconditionally.
            entity.MeasuringUnit = CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IMeasuringUnit>(record.GetGuid(ColumnIndices.MeasuringUnit), deserializationContext);
            // ExpirationTime is stored in a form the mapping schema converts to TimeSpan. Insert
            // and Update apply the reverse conversion with ConvertParameterValue.
            entity.ExpirationTime = (global::System.TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.ExpirationTime), typeof(global::System.TimeSpan));
            entity.Description = record.GetString(ColumnIndices.Description);
            entity.PrintOnAdd = record.GetBoolean(ColumnIndices.PrintOnAdd);
            entity.FullName = record.IsDBNull(ColumnIndices.FullName) ? null : record.GetString(ColumnIndices.FullName);
            entity.FullNameEnglish = record.IsDBNull(ColumnIndices.FullNameEnglish) ? null : record.GetString(ColumnIndices.FullNameEnglish);
            entity.DescriptionEnglish = record.IsDBNull(ColumnIndices.DescriptionEnglish) ? null : record.GetString(ColumnIndices.DescriptionEnglish);
            entity.KitchenName = record.IsDBNull(ColumnIndices.KitchenName) ? null : record.GetString(ColumnIndices.KitchenName);
            entity.AmountIndependentOfParentAmount = record.GetBoolean(ColumnIndices.AmountIndependentOfParentAmount);
            entity.AccountingCategory = record.IsDBNull(ColumnIndices.AccountingCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IAccountingCategory>(record.GetGuid(ColumnIndices.AccountingCategory), deserializationContext);
            entity.SalePrice = record.GetDecimal(ColumnIndices.SalePrice);
            entity.CanSetOpenPrice = record.GetBoolean(ColumnIndices.CanSetOpenPrice);
            entity.DefaultCourse = record.IsDBNull(ColumnIndices.DefaultCourse) ? null : (System.Nullable<int>)record.GetInt32(ColumnIndices.DefaultCourse);
            entity.OuterEconomicActivityNomenclatureCode = record.IsDBNull(ColumnIndices.OuterEconomicActivityNomenclatureCode) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(record.GetGuid(ColumnIndices.OuterEconomicActivityNomenclatureCode), deserializationContext);
            entity.UzFiscalCode = record.IsDBNull(ColumnIndices.UzFiscalCode) ? null : record.GetString(ColumnIndices.UzFiscalCode);
            entity.CanChangeCookedDishAmount = record.GetBoolean(ColumnIndices.CanChangeCookedDishAmount);
            entity.IsIncludedInMenuDefault = record.GetBoolean(ColumnIndices.IsIncludedInMenuDefault);
            entity.IsFlyerProgramCore = record.GetBoolean(ColumnIndices.IsFlyerProgramCore);
            entity.IsForPurchase = record.GetBoolean(ColumnIndices.IsForPurchase);
            entity.InvoiceSupplier = record.IsDBNull(ColumnIndices.InvoiceSupplier) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.InvoiceSupplier), deserializationContext);
            entity.UnitWeight = record.GetDecimal(ColumnIndices.UnitWeight);
            entity.IsCalculatedUnitWeight = record.GetBoolean(ColumnIndices.IsCalculatedUnitWeight);
            entity.Scale = record.IsDBNull(ColumnIndices.Scale) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IProductScale>(record.GetGuid(ColumnIndices.Scale), deserializationContext);
            entity.ModifierSchema = record.IsDBNull(ColumnIndices.ModifierSchema) ? null : CashServerMappingSchema.Instance.ConvertChangeType<global::Brarovo.CashServer.Services.Data.IModifierSchema>(record.GetGuid(ColumnIndices.ModifierSchema), deserializationContext);
            // ReSharper restore UseObjectOrCollectionInitializer

            deserializationContext.OnDeserialized(entity);
            entity.AfterDeserialization();
            return entity;
        }

        /// <summary>
        /// Creates a throwaway command on the connection and delegates. The inner overload builds
        /// the whole list before returning, so disposing the command here does not cut the read
        /// short.
        /// </summary>
        public static IReadOnlyList<Product> ReadAll(SqlCeConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null) {
                throw new ArgumentNullException("connection");
            }
            if (deserializationContext == null) {
                throw new ArgumentNullException("deserializationContext");
            }

            using (var command = connection.CreateCommand()) {
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Overwrites the command's Transaction, CommandType and CommandText, so any earlier
        /// settings on a reused command are lost and the read runs outside any transaction. No
        /// filter is applied, so the list contains every row, including rows whose Deleted flag is
        /// true. An empty table yields an empty list.
        /// </summary>
        public static IReadOnlyList<Product> ReadAll(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null) {
                throw new ArgumentNullException("command");
            }
            if (deserializationContext == null) {
                throw new ArgumentNullException("deserializationContext");
            }

            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            // Rows are materialised eagerly because the result set is disposed when the using
            // block ends.
            var result = new List<Product>();

            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
                // Must run before the loop, since Read looks up every column through
                // ColumnIndices.
                EnsureColumnIndices(resultSet);

                while (resultSet.Read()) {
                    result.Add(Read(resultSet, deserializationContext));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the product whose primary key equals id, or null when no row matches. The lookup
        /// goes through an index seek rather than a scan, and the read runs outside any
        /// transaction.
        /// </summary>
        public static Product ReadOrDefault(SqlCeConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null) {
                throw new ArgumentNullException("connection");
            }
            if (deserializationContext == null) {
                throw new ArgumentNullException("deserializationContext");
            }

            using (var command = new SqlCeCommand(TableName, connection) { CommandType = CommandType.TableDirect, IndexName = PkIndexName, Transaction = null })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
                EnsureColumnIndices(resultSet);

                // FirstEqual with the single Guid key matches a row on the PK index. A false
                // result means no row has that Id.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id)) {
                    return null;
                }

                // Seek only positions the cursor; Read moves onto the matched row so that
                // Read(record, ...) sees its values.
                resultSet.Read();
                return Read(resultSet, deserializationContext);
            }
        }

        /// <summary>
        /// Adds one new row to an updatable result set the caller has opened on the Products table.
        /// Each column is written from the product: references store the related entity's Id, and
        /// null strings, null references and empty nullable values get SetDefault instead of a
        /// value. Num, FastCode and Description are passed to SetString without a null check.
        /// </summary>
        public static void Insert(Product product, SqlCeResultSet resultSet)
        {
            if (product == null) {
                throw new ArgumentNullException("product");
            }
            if (resultSet == null) {
                throw new ArgumentNullException("resultSet");
            }

            // CreateRecord yields a detached record. Nothing reaches the table until InsertChecked
            // below, so an exception while filling columns adds no row.
            var record = resultSet.CreateRecord();
            // Insert is the only writer of Id; Update never touches it.
            record.SetGuid(ColumnIndices.Id, product.Id);
            record.SetInt32(ColumnIndices.Revision, product.Revision);
            record.SetBoolean(ColumnIndices.Deleted, product.Deleted);
            
            if (product.NameValue != null) {
                record.SetString(ColumnIndices.NameValue, product.NameValue);
            } else {
                record.SetDefault(ColumnIndices.NameValue);
            }
            
            if (product.NameResourceId != null) {
                record.SetString(ColumnIndices.NameResourceId, product.NameResourceId);
            } else {
                record.SetDefault(ColumnIndices.NameResourceId);
            }
            
            // Only the Id of the parent entity is persisted. Read rebuilds the reference from it
            // through the deserialization context.
            if (product.Parent != null) {
                record.SetGuid(ColumnIndices.Parent, product.Parent.Id);
            } else {
                record.SetDefault(ColumnIndices.Parent);
            }
            
            // Colour values go through ConvertParameterValue even when null, instead of the
            // SetDefault branch used for other optional columns. The mapping schema therefore
            // decides what a missing colour is stored as.
            record.SetValue(ColumnIndices.Color, CashServerMappingSchema.Instance.ConvertParameterValue(product.Color, typeof(global::Brarovo.CashServer.Services.Data.RgbColor?)));
            record.SetValue(ColumnIndices.FontColor, CashServerMappingSchema.Instance.ConvertParameterValue(product.FontColor, typeof(global::Brarovo.CashServer.Services.Data.RgbColor?)));
            record.SetInt32(ColumnIndices.Position, product.Position);
            record.SetString(ColumnIndices.Num, product.Num);
            
            if (product.ImageId.HasValue) {
                record.SetGuid(ColumnIndices.ImageId, product.ImageId.Value);
            } else {
                record.SetDefault(ColumnIndices.ImageId);
            }
            
            record.SetString(ColumnIndices.FastCode, product.FastCode);
            record.SetBoolean(ColumnIndices.PrechequePrintable, product.PrechequePrintable);
            record.SetBoolean(ColumnIndices.ChequePrintable, product.ChequePrintable);
            // Mirrors the ConvertChangeType in Read: the enum is converted by the mapping schema
            // to the column's storage form.
            record.SetValue(ColumnIndices.Type, CashServerMappingSchema.Instance.ConvertParameterValue(product.Type, typeof(global::Brarovo.Data.ProductType)));
            
            if (product.ItemCategory != null) {
                record.SetGuid(ColumnIndices.ItemCategory, product.ItemCategory.Id);
            } else {
                record.SetDefault(ColumnIndices.ItemCategory);
            }
            
            // TransferType is nullable on the entity, yet it is passed straight to the converter
            // with no SetDefault branch, like the colours.
            record.SetValue(ColumnIndices.TransferType, CashServerMappingSchema.Instance.ConvertParameterValue(product.TransferType, typeof(global::Brarovo.Data.ProductTransferType)));
            
            if (product.TaxCategory != null) {
                record.SetGuid(ColumnIndices.TaxCategory, product.TaxCategory.Id);
            } else {
                record.SetDefault(ColumnIndices.TaxCategory);
            }
            
            if (product.CookingPlaceType != null) {
                record.SetGuid(ColumnIndices.CookingPlaceType, product.CookingPlaceType.Id);
            } else {
                record.SetDefault(ColumnIndices.CookingPlaceType);
            }
            
            record.SetBoolean(ColumnIndices.CookWithMainDish, product.CookWithMainDish);
            
            if (product.Category != null) {
                record.SetGuid(ColumnIndices.Category, product.Category.Id);
            } else {
                record.SetDefault(ColumnIndices.Category);
            }
            
            record.SetBoolean(ColumnIndices.UseBalanceForSell, product.UseBalanceForSell);
            record.SetBoolean(ColumnIndices.UseBalanceForInventory, product.UseBalanceForInventory);
            // product.MeasuringUnit is dereferenced without a check, so a product with no
            // measuring unit throws NullReferenceException here, before the row is inserted.
            record.SetGuid(ColumnIndices.MeasuringUnit, product.MeasuringUnit.Id);
            record.SetValue(ColumnIndices.ExpirationTime, CashServerMappingSchema.Instance.ConvertParameterValue(product.ExpirationTime, typeof(global::System.TimeSpan)));
            record.SetString(ColumnIndices.Description, product.Description);
            record.SetBoolean(ColumnIndices.PrintOnAdd, product.PrintOnAdd);
            
            if (product.FullName != null) {
                record.SetString(ColumnIndices.FullName, product.FullName);
            } else {
                record.SetDefault(ColumnIndices.FullName);
            }
            
            if (product.FullNameEnglish != null) {
                record.SetString(ColumnIndices.FullNameEnglish, product.FullNameEnglish);
            } else {
                record.SetDefault(ColumnIndices.FullNameEnglish);
            }
            
            if (product.DescriptionEnglish != null) {
                record.SetString(ColumnIndices.DescriptionEnglish, product.DescriptionEnglish);
            } else {
                record.SetDefault(ColumnIndices.DescriptionEnglish);
            }
            
            if (product.KitchenName != null) {
                record.SetString(ColumnIndices.KitchenName, product.KitchenName);
            } else {
                record.SetDefault(ColumnIndices.KitchenName);
            }
            
            record.SetBoolean(ColumnIndices.AmountIndependentOfParentAmount, product.AmountIndependentOfParentAmount);
            
            if (product.AccountingCategory != null) {
                record.SetGuid(ColumnIndices.AccountingCategory, product.AccountingCategory.Id);
            } else {
                record.SetDefault(ColumnIndices.AccountingCategory);
            }
            
            record.SetDecimal(ColumnIndices.SalePrice, product.SalePrice);
            record.SetBoolean(ColumnIndices.CanSetOpenPrice, product.CanSetOpenPrice);
            
            // DefaultCourse is a nullable int rather than a reference, so HasValue chooses between
            // writing the number and SetDefault.
            if (product.DefaultCourse.HasValue) {
                record.SetInt32(ColumnIndices.DefaultCourse, product.DefaultCourse.Value);
            } else {
                record.SetDefault(ColumnIndices.DefaultCourse);
            }
            
            if (product.OuterEconomicActivityNomenclatureCode != null) {
                record.SetGuid(ColumnIndices.OuterEconomicActivityNomenclatureCode, product.OuterEconomicActivityNomenclatureCode.Id);
            } else {
                record.SetDefault(ColumnIndices.OuterEconomicActivityNomenclatureCode);
            }
            
            if (product.UzFiscalCode != null) {
                record.SetString(ColumnIndices.UzFiscalCode, product.UzFiscalCode);
            } else {
                record.SetDefault(ColumnIndices.UzFiscalCode);
            }
            
            record.SetBoolean(ColumnIndices.CanChangeCookedDishAmount, product.CanChangeCookedDishAmount);
            record.SetBoolean(ColumnIndices.IsIncludedInMenuDefault, product.IsIncludedInMenuDefault);
            record.SetBoolean(ColumnIndices.IsFlyerProgramCore, product.IsFlyerProgramCore);
            record.SetBoolean(ColumnIndices.IsForPurchase, product.IsForPurchase);
            
            if (product.InvoiceSupplier != null) {
                record.SetGuid(ColumnIndices.InvoiceSupplier, product.InvoiceSupplier.Id);
            } else {
                record.SetDefault(ColumnIndices.InvoiceSupplier);
            }
            
            record.SetDecimal(ColumnIndices.UnitWeight, product.UnitWeight);
            record.SetBoolean(ColumnIndices.IsCalculatedUnitWeight, product.IsCalculatedUnitWeight);
            
            if (product.Scale != null) {
                record.SetGuid(ColumnIndices.Scale, product.Scale.Id);
            } else {
                record.SetDefault(ColumnIndices.Scale);
            }
            
            if (product.ModifierSchema != null) {
                record.SetGuid(ColumnIndices.ModifierSchema, product.ModifierSchema.Id);
            } else {
                record.SetDefault(ColumnIndices.ModifierSchema);
            }

            // The row is added only here, after every column has been set on the record.
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Despite its name, the record parameter is the caller's result set, already positioned by
        /// a successful Seek on the product's Id. Every column except Id is overwritten with the
        /// same rules as Insert, so the key found by the seek is kept.
        /// </summary>
        public static void Update(Product product, SqlCeResultSet record)
        {
            if (product == null) {
                throw new ArgumentNullException("product");
            }
            if (record == null) {
                throw new ArgumentNullException("record");
            }

            // After a Seek the row must be read before its columns can be set, matching the Read
            // call in ReadOrDefault.
            record.Read();

            // Id is skipped: the row was located by Id, so the key already matches the product.
            record.SetInt32(ColumnIndices.Revision, product.Revision);
            record.SetBoolean(ColumnIndices.Deleted, product.Deleted);
            
            if (product.NameValue != null) {
                record.SetString(ColumnIndices.NameValue, product.NameValue);
            } else {
                record.SetDefault(ColumnIndices.NameValue);
            }
            
            if (product.NameResourceId != null) {
                record.SetString(ColumnIndices.NameResourceId, product.NameResourceId);
            } else {
                record.SetDefault(ColumnIndices.NameResourceId);
            }
            
            if (product.Parent != null) {
                record.SetGuid(ColumnIndices.Parent, product.Parent.Id);
            } else {
                record.SetDefault(ColumnIndices.Parent);
            }
            
            record.SetValue(ColumnIndices.Color, CashServerMappingSchema.Instance.ConvertParameterValue(product.Color, typeof(global::Brarovo.CashServer.Services.Data.RgbColor?)));
            record.SetValue(ColumnIndices.FontColor, CashServerMappingSchema.Instance.ConvertParameterValue(product.FontColor, typeof(global::Brarovo.CashServer.Services.Data.RgbColor?)));
            record.SetInt32(ColumnIndices.Position, product.Position);
            record.SetString(ColumnIndices.Num, product.Num);
            
            if (product.ImageId.HasValue) {
                record.SetGuid(ColumnIndices.ImageId, product.ImageId.Value);
            } else {
                record.SetDefault(ColumnIndices.ImageId);
            }
            
            record.SetString(ColumnIndices.FastCode, product.FastCode);
            record.SetBoolean(ColumnIndices.PrechequePrintable, product.PrechequePrintable);
            record.SetBoolean(ColumnIndices.ChequePrintable, product.ChequePrintable);
            record.SetValue(ColumnIndices.Type, CashServerMappingSchema.Instance.ConvertParameterValue(product.Type, typeof(global::Brarovo.Data.ProductType)));
            
            if (product.ItemCategory != null) {
                record.SetGuid(ColumnIndices.ItemCategory, product.ItemCategory.Id);
            } else {
                record.SetDefault(ColumnIndices.ItemCategory);
            }
            
            record.SetValue(ColumnIndices.TransferType, CashServerMappingSchema.Instance.ConvertParameterValue(product.TransferType, typeof(global::Brarovo.Data.ProductTransferType)));
            
            if (product.TaxCategory != null) {
                record.SetGuid(ColumnIndices.TaxCategory, product.TaxCategory.Id);
            } else {
                record.SetDefault(ColumnIndices.TaxCategory);
            }
            
            if (product.CookingPlaceType != null) {
                record.SetGuid(ColumnIndices.CookingPlaceType, product.CookingPlaceType.Id);
            } else {
                record.SetDefault(ColumnIndices.CookingPlaceType);
            }
            
            record.SetBoolean(ColumnIndices.CookWithMainDish, product.CookWithMainDish);
            
            if (product.Category != null) {
                record.SetGuid(ColumnIndices.Category, product.Category.Id);
            } else {
                record.SetDefault(ColumnIndices.Category);
            }
            
            record.SetBoolean(ColumnIndices.UseBalanceForSell, product.UseBalanceForSell);
            record.SetBoolean(ColumnIndices.UseBalanceForInventory, product.UseBalanceForInventory);
            // As in Insert, MeasuringUnit must be non-null or this line throws before
            // UpdateChecked writes anything.
            record.SetGuid(ColumnIndices.MeasuringUnit, product.MeasuringUnit.Id);
            record.SetValue(ColumnIndices.ExpirationTime, CashServerMappingSchema.Instance.ConvertParameterValue(product.ExpirationTime, typeof(global::System.TimeSpan)));
            record.SetString(ColumnIndices.Description, product.Description);
            record.SetBoolean(ColumnIndices.PrintOnAdd, product.PrintOnAdd);
            
            if (product.FullName != null) {
                record.SetString(ColumnIndices.FullName, product.FullName);
            } else {
                record.SetDefault(ColumnIndices.FullName);
            }
            
            if (product.FullNameEnglish != null) {
                record.SetString(ColumnIndices.FullNameEnglish, product.FullNameEnglish);
            } else {
                record.SetDefault(ColumnIndices.FullNameEnglish);
            }
            
            if (product.DescriptionEnglish != null) {
                record.SetString(ColumnIndices.DescriptionEnglish, product.DescriptionEnglish);
            } else {
                record.SetDefault(ColumnIndices.DescriptionEnglish);
            }
            
            if (product.KitchenName != null) {
                record.SetString(ColumnIndices.KitchenName, product.KitchenName);
            } else {
                record.SetDefault(ColumnIndices.KitchenName);
            }
            
            record.SetBoolean(ColumnIndices.AmountIndependentOfParentAmount, product.AmountIndependentOfParentAmount);
            
            if (product.AccountingCategory != null) {
                record.SetGuid(ColumnIndices.AccountingCategory, product.AccountingCategory.Id);
            } else {
                record.SetDefault(ColumnIndices.AccountingCategory);
            }
            
            record.SetDecimal(ColumnIndices.SalePrice, product.SalePrice);
            record.SetBoolean(ColumnIndices.CanSetOpenPrice, product.CanSetOpenPrice);
            
            if (product.DefaultCourse.HasValue) {
                record.SetInt32(ColumnIndices.DefaultCourse, product.DefaultCourse.Value);
            } else {
                record.SetDefault(ColumnIndices.DefaultCourse);
            }
            
            if (product.OuterEconomicActivityNomenclatureCode != null) {
                record.SetGuid(ColumnIndices.OuterEconomicActivityNomenclatureCode, product.OuterEconomicActivityNomenclatureCode.Id);
            } else {
                record.SetDefault(ColumnIndices.OuterEconomicActivityNomenclatureCode);
            }
            
            if (product.UzFiscalCode != null) {
                record.SetString(ColumnIndices.UzFiscalCode, product.UzFiscalCode);
            } else {
                record.SetDefault(ColumnIndices.UzFiscalCode);
            }
            
            record.SetBoolean(ColumnIndices.CanChangeCookedDishAmount, product.CanChangeCookedDishAmount);
            record.SetBoolean(ColumnIndices.IsIncludedInMenuDefault, product.IsIncludedInMenuDefault);
            record.SetBoolean(ColumnIndices.IsFlyerProgramCore, product.IsFlyerProgramCore);
            record.SetBoolean(ColumnIndices.IsForPurchase, product.IsForPurchase);
            
            if (product.InvoiceSupplier != null) {
                record.SetGuid(ColumnIndices.InvoiceSupplier, product.InvoiceSupplier.Id);
            } else {
                record.SetDefault(ColumnIndices.InvoiceSupplier);
            }
            
            record.SetDecimal(ColumnIndices.UnitWeight, product.UnitWeight);
            record.SetBoolean(ColumnIndices.IsCalculatedUnitWeight, product.IsCalculatedUnitWeight);
            
            if (product.Scale != null) {
                record.SetGuid(ColumnIndices.Scale, product.Scale.Id);
            } else {
                record.SetDefault(ColumnIndices.Scale);
            }
            
            if (product.ModifierSchema != null) {
                record.SetGuid(ColumnIndices.ModifierSchema, product.ModifierSchema.Id);
            } else {
                record.SetDefault(ColumnIndices.ModifierSchema);
            }

            // Pending column changes reach the row only here; an exception earlier in this method
            // leaves the row's stored values untouched.
            record.UpdateChecked();
        }

        /// <summary>
        /// Wraps one product in an array and deletes nothing. The null check is needed here because
        /// a null element would otherwise fail later, at product.Id inside the loop.
        /// </summary>
        public static void UpdateOrInsert(Product product, SqlCeTransaction transaction)
        {
            if (product == null) {
                throw new ArgumentNullException("product");
            }

            UpdateOrInsert(new[] {product}, transaction);
        }

        /// <summary>
        /// Passes an empty delete list, so this call only updates existing rows and inserts new
        /// ones.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<Product> products, SqlCeTransaction transaction)
        {
            UpdateOrInsertAndDelete(products, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Saves products and removes rows inside the caller's transaction and does not commit it.
        /// One updatable result set on the PK index serves all seeks, updates, inserts and deletes.
        /// Deletions run after all saves, so an id that appears both in products and in idsToDelete
        /// ends up deleted. onUpdate is invoked only for products that already existed, never for
        /// inserted ones.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<Product> products, IReadOnlyCollection<Guid> idsToDelete, SqlCeTransaction transaction, Action<Product> onUpdate = null)
        {
            if (products == null) {
                throw new ArgumentNullException("products");
            }
            if (idsToDelete == null) {
                throw new ArgumentNullException("idsToDelete");
            }
            if (transaction == null) {
                throw new ArgumentNullException("transaction");
            }

            // The connection is taken from the transaction and cast to SqlCeConnection; any other
            // connection type fails the cast. Passing the transaction makes every change part of
            // it.
            using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction) {CommandType = CommandType.TableDirect, IndexName = PkIndexName})
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable)) {
                // Initialises the cache before Update and Insert, which rely on ColumnIndices but
                // do not set it up themselves.
                EnsureColumnIndices(resultSet);

                foreach (var product in products) {
                    // A match means a row with this Id exists, and Update takes over from the seek
                    // position; otherwise a new row is created.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, product.Id)) {
                        Update(product, resultSet);
                        // Runs after UpdateChecked, so the callback sees a product whose row has
                        // already been written within the transaction.
                        onUpdate?.Invoke(product);
                    } else {
                        Insert(product, resultSet);
                    }
                }
                
                // An id with no matching row is skipped silently, so deleting an id that is
                // already gone is not an error.
                foreach (var id in idsToDelete) {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id)) {
                        // As in Update, the sought row must be read before Delete acts on it.
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Immutable after construction because every field is readonly, so one instance can be
        /// shared by all threads. Each field holds the position of one Products column, resolved by
        /// name.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            #region Fields

            public readonly int Id;
            public readonly int Revision;
            public readonly int Deleted;
            public readonly int NameValue;
            public readonly int NameResourceId;
            public readonly int Parent;
            public readonly int Color;
            public readonly int FontColor;
            public readonly int Position;
            public readonly int Num;
            public readonly int ImageId;
            public readonly int FastCode;
            public readonly int PrechequePrintable;
            public readonly int ChequePrintable;
            public readonly int Type;
            public readonly int ItemCategory;
            public readonly int TransferType;
            public readonly int TaxCategory;
            public readonly int CookingPlaceType;
            public readonly int CookWithMainDish;
            public readonly int Category;
            public readonly int UseBalanceForSell;
            public readonly int UseBalanceForInventory;
            public readonly int MeasuringUnit;
            public readonly int ExpirationTime;
            public readonly int Description;
            public readonly int PrintOnAdd;
            public readonly int FullName;
            public readonly int FullNameEnglish;
            public readonly int DescriptionEnglish;
            public readonly int KitchenName;
            public readonly int AmountIndependentOfParentAmount;
            public readonly int AccountingCategory;
            public readonly int SalePrice;
            public readonly int CanSetOpenPrice;
            public readonly int DefaultCourse;
            public readonly int OuterEconomicActivityNomenclatureCode;
            public readonly int UzFiscalCode;
            public readonly int CanChangeCookedDishAmount;
            public readonly int IsIncludedInMenuDefault;
            public readonly int IsFlyerProgramCore;
            public readonly int IsForPurchase;
            public readonly int InvoiceSupplier;
            public readonly int UnitWeight;
            public readonly int IsCalculatedUnitWeight;
            public readonly int Scale;
            public readonly int ModifierSchema;

            #endregion
            #region Constructor

            /// <summary>
            /// Resolves each column by name with GetOrdinal, which throws when a name is absent. A
            /// table missing any of these columns therefore fails at the first EnsureColumnIndices
            /// call. Most field names equal their column names, but two do not, so a field rename
            /// must leave the quoted string as it is.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.Id = resultSet.GetOrdinal(@"Id");
                this.Revision = resultSet.GetOrdinal(@"Revision");
                this.Deleted = resultSet.GetOrdinal(@"Deleted");
                this.NameValue = resultSet.GetOrdinal(@"NameValue");
                this.NameResourceId = resultSet.GetOrdinal(@"NameResourceId");
                // The Parent field reads the ParentId column.
                this.Parent = resultSet.GetOrdinal(@"ParentId");
                this.Color = resultSet.GetOrdinal(@"Color");
                this.FontColor = resultSet.GetOrdinal(@"FontColor");
                this.Position = resultSet.GetOrdinal(@"Position");
                this.Num = resultSet.GetOrdinal(@"Num");
                this.ImageId = resultSet.GetOrdinal(@"ImageId");
                this.FastCode = resultSet.GetOrdinal(@"FastCode");
                this.PrechequePrintable = resultSet.GetOrdinal(@"PrechequePrintable");
                this.ChequePrintable = resultSet.GetOrdinal(@"ChequePrintable");
                this.Type = resultSet.GetOrdinal(@"Type");
                this.ItemCategory = resultSet.GetOrdinal(@"ItemCategory");
                this.TransferType = resultSet.GetOrdinal(@"TransferType");
                this.TaxCategory = resultSet.GetOrdinal(@"TaxCategory");
                this.CookingPlaceType = resultSet.GetOrdinal(@"CookingPlaceType");
                this.CookWithMainDish = resultSet.GetOrdinal(@"CookWithMainDish");
                this.Category = resultSet.GetOrdinal(@"Category");
                this.UseBalanceForSell = resultSet.GetOrdinal(@"UseBalanceForSell");
                this.UseBalanceForInventory = resultSet.GetOrdinal(@"UseBalanceForInventory");
                this.MeasuringUnit = resultSet.GetOrdinal(@"MeasuringUnit");
                this.ExpirationTime = resultSet.GetOrdinal(@"ExpirationTime");
                this.Description = resultSet.GetOrdinal(@"Description");
                this.PrintOnAdd = resultSet.GetOrdinal(@"PrintOnAdd");
                this.FullName = resultSet.GetOrdinal(@"FullName");
                this.FullNameEnglish = resultSet.GetOrdinal(@"FullNameEnglish");
                this.DescriptionEnglish = resultSet.GetOrdinal(@"DescriptionEnglish");
                this.KitchenName = resultSet.GetOrdinal(@"KitchenName");
                this.AmountIndependentOfParentAmount = resultSet.GetOrdinal(@"AmountIndependentOfParentAmount");
                this.AccountingCategory = resultSet.GetOrdinal(@"AccountingCategory");
                this.SalePrice = resultSet.GetOrdinal(@"SalePrice");
                this.CanSetOpenPrice = resultSet.GetOrdinal(@"CanSetOpenPrice");
                this.DefaultCourse = resultSet.GetOrdinal(@"DefaultCourse");
                this.OuterEconomicActivityNomenclatureCode = resultSet.GetOrdinal(@"OuterEconomicActivityNomenclatureCode");
                this.UzFiscalCode = resultSet.GetOrdinal(@"UzFiscalCode");
                this.CanChangeCookedDishAmount = resultSet.GetOrdinal(@"CanChangeCookedDishAmount");
                this.IsIncludedInMenuDefault = resultSet.GetOrdinal(@"IsIncludedInMenuDefault");
                // The IsFlyerProgramCore field reads the IsFlyerProgram column.
                this.IsFlyerProgramCore = resultSet.GetOrdinal(@"IsFlyerProgram");
                this.IsForPurchase = resultSet.GetOrdinal(@"IsForPurchase");
                this.InvoiceSupplier = resultSet.GetOrdinal(@"InvoiceSupplier");
                this.UnitWeight = resultSet.GetOrdinal(@"UnitWeight");
                this.IsCalculatedUnitWeight = resultSet.GetOrdinal(@"IsCalculatedUnitWeight");
                this.Scale = resultSet.GetOrdinal(@"Scale");
                this.ModifierSchema = resultSet.GetOrdinal(@"ModifierSchema");
            }

            #endregion
        }
    }
}
