/*
 * Maps Customers table rows to CustomerBuilder objects and writes Customer objects back, using SQL
 * Server Compact result sets. ReadAll opens the table by name and stores the column ordinals from
 * that result set in a static cache. It builds one builder per row, turning stored reference ids
 * into objects through CashServerMappingSchema and a deserialization context. Insert adds a full
 * row. TryUpdate overwrites the current row only when the customer's revision compares above the
 * stored one, and it advances a local revision counter held by the caller. Both writers depend on
 * the cached ordinals, so EnsureColumnIndices must have run first, as ReadAll does.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.EntityBuilders.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	internal static class CustomerHelpers
	{
	    #region Constants

		/// <summary>
		/// The table name also serves as the CommandText when ReadAll opens the table directly.
		/// </summary>
		public const String TableName  = "Customers";
		public const String PkIndexName = "PK_Customers";

		#endregion

		#region Column indices

		/// <summary>
		/// Throws until EnsureColumnIndices has filled the cache. Read, Insert and TryUpdate all
		/// address columns through this property.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException($"Column indices for {nameof(Customer)} haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		private static ColumnIndicesContainer columnIndices;

		/// <summary>
		/// The first record passed fixes the ordinals and they are kept from then on, so later
		/// records are ignored and must share the Customers column layout.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null) return;
			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		/// <summary>
		/// Holds one ordinal per column, looked up by name once so reads and writes can address
		/// columns by position.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly Int32 Id;
			public readonly Int32 LocalRevision;
			public readonly Int32 Timestamp;
			public readonly Int32 TimestampId;
			public readonly Int32 IsDeleted;
			public readonly Int32 IsKnownToRms;
			public readonly Int32 Name;
			public readonly Int32 Surname;
			public readonly Int32 Nick;
			public readonly Int32 Comment;
			public readonly Int32 CardNumber;
			public readonly Int32 LinkedCounteragent;
			public readonly Int32 BraratroBizId;
			public readonly Int32 InBlackList;
			public readonly Int32 BlackListReason;

			public readonly Int32 DateCreated;
			public readonly Int32 MarketingSource;
			public readonly Int32 LastOrderDate;
			public readonly Int32 BirthDate;
			public readonly Int32 Gender;
			public readonly Int32 ReceivesOrderStatusNotifications;
			public readonly Int32 ReceivesLoyaltySystemNotifications;
			public readonly Int32 ReceivesPromotionalNotifications;
			public readonly Int32 PersonalDataConsent;
			public readonly Int32 ConsentDateFrom;
			public readonly Int32 ConsentDateTo;
			public readonly Int32 ProcessingDateFrom;
			public readonly Int32 ProcessingDateTo;
			public readonly Int32 PersonalDataStatus;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				Id                   = resultSet.GetOrdinal("Id");
				LocalRevision        = resultSet.GetOrdinal("LocalRevision");
				Timestamp            = resultSet.GetOrdinal("Timestamp");
				TimestampId          = resultSet.GetOrdinal("TimestampId");
				IsDeleted            = resultSet.GetOrdinal("IsDeleted");
				IsKnownToRms         = resultSet.GetOrdinal("IsKnownToRms");
				Name                 = resultSet.GetOrdinal("Name");
				Surname              = resultSet.GetOrdinal("Surname");
				Nick                 = resultSet.GetOrdinal("Nick");
				Comment              = resultSet.GetOrdinal("Comment");
				CardNumber           = resultSet.GetOrdinal("CardNumber");
				LinkedCounteragent   = resultSet.GetOrdinal("LinkedCounteragent");
				BraratroBizId            = resultSet.GetOrdinal("BraratroBizId");
				InBlackList          = resultSet.GetOrdinal("InBlackList");
				BlackListReason      = resultSet.GetOrdinal("BlackListReason");

				DateCreated          = resultSet.GetOrdinal("DateCreated");
				// The MarketingSource ordinal comes from the MarketingSourceId column. That column
				// stores a Guid, which Read maps back to an object and Insert writes from
				// MarketingSource.Id.
				MarketingSource      = resultSet.GetOrdinal("MarketingSourceId");
				LastOrderDate        = resultSet.GetOrdinal("LastOrderDate");
				BirthDate            = resultSet.GetOrdinal("BirthDate");
				Gender               = resultSet.GetOrdinal("Gender");
				ReceivesOrderStatusNotifications = resultSet.GetOrdinal("ReceivesOrderStatusNotifications");
				ReceivesLoyaltySystemNotifications = resultSet.GetOrdinal("ReceivesLoyaltySystemNotifications");
				ReceivesPromotionalNotifications = resultSet.GetOrdinal("ReceivesPromotionalNotifications");
				PersonalDataConsent  = resultSet.GetOrdinal("PersonalDataConsent");
				ConsentDateFrom      = resultSet.GetOrdinal("ConsentDateFrom");
				ConsentDateTo        = resultSet.GetOrdinal("ConsentDateTo");
				ProcessingDateFrom   = resultSet.GetOrdinal("ProcessingDateFrom");
				ProcessingDateTo     = resultSet.GetOrdinal("ProcessingDateTo");
				PersonalDataStatus   = resultSet.GetOrdinal("PersonalDataStatus");
			}
		}

		#endregion

		/// <summary>
		/// Non-nullable columns such as Name, BraratroBizId and the flags are read directly and
		/// throw on NULL. Gender and PersonalDataStatus are cast from Int32 without range checks.
		/// </summary>
		public static CustomerBuilder Read(IDataRecord record, IDeserializationContext deserializationContext)
		{
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException(nameof(deserializationContext));
			}

		    // Reference columns hold Guids. A non-NULL LinkedCounteragent or MarketingSourceId is
		    // turned into an IUser or IMarketingSource by the mapping schema with the given
		    // context, and NULL gives a null reference. Nullable date and consent columns map NULL
		    // to null the same way.
		    return new CustomerBuilder(record.GetGuid(ColumnIndices.Id))
		    {
		        LocalRevision = record.GetInt32(ColumnIndices.LocalRevision),
		        Timestamp = record.GetInt64(ColumnIndices.Timestamp),
		        TimestampId = record.GetGuid(ColumnIndices.TimestampId),
		        IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted),
		        IsKnownToRms = record.GetBoolean(ColumnIndices.IsKnownToRms),
		        Name = record.GetString(ColumnIndices.Name),
		        Surname = record.IsDBNull(ColumnIndices.Surname) ? null : record.GetString(ColumnIndices.Surname),
		        Nick = record.IsDBNull(ColumnIndices.Nick) ? null : record.GetString(ColumnIndices.Nick),
		        Comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment),
		        CardNumber = record.IsDBNull(ColumnIndices.CardNumber) ? null : record.GetString(ColumnIndices.CardNumber),
		        LinkedCounteragent = record.IsDBNull(ColumnIndices.LinkedCounteragent)
		            ? null
		            : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.LinkedCounteragent), deserializationContext),
		        BraratroBizId = record.GetGuid(ColumnIndices.BraratroBizId),
		        InBlackList = record.GetBoolean(ColumnIndices.InBlackList),
		        BlackListReason = record.IsDBNull(ColumnIndices.BlackListReason) ? null : record.GetString(ColumnIndices.BlackListReason),

		        DateCreated = record.IsDBNull(ColumnIndices.DateCreated) ? (DateTime?)null : record.GetDateTime(ColumnIndices.DateCreated),
		        MarketingSource = record.IsDBNull(ColumnIndices.MarketingSource)
		            ? null
		            : CashServerMappingSchema.Instance.ConvertChangeType<IMarketingSource>(
		                record.GetGuid(ColumnIndices.MarketingSource), deserializationContext),
		        LastOrderDate = record.IsDBNull(ColumnIndices.LastOrderDate) ? (DateTime?)null : record.GetDateTime(ColumnIndices.LastOrderDate),
		        BirthDate = record.IsDBNull(ColumnIndices.BirthDate) ? (DateTime?) null : record.GetDateTime(ColumnIndices.BirthDate),
		        Gender = (Gender) record.GetInt32(ColumnIndices.Gender),
		        ReceivesOrderStatusNotifications = record.GetBoolean(ColumnIndices.ReceivesOrderStatusNotifications),
		        ReceivesLoyaltySystemNotifications = record.GetBoolean(ColumnIndices.ReceivesLoyaltySystemNotifications),
		        ReceivesPromotionalNotifications = record.GetBoolean(ColumnIndices.ReceivesPromotionalNotifications),
				PersonalDataConsent = record.IsDBNull(ColumnIndices.PersonalDataConsent) ? (bool?) null : record.GetBoolean(ColumnIndices.PersonalDataConsent),
				ConsentDateFrom = record.IsDBNull(ColumnIndices.ConsentDateFrom) ? (DateTime?) null : record.GetDateTime(ColumnIndices.ConsentDateFrom),
				ConsentDateTo = record.IsDBNull(ColumnIndices.ConsentDateTo) ? (DateTime?) null : record.GetDateTime(ColumnIndices.ConsentDateTo),
				ProcessingDateFrom = record.IsDBNull(ColumnIndices.ProcessingDateFrom) ? (DateTime?) null : record.GetDateTime(ColumnIndices.ProcessingDateFrom),
				ProcessingDateTo = record.IsDBNull(ColumnIndices.ProcessingDateTo) ? (DateTime?) null : record.GetDateTime(ColumnIndices.ProcessingDateTo),
				PersonalDataStatus = (PersonalDataStatus) record.GetInt32(ColumnIndices.PersonalDataStatus),
		    };
		}

		/// <summary>
		/// The command is created and disposed here. The list is filled completely before it is
		/// returned, so disposing the command does not affect the result.
		/// </summary>
		public static IReadOnlyList<CustomerBuilder> ReadAll(SqlCeConnection connection, IDeserializationContext deserializationContext)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException(nameof(deserializationContext));
			}

			using (SqlCeCommand command = connection.CreateCommand())
			{
				return ReadAll(command, deserializationContext);
			}
		}

		public static IReadOnlyList<CustomerBuilder> ReadAll(SqlCeCommand command, IDeserializationContext deserializationContext)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException(nameof(deserializationContext));
			}

			// Overwrites whatever the caller set so that the whole Customers table is read
			// directly by name, outside any transaction. ResultSetOptions.None opens it without
			// the updatable or scrollable options.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var result = new List<CustomerBuilder>();
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				// The ordinals come from the result set's schema before the first Read, so the
				// cache is filled even when the table is empty.
				EnsureColumnIndices(resultSet);
				while (resultSet.Read())
				{
					result.Add(Read(resultSet, deserializationContext));
				}
			}

			return result;
		}

		/// <summary>
		/// Writes every column of a new row from customer, including its Id and its LocalRevision
		/// as given. Unlike TryUpdate, there is no revision check and no counter is advanced.
		/// </summary>
		public static void Insert(Customer customer, SqlCeResultSet resultSet)
		{
			if (customer == null)
			{
				throw new ArgumentNullException(nameof(customer));
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException(nameof(resultSet));
			}

			// CreateRecord gives a blank record in the result set's layout. Nothing reaches the
			// table until InsertChecked at the end, so an exception while setting fields adds no
			// row.
			SqlCeUpdatableRecord record = resultSet.CreateRecord();
			record.SetGuid(ColumnIndices.Id, customer.Id);
			record.SetInt32(ColumnIndices.LocalRevision, customer.LocalRevision);
			record.SetInt64(ColumnIndices.Timestamp, customer.Timestamp);
			record.SetGuid(ColumnIndices.TimestampId, customer.TimestampId);
			record.SetBoolean(ColumnIndices.IsDeleted, customer.IsDeleted);
			record.SetBoolean(ColumnIndices.IsKnownToRms, customer.IsKnownToRms);

			record.SetString(ColumnIndices.Name, customer.Name);
			// Each nullable string or reference that is null writes the column default instead of
			// a value.
			if (customer.Surname != null)
			{
				record.SetString(ColumnIndices.Surname, customer.Surname);
			}
			else
			{
				record.SetDefault(ColumnIndices.Surname);
			}

			if (customer.Nick != null)
			{
				record.SetString(ColumnIndices.Nick, customer.Nick);
			}
			else
			{
				record.SetDefault(ColumnIndices.Nick);
			}

			if (customer.Comment != null)
			{
				record.SetString(ColumnIndices.Comment, customer.Comment);
			}
			else
			{
				record.SetDefault(ColumnIndices.Comment);
			}

			if (customer.CardNumber != null)
			{
				record.SetString(ColumnIndices.CardNumber, customer.CardNumber);
			}
			else
			{
				record.SetDefault(ColumnIndices.CardNumber);
			}

			if (customer.LinkedCounteragent != null)
			{
				// Only the counteragent's Id is stored, and Read rebuilds the object from it
				// through the mapping schema.
				record.SetGuid(ColumnIndices.LinkedCounteragent, customer.LinkedCounteragent.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.LinkedCounteragent);
			}

			record.SetGuid(ColumnIndices.BraratroBizId, customer.BraratroBizId);
			record.SetBoolean(ColumnIndices.InBlackList, customer.InBlackList);

			if (customer.BlackListReason != null)
			{
				record.SetString(ColumnIndices.BlackListReason, customer.BlackListReason);
			}
			else
			{
				record.SetDefault(ColumnIndices.BlackListReason);
			}

			// DateCreated, LastOrderDate and BirthDate follow the same rule, writing the column
			// default when the nullable value is empty.
			if (customer.DateCreated != null)
			{
				record.SetDateTime(ColumnIndices.DateCreated, customer.DateCreated.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.DateCreated);
			}

			if (customer.MarketingSource != null)
			{
				record.SetGuid(ColumnIndices.MarketingSource, customer.MarketingSource.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.MarketingSource);
			}

			if (customer.LastOrderDate != null)
			{
				record.SetDateTime(ColumnIndices.LastOrderDate, customer.LastOrderDate.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.LastOrderDate);
			}

			if (customer.BirthDate != null)
			{
				record.SetDateTime(ColumnIndices.BirthDate, customer.BirthDate.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.BirthDate);
			}

		    // Enums are stored as their Int32 values, which matches the casts Read applies when
		    // loading them.
		    record.SetInt32(ColumnIndices.Gender, (Int32) customer.Gender);
			record.SetBoolean(ColumnIndices.ReceivesOrderStatusNotifications, customer.ReceivesOrderStatusNotifications);
			record.SetBoolean(ColumnIndices.ReceivesLoyaltySystemNotifications, customer.ReceivesLoyaltySystemNotifications);
			record.SetBoolean(ColumnIndices.ReceivesPromotionalNotifications, customer.ReceivesPromotionalNotifications);

			// The consent and processing fields are nullable value types, and HasValue chooses
			// between writing the value and writing the column default.
			if (customer.PersonalDataConsent.HasValue)
			{
				record.SetBoolean(ColumnIndices.PersonalDataConsent, customer.PersonalDataConsent.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.PersonalDataConsent);
			}

			if (customer.ConsentDateFrom.HasValue)
			{
				record.SetDateTime(ColumnIndices.ConsentDateFrom, customer.ConsentDateFrom.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ConsentDateFrom);
			}

			if (customer.ConsentDateTo.HasValue)
			{
				record.SetDateTime(ColumnIndices.ConsentDateTo, customer.ConsentDateTo.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ConsentDateTo);
			}

			if (customer.ProcessingDateFrom.HasValue)
			{
				record.SetDateTime(ColumnIndices.ProcessingDateFrom, customer.ProcessingDateFrom.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ProcessingDateFrom);
			}

			if (customer.ProcessingDateTo.HasValue)
			{
				record.SetDateTime(ColumnIndices.ProcessingDateTo, customer.ProcessingDateTo.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ProcessingDateTo);
			}

			record.SetInt32(ColumnIndices.PersonalDataStatus, (int)customer.PersonalDataStatus);

			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// Applies customer to the row the result set is on, but only when the customer's revision
		/// compares above the row's. On success it returns true, and localRevision, shared by
		/// reference with the caller, has been incremented and stamped on both the customer and the
		/// row. When it returns false, nothing is written and the counter is unchanged.
		/// </summary>
		public static Boolean TryUpdate(Customer customer, SqlCeResultSet record, ref Int32 localRevision)
		{
			if (customer == null)
			{
				throw new ArgumentNullException(nameof(customer));
			}
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}

			// Loads the row the caller positioned the result set on. The result of Read is not
			// checked, so the caller must have placed it on this customer's row.
			record.Read();
			Int64 serverVersionTimestamp = record.GetInt64(ColumnIndices.Timestamp);
			Guid serverVersionTimestampId = record.GetGuid(ColumnIndices.TimestampId);
			// The stored revision is rebuilt from the row's Timestamp and TimestampId so it can be
			// compared with customer.CommonRevision.
			var currentServerRevision = new CommonEntityRevision(serverVersionTimestamp, serverVersionTimestampId);
			// Only a result above zero lets the write go ahead. A result of zero or less returns
			// false before any column or the counter is touched.
			if (customer.CommonRevision.CompareTo(currentServerRevision) <= 0)
			{
				return false;
			}

			// Pre-increment: with localRevision at 41, the customer gets 42 and the caller's
			// variable ends at 42, so successive successful updates get increasing local
			// revisions. The customer and the counter change before UpdateChecked runs, so if that
			// call throws, both already carry the new value.
			customer.UpdateLocalRevision(++localRevision);
			record.SetInt32(ColumnIndices.LocalRevision, customer.LocalRevision);
			// Timestamp and TimestampId are copied from customer, so the next TryUpdate on this
			// row compares against this revision.
			record.SetInt64(ColumnIndices.Timestamp, customer.Timestamp);
			record.SetGuid(ColumnIndices.TimestampId, customer.TimestampId);
			// From here the columns are set as in Insert, except Id, which the row keeps
			// unchanged.
			record.SetBoolean(ColumnIndices.IsDeleted, customer.IsDeleted);
			record.SetBoolean(ColumnIndices.IsKnownToRms, customer.IsKnownToRms);

			record.SetString(ColumnIndices.Name, customer.Name);
			if (customer.Surname != null)
			{
				record.SetString(ColumnIndices.Surname, customer.Surname);
			}
			else
			{
				record.SetDefault(ColumnIndices.Surname);
			}

			if (customer.Nick != null)
			{
				record.SetString(ColumnIndices.Nick, customer.Nick);
			}
			else
			{
				record.SetDefault(ColumnIndices.Nick);
			}

			if (customer.Comment != null)
			{
				record.SetString(ColumnIndices.Comment, customer.Comment);
			}
			else
			{
				record.SetDefault(ColumnIndices.Comment);
			}

			if (customer.CardNumber != null)
			{
				record.SetString(ColumnIndices.CardNumber, customer.CardNumber);
			}
			else
			{
				record.SetDefault(ColumnIndices.CardNumber);
			}
			if (customer.LinkedCounteragent != null)
			{
				record.SetGuid(ColumnIndices.LinkedCounteragent, customer.LinkedCounteragent.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.LinkedCounteragent);
			}

			record.SetGuid(ColumnIndices.BraratroBizId, customer.BraratroBizId);
			record.SetBoolean(ColumnIndices.InBlackList, customer.InBlackList);
			if (customer.BlackListReason != null)
			{
				record.SetString(ColumnIndices.BlackListReason, customer.BlackListReason);
			}
			else
			{
				record.SetDefault(ColumnIndices.BlackListReason);
			}

			if (customer.DateCreated != null)
			{
				record.SetDateTime(ColumnIndices.DateCreated, customer.DateCreated.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.DateCreated);
			}

			if (customer.MarketingSource != null)
			{
				record.SetGuid(ColumnIndices.MarketingSource, customer.MarketingSource.Id);
			}
			else
			{
				record.SetDefault(ColumnIndices.MarketingSource);
			}

			if (customer.LastOrderDate != null)
			{
				record.SetDateTime(ColumnIndices.LastOrderDate, customer.LastOrderDate.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.LastOrderDate);
			}

			if (customer.BirthDate != null)
			{
				record.SetDateTime(ColumnIndices.BirthDate, customer.BirthDate.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.BirthDate);
			}

		    record.SetInt32(ColumnIndices.Gender, (Int32)customer.Gender);
		    record.SetBoolean(ColumnIndices.ReceivesOrderStatusNotifications, customer.ReceivesOrderStatusNotifications);
		    record.SetBoolean(ColumnIndices.ReceivesLoyaltySystemNotifications, customer.ReceivesLoyaltySystemNotifications);
		    record.SetBoolean(ColumnIndices.ReceivesPromotionalNotifications, customer.ReceivesPromotionalNotifications);

			if (customer.PersonalDataConsent.HasValue)
			{
				record.SetBoolean(ColumnIndices.PersonalDataConsent, customer.PersonalDataConsent.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.PersonalDataConsent);
			}

			if (customer.ConsentDateFrom.HasValue)
			{
				record.SetDateTime(ColumnIndices.ConsentDateFrom, customer.ConsentDateFrom.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ConsentDateFrom);
			}

			if (customer.ConsentDateTo.HasValue)
			{
				record.SetDateTime(ColumnIndices.ConsentDateTo, customer.ConsentDateTo.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ConsentDateTo);
			}

			if (customer.ProcessingDateFrom.HasValue)
			{
				record.SetDateTime(ColumnIndices.ProcessingDateFrom, customer.ProcessingDateFrom.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ProcessingDateFrom);
			}

			if (customer.ProcessingDateTo.HasValue)
			{
				record.SetDateTime(ColumnIndices.ProcessingDateTo, customer.ProcessingDateTo.Value);
			}
			else
			{
				record.SetDefault(ColumnIndices.ProcessingDateTo);
			}

			record.SetInt32(ColumnIndices.PersonalDataStatus, (int)customer.PersonalDataStatus);

			// UpdateChecked writes the changed row back, and true is returned only after it
			// completes.
			record.UpdateChecked();
			return true;
		}
	}
}
