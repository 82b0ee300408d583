/*
 * Remote contract for per-cash-register open and close steps, exposed through WCF attributes and
 * the IPC framework.
 */
using System;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    [ServiceContract(Namespace = "http://braratro.ru/")]
    public interface IAttendancesVerificationService : IInitable, IDisposable, IHostedRemoteService, IIpcService
    {
        [OperationContract]
        CashRegistersWithOpenCafeSessionsInfo Open(Guid cashRegisterId);

        /// <summary>
        /// Open and BeginClosing both report cash registers with open cafe sessions, while Close
        /// returns nothing.
        /// </summary>
        [OperationContract]
        CashRegistersWithOpenCafeSessionsInfo BeginClosing(Guid cashRegisterId);

        [OperationContract]
        void Close(Guid cashRegisterId);
    }
}
