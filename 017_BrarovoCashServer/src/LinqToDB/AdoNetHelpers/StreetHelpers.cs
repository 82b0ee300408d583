/*
 * Maps rows of the Streets table to Street entities and back, using hand-written ADO.NET SQL
 * instead of the LINQ layer. Reads share one static cache of column ordinals, which
 * EnsureColumnIndices fills before the first row is read and Read then uses. Insert and TryUpdate
 * write a Street through a caller-supplied DbCommand. They reuse that command's parameters when it
 * already holds the same statement, so a loop can send many rows through one command. TryUpdate
 * writes only when the street's revision is strictly newer than the one the caller passes in, and
 * it advances the caller's local revision counter by one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class StreetHelpers
	{
		/// <summary>
		/// Insert compares the command's text with this exact string to decide whether the existing
		/// parameters can be reused; the parameter names here must match the ones Insert adds.
		/// </summary>
		internal static readonly string InsertCommandText =
			"INSERT INTO [Streets] ([Id], [LocalRevision], [Timestamp], [TimestampId], [Name], [IsDeleted], [IsKnownToRms], [CityId], [ExternalId]) VALUES (@Id, @LocalRevision, @Timestamp, @TimestampId, @Name, @IsDeleted, @IsKnownToRms, @CityId, @ExternalId)";

		/// <summary>
		/// TryUpdate compares CommandText with this string in the same way that Insert uses
		/// InsertCommandText; the row is matched on Id.
		/// </summary>
		internal static readonly string TryUpdateCommandText =
			"UPDATE [Streets] SET [Id]=@Id, [LocalRevision]=@LocalRevision, [Timestamp]=@Timestamp, [TimestampId]=@TimestampId, [Name]=@Name, [IsDeleted]=@IsDeleted, [IsKnownToRms]=@IsKnownToRms, [CityId]=@CityId, [ExternalId]=@ExternalId WHERE [Id]=@Id";

		internal const string TableName = "Streets";
		internal const string PkIndexName = "PK_Streets";

		/// <summary>
		/// Process-wide cache of ordinals, taken from the first record passed to
		/// EnsureColumnIndices and never refreshed, so every later result set must have the same
		/// column order as that first SELECT *.
		/// </summary>
		private static StreetHelpers.ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Throws if Read runs before any call to EnsureColumnIndices.
		/// </summary>
		private static StreetHelpers.ColumnIndicesContainer ColumnIndices =>
			StreetHelpers.columnIndices ??
			throw new InvalidOperationException("Column indices for Street haven't been initialized yet.");

		/// <summary>
		/// Only the first call does anything; a later call with a record of a different column
		/// layout keeps the old ordinals.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (StreetHelpers.columnIndices != null)
			{
				return;
			}
			StreetHelpers.columnIndices = new StreetHelpers.ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Builds a Street from the reader's current row using the cached ordinals. Name, CityId
		/// and ExternalId turn DB NULL into null. A non-null CityId Guid is turned into an ICity by
		/// the shared mapping schema, which is given the caller's deserialization context.
		/// </summary>
		internal static Street Read(IDataRecord record, IDeserializationContext deserializationContext)
		{
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException(nameof(deserializationContext));
			}
			return new Street(record.GetGuid(StreetHelpers.ColumnIndices.Id), record.GetInt32(StreetHelpers.ColumnIndices.LocalRevision), record.GetBoolean(StreetHelpers.ColumnIndices.IsDeleted), record.GetBoolean(StreetHelpers.ColumnIndices.IsKnownToRms), record.GetInt64(StreetHelpers.ColumnIndices.Timestamp), record.GetGuid(StreetHelpers.ColumnIndices.TimestampId), record.IsDBNull(StreetHelpers.ColumnIndices.Name) ? null : record.GetString(StreetHelpers.ColumnIndices.Name), record.IsDBNull(StreetHelpers.ColumnIndices.City) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICity>(record.GetGuid(StreetHelpers.ColumnIndices.City), deserializationContext), record.IsDBNull(StreetHelpers.ColumnIndices.ExternalId) ? null : record.GetString(StreetHelpers.ColumnIndices.ExternalId));
		}

		/// <summary>
		/// Owns the command it creates and disposes it in finally, after the inner overload has
		/// already built the full list.
		/// </summary>
		internal static IReadOnlyList<Street> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException(nameof(deserializationContext));
			}
			IDbCommand command = connection.CreateCommand();
			try
			{
				return StreetHelpers.ReadAll(command, deserializationContext);
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}
			}
		}

		internal static IReadOnlyList<Street> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException(nameof(deserializationContext));
			}
			// Detaches the command from any transaction it carried and replaces its text, so a
			// command reused from other work runs this plain select.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [Streets]";
			List<Street> list = new List<Street>();
			IDataReader dataReader = command.ExecuteReader();
			try
			{
				IDataRecord record = dataReader;
				// The ordinals come from the reader's schema before the first Read, so the cache
				// is filled even when the table is empty and the result is an empty list.
				StreetHelpers.EnsureColumnIndices(record);
				while (dataReader.Read())
				{
					list.Add(StreetHelpers.Read(dataReader, deserializationContext));
				}
				return list;
			}
			finally
			{
				if (dataReader != null)
				{
					dataReader.Dispose();
				}
			}
		}

		/// <summary>
		/// Writes one row and returns the result of ExecuteNonQueryChecked. Null Name, City and
		/// ExternalId are sent as DBNull.
		/// </summary>
		internal static int Insert(Street street, DbCommand command)
		{
			if (street == null)
			{
				throw new ArgumentNullException(nameof(street));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			// Fast path for repeated inserts with one command: the text and the named parameters
			// are already in place, so only their values are replaced.
			if (command.CommandText == StreetHelpers.InsertCommandText && command.Parameters.Count > 0)
			{
				command.Parameters["Id"].Value = street.Id;
				command.Parameters["LocalRevision"].Value = street.LocalRevision;
				command.Parameters["Timestamp"].Value = street.Timestamp;
				command.Parameters["TimestampId"].Value = street.TimestampId;
				DbParameter parameter = command.Parameters["Name"];
				object obj = street.Name;
				if (obj == null)
				{
					obj = DBNull.Value;
				}
				parameter.Value = obj;
				command.Parameters["IsDeleted"].Value = street.IsDeleted;
				command.Parameters["IsKnownToRms"].Value = street.IsKnownToRms;
				// A null City is stored as NULL; otherwise the City's Id is stored in CityId.
				command.Parameters["CityId"].Value = street.City?.Id ?? (object) DBNull.Value;
				DbParameter parameter2 = command.Parameters["ExternalId"];
				object obj2 = street.ExternalId;
				if (obj2 == null)
				{
					obj2 = DBNull.Value;
				}
				parameter2.Value = obj2;
			}
			else
			{
				// Parameters left from another statement are cleared together with the text
				// change; if the text already matches but the collection is empty, the parameters
				// are just added.
				if (command.CommandText != StreetHelpers.InsertCommandText)
				{
					command.CommandText = StreetHelpers.InsertCommandText;
					command.Parameters.Clear();
				}
				command.AddParameter("Id", street.Id);
				command.AddParameter("LocalRevision", street.LocalRevision);
				command.AddParameter("Timestamp", street.Timestamp);
				command.AddParameter("TimestampId", street.TimestampId);
				DbCommand dbCommand = command;
				string name = "Name";
				object obj3 = street.Name;
				if (obj3 == null)
				{
					obj3 = DBNull.Value;
				}
				dbCommand.AddParameter(name, obj3);
				command.AddParameter("IsDeleted", street.IsDeleted);
				command.AddParameter("IsKnownToRms", street.IsKnownToRms);
				command.AddParameter("CityId", street.City?.Id ?? (object) DBNull.Value);
				DbCommand dbCommand2 = command;
				string name2 = "ExternalId";
				object obj4 = street.ExternalId;
				if (obj4 == null)
				{
					obj4 = DBNull.Value;
				}
				dbCommand2.AddParameter(name2, obj4);
			}
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Returns false and touches nothing when the street is not newer than the given revision;
		/// otherwise it bumps localRevision, runs the update and returns true.
		/// </summary>
		internal static bool TryUpdate(
			Street street,
			DbCommand command,
			long timestamp,
			Guid timestampId,
			ref int localRevision)
		{
			if (street == null)
			{
				throw new ArgumentNullException(nameof(street));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			// CompareTo <= 0 means the street's revision is equal to or older than (timestamp,
			// timestampId), so only a strictly newer street is written.
			if (street.CommonRevision.CompareTo(new CommonEntityRevision(timestamp, timestampId)) <= 0)
			{
				return false;
			}
			Street entity = street;
			int num1;
			// The caller's counter goes up by one and the entity takes the new value before the
			// parameters read LocalRevision; for example, 41 becomes 42 in both places. Both
			// change before the command runs, so they stay advanced even if the command throws.
			localRevision = (num1 = localRevision + 1);
			int local = num1;
			entity.UpdateLocalRevision(local);
			// Same reuse scheme as in Insert, keyed on TryUpdateCommandText.
			if (command.CommandText == StreetHelpers.TryUpdateCommandText && command.Parameters.Count > 0)
			{
				command.Parameters["Id"].Value = street.Id;
				command.Parameters["LocalRevision"].Value = street.LocalRevision;
				command.Parameters["Timestamp"].Value = street.Timestamp;
				command.Parameters["TimestampId"].Value = street.TimestampId;
				DbParameter parameter = command.Parameters["Name"];
				object obj = street.Name;
				if (obj == null)
				{
					obj = DBNull.Value;
				}
				parameter.Value = obj;
				command.Parameters["IsDeleted"].Value = street.IsDeleted;
				command.Parameters["IsKnownToRms"].Value = street.IsKnownToRms;
				command.Parameters["CityId"].Value = street.City?.Id ?? (object) DBNull.Value;
				DbParameter parameter2 = command.Parameters["ExternalId"];
				object obj2 = street.ExternalId;
				if (obj2 == null)
				{
					obj2 = DBNull.Value;
				}
				parameter2.Value = obj2;
			}
			else
			{
				if (command.CommandText != StreetHelpers.TryUpdateCommandText)
				{
					command.CommandText = StreetHelpers.TryUpdateCommandText;
					command.Parameters.Clear();
				}
				command.AddParameter("Id", street.Id);
				command.AddParameter("LocalRevision", street.LocalRevision);
				command.AddParameter("Timestamp", street.Timestamp);
				command.AddParameter("TimestampId", street.TimestampId);
				DbCommand dbCommand = command;
				string name = "Name";
				object obj3 = street.Name;
				if (obj3 == null)
				{
					obj3 = DBNull.Value;
				}
				dbCommand.AddParameter(name, obj3);
				command.AddParameter("IsDeleted", street.IsDeleted);
				command.AddParameter("IsKnownToRms", street.IsKnownToRms);
				command.AddParameter("CityId", street.City?.Id ?? (object) DBNull.Value);
				DbCommand dbCommand2 = command;
				string name2 = "ExternalId";
				object obj4 = street.ExternalId;
				if (obj4 == null)
				{
					obj4 = DBNull.Value;
				}
				dbCommand2.AddParameter(name2, obj4);
			}
			// The command's result is not checked here; true means only that the revision check
			// passed and the update was run.
			command.ExecuteNonQueryChecked();
			return true;
		}

		/// <summary>
		/// Holds the column ordinals, resolved by name once from the record it is given.
		/// </summary>
		internal sealed class ColumnIndicesContainer
		{
			internal readonly int Id;
			internal readonly int LocalRevision;
			internal readonly int Timestamp;
			internal readonly int TimestampId;
			internal readonly int Name;
			internal readonly int IsDeleted;
			internal readonly int IsKnownToRms;
			internal readonly int City;
			internal readonly int ExternalId;

			public ColumnIndicesContainer(IDataRecord record)
			{
				this.Id = record.GetOrdinal(nameof(Id));
				this.LocalRevision = record.GetOrdinal(nameof(LocalRevision));
				this.Timestamp = record.GetOrdinal(nameof(Timestamp));
				this.TimestampId = record.GetOrdinal(nameof(TimestampId));
				this.Name = record.GetOrdinal(nameof(Name));
				this.IsDeleted = record.GetOrdinal(nameof(IsDeleted));
				this.IsKnownToRms = record.GetOrdinal(nameof(IsKnownToRms));
				// The City ordinal is looked up under the column name CityId, not under the
				// field's own name.
				this.City = record.GetOrdinal("CityId");
				this.ExternalId = record.GetOrdinal(nameof(ExternalId));
			}
		}
	}
}
