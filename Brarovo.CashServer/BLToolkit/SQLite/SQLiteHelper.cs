using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;

namespace Brarovo.CashServer.BLToolkit.SQLite
{
    /// <summary>
    /// Набор методов для создания таблиц SQLite.
    /// Нужна для замены SqlCe в поиске меню.
    /// </summary>
    internal static class SQLiteHelper
    {
        /// <summary>
        /// Properties with this name are never mapped to a column, so SQLite's implicit rowid stays
        /// the only row identifier.
        /// </summary>
        public const string RowIdColumnName = "RowId";

        /// <summary>
        /// Uses "if exists", so dropping a table that was never created is a no-op rather than an
        /// error.
        /// </summary>
        public static void DropTable<T>(IDbConnection connection)
        {
            var query = $"drop table if exists \"{GetTableName<T>()}\"";

            ExecuteNonQuery(connection, query);
        }

        /// <summary>
        /// With full-text search on, the table is an FTS5 virtual table whose columns carry no
        /// type, key, null or collation clauses, only "unindexed" where marked. Existing tables are
        /// left as they are, so a changed class needs DropTable first.
        /// </summary>
        public static void CreateTable<T>(bool enableFullTextSearch, IDbConnection connection)
        {
            var columns = GetColumns<T>();

            // A type with no writable [Column] properties (RowId excluded) would produce invalid
            // SQL, so it is rejected here.
            if (columns.Count == 0)
            {
                throw new ArgumentException($"Cannot create a table with zero columns (does '{typeof(T).FullName}' have public properties?)");
            }

            var virtualKeyword = enableFullTextSearch ? "virtual " : String.Empty;
            var usingFts5 = enableFullTextSearch ? "using fts5 " : String.Empty;

            var tableName = GetTableName<T>();
            // Dates are always stored as ticks in bigint columns, never as SQLite datetime text.
            var columnsString = String.Join(",\n", columns.Select(p => SqlDecl(p, storeDateTimeAsTicks: true, enableFullTextSearch )));

            // Example: for a type mapped to "Menu" with full-text search on, this gives create
            // virtual table if not exists "Menu" using fts5 ("Name" ,"Code" unindexed ).
            var query = $"create {virtualKeyword}table if not exists \"{tableName}\" {usingFts5}(\n{columnsString})";

            ExecuteNonQuery(connection, query);
        }

