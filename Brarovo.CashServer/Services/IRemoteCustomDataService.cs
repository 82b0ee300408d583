/*
 * Remote operations on key-value data, each scoped by an integer module id. They add or update a
 * key, try to remove one, clear a module, and, in batch, clear or refresh access dates for arrays
 * of keys per module.
 */
using System.Collections.Generic;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services
{
    [ServiceContract(Namespace = "http://iiko.ru/")]
    internal interface IRemoteCustomDataService : IHostedRemoteService, IIpcService
    {
        [OperationContract]
        void RemotelyAddOrUpdate(int moduleId, string key, string value);

        [OperationContract]
        bool RemotelyTryRemove(int moduleId, string key);

        [OperationContract]
        void RemotelyClearAll(int moduleId);

        [OperationContract]
        void RemotelyClear(KeyValuePair<int, string[]>[] items);

        [OperationContract]
        void RemotelyUpdateAccessDate(KeyValuePair<int, string[]>[] items);
    }
}
