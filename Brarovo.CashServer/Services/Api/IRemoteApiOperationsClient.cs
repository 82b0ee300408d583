/*
 * Calls a remote plugin operation with bytes in and bytes out, addressed by module id, service
 * name and operation name, and sends named notifications with string data.
 */
using System;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Api
{
    public interface IRemoteApiOperationsClient : IInitable, IDisposable
    {
        /// <summary>
        /// The exceptionFactory builds the Exception from an int and a string.
        /// </summary>
        byte[] CallExternalOperation(
            int pluginModuleId,
            string serviceName,
            string operationName,
            ITerminal terminal,
            byte[] request,
            string callerPluginName,
			int callerPluginModuleId,
            Guid callerTerminalId,
            Func<int, string, Exception> exceptionFactory);
        void InvokeExternalNotification(
            string notificationName,
			string data,
            string operationId);
    }
}
