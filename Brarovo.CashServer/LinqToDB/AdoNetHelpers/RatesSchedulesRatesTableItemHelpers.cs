/*
 * Maps rows of the RatesSchedulesRates table to RatesSchedulesRatesTableItem objects and writes
 * them back through plain ADO.NET commands. ReadAll runs SELECT * through a reader, caches the
 * column ordinals from that reader in a static container, and then calls Read once per row, which
 * looks columns up by those cached ordinals. Insert and Update fill a command supplied by the
 * caller with named parameters, convert the TimeSpan interval bounds through
 * CashServerMappingSchema, and return whatever ExecuteNonQueryChecked returns. Read throws
 * InvalidOperationException unless EnsureColumnIndices has already run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class RatesSchedulesRatesTableItemHelpers
	{
		public const string TableName = "RatesSchedulesRates";

		public const string PkIndexName = "PK_RatesSchedulesRates";

		/// <summary>
		/// Filled once from the first reader and never refreshed afterwards, so the same ordinals
		/// serve every later read for the lifetime of the process.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException($"Column indices for {nameof(RatesSchedulesRatesTableItem)} haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call builds the container; every later call returns at once, whatever
		/// record it is given.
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
		/// Reads the reader's current row. IntervalDay is stored as an int and cast to DayOfWeek,
		/// so a stored 1 becomes Monday and a stored 0 becomes Sunday.
		/// </summary>
		public static RatesSchedulesRatesTableItem Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}
			return new RatesSchedulesRatesTableItem()
			{
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				RateServiceProductId = record.GetGuid(ColumnIndices.RateServiceProductId),
				IntervalDay = (DayOfWeek)record.GetInt32(ColumnIndices.IntervalDay),
				IntervalBegin = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.IntervalBegin), typeof(TimeSpan)),
				IntervalEnd = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.IntervalEnd), typeof(TimeSpan)),
			};
		}

		public static IReadOnlyList<RatesSchedulesRatesTableItem> ReadAll(IDbConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			// The command is created here and disposed once ReadAll(command) has built the
			// complete list.
			using (IDbCommand command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<RatesSchedulesRatesTableItem> ReadAll(IDbCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			// Setting Transaction to null makes the select run outside any transaction a reused
			// command was carrying.
			command.Transaction = null;
			command.CommandText = $@"SELECT * FROM [RatesSchedulesRates]";
			// An empty table yields an empty list, not null.
			List<RatesSchedulesRatesTableItem> result = new List<RatesSchedulesRatesTableItem>();
			using (IDataReader reader = command.ExecuteReader())
			{
				// Ordinals are taken from the reader before the first row is read, so Read can use
				// them for every row.
				EnsureColumnIndices(reader);
				while (reader.Read())
				{
					result.Add(Read(reader));
				}
			}
			return result;
		}

		/// <summary>
		/// The productId argument, not the item's own ProductId, is written as the key, which ties
		/// the new row to the product the caller chooses.
		/// </summary>
		public static int Insert(RatesSchedulesRatesTableItem ratesSchedulesRatesTableItem, Guid productId, IDbCommand command)
		{
			if (ratesSchedulesRatesTableItem == null)
			{
				throw new ArgumentNullException(nameof(ratesSchedulesRatesTableItem));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText = $@"INSERT INTO [RatesSchedulesRates] ([ProductId], [RateServiceProductId], [IntervalDay], [IntervalBegin], [IntervalEnd]) VALUES (@ProductId, @RateServiceProductId, @IntervalDay, @IntervalBegin, @IntervalEnd)";
			// The parameters are cleared so that a command reused from an earlier Insert or Update
			// does not carry duplicate parameter names.
			command.Parameters.Clear();
			command.AddParameter("ProductId", productId);
			command.AddParameter("RateServiceProductId", ratesSchedulesRatesTableItem.RateServiceProductId);
			command.AddParameter("IntervalDay", (int)ratesSchedulesRatesTableItem.IntervalDay);
			command.AddParameter("IntervalBegin", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalBegin, typeof(TimeSpan)));
			command.AddParameter("IntervalEnd", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalEnd, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		public static int Update(RatesSchedulesRatesTableItem ratesSchedulesRatesTableItem, IDbCommand command)
		{
			if (ratesSchedulesRatesTableItem == null)
			{
				throw new ArgumentNullException(nameof(ratesSchedulesRatesTableItem));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			// The WHERE clause matches ProductId, RateServiceProductId, IntervalDay and
			// IntervalBegin, and SET writes the same values back to three of those columns, so in
			// effect only IntervalEnd of the matched rows changes.
			command.CommandText = $@"UPDATE [RatesSchedulesRates] SET [RateServiceProductId]=@RateServiceProductId, [IntervalDay]=@IntervalDay, [IntervalBegin]=@IntervalBegin, [IntervalEnd]=@IntervalEnd WHERE [ProductId]=@ProductId AND [RateServiceProductId]=@RateServiceProductId AND [IntervalDay]=@IntervalDay AND [IntervalBegin]=@IntervalBegin";
			command.Parameters.Clear();
			command.AddParameter("ProductId", ratesSchedulesRatesTableItem.ProductId);
			command.AddParameter("RateServiceProductId", ratesSchedulesRatesTableItem.RateServiceProductId);
			command.AddParameter("IntervalDay", (int)ratesSchedulesRatesTableItem.IntervalDay);
			command.AddParameter("IntervalBegin", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalBegin, typeof(TimeSpan)));
			command.AddParameter("IntervalEnd", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalEnd, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Holds one ordinal per column, resolved by name with GetOrdinal, so Read does not depend
		/// on the column order that SELECT * returns.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int ProductId;

			public readonly int RateServiceProductId;

			public readonly int IntervalDay;

			public readonly int IntervalBegin;

			public readonly int IntervalEnd;

			public ColumnIndicesContainer(IDataRecord record)
			{
				this.ProductId = record.GetOrdinal("ProductId");
				this.RateServiceProductId = record.GetOrdinal("RateServiceProductId");
				this.IntervalDay = record.GetOrdinal("IntervalDay");
				this.IntervalBegin = record.GetOrdinal("IntervalBegin");
				this.IntervalEnd = record.GetOrdinal("IntervalEnd");
			}
		}
	}
}
