/*
 * Maps rows of the ItemSaleEvents table in a SQL Server Compact database to ItemSaleEvent objects
 * and back, using TableDirect commands on the table and its primary-key index instead of SQL text.
 * Each read or write path that opens a result set first calls EnsureColumnIndices, which resolves
 * column ordinals by name once and caches them in a static field; ColumnIndices then serves those
 * ordinals to Read, Insert and Update. Reads either scan the whole table (ReadAll) or seek one row
 * by Id (ReadOrDefault). Writes go through UpdateOrInsertAndDelete, which opens one updatable
 * result set inside the caller's transaction, seeks each event by Id to choose between Update and
 * Insert, and afterwards seeks and deletes the listed ids.
 */
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers {
    using Data;
    using Services.Data;
    using Brarovo.Data;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;

    /// <summary>
    /// Provides methods for working with <see cref="SqlCeResultSet"/>.
    /// </summary>
    internal static class ItemSaleEventHelpers {

        /// <summary>
        /// Contains indices for well-known columns in the underlying result set.
        /// Must be initialized before use with <see cref="EnsureColumnIndices(IDataRecord)"/>.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices {
            // Throws instead of resolving lazily because the getter has no record to read ordinals
            // from; the methods here that open a result set call EnsureColumnIndices first, but
            // Read, Insert and Update called directly depend on one of those having run earlier.
            get {
                if (columnIndices == null) {
                    throw new InvalidOperationException("Column indices for ItemSaleEvent haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// Resolves ordinals only on the first call; later calls return at once, even for a result
        /// set whose columns sit in a different order, so the cache assumes every result set opened
        /// over this table has the same column layout as the first one seen.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet) {
            if (columnIndices != null) {
                return;
            }
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Reads the record to <see cref="ItemSaleEvent"/> object.
        /// </summary>
        public static ItemSaleEvent Read(IDataRecord record, IDeserializationContext deserializationContext) {
            // Both arguments are checked before any column is touched, so a null fails with
            // ArgumentNullException instead of a NullReferenceException partway through building
            // the object.
            if (record == null)
                throw new ArgumentNullException("record");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");
            // The record must already be positioned on a row. Columns read with a bare Get call
            // and no IsDBNull test are expected to hold a value on every row. Nullable reference
            // columns hold a Guid that CashServerMappingSchema.Instance.ConvertChangeType turns
            // into the referenced entity through the deserialization context, while ProductSizeId
            // and ComboSizeId stay as raw Guid? values. VersionCompatibility is stored as an int
            // and cast straight to the enum, so an integer with no named member still becomes an
            // enum value.
            return new ItemSaleEvent {
                Id = record.GetGuid(ColumnIndices.Id),
                DishOrderEntryId = record.GetGuid(ColumnIndices.DishOrderEntryId),
                Date = record.GetDateTime(ColumnIndices.Date),
                OrderId = record.GetGuid(ColumnIndices.OrderId),
                SessionId = record.GetGuid(ColumnIndices.SessionId),
                Nds = record.GetDecimal(ColumnIndices.Nds),
                NdsEnabled = record.GetBoolean(ColumnIndices.NdsEnabled),
                NdsSum = record.GetDecimal(ColumnIndices.NdsSum),
                NdsSumFiscal = record.GetDecimal(ColumnIndices.NdsSumFiscal),
                Dish = record.IsDBNull(ColumnIndices.Dish) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IProduct>(record.GetGuid(ColumnIndices.Dish), deserializationContext),
                DishCustomName = record.IsDBNull(ColumnIndices.DishCustomName) ? null : record.GetString(ColumnIndices.DishCustomName),
                Comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment),
                DeletionComment = record.IsDBNull(ColumnIndices.DeletionComment) ? null : record.GetString(ColumnIndices.DeletionComment),
                CookingPlace = record.IsDBNull(ColumnIndices.CookingPlace) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IRestaurantSection>(record.GetGuid(ColumnIndices.CookingPlace), deserializationContext),
                VersionCompatibility = (SalesVersionCompatibility)record.GetInt32(ColumnIndices.VersionCompatibility),
                CookingPlaceType = record.IsDBNull(ColumnIndices.CookingPlaceType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICookingPlaceType>(record.GetGuid(ColumnIndices.CookingPlaceType), deserializationContext),
                ProductSizeId = record.IsDBNull(ColumnIndices.ProductSizeId) ? null : (Guid?) record.GetGuid(ColumnIndices.ProductSizeId),
                PaymentSystemAccount = record.IsDBNull(ColumnIndices.PaymentSystemAccount) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IAccount>(record.GetGuid(ColumnIndices.PaymentSystemAccount), deserializationContext),
                PrintTime = record.IsDBNull(ColumnIndices.PrintTime) ? null : (DateTime?) record.GetDateTime(ColumnIndices.PrintTime),
                DeliverTime = record.IsDBNull(ColumnIndices.DeliverTime) ? null : (DateTime?) record.GetDateTime(ColumnIndices.DeliverTime),
                DishPrice = record.GetDecimal(ColumnIndices.DishPrice),
                DishAmount = record.GetDecimal(ColumnIndices.DishAmount),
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
                DeletedWithWriteoff = record.IsDBNull(ColumnIndices.DeletedWithWriteoff) ? null : (bool?) record.GetBoolean(ColumnIndices.DeletedWithWriteoff),
                SoldWithItem = record.GetGuid(ColumnIndices.SoldWithItem),
                SourceStore = record.IsDBNull(ColumnIndices.SourceStore) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IStore>(record.GetGuid(ColumnIndices.SourceStore), deserializationContext),
                DestinationStore = record.IsDBNull(ColumnIndices.DestinationStore) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IStore>(record.GetGuid(ColumnIndices.DestinationStore), deserializationContext),
                TaxCategory = record.IsDBNull(ColumnIndices.TaxCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ITaxCategory>(record.GetGuid(ColumnIndices.TaxCategory), deserializationContext),
                ComboId = record.GetGuid(ColumnIndices.ComboId),
                ComboProgramId = record.GetGuid(ColumnIndices.ComboProgramId),
                ComboName = record.IsDBNull(ColumnIndices.ComboName) ? null : record.GetString(ColumnIndices.ComboName),
                ComboAmount = record.GetInt32(ColumnIndices.ComboAmount),
                ComboSizeId = record.IsDBNull(ColumnIndices.ComboSizeId) ? null : (Guid?) record.GetGuid(ColumnIndices.ComboSizeId),
                BoughtFromCashdesk = record.GetBoolean(ColumnIndices.BoughtFromCashdesk)
            };
        }

        /// <summary>
        /// Reads all records from result set and returns <see cref="Data.ItemSaleEvent"/> objects collection.
        /// </summary>
        public static IReadOnlyList<ItemSaleEvent> ReadAll(SqlCeConnection connection, IDeserializationContext deserializationContext) {
            // Arguments are checked here so a null connection fails before a command is created
            // from it.
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");
            // The using block disposes the command once the rows are materialized into a list,
            // including when reading throws, so nothing returned keeps the command alive.
            using (var command = connection.CreateCommand()) {
                // All configuration of the command happens in the command overload below; this
                // overload only supplies a fresh one.
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Reads all records from result set and returns <see cref="Data.ItemSaleEvent"/> objects collection.
        /// </summary>
        public static IReadOnlyList<ItemSaleEvent> ReadAll(SqlCeCommand command, IDeserializationContext deserializationContext) {
            if (command == null)
                throw new ArgumentNullException("command");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");

            // Any transaction or text already set on the passed command is overwritten: the read
            // runs with no transaction and as a TableDirect scan of the whole table, so a caller
            // cannot narrow the rows through this method.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            // An empty table yields an empty list, never null.
            var result = new List<ItemSaleEvent>();
            // ResultSetOptions.None opens a result set that is not updatable; the list is filled
            // completely before the result set is disposed, so the returned objects do not depend
            // on it.
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
                // Ordinals must be cached before the first Read call in the loop, because Read
                // looks each column up through ColumnIndices.
                EnsureColumnIndices(resultSet);
                while (resultSet.Read()) {
                    result.Add(Read(resultSet, deserializationContext));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the specified <see cref="ItemSaleEvent"/> from database and returns it or returns null value if it was not found.
        /// </summary>
        public static ItemSaleEvent ReadOrDefault(SqlCeConnection connection, Guid id, IDeserializationContext deserializationContext) {
            // Only the connection and context are validated; the id is not, so Guid.Empty is
            // simply looked up like any other key.
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");

            // Opens the table through its primary-key index so that Seek below can look rows up by
            // Id; the command runs outside any transaction.
            var command = new SqlCeCommand(TableName, connection) {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null
            };

            // The command is built with an object initializer, so its disposal is attached here;
            // the inner result set is disposed first, then the command.
            using (command) {
                using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
                    EnsureColumnIndices(resultSet);

                    // FirstEqual looks for the first index entry equal to id; when none matches
                    // the method returns null instead of throwing.
                    if (!resultSet.Seek(DbSeekOptions.FirstEqual, id)) {
                        return null;
                    }
                    // Seek only positions the cursor; Read makes the found row current so the
                    // getters used in Read return its values. Example: with rows A, B and C and id
                    // = B, Seek returns true, Read lands on B, and one ItemSaleEvent built from B
                    // is returned.
                    resultSet.Read();
                    return Read(resultSet, deserializationContext);
                }
            }
        }

        /// <summary>
        /// Inserts the record to <see cref="ItemSaleEvent"/> result set.
        /// </summary>
        public static void Insert(ItemSaleEvent itemSaleEvent, SqlCeResultSet resultSet) {
            if (itemSaleEvent == null)
                throw new ArgumentNullException("itemSaleEvent");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            // CreateRecord gives a new detached record shaped like the result set; the table sees
            // nothing until the record is handed back at the end, so an exception in any setter
            // below leaves no partial row.
            var __record = resultSet.CreateRecord();

            // Id is written only here; Update never touches it, so an event's key stays fixed once
            // the row exists.
            __record.SetGuid(ColumnIndices.Id, itemSaleEvent.Id);
            __record.SetGuid(ColumnIndices.DishOrderEntryId, itemSaleEvent.DishOrderEntryId);
            __record.SetDateTime(ColumnIndices.Date, itemSaleEvent.Date);
            __record.SetGuid(ColumnIndices.OrderId, itemSaleEvent.OrderId);
            __record.SetGuid(ColumnIndices.SessionId, itemSaleEvent.SessionId);
            __record.SetDecimal(ColumnIndices.Nds, itemSaleEvent.Nds);
            __record.SetBoolean(ColumnIndices.NdsEnabled, itemSaleEvent.NdsEnabled);
            __record.SetDecimal(ColumnIndices.NdsSum, itemSaleEvent.NdsSum);
            __record.SetDecimal(ColumnIndices.NdsSumFiscal, itemSaleEvent.NdsSumFiscal);
            // For each nullable reference, null writes the column default through SetDefault;
            // otherwise only the referenced object's Id Guid is stored, the same Guid that Read
            // later passes to ConvertChangeType.
            if (itemSaleEvent.Dish != null)
                __record.SetGuid(ColumnIndices.Dish, itemSaleEvent.Dish.Id);
            else
                __record.SetDefault(ColumnIndices.Dish);
            if (itemSaleEvent.DishCustomName != null)
                __record.SetString(ColumnIndices.DishCustomName, itemSaleEvent.DishCustomName);
            else
                __record.SetDefault(ColumnIndices.DishCustomName);
            if (itemSaleEvent.Comment != null)
                __record.SetString(ColumnIndices.Comment, itemSaleEvent.Comment);
            else
                __record.SetDefault(ColumnIndices.Comment);
            if (itemSaleEvent.DeletionComment != null)
                __record.SetString(ColumnIndices.DeletionComment, itemSaleEvent.DeletionComment);
            else
                __record.SetDefault(ColumnIndices.DeletionComment);
            if (itemSaleEvent.CookingPlace != null)
                __record.SetGuid(ColumnIndices.CookingPlace, itemSaleEvent.CookingPlace.Id);
            else
                __record.SetDefault(ColumnIndices.CookingPlace);
            // The enum is stored as its underlying int, matching the int-to-enum cast in Read.
            __record.SetInt32(ColumnIndices.VersionCompatibility, (int)itemSaleEvent.VersionCompatibility);
            if (itemSaleEvent.CookingPlaceType != null)
                __record.SetGuid(ColumnIndices.CookingPlaceType, itemSaleEvent.CookingPlaceType.Id);
            else
                __record.SetDefault(ColumnIndices.CookingPlaceType);
            // Nullable value properties use HasValue the way reference properties use a null test;
            // a missing value becomes the column default.
            if (itemSaleEvent.ProductSizeId.HasValue)
                __record.SetGuid(ColumnIndices.ProductSizeId, itemSaleEvent.ProductSizeId.Value);
            else
                __record.SetDefault(ColumnIndices.ProductSizeId);
            if (itemSaleEvent.PaymentSystemAccount != null)
                __record.SetGuid(ColumnIndices.PaymentSystemAccount, itemSaleEvent.PaymentSystemAccount.Id);
            else
                __record.SetDefault(ColumnIndices.PaymentSystemAccount);
            if (itemSaleEvent.PrintTime.HasValue)
                __record.SetDateTime(ColumnIndices.PrintTime, itemSaleEvent.PrintTime.Value);
            else
                __record.SetDefault(ColumnIndices.PrintTime);
            if (itemSaleEvent.DeliverTime.HasValue)
                __record.SetDateTime(ColumnIndices.DeliverTime, itemSaleEvent.DeliverTime.Value);
            else
                __record.SetDefault(ColumnIndices.DeliverTime);
            // Price, amount, sum, discount and increase columns are copied as they are; none of
            // these totals is recomputed from the others here, so whatever the object holds is
            // what the row stores.
            __record.SetDecimal(ColumnIndices.DishPrice, itemSaleEvent.DishPrice);
            __record.SetDecimal(ColumnIndices.DishAmount, itemSaleEvent.DishAmount);
            __record.SetDecimal(ColumnIndices.DishSum, itemSaleEvent.DishSum);
            __record.SetDecimal(ColumnIndices.DiscountPercent, itemSaleEvent.DiscountPercent);
            __record.SetDecimal(ColumnIndices.DiscountSum, itemSaleEvent.DiscountSum);
            __record.SetDecimal(ColumnIndices.IncreasePercent, itemSaleEvent.IncreasePercent);
            __record.SetDecimal(ColumnIndices.IncreaseSum, itemSaleEvent.IncreaseSum);
            __record.SetDecimal(ColumnIndices.DishSumAfterDiscount, itemSaleEvent.DishSumAfterDiscount);
            if (itemSaleEvent.Waiter != null)
                __record.SetGuid(ColumnIndices.Waiter, itemSaleEvent.Waiter.Id);
            else
                __record.SetDefault(ColumnIndices.Waiter);
            // PrechequeGuestNum and ComboAmount are plain ints and are written even when zero.
            __record.SetInt32(ColumnIndices.PrechequeGuestNum, itemSaleEvent.PrechequeGuestNum);
            if (itemSaleEvent.DeletionMethodId != null)
                __record.SetString(ColumnIndices.DeletionMethodId, itemSaleEvent.DeletionMethodId);
            else
                __record.SetDefault(ColumnIndices.DeletionMethodId);
            if (itemSaleEvent.RemovalType != null)
                __record.SetGuid(ColumnIndices.RemovalType, itemSaleEvent.RemovalType.Id);
            else
                __record.SetDefault(ColumnIndices.RemovalType);
            if (itemSaleEvent.DeletedWithWriteoff.HasValue)
                __record.SetBoolean(ColumnIndices.DeletedWithWriteoff, itemSaleEvent.DeletedWithWriteoff.Value);
            else
                __record.SetDefault(ColumnIndices.DeletedWithWriteoff);
            // SoldWithItem, ComboId and ComboProgramId are non-nullable Guids, so they are always
            // written as values, Guid.Empty included, and read back with GetGuid without a null
            // test.
            __record.SetGuid(ColumnIndices.SoldWithItem, itemSaleEvent.SoldWithItem);
            if (itemSaleEvent.SourceStore != null)
                __record.SetGuid(ColumnIndices.SourceStore, itemSaleEvent.SourceStore.Id);
            else
                __record.SetDefault(ColumnIndices.SourceStore);
            if (itemSaleEvent.DestinationStore != null)
                __record.SetGuid(ColumnIndices.DestinationStore, itemSaleEvent.DestinationStore.Id);
            else
                __record.SetDefault(ColumnIndices.DestinationStore);
            if (itemSaleEvent.TaxCategory != null)
                __record.SetGuid(ColumnIndices.TaxCategory, itemSaleEvent.TaxCategory.Id);
            else
                __record.SetDefault(ColumnIndices.TaxCategory);
            __record.SetGuid(ColumnIndices.ComboId, itemSaleEvent.ComboId);
            __record.SetGuid(ColumnIndices.ComboProgramId, itemSaleEvent.ComboProgramId);
            if (itemSaleEvent.ComboName != null)
                __record.SetString(ColumnIndices.ComboName, itemSaleEvent.ComboName);
            else
                __record.SetDefault(ColumnIndices.ComboName);
            __record.SetInt32(ColumnIndices.ComboAmount, itemSaleEvent.ComboAmount);
            if (itemSaleEvent.ComboSizeId.HasValue)
                __record.SetGuid(ColumnIndices.ComboSizeId, itemSaleEvent.ComboSizeId.Value);
            else
                __record.SetDefault(ColumnIndices.ComboSizeId);
            __record.SetBoolean(ColumnIndices.BoughtFromCashdesk, itemSaleEvent.BoughtFromCashdesk);
            // The prepared record is handed to the result set only here, after every column has
            // been filled.
            resultSet.InsertChecked(__record);
        }

        /// <summary>
        /// Updates record in <see cref="ItemSaleEvent"/> result set.
        /// </summary>
        public static void Update(ItemSaleEvent itemSaleEvent, SqlCeResultSet record) {
            if (itemSaleEvent == null)
                throw new ArgumentNullException("itemSaleEvent");
            if (record == null)
                throw new ArgumentNullException("record");

            // The caller must already have positioned the cursor with a successful Seek, as
            // UpdateOrInsertAndDelete does; Read then makes that row current so the Set calls
            // below change it.
            record.Read();

            // Id is skipped because it is the key just sought; every other column is rewritten in
            // the same order and with the same null handling as Insert, so a column added to one
            // of Read, Insert, Update or ColumnIndicesContainer must be added to all four.
            record.SetGuid(ColumnIndices.DishOrderEntryId, itemSaleEvent.DishOrderEntryId);
            record.SetDateTime(ColumnIndices.Date, itemSaleEvent.Date);
            record.SetGuid(ColumnIndices.OrderId, itemSaleEvent.OrderId);
            record.SetGuid(ColumnIndices.SessionId, itemSaleEvent.SessionId);
            record.SetDecimal(ColumnIndices.Nds, itemSaleEvent.Nds);
            record.SetBoolean(ColumnIndices.NdsEnabled, itemSaleEvent.NdsEnabled);
            record.SetDecimal(ColumnIndices.NdsSum, itemSaleEvent.NdsSum);
            record.SetDecimal(ColumnIndices.NdsSumFiscal, itemSaleEvent.NdsSumFiscal);
            // A null reference here resets the column to its default, so Update can also clear a
            // value the row held before, such as a dish or a waiter.
            if (itemSaleEvent.Dish != null)
                record.SetGuid(ColumnIndices.Dish, itemSaleEvent.Dish.Id);
            else
                record.SetDefault(ColumnIndices.Dish);
            if (itemSaleEvent.DishCustomName != null)
                record.SetString(ColumnIndices.DishCustomName, itemSaleEvent.DishCustomName);
            else
                record.SetDefault(ColumnIndices.DishCustomName);
            if (itemSaleEvent.Comment != null)
                record.SetString(ColumnIndices.Comment, itemSaleEvent.Comment);
            else
                record.SetDefault(ColumnIndices.Comment);
            if (itemSaleEvent.DeletionComment != null)
                record.SetString(ColumnIndices.DeletionComment, itemSaleEvent.DeletionComment);
            else
                record.SetDefault(ColumnIndices.DeletionComment);
            if (itemSaleEvent.CookingPlace != null)
                record.SetGuid(ColumnIndices.CookingPlace, itemSaleEvent.CookingPlace.Id);
            else
                record.SetDefault(ColumnIndices.CookingPlace);
            // Stored as the enum's int value, the same form Insert writes and Read casts back.
            record.SetInt32(ColumnIndices.VersionCompatibility, (int)itemSaleEvent.VersionCompatibility);
            if (itemSaleEvent.CookingPlaceType != null)
                record.SetGuid(ColumnIndices.CookingPlaceType, itemSaleEvent.CookingPlaceType.Id);
            else
                record.SetDefault(ColumnIndices.CookingPlaceType);
            if (itemSaleEvent.ProductSizeId.HasValue)
                record.SetGuid(ColumnIndices.ProductSizeId, itemSaleEvent.ProductSizeId.Value);
            else
                record.SetDefault(ColumnIndices.ProductSizeId);
            if (itemSaleEvent.PaymentSystemAccount != null)
                record.SetGuid(ColumnIndices.PaymentSystemAccount, itemSaleEvent.PaymentSystemAccount.Id);
            else
                record.SetDefault(ColumnIndices.PaymentSystemAccount);
            if (itemSaleEvent.PrintTime.HasValue)
                record.SetDateTime(ColumnIndices.PrintTime, itemSaleEvent.PrintTime.Value);
            else
                record.SetDefault(ColumnIndices.PrintTime);
            if (itemSaleEvent.DeliverTime.HasValue)
                record.SetDateTime(ColumnIndices.DeliverTime, itemSaleEvent.DeliverTime.Value);
            else
                record.SetDefault(ColumnIndices.DeliverTime);
            record.SetDecimal(ColumnIndices.DishPrice, itemSaleEvent.DishPrice);
            record.SetDecimal(ColumnIndices.DishAmount, itemSaleEvent.DishAmount);
            record.SetDecimal(ColumnIndices.DishSum, itemSaleEvent.DishSum);
            record.SetDecimal(ColumnIndices.DiscountPercent, itemSaleEvent.DiscountPercent);
            record.SetDecimal(ColumnIndices.DiscountSum, itemSaleEvent.DiscountSum);
            record.SetDecimal(ColumnIndices.IncreasePercent, itemSaleEvent.IncreasePercent);
            record.SetDecimal(ColumnIndices.IncreaseSum, itemSaleEvent.IncreaseSum);
            record.SetDecimal(ColumnIndices.DishSumAfterDiscount, itemSaleEvent.DishSumAfterDiscount);
            if (itemSaleEvent.Waiter != null)
                record.SetGuid(ColumnIndices.Waiter, itemSaleEvent.Waiter.Id);
            else
                record.SetDefault(ColumnIndices.Waiter);
            record.SetInt32(ColumnIndices.PrechequeGuestNum, itemSaleEvent.PrechequeGuestNum);
            if (itemSaleEvent.DeletionMethodId != null)
                record.SetString(ColumnIndices.DeletionMethodId, itemSaleEvent.DeletionMethodId);
            else
                record.SetDefault(ColumnIndices.DeletionMethodId);
            if (itemSaleEvent.RemovalType != null)
                record.SetGuid(ColumnIndices.RemovalType, itemSaleEvent.RemovalType.Id);
            else
                record.SetDefault(ColumnIndices.RemovalType);
            if (itemSaleEvent.DeletedWithWriteoff.HasValue)
                record.SetBoolean(ColumnIndices.DeletedWithWriteoff, itemSaleEvent.DeletedWithWriteoff.Value);
            else
                record.SetDefault(ColumnIndices.DeletedWithWriteoff);
            record.SetGuid(ColumnIndices.SoldWithItem, itemSaleEvent.SoldWithItem);
            if (itemSaleEvent.SourceStore != null)
                record.SetGuid(ColumnIndices.SourceStore, itemSaleEvent.SourceStore.Id);
            else
                record.SetDefault(ColumnIndices.SourceStore);
            if (itemSaleEvent.DestinationStore != null)
                record.SetGuid(ColumnIndices.DestinationStore, itemSaleEvent.DestinationStore.Id);
            else
                record.SetDefault(ColumnIndices.DestinationStore);
            if (itemSaleEvent.TaxCategory != null)
                record.SetGuid(ColumnIndices.TaxCategory, itemSaleEvent.TaxCategory.Id);
            else
                record.SetDefault(ColumnIndices.TaxCategory);
            record.SetGuid(ColumnIndices.ComboId, itemSaleEvent.ComboId);
            record.SetGuid(ColumnIndices.ComboProgramId, itemSaleEvent.ComboProgramId);
            if (itemSaleEvent.ComboName != null)
                record.SetString(ColumnIndices.ComboName, itemSaleEvent.ComboName);
            else
                record.SetDefault(ColumnIndices.ComboName);
            record.SetInt32(ColumnIndices.ComboAmount, itemSaleEvent.ComboAmount);
            if (itemSaleEvent.ComboSizeId.HasValue)
                record.SetGuid(ColumnIndices.ComboSizeId, itemSaleEvent.ComboSizeId.Value);
            else
                record.SetDefault(ColumnIndices.ComboSizeId);
            record.SetBoolean(ColumnIndices.BoughtFromCashdesk, itemSaleEvent.BoughtFromCashdesk);
            // The row is written only after all columns above have been set; a failure in any
            // setter leaves the row unchanged by this method.
            record.UpdateChecked();
        }

        /// <summary>
        /// Updates or inserts the record into <see cref="ItemSaleEvent"/> result set.
        /// </summary>
        public static void UpdateOrInsert(ItemSaleEvent itemSaleEvent, SqlCeTransaction transaction) {
            // Only the single event is null-checked here; the transaction is checked in
            // UpdateOrInsertAndDelete, which this call reaches through the collection overload.
            if (itemSaleEvent == null)
                throw new ArgumentNullException("itemSaleEvent");
            // Wraps the event in a one-element array so single and batch saves share one
            // seek-then-write path.
            UpdateOrInsert(new[] { itemSaleEvent }, transaction);
        }

        /// <summary>
        /// Updates or inserts the records into <see cref="ItemSaleEvent"/> result set.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<ItemSaleEvent> itemSaleEvents, SqlCeTransaction transaction) {
            // Passes an empty id list, so the delete loop in UpdateOrInsertAndDelete runs zero
            // times; null checks on the events and the transaction happen there.
            UpdateOrInsertAndDelete(itemSaleEvents, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Updates or inserts the records into <see cref="ItemSaleEvent"/> result set and deletes the records with the specified ids.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<ItemSaleEvent> itemSaleEvents,
            IReadOnlyCollection<Guid> idsToDelete,
            SqlCeTransaction transaction,
            Action<ItemSaleEvent> onUpdate = null
        )
        {
            // All three arguments are checked before a command is built, so a null fails before
            // any row is touched.
            if (itemSaleEvents == null)
                throw new ArgumentNullException("itemSaleEvents");
            if (idsToDelete == null)
                throw new ArgumentNullException("idsToDelete");
            if (transaction == null)
                throw new ArgumentNullException("transaction");

            // The command joins the caller's transaction and its connection, so every update,
            // insert and delete below commits or rolls back with that transaction; the explicit
            // cast throws InvalidCastException if the transaction's connection is not a
            // SqlCeConnection.
            var command = new SqlCeCommand(TableName, (SqlCeConnection) transaction.Connection, transaction) {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            };

            using (command) {
                // Updatable is required because Update, Insert and Delete below all write through
                // this one result set, positioned by Seek on the primary-key index.
                using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable)) {
                    // Ordinals must be cached before Update or Insert reads ColumnIndices.
                    EnsureColumnIndices(resultSet);

                    // An empty events collection skips straight to the deletes. For each event the
                    // seek decides: found means Update followed by onUpdate, not found means
                    // Insert; onUpdate is never invoked for inserted events. Example: with the
                    // table holding A, saving A' and B updates row A, calls onUpdate(A'), then
                    // inserts B without a callback.
                    foreach (var itemSaleEvent in itemSaleEvents) {
                        if (resultSet.Seek(DbSeekOptions.FirstEqual, itemSaleEvent.Id)) {
                            Update(itemSaleEvent, resultSet);
                            onUpdate?.Invoke(itemSaleEvent);
                        } else {
                            Insert(itemSaleEvent, resultSet);
                        }
                    }

                    // Deletes run after all saves, so an id present both among the events and in
                    // idsToDelete ends up deleted; ids with no matching row are skipped without
                    // error.
                    foreach (var idToDelete in idsToDelete) {
                        if (resultSet.Seek(DbSeekOptions.FirstEqual, idToDelete)) {
                            // Read moves onto the row Seek found, so Delete removes that row and
                            // not the one the cursor was on before.
                            resultSet.Read();
                            resultSet.Delete();
                        }
                    }
                }
            }
        }

        #region Column Indices Container

        /// <summary>
        /// Holds column ordinals resolved by name; the fields are readonly and set only in the
        /// constructor, so an instance never changes after creation.
        /// </summary>
        internal class ColumnIndicesContainer {
            public readonly int Id;
            public readonly int DishOrderEntryId;
            public readonly int Date;
            public readonly int OrderId;
            public readonly int SessionId;
            public readonly int Nds;
            public readonly int NdsEnabled;
            public readonly int NdsSum;
            public readonly int NdsSumFiscal;
            public readonly int Dish;
            public readonly int DishCustomName;
            public readonly int Comment;
            public readonly int DeletionComment;
            public readonly int CookingPlace;
            public readonly int VersionCompatibility;
            public readonly int CookingPlaceType;
            public readonly int ProductSizeId;
            public readonly int PaymentSystemAccount;
            public readonly int PrintTime;
            public readonly int DeliverTime;
            public readonly int DishPrice;
            public readonly int DishAmount;
            public readonly int DishSum;
            public readonly int DiscountPercent;
            public readonly int DiscountSum;
            public readonly int IncreasePercent;
            public readonly int IncreaseSum;
            public readonly int DishSumAfterDiscount;
            public readonly int Waiter;
            public readonly int PrechequeGuestNum;
            public readonly int DeletionMethodId;
            public readonly int RemovalType;
            public readonly int DeletedWithWriteoff;
            public readonly int SoldWithItem;
            public readonly int SourceStore;
            public readonly int DestinationStore;
            public readonly int TaxCategory;
            public readonly int ComboId;
            public readonly int ComboProgramId;
            public readonly int ComboName;
            public readonly int ComboAmount;
            public readonly int ComboSizeId;
            public readonly int BoughtFromCashdesk;

            /// <summary>
            /// Each GetOrdinal call looks a column up by name; if the result set lacks any of these
            /// columns the constructor throws, the assignment in EnsureColumnIndices never happens,
            /// and the next EnsureColumnIndices call tries again.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet) {
                Id = resultSet.GetOrdinal("Id");
                DishOrderEntryId = resultSet.GetOrdinal("DishOrderEntryId");
                Date = resultSet.GetOrdinal("Date");
                OrderId = resultSet.GetOrdinal("OrderId");
                SessionId = resultSet.GetOrdinal("SessionId");
                Nds = resultSet.GetOrdinal("Nds");
                NdsEnabled = resultSet.GetOrdinal("NdsEnabled");
                NdsSum = resultSet.GetOrdinal("NdsSum");
                NdsSumFiscal = resultSet.GetOrdinal("NdsSumFiscal");
                Dish = resultSet.GetOrdinal("Dish");
                DishCustomName = resultSet.GetOrdinal("DishCustomName");
                Comment = resultSet.GetOrdinal("Comment");
                DeletionComment = resultSet.GetOrdinal("DeletionComment");
                CookingPlace = resultSet.GetOrdinal("CookingPlace");
                VersionCompatibility = resultSet.GetOrdinal("VersionCompatibility");
                CookingPlaceType = resultSet.GetOrdinal("CookingPlaceType");
                ProductSizeId = resultSet.GetOrdinal("ProductSizeId");
                PaymentSystemAccount = resultSet.GetOrdinal("PaymentSystemAccount");
                PrintTime = resultSet.GetOrdinal("PrintTime");
                DeliverTime = resultSet.GetOrdinal("DeliverTime");
                DishPrice = resultSet.GetOrdinal("DishPrice");
                DishAmount = resultSet.GetOrdinal("DishAmount");
                DishSum = resultSet.GetOrdinal("DishSum");
                DiscountPercent = resultSet.GetOrdinal("DiscountPercent");
                DiscountSum = resultSet.GetOrdinal("DiscountSum");
                IncreasePercent = resultSet.GetOrdinal("IncreasePercent");
                IncreaseSum = resultSet.GetOrdinal("IncreaseSum");
                DishSumAfterDiscount = resultSet.GetOrdinal("DishSumAfterDiscount");
                Waiter = resultSet.GetOrdinal("Waiter");
                PrechequeGuestNum = resultSet.GetOrdinal("PrechequeGuestNum");
                DeletionMethodId = resultSet.GetOrdinal("DeletionMethodId");
                RemovalType = resultSet.GetOrdinal("RemovalType");
                DeletedWithWriteoff = resultSet.GetOrdinal("DeletedWithWriteoff");
                SoldWithItem = resultSet.GetOrdinal("SoldWithItem");
                SourceStore = resultSet.GetOrdinal("SourceStore");
                DestinationStore = resultSet.GetOrdinal("DestinationStore");
                TaxCategory = resultSet.GetOrdinal("TaxCategory");
                ComboId = resultSet.GetOrdinal("ComboId");
                ComboProgramId = resultSet.GetOrdinal("ComboProgramId");
                ComboName = resultSet.GetOrdinal("ComboName");
                ComboAmount = resultSet.GetOrdinal("ComboAmount");
                ComboSizeId = resultSet.GetOrdinal("ComboSizeId");
                BoughtFromCashdesk = resultSet.GetOrdinal("BoughtFromCashdesk");
            }
        }

        #endregion

        /// <summary>
        /// Name of the table.
        /// </summary>
        public const string TableName = "ItemSaleEvents";

        /// <summary>
        /// Name of the index for PK constraint.
        /// </summary>
        public const string PkIndexName = "PK_ItemSaleEvents";

        /// <summary>
        /// Null until the first successful EnsureColumnIndices call; after that it is shared by
        /// every caller and never reset by this class.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
    }
}
