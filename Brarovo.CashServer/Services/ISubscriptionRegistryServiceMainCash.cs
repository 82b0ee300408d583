/*
 * Extends the instance contract with RegisterOrRenewMany, which takes one agent and many
 * name-and-lease pairs in a single call.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    public interface ISubscriptionRegistryServiceMainCash : ISubscriptionRegistryServiceInstance, IDisposable
    {
        void RegisterOrRenewMany(Guid agentId, IEnumerable<(string NotificationName, int LeaseSeconds)> items);
    }
}
