/*
 * Maps rows of the Streets table in a SQL Server Compact database to Street entities and back,
 * using table-direct result sets rather than SQL text. Column ordinals are looked up once from the
 * first result set passed to EnsureColumnIndices and then cached in a static field that Read,
 * Insert and TryUpdate all index through. ReadAll is the only member here that fills that cache,
 * so Insert and TryUpdate need it to have run first. TryUpdate overwrites a stored row only when
 * the incoming entity carries a newer common revision.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	internal static class StreetHelpers
	{
		public const string TableName = "Streets";
		public const string PkIndexName = "PK_Streets";

		/// <summary>
		/// Shared by every caller for the life of the process; once set it is never replaced, so
		/// the ordinals of the first result set seen are reused for all later ones.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				// Guards against reading or writing before any result set has been opened through
				// a path that calls EnsureColumnIndices.
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for Street haven't been initialized yet.");
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call builds the container; later calls return at once, even if given a
		/// different result set.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
				return;

			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		/// <summary>
		/// The record must already be positioned on a row; this method does not move it.
		/// </summary>
		public static Street Read(IDataRecord record, IDeserializationContext deserializationContext)
		{
			if (record == null)
				throw new ArgumentNullException(nameof(record));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));

			Guid id = record.GetGuid(ColumnIndices.Id);
			var localRevision = record.GetInt32(ColumnIndices.LocalRevision);
			var timestamp = record.GetInt64(ColumnIndices.Timestamp);
			var timestampId = record.GetGuid(ColumnIndices.TimestampId);
			var name = record.GetString(ColumnIndices.Name);
			// CityId is stored as a bare Guid and turned into an ICity through the mapping schema
			// with the caller's context, while a database null in ExternalId becomes a null
			// string.
			return new Street(id, localRevision,
				record.GetBoolean(ColumnIndices.IsDeleted),
				record.GetBoolean(ColumnIndices.IsKnownToRms),
				timestamp, timestampId,
				name,
				CashServerMappingSchema.Instance.ConvertChangeType<Services.Data.ICity>(record.GetGuid(ColumnIndices.City), deserializationContext),
				record.IsDBNull(ColumnIndices.ExternalId) ? null : record.GetString(ColumnIndices.ExternalId)
			);
		}

		public static IReadOnlyList<Street> ReadAll(SqlCeConnection connection, IDeserializationContext deserializationContext)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));

			// The command is created and disposed here, so the returned list holds fully built
			// entities and no open reader.
			using (var command = connection.CreateCommand())
				return ReadAll(command, deserializationContext);
		}

		public static IReadOnlyList<Street> ReadAll(SqlCeCommand command, IDeserializationContext deserializationContext)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));

			// Any settings already on the command are overwritten: it is detached from a
			// transaction and made to open the whole table by name.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var result = new List<Street>();

			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				// Must run before the loop, because Read indexes columns through the cached
				// ordinals.
				EnsureColumnIndices(resultSet);
				while (resultSet.Read())
				{
					result.Add(Read(resultSet, deserializationContext));
				}
			}
			return result;
		}

		public static void Insert(Street street, SqlCeResultSet resultSet)
		{
			if (street == null)
				throw new ArgumentNullException(nameof(street));
			if (resultSet == null)
				throw new ArgumentNullException(nameof(resultSet));

			// The new record comes from the caller's result set, which should be updatable.
			var record = resultSet.CreateRecord();
			record.SetGuid(ColumnIndices.Id, street.Id);
			record.SetInt32(ColumnIndices.LocalRevision, street.LocalRevision);
			record.SetInt64(ColumnIndices.Timestamp, street.Timestamp);
			record.SetGuid(ColumnIndices.TimestampId, street.TimestampId);
			record.SetString(ColumnIndices.Name, street.Name);
			record.SetBoolean(ColumnIndices.IsDeleted, street.IsDeleted);
			record.SetBoolean(ColumnIndices.IsKnownToRms, street.IsKnownToRms);
			record.SetGuid(ColumnIndices.City, street.City.Id);
			// A null ExternalId is written as the column default instead of a string.
			if (street.ExternalId != null)
				record.SetString(ColumnIndices.ExternalId, street.ExternalId);
			else
				record.SetDefault(ColumnIndices.ExternalId);

			// The record is added to the table only here, after every column has been set.
			resultSet.InsertChecked(record);
		}

		/// <param name="street">Сущность, которую нужно обновить.</param>
		/// <param name="localRevision">Требуемый LocalRevision. Не устанавливается, если сущность не была обновлена.</param>
		/// <returns>True, если было произведено обновление; False, если никаких изменений не было произведено.</returns>
		public static bool TryUpdate(Street street, SqlCeResultSet record, ref int localRevision)
		{
			if (street == null)
				throw new ArgumentNullException(nameof(street));
			if (record == null)
				throw new ArgumentNullException(nameof(record));

			// Loads the row the caller already moved to, for example with a Seek, so its stored
			// revision can be read.
			record.Read();
			var timestamp = record.GetInt64(ColumnIndices.Timestamp);
			var timestampId = record.GetGuid(ColumnIndices.TimestampId);
			// Revisions are compared as (timestamp, timestampId) pairs; an equal or older incoming
			// revision leaves both the row and the ref counter untouched.
			if (street.CommonRevision.CompareTo(new Services.Data.CommonEntityRevision(timestamp, timestampId)) <= 0)
			{
				// Если локальная версия более новая - обновлять ее не нужно
				return false;
			}

			// The counter is advanced first and the new value given to the entity; for example a
			// caller passing 7 gets 8 back and the row is stored with LocalRevision 8.
			street.UpdateLocalRevision(localRevision = localRevision + 1);

			record.SetInt32(ColumnIndices.LocalRevision, street.LocalRevision);
			record.SetInt64(ColumnIndices.Timestamp, street.Timestamp);
			record.SetGuid(ColumnIndices.TimestampId, street.TimestampId);
			record.SetString(ColumnIndices.Name, street.Name);
			record.SetBoolean(ColumnIndices.IsDeleted, street.IsDeleted);
			record.SetBoolean(ColumnIndices.IsKnownToRms, street.IsKnownToRms);
			record.SetGuid(ColumnIndices.City, street.City.Id);
			if (street.ExternalId != null)
				record.SetString(ColumnIndices.ExternalId, street.ExternalId);
			else
				record.SetDefault(ColumnIndices.ExternalId);

			// Writes every changed column of the current row back in one step.
			record.UpdateChecked();

			return true;
		}

		/// <summary>
		/// Holds one ordinal per Street column, resolved by name so the column order of the table
		/// does not matter.
		/// </summary>
		internal class ColumnIndicesContainer
		{	
			public readonly int Id;
			public readonly int LocalRevision;
			public readonly int Timestamp;
			public readonly int TimestampId;
			public readonly int Name;
			public readonly int IsDeleted;
			public readonly int IsKnownToRms;
			public readonly int City;
			public readonly int ExternalId;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				Id = resultSet.GetOrdinal("Id");
				LocalRevision = resultSet.GetOrdinal("LocalRevision");
				Timestamp = resultSet.GetOrdinal("Timestamp");
				TimestampId = resultSet.GetOrdinal("TimestampId");
				Name = resultSet.GetOrdinal("Name");
				IsDeleted = resultSet.GetOrdinal("IsDeleted");
				IsKnownToRms = resultSet.GetOrdinal("IsKnownToRms");
				// The database column is CityId while the field is City.
				City = resultSet.GetOrdinal("CityId");
				ExternalId = resultSet.GetOrdinal("ExternalId");
			}
		}
	}
}
