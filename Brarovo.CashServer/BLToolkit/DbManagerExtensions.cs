/*
 * Builds the command for a named BLToolkit SqlQuery action on an entity, then removes a
 * two-character "_P" or "_W" suffix from parameter names in both the parameters and the query text
 * before setting the command.
 */
using BLToolkit.Data;
using BLToolkit.DataAccess;
using BLToolkit.Mapping;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.BLToolkit
{
    public static class DbManagerExtensions
    {
        public static void SetCommand<TEntity>(this DbManager dbManager, TEntity entity, string actionName)
        {
            var queryInfo = new SqlQuery<TEntity>(dbManager).GetSqlQueryInfo(dbManager, typeof(TEntity), actionName);
            var queryText = queryInfo.QueryText;
            var parameters = queryInfo.GetParameters(dbManager, entity);

            for (var i = 0; i < parameters.Length; i++)
            {
                var parameterName = parameters[i].ParameterName;

                // Example: a parameter "@Name_W" becomes "@Name", and every "@Name_W" in the query
                // text is replaced to match.
                if (parameterName.EndsWith("_P") || parameterName.EndsWith("_W"))
                {
                    var cleanParameterName = parameterName.Substring(0, parameterName.Length - 2);
                    queryText = queryText.Replace(parameterName, cleanParameterName);
                    parameters[i].ParameterName = cleanParameterName;
                }
            }

            dbManager.SetCommand(queryText, parameters);
        }
    }
}
