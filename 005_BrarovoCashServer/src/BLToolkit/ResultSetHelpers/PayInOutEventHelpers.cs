/*
 * Maps rows of the PayInOutEvents table in a SQL Server Compact database to PayInOutEvent objects
 * and back. It uses TableDirect commands, which open the table directly, optionally through its
 * primary-key index, instead of running SQL text. Column ordinals are looked up once by name from
 * the first result set that any method opens, then cached in a static field shared by Read, Insert
 * and Update. ColumnIndices therefore throws until ReadAll, ReadOrDefault or
 * UpdateOrInsertAndDelete has called EnsureColumnIndices. Writes go through
 * UpdateOrInsertAndDelete, which seeks each Id on the key index of one updatable result set and
 * then calls Update or Insert for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	internal static class PayInOutEventHelpers
	{
		public const string TableName = "PayInOutEvents";

		public const string PkIndexName = "PK_PayInOutEvents";

		/// <summary>
		/// Throws instead of returning null, so calling Read, Insert or Update before any result
		/// set has been opened fails with a clear message rather than a NullReferenceException.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for PayInOutEvent haven't been initialized yet.");
				return columnIndices;
			}
		}

		/// <summary>
		/// The first call wins: later calls return without looking at their record, so every later
		/// read and write uses the ordinals taken from that first result set. If the container
		/// constructor throws, the field stays null and the next call tries again.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		/// <summary>
		/// Reads the current row only; the caller must already have positioned the record. Id,
		/// Date, PaymentSum and IsWaiterDebt are read without a DBNull check, so a null in those
		/// columns makes the typed getter throw. Every other column maps DBNull to null. Enum
		/// columns are converted by CashServerMappingSchema to their target type. Guid reference
		/// columns are turned into service objects through ConvertChangeType with
		/// deserializationContext.
		/// </summary>
		public static PayInOutEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");

			return new PayInOutEvent
			{
				Id = record.GetGuid(ColumnIndices.Id),
				Date = record.GetDateTime(ColumnIndices.Date),
				EventType = record.IsDBNull(ColumnIndices.EventType) ? (Brarovo.Data.UserActionEventType?)null : (Brarovo.Data.UserActionEventType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.EventType), typeof(Brarovo.Data.UserActionEventType)),
				SessionId = record.IsDBNull(ColumnIndices.SessionId) ? (Guid?)null : record.GetGuid(ColumnIndices.SessionId),
				SessionNum = record.IsDBNull(ColumnIndices.SessionNum) ? (int?)null : record.GetInt32(ColumnIndices.SessionNum),
				AuthData = record.IsDBNull(ColumnIndices.AuthData) ? null : record.GetString(ColumnIndices.AuthData),
				Comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment),
				Cashier = record.IsDBNull(ColumnIndices.Cashier) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Cashier), deserializationContext),
				Account = record.IsDBNull(ColumnIndices.Account) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IAccount>(record.GetGuid(ColumnIndices.Account), deserializationContext),
				AccountTo = record.IsDBNull(ColumnIndices.AccountTo) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IAccount>(record.GetGuid(ColumnIndices.AccountTo), deserializationContext),
				Counteragent = record.IsDBNull(ColumnIndices.Counteragent) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Counteragent), deserializationContext),
				Type = record.IsDBNull(ColumnIndices.Type) ? (Brarovo.Data.TransactionType?)null : (Brarovo.Data.TransactionType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Type), typeof(Brarovo.Data.TransactionType)),
				PayInOutType = record.IsDBNull(ColumnIndices.PayInOutType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IPayInOutType>(record.GetGuid(ColumnIndices.PayInOutType), deserializationContext),
				PaymentOwner = record.IsDBNull(ColumnIndices.PaymentOwner) ? null : record.GetString(ColumnIndices.PaymentOwner),
				PaymentSum = record.GetDecimal(ColumnIndices.PaymentSum),
				CashRegister = record.IsDBNull(ColumnIndices.CashRegister) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICashRegister>(record.GetGuid(ColumnIndices.CashRegister), deserializationContext),
				ExternalCashDrawer = record.IsDBNull(ColumnIndices.ExternalCashDrawer) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICashDrawer>(record.GetGuid(ColumnIndices.ExternalCashDrawer), deserializationContext),
				CashFlowCategory = record.IsDBNull(ColumnIndices.CashFlowCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICashFlowCategory>(record.GetGuid(ColumnIndices.CashFlowCategory), deserializationContext),
				IsWaiterDebt = record.GetBoolean(ColumnIndices.IsWaiterDebt),
				OrderId = record.IsDBNull(ColumnIndices.OrderId) ? (Guid?)null : record.GetGuid(ColumnIndices.OrderId)
			};
		}

		/// <summary>
		/// Creates a command on the connection, delegates to the command overload and disposes the
		/// command afterwards.
		/// </summary>
		public static IReadOnlyList<PayInOutEvent> ReadAll(SqlCeConnection connection, IDeserializationContext deserializationContext)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");

			using (var command = connection.CreateCommand())
			    return ReadAll(command, deserializationContext);
		}

		/// <summary>
		/// Overwrites the caller's Transaction, CommandType and CommandText, so any earlier
		/// settings on the command are lost. TableDirect with the table name as text returns every
		/// row, and an empty table yields an empty list.
		/// </summary>
		public static IReadOnlyList<PayInOutEvent> ReadAll(SqlCeCommand command, IDeserializationContext deserializationContext)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");

			// Clears any attached transaction, so the read runs outside one.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var result = new List<PayInOutEvent>();

			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				// Must run before the loop so that Read can resolve ColumnIndices.
				EnsureColumnIndices(resultSet);

				while (resultSet.Read())
					result.Add(Read(resultSet, deserializationContext));
			}
			return result;
		}

		/// <summary>
		/// Opens the table through the primary-key index and returns null when no row has this id.
		/// Otherwise it returns that row mapped through Read.
		/// </summary>
		public static PayInOutEvent ReadOrDefault(SqlCeConnection connection, Guid id, IDeserializationContext deserializationContext)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");

			using (var command = new SqlCeCommand(TableName, connection)
				{
					CommandType = CommandType.TableDirect,
					IndexName = PkIndexName,
					Transaction = null
				})
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				// Seek only positions the result set; the Read below makes the found row current
				// before its values are taken.
				if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
					return null;

				resultSet.Read();

				return Read(resultSet, deserializationContext);
			}
		}

		/// <summary>
		/// Fills a fresh record from CreateRecord and adds it with InsertChecked, so resultSet must
		/// have been opened as updatable, as UpdateOrInsertAndDelete does. A null nullable property
		/// becomes SetDefault on its column. A reference property stores only its Id.
		/// </summary>
		public static void Insert(PayInOutEvent payInOutEvent, SqlCeResultSet resultSet)
		{
			if (payInOutEvent == null)
				throw new ArgumentNullException("payInOutEvent");
			if (resultSet == null)
				throw new ArgumentNullException("resultSet");

			var record = resultSet.CreateRecord();

			record.SetGuid(ColumnIndices.Id, payInOutEvent.Id);

			record.SetDateTime(ColumnIndices.Date, payInOutEvent.Date);

			// EventType and Type have no null branch; whatever ConvertParameterValue returns is
			// written as is.
			record.SetValue(ColumnIndices.EventType, CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.EventType, typeof(Brarovo.Data.UserActionEventType)));

			if (payInOutEvent.SessionId != null)
				record.SetGuid(ColumnIndices.SessionId, payInOutEvent.SessionId.Value);
			else
				record.SetDefault(ColumnIndices.SessionId);

			if (payInOutEvent.SessionNum != null)
				record.SetInt32(ColumnIndices.SessionNum, payInOutEvent.SessionNum.Value);
			else
				record.SetDefault(ColumnIndices.SessionNum);

			if (payInOutEvent.AuthData != null)
				record.SetString(ColumnIndices.AuthData, payInOutEvent.AuthData);
			else
				record.SetDefault(ColumnIndices.AuthData);

			if (payInOutEvent.Comment != null)
				record.SetString(ColumnIndices.Comment, payInOutEvent.Comment);
			else
				record.SetDefault(ColumnIndices.Comment);

			if (payInOutEvent.Cashier != null)
				record.SetGuid(ColumnIndices.Cashier, payInOutEvent.Cashier.Id);
			else
				record.SetDefault(ColumnIndices.Cashier);

			if (payInOutEvent.Account != null)
				record.SetGuid(ColumnIndices.Account, payInOutEvent.Account.Id);
			else
				record.SetDefault(ColumnIndices.Account);

			if (payInOutEvent.AccountTo != null)
				record.SetGuid(ColumnIndices.AccountTo, payInOutEvent.AccountTo.Id);
			else
				record.SetDefault(ColumnIndices.AccountTo);

			if (payInOutEvent.Counteragent != null)
				record.SetGuid(ColumnIndices.Counteragent, payInOutEvent.Counteragent.Id);
			else
				record.SetDefault(ColumnIndices.Counteragent);

			record.SetValue(ColumnIndices.Type, CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.Type, typeof(Brarovo.Data.TransactionType)));

			if (payInOutEvent.PayInOutType != null)
				record.SetGuid(ColumnIndices.PayInOutType, payInOutEvent.PayInOutType.Id);
			else
				record.SetDefault(ColumnIndices.PayInOutType);

			if (payInOutEvent.PaymentOwner != null)
				record.SetString(ColumnIndices.PaymentOwner, payInOutEvent.PaymentOwner);
			else
				record.SetDefault(ColumnIndices.PaymentOwner);

			record.SetDecimal(ColumnIndices.PaymentSum, payInOutEvent.PaymentSum);

			if (payInOutEvent.CashRegister != null)
				record.SetGuid(ColumnIndices.CashRegister, payInOutEvent.CashRegister.Id);
			else
				record.SetDefault(ColumnIndices.CashRegister);

			if (payInOutEvent.ExternalCashDrawer != null)
				record.SetGuid(ColumnIndices.ExternalCashDrawer, payInOutEvent.ExternalCashDrawer.Id);
			else
				record.SetDefault(ColumnIndices.ExternalCashDrawer);

			if (payInOutEvent.CashFlowCategory != null)
				record.SetGuid(ColumnIndices.CashFlowCategory, payInOutEvent.CashFlowCategory.Id);
			else
				record.SetDefault(ColumnIndices.CashFlowCategory);

			record.SetBoolean(ColumnIndices.IsWaiterDebt, payInOutEvent.IsWaiterDebt);

			if (payInOutEvent.OrderId != null)
				record.SetGuid(ColumnIndices.OrderId, payInOutEvent.OrderId.Value);
			else
				record.SetDefault(ColumnIndices.OrderId);

			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// Expects record to have just been positioned by a successful Seek, as in
		/// UpdateOrInsertAndDelete. It rewrites every column except Id, the key the row was found
		/// by, using the same null and SetDefault rules as Insert, and then commits with
		/// UpdateChecked.
		/// </summary>
		public static void Update(PayInOutEvent payInOutEvent, SqlCeResultSet record)
		{
			if (payInOutEvent == null)
				throw new ArgumentNullException("payInOutEvent");
			if (record == null)
				throw new ArgumentNullException("record");

			// Makes the sought row current; setting values before this would not address the found
			// row.
			record.Read();

			record.SetDateTime(ColumnIndices.Date, payInOutEvent.Date);

			record.SetValue(ColumnIndices.EventType, CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.EventType, typeof(Brarovo.Data.UserActionEventType)));

			if (payInOutEvent.SessionId != null)
				record.SetGuid(ColumnIndices.SessionId, payInOutEvent.SessionId.Value);
			else
				record.SetDefault(ColumnIndices.SessionId);

			if (payInOutEvent.SessionNum != null)
				record.SetInt32(ColumnIndices.SessionNum, payInOutEvent.SessionNum.Value);
			else
				record.SetDefault(ColumnIndices.SessionNum);

			if (payInOutEvent.AuthData != null)
				record.SetString(ColumnIndices.AuthData, payInOutEvent.AuthData);
			else
				record.SetDefault(ColumnIndices.AuthData);

			if (payInOutEvent.Comment != null)
				record.SetString(ColumnIndices.Comment, payInOutEvent.Comment);
			else
				record.SetDefault(ColumnIndices.Comment);

			if (payInOutEvent.Cashier != null)
				record.SetGuid(ColumnIndices.Cashier, payInOutEvent.Cashier.Id);
			else
				record.SetDefault(ColumnIndices.Cashier);

			if (payInOutEvent.Account != null)
				record.SetGuid(ColumnIndices.Account, payInOutEvent.Account.Id);
			else
				record.SetDefault(ColumnIndices.Account);

			if (payInOutEvent.AccountTo != null)
				record.SetGuid(ColumnIndices.AccountTo, payInOutEvent.AccountTo.Id);
			else
				record.SetDefault(ColumnIndices.AccountTo);

			if (payInOutEvent.Counteragent != null)
				record.SetGuid(ColumnIndices.Counteragent, payInOutEvent.Counteragent.Id);
			else
				record.SetDefault(ColumnIndices.Counteragent);

			record.SetValue(ColumnIndices.Type, CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.Type, typeof(Brarovo.Data.TransactionType)));

			if (payInOutEvent.PayInOutType != null)
				record.SetGuid(ColumnIndices.PayInOutType, payInOutEvent.PayInOutType.Id);
			else
				record.SetDefault(ColumnIndices.PayInOutType);

			if (payInOutEvent.PaymentOwner != null)
				record.SetString(ColumnIndices.PaymentOwner, payInOutEvent.PaymentOwner);
			else
				record.SetDefault(ColumnIndices.PaymentOwner);

			record.SetDecimal(ColumnIndices.PaymentSum, payInOutEvent.PaymentSum);

			if (payInOutEvent.CashRegister != null)
				record.SetGuid(ColumnIndices.CashRegister, payInOutEvent.CashRegister.Id);
			else
				record.SetDefault(ColumnIndices.CashRegister);

			if (payInOutEvent.ExternalCashDrawer != null)
				record.SetGuid(ColumnIndices.ExternalCashDrawer, payInOutEvent.ExternalCashDrawer.Id);
			else
				record.SetDefault(ColumnIndices.ExternalCashDrawer);

			if (payInOutEvent.CashFlowCategory != null)
				record.SetGuid(ColumnIndices.CashFlowCategory, payInOutEvent.CashFlowCategory.Id);
			else
				record.SetDefault(ColumnIndices.CashFlowCategory);

			record.SetBoolean(ColumnIndices.IsWaiterDebt, payInOutEvent.IsWaiterDebt);

			if (payInOutEvent.OrderId != null)
				record.SetGuid(ColumnIndices.OrderId, payInOutEvent.OrderId.Value);
			else
				record.SetDefault(ColumnIndices.OrderId);

			record.UpdateChecked();
		}

		/// <summary>
		/// Wraps the single event in a one-element array and uses the batch path.
		/// </summary>
		public static void UpdateOrInsert(PayInOutEvent payInOutEvent, SqlCeTransaction transaction)
		{
			if (payInOutEvent == null)
				throw new ArgumentNullException("payInOutEvent");

			UpdateOrInsert(new[] { payInOutEvent }, transaction);
		}

		/// <summary>
		/// Passes an empty delete list, so this only updates or inserts.
		/// </summary>
		public static void UpdateOrInsert(IReadOnlyCollection<PayInOutEvent> payInOutEvents, SqlCeTransaction transaction)
		{
			UpdateOrInsertAndDelete(payInOutEvents, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// Runs entirely inside the caller's transaction on its connection. onUpdate fires only for
		/// existing rows, not for inserts. Ids to delete that are not found are skipped silently.
		/// Upserts run before deletes. Example: events A (stored) and B (new) with deletes [A, C]
		/// update A and call onUpdate(A), insert B, delete A and skip C.
		/// </summary>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<PayInOutEvent> payInOutEvents, IReadOnlyCollection<Guid> idsToDelete, SqlCeTransaction transaction, Action<PayInOutEvent> onUpdate = null)
		{
			if (payInOutEvents == null)
				throw new ArgumentNullException("payInOutEvents");
			if (idsToDelete == null)
				throw new ArgumentNullException("idsToDelete");
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
				{
					CommandType = CommandType.TableDirect,
					IndexName = PkIndexName
				})
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
			{
				EnsureColumnIndices(resultSet);

				foreach (var item in payInOutEvents)
				{
					// A hit on the primary-key index means the row exists and is updated; a miss
					// means it is inserted.
					if (resultSet.Seek(DbSeekOptions.FirstEqual, item.Id))
					{
						Update(item, resultSet);
						onUpdate?.Invoke(item);
					}
					else
						Insert(item, resultSet);
				}

				foreach (var id in idsToDelete)
				{
					if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
					{
						// Read makes the sought row current so that Delete removes that row.
						resultSet.Read();
						resultSet.Delete();
					}
				}
			}
		}

		/// <summary>
		/// Shared by all callers for the process lifetime; it is null until EnsureColumnIndices
		/// succeeds.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Resolves each column's ordinal by name once, so per-row access uses integer indices.
		/// GetOrdinal throws if a named column is missing from the result set.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				Id = resultSet.GetOrdinal("Id");
				Date = resultSet.GetOrdinal("Date");
				EventType = resultSet.GetOrdinal("EventType");
				SessionId = resultSet.GetOrdinal("SessionId");
				SessionNum = resultSet.GetOrdinal("SessionNum");
				AuthData = resultSet.GetOrdinal("AuthData");
				Comment = resultSet.GetOrdinal("Comment");
				Cashier = resultSet.GetOrdinal("Cashier");
				Account = resultSet.GetOrdinal("Account");
				AccountTo = resultSet.GetOrdinal("AccountTo");
				Counteragent = resultSet.GetOrdinal("Counteragent");
				Type = resultSet.GetOrdinal("Type");
				PayInOutType = resultSet.GetOrdinal("PayInOutType");
				PaymentOwner = resultSet.GetOrdinal("PaymentOwner");
				PaymentSum = resultSet.GetOrdinal("PaymentSum");
				CashRegister = resultSet.GetOrdinal("CashRegister");
				ExternalCashDrawer = resultSet.GetOrdinal("ExternalCashDrawer");
				CashFlowCategory = resultSet.GetOrdinal("CashFlowCategory");
				IsWaiterDebt = resultSet.GetOrdinal("IsWaiterDebt");
				OrderId = resultSet.GetOrdinal("OrderId");
			}

			public readonly int Id;

			public readonly int Date;

			public readonly int EventType;

			public readonly int SessionId;

			public readonly int SessionNum;

			public readonly int AuthData;

			public readonly int Comment;

			public readonly int Cashier;

			public readonly int Account;

			public readonly int AccountTo;

			public readonly int Counteragent;

			public readonly int Type;

			public readonly int PayInOutType;

			public readonly int PaymentOwner;

			public readonly int PaymentSum;

			public readonly int CashRegister;

			public readonly int ExternalCashDrawer;

			public readonly int CashFlowCategory;

			public readonly int IsWaiterDebt;

			public readonly int OrderId;
		}
	}
}
