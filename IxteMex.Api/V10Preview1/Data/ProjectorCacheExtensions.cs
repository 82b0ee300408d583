using System;
using System.Collections.Generic;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V10Preview1.Data
{
    /// <summary>
    /// The steps Projector.ClientsPaymentsAndDevices chains when it builds an API object: the new object goes into the
    /// projector's id cache first (AddTo), then its members are filled in (Members), so a nested
    /// CreateFrom that reaches the same id finds this instance instead of building a second one.
    /// </summary>
    internal static class ProjectorCacheExtensions
    {
        /// <summary>Caches the object under its id (an id cached already throws, as the cache's Add does) and returns it.</summary>
        internal static T AddTo<T>(this T entity, IDictionary<Guid, Entity> cache) where T : Entity
        {
            cache.Add(entity.Id, entity);
            return entity;
        }

        /// <summary>Fills the object's members through the given action and returns the object.</summary>
        internal static T Members<T>(this T entity, Action<T> fill)
        {
            fill(entity);
            return entity;
        }
    }
}
