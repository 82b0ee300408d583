// Stand-in for BLToolkit.DataAccess.SqlQuery<T>: generates the SQL of the standard actions on a
// mapped type's table. Set and insert values are parameters named after the column with "_P",
// key conditions with "_W".
using System;
using System.Collections.Generic;
using System.Linq;
using BLToolkit.Data;
using BLToolkit.Data.DataProvider;
using BLToolkit.Mapping;

namespace BLToolkit.DataAccess
{
    public class SqlQuery<T>
    {
        public SqlQuery(DbManager dbManager)
        {
            DbManager = dbManager ?? throw new ArgumentNullException(nameof(dbManager));
        }

        public DbManager DbManager { get; }

        /// <param name="actionName">SelectAll, SelectByKey, Insert, Update or Delete.</param>
        public SqlQueryInfo GetSqlQueryInfo(DbManager db, Type type, string actionName)
        {
            var mapper = db.MappingSchema.GetObjectMapper(type);
            var provider = db.DataProvider;
            string Field(MemberMapper m) => (string)provider.Convert(m.Name, ConvertType.NameToQueryField);
            string Param(MemberMapper m, string suffix) => (string)provider.Convert(m.Name + suffix, ConvertType.NameToQueryParameter);

            var table = (string)provider.Convert(mapper.TableName, ConvertType.NameToQueryTable);
            var keys = mapper.Where(m => m.MapMemberInfo.IsPrimaryKey).ToList();
            var parameters = new List<KeyValuePair<string, MemberMapper>>();
            string Use(MemberMapper m, string suffix)
            {
                parameters.Add(new KeyValuePair<string, MemberMapper>(Param(m, suffix), m));
                return Param(m, suffix);
            }

            string KeyCondition()
            {
                if (keys.Count == 0)
                    throw new InvalidOperationException($"{type} has no primary key.");
                return " WHERE " + string.Join(" AND ", keys.Select(m => Field(m) + " = " + Use(m, "_W")));
            }

            string text;
            switch (actionName)
            {
                case "SelectAll":
                    text = "SELECT " + string.Join(", ", mapper.Select(Field)) + " FROM " + table;
                    break;
                case "SelectByKey":
                    text = "SELECT " + string.Join(", ", mapper.Select(Field)) + " FROM " + table + KeyCondition();
                    break;
                case "Insert":
                    var inserted = mapper.Where(m => !m.MapMemberInfo.IsDbGenerated).ToList();
                    text = "INSERT INTO " + table + " (" + string.Join(", ", inserted.Select(Field)) + ") VALUES (" +
                           string.Join(", ", inserted.Select(m => Use(m, "_P"))) + ")";
                    break;
                case "Update":
                    var updated = mapper.Where(m => !m.MapMemberInfo.IsPrimaryKey && !m.MapMemberInfo.IsDbGenerated).ToList();
                    text = "UPDATE " + table + " SET " + string.Join(", ", updated.Select(m => Field(m) + " = " + Use(m, "_P"))) + KeyCondition();
                    break;
                case "Delete":
                    text = "DELETE FROM " + table + KeyCondition();
                    break;
                default:
                    throw new ArgumentException("Unknown action " + actionName + ".", nameof(actionName));
            }

            return new SqlQueryInfo(text, parameters);
        }
    }
}
