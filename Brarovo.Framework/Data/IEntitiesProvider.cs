namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Holds the loaded entities; a deserialization context resolves references by id through it.
    /// </summary>
    public interface IEntitiesProvider
    {
        IBaseEntityManager EntityManager { get; }

        IRootEntitiesProvider<TRootEntityBaseType> GetEntities<TRootEntityBaseType>()
            where TRootEntityBaseType : Entity, IRootEntity;
    }
}
