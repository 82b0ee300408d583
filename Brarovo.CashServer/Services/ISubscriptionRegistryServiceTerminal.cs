namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// The registry of a terminal cash register: it keeps its own subscriptions and forwards them
    /// to the main register's registry.
    /// </summary>
    public interface ISubscriptionRegistryServiceTerminal : ISubscriptionRegistryServiceInstance
    {
    }
}
