namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Makes the entities provider of one kind of entities.
    /// </summary>
    public interface IEntitiesProviderFactory
    {
        IEntitiesProvider Create();
    }
}
