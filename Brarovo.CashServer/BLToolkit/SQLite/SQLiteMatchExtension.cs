using System;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;
using BLToolkit.Data.Linq;
using BLToolkit.Data.Sql;
using BLToolkit.Reflection;
using Brarovo.CashServer.Services.Search;

namespace Brarovo.CashServer.BLToolkit.SQLite
{
    /// <summary>
    /// Расширения LINQ для поиска в полнотекстовом индексе SQLite.
    /// </summary>
    internal static class SQLiteMatchExtension
    {
        private static string GetTableName(Type type)
        {
            string tableName = null;

            TableAttribute tableAttr = type.GetCustomAttributes<TableAttribute>(true).FirstOrDefault();

            if (tableAttr != null)
            {
                tableName = tableAttr.Name;
            }

            return tableName ?? type.Name;
        }

        /// <summary>
        /// Adds a full-text MATCH filter on the table mapped to TSource; it only works when
        /// translated to SQLite SQL.
        /// </summary>
        public static IQueryable<TSource> Match<TSource>(this IQueryable<TSource> source, SearchQuery<TSource> query)
        {
            // The lambda ignores x; only the call to the [Match] method matters, and it is
            // replaced by SQL during translation.
            return source.Where(x => Match(query));
        }

        [Match]
        private static bool Match<T>(SearchQuery<T> query)
        {
            // Runs only if evaluated in memory, which means the query was not translated to SQL.
            throw new NotSupportedException("Method only for SQL");
        }

        /// <summary>
        /// Атрибут установки соответствия между PlainSql серверным запросом LINQ.
        /// </summary>
        /// <remarks>
        /// Переводит UDF в конструкцию WHERE в правильном формате в результирующем запросе SQL.
        /// </remarks>
        [Serializable]
        [AttributeUsageAttribute(AttributeTargets.Method)]
        private sealed class MatchAttribute : SqlExpressionAttribute
        {
            public MatchAttribute()
                : base("SQLite", "match {0}")
            {
                // Prevents client-side evaluation, which would hit the throwing body above.
                ServerSideOnly = true;
            }

            /// <summary>
            /// Конвертирует extension метод в нужный формат.
            /// </summary>
            /// <param name="member">
            /// Информация о методе, вызываемом конкретным выражением.
            /// </param>
            /// <param name="args">
            /// Параметры, переданные методу.
            /// </param>
            /// <returns>
            /// Преобразованный метод.
            /// </returns>
            public override ISqlExpression GetExpression(MemberInfo member, params ISqlExpression[] args)
            {
                // The table name comes from the generic argument of SearchQuery<T>, giving SQL
                // like "Menu" match @p, as FTS5 requires the table name on the left of MATCH.
                var funcName = GetTableName(args[0].SystemType.GenericTypeArguments[0]);

                var sql = $@"""{funcName}"" {Expression}";

                return new SqlExpression(TypeHelper.GetMemberType(member), sql, Precedence, ConvertArgs(member, args));
            }
        }
    }
}
