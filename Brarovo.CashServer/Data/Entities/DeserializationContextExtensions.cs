using System;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data.EntityManager;

namespace Brarovo.CashServer.Data.Entities
{
    /// <summary>
    /// Extensions that map rms entities to server entities of the same id through the
    /// deserialization cache.
    /// </summary>
    public static class DeserializationContextExtensions
    {
        public static T GetServerEntityFor<T>(this IDeserializationContext cache, Guid id)
            where T : ServerEntity, new()
        {
            if (cache == null)
                throw new ArgumentNullException("cache");
            // The cast throws if the cache holds an entity of another type under this id.
            return (T) cache.GetRootEntity<ServerEntity>(id, typeof(T));
        }

        /// <summary>
        /// Используется при десериализация неоднозначных типов:
        /// для каждого данного rms типа создается соответствующий server тип
        /// <exception cref="ArgumentNullException" if cache == null > 
        /// <exception cref="ArgumentNullException" if cache == null ||  rmsEntity == null> 
        /// </summary>
        public static TServerEntity GetBaseServerEntityFor<TServerEntity>(this IDeserializationContext cache, PersistedEntity rmsEntity) where TServerEntity : ServerEntity
        {
            if (cache == null)
                throw new ArgumentNullException("cache");
            if (rmsEntity == null)
                throw new ArgumentNullException("rmsEntity");
            // The null checks above make the Try variant return only what the cache gives.
            return cache.TryGetBaseServerEntityFor<TServerEntity>(rmsEntity);
        }

        /// <summary>
        /// Используется при десериализация неоднозначных типов:
        /// для каждого данного rms типа создается соответствующий server тип
        /// <exception cref="ArgumentNullException" if cache == null > 
        /// </summary>
        public static TServerEntity TryGetBaseServerEntityFor<TServerEntity>(this IDeserializationContext cache, PersistedEntity rmsEntity) where TServerEntity : ServerEntity
        {
            if (cache == null)
                throw new ArgumentNullException("cache");
            if (rmsEntity == null)
                return null;
            var type = typeof (TServerEntity);
            // A sealed target type is used as is. Otherwise the concrete server type is chosen
            // from the rms entity, so a base type argument still yields the matching subclass.
            if (!type.IsSealed)
                type = ObjectConverter.GetServerEntityTypeForRmsEntity(rmsEntity);
            return (TServerEntity) cache.GetRootEntity<ServerEntity>(rmsEntity.Id, type);
        }

        /// <summary>
        /// <exception cref="ArgumentNullException" if cache == null || rmsEntity == null> 
        /// </summary>
        public static TServerEntity GetServerEntityFor<TServerEntity, TSourceEntity>(this IDeserializationContext cache, TSourceEntity rmsEntity)
            where TServerEntity : ServerEntity, IRmsAssignable<TSourceEntity>, new()
            where TSourceEntity : PersistedEntity
        {
            if (cache == null)
                throw new ArgumentNullException("cache");
            if (rmsEntity == null)
                throw new ArgumentNullException("rmsEntity");
            return cache.GetServerEntityForIfNotNull<TServerEntity, TSourceEntity>(rmsEntity);
        }

        /// <summary>
        /// <exception cref="ArgumentNullException" if cache == null > 
        /// </summary>
        public static TServerEntity GetServerEntityForIfNotNull<TServerEntity, TSourceEntity>(this IDeserializationContext cache, TSourceEntity rmsEntity)
            where TServerEntity : ServerEntity, IRmsAssignable<TSourceEntity>, new()
            where TSourceEntity : PersistedEntity
        {
            if (cache == null)
                throw new ArgumentNullException("cache");
            // A null source gives null, unlike GetServerEntityFor, which throws on it.
            if (rmsEntity == null)
                return null;
            return (TServerEntity) cache.GetRootEntity<ServerEntity>(rmsEntity.Id, typeof (TServerEntity));
        }

        /// <summary>
        /// Получает ссылку на ServerEntity по известному id, по ошибке выдает информацию о причине
        /// </summary>
        public static TServerEntity GetExistingServerEntity<TServerEntity>(this IDeserializationContext cache, Guid id) where TServerEntity: ServerEntity
        {
            // There is no null check on cache here. A missing entity throws with its type name and
            // id instead of returning null.
            var serverEntity = cache.TryGetById<ServerEntity, TServerEntity>(id);
            if (serverEntity == null)
                throw new InvalidOperationException(
                    string.Format("Can't get entity of type {0} with id {1}", typeof (TServerEntity).Name, id));
            return serverEntity;
        }
    }
}