        private static void ExecuteNonQuery(IDbConnection connection, string query)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = query;
                command.ExecuteNonQuery();
            }
        }

        private static string SqlDecl(Column p, bool storeDateTimeAsTicks, bool enableFullTextSearch = false)
        {
            // Names are only wrapped in double quotes, not escaped, so a name containing a quote
            // breaks the statement.
            var decl = "\"" + p.Name + "\" ";

            // FTS5 column definitions accept only a name and options like "unindexed", so every
            // other clause is skipped.
            if (enableFullTextSearch)
            {
                if (p.IsUnindexed) decl += "unindexed ";
                return decl;
            }

            // The trailing space after each clause lets the next clause be appended without a
            // separator check.
            decl += SqlType(p, storeDateTimeAsTicks) + " ";

            if (p.IsPrimaryKey)
            {
                decl += "primary key ";
            }
            if (p.IsAutoInc)
            {
                decl += "autoincrement ";
            }
            if (!p.IsNullable)
            {
                decl += "not null ";
            }
            if (!string.IsNullOrEmpty(p.Collation))
            {
                decl += "collate " + p.Collation + " ";
            }

            return decl;
        }

        /// <summary>
        /// An explicit DbType wins over the CLR mapping and is emitted verbatim, with no checks.
        /// </summary>
        private static string SqlType(Column p, bool storeDateTimeAsTicks)
        {
            // Пока явно задавать тип в [Column(DbType="")] будем только через пространство имен System.
            if (!string.IsNullOrEmpty(p.DataType))
            {
                return p.DataType;
            }

            var clrType = p.ColumnType;
            // UInt64 is absent from this list and falls through to NotSupportedException.
            if (clrType == typeof (Boolean) ||
                clrType == typeof (Byte) ||
                clrType == typeof (UInt16) ||
                clrType == typeof (SByte) ||
                clrType == typeof (Int16) ||
                clrType == typeof (Int32) ||
                clrType == typeof (UInt32) ||
                clrType == typeof (Int64))
            {
                return "integer";
            }
            
            if (clrType == typeof (Single) ||
                clrType == typeof (Double) ||
                clrType == typeof (Decimal))
            {
                // Decimal is stored as a SQLite float, so it is subject to binary rounding.
                return "float";
            }

            if (clrType == typeof (String))
            {
                // Without MaxLength the column is plain varchar; SQLite does not enforce the
                // length either way.
                return p.MaxStringLength.HasValue ? $"varchar({p.MaxStringLength.Value})" : 
                                                    "varchar";
            }
            if (clrType == typeof (TimeSpan))
            {
                return "bigint";
            }

            if (clrType == typeof (DateTime))
            {
                // The only caller passes true, so DateTime becomes bigint here.
                return storeDateTimeAsTicks ? "bigint" : "datetime";
            }

            if (clrType == typeof (DateTimeOffset))
            {
                return "bigint";
            }

            if (clrType.IsEnum)
            {
                return "integer";
            }

            if (clrType == typeof (Byte[]))
            {
                return "blob";
            }

            // Guids are stored as raw bytes, matching their auto-increment exclusion in Column.
            if (clrType == typeof (Guid))
            {
                return "blob";
            }

            throw new NotSupportedException("Don't know about " + clrType);
        }

        private static string GetTableName<T>()
        {
            // Falls back to the CLR type name when there is no [Table] attribute or its Name is
            // null; SQLiteMatchExtension resolves names the same way, so the two must stay in
            // step.
            var tableAttr = typeof(T).GetCustomAttribute<TableAttribute>(true);
            return tableAttr?.Name ?? typeof(T).GetCustomAttribute<global::LinqToDB.Mapping.TableAttribute>(true)?.Name ?? typeof(T).Name;
        }

        /// <summary>
        /// Получить схему таблицы. Каждый столбец содержит имя, тип значения (int, string, etc), нулябельность, сопоставление и т.д..
        /// </summary>
        private static IReadOnlyList<Column> GetColumns<T>()
        {
            // Only writable, [Column]-annotated public instance properties become columns, in
            // reflection order.
            return typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty)
                            .Where(p => p.Name != RowIdColumnName) // Избегаем сопоставление свойства RowId, так как это задумано для целей имперсонации SqlCe (для совместимости с кодом, который работает с AutoNumber)
                            .Where(p => p.CanWrite && (p.GetCustomAttribute<ColumnAttribute>(true) != null || Column.LinqToDBColumn(p) != null))
                            .Select(p => new Column(p))
                            .ToList();
        }

        /// <summary>
        /// Описание столбца таблицы СУБД.
        /// </summary>
        private sealed class Column
        {
            /// <summary>
            /// Наименование столбца.
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Тип значений столбца.
            /// </summary>
            public Type ColumnType { get; private set; }

            /// <summary>
            /// Режим сопоставления.
            /// </summary>
            public string Collation { get; private set; }

            /// <summary>
            /// Признак авто-инкремента.
            /// </summary>
            public bool IsAutoInc { get; private set; }

            /// <summary>
            /// Признак первичного ключа.
            /// </summary>
            public bool IsPrimaryKey { get; private set; }

            /// <summary>
            /// Признак, определяющий, может ли столбец принимать значение NULL.
            /// </summary>
            public bool IsNullable { get; private set; }

            /// <summary>
            /// Максимальное кол-во символов.
            /// </summary>
            public int? MaxStringLength { get; private set; }

            /// <summary>
            /// Флаг, определяющий, должны ли строки быть проиндексированы.
            /// </summary>
            public bool IsUnindexed { get; private set; }

            public string DataType { get; private set; }

            /// <summary>
            /// Инициализирует новый экземпляр класса
            /// <see cref="SQLiteHelper+Column"/>.
            /// </summary>
            /// <param name="prop">
            /// Информация о свойстве (столбце).
            /// </param>
            public Column(PropertyInfo prop)
            {
                ColumnAttribute ca = prop.GetCustomAttribute<ColumnAttribute>(true);
                // The LinqToDB entities (SQLiteDbManager's) carry LinqToDB's markers instead.
                var la = ca == null ? LinqToDBColumn(prop) : null;
                if (la != null)
                {
                    ca = new ColumnAttribute
                    {
                        Name = la.Name, DbType = la.DbType,
                        IsPrimaryKey = la.IsPrimaryKey || prop.GetCustomAttribute<global::LinqToDB.Mapping.PrimaryKeyAttribute>(true) != null,
                        CanBeNull = la.CanBeNull && prop.GetCustomAttribute<global::LinqToDB.Mapping.NotNullAttribute>(true) == null,
                    };
                }

                Name = string.IsNullOrEmpty(ca.Name) ? prop.Name : ca.Name;
                // Nullable<T> is unwrapped so that int? maps like int; nullability comes from
                // CanBeNull, not from the CLR type.
                ColumnType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                Collation = GetCollation(prop);
                IsPrimaryKey = ca.IsPrimaryKey;
                // Auto-increment is ignored for Guid columns, since SQLite autoincrement applies
                // only to integer keys.
                IsAutoInc = prop.GetCustomAttribute<AutoIncrementAttribute>(true) != null && ColumnType != typeof(Guid);
                // A primary key is always declared not null, whatever CanBeNull says.
                IsNullable = !IsPrimaryKey && ca.CanBeNull;
                MaxStringLength = GetMaxStringLength(prop);
                IsUnindexed = prop.GetCustomAttribute<UnindexedAttribute>(true) != null
                    || prop.GetCustomAttribute<global::Brarovo.CashServer.LinqToDB.SQLite.UnindexedAttribute>(true) != null;
                // Empty or null DbType means SqlType derives the type from ColumnType.
                DataType = ca.DbType;
            }

            /// <summary>LinqToDB's column marker of the property: SQLite's own where it has one per provider.</summary>
            public static global::LinqToDB.Mapping.ColumnAttribute LinqToDBColumn(PropertyInfo prop)
            {
                var attributes = prop.GetCustomAttributes<global::LinqToDB.Mapping.ColumnAttribute>(true).ToList();
                return attributes.FirstOrDefault(a => a.Configuration == global::LinqToDB.ProviderName.SQLite)
                    ?? attributes.FirstOrDefault(a => a.Configuration == null);
            }

            private static string GetCollation(MemberInfo p)
            {
                var collateAttr = p.GetCustomAttribute<CollationAttribute>(true);
                return collateAttr == null ? string.Empty : collateAttr.Value;
            }

            private static int? GetMaxStringLength(PropertyInfo p)
            {
                var maxlengthAttr = p.GetCustomAttribute<MaxLengthAttribute>(true);
                return maxlengthAttr?.Value;
            }
        }
    }

    /// <summary>
    /// Применяется к свойству, указывающему на то, что глобальный идентификатор объекта должен быть:
    /// установлен в случае вставки объекта.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AutoIncrementAttribute : Attribute
    {
        public AutoIncrementAttribute()
        {
        }
    }

    /// <summary>
    /// Применяется к свойству, указывающему, следует ли проиндексировать столбец виртуальной таблицы.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UnindexedAttribute : Attribute
    {
        public UnindexedAttribute()
        {
        }
    }
 
    /// <summary>
    /// Применяется к свойству, чтобы указать максимальную длину строкового типа.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MaxLengthAttribute : Attribute
    {
        public int Value { get; set; }

        public MaxLengthAttribute()
        {
        }
    }
    
    /// <summary>
    /// Применяется к свойству, чтобы указать режим сопоставления столбца таблицы.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CollationAttribute : Attribute
    {
        public string Value { get; set; }

        public CollationAttribute()
        {
        }
    }
}
