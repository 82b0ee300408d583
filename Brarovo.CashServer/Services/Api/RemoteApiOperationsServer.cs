/*
 * Handles remote calls that other agents make through RemoteApiOperationsClient.
 * CallExternalOperation logs the calling terminal and forwards the request to
 * Services.ApiExtensions, and InvokeExternalNotification logs a received notification and forwards
 * it there as well.
 */
using System;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Framework.Common;
using Brarovo.Common;
using Brarovo.CashServer.Services.Data;
using IpcServiceFramework.Interfaces;
using log4net;
using Brarovo.CashServer.Services.ConfigWrapper;
using IxteMex.Api.Common;

namespace Brarovo.CashServer.Services.Api
{
    internal sealed class RemoteApiOperationsServer : RemoteServiceBase, IRemoteApiOperationsServer
    {
        public RemoteApiOperationsServer(IServiceProvider serviceProvider)
            : base(serviceProvider, null)
        {

        }

        private ILog ApiLog
        {
            // The logger is fetched from the factory on each access rather than stored.
            get { return LogFactory.Instance.GetLogger(typeof(ServiceProviderFactory)); }
        }

        public ProtoArray<byte> CallExternalOperation(int pluginModuleId, string serviceName, string operationName, ProtoArray<byte> request, string callerPluginName, int callerPluginModuleId, Guid callerTerminalId)
        {
            // The name is null in the log when the caller id matches no known terminal.
            var terminalName = Services.ServerEntities.TryGet<ITerminal>(callerTerminalId)?.FriendlyName;
            ApiLog.Debug($"Terminal “{terminalName}” ({callerTerminalId}) is calling “{pluginModuleId}.{serviceName}.{operationName}” external operation.");
            // The base class's FaultException is passed as the error factory, so failures raised
            // by ApiExtensions are built from a code and message there.
            return Services.ApiExtensions.CallExternalOperation(pluginModuleId, serviceName, operationName, request, callerPluginName,
                callerPluginModuleId, callerTerminalId, FaultException);
        }

        public void InvokeExternalNotification(string notificationName, string data, string operationId)
        {
            ApiLog.Debug($"Remote call received on InvokeExternalNotification “{notificationName}” {operationId}");
            // The sender's operation id is forwarded unchanged with the name and data.
            Services.ApiExtensions.InvokeExternalNotification(notificationName, data, operationId, true);
        }
    }
}
