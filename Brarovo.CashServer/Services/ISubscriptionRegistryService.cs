/*
 * Declares registering, renewing and removing notification subscriptions keyed by notification
 * name and agent Guid with a lease in seconds, plus listing subscribers; it is also initable, an
 * IPC service and disposable.
 */
using IpcServiceFramework.Interfaces;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    public interface ISubscriptionRegistryService : Core.IInitable, IExternalIpcService, IDisposable
    {
        void RegisterOrRenew(string notificationName, Guid agentId, int leaseSeconds);
        void Unregister(string notificationName, Guid agentId);
        IReadOnlyList<Guid> GetSubscribers(string notificationName);
    }
}
