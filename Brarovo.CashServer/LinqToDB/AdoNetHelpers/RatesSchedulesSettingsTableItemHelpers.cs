/*
 * Maps rows of the RatesSchedulesSettings table to RatesSchedulesSettingsTableItem objects and
 * writes them back through plain ADO.NET commands. ReadAll runs SELECT * through a reader, caches
 * the column ordinals in a static container on first use, and then builds one item per row with
 * Read. Insert and Update fill a command supplied by the caller with named parameters, converting
 * the durations through CashServerMappingSchema; Update finds its row by ProductId alone. Read
 * throws InvalidOperationException unless EnsureColumnIndices has already run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class RatesSchedulesSettingsTableItemHelpers
	{
		public const string TableName = "RatesSchedulesSettings";

		public const string PkIndexName = "PK_RatesSchedulesSettings";

		/// <summary>
		/// Set once from the first reader and kept for the lifetime of the process; later readers
		/// never replace it.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException($"Column indices for {nameof(RatesSchedulesSettingsTableItem)} haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call builds the container; every later call returns at once.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
			{
				return;
			}
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// MinimumDuration is the only nullable column here: a DBNull value becomes null, and any
		/// other value is converted to TimeSpan?. DurationStep is converted without a null check.
		/// </summary>
		public static RatesSchedulesSettingsTableItem Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}
			return new RatesSchedulesSettingsTableItem()
			{
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				IsRelative = record.GetBoolean(ColumnIndices.IsRelative),
				MinimumDuration = record.IsDBNull(ColumnIndices.MinimumDuration) ? null : (TimeSpan? )CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.MinimumDuration), typeof(TimeSpan? )),
				DurationStep = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.DurationStep), typeof(TimeSpan)),
			};
		}

		public static IReadOnlyList<RatesSchedulesSettingsTableItem> ReadAll(IDbConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			// The command is created here and disposed after ReadAll(command) has built its list.
			using (IDbCommand command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<RatesSchedulesSettingsTableItem> ReadAll(IDbCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			// Setting Transaction to null runs the select outside any transaction a reused command
			// was carrying.
			command.Transaction = null;
			command.CommandText = $@"SELECT * FROM [RatesSchedulesSettings]";
			// A table with no rows yields an empty list, not null.
			List<RatesSchedulesSettingsTableItem> result = new List<RatesSchedulesSettingsTableItem>();
			using (IDataReader reader = command.ExecuteReader())
			{
				// Ordinals are resolved before the first Read, so Read can use them for every row.
				EnsureColumnIndices(reader);
				while (reader.Read())
				{
					result.Add(Read(reader));
				}
			}
			return result;
		}

		/// <summary>
		/// The key comes from the productId argument, and the item's own ProductId is ignored, so
		/// the caller decides which product the settings row belongs to.
		/// </summary>
		public static int Insert(RatesSchedulesSettingsTableItem ratesSchedulesSettingsTableItem, Guid productId, IDbCommand command)
		{
			if (ratesSchedulesSettingsTableItem == null)
			{
				throw new ArgumentNullException(nameof(ratesSchedulesSettingsTableItem));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText = $@"INSERT INTO [RatesSchedulesSettings] ([ProductId], [IsRelative], [MinimumDuration], [DurationStep]) VALUES (@ProductId, @IsRelative, @MinimumDuration, @DurationStep)";
			// The parameters are cleared so a reused command does not carry parameters from an
			// earlier call.
			command.Parameters.Clear();
			command.AddParameter("ProductId", productId);
			command.AddParameter("IsRelative", ratesSchedulesSettingsTableItem.IsRelative);
			// A null MinimumDuration is passed to ConvertParameterValue as TimeSpan?, so the
			// mapping schema decides how it is stored.
			command.AddParameter("MinimumDuration", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesSettingsTableItem.MinimumDuration, typeof(TimeSpan? )));
			command.AddParameter("DurationStep", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesSettingsTableItem.DurationStep, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		public static int Update(RatesSchedulesSettingsTableItem ratesSchedulesSettingsTableItem, IDbCommand command)
		{
			if (ratesSchedulesSettingsTableItem == null)
			{
				throw new ArgumentNullException(nameof(ratesSchedulesSettingsTableItem));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			// Because the row is matched by ProductId alone, every other column of that row is
			// overwritten with the item's values.
			command.CommandText = $@"UPDATE [RatesSchedulesSettings] SET [IsRelative]=@IsRelative, [MinimumDuration]=@MinimumDuration, [DurationStep]=@DurationStep WHERE [ProductId]=@ProductId";
			command.Parameters.Clear();
			command.AddParameter("ProductId", ratesSchedulesSettingsTableItem.ProductId);
			command.AddParameter("IsRelative", ratesSchedulesSettingsTableItem.IsRelative);
			command.AddParameter("MinimumDuration", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesSettingsTableItem.MinimumDuration, typeof(TimeSpan? )));
			command.AddParameter("DurationStep", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesSettingsTableItem.DurationStep, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Resolves each column's ordinal by name with GetOrdinal, so Read is independent of the
		/// column order returned by SELECT *.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int ProductId;

			public readonly int IsRelative;

			public readonly int MinimumDuration;

			public readonly int DurationStep;

			public ColumnIndicesContainer(IDataRecord record)
			{
				this.ProductId = record.GetOrdinal("ProductId");
				this.IsRelative = record.GetOrdinal("IsRelative");
				this.MinimumDuration = record.GetOrdinal("MinimumDuration");
				this.DurationStep = record.GetOrdinal("DurationStep");
			}
		}
	}
}
