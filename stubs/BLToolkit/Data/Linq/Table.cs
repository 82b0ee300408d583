// Stand-in for BLToolkit.Data.Linq.Table<T>: the rows of a mapped type's table. Enumerating reads
// them all and maps each row to an object (built by the type's object factory when it has one).
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BLToolkit.Data.DataProvider;
using BLToolkit.Mapping;
using BLToolkit.Reflection;

namespace BLToolkit.Data.Linq
{
    public sealed class Table<T> : IEnumerable<T> where T : class
    {
        public Table(DbManager dbManager)
        {
            DbManager = dbManager;
        }

        public DbManager DbManager { get; }

        internal ObjectMapper ObjectMapper => DbManager.MappingSchema.GetObjectMapper(typeof(T));

        internal string QuotedName => (string)DbManager.DataProvider.Convert(ObjectMapper.TableName, ConvertType.NameToQueryTable);

        public IEnumerator<T> GetEnumerator()
        {
            var mapper = ObjectMapper;
            var query = new DataAccess.SqlQuery<T>(DbManager).GetSqlQueryInfo(DbManager, typeof(T), "SelectAll");
            var rows = new List<T>();
            using (var reader = DbManager.SetCommand(query.QueryText).Command.ExecuteReader())
            {
                var source = new DataRecordMapDataSource(reader);
                var context = new InitContext { DataSource = source, SourceObject = reader, MappingSchema = DbManager.MappingSchema, ObjectMapper = mapper };
                while (reader.Read())
                {
                    var row = (T)mapper.CreateInstance(context);
                    for (var i = 0; i < mapper.Count; i++)
                        mapper[i].SetValue(row, source.GetValue(reader, i));
                    rows.Add(row);
                }
            }

            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
