using System.ServiceModel;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Services.Tapi.ServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Tapi
{
    /// <summary>
    /// The main cash's telephony monitor as the terminals reach it.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteTapiMonitorService : IHostedRemoteService
    {
        /// <summary>
        /// Long polling: answers when the main cash has a call change newer than
        /// <paramref name="clientRevision"/>.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        CallInfo ListenTapiMonitorUsage(int clientRevision, RequestProperties requestProperties);

        /// <summary>
        /// Marks the call answered on the main cash, which passes it on to every terminal.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        void RemotelyAcceptCall(CallInfo callInfo);
    }
}
