// Stand-in for BLToolkit.DataAccess.SqlQueryInfo: a generated query and the members its
// parameters take their values from.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BLToolkit.Data;
using BLToolkit.Mapping;

namespace BLToolkit.DataAccess
{
    public sealed class SqlQueryInfo
    {
        internal SqlQueryInfo(string queryText, IReadOnlyList<KeyValuePair<string, MemberMapper>> parameters)
        {
            QueryText = queryText;
            Parameters = parameters;
        }

        public string QueryText { get; }

        /// <summary>Each parameter name with the member that gives its value.</summary>
        public IReadOnlyList<KeyValuePair<string, MemberMapper>> Parameters { get; }

        /// <summary>New parameters holding the object's member values.</summary>
        public IDbDataParameter[] GetParameters(DbManager db, object obj) =>
            Parameters.Select(parameter =>
            {
                var dbParameter = db.Parameter(parameter.Key, parameter.Value.GetValue(obj));
                if (parameter.Value.MapMemberInfo.IsDbTypeSet)
                    dbParameter.DbType = parameter.Value.MapMemberInfo.DbType;
                return dbParameter;
            }).ToArray();
    }
}
