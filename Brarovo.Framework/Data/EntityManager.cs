namespace Brarovo.Framework.Data
{
    /// <summary>
    /// The process's entities provider: set the factory at start-up, and the first read of
    /// EntitiesProvider makes the provider through it; later reads return that one.
    /// </summary>
    public static class EntityManager
    {
        private static readonly object SyncRoot = new object();
        private static IEntitiesProvider entitiesProvider;

        public static IEntitiesProviderFactory EntitiesProviderFactory { get; set; }

        public static IEntitiesProvider EntitiesProvider
        {
            get
            {
                lock (SyncRoot)
                {
                    return entitiesProvider ?? (entitiesProvider = EntitiesProviderFactory.Create());
                }
            }
        }
    }
}
