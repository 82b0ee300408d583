/*
 * Maps rows of the Products table to Product entities and back, using plain ADO.NET commands. The
 * read paths, ReadAll and ReadOrDefault, run SELECT * and then call EnsureColumnIndices on the
 * reader, which caches column ordinals in a static ColumnIndicesContainer. Read then fills one
 * entity per row, creating it through the deserialization context. The write path,
 * UpdateOrInsertAndDelete, reuses one command inside a transaction the caller supplies: it tries
 * Update for each entity, falls back to Insert when the update did not report exactly one row, and
 * then deletes the given ids. Read needs the ordinal cache filled first, and that cache is shared
 * by every caller and never reset here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Stateless apart from the one static ordinal cache, so every member can be called from
    /// anywhere in the assembly without an instance.
    /// </summary>
    internal static class ProductHelpers
    {
        /// <summary>
        /// The SQL strings in this class spell the table as [Products] directly rather than through
        /// this constant, so a rename has to change both.
        /// </summary>
        internal const string TableName = "Products";

        internal const string PkIndexName = "PK_Products";

        /// <summary>
        /// Filled lazily by the first reader that reaches EnsureColumnIndices and kept from then
        /// on. Every later read reuses the same ordinals, which holds only while each query returns
        /// the same column layout. Every query in this class is SELECT * on the same table.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Guarded accessor used by Read. It turns a missing cache into an explicit
        /// InvalidOperationException instead of a NullReferenceException deep inside the mapping.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                return columnIndices ?? throw new InvalidOperationException("Column indices for Product haven't been initialized yet.");
            }
        }

        /// <summary>
        /// Builds the ordinal cache from the first record it sees and ignores later calls, so
        /// calling it once per reader is cheap. A reader with different columns than the first one
        /// will not refresh the cache.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices == null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Turns the current row of a positioned reader into a Product. The caller must have called
        /// reader.Read() and EnsureColumnIndices beforehand, otherwise the ColumnIndices getter
        /// throws.
        /// </summary>
        internal static Product Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // The Id column is read first because the entity is created by the deserialization
            // context keyed on that id, before any other field is filled.
            var entityId = record.GetGuid(ColumnIndices.Id);
            var result = deserializationContext.CreateRootEntity<Product>(entityId, typeof(Product));

            // The same Id column is assigned again onto the entity that was returned, so the
            // property matches the row whatever CreateRootEntity set.
            result.Id = record.GetGuid(ColumnIndices.Id);
            result.Revision = record.GetInt32(ColumnIndices.Revision);
            result.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            // Nullable text columns follow one pattern: DBNull becomes a null string, otherwise
            // the value is read with GetString. Columns read without an IsDBNull guard, such as
            // Num and FastCode below, are expected to be non-null in the table.
            result.NameValue = record.IsDBNull(ColumnIndices.NameValue)
                ? (string)null
                : record.GetString(ColumnIndices.NameValue);
            result.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId)
                ? (string)null
                : record.GetString(ColumnIndices.NameResourceId);
            // Reference columns hold the Guid of another entity. The mapping schema converts that
            // Guid into the related interface instance through the same deserialization context,
            // so related objects resolve within the same load. A NULL column leaves the reference
            // null.
            result.Parent = record.IsDBNull(ColumnIndices.Parent)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IProductGroup>(record.GetGuid(ColumnIndices.Parent), deserializationContext);
            // Colors are converted from the raw column value by the mapping schema, not read with
            // a typed getter, so the stored representation is whatever the schema maps RgbColor?
            // to and from. Insert and Update use the matching ConvertParameterValue.
            result.Color = record.IsDBNull(ColumnIndices.Color)
                ? (RgbColor?)null
                : (RgbColor?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Color), typeof(RgbColor?));
            result.FontColor = record.IsDBNull(ColumnIndices.FontColor)
                ? (RgbColor?)null
                : (RgbColor?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.FontColor), typeof(RgbColor?));
            result.Position = record.GetInt32(ColumnIndices.Position);
            result.Num = record.GetString(ColumnIndices.Num);
            result.ImageId = record.IsDBNull(ColumnIndices.ImageId)
                ? (Guid?)null
                : record.GetGuid(ColumnIndices.ImageId);
            result.FastCode = record.GetString(ColumnIndices.FastCode);
            result.PrechequePrintable = record.GetBoolean(ColumnIndices.PrechequePrintable);
            result.ChequePrintable = record.GetBoolean(ColumnIndices.ChequePrintable);
            // The entity property is nullable, but the converter is asked for the non-nullable
            // ProductType. The result is then lifted to ProductType? by the cast, and DB null is
            // caught beforehand by IsDBNull. TransferType below follows the same shape.
            result.Type = record.IsDBNull(ColumnIndices.Type)
                ? (ProductType?)null
                : (ProductType)CashServerMappingSchema.Instance
                    .ConvertChangeType(record.GetValue(ColumnIndices.Type), typeof(ProductType));
            result.ItemCategory = record.IsDBNull(ColumnIndices.ItemCategory)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IProductItemCategory>(record.GetGuid(ColumnIndices.ItemCategory), deserializationContext);
            result.TransferType = record.IsDBNull(ColumnIndices.TransferType)
                ? (ProductTransferType?)null
                : (ProductTransferType)CashServerMappingSchema.Instance
                    .ConvertChangeType(record.GetValue(ColumnIndices.TransferType), typeof(ProductTransferType));
            result.TaxCategory = record.IsDBNull(ColumnIndices.TaxCategory)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<ITaxCategory>(record.GetGuid(ColumnIndices.TaxCategory), deserializationContext);
            result.CookingPlaceType = record.IsDBNull(ColumnIndices.CookingPlaceType)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<ICookingPlaceType>(record.GetGuid(ColumnIndices.CookingPlaceType), deserializationContext);
            result.CookWithMainDish = record.GetBoolean(ColumnIndices.CookWithMainDish);
            result.Category = record.IsDBNull(ColumnIndices.Category)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IProductCategory>(record.GetGuid(ColumnIndices.Category), deserializationContext);
            result.UseBalanceForSell = record.GetBoolean(ColumnIndices.UseBalanceForSell);
            result.UseBalanceForInventory = record.GetBoolean(ColumnIndices.UseBalanceForInventory);
            result.MeasuringUnit = record.IsDBNull(ColumnIndices.MeasuringUnit)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IMeasuringUnit>(record.GetGuid(ColumnIndices.MeasuringUnit), deserializationContext);
            // ExpirationTime has no IsDBNull guard. The raw value goes straight to the converter,
            // and the result is unboxed to TimeSpan, so the converter must return a TimeSpan for
            // every stored value, including a NULL one should the column allow it.
            result.ExpirationTime = (TimeSpan)CashServerMappingSchema.Instance
                .ConvertChangeType(record.GetValue(ColumnIndices.ExpirationTime), typeof(TimeSpan));
            result.Description = record.IsDBNull(ColumnIndices.Description)
                ? (string)null
                : record.GetString(ColumnIndices.Description);
            result.PrintOnAdd = record.GetBoolean(ColumnIndices.PrintOnAdd);
            result.FullName = record.IsDBNull(ColumnIndices.FullName)
                ? (string)null
                : record.GetString(ColumnIndices.FullName);
            result.FullNameEnglish = record.IsDBNull(ColumnIndices.FullNameEnglish)
                ? (string)null
                : record.GetString(ColumnIndices.FullNameEnglish);
            result.DescriptionEnglish = record.IsDBNull(ColumnIndices.DescriptionEnglish)
                ? (string)null
                : record.GetString(ColumnIndices.DescriptionEnglish);
            result.KitchenName = record.IsDBNull(ColumnIndices.KitchenName)
                ? (string)null
                : record.GetString(ColumnIndices.KitchenName);
            // Plain value columns (booleans, ints, decimals) are read with typed getters. The
            // column's database type must match the getter exactly for the provider to accept it.
            result.AmountIndependentOfParentAmount = record.GetBoolean(ColumnIndices.AmountIndependentOfParentAmount);
            result.AccountingCategory = record.IsDBNull(ColumnIndices.AccountingCategory)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IAccountingCategory>(record.GetGuid(ColumnIndices.AccountingCategory), deserializationContext);
            result.SalePrice = record.GetDecimal(ColumnIndices.SalePrice);
            result.CanSetOpenPrice = record.GetBoolean(ColumnIndices.CanSetOpenPrice);
            result.DefaultCourse = record.IsDBNull(ColumnIndices.DefaultCourse)
                ? (int?)null
                : record.GetInt32(ColumnIndices.DefaultCourse);
            // Same Guid-to-reference conversion as Parent. The column name matches the property
            // name, so no renaming happens here.
            result.OuterEconomicActivityNomenclatureCode = record.IsDBNull(ColumnIndices.OuterEconomicActivityNomenclatureCode)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IOuterEconomicActivityNomenclatureCode>(record.GetGuid(ColumnIndices.OuterEconomicActivityNomenclatureCode), deserializationContext);
            result.UzFiscalCode = record.IsDBNull(ColumnIndices.UzFiscalCode)
                ? (string)null
                : record.GetString(ColumnIndices.UzFiscalCode);
            result.CanChangeCookedDishAmount = record.GetBoolean(ColumnIndices.CanChangeCookedDishAmount);
            result.IsIncludedInMenuDefault = record.GetBoolean(ColumnIndices.IsIncludedInMenuDefault);
            // The property is IsFlyerProgramCore, but its ordinal comes from the column named
            // IsFlyerProgram (see ColumnIndicesContainer). Insert and Update bind this property
            // under the IsFlyerProgram parameter as well.
            result.IsFlyerProgramCore = record.GetBoolean(ColumnIndices.IsFlyerProgramCore);
            result.IsForPurchase = record.GetBoolean(ColumnIndices.IsForPurchase);
            result.InvoiceSupplier = record.IsDBNull(ColumnIndices.InvoiceSupplier)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.InvoiceSupplier), deserializationContext);
            result.UnitWeight = record.GetDecimal(ColumnIndices.UnitWeight);
            result.IsCalculatedUnitWeight = record.GetBoolean(ColumnIndices.IsCalculatedUnitWeight);
            result.Scale = record.IsDBNull(ColumnIndices.Scale)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IProductScale>(record.GetGuid(ColumnIndices.Scale), deserializationContext);
            result.ModifierSchema = record.IsDBNull(ColumnIndices.ModifierSchema)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IModifierSchema>(record.GetGuid(ColumnIndices.ModifierSchema), deserializationContext);

            // Both notifications run only after every field is assigned, so handlers see a fully
            // populated entity. The context is told first, then the entity's own
            // AfterDeserialization hook runs.
            deserializationContext.OnDeserialized(result);
            result.AfterDeserialization();

            return result;
        }

        /// <summary>
        /// Convenience overload: creates a short-lived command on the connection, delegates to the
        /// command overload, and disposes the command when done. The connection must already be
        /// open for ExecuteReader to work.
        /// </summary>
        internal static IReadOnlyList<Product> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }
        /// <summary>
        /// Loads every row of the table, including rows whose Deleted flag is set, because the
        /// query has no WHERE clause. An empty table yields an empty list, never null.
        /// </summary>
        internal static IReadOnlyList<Product> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // The command runs without a transaction, and its text is overwritten. A caller
            // passing in a command that was bound to a transaction loses that binding here.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [Products]";
            
            var result = new List<Product>();
            using (var reader = command.ExecuteReader())
            {
                // Ordinals are taken from the reader before the first Read call, so the cache is
                // filled even when the table has no rows.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader, deserializationContext));
                }
                return result;
            }
        }
        /// <summary>
        /// Looks up a single product by primary key on a fresh command, so no leftover parameters
        /// need clearing. Returns null when no row matches. Only the first row is read, which is
        /// enough because Id is the key.
        /// </summary>
        internal static Product ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [Products] WHERE [Id]=@Id";
                // The id is bound as a parameter and never concatenated into the SQL text.
                command.AddParameter("Id", id);
                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    return reader.Read() ? Read(reader, deserializationContext) : null;
                }
            }
        }
        internal static Product ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            command.CommandText = "SELECT * FROM [Products] WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                // A miss returns null rather than throwing. For example, ReadOrDefault(command,
                // unknownId, ctx) runs the query, reader.Read() is false, and null comes back
                // without calling Read.
                return reader.Read() ? Read(reader, deserializationContext) : null;
            }
        }

        /// <summary>
        /// Writes every mapped column of the product as a new row on the given command, reusing
        /// whatever connection and transaction the command already carries. The returned value is
        /// what ExecuteNonQueryChecked reports for the statement.
        /// </summary>
        internal static int Insert(Product product, IDbCommand command)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Column and parameter lists must stay in the same order and cover the same names as
            // the AddParameter calls below and the ordinals in ColumnIndicesContainer. Adding a
            // column means touching Read, Insert, Update and the container together.
            command.CommandText =
                "INSERT INTO [Products] ([Id], [Revision], [Deleted], [NameValue], [NameResourceId], [ParentId], [Color], [FontColor], [Position], [Num], [ImageId], [FastCode], [PrechequePrintable], [ChequePrintable], [Type], [ItemCategory], [TransferType], [TaxCategory], [CookingPlaceType], [CookWithMainDish], [Category], [UseBalanceForSell], [UseBalanceForInventory], [MeasuringUnit], [ExpirationTime], [Description], [PrintOnAdd], [FullName], [FullNameEnglish], [DescriptionEnglish], [KitchenName], [AmountIndependentOfParentAmount], [AccountingCategory], [SalePrice], [CanSetOpenPrice], [DefaultCourse], [OuterEconomicActivityNomenclatureCode], [UzFiscalCode], [CanChangeCookedDishAmount], [IsIncludedInMenuDefault], [IsFlyerProgram], [IsForPurchase], [InvoiceSupplier], [UnitWeight], [IsCalculatedUnitWeight], [Scale], [ModifierSchema]) VALUES (@Id, @Revision, @Deleted, @NameValue, @NameResourceId, @ParentId, @Color, @FontColor, @Position, @Num, @ImageId, @FastCode, @PrechequePrintable, @ChequePrintable, @Type, @ItemCategory, @TransferType, @TaxCategory, @CookingPlaceType, @CookWithMainDish, @Category, @UseBalanceForSell, @UseBalanceForInventory, @MeasuringUnit, @ExpirationTime, @Description, @PrintOnAdd, @FullName, @FullNameEnglish, @DescriptionEnglish, @KitchenName, @AmountIndependentOfParentAmount, @AccountingCategory, @SalePrice, @CanSetOpenPrice, @DefaultCourse, @OuterEconomicActivityNomenclatureCode, @UzFiscalCode, @CanChangeCookedDishAmount, @IsIncludedInMenuDefault, @IsFlyerProgram, @IsForPurchase, @InvoiceSupplier, @UnitWeight, @IsCalculatedUnitWeight, @Scale, @ModifierSchema)";
            
            // Clearing is required because UpdateOrInsertAndDelete calls Update and then Insert on
            // the same command. Without it the parameter collection would still hold the entries
            // Update added.
            command.Parameters.Clear();
            command.AddParameter("Id", product.Id);
            command.AddParameter("Revision", product.Revision);
            command.AddParameter("Deleted", product.Deleted);
            // Null reference-type values are replaced with DBNull.Value, because a bare null
            // parameter value is not treated as SQL NULL by ADO.NET providers.
            command.AddParameter("NameValue", product.NameValue ?? (object)DBNull.Value);
            command.AddParameter("NameResourceId", product.NameResourceId ?? (object)DBNull.Value);
            // Related entities are stored by their Id only. A null Parent gives a NULL ParentId,
            // mirroring the IsDBNull branch in Read.
            command.AddParameter("ParentId", product.Parent?.Id ?? (object)DBNull.Value);
            // Colors go through the mapping schema only when a value is present; an absent color
            // is written as DBNull.Value directly, not passed to the converter.
            command.AddParameter("Color", product.Color.HasValue ? ((object)CashServerMappingSchema.Instance.ConvertParameterValue((object)product.Color, typeof(RgbColor?))) : DBNull.Value);
            command.AddParameter("FontColor", product.FontColor.HasValue ? ((object)CashServerMappingSchema.Instance.ConvertParameterValue((object)product.FontColor, typeof(RgbColor?))) : DBNull.Value);
            command.AddParameter("Position", product.Position);
            command.AddParameter("Num", product.Num);
            command.AddParameter("ImageId", product.ImageId ?? (object)DBNull.Value);
            command.AddParameter("FastCode", product.FastCode);
            command.AddParameter("PrechequePrintable", product.PrechequePrintable);
            command.AddParameter("ChequePrintable", product.ChequePrintable);
            // Type is handed to the converter without a HasValue check, unlike Color. The
            // converter therefore decides what a null ProductType? becomes as a parameter value.
            // TransferType is handled the same way.
            command.AddParameter("Type", CashServerMappingSchema.Instance.ConvertParameterValue((object)product.Type, typeof(ProductType)));
            command.AddParameter("ItemCategory", product.ItemCategory?.Id ?? (object)DBNull.Value);
            command.AddParameter("TransferType", CashServerMappingSchema.Instance.ConvertParameterValue((object)product.TransferType, typeof(ProductTransferType)));
            command.AddParameter("TaxCategory", product.TaxCategory?.Id ?? (object)DBNull.Value);
            command.AddParameter("CookingPlaceType", product.CookingPlaceType?.Id ?? (object)DBNull.Value);
            command.AddParameter("CookWithMainDish", product.CookWithMainDish);
            command.AddParameter("Category", product.Category?.Id ?? (object)DBNull.Value);
            command.AddParameter("UseBalanceForSell", product.UseBalanceForSell);
            command.AddParameter("UseBalanceForInventory", product.UseBalanceForInventory);
            command.AddParameter("MeasuringUnit", product.MeasuringUnit?.Id ?? (object)DBNull.Value);
            // ExpirationTime is a non-nullable TimeSpan on this path and is converted through the
            // schema, the reverse of the conversion in Read.
            command.AddParameter("ExpirationTime", CashServerMappingSchema.Instance.ConvertParameterValue((object)product.ExpirationTime, typeof(TimeSpan)));
            command.AddParameter("Description", product.Description ?? (object)DBNull.Value);
            command.AddParameter("PrintOnAdd", product.PrintOnAdd);
            command.AddParameter("FullName", product.FullName ?? (object)DBNull.Value);
            command.AddParameter("FullNameEnglish", product.FullNameEnglish ?? (object)DBNull.Value);
            command.AddParameter("DescriptionEnglish", product.DescriptionEnglish ?? (object)DBNull.Value);
            command.AddParameter("KitchenName", product.KitchenName ?? (object)DBNull.Value);
            command.AddParameter("AmountIndependentOfParentAmount", product.AmountIndependentOfParentAmount);
            command.AddParameter("AccountingCategory", product.AccountingCategory?.Id ?? (object)DBNull.Value);
            command.AddParameter("SalePrice", product.SalePrice);
            command.AddParameter("CanSetOpenPrice", product.CanSetOpenPrice);
            command.AddParameter("DefaultCourse", product.DefaultCourse ?? (object)DBNull.Value);
            command.AddParameter("OuterEconomicActivityNomenclatureCode", product.OuterEconomicActivityNomenclatureCode?.Id ?? (object)DBNull.Value);
            command.AddParameter("UzFiscalCode", product.UzFiscalCode ?? (object)DBNull.Value);
            command.AddParameter("CanChangeCookedDishAmount", product.CanChangeCookedDishAmount);
            command.AddParameter("IsIncludedInMenuDefault", product.IsIncludedInMenuDefault);
            // The property IsFlyerProgramCore is written under the IsFlyerProgram column name,
            // matching the ordinal lookup used when reading.
            command.AddParameter("IsFlyerProgram", product.IsFlyerProgramCore);
            command.AddParameter("IsForPurchase", product.IsForPurchase);
            command.AddParameter("InvoiceSupplier", product.InvoiceSupplier?.Id ?? (object)DBNull.Value);
            command.AddParameter("UnitWeight", product.UnitWeight);
            command.AddParameter("IsCalculatedUnitWeight", product.IsCalculatedUnitWeight);
            command.AddParameter("Scale", product.Scale?.Id ?? (object)DBNull.Value);
            command.AddParameter("ModifierSchema", product.ModifierSchema?.Id ?? (object)DBNull.Value);

            // The count returned here is what UpdateOrInsertAndDelete inspects for Update; for
            // Insert it is passed back to the caller unchanged.
            return command.ExecuteNonQueryChecked();
        }
        /// <summary>
        /// Overwrites every mapped column of the row whose Id matches product.Id. Id itself appears
        /// only in the WHERE clause, so it is never changed. The result tells the caller how the
        /// statement went; UpdateOrInsertAndDelete treats anything other than 1 as "no such row".
        /// </summary>
        internal static int Update(Product product, IDbCommand command)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            
            // The SET list has to stay in step with Insert's column list. A column missing here
            // keeps its stored value on update while still being written on insert.
            command.CommandText =
                "UPDATE [Products] SET [Revision]=@Revision, [Deleted]=@Deleted, [NameValue]=@NameValue, [NameResourceId]=@NameResourceId, [ParentId]=@ParentId, [Color]=@Color, [FontColor]=@FontColor, [Position]=@Position, [Num]=@Num, [ImageId]=@ImageId, [FastCode]=@FastCode, [PrechequePrintable]=@PrechequePrintable, [ChequePrintable]=@ChequePrintable, [Type]=@Type, [ItemCategory]=@ItemCategory, [TransferType]=@TransferType, [TaxCategory]=@TaxCategory, [CookingPlaceType]=@CookingPlaceType, [CookWithMainDish]=@CookWithMainDish, [Category]=@Category, [UseBalanceForSell]=@UseBalanceForSell, [UseBalanceForInventory]=@UseBalanceForInventory, [MeasuringUnit]=@MeasuringUnit, [ExpirationTime]=@ExpirationTime, [Description]=@Description, [PrintOnAdd]=@PrintOnAdd, [FullName]=@FullName, [FullNameEnglish]=@FullNameEnglish, [DescriptionEnglish]=@DescriptionEnglish, [KitchenName]=@KitchenName, [AmountIndependentOfParentAmount]=@AmountIndependentOfParentAmount, [AccountingCategory]=@AccountingCategory, [SalePrice]=@SalePrice, [CanSetOpenPrice]=@CanSetOpenPrice, [DefaultCourse]=@DefaultCourse, [OuterEconomicActivityNomenclatureCode]=@OuterEconomicActivityNomenclatureCode, [UzFiscalCode]=@UzFiscalCode, [CanChangeCookedDishAmount]=@CanChangeCookedDishAmount, [IsIncludedInMenuDefault]=@IsIncludedInMenuDefault, [IsFlyerProgram]=@IsFlyerProgram, [IsForPurchase]=@IsForPurchase, [InvoiceSupplier]=@InvoiceSupplier, [UnitWeight]=@UnitWeight, [IsCalculatedUnitWeight]=@IsCalculatedUnitWeight, [Scale]=@Scale, [ModifierSchema]=@ModifierSchema WHERE [Id]=@Id";
            
            // Clears the parameters left on a reused command by earlier statements in the same
            // batch, so each Update starts from an empty parameter set.
            command.Parameters.Clear();
            // Id is bound first, but providers match named parameters by name. Its position in the
            // list matters only for providers that bind by position.
            command.AddParameter("Id", product.Id);
            command.AddParameter("Revision", product.Revision);
            command.AddParameter("Deleted", product.Deleted);
            command.AddParameter("NameValue", product.NameValue ?? (object)DBNull.Value);
            command.AddParameter("NameResourceId", product.NameResourceId ?? (object)DBNull.Value);
            command.AddParameter("ParentId", product.Parent?.Id ?? (object)DBNull.Value);
            command.AddParameter("Color", product.Color.HasValue ? ((object)CashServerMappingSchema.Instance.ConvertParameterValue((object)product.Color, typeof(RgbColor?))) : DBNull.Value);
            command.AddParameter("FontColor", product.FontColor.HasValue ? ((object)CashServerMappingSchema.Instance.ConvertParameterValue((object)product.FontColor, typeof(RgbColor?))) : DBNull.Value);
            command.AddParameter("Position", product.Position);
            command.AddParameter("Num", product.Num);
            command.AddParameter("ImageId", product.ImageId ?? (object)DBNull.Value);
            command.AddParameter("FastCode", product.FastCode);
            command.AddParameter("PrechequePrintable", product.PrechequePrintable);
            command.AddParameter("ChequePrintable", product.ChequePrintable);
            command.AddParameter("Type", CashServerMappingSchema.Instance.ConvertParameterValue((object)product.Type, typeof(ProductType)));
            command.AddParameter("ItemCategory", product.ItemCategory?.Id ?? (object)DBNull.Value);
            command.AddParameter("TransferType", CashServerMappingSchema.Instance.ConvertParameterValue((object)product.TransferType, typeof(ProductTransferType)));
            command.AddParameter("TaxCategory", product.TaxCategory?.Id ?? (object)DBNull.Value);
            command.AddParameter("CookingPlaceType", product.CookingPlaceType?.Id ?? (object)DBNull.Value);
            command.AddParameter("CookWithMainDish", product.CookWithMainDish);
            command.AddParameter("Category", product.Category?.Id ?? (object)DBNull.Value);
            command.AddParameter("UseBalanceForSell", product.UseBalanceForSell);
            command.AddParameter("UseBalanceForInventory", product.UseBalanceForInventory);
            command.AddParameter("MeasuringUnit", product.MeasuringUnit?.Id ?? (object)DBNull.Value);
            command.AddParameter("ExpirationTime", CashServerMappingSchema.Instance.ConvertParameterValue((object)product.ExpirationTime, typeof(TimeSpan)));
            command.AddParameter("Description", product.Description ?? (object)DBNull.Value);
            command.AddParameter("PrintOnAdd", product.PrintOnAdd);
            command.AddParameter("FullName", product.FullName ?? (object)DBNull.Value);
            command.AddParameter("FullNameEnglish", product.FullNameEnglish ?? (object)DBNull.Value);
            command.AddParameter("DescriptionEnglish", product.DescriptionEnglish ?? (object)DBNull.Value);
            command.AddParameter("KitchenName", product.KitchenName ?? (object)DBNull.Value);
            command.AddParameter("AmountIndependentOfParentAmount", product.AmountIndependentOfParentAmount);
            command.AddParameter("AccountingCategory", product.AccountingCategory?.Id ?? (object)DBNull.Value);
            command.AddParameter("SalePrice", product.SalePrice);
            command.AddParameter("CanSetOpenPrice", product.CanSetOpenPrice);
            command.AddParameter("DefaultCourse", product.DefaultCourse ?? (object)DBNull.Value);
            command.AddParameter("OuterEconomicActivityNomenclatureCode", product.OuterEconomicActivityNomenclatureCode?.Id ?? (object)DBNull.Value);
            command.AddParameter("UzFiscalCode", product.UzFiscalCode ?? (object)DBNull.Value);
            command.AddParameter("CanChangeCookedDishAmount", product.CanChangeCookedDishAmount);
            command.AddParameter("IsIncludedInMenuDefault", product.IsIncludedInMenuDefault);
            command.AddParameter("IsFlyerProgram", product.IsFlyerProgramCore);
            command.AddParameter("IsForPurchase", product.IsForPurchase);
            command.AddParameter("InvoiceSupplier", product.InvoiceSupplier?.Id ?? (object)DBNull.Value);
            command.AddParameter("UnitWeight", product.UnitWeight);
            command.AddParameter("IsCalculatedUnitWeight", product.IsCalculatedUnitWeight);
            command.AddParameter("Scale", product.Scale?.Id ?? (object)DBNull.Value);
            command.AddParameter("ModifierSchema", product.ModifierSchema?.Id ?? (object)DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Single-entity shortcut: wraps the product in a one-element array and runs the batch
        /// path, which creates and disposes its own command on the transaction's connection.
        /// </summary>
        internal static void UpdateOrInsert(Product product, IDbTransaction transaction)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            UpdateOrInsert(new [] { product }, transaction);
        }
        /// <summary>
        /// Upsert without deletions: passes an empty id list, so only the update-or-insert loop
        /// does any work.
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<Product> products, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(products, Array.Empty<Guid>(), transaction);
        }
        /// <summary>
        /// Applies a batch of upserts and deletes on one command bound to the caller's transaction.
        /// Committing or rolling back is left to the caller. The transaction must carry an open
        /// connection, because the command is created from transaction.Connection.
        /// </summary>
        internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<Product> products, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<Product> onUpdate = null)
        {
            if (products == null)
            {
                throw new ArgumentNullException(nameof(products));
            }
            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            using (var command = transaction.Connection.CreateCommand())
            {
                // Binding the transaction once covers every statement below, because the same
                // command object is reused for all of them.
                command.Transaction = transaction;
                // For each entity an UPDATE runs first. If it does not report exactly 1, the
                // entity is treated as new and inserted. For example, with A already stored and B
                // not, Update(A) reports 1 and onUpdate(A) runs, while Update(B) reports 0 and
                // Insert(B) follows. An entity listed twice is updated twice, and onUpdate fires
                // for each occurrence that updates.
                foreach (var entity in products)
                {
                    if (Update(entity, command) != 1)
                    {
                        // The Insert result is not checked here; whatever ExecuteNonQueryChecked
                        // does on failure is the only signal.
                        Insert(entity, command);
                    }
                    else
                    {
                        // The callback runs only for entities that already existed and were
                        // updated, never for inserted ones. Callers can use it to react to changes
                        // of existing rows only.
                        if (onUpdate != null)
                        {
                                onUpdate(entity);
                        }
                    }
                }
                // Deletes run after all upserts, so an id that is both in products and in
                // idsToDelete ends up deleted. Ids with no matching row produce a statement that
                // affects nothing. Empty input collections run no SQL at all.
                foreach (var id in idsToDelete)
                {
                    // The command text is reset on every iteration because the same command was
                    // last used for Update or Insert; the parameters are cleared for the same
                    // reason before @Id is bound.
                    command.CommandText = "DELETE FROM [Products] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Holds one column ordinal per mapped Product field, resolved by name once so that Read
        /// can use fast index-based getters for every row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int Id;
            internal readonly int Revision;
            internal readonly int Deleted;
            internal readonly int NameValue;
            internal readonly int NameResourceId;
            internal readonly int Parent;
            internal readonly int Color;
            internal readonly int FontColor;
            internal readonly int Position;
            internal readonly int Num;
            internal readonly int ImageId;
            internal readonly int FastCode;
            internal readonly int PrechequePrintable;
            internal readonly int ChequePrintable;
            internal readonly int Type;
            internal readonly int ItemCategory;
            internal readonly int TransferType;
            internal readonly int TaxCategory;
            internal readonly int CookingPlaceType;
            internal readonly int CookWithMainDish;
            internal readonly int Category;
            internal readonly int UseBalanceForSell;
            internal readonly int UseBalanceForInventory;
            internal readonly int MeasuringUnit;
            internal readonly int ExpirationTime;
            internal readonly int Description;
            internal readonly int PrintOnAdd;
            internal readonly int FullName;
            internal readonly int FullNameEnglish;
            internal readonly int DescriptionEnglish;
            internal readonly int KitchenName;
            internal readonly int AmountIndependentOfParentAmount;
            internal readonly int AccountingCategory;
            internal readonly int SalePrice;
            internal readonly int CanSetOpenPrice;
            internal readonly int DefaultCourse;
            internal readonly int OuterEconomicActivityNomenclatureCode;
            internal readonly int UzFiscalCode;
            internal readonly int CanChangeCookedDishAmount;
            internal readonly int IsIncludedInMenuDefault;
            internal readonly int IsFlyerProgramCore;
            internal readonly int IsForPurchase;
            internal readonly int InvoiceSupplier;
            internal readonly int UnitWeight;
            internal readonly int IsCalculatedUnitWeight;
            internal readonly int Scale;
            internal readonly int ModifierSchema;

            /// <summary>
            /// Resolves each ordinal by column name with GetOrdinal, which, under the IDataRecord
            /// contract, throws IndexOutOfRangeException when a name is absent. A table missing any
            /// mapped column therefore fails on the first read, before any entity is built.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                Revision = record.GetOrdinal("Revision");
                Deleted = record.GetOrdinal("Deleted");
                NameValue = record.GetOrdinal("NameValue");
                NameResourceId = record.GetOrdinal("NameResourceId");
                // The Parent field maps to the ParentId column, because the row stores the
                // parent's key while the entity property holds the related object.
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
                // The field name IsFlyerProgramCore follows the entity property, while the lookup
                // uses the column name IsFlyerProgram, the same name Insert and Update write to.
                IsFlyerProgramCore = record.GetOrdinal("IsFlyerProgram");
                IsForPurchase = record.GetOrdinal("IsForPurchase");
                InvoiceSupplier = record.GetOrdinal("InvoiceSupplier");
                UnitWeight = record.GetOrdinal("UnitWeight");
                IsCalculatedUnitWeight = record.GetOrdinal("IsCalculatedUnitWeight");
                Scale = record.GetOrdinal("Scale");
                // ModifierSchema is the last mapped column. New columns need an ordinal field
                // here, a read in Read, and matching entries in both Insert and Update.
                ModifierSchema = record.GetOrdinal("ModifierSchema");
            }
        }
    }
}
