/*
 * Stores ItemSaleEvent objects in one database table using hand-written SQL over IDbCommand and
 * IDataReader. Reads go through ReadAll or ReadOrDefault. Each runs SELECT *, caches the column
 * ordinals once through EnsureColumnIndices, and passes each row to Read, which turns stored Guids
 * back into entity objects through the mapping schema. Writes go through UpdateOrInsertAndDelete
 * or its two UpdateOrInsert wrappers. For each event it tries Update, falls back to Insert when no
 * row matched, then runs the deletes, all on one command bound to the caller's transaction. The
 * static ordinal cache is the only state shared between calls, and it must be filled before Read
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using ItemSaleEvent = Brarovo.CashServer.Data.ItemSaleEvent;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Maps ItemSaleEvent rows to and from the ItemSaleEvents table with plain ADO.NET commands.
    /// Each reference to another entity is stored as that entity's Id and resolved again through
    /// CashServerMappingSchema when it is read.
    /// </summary>
    internal static class ItemSaleEventHelpers
    {
        /// <summary>
        /// Every statement in this class places this name between square brackets. It must match
        /// the real table name, and changing it here changes the SELECT, INSERT, UPDATE and DELETE
        /// texts together.
        /// </summary>
        internal const string TableName = @"ItemSaleEvents";
        /// <summary>
        /// Name of the table's primary key index. The Id lookups and the Id-filtered UPDATE and
        /// DELETE here treat Id as identifying at most one row.
        /// </summary>
        internal const string PkIndexName = @"PK_ItemSaleEvents";

        /// <summary>
        /// Column ordinals are cached for the whole process. They are taken once from the first
        /// reader passed to EnsureColumnIndices and reused for every later read. Because of this,
        /// every query that feeds Read must return the same column layout; all reads here use
        /// SELECT *.
        /// </summary>
        private static ColumnIndicesContainer? columnIndices;
        /// <summary>
        /// This throws if Read runs before any reader has gone through EnsureColumnIndices. Every
        /// ReadAll and ReadOrDefault path calls EnsureColumnIndices first, before it reads any row.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException("Column indices for ItemSaleEvent haven't been initialized yet.");

        /// <summary>
        /// Only the first call does any work. Later readers are not checked, so a reader with a
        /// different column order would be read through the cached ordinals.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            //column indices are the same for all instances of DB schema
            if (columnIndices is null)
            {
                // The constructor calls GetOrdinal for each column. If the record lacks one, the
                // exception propagates before the assignment and columnIndices stays null, so the
                // next reader gets another try.
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// The record must already be positioned on a row. Non-nullable columns are read without a
        /// DBNull check, so a NULL in one of them makes the Get call throw instead of giving a
        /// default. Nullable columns come back as null.
        /// </summary>
        internal static ItemSaleEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            // Both arguments are checked before ColumnIndices is touched, so a null argument gives
            // ArgumentNullException even while the cache is still empty.
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            // The context is required even for rows whose reference columns are all NULL, because
            // the check runs before any column is inspected.
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // Guid columns that hold entity references are turned into entity objects through the
            // mapping schema and the given deserialization context. A NULL column skips the
            // conversion entirely and yields null.
            return new ItemSaleEvent
            {
                Id = record.GetGuid(ColumnIndices.Id),
                DishOrderEntryId = record.GetGuid(ColumnIndices.DishOrderEntryId),
                Date = record.GetDateTime(ColumnIndices.Date),
                OrderId = record.GetGuid(ColumnIndices.OrderId),
                SessionId = record.GetGuid(ColumnIndices.SessionId),
                Nds = record.GetDecimal(ColumnIndices.Nds),
                NdsEnabled = record.GetBoolean(ColumnIndices.NdsEnabled),
                NdsSum = record.GetDecimal(ColumnIndices.NdsSum),
                NdsSumFiscal = record.GetDecimal(ColumnIndices.NdsSumFiscal),
                NdsInPrice = record.IsDBNull(ColumnIndices.NdsInPrice) ? null : record.GetBoolean(ColumnIndices.NdsInPrice),
                LocalTaxInfoString = record.IsDBNull(ColumnIndices.LocalTaxInfoString) ? null : record.GetString(ColumnIndices.LocalTaxInfoString),
                LocalTax1InPrice = record.IsDBNull(ColumnIndices.LocalTax1InPrice) ? null : record.GetBoolean(ColumnIndices.LocalTax1InPrice),
                LocalTax2InPrice = record.IsDBNull(ColumnIndices.LocalTax2InPrice) ? null : record.GetBoolean(ColumnIndices.LocalTax2InPrice),
                LocalTax3InPrice = record.IsDBNull(ColumnIndices.LocalTax3InPrice) ? null : record.GetBoolean(ColumnIndices.LocalTax3InPrice),
                LocalTax4InPrice = record.IsDBNull(ColumnIndices.LocalTax4InPrice) ? null : record.GetBoolean(ColumnIndices.LocalTax4InPrice),
                LocalTax5InPrice = record.IsDBNull(ColumnIndices.LocalTax5InPrice) ? null : record.GetBoolean(ColumnIndices.LocalTax5InPrice),
                Dish = record.IsDBNull(ColumnIndices.Dish) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IProduct>(record.GetGuid(ColumnIndices.Dish), deserializationContext),
                DishCustomName = record.IsDBNull(ColumnIndices.DishCustomName) ? null : record.GetString(ColumnIndices.DishCustomName),
                Comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment),
                DeletionComment = record.IsDBNull(ColumnIndices.DeletionComment) ? null : record.GetString(ColumnIndices.DeletionComment),
                CookingPlace = record.IsDBNull(ColumnIndices.CookingPlace) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IRestaurantSection>(record.GetGuid(ColumnIndices.CookingPlace), deserializationContext),
                VersionCompatibility = (SalesVersionCompatibility)record.GetInt32(ColumnIndices.VersionCompatibility),
                CookingPlaceType = record.IsDBNull(ColumnIndices.CookingPlaceType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICookingPlaceType>(record.GetGuid(ColumnIndices.CookingPlaceType), deserializationContext),
                ProductSizeId = record.IsDBNull(ColumnIndices.ProductSizeId) ? null : record.GetGuid(ColumnIndices.ProductSizeId),
                PaymentSystemAccount = record.IsDBNull(ColumnIndices.PaymentSystemAccount) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IAccount>(record.GetGuid(ColumnIndices.PaymentSystemAccount), deserializationContext),
                PrintTime = record.IsDBNull(ColumnIndices.PrintTime) ? null : record.GetDateTime(ColumnIndices.PrintTime),
                DeliverTime = record.IsDBNull(ColumnIndices.DeliverTime) ? null : record.GetDateTime(ColumnIndices.DeliverTime),
                DishPrice = record.GetDecimal(ColumnIndices.DishPrice),
                DishAmount = record.GetDecimal(ColumnIndices.DishAmount),
                PayableAmount = record.GetDecimal(ColumnIndices.PayableAmount),
                DishSum = record.GetDecimal(ColumnIndices.DishSum),
                DiscountPercent = record.GetDecimal(ColumnIndices.DiscountPercent),
                DiscountSum = record.GetDecimal(ColumnIndices.DiscountSum),
                IncreasePercent = record.GetDecimal(ColumnIndices.IncreasePercent),
                IncreaseSum = record.GetDecimal(ColumnIndices.IncreaseSum),
                DishSumAfterDiscount = record.GetDecimal(ColumnIndices.DishSumAfterDiscount),
                Waiter = record.IsDBNull(ColumnIndices.Waiter) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.Waiter), deserializationContext),
                PrechequeGuestNum = record.GetInt32(ColumnIndices.PrechequeGuestNum),
                DeletionMethodId = record.IsDBNull(ColumnIndices.DeletionMethodId) ? null : record.GetString(ColumnIndices.DeletionMethodId),
                RemovalType = record.IsDBNull(ColumnIndices.RemovalType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IRemovalType>(record.GetGuid(ColumnIndices.RemovalType), deserializationContext),
                DeletedWithWriteoff = record.IsDBNull(ColumnIndices.DeletedWithWriteoff) ? null : record.GetBoolean(ColumnIndices.DeletedWithWriteoff),
                SoldWithDish = record.IsDBNull(ColumnIndices.SoldWithDish) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IProduct>(record.GetGuid(ColumnIndices.SoldWithDish), deserializationContext),
                SoldWithItem = record.GetGuid(ColumnIndices.SoldWithItem),
                SourceStore = record.IsDBNull(ColumnIndices.SourceStore) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IStore>(record.GetGuid(ColumnIndices.SourceStore), deserializationContext),
                DestinationStore = record.IsDBNull(ColumnIndices.DestinationStore) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IStore>(record.GetGuid(ColumnIndices.DestinationStore), deserializationContext),
                TaxCategory = record.IsDBNull(ColumnIndices.TaxCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ITaxCategory>(record.GetGuid(ColumnIndices.TaxCategory), deserializationContext),
                ComboId = record.GetGuid(ColumnIndices.ComboId),
                SourceEventId = record.IsDBNull(ColumnIndices.SourceEventId) ? null : record.GetGuid(ColumnIndices.SourceEventId),
                ComboProgramId = record.GetGuid(ColumnIndices.ComboProgramId),
                IsRmsCombo = record.GetBoolean(ColumnIndices.IsRmsCombo),
                ComboName = record.IsDBNull(ColumnIndices.ComboName) ? null : record.GetString(ColumnIndices.ComboName),
                ComboAmount = record.GetInt32(ColumnIndices.ComboAmount),
                ComboSizeId = record.IsDBNull(ColumnIndices.ComboSizeId) ? null : record.GetGuid(ColumnIndices.ComboSizeId),
                ComboGroupId = record.GetGuid(ColumnIndices.ComboGroupId),
                ComboGroupName = record.IsDBNull(ColumnIndices.ComboGroupName) ? null : record.GetString(ColumnIndices.ComboGroupName),
                BoughtFromCashdesk = record.GetBoolean(ColumnIndices.BoughtFromCashdesk)
            };
        }

        /// <summary>
        /// Uses a fresh command that is disposed when the read finishes. The rows are fully
        /// buffered into a list before the reader closes.
        /// </summary>
        internal static IReadOnlyList<ItemSaleEvent> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            // Nothing in this class opens the connection, so the caller has to pass one that is
            // already open for ExecuteReader to succeed.
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // A command created here has no transaction and no parameters, so the reset done by
            // the command overload changes nothing on this path.
            using (var command = connection.CreateCommand())
            {
                // Returning from inside the using still disposes the command. The list is complete
                // by then, so the caller never holds a live reader.
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Overwrites CommandText and Transaction on the caller's command, so the command no longer
        /// holds whatever it was set up with before.
        /// </summary>
        internal static IReadOnlyList<ItemSaleEvent> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            // Unlike the connection overload, this command belongs to the caller and stays usable
            // after the call, now holding the SELECT text.
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // The read runs with no transaction attached, even if the command was last used inside
            // one.
            command.Transaction = null;
            // SELECT * returns every column, and ColumnIndicesContainer locates each one by name.
            // There is no ORDER BY, so the list follows whatever order the database returns.
            command.CommandText = $@"SELECT * FROM [{ItemSaleEventHelpers.TableName}]";
            // Built as a List and returned as IReadOnlyList, so callers receive this same instance
            // through a read-only interface.
            var result = new List<ItemSaleEvent>();
            // An empty table still gives a reader, so the column indices get cached, and the
            // result is an empty list rather than null.
            using (var dataReader = command.ExecuteReader())
            {
                // This must run before the first Read call, because Read resolves ordinals through
                // the cached ColumnIndices.
                ItemSaleEventHelpers.EnsureColumnIndices(dataReader);
                // Each Read advances to the next row and returns false after the last one. With
                // three rows in the table the loop body runs three times.
                while (dataReader.Read())
                {
                    // Read copies values from the current row only, so mapping has to finish
                    // before the next dataReader.Read moves on.
                    result.Add(Read(dataReader, deserializationContext));
                }
                // Returning inside the using closes the reader after the list is fully built.
                return result;
            }
        }

        /// <summary>
        /// Returns null when no row has the given id. Only the first row is read; a matching Id is
        /// expected to be at most one row, given the primary key named in PkIndexName.
        /// </summary>
        internal static ItemSaleEvent? ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            // The id is not validated; Guid.Empty is simply searched for like any other value.
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // This command exists only for the lookup, so its text and single parameter need no
            // cleanup of earlier state.
            using (var command = connection.CreateCommand())
            {
                // The id is passed as a parameter and not spliced into the SQL text. Only the
                // table name is interpolated, and it is a constant.
                command.CommandText = $@"SELECT * FROM [{ItemSaleEventHelpers.TableName}] WHERE [Id]=@Id";
                // The name Id has to match the @Id placeholder in the text above, since the value
                // is bound by name.
                command.AddParameter("Id", id);
                // The query runs outside any transaction. On a fresh command this only makes
                // explicit that no transaction is used.
                command.Transaction = null;
                // The reader is disposed on return, whether a row was found or not.
                using (var dataReader = command.ExecuteReader())
                {
                    // The reader still exposes its columns when no row matches, so a miss also
                    // fills the ordinal cache.
                    ItemSaleEventHelpers.EnsureColumnIndices(dataReader);
                    // If the first Read returns false, no row has this id and the method returns
                    // null. Otherwise only that first row is mapped, and the reader is closed
                    // without reading further.
                    return dataReader.Read() ? Read(dataReader, deserializationContext) : null;
                }
            }
        }

        /// <summary>
        /// Same lookup as the connection overload, but run on a command the caller owns. It clears
        /// the parameters before binding Id, so values left by an earlier Insert or Update on that
        /// command do not reach this query. Afterwards the command holds the SELECT text, the Id
        /// parameter and no transaction.
        /// </summary>
        internal static ItemSaleEvent? ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // Replacing the text comes first, and the previous parameters stay attached until the
            // next line removes them.
            command.CommandText = $@"SELECT * FROM [{ItemSaleEventHelpers.TableName}] WHERE [Id]=@Id";
            // Without this, the many parameters bound by an earlier Insert or Update on the same
            // command would remain next to the new Id.
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            // Any transaction previously set on this command is detached for the lookup. The
            // caller has to set it again before using the command for transactional writes.
            command.Transaction = null;
            // The reader is disposed on return, but the command itself stays with the caller.
            using (var dataReader = command.ExecuteReader())
            {
                // Fills the ordinal cache here too, so this overload also works when it is the
                // first read in the process.
                ItemSaleEventHelpers.EnsureColumnIndices(dataReader);
                // Null when no row has the id. Otherwise the first row is mapped the same way as
                // in the connection overload.
                return dataReader.Read() ? Read(dataReader, deserializationContext) : null;
            }
        }

        /// <summary>
        /// Binds every column by name and returns the affected-row count from
        /// ExecuteNonQueryChecked. The command's transaction is left as the caller set it.
        /// </summary>
        internal static int Insert(ItemSaleEvent itemSaleEvent, IDbCommand command)
        {
            // Both checks run before the command is modified, so a null event leaves the caller's
            // command as it was.
            if (itemSaleEvent is null)
            {
                throw new ArgumentNullException(nameof(itemSaleEvent));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The column list and the VALUES list must stay in the same order and cover the same
            // columns as the UPDATE below and the ordinals in ColumnIndicesContainer. A column
            // added in only one of these places would be lost on the round trip.
            command.CommandText = $@"INSERT INTO [{ItemSaleEventHelpers.TableName}] ([Id], [DishOrderEntryId], [Date], [OrderId], [SessionId], [Nds], [NdsEnabled], [NdsSum], [NdsSumFiscal], [NdsInPrice], [LocalTaxInfo], [LocalTax1InPrice], [LocalTax2InPrice], [LocalTax3InPrice], [LocalTax4InPrice], [LocalTax5InPrice], [Dish], [DishCustomName], [Comment], [DeletionComment], [CookingPlace], [VersionCompatibility], [CookingPlaceType], [ProductSizeId], [PaymentSystemAccount], [PrintTime], [DeliverTime], [DishPrice], [DishAmount], [PayableAmount], [DishSum], [DiscountPercent], [DiscountSum], [IncreasePercent], [IncreaseSum], [DishSumAfterDiscount], [Waiter], [PrechequeGuestNum], [DeletionMethodId], [RemovalType], [DeletedWithWriteoff], [SoldWithDish], [SoldWithItem], [SourceStore], [DestinationStore], [TaxCategory], [ComboId], [SourceEventId], [ComboProgramId], [IsRmsCombo], [ComboName], [ComboAmount], [ComboSizeId], [ComboGroupId], [ComboGroupName], [BoughtFromCashdesk]) VALUES (@Id, @DishOrderEntryId, @Date, @OrderId, @SessionId, @Nds, @NdsEnabled, @NdsSum, @NdsSumFiscal, @NdsInPrice, @LocalTaxInfo, @LocalTax1InPrice, @LocalTax2InPrice, @LocalTax3InPrice, @LocalTax4InPrice, @LocalTax5InPrice, @Dish, @DishCustomName, @Comment, @DeletionComment, @CookingPlace, @VersionCompatibility, @CookingPlaceType, @ProductSizeId, @PaymentSystemAccount, @PrintTime, @DeliverTime, @DishPrice, @DishAmount, @PayableAmount, @DishSum, @DiscountPercent, @DiscountSum, @IncreasePercent, @IncreaseSum, @DishSumAfterDiscount, @Waiter, @PrechequeGuestNum, @DeletionMethodId, @RemovalType, @DeletedWithWriteoff, @SoldWithDish, @SoldWithItem, @SourceStore, @DestinationStore, @TaxCategory, @ComboId, @SourceEventId, @ComboProgramId, @IsRmsCombo, @ComboName, @ComboAmount, @ComboSizeId, @ComboGroupId, @ComboGroupName, @BoughtFromCashdesk)";
            // Clears the parameters left over from the previous statement on this reused command
            // before binding the new values.
            command.Parameters.Clear();
            // Each name given here must equal a placeholder in the text above, because binding is
            // by name and not by position.
            command.AddParameter("Id", itemSaleEvent.Id);
            // Non-nullable values such as this Guid are bound directly. Read gets them back
            // without a DBNull check.
            command.AddParameter("DishOrderEntryId", itemSaleEvent.DishOrderEntryId);
            command.AddParameter("Date", itemSaleEvent.Date);
            command.AddParameter("OrderId", itemSaleEvent.OrderId);
            command.AddParameter("SessionId", itemSaleEvent.SessionId);
            // The decimal values are bound unchanged and come back through GetDecimal in Read.
            command.AddParameter("Nds", itemSaleEvent.Nds);
            // NdsEnabled is a plain bool, while NdsInPrice below is nullable and can be stored as
            // NULL.
            command.AddParameter("NdsEnabled", itemSaleEvent.NdsEnabled);
            command.AddParameter("NdsSum", itemSaleEvent.NdsSum);
            command.AddParameter("NdsSumFiscal", itemSaleEvent.NdsSumFiscal);
            // Null optional values are sent as DBNull.Value. The cast to object is needed so that
            // both sides of ?? share one type.
            command.AddParameter("NdsInPrice", itemSaleEvent.NdsInPrice ?? (object)DBNull.Value);
            // The property is LocalTaxInfoString, but the column and parameter are named
            // LocalTaxInfo. ColumnIndicesContainer reads it by that same column name.
            command.AddParameter("LocalTaxInfo", itemSaleEvent.LocalTaxInfoString ?? (object)DBNull.Value);
            // The five LocalTaxNInPrice flags are nullable bools. Each null is written as NULL and
            // comes back as null through the IsDBNull checks in Read.
            command.AddParameter("LocalTax1InPrice", itemSaleEvent.LocalTax1InPrice ?? (object)DBNull.Value);
            command.AddParameter("LocalTax2InPrice", itemSaleEvent.LocalTax2InPrice ?? (object)DBNull.Value);
            command.AddParameter("LocalTax3InPrice", itemSaleEvent.LocalTax3InPrice ?? (object)DBNull.Value);
            command.AddParameter("LocalTax4InPrice", itemSaleEvent.LocalTax4InPrice ?? (object)DBNull.Value);
            command.AddParameter("LocalTax5InPrice", itemSaleEvent.LocalTax5InPrice ?? (object)DBNull.Value);
            // An entity reference is persisted only by its Id. A null reference is written as NULL
            // and is read back as null.
            command.AddParameter("Dish", itemSaleEvent.Dish?.Id ?? (object)DBNull.Value);
            // Only a null string becomes NULL. Any other string value is bound unchanged and read
            // back with GetString.
            command.AddParameter("DishCustomName", itemSaleEvent.DishCustomName ?? (object)DBNull.Value);
            command.AddParameter("Comment", itemSaleEvent.Comment ?? (object)DBNull.Value);
            command.AddParameter("DeletionComment", itemSaleEvent.DeletionComment ?? (object)DBNull.Value);
            // CookingPlace is stored as its Id and rebuilt in Read by converting that Guid to
            // IRestaurantSection.
            command.AddParameter("CookingPlace", itemSaleEvent.CookingPlace?.Id ?? (object)DBNull.Value);
            // The enum is stored as its underlying int. Read casts that int straight back to the
            // enum, so renumbering enum members would change the meaning of rows already stored.
            command.AddParameter("VersionCompatibility", (int)itemSaleEvent.VersionCompatibility);
            // CookingPlaceType is stored the same way and restored as ICookingPlaceType.
            command.AddParameter("CookingPlaceType", itemSaleEvent.CookingPlaceType?.Id ?? (object)DBNull.Value);
            // ProductSizeId is a nullable Guid rather than an entity, so it is stored and read
            // back as a raw Guid with no conversion.
            command.AddParameter("ProductSizeId", itemSaleEvent.ProductSizeId ?? (object)DBNull.Value);
            // PaymentSystemAccount is stored as its Id and restored as IAccount.
            command.AddParameter("PaymentSystemAccount", itemSaleEvent.PaymentSystemAccount?.Id ?? (object)DBNull.Value);
            // PrintTime and DeliverTime are nullable DateTime values. An unset time becomes NULL
            // and comes back as null.
            command.AddParameter("PrintTime", itemSaleEvent.PrintTime ?? (object)DBNull.Value);
            command.AddParameter("DeliverTime", itemSaleEvent.DeliverTime ?? (object)DBNull.Value);
            // The price, amount, sum, percent and discount values from here to
            // DishSumAfterDiscount are each bound as given. This code does not check that they
            // agree with one another.
            command.AddParameter("DishPrice", itemSaleEvent.DishPrice);
            command.AddParameter("DishAmount", itemSaleEvent.DishAmount);
            command.AddParameter("PayableAmount", itemSaleEvent.PayableAmount);
            command.AddParameter("DishSum", itemSaleEvent.DishSum);
            command.AddParameter("DiscountPercent", itemSaleEvent.DiscountPercent);
            command.AddParameter("DiscountSum", itemSaleEvent.DiscountSum);
            command.AddParameter("IncreasePercent", itemSaleEvent.IncreasePercent);
            command.AddParameter("IncreaseSum", itemSaleEvent.IncreaseSum);
            command.AddParameter("DishSumAfterDiscount", itemSaleEvent.DishSumAfterDiscount);
            // Waiter is stored as its Id and comes back as IUser.
            command.AddParameter("Waiter", itemSaleEvent.Waiter?.Id ?? (object)DBNull.Value);
            // PrechequeGuestNum is a plain int, read back with GetInt32.
            command.AddParameter("PrechequeGuestNum", itemSaleEvent.PrechequeGuestNum);
            // DeletionMethodId is a string and not a Guid, so it is read back with GetString, not
            // converted.
            command.AddParameter("DeletionMethodId", itemSaleEvent.DeletionMethodId ?? (object)DBNull.Value);
            // RemovalType is stored as its Id and comes back as IRemovalType.
            command.AddParameter("RemovalType", itemSaleEvent.RemovalType?.Id ?? (object)DBNull.Value);
            // DeletedWithWriteoff is a nullable bool, so all three states survive the round trip:
            // true, false and NULL.
            command.AddParameter("DeletedWithWriteoff", itemSaleEvent.DeletedWithWriteoff ?? (object)DBNull.Value);
            // SoldWithDish is an entity reference restored as IProduct, like Dish. SoldWithItem on
            // the next line is a plain Guid bound with no null fallback.
            command.AddParameter("SoldWithDish", itemSaleEvent.SoldWithDish?.Id ?? (object)DBNull.Value);
            command.AddParameter("SoldWithItem", itemSaleEvent.SoldWithItem);
            // SourceStore and DestinationStore are both stored as Ids and come back as IStore.
            command.AddParameter("SourceStore", itemSaleEvent.SourceStore?.Id ?? (object)DBNull.Value);
            command.AddParameter("DestinationStore", itemSaleEvent.DestinationStore?.Id ?? (object)DBNull.Value);
            // TaxCategory is stored as its Id and comes back as ITaxCategory.
            command.AddParameter("TaxCategory", itemSaleEvent.TaxCategory?.Id ?? (object)DBNull.Value);
            // ComboId, ComboProgramId and ComboGroupId are non-nullable Guids, so Read takes them
            // with GetGuid and no DBNull check.
            command.AddParameter("ComboId", itemSaleEvent.ComboId);
            // SourceEventId is a nullable Guid stored as it is, with no entity conversion on the
            // way back.
            command.AddParameter("SourceEventId", itemSaleEvent.SourceEventId ?? (object)DBNull.Value);
            command.AddParameter("ComboProgramId", itemSaleEvent.ComboProgramId);
            command.AddParameter("IsRmsCombo", itemSaleEvent.IsRmsCombo);
            command.AddParameter("ComboName", itemSaleEvent.ComboName ?? (object)DBNull.Value);
            // ComboAmount is an int, while DishAmount above is a decimal. Read uses GetInt32 and
            // GetDecimal to match.
            command.AddParameter("ComboAmount", itemSaleEvent.ComboAmount);
            command.AddParameter("ComboSizeId", itemSaleEvent.ComboSizeId ?? (object)DBNull.Value);
            command.AddParameter("ComboGroupId", itemSaleEvent.ComboGroupId);
            command.AddParameter("ComboGroupName", itemSaleEvent.ComboGroupName ?? (object)DBNull.Value);
            // BoughtFromCashdesk is the last column, both in the SQL lists and in
            // ColumnIndicesContainer.
            command.AddParameter("BoughtFromCashdesk", itemSaleEvent.BoughtFromCashdesk);
            // Whatever ExecuteNonQueryChecked returns is passed straight to the caller.
            // UpdateOrInsertAndDelete does not look at it for inserts.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Returns the number of rows the UPDATE matched. UpdateOrInsertAndDelete relies on this
        /// count: 1 means the row existed, and anything else leads to an insert.
        /// </summary>
        internal static int Update(ItemSaleEvent itemSaleEvent, IDbCommand command)
        {
            // The event must be non-null, because every one of its properties is read to build the
            // parameters.
            if (itemSaleEvent is null)
            {
                throw new ArgumentNullException(nameof(itemSaleEvent));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Id appears only in the WHERE clause, so an update never changes a row's key. Every
            // other column is overwritten, including with NULL when the property is null.
            command.CommandText = $@"UPDATE [{ItemSaleEventHelpers.TableName}] SET [DishOrderEntryId]=@DishOrderEntryId, [Date]=@Date, [OrderId]=@OrderId, [SessionId]=@SessionId, [Nds]=@Nds, [NdsEnabled]=@NdsEnabled, [NdsSum]=@NdsSum, [NdsSumFiscal]=@NdsSumFiscal, [NdsInPrice]=@NdsInPrice, [LocalTaxInfo]=@LocalTaxInfo, [LocalTax1InPrice]=@LocalTax1InPrice, [LocalTax2InPrice]=@LocalTax2InPrice, [LocalTax3InPrice]=@LocalTax3InPrice, [LocalTax4InPrice]=@LocalTax4InPrice, [LocalTax5InPrice]=@LocalTax5InPrice, [Dish]=@Dish, [DishCustomName]=@DishCustomName, [Comment]=@Comment, [DeletionComment]=@DeletionComment, [CookingPlace]=@CookingPlace, [VersionCompatibility]=@VersionCompatibility, [CookingPlaceType]=@CookingPlaceType, [ProductSizeId]=@ProductSizeId, [PaymentSystemAccount]=@PaymentSystemAccount, [PrintTime]=@PrintTime, [DeliverTime]=@DeliverTime, [DishPrice]=@DishPrice, [DishAmount]=@DishAmount, [PayableAmount]=@PayableAmount, [DishSum]=@DishSum, [DiscountPercent]=@DiscountPercent, [DiscountSum]=@DiscountSum, [IncreasePercent]=@IncreasePercent, [IncreaseSum]=@IncreaseSum, [DishSumAfterDiscount]=@DishSumAfterDiscount, [Waiter]=@Waiter, [PrechequeGuestNum]=@PrechequeGuestNum, [DeletionMethodId]=@DeletionMethodId, [RemovalType]=@RemovalType, [DeletedWithWriteoff]=@DeletedWithWriteoff, [SoldWithDish]=@SoldWithDish, [SoldWithItem]=@SoldWithItem, [SourceStore]=@SourceStore, [DestinationStore]=@DestinationStore, [TaxCategory]=@TaxCategory, [ComboId]=@ComboId, [SourceEventId]=@SourceEventId, [ComboProgramId]=@ComboProgramId, [IsRmsCombo]=@IsRmsCombo, [ComboName]=@ComboName, [ComboAmount]=@ComboAmount, [ComboSizeId]=@ComboSizeId, [ComboGroupId]=@ComboGroupId, [ComboGroupName]=@ComboGroupName, [BoughtFromCashdesk]=@BoughtFromCashdesk WHERE [Id]=@Id";
            // Without this, parameters bound by an earlier Insert or DELETE on the shared command
            // would stay attached next to the new ones.
            command.Parameters.Clear();
            // Parameters are bound by name, so binding @Id first here, while it comes last in the
            // SQL, still matches it to the WHERE clause.
            command.AddParameter("Id", itemSaleEvent.Id);
            // From here on the bindings repeat those in Insert one for one. A column changed in
            // one method has to be changed in the other, with the same name and the same null
            // handling.
            command.AddParameter("DishOrderEntryId", itemSaleEvent.DishOrderEntryId);
            command.AddParameter("Date", itemSaleEvent.Date);
            command.AddParameter("OrderId", itemSaleEvent.OrderId);
            command.AddParameter("SessionId", itemSaleEvent.SessionId);
            command.AddParameter("Nds", itemSaleEvent.Nds);
            command.AddParameter("NdsEnabled", itemSaleEvent.NdsEnabled);
            command.AddParameter("NdsSum", itemSaleEvent.NdsSum);
            command.AddParameter("NdsSumFiscal", itemSaleEvent.NdsSumFiscal);
            command.AddParameter("NdsInPrice", itemSaleEvent.NdsInPrice ?? (object)DBNull.Value);
            // As in Insert, the LocalTaxInfoString property is bound to the LocalTaxInfo column.
            command.AddParameter("LocalTaxInfo", itemSaleEvent.LocalTaxInfoString ?? (object)DBNull.Value);
            command.AddParameter("LocalTax1InPrice", itemSaleEvent.LocalTax1InPrice ?? (object)DBNull.Value);
            command.AddParameter("LocalTax2InPrice", itemSaleEvent.LocalTax2InPrice ?? (object)DBNull.Value);
            command.AddParameter("LocalTax3InPrice", itemSaleEvent.LocalTax3InPrice ?? (object)DBNull.Value);
            command.AddParameter("LocalTax4InPrice", itemSaleEvent.LocalTax4InPrice ?? (object)DBNull.Value);
            command.AddParameter("LocalTax5InPrice", itemSaleEvent.LocalTax5InPrice ?? (object)DBNull.Value);
            // A null reference writes NULL into the column, so an update can clear a reference
            // that was stored before.
            command.AddParameter("Dish", itemSaleEvent.Dish?.Id ?? (object)DBNull.Value);
            command.AddParameter("DishCustomName", itemSaleEvent.DishCustomName ?? (object)DBNull.Value);
            command.AddParameter("Comment", itemSaleEvent.Comment ?? (object)DBNull.Value);
            command.AddParameter("DeletionComment", itemSaleEvent.DeletionComment ?? (object)DBNull.Value);
            command.AddParameter("CookingPlace", itemSaleEvent.CookingPlace?.Id ?? (object)DBNull.Value);
            // The enum is written as int, the same way Insert stores it, so Read's cast works for
            // rows from either path.
            command.AddParameter("VersionCompatibility", (int)itemSaleEvent.VersionCompatibility);
            command.AddParameter("CookingPlaceType", itemSaleEvent.CookingPlaceType?.Id ?? (object)DBNull.Value);
            command.AddParameter("ProductSizeId", itemSaleEvent.ProductSizeId ?? (object)DBNull.Value);
            command.AddParameter("PaymentSystemAccount", itemSaleEvent.PaymentSystemAccount?.Id ?? (object)DBNull.Value);
            command.AddParameter("PrintTime", itemSaleEvent.PrintTime ?? (object)DBNull.Value);
            command.AddParameter("DeliverTime", itemSaleEvent.DeliverTime ?? (object)DBNull.Value);
            command.AddParameter("DishPrice", itemSaleEvent.DishPrice);
            command.AddParameter("DishAmount", itemSaleEvent.DishAmount);
            command.AddParameter("PayableAmount", itemSaleEvent.PayableAmount);
            command.AddParameter("DishSum", itemSaleEvent.DishSum);
            command.AddParameter("DiscountPercent", itemSaleEvent.DiscountPercent);
            command.AddParameter("DiscountSum", itemSaleEvent.DiscountSum);
            command.AddParameter("IncreasePercent", itemSaleEvent.IncreasePercent);
            command.AddParameter("IncreaseSum", itemSaleEvent.IncreaseSum);
            command.AddParameter("DishSumAfterDiscount", itemSaleEvent.DishSumAfterDiscount);
            command.AddParameter("Waiter", itemSaleEvent.Waiter?.Id ?? (object)DBNull.Value);
            command.AddParameter("PrechequeGuestNum", itemSaleEvent.PrechequeGuestNum);
            command.AddParameter("DeletionMethodId", itemSaleEvent.DeletionMethodId ?? (object)DBNull.Value);
            command.AddParameter("RemovalType", itemSaleEvent.RemovalType?.Id ?? (object)DBNull.Value);
            command.AddParameter("DeletedWithWriteoff", itemSaleEvent.DeletedWithWriteoff ?? (object)DBNull.Value);
            command.AddParameter("SoldWithDish", itemSaleEvent.SoldWithDish?.Id ?? (object)DBNull.Value);
            command.AddParameter("SoldWithItem", itemSaleEvent.SoldWithItem);
            command.AddParameter("SourceStore", itemSaleEvent.SourceStore?.Id ?? (object)DBNull.Value);
            command.AddParameter("DestinationStore", itemSaleEvent.DestinationStore?.Id ?? (object)DBNull.Value);
            command.AddParameter("TaxCategory", itemSaleEvent.TaxCategory?.Id ?? (object)DBNull.Value);
            command.AddParameter("ComboId", itemSaleEvent.ComboId);
            command.AddParameter("SourceEventId", itemSaleEvent.SourceEventId ?? (object)DBNull.Value);
            command.AddParameter("ComboProgramId", itemSaleEvent.ComboProgramId);
            command.AddParameter("IsRmsCombo", itemSaleEvent.IsRmsCombo);
            command.AddParameter("ComboName", itemSaleEvent.ComboName ?? (object)DBNull.Value);
            command.AddParameter("ComboAmount", itemSaleEvent.ComboAmount);
            command.AddParameter("ComboSizeId", itemSaleEvent.ComboSizeId ?? (object)DBNull.Value);
            command.AddParameter("ComboGroupId", itemSaleEvent.ComboGroupId);
            command.AddParameter("ComboGroupName", itemSaleEvent.ComboGroupName ?? (object)DBNull.Value);
            command.AddParameter("BoughtFromCashdesk", itemSaleEvent.BoughtFromCashdesk);
            // For example, an event whose Id is not in the table matches no row.
            // UpdateOrInsertAndDelete then sees a count other than 1 and inserts it instead.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// A convenience wrapper that wraps one event in a one-element array. The null check on the
        /// transaction happens in UpdateOrInsertAndDelete.
        /// </summary>
        internal static void UpdateOrInsert(ItemSaleEvent itemSaleEvent, IDbTransaction transaction)
        {
            // A null event is reported here under this parameter's name and never reaches the
            // array or the command.
            if (itemSaleEvent is null)
            {
                throw new ArgumentNullException(nameof(itemSaleEvent));
            }

            // The array has exactly one element, so this runs at most one UPDATE and one INSERT.
            UpdateOrInsert(new[]
            {
                itemSaleEvent
            }, transaction);
        }

        /// <summary>
        /// Passes an empty delete list, so only upserts run.
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<ItemSaleEvent> itemSaleEvents, IDbTransaction transaction)
        {
            // With Array.Empty the delete loop runs zero times. onUpdate keeps its null default,
            // so no callback fires.
            UpdateOrInsertAndDelete(itemSaleEvents, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Runs every upsert and then every delete on one command inside the caller's transaction.
        /// Committing or rolling back the transaction is left to the caller. Empty collections
        /// execute no statements at all.
        /// </summary>
        internal static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<ItemSaleEvent> itemSaleEvents,
            IReadOnlyCollection<Guid> idsToDelete,
            IDbTransaction transaction,
            Action<ItemSaleEvent>? onUpdate = null)
        {
            // All three arguments are checked before the command is created, so a null argument
            // means no statement is run.
            if (itemSaleEvents is null)
            {
                throw new ArgumentNullException(nameof(itemSaleEvents));
            }
            if (idsToDelete is null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction is null)
            {
                // A null transaction would also leave no connection to create the command on.
                throw new ArgumentNullException(nameof(transaction));
            }

            // The command is created on the transaction's own connection and is tied to that
            // transaction. Because Update, Insert and the DELETE all reuse it, every statement
            // takes part in the same transaction.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                // Events are written in collection order, one statement per round trip. With n
                // events there are n UPDATEs, plus one INSERT for each event that did not already
                // exist.
                foreach (var itemSaleEvent in itemSaleEvents)
                {
                    // Tries the update first. A count of 1 means the row was already there, so
                    // onUpdate is invoked only for rows that existed, never for newly inserted
                    // ones.
                    if (Update(itemSaleEvent, command) == 1)
                    {
                        // The callback runs right after that event's UPDATE, before later events
                        // are written. An exception it throws stops the remaining statements and
                        // leaves the open transaction to the caller.
                        onUpdate?.Invoke(itemSaleEvent);
                    }
                    else
                    {
                        // The insert runs only when the update matched no row. For example, with
                        // two events of which only the first exists, there is one update, one
                        // onUpdate call and one insert.
                        Insert(itemSaleEvent, command);
                    }
                }
                // Deletes run after all the upserts. An id that is both in itemSaleEvents and in
                // idsToDelete therefore ends up deleted.
                foreach (var id in idsToDelete)
                {
                    // The SQL text is set on every pass because Update and Insert replaced it on
                    // this shared command.
                    command.CommandText = $@"DELETE FROM [{ItemSaleEventHelpers.TableName}] WHERE [Id]=@Id";
                    // The previous upsert or delete left parameters on the command. Clearing them
                    // leaves only Id bound for this DELETE.
                    command.Parameters.Clear();
                    // Binds the id under the same name as the @Id placeholder in the DELETE text.
                    command.AddParameter("Id", id);
                    // Each id gets its own statement, so three ids mean three DELETE round trips
                    // after all the upserts.
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Holds the ordinal of each column, resolved by column name, so that Read does not look up
        /// names for every row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            /// <summary>
            /// Ordinal of the Id column, which Read maps to the event's key.
            /// </summary>
            internal readonly int Id;
            internal readonly int DishOrderEntryId;
            internal readonly int Date;
            internal readonly int OrderId;
            internal readonly int SessionId;
            internal readonly int Nds;
            internal readonly int NdsEnabled;
            internal readonly int NdsSum;
            internal readonly int NdsSumFiscal;
            internal readonly int NdsInPrice;
            /// <summary>
            /// Holds the ordinal of the column named LocalTaxInfo. The field carries the property's
            /// name, not the column's.
            /// </summary>
            internal readonly int LocalTaxInfoString;
            internal readonly int LocalTax1InPrice;
            internal readonly int LocalTax2InPrice;
            internal readonly int LocalTax3InPrice;
            internal readonly int LocalTax4InPrice;
            internal readonly int LocalTax5InPrice;
            /// <summary>
            /// Ordinals of reference columns like this one point at Guid values that Read converts
            /// into entity objects.
            /// </summary>
            internal readonly int Dish;
            internal readonly int DishCustomName;
            internal readonly int Comment;
            internal readonly int DeletionComment;
            internal readonly int CookingPlace;
            /// <summary>
            /// Ordinal of the int column that Read casts to SalesVersionCompatibility.
            /// </summary>
            internal readonly int VersionCompatibility;
            internal readonly int CookingPlaceType;
            internal readonly int ProductSizeId;
            internal readonly int PaymentSystemAccount;
            internal readonly int PrintTime;
            internal readonly int DeliverTime;
            internal readonly int DishPrice;
            internal readonly int DishAmount;
            internal readonly int PayableAmount;
            internal readonly int DishSum;
            internal readonly int DiscountPercent;
            internal readonly int DiscountSum;
            internal readonly int IncreasePercent;
            internal readonly int IncreaseSum;
            internal readonly int DishSumAfterDiscount;
            internal readonly int Waiter;
            internal readonly int PrechequeGuestNum;
            internal readonly int DeletionMethodId;
            /// <summary>
            /// Ordinal of a column holding a Guid that Read converts to IRemovalType when it is not
            /// NULL.
            /// </summary>
            internal readonly int RemovalType;
            internal readonly int DeletedWithWriteoff;
            internal readonly int SoldWithDish;
            /// <summary>
            /// Ordinal of a plain Guid column that Read takes without a DBNull check.
            /// </summary>
            internal readonly int SoldWithItem;
            internal readonly int SourceStore;
            internal readonly int DestinationStore;
            internal readonly int TaxCategory;
            internal readonly int ComboId;
            internal readonly int SourceEventId;
            internal readonly int ComboProgramId;
            internal readonly int IsRmsCombo;
            internal readonly int ComboName;
            internal readonly int ComboAmount;
            internal readonly int ComboSizeId;
            internal readonly int ComboGroupId;
            internal readonly int ComboGroupName;
            /// <summary>
            /// All fields are readonly, so the cached ordinals cannot change once the constructor
            /// has run.
            /// </summary>
            internal readonly int BoughtFromCashdesk;

            /// <summary>
            /// GetOrdinal throws if the record lacks any of these columns, so the table schema must
            /// contain all of them. The field LocalTaxInfoString is looked up under the column name
            /// LocalTaxInfo.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                // The order of these lookups does not matter. Each ordinal is found by name, so
                // the table's physical column order can be anything as long as every name exists.
                Id = record.GetOrdinal("Id");
                DishOrderEntryId = record.GetOrdinal("DishOrderEntryId");
                Date = record.GetOrdinal("Date");
                OrderId = record.GetOrdinal("OrderId");
                SessionId = record.GetOrdinal("SessionId");
                Nds = record.GetOrdinal("Nds");
                NdsEnabled = record.GetOrdinal("NdsEnabled");
                NdsSum = record.GetOrdinal("NdsSum");
                NdsSumFiscal = record.GetOrdinal("NdsSumFiscal");
                NdsInPrice = record.GetOrdinal("NdsInPrice");
                // Looked up as LocalTaxInfo, the same column name that Insert and Update write to.
                LocalTaxInfoString = record.GetOrdinal("LocalTaxInfo");
                LocalTax1InPrice = record.GetOrdinal("LocalTax1InPrice");
                LocalTax2InPrice = record.GetOrdinal("LocalTax2InPrice");
                LocalTax3InPrice = record.GetOrdinal("LocalTax3InPrice");
                LocalTax4InPrice = record.GetOrdinal("LocalTax4InPrice");
                LocalTax5InPrice = record.GetOrdinal("LocalTax5InPrice");
                Dish = record.GetOrdinal("Dish");
                DishCustomName = record.GetOrdinal("DishCustomName");
                Comment = record.GetOrdinal("Comment");
                DeletionComment = record.GetOrdinal("DeletionComment");
                CookingPlace = record.GetOrdinal("CookingPlace");
                // Resolves the column whose int value Read casts to the enum.
                VersionCompatibility = record.GetOrdinal("VersionCompatibility");
                CookingPlaceType = record.GetOrdinal("CookingPlaceType");
                ProductSizeId = record.GetOrdinal("ProductSizeId");
                PaymentSystemAccount = record.GetOrdinal("PaymentSystemAccount");
                PrintTime = record.GetOrdinal("PrintTime");
                DeliverTime = record.GetOrdinal("DeliverTime");
                DishPrice = record.GetOrdinal("DishPrice");
                DishAmount = record.GetOrdinal("DishAmount");
                PayableAmount = record.GetOrdinal("PayableAmount");
                DishSum = record.GetOrdinal("DishSum");
                DiscountPercent = record.GetOrdinal("DiscountPercent");
                DiscountSum = record.GetOrdinal("DiscountSum");
                IncreasePercent = record.GetOrdinal("IncreasePercent");
                IncreaseSum = record.GetOrdinal("IncreaseSum");
                DishSumAfterDiscount = record.GetOrdinal("DishSumAfterDiscount");
                Waiter = record.GetOrdinal("Waiter");
                PrechequeGuestNum = record.GetOrdinal("PrechequeGuestNum");
                DeletionMethodId = record.GetOrdinal("DeletionMethodId");
                RemovalType = record.GetOrdinal("RemovalType");
                DeletedWithWriteoff = record.GetOrdinal("DeletedWithWriteoff");
                SoldWithDish = record.GetOrdinal("SoldWithDish");
                SoldWithItem = record.GetOrdinal("SoldWithItem");
                SourceStore = record.GetOrdinal("SourceStore");
                DestinationStore = record.GetOrdinal("DestinationStore");
                TaxCategory = record.GetOrdinal("TaxCategory");
                ComboId = record.GetOrdinal("ComboId");
                SourceEventId = record.GetOrdinal("SourceEventId");
                ComboProgramId = record.GetOrdinal("ComboProgramId");
                IsRmsCombo = record.GetOrdinal("IsRmsCombo");
                ComboName = record.GetOrdinal("ComboName");
                ComboAmount = record.GetOrdinal("ComboAmount");
                ComboSizeId = record.GetOrdinal("ComboSizeId");
                ComboGroupId = record.GetOrdinal("ComboGroupId");
                ComboGroupName = record.GetOrdinal("ComboGroupName");
                // The last lookup. Once it returns, every field is set and the instance can be
                // cached in columnIndices.
                BoughtFromCashdesk = record.GetOrdinal("BoughtFromCashdesk");
            }
        }
    }
}
