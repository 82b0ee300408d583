/*
 * Declares the same three subscription operations as the registry service, but without
 * initialisation or IPC; it is only disposable.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    public interface ISubscriptionRegistryServiceInstance : IDisposable
    {
        void RegisterOrRenew(string notificationName, Guid agentId, int leaseSeconds);
        void Unregister(string notificationName, Guid agentId);
        IReadOnlyList<Guid> GetSubscribers(string notificationName);
    }
}
