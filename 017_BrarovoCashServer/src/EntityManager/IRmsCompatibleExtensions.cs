/*
 * Two extension helpers for moving data between entity models: one calls ConvertTo but returns the
 * default value of T for a null source, and one builds a new persisted entity that carries only
 * the source's Id, Revision and Deleted flag.
 */
using Brarovo.CashServer.Data.EntityManager;
using Brarovo.CashServer.Data.Entities;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityManager
{
    public static class IRmsCompatibleExtensions
    {
        public static T NullSafeConvertTo<T>(this IRmsCompatible<T> source)
        {
            if (source == null)
                return default(T);

            return source.ConvertTo();
        }

        public static T CreatePersistedEntityWithCommonFields<T>(this global::Brarovo.CashServer.Data.ServerEntity source) 
            where T : PersistedEntity, new()
        {
            var target = new T();
            target.Id = source.Id;
            target.Revision = source.Revision;
            target.Deleted = source.Deleted;
            return target;
        }
    }
}
