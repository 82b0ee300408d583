using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Gives the loaded root entities of one base type by id.
    /// </summary>
    public interface IRootEntitiesProvider<TRootEntityBaseType>
        where TRootEntityBaseType : Entity, IRootEntity
    {
        /// <summary>Returns the entity with this id; throws when there is none.</summary>
        TRootEntityBaseType Get(Guid id);

        /// <summary>Returns the entity with this id, or null.</summary>
        TRootEntityBaseType TryGet(Guid id);
    }
}
