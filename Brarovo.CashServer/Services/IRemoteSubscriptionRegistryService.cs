/*
 * Remote registry of notification subscriptions per agent. It registers or renews with a lease
 * length in seconds, unregisters, or registers many notification and subscriber pairs for one
 * agent in a single call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services
{
    [ServiceContract(Namespace = "http://iiko.ru/")]
    internal interface IRemoteSubscriptionRegistryService : IHostedRemoteService, IIpcService
    {
        [OperationContract]
        void RemotelyRegisterOrRenew(string notificationName, Guid agentId, int leaseSeconds);

        [OperationContract]
        void RemotelyUnregister(string notificationName, Guid agentId);

        [OperationContract]
        void RemotelyRegisterOrRenewMany(Guid agentId, IEnumerable<(string NotificationName, int SubscriberId)> items);
    }
}
