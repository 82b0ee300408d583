/*
 * linq2db IObjectFactory whose generic constraint limits it to entity types derived from
 * ServerEntity.
 */
using LinqToDB.Reflection;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.LinqToDB
{
    internal sealed class ServerEntityObjectFactory<T> : IObjectFactory where T : ServerEntity
    {
        public object CreateInstance(TypeAccessor typeAccessor)
        {
            throw new System.NotImplementedException("ServerEntityObjectFactory is not implemented!");
        }
    }
}
