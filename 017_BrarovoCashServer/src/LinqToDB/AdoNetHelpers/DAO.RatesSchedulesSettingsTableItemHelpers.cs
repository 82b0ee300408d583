/*
 * Maps rows of the RatesSchedulesSettings table to RatesSchedulesSettingsTableItem objects and
 * back with ADO.NET commands, in the same shape as the schedule-rates helper. ReadAll issues a
 * SELECT, caches the column ordinals from the first reader in a static container, and Read builds
 * one item per row from them. Insert and Update take a command from the caller and replace its
 * text and parameters. Durations go through the shared mapping schema, and MinimumDuration may be
 * null.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	using Brarovo.CashServer.LinqToDB.DataAccessors;
	using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

	/// <summary>
	/// Содержит служебные методы для работы с данными таблицы <c>RatesSchedulesSettings</c> с помощью ADO.NET.
	/// </summary>
	internal static class RatesSchedulesSettingsTableItemHelpers
	{
		internal const string TableName = @"RatesSchedulesSettings";

		internal const string PkIndexName = @"PK_RatesSchedulesSettings";

		/// <summary>
		/// Filled by the first EnsureColumnIndices call and reused by every later Read, whichever
		/// reader it comes from.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		private static ColumnIndicesContainer ColumnIndices
		{
			// Throws InvalidOperationException when Read runs before any reader has set the
			// ordinals.
			get { return columnIndices ?? throw new InvalidOperationException(@"Column indices for RatesSchedulesSettingsTableItem haven't been initialized yet."); }
		}

		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if(columnIndices == null)
			{
				columnIndices = new ColumnIndicesContainer(record);
			}
		}

		internal static RatesSchedulesSettingsTableItem Read(IDataRecord record)
		{
			if(record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}

			// MinimumDuration is checked for DBNull first and becomes null without reaching the
			// converter. DurationStep is always converted to a non-nullable TimeSpan.
			var result = new RatesSchedulesSettingsTableItem
			{
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				IsRelative = record.GetBoolean(ColumnIndices.IsRelative),
				MinimumDuration = record.IsDBNull(ColumnIndices.MinimumDuration) ? (TimeSpan?) null : (TimeSpan?) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.MinimumDuration), typeof(TimeSpan?)),
				DurationStep = (TimeSpan) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.DurationStep), typeof(TimeSpan)),
			};
			return result;
		}

		internal static IReadOnlyList<RatesSchedulesSettingsTableItem> ReadAll(IDbConnection connection)
		{
			if(connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			// The command is disposed after the read, while the connection stays owned by the
			// caller.
			using(var c = connection.CreateCommand())
			{
				return ReadAll(c);
			}
		}

		internal static IReadOnlyList<RatesSchedulesSettingsTableItem> ReadAll(IDbCommand command)
		{
			if(command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// The read runs outside any transaction the command carried.
			command.Transaction = null;
			command.CommandText = @"SELECT * FROM [RatesSchedulesSettings]";
			var result = new List<RatesSchedulesSettingsTableItem>();
			using(var r = command.ExecuteReader())
			{
				// Ordinals are cached before any row is read, so an empty table still fills them
				// and yields an empty list.
				EnsureColumnIndices(r);
				while(r.Read())
				{
					result.Add(Read(r));
				}

				return result;
			}
		}

		/// <summary>
		/// The ProductId written is the productId argument; the item's own ProductId is not used.
		/// </summary>
		internal static int Insert(RatesSchedulesSettingsTableItem ratesSchedulesSettingsTableItem, Guid productId, IDbCommand command)
		{
			if(ratesSchedulesSettingsTableItem == null)
			{
				throw new ArgumentNullException(nameof(ratesSchedulesSettingsTableItem));
			}

			if(command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			command.CommandText = @"INSERT INTO [RatesSchedulesSettings] ([ProductId], [IsRelative], [MinimumDuration], [DurationStep]) VALUES (@ProductId, @IsRelative, @MinimumDuration, @DurationStep)";
			// Clearing first lets the same command serve repeated inserts without leftover
			// parameters.
			command.Parameters.Clear();
			command.AddParameter("ProductId", productId);
			command.AddParameter("IsRelative", ratesSchedulesSettingsTableItem.IsRelative);
			// Converted with TimeSpan? as the target type, matching the nullable handling of this
			// column in Read.
			command.AddParameter("MinimumDuration", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesSettingsTableItem.MinimumDuration, typeof(TimeSpan?)));
			command.AddParameter("DurationStep", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesSettingsTableItem.DurationStep, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		internal static int Update(RatesSchedulesSettingsTableItem ratesSchedulesSettingsTableItem, IDbCommand command)
		{
			if(ratesSchedulesSettingsTableItem == null)
			{
				throw new ArgumentNullException(nameof(ratesSchedulesSettingsTableItem));
			}

			if(command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// Keyed on ProductId alone, so this rewrites every other column of that product's row.
			// If no row has that ProductId, nothing is changed.
			command.CommandText = @"UPDATE [RatesSchedulesSettings] SET [IsRelative]=@IsRelative, [MinimumDuration]=@MinimumDuration, [DurationStep]=@DurationStep WHERE [ProductId]=@ProductId";
			command.Parameters.Clear();
			command.AddParameter("ProductId", ratesSchedulesSettingsTableItem.ProductId);
			command.AddParameter("IsRelative", ratesSchedulesSettingsTableItem.IsRelative);
			command.AddParameter("MinimumDuration", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesSettingsTableItem.MinimumDuration, typeof(TimeSpan?)));
			command.AddParameter("DurationStep", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesSettingsTableItem.DurationStep, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Maps each column name to its ordinal in the reader; GetOrdinal fails if a column is
		/// missing from the result.
		/// </summary>
		internal sealed class ColumnIndicesContainer
		{
			internal readonly int ProductId;
			internal readonly int IsRelative;
			internal readonly int MinimumDuration;
			internal readonly int DurationStep;

			public ColumnIndicesContainer(IDataRecord record)
			{
				ProductId = record.GetOrdinal("ProductId");
				IsRelative = record.GetOrdinal("IsRelative");
				MinimumDuration = record.GetOrdinal("MinimumDuration");
				DurationStep = record.GetOrdinal("DurationStep");
			}
		}
	}
}
