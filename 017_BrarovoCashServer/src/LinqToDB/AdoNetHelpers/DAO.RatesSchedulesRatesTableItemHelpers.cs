/*
 * Maps rows of the RatesSchedulesRates table to RatesSchedulesRatesTableItem objects and back,
 * using plain ADO.NET commands. ReadAll runs a SELECT and caches the column ordinals from the
 * first reader it sees in a static container. Read then uses those ordinals to turn each row into
 * an item. Insert and Update fill a caller-supplied command with parameters and execute it.
 * EnsureColumnIndices must have run before Read is called, and the shared mapping schema converts
 * the TimeSpan columns in both directions.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	using Brarovo.CashServer.LinqToDB.DataAccessors;
	using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

	/// <summary>
	/// Содержит служебные методы для работы с данными таблицы <c>RatesSchedulesRates</c> с помощью ADO.NET.
	/// </summary>
	internal static class RatesSchedulesRatesTableItemHelpers
	{
		internal const string TableName = @"RatesSchedulesRates";

		internal const string PkIndexName = @"PK_RatesSchedulesRates";

		/// <summary>
		/// Set once and kept for the life of the process, so every later reader reuses the ordinals
		/// taken from the first one.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		private static ColumnIndicesContainer ColumnIndices
		{
			// Read goes through this getter, so calling Read before any EnsureColumnIndices call
			// throws InvalidOperationException.
			get { return columnIndices ?? throw new InvalidOperationException(@"Column indices for RatesSchedulesRatesTableItem haven't been initialized yet."); }
		}

		/// <summary>
		/// Only the first call takes ordinals; later calls with another record leave the cached
		/// ones untouched.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if(columnIndices == null)
			{
				columnIndices = new ColumnIndicesContainer(record);
			}
		}

		/// <summary>
		/// Reads only the current row, so the caller must already have advanced the reader and
		/// called EnsureColumnIndices.
		/// </summary>
		internal static RatesSchedulesRatesTableItem Read(IDataRecord record)
		{
			if(record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}

			// IntervalDay is stored as an integer and cast to DayOfWeek, so 0 reads as Sunday and
			// 1 as Monday. The interval bounds are read as raw values and converted to TimeSpan by
			// the mapping schema.
			var result = new RatesSchedulesRatesTableItem
			{
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				RateServiceProductId = record.GetGuid(ColumnIndices.RateServiceProductId),
				IntervalDay = (DayOfWeek) record.GetInt32(ColumnIndices.IntervalDay),
				IntervalBegin = (TimeSpan) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.IntervalBegin), typeof(TimeSpan)),
				IntervalEnd = (TimeSpan) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.IntervalEnd), typeof(TimeSpan)),
			};
			return result;
		}

		/// <summary>
		/// The command is created here and disposed when the read finishes, while the caller keeps
		/// ownership of the connection.
		/// </summary>
		internal static IReadOnlyList<RatesSchedulesRatesTableItem> ReadAll(IDbConnection connection)
		{
			if(connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			using(var c = connection.CreateCommand())
			{
				return ReadAll(c);
			}
		}

		internal static IReadOnlyList<RatesSchedulesRatesTableItem> ReadAll(IDbCommand command)
		{
			if(command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// The query runs without a transaction, whatever transaction the command carried in.
			command.Transaction = null;
			// Overwrites any earlier text, so a command used for something else can be passed in.
			command.CommandText = @"SELECT * FROM [RatesSchedulesRates]";
			var result = new List<RatesSchedulesRatesTableItem>();
			using(var r = command.ExecuteReader())
			{
				// Ordinals are taken before the first row is read, so an empty table still fills
				// the cache and yields an empty list.
				EnsureColumnIndices(r);
				while(r.Read())
				{
					result.Add(Read(r));
				}

				return result;
			}
		}

		/// <summary>
		/// The stored ProductId comes from the productId argument, so the item's own ProductId is
		/// ignored here.
		/// </summary>
		internal static int Insert(RatesSchedulesRatesTableItem ratesSchedulesRatesTableItem, Guid productId, IDbCommand command)
		{
			if(ratesSchedulesRatesTableItem == null)
			{
				throw new ArgumentNullException(nameof(ratesSchedulesRatesTableItem));
			}

			if(command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			command.CommandText = @"INSERT INTO [RatesSchedulesRates] ([ProductId], [RateServiceProductId], [IntervalDay], [IntervalBegin], [IntervalEnd]) VALUES (@ProductId, @RateServiceProductId, @IntervalDay, @IntervalBegin, @IntervalEnd)";
			// Clearing first lets one command be reused for many inserts without parameters piling
			// up.
			command.Parameters.Clear();
			command.AddParameter("ProductId", productId);
			command.AddParameter("RateServiceProductId", ratesSchedulesRatesTableItem.RateServiceProductId);
			// This reverses the cast in Read, so Monday is written as 1.
			command.AddParameter("IntervalDay", (int) ratesSchedulesRatesTableItem.IntervalDay);
			command.AddParameter("IntervalBegin", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalBegin, typeof(TimeSpan)));
			command.AddParameter("IntervalEnd", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalEnd, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		internal static int Update(RatesSchedulesRatesTableItem ratesSchedulesRatesTableItem, IDbCommand command)
		{
			if(ratesSchedulesRatesTableItem == null)
			{
				throw new ArgumentNullException(nameof(ratesSchedulesRatesTableItem));
			}

			if(command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// The WHERE clause matches on ProductId, RateServiceProductId, IntervalDay and
			// IntervalBegin, and SET writes those same values back, so only IntervalEnd can
			// actually change. An item whose key fields differ from the stored row matches
			// nothing.
			command.CommandText = @"UPDATE [RatesSchedulesRates] SET [RateServiceProductId]=@RateServiceProductId, [IntervalDay]=@IntervalDay, [IntervalBegin]=@IntervalBegin, [IntervalEnd]=@IntervalEnd WHERE [ProductId]=@ProductId AND [RateServiceProductId]=@RateServiceProductId AND [IntervalDay]=@IntervalDay AND [IntervalBegin]=@IntervalBegin";
			command.Parameters.Clear();
			command.AddParameter("ProductId", ratesSchedulesRatesTableItem.ProductId);
			command.AddParameter("RateServiceProductId", ratesSchedulesRatesTableItem.RateServiceProductId);
			command.AddParameter("IntervalDay", (int) ratesSchedulesRatesTableItem.IntervalDay);
			command.AddParameter("IntervalBegin", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalBegin, typeof(TimeSpan)));
			command.AddParameter("IntervalEnd", CashServerMappingSchema.Instance.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalEnd, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Holds the reader ordinal of each column by name so rows can be read by index; GetOrdinal
		/// fails if a column is absent from the result.
		/// </summary>
		internal sealed class ColumnIndicesContainer
		{
			internal readonly int ProductId;
			internal readonly int RateServiceProductId;
			internal readonly int IntervalDay;
			internal readonly int IntervalBegin;
			internal readonly int IntervalEnd;

			public ColumnIndicesContainer(IDataRecord record)
			{
				ProductId = record.GetOrdinal("ProductId");
				RateServiceProductId = record.GetOrdinal("RateServiceProductId");
				IntervalDay = record.GetOrdinal("IntervalDay");
				IntervalBegin = record.GetOrdinal("IntervalBegin");
				IntervalEnd = record.GetOrdinal("IntervalEnd");
			}
		}
	}
}
