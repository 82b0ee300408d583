/*
 * Maps rows of the SQL Server Compact table OrderPaymentEvents to Data.OrderPaymentEvent objects
 * and back, using TableDirect commands and SqlCeResultSet cursors rather than SQL text. Read,
 * Insert and Update all address columns by ordinal through a static ColumnIndicesContainer. That
 * container is built once by EnsureColumnIndices from the first result set opened on the table,
 * and this class never clears it. Reads go from ReadAll or ReadOrDefault into Read. Writes go
 * through UpdateOrInsertAndDelete, which seeks each Id on the primary key index, routes the event
 * to Update or Insert, and then deletes. Columns that refer to other entities hold only a Guid:
 * writes store the entity's Id, and reads turn the Guid back into an object through
 * CashServerMappingSchema and the caller's deserialization context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	internal static class OrderPaymentEventHelpers
	{
		/// <summary>
		/// Name of the table. The commands below spell the same name as a literal instead of using
		/// this constant, so a rename has to change both.
		/// </summary>
		public const string TableName = @"OrderPaymentEvents";
		/// <summary>
		/// Name of the primary key index. Seek in ReadOrDefault and UpdateOrInsertAndDelete depends
		/// on IndexName being set to it, so that the Guid passed to Seek is matched against the
		/// indexed key.
		/// </summary>
		public const string PkIndexName = @"PK_OrderPaymentEvents";

		/// <summary>
		/// Cached column ordinals. The field is null until the first result set is opened, then
		/// kept for every later call. All later cursors on this table are therefore assumed to
		/// expose the columns at the same positions.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Guarded access to the cached ordinals. Read, Insert and Update all go through this
		/// property. Calling any of them before some path has run EnsureColumnIndices throws
		/// InvalidOperationException instead of using unset indices.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException("Column indices for OrderPaymentEvent haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Builds the ordinal cache from the given record's schema the first time and does nothing
		/// afterwards. Each method here that opens a result set calls it right after opening,
		/// before any row is read or written. That call is what makes ColumnIndices usable by Read,
		/// Insert and Update.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			// Later calls skip the GetOrdinal lookups entirely, so the ordinals stay as resolved
			// from the first result set.
			if (columnIndices != null)
			{
				return;
			}

			columnIndices = new ColumnIndicesContainer(resultSet);
		}


		/// <summary>
		/// Maps the row the record is currently positioned on. It does not advance the cursor, so
		/// the caller must already have called Read, or Seek followed by Read. Columns fetched
		/// without an IsDBNull check (Id, Date, OrderId, the sums, flags, counters and
		/// GroupOrderInfoString) are expected to be populated in every row.
		/// </summary>
		public static Data.OrderPaymentEvent Read(IDataRecord record,
			IDeserializationContext deserializationContext)
		{
			// Arguments are checked before the cache is touched, so a null argument throws
			// ArgumentNullException even when ColumnIndices is not ready yet.
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException("deserializationContext");
			}

			// Id and Date are set in the initializer. Every other property is assigned afterwards
			// in the same column order that Insert and Update use.
			var result = new global::Brarovo.CashServer.Data.OrderPaymentEvent
			{
				Id = record.GetGuid(ColumnIndices.Id),
				Date = record.GetDateTime(ColumnIndices.Date)
			};
			// Pattern for nullable text columns: a database null becomes a null string, not an
			// empty one. Insert and Update write a null property back with SetDefault.
			result.AuthString = record.IsDBNull(ColumnIndices.AuthString) ? 
				null :record.GetString(ColumnIndices.AuthString);
			// OrderId is a plain Guid read as is, not converted into an entity the way Waiter is
			// below.
			result.OrderId = record.GetGuid(ColumnIndices.OrderId);
			// Reference columns hold only the related entity's Guid. ConvertChangeType, given the
			// deserialization context, turns that Guid into an IUser object. A null column gives a
			// null Waiter without calling the converter. Cashier, WriteoffUser and Counteragent
			// use the same IUser conversion.
			result.Waiter = record.IsDBNull(ColumnIndices.Waiter) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Waiter), deserializationContext);
			result.OrderNum = record.GetInt32(ColumnIndices.OrderNum);
			result.TableNum = record.IsDBNull(ColumnIndices.TableNum) ? 
				null :record.GetString(ColumnIndices.TableNum);
			result.RestaurantSection = record.IsDBNull(ColumnIndices.RestaurantSection) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IRestaurantSection>(record.GetGuid(ColumnIndices.RestaurantSection), deserializationContext);
			// Money and discount values are decimals read directly, with no rounding or scale
			// change here.
			result.OrderSum = record.GetDecimal(ColumnIndices.OrderSum);
			result.ReceiptsSum = record.GetDecimal(ColumnIndices.ReceiptsSum);
			result.OrderSumAfterDiscount = record.GetDecimal(ColumnIndices.OrderSumAfterDiscount);
			result.IsBanquet = record.GetBoolean(ColumnIndices.IsBanquet);
			result.OpenTime = record.GetDateTime(ColumnIndices.OpenTime);
			result.CloseTime = record.IsDBNull(ColumnIndices.CloseTime) ? 
				(DateTime?)null :record.GetDateTime(ColumnIndices.CloseTime);
			result.PrechequeTime = record.IsDBNull(ColumnIndices.PrechequeTime) ? 
				(DateTime?)null :record.GetDateTime(ColumnIndices.PrechequeTime);
			result.NumGuests = record.GetInt32(ColumnIndices.NumGuests);
			result.ProblemOpName = record.IsDBNull(ColumnIndices.ProblemOpName) ? 
				null :record.GetString(ColumnIndices.ProblemOpName);
			result.Storned = record.GetBoolean(ColumnIndices.Storned);
			result.SessionId = record.GetGuid(ColumnIndices.SessionId);
			result.SessionNum = record.GetInt32(ColumnIndices.SessionNum);
			result.Cashier = record.IsDBNull(ColumnIndices.Cashier) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Cashier), deserializationContext);
			// CashRegister, DocumentPaymentType, WriteoffStore and WaiterTeam follow the same null
			// check and mapping schema conversion, each into its own interface type.
			result.CashRegister = record.IsDBNull(ColumnIndices.CashRegister) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICashRegister>(record.GetGuid(ColumnIndices.CashRegister), deserializationContext);
			result.FiscalChequeNumbersString = record.IsDBNull(ColumnIndices.FiscalChequeNumbersString) ? 
				null :record.GetString(ColumnIndices.FiscalChequeNumbersString);
			result.SumCash = record.GetDecimal(ColumnIndices.SumCash);
			result.SumCard = record.GetDecimal(ColumnIndices.SumCard);
			result.DiscountPercent = record.GetDecimal(ColumnIndices.DiscountPercent);
			result.DiscountString = record.IsDBNull(ColumnIndices.DiscountString) ? 
				null :record.GetString(ColumnIndices.DiscountString);
			result.CustomerIdsString = record.IsDBNull(ColumnIndices.CustomerIdsString) ? 
				null :record.GetString(ColumnIndices.CustomerIdsString);
			result.SumPlanned = record.GetDecimal(ColumnIndices.SumPlanned);
			result.Unmodifiable = record.GetBoolean(ColumnIndices.Unmodifiable);
			result.DocumentPaymentType = record.IsDBNull(ColumnIndices.DocumentPaymentType) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IPaymentType>(record.GetGuid(ColumnIndices.DocumentPaymentType), deserializationContext);
			result.SumCredit = record.GetDecimal(ColumnIndices.SumCredit);
			result.SumPrepay = record.GetDecimal(ColumnIndices.SumPrepay);
			result.ChangeSum = record.GetDecimal(ColumnIndices.ChangeSum);
			result.WriteoffReason = record.IsDBNull(ColumnIndices.WriteoffReason) ? 
				null :record.GetString(ColumnIndices.WriteoffReason);
			result.WriteoffUser = record.IsDBNull(ColumnIndices.WriteoffUser) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.WriteoffUser), deserializationContext);
			result.Counteragent = record.IsDBNull(ColumnIndices.Counteragent) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Counteragent), deserializationContext);
			result.WriteoffRatio = record.GetInt32(ColumnIndices.WriteoffRatio);
			result.WriteoffStore = record.IsDBNull(ColumnIndices.WriteoffStore) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IStore>(record.GetGuid(ColumnIndices.WriteoffStore), deserializationContext);
			// Stored as a plain integer. The C# cast does not check that the number is a defined
			// SalesVersionCompatibility member, so an unknown value is carried through unchanged.
			// Insert and Update write it back with an int cast.
			result.VersionCompatibility = (Brarovo.Data.SalesVersionCompatibility)record.GetInt32(ColumnIndices.VersionCompatibility);
			result.IsDelivery = record.GetBoolean(ColumnIndices.IsDelivery);
			result.Divisions = record.GetInt32(ColumnIndices.Divisions);
			// Read without a null check, unlike the neighbouring string columns. Insert and Update
			// likewise call SetString on it directly.
			result.GroupOrderInfoString = record.GetString(ColumnIndices.GroupOrderInfoString);
			result.SourceOrderInfoString = record.IsDBNull(ColumnIndices.SourceOrderInfoString) ? 
				null :record.GetString(ColumnIndices.SourceOrderInfoString);
			// The one-element Guid? array gives the second branch the type Guid?, so the
			// conditional has a type that null also fits. For a non-null column it yields the
			// stored Guid wrapped as nullable.
			result.VatInvoiceId = record.IsDBNull(ColumnIndices.VatInvoiceId) ? 
				null : new Guid?[]{record.GetGuid(ColumnIndices.VatInvoiceId)}[0];
			result.PriceCategoryData = record.IsDBNull(ColumnIndices.PriceCategoryData) ? 
				null :record.GetString(ColumnIndices.PriceCategoryData);
			// Same nullable Guid construction as VatInvoiceId. The value stays a bare Guid and is
			// not converted into an entity.
			result.OrderTypeId = record.IsDBNull(ColumnIndices.OrderTypeId) ? 
				null : new Guid?[]{record.GetGuid(ColumnIndices.OrderTypeId)}[0];
			result.OriginName = record.IsDBNull(ColumnIndices.OriginName) ? 
				null :record.GetString(ColumnIndices.OriginName);
			result.IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted);
			result.Comment = record.IsDBNull(ColumnIndices.Comment) ? 
				null :record.GetString(ColumnIndices.Comment);
			result.ExternalNumber = record.IsDBNull(ColumnIndices.ExternalNumber) ? 
				null :record.GetString(ColumnIndices.ExternalNumber);
			result.WaiterTeam = record.IsDBNull(ColumnIndices.WaiterTeam) ? 
				null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IWaiterTeam>(record.GetGuid(ColumnIndices.WaiterTeam), deserializationContext);
			result.CouponData = record.IsDBNull(ColumnIndices.CouponData) ? 
				null :record.GetString(ColumnIndices.CouponData);
			result.PublicDataString = record.IsDBNull(ColumnIndices.PublicDataString) ? 
				null :record.GetString(ColumnIndices.PublicDataString);
			// Every property whose column ColumnIndicesContainer resolves has been assigned by
			// this point.
			return result;
		}

		/// <summary>
		/// Convenience overload. It creates a fresh command on the connection, lets the command
		/// overload configure and run it, and disposes the command afterwards. The list is fully
		/// built before disposal, so it remains usable after the method returns.
		/// </summary>
		public static IReadOnlyList<Data.OrderPaymentEvent> ReadAll(SqlCeConnection connection,
			IDeserializationContext deserializationContext)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException("deserializationContext");
			}

			using (var cmd = connection.CreateCommand())
			{
				return ReadAll(cmd, deserializationContext);
			}
		}

		/// <summary>
		/// Loads every row of the table into memory. The command's Transaction, CommandType and
		/// CommandText are overwritten, so whatever the caller set on them is discarded. Other
		/// settings, such as IndexName, are left as given.
		/// </summary>
		public static IReadOnlyList<Data.OrderPaymentEvent> ReadAll(SqlCeCommand command,
			IDeserializationContext deserializationContext)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException("deserializationContext");
			}

			// The read runs with no transaction attached, whatever the command carried before.
			command.Transaction = null;
			// With TableDirect, CommandText is a table name, and ExecuteResultSet opens a cursor
			// over that table directly.
			command.CommandType = CommandType.TableDirect;
			command.CommandText = @"OrderPaymentEvents";

			// Returned as is when the table has no rows, so callers get an empty list, never null.
			var result = new List<global::Brarovo.CashServer.Data.OrderPaymentEvent>();

			// ResultSetOptions.None opens a cursor without updatability or scrolling, which is all
			// the forward loop needs. The cursor is disposed when the block ends.
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				// Must come before the first row is mapped, because Read reaches the ordinals
				// through ColumnIndices, which throws until the cache exists.
				EnsureColumnIndices(resultSet);
				// Each call advances to the next row and returns false after the last one. Read
				// then maps the current row.
				while (resultSet.Read())
				{
					result.Add(Read(resultSet,
						deserializationContext));
				}
			}

			return result;
		}

		/// <summary>
		/// Looks up a single event by primary key and returns null when no row has that Id. The
		/// cursor is opened on PkIndexName so that Seek can use the index.
		/// </summary>
		public static Data.OrderPaymentEvent ReadOrDefault(SqlCeConnection connection,
			Guid id,
			IDeserializationContext deserializationContext)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException("deserializationContext");
			}

			// The command and the cursor are both disposed when the method returns, including on
			// the early null return.
			using (var cmd = new SqlCeCommand(@"OrderPaymentEvents", connection)
						{
						CommandType = CommandType.TableDirect,

						IndexName = PkIndexName,
						Transaction = null
					})
			using (var resultSet = cmd.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				// FirstEqual positions the cursor on the first index entry equal to id. A false
				// result means no row matched.
				if (!resultSet.Seek(DbSeekOptions.FirstEqual,
						id))
				{
					return null;
				}

				// Seek only positions the cursor. This Read loads the row's values so the mapping
				// call below has a current row to fetch from.
				resultSet.Read();
				return Read(resultSet, deserializationContext);
			}
		}

		/// <summary>
		/// Appends one new row, built from the event, through an already open updatable cursor on
		/// this table. ColumnIndices must already exist; UpdateOrInsertAndDelete ensures that
		/// before calling. Unlike Update, the Id column is written here, because the new row
		/// carries no key yet.
		/// </summary>
		public static void Insert(Data.OrderPaymentEvent orderPaymentEvent,
			SqlCeResultSet resultSet)
		{
			if (orderPaymentEvent == null)
			{
				throw new ArgumentNullException("orderPaymentEvent");
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException("resultSet");
			}

			// CreateRecord gives a record shaped like the cursor's rows. Nothing is added to the
			// table until InsertChecked at the end, so an exception while the record is being
			// filled inserts nothing.
			var insertRecord = resultSet.CreateRecord();
			insertRecord.SetGuid(ColumnIndices.Id, orderPaymentEvent.Id);
			insertRecord.SetDateTime(ColumnIndices.Date, orderPaymentEvent.Date);
			// Null properties are written with SetDefault, which gives the column its declared
			// default instead of a value. Read turns a null column back into a null property.
			if (orderPaymentEvent.AuthString != null)
			{
				insertRecord.SetString(ColumnIndices.AuthString, orderPaymentEvent.AuthString);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.AuthString);
			}
			insertRecord.SetGuid(ColumnIndices.OrderId, orderPaymentEvent.OrderId);
			// For entity references only the Id is stored. The rest of the referenced object is
			// not persisted by this class.
			if (orderPaymentEvent.Waiter != null)
			{
				insertRecord.SetGuid(ColumnIndices.Waiter, orderPaymentEvent.Waiter.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.Waiter);
			}
			insertRecord.SetInt32(ColumnIndices.OrderNum, orderPaymentEvent.OrderNum);
			if (orderPaymentEvent.TableNum != null)
			{
				insertRecord.SetString(ColumnIndices.TableNum, orderPaymentEvent.TableNum);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.TableNum);
			}
			if (orderPaymentEvent.RestaurantSection != null)
			{
				insertRecord.SetGuid(ColumnIndices.RestaurantSection, orderPaymentEvent.RestaurantSection.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.RestaurantSection);
			}
			insertRecord.SetDecimal(ColumnIndices.OrderSum, orderPaymentEvent.OrderSum);
			insertRecord.SetDecimal(ColumnIndices.ReceiptsSum, orderPaymentEvent.ReceiptsSum);
			insertRecord.SetDecimal(ColumnIndices.OrderSumAfterDiscount, orderPaymentEvent.OrderSumAfterDiscount);
			insertRecord.SetBoolean(ColumnIndices.IsBanquet, orderPaymentEvent.IsBanquet);
			insertRecord.SetDateTime(ColumnIndices.OpenTime, orderPaymentEvent.OpenTime);
			if (orderPaymentEvent.CloseTime.HasValue)
			{
				insertRecord.SetDateTime(ColumnIndices.CloseTime, orderPaymentEvent.CloseTime.Value);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.CloseTime);
			}
			if (orderPaymentEvent.PrechequeTime.HasValue)
			{
				insertRecord.SetDateTime(ColumnIndices.PrechequeTime, orderPaymentEvent.PrechequeTime.Value);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.PrechequeTime);
			}
			insertRecord.SetInt32(ColumnIndices.NumGuests, orderPaymentEvent.NumGuests);
			if (orderPaymentEvent.ProblemOpName != null)
			{
				insertRecord.SetString(ColumnIndices.ProblemOpName, orderPaymentEvent.ProblemOpName);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.ProblemOpName);
			}
			insertRecord.SetBoolean(ColumnIndices.Storned, orderPaymentEvent.Storned);
			insertRecord.SetGuid(ColumnIndices.SessionId, orderPaymentEvent.SessionId);
			insertRecord.SetInt32(ColumnIndices.SessionNum, orderPaymentEvent.SessionNum);
			if (orderPaymentEvent.Cashier != null)
			{
				insertRecord.SetGuid(ColumnIndices.Cashier, orderPaymentEvent.Cashier.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.Cashier);
			}
			if (orderPaymentEvent.CashRegister != null)
			{
				insertRecord.SetGuid(ColumnIndices.CashRegister, orderPaymentEvent.CashRegister.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.CashRegister);
			}
			if (orderPaymentEvent.FiscalChequeNumbersString != null)
			{
				insertRecord.SetString(ColumnIndices.FiscalChequeNumbersString, orderPaymentEvent.FiscalChequeNumbersString);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.FiscalChequeNumbersString);
			}
			insertRecord.SetDecimal(ColumnIndices.SumCash, orderPaymentEvent.SumCash);
			insertRecord.SetDecimal(ColumnIndices.SumCard, orderPaymentEvent.SumCard);
			insertRecord.SetDecimal(ColumnIndices.DiscountPercent, orderPaymentEvent.DiscountPercent);
			if (orderPaymentEvent.DiscountString != null)
			{
				insertRecord.SetString(ColumnIndices.DiscountString, orderPaymentEvent.DiscountString);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.DiscountString);
			}
			if (orderPaymentEvent.CustomerIdsString != null)
			{
				insertRecord.SetString(ColumnIndices.CustomerIdsString, orderPaymentEvent.CustomerIdsString);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.CustomerIdsString);
			}
			insertRecord.SetDecimal(ColumnIndices.SumPlanned, orderPaymentEvent.SumPlanned);
			insertRecord.SetBoolean(ColumnIndices.Unmodifiable, orderPaymentEvent.Unmodifiable);
			if (orderPaymentEvent.DocumentPaymentType != null)
			{
				insertRecord.SetGuid(ColumnIndices.DocumentPaymentType, orderPaymentEvent.DocumentPaymentType.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.DocumentPaymentType);
			}
			insertRecord.SetDecimal(ColumnIndices.SumCredit, orderPaymentEvent.SumCredit);
			insertRecord.SetDecimal(ColumnIndices.SumPrepay, orderPaymentEvent.SumPrepay);
			insertRecord.SetDecimal(ColumnIndices.ChangeSum, orderPaymentEvent.ChangeSum);
			if (orderPaymentEvent.WriteoffReason != null)
			{
				insertRecord.SetString(ColumnIndices.WriteoffReason, orderPaymentEvent.WriteoffReason);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.WriteoffReason);
			}
			if (orderPaymentEvent.WriteoffUser != null)
			{
				insertRecord.SetGuid(ColumnIndices.WriteoffUser, orderPaymentEvent.WriteoffUser.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.WriteoffUser);
			}
			if (orderPaymentEvent.Counteragent != null)
			{
				insertRecord.SetGuid(ColumnIndices.Counteragent, orderPaymentEvent.Counteragent.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.Counteragent);
			}
			insertRecord.SetInt32(ColumnIndices.WriteoffRatio, orderPaymentEvent.WriteoffRatio);
			if (orderPaymentEvent.WriteoffStore != null)
			{
				insertRecord.SetGuid(ColumnIndices.WriteoffStore, orderPaymentEvent.WriteoffStore.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.WriteoffStore);
			}
			// The enum is persisted as its underlying integer, which is the inverse of the cast in
			// Read.
			insertRecord.SetInt32(ColumnIndices.VersionCompatibility, (int)orderPaymentEvent.VersionCompatibility);
			insertRecord.SetBoolean(ColumnIndices.IsDelivery, orderPaymentEvent.IsDelivery);
			insertRecord.SetInt32(ColumnIndices.Divisions, orderPaymentEvent.Divisions);
			// Written without a null check, matching Read, which expects this column to always
			// hold text.
			insertRecord.SetString(ColumnIndices.GroupOrderInfoString, orderPaymentEvent.GroupOrderInfoString);
			if (orderPaymentEvent.SourceOrderInfoString != null)
			{
				insertRecord.SetString(ColumnIndices.SourceOrderInfoString, orderPaymentEvent.SourceOrderInfoString);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.SourceOrderInfoString);
			}
			if (orderPaymentEvent.VatInvoiceId.HasValue)
			{
				insertRecord.SetGuid(ColumnIndices.VatInvoiceId, orderPaymentEvent.VatInvoiceId.Value);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.VatInvoiceId);
			}
			if (orderPaymentEvent.PriceCategoryData != null)
			{
				insertRecord.SetString(ColumnIndices.PriceCategoryData, orderPaymentEvent.PriceCategoryData);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.PriceCategoryData);
			}
			if (orderPaymentEvent.OrderTypeId.HasValue)
			{
				insertRecord.SetGuid(ColumnIndices.OrderTypeId, orderPaymentEvent.OrderTypeId.Value);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.OrderTypeId);
			}
			if (orderPaymentEvent.OriginName != null)
			{
				insertRecord.SetString(ColumnIndices.OriginName, orderPaymentEvent.OriginName);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.OriginName);
			}
			insertRecord.SetBoolean(ColumnIndices.IsDeleted, orderPaymentEvent.IsDeleted);
			if (orderPaymentEvent.Comment != null)
			{
				insertRecord.SetString(ColumnIndices.Comment, orderPaymentEvent.Comment);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.Comment);
			}
			if (orderPaymentEvent.ExternalNumber != null)
			{
				insertRecord.SetString(ColumnIndices.ExternalNumber, orderPaymentEvent.ExternalNumber);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.ExternalNumber);
			}
			if (orderPaymentEvent.WaiterTeam != null)
			{
				insertRecord.SetGuid(ColumnIndices.WaiterTeam, orderPaymentEvent.WaiterTeam.Id);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.WaiterTeam);
			}
			if (orderPaymentEvent.CouponData != null)
			{
				insertRecord.SetString(ColumnIndices.CouponData, orderPaymentEvent.CouponData);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.CouponData);
			}
			if (orderPaymentEvent.PublicDataString != null)
			{
				insertRecord.SetString(ColumnIndices.PublicDataString, orderPaymentEvent.PublicDataString);
			}
			else
			{
				insertRecord.SetDefault(ColumnIndices.PublicDataString);
			}
			// Adds the filled record to the table as a new row.
			resultSet.InsertChecked(insertRecord);
		}

		/// <summary>
		/// Overwrites every column except Id of the row the cursor is positioned on, using the
		/// event's values. The caller must have moved the cursor there with a successful Seek, as
		/// UpdateOrInsertAndDelete does. No Id comparison is made here, so the row written is
		/// whichever one the cursor points to.
		/// </summary>
		public static void Update(Data.OrderPaymentEvent orderPaymentEvent,
			SqlCeResultSet record)
		{
			if (orderPaymentEvent == null)
			{
				throw new ArgumentNullException("orderPaymentEvent");
			}
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			// Seek positions the cursor but does not load the row. Read makes it current, so that
			// the Set calls and UpdateChecked act on it.
			record.Read();
			// Id is left alone, because it is the key the row was found by and already equals
			// orderPaymentEvent.Id.
			record.SetDateTime(ColumnIndices.Date, orderPaymentEvent.Date);
			if (orderPaymentEvent.AuthString != null)
			{
				record.SetString(ColumnIndices.AuthString, orderPaymentEvent.AuthString);
			}
			else
			{
				record.SetDefault(ColumnIndices.AuthString);
			}
			record.SetGuid(ColumnIndices.OrderId, orderPaymentEvent.OrderId);
			if (orderPaymentEvent.Waiter != null)
			{
				record.SetGuid(ColumnIndices.Waiter, orderPaymentEvent.Waiter.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.Waiter);
			}
			record.SetInt32(ColumnIndices.OrderNum, orderPaymentEvent.OrderNum);
			if (orderPaymentEvent.TableNum != null)
			{
				record.SetString(ColumnIndices.TableNum, orderPaymentEvent.TableNum);
			}
			else
			{
				record.SetDefault(ColumnIndices.TableNum);
			}
			if (orderPaymentEvent.RestaurantSection != null)
			{
				record.SetGuid(ColumnIndices.RestaurantSection, orderPaymentEvent.RestaurantSection.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.RestaurantSection);
			}
			record.SetDecimal(ColumnIndices.OrderSum, orderPaymentEvent.OrderSum);
			record.SetDecimal(ColumnIndices.ReceiptsSum, orderPaymentEvent.ReceiptsSum);
			record.SetDecimal(ColumnIndices.OrderSumAfterDiscount, orderPaymentEvent.OrderSumAfterDiscount);
			record.SetBoolean(ColumnIndices.IsBanquet, orderPaymentEvent.IsBanquet);
			record.SetDateTime(ColumnIndices.OpenTime, orderPaymentEvent.OpenTime);
			if (orderPaymentEvent.CloseTime.HasValue)
			{
				record.SetDateTime(ColumnIndices.CloseTime, orderPaymentEvent.CloseTime.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.CloseTime);
			}
			if (orderPaymentEvent.PrechequeTime.HasValue)
			{
				record.SetDateTime(ColumnIndices.PrechequeTime, orderPaymentEvent.PrechequeTime.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.PrechequeTime);
			}
			record.SetInt32(ColumnIndices.NumGuests, orderPaymentEvent.NumGuests);
			if (orderPaymentEvent.ProblemOpName != null)
			{
				record.SetString(ColumnIndices.ProblemOpName, orderPaymentEvent.ProblemOpName);
			}
			else
			{
				record.SetDefault(ColumnIndices.ProblemOpName);
			}
			record.SetBoolean(ColumnIndices.Storned, orderPaymentEvent.Storned);
			record.SetGuid(ColumnIndices.SessionId, orderPaymentEvent.SessionId);
			record.SetInt32(ColumnIndices.SessionNum, orderPaymentEvent.SessionNum);
			if (orderPaymentEvent.Cashier != null)
			{
				record.SetGuid(ColumnIndices.Cashier, orderPaymentEvent.Cashier.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.Cashier);
			}
			if (orderPaymentEvent.CashRegister != null)
			{
				record.SetGuid(ColumnIndices.CashRegister, orderPaymentEvent.CashRegister.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.CashRegister);
			}
			if (orderPaymentEvent.FiscalChequeNumbersString != null)
			{
				record.SetString(ColumnIndices.FiscalChequeNumbersString, orderPaymentEvent.FiscalChequeNumbersString);
			}
			else
			{
				record.SetDefault(ColumnIndices.FiscalChequeNumbersString);
			}
			record.SetDecimal(ColumnIndices.SumCash, orderPaymentEvent.SumCash);
			record.SetDecimal(ColumnIndices.SumCard, orderPaymentEvent.SumCard);
			record.SetDecimal(ColumnIndices.DiscountPercent, orderPaymentEvent.DiscountPercent);
			if (orderPaymentEvent.DiscountString != null)
			{
				record.SetString(ColumnIndices.DiscountString, orderPaymentEvent.DiscountString);
			}
			else
			{
				record.SetDefault(ColumnIndices.DiscountString);
			}
			if (orderPaymentEvent.CustomerIdsString != null)
			{
				record.SetString(ColumnIndices.CustomerIdsString, orderPaymentEvent.CustomerIdsString);
			}
			else
			{
				record.SetDefault(ColumnIndices.CustomerIdsString);
			}
			record.SetDecimal(ColumnIndices.SumPlanned, orderPaymentEvent.SumPlanned);
			record.SetBoolean(ColumnIndices.Unmodifiable, orderPaymentEvent.Unmodifiable);
			if (orderPaymentEvent.DocumentPaymentType != null)
			{
				record.SetGuid(ColumnIndices.DocumentPaymentType, orderPaymentEvent.DocumentPaymentType.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.DocumentPaymentType);
			}
			record.SetDecimal(ColumnIndices.SumCredit, orderPaymentEvent.SumCredit);
			record.SetDecimal(ColumnIndices.SumPrepay, orderPaymentEvent.SumPrepay);
			record.SetDecimal(ColumnIndices.ChangeSum, orderPaymentEvent.ChangeSum);
			if (orderPaymentEvent.WriteoffReason != null)
			{
				record.SetString(ColumnIndices.WriteoffReason, orderPaymentEvent.WriteoffReason);
			}
			else
			{
				record.SetDefault(ColumnIndices.WriteoffReason);
			}
			if (orderPaymentEvent.WriteoffUser != null)
			{
				record.SetGuid(ColumnIndices.WriteoffUser, orderPaymentEvent.WriteoffUser.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.WriteoffUser);
			}
			if (orderPaymentEvent.Counteragent != null)
			{
				record.SetGuid(ColumnIndices.Counteragent, orderPaymentEvent.Counteragent.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.Counteragent);
			}
			record.SetInt32(ColumnIndices.WriteoffRatio, orderPaymentEvent.WriteoffRatio);
			if (orderPaymentEvent.WriteoffStore != null)
			{
				record.SetGuid(ColumnIndices.WriteoffStore, orderPaymentEvent.WriteoffStore.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.WriteoffStore);
			}
			record.SetInt32(ColumnIndices.VersionCompatibility, (int)orderPaymentEvent.VersionCompatibility);
			record.SetBoolean(ColumnIndices.IsDelivery, orderPaymentEvent.IsDelivery);
			record.SetInt32(ColumnIndices.Divisions, orderPaymentEvent.Divisions);
			record.SetString(ColumnIndices.GroupOrderInfoString, orderPaymentEvent.GroupOrderInfoString);
			if (orderPaymentEvent.SourceOrderInfoString != null)
			{
				record.SetString(ColumnIndices.SourceOrderInfoString, orderPaymentEvent.SourceOrderInfoString);
			}
			else
			{
				record.SetDefault(ColumnIndices.SourceOrderInfoString);
			}
			if (orderPaymentEvent.VatInvoiceId.HasValue)
			{
				record.SetGuid(ColumnIndices.VatInvoiceId, orderPaymentEvent.VatInvoiceId.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.VatInvoiceId);
			}
			if (orderPaymentEvent.PriceCategoryData != null)
			{
				record.SetString(ColumnIndices.PriceCategoryData, orderPaymentEvent.PriceCategoryData);
			}
			else
			{
				record.SetDefault(ColumnIndices.PriceCategoryData);
			}
			if (orderPaymentEvent.OrderTypeId.HasValue)
			{
				record.SetGuid(ColumnIndices.OrderTypeId, orderPaymentEvent.OrderTypeId.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.OrderTypeId);
			}
			if (orderPaymentEvent.OriginName != null)
			{
				record.SetString(ColumnIndices.OriginName, orderPaymentEvent.OriginName);
			}
			else
			{
				record.SetDefault(ColumnIndices.OriginName);
			}
			record.SetBoolean(ColumnIndices.IsDeleted, orderPaymentEvent.IsDeleted);
			if (orderPaymentEvent.Comment != null)
			{
				record.SetString(ColumnIndices.Comment, orderPaymentEvent.Comment);
			}
			else
			{
				record.SetDefault(ColumnIndices.Comment);
			}
			if (orderPaymentEvent.ExternalNumber != null)
			{
				record.SetString(ColumnIndices.ExternalNumber, orderPaymentEvent.ExternalNumber);
			}
			else
			{
				record.SetDefault(ColumnIndices.ExternalNumber);
			}
			if (orderPaymentEvent.WaiterTeam != null)
			{
				record.SetGuid(ColumnIndices.WaiterTeam, orderPaymentEvent.WaiterTeam.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.WaiterTeam);
			}
			if (orderPaymentEvent.CouponData != null)
			{
				record.SetString(ColumnIndices.CouponData, orderPaymentEvent.CouponData);
			}
			else
			{
				record.SetDefault(ColumnIndices.CouponData);
			}
			if (orderPaymentEvent.PublicDataString != null)
			{
				record.SetString(ColumnIndices.PublicDataString, orderPaymentEvent.PublicDataString);
			}
			else
			{
				record.SetDefault(ColumnIndices.PublicDataString);
			}
			// Writes the values set above back to the table for the current row.
			record.UpdateChecked();
		}

		/// <summary>
		/// Single-event form. It wraps the event in a one-element array and takes the batch path,
		/// so it still opens a cursor and seeks by Id. A null transaction is rejected by
		/// UpdateOrInsertAndDelete.
		/// </summary>
		public static void UpdateOrInsert(Data.OrderPaymentEvent orderPaymentEvent,
			SqlCeTransaction transaction)
		{
			if (orderPaymentEvent == null)
			{
				throw new ArgumentNullException("orderPaymentEvent");
			}

			UpdateOrInsert(new[] {orderPaymentEvent}, transaction);
		}

		/// <summary>
		/// Upserts a batch without deleting anything, by passing an empty id list to
		/// UpdateOrInsertAndDelete.
		/// </summary>
		public static void UpdateOrInsert(IReadOnlyCollection<Data.OrderPaymentEvent> orderPaymentEvents,
			SqlCeTransaction transaction)
		{
			UpdateOrInsertAndDelete(orderPaymentEvents, new Guid[0], transaction);
		}

		/// <summary>
		/// Applies a batch of writes inside the caller's transaction through one updatable cursor
		/// on the primary key index. First, each event is looked up by Id and updated when found or
		/// inserted when not; onUpdate, if given, runs after each update but never for inserts.
		/// Then each id in idsToDelete is sought and its row deleted, and ids with no row are
		/// skipped without error. Example: events A (already stored) and B (new) with idsToDelete
		/// [A, C] update A, call onUpdate(A), insert B, delete A and ignore C. An id present in
		/// both lists therefore ends up deleted.
		/// </summary>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<Data.OrderPaymentEvent> orderPaymentEvents,
			IReadOnlyCollection<Guid> idsToDelete,
			SqlCeTransaction transaction,
			Action<Data.OrderPaymentEvent> onUpdate = null)
		{
			if (orderPaymentEvents == null)
			{
				throw new ArgumentNullException("orderPaymentEvents");
			}
			if (idsToDelete == null)
			{
				throw new ArgumentNullException("idsToDelete");
			}
			if (transaction == null)
			{
				throw new ArgumentNullException("transaction");
			}
			// The command joins the caller's transaction and takes its connection from it, so that
			// connection must be a SqlCeConnection for the cast to succeed. Commit and rollback
			// are left to the caller.
			using (var cmd = new SqlCeCommand(@"OrderPaymentEvents",
						(SqlCeConnection)transaction.Connection, transaction)
						{
						CommandType = CommandType.TableDirect,
						IndexName = PkIndexName,
						}
					)
			using (var resultSet = cmd.ExecuteResultSet(ResultSetOptions.Updatable))
			{
				// Read, Insert and Update below depend on the cache, so it is ensured before the
				// first seek.
				EnsureColumnIndices(resultSet);
				// Events are handled in the collection's order, with one index seek each.
				foreach (var orderPaymentEvent in orderPaymentEvents)
				{
					// A true result means a row with this Id exists and the cursor now points at
					// it, which is the position Update relies on.
					if (resultSet.Seek(DbSeekOptions.FirstEqual,
							orderPaymentEvent.Id))
					{
						Update(orderPaymentEvent, resultSet);
						onUpdate?.Invoke(orderPaymentEvent);
					}
					else
					{
						// The insert goes through CreateRecord and InsertChecked on the same
						// cursor, inside the same transaction as the updates.
						Insert(orderPaymentEvent, resultSet);
					}
				}
				// Deletes run only after every event of the batch has been updated or inserted.
				foreach (var orderPaymentEventId in idsToDelete)
				{
					if (resultSet.Seek(DbSeekOptions.FirstEqual,
							orderPaymentEventId))
					{
						// As in Update, Seek only positions the cursor; Read makes the row current
						// so that Delete removes it.
						resultSet.Read();
						resultSet.Delete();
					}
				}
			}
		}

		/// <summary>
		/// Holds the ordinal of each table column, resolved once by name so that the typed Get and
		/// Set calls elsewhere can address columns by index. Each field keeps the position the
		/// column had in the result set used to build the container.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Id;
			public readonly int Date;
			public readonly int AuthString;
			public readonly int OrderId;
			public readonly int Waiter;
			public readonly int OrderNum;
			public readonly int TableNum;
			public readonly int RestaurantSection;
			public readonly int OrderSum;
			public readonly int ReceiptsSum;
			public readonly int OrderSumAfterDiscount;
			public readonly int IsBanquet;
			public readonly int OpenTime;
			public readonly int CloseTime;
			public readonly int PrechequeTime;
			public readonly int NumGuests;
			public readonly int ProblemOpName;
			public readonly int Storned;
			public readonly int SessionId;
			public readonly int SessionNum;
			public readonly int Cashier;
			public readonly int CashRegister;
			public readonly int FiscalChequeNumbersString;
			public readonly int SumCash;
			public readonly int SumCard;
			public readonly int DiscountPercent;
			public readonly int DiscountString;
			public readonly int CustomerIdsString;
			public readonly int SumPlanned;
			public readonly int Unmodifiable;
			public readonly int DocumentPaymentType;
			public readonly int SumCredit;
			public readonly int SumPrepay;
			public readonly int ChangeSum;
			public readonly int WriteoffReason;
			public readonly int WriteoffUser;
			public readonly int Counteragent;
			public readonly int WriteoffRatio;
			public readonly int WriteoffStore;
			public readonly int VersionCompatibility;
			public readonly int IsDelivery;
			public readonly int Divisions;
			public readonly int GroupOrderInfoString;
			public readonly int SourceOrderInfoString;
			public readonly int VatInvoiceId;
			public readonly int PriceCategoryData;
			public readonly int OrderTypeId;
			public readonly int OriginName;
			public readonly int IsDeleted;
			public readonly int Comment;
			public readonly int ExternalNumber;
			public readonly int WaiterTeam;
			public readonly int CouponData;
			public readonly int PublicDataString;

			/// <summary>
			/// GetOrdinal throws when a named column is absent, so a table lacking any of these
			/// columns fails as soon as the cache is built, not on some later row.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				// Example: if Id is the table's first column, this stores 0, and every GetGuid or
				// SetGuid on ColumnIndices.Id then uses index 0.
				Id = resultSet.GetOrdinal("Id");
				Date = resultSet.GetOrdinal("Date");
				// The AuthString field maps to the column named Auth. It is the only field here
				// whose column name differs from the field name.
				AuthString = resultSet.GetOrdinal("Auth");
				OrderId = resultSet.GetOrdinal("OrderId");
				Waiter = resultSet.GetOrdinal("Waiter");
				OrderNum = resultSet.GetOrdinal("OrderNum");
				TableNum = resultSet.GetOrdinal("TableNum");
				RestaurantSection = resultSet.GetOrdinal("RestaurantSection");
				OrderSum = resultSet.GetOrdinal("OrderSum");
				ReceiptsSum = resultSet.GetOrdinal("ReceiptsSum");
				OrderSumAfterDiscount = resultSet.GetOrdinal("OrderSumAfterDiscount");
				IsBanquet = resultSet.GetOrdinal("IsBanquet");
				OpenTime = resultSet.GetOrdinal("OpenTime");
				CloseTime = resultSet.GetOrdinal("CloseTime");
				PrechequeTime = resultSet.GetOrdinal("PrechequeTime");
				NumGuests = resultSet.GetOrdinal("NumGuests");
				ProblemOpName = resultSet.GetOrdinal("ProblemOpName");
				Storned = resultSet.GetOrdinal("Storned");
				SessionId = resultSet.GetOrdinal("SessionId");
				SessionNum = resultSet.GetOrdinal("SessionNum");
				Cashier = resultSet.GetOrdinal("Cashier");
				CashRegister = resultSet.GetOrdinal("CashRegister");
				FiscalChequeNumbersString = resultSet.GetOrdinal("FiscalChequeNumbersString");
				SumCash = resultSet.GetOrdinal("SumCash");
				SumCard = resultSet.GetOrdinal("SumCard");
				DiscountPercent = resultSet.GetOrdinal("DiscountPercent");
				DiscountString = resultSet.GetOrdinal("DiscountString");
				CustomerIdsString = resultSet.GetOrdinal("CustomerIdsString");
				SumPlanned = resultSet.GetOrdinal("SumPlanned");
				Unmodifiable = resultSet.GetOrdinal("Unmodifiable");
				DocumentPaymentType = resultSet.GetOrdinal("DocumentPaymentType");
				SumCredit = resultSet.GetOrdinal("SumCredit");
				SumPrepay = resultSet.GetOrdinal("SumPrepay");
				ChangeSum = resultSet.GetOrdinal("ChangeSum");
				WriteoffReason = resultSet.GetOrdinal("WriteoffReason");
				WriteoffUser = resultSet.GetOrdinal("WriteoffUser");
				Counteragent = resultSet.GetOrdinal("Counteragent");
				WriteoffRatio = resultSet.GetOrdinal("WriteoffRatio");
				WriteoffStore = resultSet.GetOrdinal("WriteoffStore");
				VersionCompatibility = resultSet.GetOrdinal("VersionCompatibility");
				IsDelivery = resultSet.GetOrdinal("IsDelivery");
				Divisions = resultSet.GetOrdinal("Divisions");
				GroupOrderInfoString = resultSet.GetOrdinal("GroupOrderInfoString");
				SourceOrderInfoString = resultSet.GetOrdinal("SourceOrderInfoString");
				VatInvoiceId = resultSet.GetOrdinal("VatInvoiceId");
				PriceCategoryData = resultSet.GetOrdinal("PriceCategoryData");
				OrderTypeId = resultSet.GetOrdinal("OrderTypeId");
				OriginName = resultSet.GetOrdinal("OriginName");
				IsDeleted = resultSet.GetOrdinal("IsDeleted");
				Comment = resultSet.GetOrdinal("Comment");
				ExternalNumber = resultSet.GetOrdinal("ExternalNumber");
				WaiterTeam = resultSet.GetOrdinal("WaiterTeam");
				CouponData = resultSet.GetOrdinal("CouponData");
				PublicDataString = resultSet.GetOrdinal("PublicDataString");
			}
		}
	}
}
