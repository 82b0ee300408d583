using System;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.Framework.Data
{
    public static class EntityExtensions
    {
        /// <summary>The entity's id; <see cref="Guid.Empty"/> for no entity.</summary>
        public static Guid IdOrDefault(this IEntity entity) => entity?.Id ?? Guid.Empty;

        /// <summary>
        /// A deep copy of the entity (see <see cref="Serializer.DeepClone{T}"/>) that carries
        /// <paramref name="id"/>: the same id for a working copy of it, a new one for a new entity.
        /// </summary>
        public static T DeepClone<T>(this T entity, Guid id) where T : IEntity
        {
            var clone = Serializer.DeepClone(entity);
            ((Entity)(IEntity)clone).Id = id;
            return clone;
        }
    }
}
