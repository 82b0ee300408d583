namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Resolver of a store (IStore) that a data contract member names in its XML mapping.
    /// </summary>
    public sealed class StoreResolver
    {
    }
}
