// Part of the System.Data.SqlServerCe stand-in: the columns of a table and the key columns of the
// index a table-direct command names, read from SQLite's catalog.
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace System.Data.SqlServerCe
{
    internal sealed class TableSchema
    {
        private TableSchema(string table, string[] names, string[] types, string[] defaults, int[] keyOrdinals)
        {
            Table = table;
            Names = names;
            Types = types;
            Defaults = defaults;
            KeyOrdinals = keyOrdinals;
        }

        public string Table { get; }

        public string[] Names { get; }

        /// <summary>The declared column types.</summary>
        public string[] Types { get; }

        /// <summary>The columns' default expressions; null where there is none.</summary>
        public string[] Defaults { get; }

        /// <summary>The ordinals of the index's key columns, in key order; empty without an index.</summary>
        public int[] KeyOrdinals { get; }

        /// <summary>
        /// Reads the table's columns and the index's key columns. A primary-key constraint, which
        /// SQLite keeps under a name of its own, is found by the table's primary-key columns.
        /// </summary>
        public static TableSchema Read(DbConnection connection, DbTransaction transaction, string table, string indexName)
        {
            var columns = new List<object[]>();
            using (var command = SqliteProvider.Command(connection, transaction, "PRAGMA table_info(" + Quote(table) + ")"))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    columns.Add(row);
                }
            }

            if (columns.Count == 0)
                throw new SqlCeException("The specified table does not exist. [ " + table + " ]");

            var names = columns.Select(c => Convert.ToString(c[1])).ToArray();
            var keyOrdinals = new int[0];
            if (!string.IsNullOrEmpty(indexName))
            {
                var keyNames = new List<string>();
                using (var command = SqliteProvider.Command(connection, transaction, "PRAGMA index_info(" + Quote(indexName) + ")"))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        keyNames.Add(Convert.ToString(reader.GetValue(2)));
                }

                if (keyNames.Count == 0)
                {
                    keyNames.AddRange(columns.Where(c => Convert.ToInt32(c[5]) > 0)
                        .OrderBy(c => Convert.ToInt32(c[5])).Select(c => Convert.ToString(c[1])));
                }

                if (keyNames.Count == 0)
                    throw new SqlCeException("The specified index does not exist. [ " + indexName + " ]");

                keyOrdinals = keyNames.Select(key => Array.FindIndex(names, name => string.Equals(name, key, StringComparison.OrdinalIgnoreCase))).ToArray();
            }

            return new TableSchema(table, names, columns.Select(c => Convert.ToString(c[2])).ToArray(),
                columns.Select(c => c[4] is DBNull ? null : Convert.ToString(c[4])).ToArray(), keyOrdinals);
        }

        public static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";

        /// <summary>The .NET type of a declared column type, as SQL Server Compact names them.</summary>
        public Type FieldType(int ordinal)
        {
            var type = Types[ordinal].ToLowerInvariant();
            if (type.Contains("uniqueidentifier")) return typeof(Guid);
            if (type == "bit") return typeof(bool);
            if (type == "tinyint") return typeof(byte);
            if (type == "smallint") return typeof(short);
            if (type == "bigint") return typeof(long);
            if (type.Contains("int")) return typeof(int);
            if (type.Contains("date")) return typeof(DateTime);
            if (type.Contains("numeric") || type.Contains("decimal") || type.Contains("money")) return typeof(decimal);
            if (type.Contains("float") || type == "real") return typeof(double);
            if (type.Contains("binary") || type == "image" || type == "rowversion") return typeof(byte[]);
            return typeof(string);
        }
    }
}
