/*
 * Declares a synchronous WCF operation that returns LicenseUsageInfo for the client's revision
 * Guid and RequestProperties, with ServiceUnavailable and ServerIdMismatch as its typed faults.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.Licensing.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Licensing
{
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface ILicenseListeningService : IHostedRemoteService
    {
        /// <exception cref="ServiceUnavailable" />
        /// <exception cref="ServerIdMismatch" />
        [OperationContract(AsyncPattern = false)]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        LicenseUsageInfo ListenLicenseUsage(Guid clientRevision, RequestProperties requestProperties);
    }
}
