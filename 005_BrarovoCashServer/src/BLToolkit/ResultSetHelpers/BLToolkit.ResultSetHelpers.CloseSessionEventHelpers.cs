/*
 * Maps rows of the CloseSessionEvents table in a SQL Server Compact database to CloseSessionEvent
 * objects and back, using TableDirect result sets rather than SQL text. Column ordinals are looked
 * up once, from the first result set opened, and cached in a static field that every read and
 * write shares. Read, Insert and Update throw until EnsureColumnIndices has filled that cache, so
 * each public entry point opens a result set and ensures the ordinals before touching rows. Reads
 * either scan the whole table or seek on the primary key index. Writes go through
 * UpdateOrInsertAndDelete, which works on one updatable result set inside the caller's
 * transaction.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	/// <summary>
	/// Stateless apart from the cached column ordinals, so all callers in the process share one
	/// mapping from column names to positions.
	/// </summary>
	internal static class CloseSessionEventHelpers
	{
		/// <summary>
		/// Gives the cached ordinals, and fails loudly instead of returning null when no result set
		/// has been opened yet. Any code that reads or writes a record before EnsureColumnIndices
		/// has run ends up here and gets an InvalidOperationException.
		/// </summary>
		public static CloseSessionEventHelpers.ColumnIndicesContainer ColumnIndices
		{
			get
			{
				bool flag = CloseSessionEventHelpers.columnIndices == null;
				if (flag)
				{
					throw new InvalidOperationException("Column indices for CloseSessionEvent haven't been initialized yet.");
				}
				return CloseSessionEventHelpers.columnIndices;
			}
		}

		/// <summary>
		/// Builds the ordinal cache from whichever record is passed first and leaves it unchanged
		/// on later calls. Because of this, every result set used with this class must expose the
		/// columns at the same positions as the first one did.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			bool flag = CloseSessionEventHelpers.columnIndices != null;
			if (!flag)
			{
				CloseSessionEventHelpers.columnIndices = new CloseSessionEventHelpers.ColumnIndicesContainer(resultSet);
			}
		}

		/// <summary>
		/// Converts the row the record is currently positioned on, so the caller must already have
		/// moved onto a row with Read. Columns that may be null are checked with IsDBNull and
		/// become null or an empty nullable. The remaining columns are read directly and are
		/// expected to hold values. The User, Manager and ResponsibleUser columns hold Guids, and
		/// the mapping schema resolves each of them into an IUser using the supplied
		/// deserialization context.
		/// </summary>
		public static CloseSessionEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
		{
			bool flag = record == null;
			if (flag)
			{
				throw new ArgumentNullException("record");
			}
			bool flag2 = deserializationContext == null;
			if (flag2)
			{
				throw new ArgumentNullException("deserializationContext");
			}
			return new CloseSessionEvent
			{
				Id = record.GetGuid(CloseSessionEventHelpers.ColumnIndices.Id),
				Date = record.GetDateTime(CloseSessionEventHelpers.ColumnIndices.Date),
				User = CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(CloseSessionEventHelpers.ColumnIndices.User), deserializationContext),
				SessionId = record.GetGuid(CloseSessionEventHelpers.ColumnIndices.SessionId),
				SessionNumber = record.GetInt32(CloseSessionEventHelpers.ColumnIndices.SessionNumber),
				FiscalNumber = ((!record.IsDBNull(CloseSessionEventHelpers.ColumnIndices.FiscalNumber)) ? new int?(record.GetInt32(CloseSessionEventHelpers.ColumnIndices.FiscalNumber)) : default(int?)),
				CashRegNumber = record.GetInt32(CloseSessionEventHelpers.ColumnIndices.CashRegNumber),
				CashRegSerial = (record.IsDBNull(CloseSessionEventHelpers.ColumnIndices.CashRegSerial) ? null : record.GetString(CloseSessionEventHelpers.ColumnIndices.CashRegSerial)),
				OpenDate = record.GetDateTime(CloseSessionEventHelpers.ColumnIndices.OpenDate),
				CloseDate = ((!record.IsDBNull(CloseSessionEventHelpers.ColumnIndices.CloseDate)) ? new DateTime?(record.GetDateTime(CloseSessionEventHelpers.ColumnIndices.CloseDate)) : default(DateTime?)),
				Manager = (record.IsDBNull(CloseSessionEventHelpers.ColumnIndices.Manager) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(CloseSessionEventHelpers.ColumnIndices.Manager), deserializationContext)),
				ResponsibleUser = (record.IsDBNull(CloseSessionEventHelpers.ColumnIndices.ResponsibleUser) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(CloseSessionEventHelpers.ColumnIndices.ResponsibleUser), deserializationContext)),
				SessionStartCash = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.SessionStartCash),
				PayOrders = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.PayOrders),
				SumWriteoffOrders = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.SumWriteoffOrders),
				SalesCash = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCash),
				SalesCredit = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCredit),
				SalesCard = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCard),
				PayIn = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.PayIn),
				PayOut = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.PayOut),
				PayIncome = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.PayIncome),
				CashRemain = ((!record.IsDBNull(CloseSessionEventHelpers.ColumnIndices.CashRemain)) ? new decimal?(record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.CashRemain)) : default(decimal?)),
				CashDiff = record.GetDecimal(CloseSessionEventHelpers.ColumnIndices.CashDiff),
				TaxpayerIdNumber = (record.IsDBNull(CloseSessionEventHelpers.ColumnIndices.TaxpayerIdNumber) ? null : record.GetString(CloseSessionEventHelpers.ColumnIndices.TaxpayerIdNumber))
			};
		}

		/// <summary>
		/// Creates a throwaway command on the connection and disposes it after the rows are read.
		/// The returned list is fully built at that point and does not depend on the command.
		/// </summary>
		public static IReadOnlyList<CloseSessionEvent> ReadAll(SqlCeConnection connection, IDeserializationContext deserializationContext)
		{
			bool flag = connection == null;
			if (flag)
			{
				throw new ArgumentNullException("connection");
			}
			bool flag2 = deserializationContext == null;
			if (flag2)
			{
				throw new ArgumentNullException("deserializationContext");
			}
			IReadOnlyList<CloseSessionEvent> result;
			using (SqlCeCommand sqlCeCommand = connection.CreateCommand())
			{
				result = CloseSessionEventHelpers.ReadAll(sqlCeCommand, deserializationContext);
			}
			return result;
		}

		/// <summary>
		/// Overwrites the caller's command settings, so the command must not be relied on for its
		/// previous text, type or transaction afterwards. Rows come back in the order the table
		/// scan yields them, and an empty table gives an empty list.
		/// </summary>
		public static IReadOnlyList<CloseSessionEvent> ReadAll(SqlCeCommand command, IDeserializationContext deserializationContext)
		{
			bool flag = command == null;
			if (flag)
			{
				throw new ArgumentNullException("command");
			}
			bool flag2 = deserializationContext == null;
			if (flag2)
			{
				throw new ArgumentNullException("deserializationContext");
			}
			// Clears any transaction the command carried, so the scan runs outside a transaction.
			command.Transaction = null;
			// TableDirect treats CommandText as a table name and opens the whole table without a
			// query.
			command.CommandType = CommandType.TableDirect;
			command.CommandText = CloseSessionEventHelpers.TableName;
			List<CloseSessionEvent> list = new List<CloseSessionEvent>();
			// Opens a read-only result set. The rows are copied into the list before it is
			// disposed.
			using (SqlCeResultSet sqlCeResultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				// Must come before the first Read call, because Read looks up every column through
				// the cached ordinals.
				CloseSessionEventHelpers.EnsureColumnIndices(sqlCeResultSet);
				while (sqlCeResultSet.Read())
				{
					list.Add(CloseSessionEventHelpers.Read(sqlCeResultSet, deserializationContext));
				}
			}
			return list;
		}

		/// <summary>
		/// Looks up one event by its primary key. Returns null when no row has that Id, so callers
		/// must handle a missing event themselves.
		/// </summary>
		public static CloseSessionEvent ReadOrDefault(SqlCeConnection connection, Guid id, IDeserializationContext deserializationContext)
		{
			bool flag = connection == null;
			if (flag)
			{
				throw new ArgumentNullException("connection");
			}
			bool flag2 = deserializationContext == null;
			if (flag2)
			{
				throw new ArgumentNullException("deserializationContext");
			}
			CloseSessionEvent result;
			// Setting IndexName to the primary key index is what allows Seek to search by Id.
			using (SqlCeCommand sqlCeCommand = new SqlCeCommand(CloseSessionEventHelpers.TableName, connection)
			{
				CommandType = CommandType.TableDirect,
				IndexName = CloseSessionEventHelpers.PkIndexName,
				Transaction = null
			})
			{
				using (SqlCeResultSet sqlCeResultSet = sqlCeCommand.ExecuteResultSet(ResultSetOptions.None))
				{
					CloseSessionEventHelpers.EnsureColumnIndices(sqlCeResultSet);
					// FirstEqual positions on the first index entry whose key equals id. Seek
					// returns false when there is no such row.
					bool flag3 = !sqlCeResultSet.Seek(DbSeekOptions.FirstEqual, new object[]
					{
						id
					});
					if (flag3)
					{
						result = null;
					}
					else
					{
						// Seek only positions the cursor. Read is what makes the matched row
						// current, so the field getters in Read return its values.
						sqlCeResultSet.Read();
						result = CloseSessionEventHelpers.Read(sqlCeResultSet, deserializationContext);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Appends a new row to an updatable result set opened on this table. User must not be
		/// null, because its Id is read without a check. Nullable properties that are null are
		/// written with SetDefault, which gives the column its database default instead of a value.
		/// </summary>
		public static void Insert(CloseSessionEvent closeSessionEvent, SqlCeResultSet resultSet)
		{
			bool flag = closeSessionEvent == null;
			if (flag)
			{
				throw new ArgumentNullException("closeSessionEvent");
			}
			bool flag2 = resultSet == null;
			if (flag2)
			{
				throw new ArgumentNullException("resultSet");
			}
			SqlCeUpdatableRecord sqlCeUpdatableRecord = resultSet.CreateRecord();
			// Id is written only here. Update leaves it alone because the row was found by that
			// Id.
			sqlCeUpdatableRecord.SetGuid(CloseSessionEventHelpers.ColumnIndices.Id, closeSessionEvent.Id);
			sqlCeUpdatableRecord.SetDateTime(CloseSessionEventHelpers.ColumnIndices.Date, closeSessionEvent.Date);
			// Only the user's Id is stored. Read turns the Guid back into an IUser through the
			// mapping schema.
			sqlCeUpdatableRecord.SetGuid(CloseSessionEventHelpers.ColumnIndices.User, closeSessionEvent.User.Id);
			sqlCeUpdatableRecord.SetGuid(CloseSessionEventHelpers.ColumnIndices.SessionId, closeSessionEvent.SessionId);
			sqlCeUpdatableRecord.SetInt32(CloseSessionEventHelpers.ColumnIndices.SessionNumber, closeSessionEvent.SessionNumber);
			bool hasValue = closeSessionEvent.FiscalNumber.HasValue;
			if (hasValue)
			{
				sqlCeUpdatableRecord.SetInt32(CloseSessionEventHelpers.ColumnIndices.FiscalNumber, closeSessionEvent.FiscalNumber.Value);
			}
			else
			{
				// A missing fiscal number uses the column default, so Read sees DBNull and returns
				// an empty int?.
				sqlCeUpdatableRecord.SetDefault(CloseSessionEventHelpers.ColumnIndices.FiscalNumber);
			}
			sqlCeUpdatableRecord.SetInt32(CloseSessionEventHelpers.ColumnIndices.CashRegNumber, closeSessionEvent.CashRegNumber);
			bool flag3 = closeSessionEvent.CashRegSerial != null;
			if (flag3)
			{
				sqlCeUpdatableRecord.SetString(CloseSessionEventHelpers.ColumnIndices.CashRegSerial, closeSessionEvent.CashRegSerial);
			}
			else
			{
				sqlCeUpdatableRecord.SetDefault(CloseSessionEventHelpers.ColumnIndices.CashRegSerial);
			}
			sqlCeUpdatableRecord.SetDateTime(CloseSessionEventHelpers.ColumnIndices.OpenDate, closeSessionEvent.OpenDate);
			bool hasValue2 = closeSessionEvent.CloseDate.HasValue;
			if (hasValue2)
			{
				sqlCeUpdatableRecord.SetDateTime(CloseSessionEventHelpers.ColumnIndices.CloseDate, closeSessionEvent.CloseDate.Value);
			}
			else
			{
				sqlCeUpdatableRecord.SetDefault(CloseSessionEventHelpers.ColumnIndices.CloseDate);
			}
			bool flag4 = closeSessionEvent.Manager != null;
			if (flag4)
			{
				sqlCeUpdatableRecord.SetGuid(CloseSessionEventHelpers.ColumnIndices.Manager, closeSessionEvent.Manager.Id);
			}
			else
			{
				sqlCeUpdatableRecord.SetDefault(CloseSessionEventHelpers.ColumnIndices.Manager);
			}
			bool flag5 = closeSessionEvent.ResponsibleUser != null;
			if (flag5)
			{
				sqlCeUpdatableRecord.SetGuid(CloseSessionEventHelpers.ColumnIndices.ResponsibleUser, closeSessionEvent.ResponsibleUser.Id);
			}
			else
			{
				sqlCeUpdatableRecord.SetDefault(CloseSessionEventHelpers.ColumnIndices.ResponsibleUser);
			}
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SessionStartCash, closeSessionEvent.SessionStartCash);
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.PayOrders, closeSessionEvent.PayOrders);
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SumWriteoffOrders, closeSessionEvent.SumWriteoffOrders);
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCash, closeSessionEvent.SalesCash);
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCredit, closeSessionEvent.SalesCredit);
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCard, closeSessionEvent.SalesCard);
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.PayIn, closeSessionEvent.PayIn);
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.PayOut, closeSessionEvent.PayOut);
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.PayIncome, closeSessionEvent.PayIncome);
			bool hasValue3 = closeSessionEvent.CashRemain.HasValue;
			if (hasValue3)
			{
				sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.CashRemain, closeSessionEvent.CashRemain.Value);
			}
			else
			{
				sqlCeUpdatableRecord.SetDefault(CloseSessionEventHelpers.ColumnIndices.CashRemain);
			}
			sqlCeUpdatableRecord.SetDecimal(CloseSessionEventHelpers.ColumnIndices.CashDiff, closeSessionEvent.CashDiff);
			bool flag6 = closeSessionEvent.TaxpayerIdNumber != null;
			if (flag6)
			{
				sqlCeUpdatableRecord.SetString(CloseSessionEventHelpers.ColumnIndices.TaxpayerIdNumber, closeSessionEvent.TaxpayerIdNumber);
			}
			else
			{
				sqlCeUpdatableRecord.SetDefault(CloseSessionEventHelpers.ColumnIndices.TaxpayerIdNumber);
			}
			// Nothing is stored until this call, so an exception in any setter above leaves the
			// table unchanged.
			resultSet.InsertChecked(sqlCeUpdatableRecord);
		}

		/// <summary>
		/// Overwrites every column except Id on the row the result set was positioned on by a
		/// preceding Seek. The result set must be updatable, and as in Insert, User must not be
		/// null.
		/// </summary>
		public static void Update(CloseSessionEvent closeSessionEvent, SqlCeResultSet record)
		{
			bool flag = closeSessionEvent == null;
			if (flag)
			{
				throw new ArgumentNullException("closeSessionEvent");
			}
			bool flag2 = record == null;
			if (flag2)
			{
				throw new ArgumentNullException("record");
			}
			// Read is needed after Seek so that the setters and UpdateChecked act on the sought
			// row.
			record.Read();
			record.SetDateTime(CloseSessionEventHelpers.ColumnIndices.Date, closeSessionEvent.Date);
			record.SetGuid(CloseSessionEventHelpers.ColumnIndices.User, closeSessionEvent.User.Id);
			record.SetGuid(CloseSessionEventHelpers.ColumnIndices.SessionId, closeSessionEvent.SessionId);
			record.SetInt32(CloseSessionEventHelpers.ColumnIndices.SessionNumber, closeSessionEvent.SessionNumber);
			bool hasValue = closeSessionEvent.FiscalNumber.HasValue;
			if (hasValue)
			{
				record.SetInt32(CloseSessionEventHelpers.ColumnIndices.FiscalNumber, closeSessionEvent.FiscalNumber.Value);
			}
			else
			{
				// A null fiscal number resets the column to its default instead of keeping the old
				// stored value.
				record.SetDefault(CloseSessionEventHelpers.ColumnIndices.FiscalNumber);
			}
			record.SetInt32(CloseSessionEventHelpers.ColumnIndices.CashRegNumber, closeSessionEvent.CashRegNumber);
			bool flag3 = closeSessionEvent.CashRegSerial != null;
			if (flag3)
			{
				record.SetString(CloseSessionEventHelpers.ColumnIndices.CashRegSerial, closeSessionEvent.CashRegSerial);
			}
			else
			{
				record.SetDefault(CloseSessionEventHelpers.ColumnIndices.CashRegSerial);
			}
			record.SetDateTime(CloseSessionEventHelpers.ColumnIndices.OpenDate, closeSessionEvent.OpenDate);
			bool hasValue2 = closeSessionEvent.CloseDate.HasValue;
			if (hasValue2)
			{
				record.SetDateTime(CloseSessionEventHelpers.ColumnIndices.CloseDate, closeSessionEvent.CloseDate.Value);
			}
			else
			{
				record.SetDefault(CloseSessionEventHelpers.ColumnIndices.CloseDate);
			}
			bool flag4 = closeSessionEvent.Manager != null;
			if (flag4)
			{
				record.SetGuid(CloseSessionEventHelpers.ColumnIndices.Manager, closeSessionEvent.Manager.Id);
			}
			else
			{
				record.SetDefault(CloseSessionEventHelpers.ColumnIndices.Manager);
			}
			bool flag5 = closeSessionEvent.ResponsibleUser != null;
			if (flag5)
			{
				record.SetGuid(CloseSessionEventHelpers.ColumnIndices.ResponsibleUser, closeSessionEvent.ResponsibleUser.Id);
			}
			else
			{
				record.SetDefault(CloseSessionEventHelpers.ColumnIndices.ResponsibleUser);
			}
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SessionStartCash, closeSessionEvent.SessionStartCash);
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.PayOrders, closeSessionEvent.PayOrders);
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SumWriteoffOrders, closeSessionEvent.SumWriteoffOrders);
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCash, closeSessionEvent.SalesCash);
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCredit, closeSessionEvent.SalesCredit);
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.SalesCard, closeSessionEvent.SalesCard);
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.PayIn, closeSessionEvent.PayIn);
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.PayOut, closeSessionEvent.PayOut);
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.PayIncome, closeSessionEvent.PayIncome);
			bool hasValue3 = closeSessionEvent.CashRemain.HasValue;
			if (hasValue3)
			{
				record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.CashRemain, closeSessionEvent.CashRemain.Value);
			}
			else
			{
				record.SetDefault(CloseSessionEventHelpers.ColumnIndices.CashRemain);
			}
			record.SetDecimal(CloseSessionEventHelpers.ColumnIndices.CashDiff, closeSessionEvent.CashDiff);
			bool flag6 = closeSessionEvent.TaxpayerIdNumber != null;
			if (flag6)
			{
				record.SetString(CloseSessionEventHelpers.ColumnIndices.TaxpayerIdNumber, closeSessionEvent.TaxpayerIdNumber);
			}
			else
			{
				record.SetDefault(CloseSessionEventHelpers.ColumnIndices.TaxpayerIdNumber);
			}
			// Writes the changed values back to the current row. Before this call the setters have
			// only changed the row buffer.
			record.UpdateChecked();
		}

		/// <summary>
		/// The null check is needed here because wrapping a null event in an array would get past
		/// the collection null check below. It would then fail later when its Id is read.
		/// </summary>
		public static void UpdateOrInsert(CloseSessionEvent closeSessionEvent, SqlCeTransaction transaction)
		{
			bool flag = closeSessionEvent == null;
			if (flag)
			{
				throw new ArgumentNullException("closeSessionEvent");
			}
			CloseSessionEventHelpers.UpdateOrInsert(new CloseSessionEvent[]
			{
				closeSessionEvent
			}, transaction);
		}

		/// <summary>
		/// Upserts only: no ids are deleted and no update callback is run.
		/// </summary>
		public static void UpdateOrInsert(IReadOnlyCollection<CloseSessionEvent> closeSessionEvents, SqlCeTransaction transaction)
		{
			CloseSessionEventHelpers.UpdateOrInsertAndDelete(closeSessionEvents, Array.Empty<Guid>(), transaction, null);
		}

		/// <summary>
		/// Performs all upserts and then all deletes on one updatable result set, within the
		/// caller's transaction. It never commits, so the caller decides whether the changes stay.
		/// Because deletes run last, an Id that appears both among the events and in idsToDelete
		/// ends up deleted. Ids to delete that are not in the table are ignored.
		/// </summary>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<CloseSessionEvent> closeSessionEvents, IReadOnlyCollection<Guid> idsToDelete, SqlCeTransaction transaction, Action<CloseSessionEvent> onUpdate = null)
		{
			bool flag = closeSessionEvents == null;
			if (flag)
			{
				throw new ArgumentNullException("closeSessionEvents");
			}
			bool flag2 = idsToDelete == null;
			if (flag2)
			{
				throw new ArgumentNullException("idsToDelete");
			}
			bool flag3 = transaction == null;
			if (flag3)
			{
				throw new ArgumentNullException("transaction");
			}
			// The command takes its connection from the transaction, so the transaction must
			// belong to an open SqlCeConnection.
			using (SqlCeCommand sqlCeCommand = new SqlCeCommand(CloseSessionEventHelpers.TableName, (SqlCeConnection)transaction.Connection, transaction)
			{
				CommandType = CommandType.TableDirect,
				IndexName = CloseSessionEventHelpers.PkIndexName
			})
			{
				// Updatable is required for CreateRecord, the setters and Delete to work on this
				// result set.
				using (SqlCeResultSet sqlCeResultSet = sqlCeCommand.ExecuteResultSet(ResultSetOptions.Updatable))
				{
					CloseSessionEventHelpers.EnsureColumnIndices(sqlCeResultSet);
					foreach (CloseSessionEvent closeSessionEvent in closeSessionEvents)
					{
						// Decides between update and insert for each event. For example, an event
						// whose Id is already stored is updated, and one with a new Id is
						// inserted.
						bool flag4 = sqlCeResultSet.Seek(DbSeekOptions.FirstEqual, new object[]
						{
							closeSessionEvent.Id
						});
						if (flag4)
						{
							CloseSessionEventHelpers.Update(closeSessionEvent, sqlCeResultSet);
							bool flag5 = onUpdate != null;
							if (flag5)
							{
								// Runs only for rows that already existed. It runs after
								// UpdateChecked, so the stored row already matches the event when
								// the callback fires.
								onUpdate(closeSessionEvent);
							}
						}
						else
						{
							CloseSessionEventHelpers.Insert(closeSessionEvent, sqlCeResultSet);
						}
					}
					foreach (Guid item in idsToDelete)
					{
						bool flag6 = sqlCeResultSet.Seek(DbSeekOptions.FirstEqual, new object[]
						{
							item
						});
						if (flag6)
						{
							// As with updates, Read makes the sought row current so that Delete
							// removes that row and not another one.
							sqlCeResultSet.Read();
							sqlCeResultSet.Delete();
						}
					}
				}
			}
		}

		/// <summary>
		/// Used as the CommandText for TableDirect commands, so it must match the table name in the
		/// database.
		/// </summary>
		public const string TableName = "CloseSessionEvents";

		/// <summary>
		/// Must name the index on the Id column, since every Seek call here passes a single Guid
		/// key.
		/// </summary>
		public const string PkIndexName = "PK_CloseSessionEvents";

		/// <summary>
		/// Null until EnsureColumnIndices runs for the first time. After that it is shared by all
		/// calls for the rest of the process.
		/// </summary>
		private static CloseSessionEventHelpers.ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Holds the zero-based ordinal of each column, looked up once by name, so that row access
		/// can use positions instead of repeated name lookups.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			/// <summary>
			/// Resolves each column name through GetOrdinal, which throws if a name is missing from
			/// the result set. For example, if the table's columns begin id, Date, User, then Id =
			/// 0, Date = 1 and User = 2.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				this.Id = resultSet.GetOrdinal("id");
				this.Date = resultSet.GetOrdinal("Date");
				this.User = resultSet.GetOrdinal("User");
				this.SessionId = resultSet.GetOrdinal("SessionId");
				this.SessionNumber = resultSet.GetOrdinal("SessionNumber");
				this.FiscalNumber = resultSet.GetOrdinal("FiscalNumber");
				this.CashRegNumber = resultSet.GetOrdinal("CashRegNumber");
				this.CashRegSerial = resultSet.GetOrdinal("CashRegSerial");
				this.OpenDate = resultSet.GetOrdinal("OpenDate");
				this.CloseDate = resultSet.GetOrdinal("CloseDate");
				this.Manager = resultSet.GetOrdinal("Manager");
				this.ResponsibleUser = resultSet.GetOrdinal("ResponsibleUser");
				this.SessionStartCash = resultSet.GetOrdinal("SessionStartCash");
				this.PayOrders = resultSet.GetOrdinal("PayOrders");
				this.SumWriteoffOrders = resultSet.GetOrdinal("SumWriteoffOrders");
				this.SalesCash = resultSet.GetOrdinal("SalesCash");
				this.SalesCredit = resultSet.GetOrdinal("SalesCredit");
				this.SalesCard = resultSet.GetOrdinal("SalesCard");
				this.PayIn = resultSet.GetOrdinal("PayIn");
				this.PayOut = resultSet.GetOrdinal("PayOut");
				this.PayIncome = resultSet.GetOrdinal("PayIncome");
				this.CashRemain = resultSet.GetOrdinal("CashRemain");
				this.CashDiff = resultSet.GetOrdinal("CashDiff");
				this.TaxpayerIdNumber = resultSet.GetOrdinal("TaxpayerIdNumber");
			}

			/// <summary>
			/// Readonly, so the ordinals cannot change after construction. Callers need a new
			/// container to pick up a different column layout.
			/// </summary>
			public readonly int Id;

			public readonly int Date;

			public readonly int User;

			public readonly int SessionId;

			public readonly int SessionNumber;

			public readonly int FiscalNumber;

			public readonly int CashRegNumber;

			public readonly int CashRegSerial;

			public readonly int OpenDate;

			public readonly int CloseDate;

			public readonly int Manager;

			public readonly int ResponsibleUser;

			public readonly int SessionStartCash;

			public readonly int PayOrders;

			public readonly int SumWriteoffOrders;

			public readonly int SalesCash;

			public readonly int SalesCredit;

			public readonly int SalesCard;

			public readonly int PayIn;

			public readonly int PayOut;

			public readonly int PayIncome;

			public readonly int CashRemain;

			public readonly int CashDiff;

			public readonly int TaxpayerIdNumber;
		}
	}
}
