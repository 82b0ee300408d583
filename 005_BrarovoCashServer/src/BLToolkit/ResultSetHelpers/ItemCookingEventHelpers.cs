/*
 * Maps rows of the ItemCookingEvents SQL Server Compact table to ItemCookingEvent objects and
 * back. It opens the table directly instead of running SQL text. Column ordinals are resolved once
 * from the first result set opened and cached in a static field. Every read or write goes through
 * ColumnIndices, so EnsureColumnIndices must have run before Read, Insert or Update, and every
 * method here that opens a result set calls it first. ReadAll scans the whole table, while
 * ReadOrDefault and UpdateOrInsertAndDelete seek rows by Id through the primary key index. Writes
 * run inside a caller's transaction: each event updates its row if the Id is found or is inserted
 * otherwise, and then the listed ids are deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.IServices;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// This is static class as all of its members are static and there shouldn't be any difference whether we create an instance of the class or not.
    /// </summary>
    internal static class ItemCookingEventHelpers
    {
        /// <summary>
        /// With CommandType.TableDirect this string is used as CommandText, so it names the table
        /// that is opened directly rather than a query.
        /// </summary>
        public const string TableName   = "ItemCookingEvents";
        /// <summary>
        /// Index that Seek searches; every Seek here passes a single Guid, an event Id or an id to
        /// delete.
        /// </summary>
        public const string PkIndexName = "PK_ItemCookingEvents";

        /// <summary>
        /// Holds ordinals looked up by column name, so per-row access can use integer positions
        /// instead of repeated name lookups.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;

            public readonly int Date;

            public readonly int SaleItemId;

            public readonly int OrderId;

            public readonly int ServeNumber;

            public readonly int Dish;

            public readonly int Amount;

            public readonly int StartCooking1Time;

            public readonly int StartCooking2Time;

            public readonly int StartCooking3Time;

            public readonly int StartCooking4Time;

            public readonly int ReadyEstimatedTime;

            public readonly int ReadyTime;

            public readonly int FeedEstimatedTime;

            public readonly int FeedTime;

            public readonly int PublicDataString;

            /// <summary>
            /// GetOrdinal throws if a column is absent, so construction fails unless all sixteen
            /// named columns exist in the record's schema.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                Id                   = resultSet.GetOrdinal("Id");
                Date                 = resultSet.GetOrdinal("Date");
                SaleItemId           = resultSet.GetOrdinal("SaleItemId");
                OrderId              = resultSet.GetOrdinal("OrderId");
                ServeNumber          = resultSet.GetOrdinal("ServeNumber");
                Dish                 = resultSet.GetOrdinal("Dish");
                Amount               = resultSet.GetOrdinal("Amount");
                StartCooking1Time    = resultSet.GetOrdinal("StartCooking1Time");
                StartCooking2Time    = resultSet.GetOrdinal("StartCooking2Time");
                StartCooking3Time    = resultSet.GetOrdinal("StartCooking3Time");
                StartCooking4Time    = resultSet.GetOrdinal("StartCooking4Time");
                ReadyEstimatedTime   = resultSet.GetOrdinal("ReadyEstimatedTime");
                ReadyTime            = resultSet.GetOrdinal("ReadyTime");
                FeedEstimatedTime    = resultSet.GetOrdinal("FeedEstimatedTime");
                FeedTime             = resultSet.GetOrdinal("FeedTime");
                PublicDataString     = resultSet.GetOrdinal("PublicDataString");
            }
        }

        /// <summary>
        /// Set by the first EnsureColumnIndices call and never reset, so every later result set is
        /// read with the ordinals taken from that first one.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Throws instead of resolving lazily because there is no record here to read the
                // schema from.
                if(columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for ItemCookingEvent haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call builds the container; later calls return at once, even when given a
        /// different record.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if(columnIndices != null)
            {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Reads the row the record is already positioned on, so the caller must have called Read,
        /// or Seek and then Read. Only Dish and PublicDataString are checked for DBNull; every
        /// other column is read with a typed getter that throws on a null value.
        /// </summary>
        public static ItemCookingEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if(record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            if(deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // Dish is stored as a product Guid, and the mapping schema turns it back into an
            // IProduct through the deserialization context.
            var itemCookingEvent = new ItemCookingEvent()
            {
                Id                 = record.GetGuid(ColumnIndices.Id),
                Date               = record.GetDateTime(ColumnIndices.Date),
                SaleItemId         = record.GetGuid(ColumnIndices.SaleItemId),
                OrderId            = record.GetGuid(ColumnIndices.OrderId),
                ServeNumber        = record.GetInt32(ColumnIndices.ServeNumber),
                Dish               = record.IsDBNull(ColumnIndices.Dish)
                                         ? null
                                         : CashServerMappingSchema.Instance.ConvertChangeType<IProduct>(
                                             record.GetGuid(ColumnIndices.Dish), deserializationContext),
                Amount             = record.GetDecimal(ColumnIndices.Amount),
                StartCooking1Time  = record.GetDateTime(ColumnIndices.StartCooking1Time),
                StartCooking2Time  = record.GetDateTime(ColumnIndices.StartCooking2Time),
                StartCooking3Time  = record.GetDateTime(ColumnIndices.StartCooking3Time),
                StartCooking4Time  = record.GetDateTime(ColumnIndices.StartCooking4Time),
                ReadyEstimatedTime = record.GetDateTime(ColumnIndices.ReadyEstimatedTime),
                ReadyTime          = record.GetDateTime(ColumnIndices.ReadyTime),
                FeedEstimatedTime  = record.GetDateTime(ColumnIndices.FeedEstimatedTime),
                FeedTime           = record.GetDateTime(ColumnIndices.FeedTime),
                PublicDataString   = record.IsDBNull(ColumnIndices.PublicDataString)
                                         ? null
                                         : record.GetString(ColumnIndices.PublicDataString)
            };

            return itemCookingEvent;
        }

        /// <summary>
        /// The command exists only for this call and is disposed afterwards, which is safe because
        /// the overload below builds the whole list before returning.
        /// </summary>
        public static IReadOnlyList<ItemCookingEvent> ReadAll(
            SqlCeConnection connection, IDeserializationContext deserializationContext)
        {
            if(connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if(deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            using(var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Overwrites the command's Transaction, CommandType and CommandText, so any earlier setup
        /// of the command is lost. An empty table gives an empty list.
        /// </summary>
        public static IReadOnlyList<ItemCookingEvent> ReadAll(
            SqlCeCommand command, IDeserializationContext deserializationContext)
        {
            if(command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if(deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // Clearing Transaction runs the scan outside any transaction the command was enlisted
            // in.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var itemCookingEvents = new List<ItemCookingEvent>();
            using(var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Called before the first Read because GetOrdinal needs only the schema, so even
                // an empty table initializes the cache.
                EnsureColumnIndices(resultSet);
                while(resultSet.Read())
                {
                    itemCookingEvents.Add(Read(resultSet, deserializationContext));
                }
            }
            return itemCookingEvents;
        }

        /// <summary>
        /// Returns null when no row has the given Id; otherwise returns the one row found through
        /// the primary key index.
        /// </summary>
        public static ItemCookingEvent ReadOrDefault(
            SqlCeConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if(connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if(deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // Setting IndexName is what lets the Seek below search the primary key index.
            using(var command = new SqlCeCommand(TableName, connection)
                             {
                                 CommandType = CommandType.TableDirect,
                                 IndexName   = PkIndexName,
                                 Transaction = null
                             })
            using(var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                // FirstEqual moves to the first row whose key equals id; Seek returns false when
                // there is none.
                if(!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                {
                    return null;
                }

                // Seek only positions the cursor; Read loads that row so the getters in Read
                // return its values.
                resultSet.Read();
                return Read(resultSet, deserializationContext);
            }
        }

        /// <summary>
        /// Appends a new row to an updatable result set whose ordinals are already cached. A null
        /// Dish or PublicDataString is written as the column default through SetDefault instead of
        /// a value.
        /// </summary>
        public static void Insert(ItemCookingEvent itemCookingEvent, SqlCeResultSet resultSet)
        {
            if(itemCookingEvent == null)
            {
                throw new ArgumentNullException(nameof(itemCookingEvent));
            }

            if(resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            // CreateRecord builds a detached record with the result set's columns; nothing is
            // stored until the record is inserted below.
            var record           = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, itemCookingEvent.Id);
            record.SetDateTime(ColumnIndices.Date, itemCookingEvent.Date);
            record.SetGuid(ColumnIndices.SaleItemId, itemCookingEvent.SaleItemId);
            record.SetGuid(ColumnIndices.OrderId, itemCookingEvent.OrderId);
            record.SetInt32(ColumnIndices.ServeNumber, itemCookingEvent.ServeNumber);
            if(itemCookingEvent.Dish != null)
            {
                record.SetGuid(ColumnIndices.Dish, itemCookingEvent.Dish.Id);
            }
            else
            {
                record.SetDefault(ColumnIndices.Dish);
            }
            record.SetDecimal(ColumnIndices.Amount, itemCookingEvent.Amount);
            record.SetDateTime(ColumnIndices.StartCooking1Time, itemCookingEvent.StartCooking1Time);
            record.SetDateTime(ColumnIndices.StartCooking2Time, itemCookingEvent.StartCooking2Time);
            record.SetDateTime(ColumnIndices.StartCooking3Time, itemCookingEvent.StartCooking3Time);
            record.SetDateTime(ColumnIndices.StartCooking4Time, itemCookingEvent.StartCooking4Time);
            record.SetDateTime(ColumnIndices.ReadyEstimatedTime, itemCookingEvent.ReadyEstimatedTime);
            record.SetDateTime(ColumnIndices.ReadyTime, itemCookingEvent.ReadyTime);
            record.SetDateTime(ColumnIndices.FeedEstimatedTime, itemCookingEvent.FeedEstimatedTime);
            record.SetDateTime(ColumnIndices.FeedTime, itemCookingEvent.FeedTime);
            if(itemCookingEvent.PublicDataString != null)
            {
                record.SetString(ColumnIndices.PublicDataString, itemCookingEvent.PublicDataString);
            }
            else
            {
                record.SetDefault(ColumnIndices.PublicDataString);
            }

            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// The parameter named record is the result set itself, which must already be positioned on
        /// the target row by Seek. Every column except Id is overwritten; Id is left as it is
        /// because it is the key that was sought.
        /// </summary>
        public static void Update(ItemCookingEvent itemCookingEvent, SqlCeResultSet record)
        {
            if(itemCookingEvent == null)
            {
                throw new ArgumentNullException(nameof(itemCookingEvent));
            }

            if(record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Loads the row found by Seek so that the setters below change that row.
            record.Read();
            record.SetDateTime(ColumnIndices.Date, itemCookingEvent.Date);
            record.SetGuid(ColumnIndices.SaleItemId, itemCookingEvent.SaleItemId);
            record.SetGuid(ColumnIndices.OrderId, itemCookingEvent.OrderId);
            record.SetInt32(ColumnIndices.ServeNumber, itemCookingEvent.ServeNumber);
            if(itemCookingEvent.Dish != null)
            {
                record.SetGuid(ColumnIndices.Dish, itemCookingEvent.Dish.Id);
            }
            else
            {
                record.SetDefault(ColumnIndices.Dish);
            }
            record.SetDecimal(ColumnIndices.Amount, itemCookingEvent.Amount);
            record.SetDateTime(ColumnIndices.StartCooking1Time, itemCookingEvent.StartCooking1Time);
            record.SetDateTime(ColumnIndices.StartCooking2Time, itemCookingEvent.StartCooking2Time);
            record.SetDateTime(ColumnIndices.StartCooking3Time, itemCookingEvent.StartCooking3Time);
            record.SetDateTime(ColumnIndices.StartCooking4Time, itemCookingEvent.StartCooking4Time);
            record.SetDateTime(ColumnIndices.ReadyEstimatedTime, itemCookingEvent.ReadyEstimatedTime);
            record.SetDateTime(ColumnIndices.ReadyTime, itemCookingEvent.ReadyTime);
            record.SetDateTime(ColumnIndices.FeedEstimatedTime, itemCookingEvent.FeedEstimatedTime);
            record.SetDateTime(ColumnIndices.FeedTime, itemCookingEvent.FeedTime);
            if(itemCookingEvent.PublicDataString != null)
            {
                record.SetString(ColumnIndices.PublicDataString, itemCookingEvent.PublicDataString);
            }
            else
            {
                record.SetDefault(ColumnIndices.PublicDataString);
            }

            record.UpdateChecked();
        }

        /// <summary>
        /// Wraps the single event in a one-element array and takes the batch path, so no onUpdate
        /// callback is passed.
        /// </summary>
        public static void UpdateOrInsert(ItemCookingEvent itemCookingEvent, SqlCeTransaction transaction)
        {
            if (itemCookingEvent == null)
            {
                throw new ArgumentNullException(nameof(itemCookingEvent));
            }

            UpdateOrInsert(new[] { itemCookingEvent }, transaction);
        }

        /// <summary>
        /// Delegates with an empty delete list and no onUpdate callback.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<ItemCookingEvent>itemCookingEvents, SqlCeTransaction transaction)
        {
            UpdateOrInsertAndDelete(itemCookingEvents, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Upserts and then deletes through one updatable result set inside the caller's
        /// transaction. For example, events A (present) and B (absent) with idsToDelete {C, D}
        /// where only C exists: A is updated and passed to onUpdate, B is inserted, C is deleted
        /// and D is silently skipped. Deletions run after all upserts, so an id that is both in the
        /// events and in idsToDelete ends up deleted.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<ItemCookingEvent> itemCookingEvents, IReadOnlyCollection<Guid> idsToDelete,
            SqlCeTransaction transaction, Action<ItemCookingEvent> onUpdate = null)
        {
            if(itemCookingEvents == null)
            {
                throw new ArgumentNullException(nameof(itemCookingEvents));
            }

            if(idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }

            if(transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // Passing the transaction enlists every change here in it, so commit or rollback is
            // left to the caller.
            using(var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
                             {
                                 CommandType = CommandType.TableDirect,
                                 IndexName   = PkIndexName
                             })
            using(var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                foreach(var itemCookingEvent in itemCookingEvents)
                {
                    // A found row is updated in place and reported to onUpdate; a missing Id leads
                    // to an insert, which does not invoke onUpdate.
                    if(resultSet.Seek(DbSeekOptions.FirstEqual, itemCookingEvent.Id))
                    {
                        Update(itemCookingEvent, resultSet);
                        if(onUpdate != null)
                        {
                            onUpdate(itemCookingEvent);
                        }
                    }
                    else
                    {
                        Insert(itemCookingEvent, resultSet);
                    }
                }

                foreach(var idToDelete in idsToDelete)
                {
                    if(resultSet.Seek(DbSeekOptions.FirstEqual, idToDelete))
                    {
                        // Delete acts on the current row, so Read must first load the row that
                        // Seek found.
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }
    }
}
