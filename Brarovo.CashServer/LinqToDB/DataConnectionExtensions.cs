using LinqToDB;
using LinqToDB.Data;
using LinqToDB.DataProvider.SqlCe;
using LinqToDB.DataProvider.SQLite;
using LinqToDB.SchemaProvider;
using System;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using System.Collections.Generic;
using LinqToDB.Extensions;
using LinqToDB.Internal.DataProvider.SqlCe;
using LinqToDB.Internal.DataProvider.SQLite;
using LinqToDB.Internal.Extensions;

namespace Brarovo.CashServer.LinqToDB
{
	/// <summary>
	/// Helpers that branch between the SQL CE and SQLite providers behind one DataConnection.
	/// </summary>
	internal static class DataConnectionExtensions
	{
		private static readonly ILog Log = LogFactory.Instance.GetLogger<CashServerDbManager>();

		/// <summary>Определяет является ли БД для контекста имеющая SqlCe провайдер</summary>
		/// <param name="context">Контекст</param>
		/// <returns>
		/// Является ли СУБД контекста имеющей SqlCe провайдер
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">СУБД не поддерживается контекстом</exception>
		internal static bool IsSqlCe(this global::LinqToDB.Data.DataConnection context)
		{
			switch (context.DataProvider)
			{
				case SqlCeDataProvider _:
					return true;
				case SQLiteDataProvider _:
					return false;
				default:
					// Any provider other than these two throws, so every caller supports only SQL
					// CE and SQLite.
					throw new ArgumentOutOfRangeException("DataProvider", context.DataProvider.GetType(), "Item of this type is not supported");
			}
		}

		/// <summary>
		/// Создание БД
		/// </summary>
		internal static void CreateDatabase(this global::LinqToDB.Data.DataConnection context, string databaseFilePath)
		{
			if (IsSqlCe(context))
			{
				SqlCeTools.CreateDatabase(databaseFilePath);
			}
			else
			{
				// The file extension is passed explicitly so SQLiteTools does not append its
				// default one.
				SQLiteTools.CreateDatabase(databaseFilePath, false, System.IO.Path.GetExtension(databaseFilePath));
			}

			// CreateTable (the overload with the table name, schema, ... parameters) is called by
			// reflection for each ITable<T> property; Type.Missing fills its optional parameters
			// with their defaults.
			foreach (var type in context.GetType().GetAllITableTypes())
			{
				typeof(global::LinqToDB.DataExtensions).GetMethods().Single(m => m.Name == "CreateTable" && m.GetParameters().Length == 9)
				.MakeGenericMethod(type).Invoke(null,
					new object[] { context,
									Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
									Type.Missing, Type.Missing, Type.Missing });
			}
		}

		/// <summary>
		/// Проверяет наличие таблицы в БД
		/// </summary>
		/// <param name="tableName">Имя таблицы</param>
		internal static bool EntityTableExists(this global::LinqToDB.Data.DataConnection context, string tableName)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException(nameof(tableName));
			}
			// Loads the full schema on every call, which is costly on large databases; the name
			// comparison is case-sensitive.
			return context.DataProvider.GetSchemaProvider().GetSchema(context, new GetSchemaOptions()).Tables.Any(t => t.TableName == tableName);
		}

		/// <summary>
		/// Проверяет наличие колонки в таблице БД
		/// </summary>
		/// <param name="tableName">Имя таблицы</param>
		/// <param name="columnName">Имя колонки</param>
		internal static bool EntityTableColumnExists(this global::LinqToDB.Data.DataConnection context, string tableName, string columnName)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException(nameof(tableName));
			}
			var table = context.DataProvider.GetSchemaProvider().GetSchema(context, new GetSchemaOptions()).Tables.FirstOrDefault(t => t.TableName == tableName);

			if (table == null)
				return false;
			// A missing table returns false rather than throwing.
			return table.Columns.Any(t => t.ColumnName == columnName);
		}

		internal static bool HasAnyEntityInDatabase(this global::LinqToDB.Data.DataConnection context)
		{
			if (context.IsSqlCe())
			{
				// Counts rows through index cardinality, so tables without indexes are not
				// counted.
				return context.Execute<long>(@"SELECT SUM(CARDINALITY) FROM information_schema.indexes") > 0;
			}
			else
			{
				// ANALYZE fills sqlite_stat1 first; it holds one row per analysed index, so a
				// database with only empty tables counts 0.
				return context.Execute<long>(@"ANALYZE;SELECT COUNT(*) FROM sqlite_stat1") > 0;
			}
		}


		/// <summary>
		/// Вставка объектов в БД
		/// </summary>
		/// <param name="items">Объекты для добавления в БД</param>
		internal static global::LinqToDB.Data.BulkCopyRowsCopied BulkCopyWa<T>(this global::LinqToDB.Data.DataConnection dataConnection, IEnumerable<T> items) where T : class
		{
			// Count() enumerates items once here and again during the insert, so a lazy sequence
			// runs twice.
			Log.DebugFormat("Inserting '{0}' items of type '{1}' into database", items.Count(), typeof(T).Name);
			if (IsSqlCe(dataConnection))
			{
				var insertedRowsInfo = new global::LinqToDB.Data.BulkCopyRowsCopied();
				foreach (var item in items)
				{
					// SQL CE has no bulk copy, so rows are inserted one by one and the count is
					// summed.
					insertedRowsInfo.RowsCopied += dataConnection.Insert(item);
				}
				return insertedRowsInfo;
			}
			else
			{
				return dataConnection.BulkCopy(items);
			}
		}

		/// <summary>
		/// Получение суммы количества строк во всех таблицах БД
		/// </summary>
		internal static long TotalRowsCount(this global::LinqToDB.Data.DataConnection context)
		{
			if (context.IsSqlCe())
			{
				throw new ArgumentOutOfRangeException("DataProvider", context.DataProvider.GetType(), "Item of this type is not supported");
			}
			else
			{
				// The sum over tables of sqlite_stat1 "stat" cast to INT takes its leading number, the row
				// count, once per table; it is an estimate from ANALYZE.
				return context.Execute<long>(@"ANALYZE; SELECT SUM(tblRows) totalRows FROM (SELECT MAX(cast(stat as INT)) tblRows FROM sqlite_stat1 GROUP BY tbl);");
			}
		}


		/// <summary>Рекурсивно обходит свойства внутри <paramref name="dataContextType"/></summary>
		/// <returns>Возвращает список типов всех свойств имплементирующих ITable&lt;T&gt;</returns>
		internal static IReadOnlyList<Type> GetAllITableTypes(this Type dataContextType)
		{
			// Only public properties are inspected; the generic argument of each ITable<T>
			// property gives the entity type.
			return dataContextType.GetProperties()
									   .Where(p => typeof(ITable<>).IsSameOrParentOf(p.PropertyType))
									   .Select(p => p.PropertyType.GetGenericArguments()[0])
									   .ToList();
		}
	}
}
