using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Api
{
    /// <summary>
    /// Plug-in operations and notifications that another terminal of the group asks this one to
    /// run with its own plug-ins.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteApiOperationsServer : IHostedRemoteService
    {
        /// <summary>
        /// Runs the external operation of the plug-in module with the serialized request and
        /// returns its serialized answer.
        /// </summary>
        [OperationContract]
        ProtoArray<byte> CallExternalOperation(int pluginModuleId, string serviceName, string operationName, ProtoArray<byte> request,
            string callerPluginName, int callerPluginModuleId, Guid callerTerminalId);

        [OperationContract]
        void InvokeExternalNotification(string notificationName, string data, string operationId);
    }
}
