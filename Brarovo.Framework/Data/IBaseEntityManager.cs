namespace Brarovo.Framework.Data
{
    /// <summary>
    /// The entity manager of the head office entities.
    /// </summary>
    public interface IBaseEntityManager : IEntitiesProvider
    {
    }
}
