using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Egais
{
    /// <summary>
    /// The unsealing of alcohol marks as the main register serves it to terminals; each call returns
    /// the new revision of the unsealed products list, or null when it was refused.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteEgaisMarkUnsealService : IHostedRemoteService
    {
        [OperationContract]
        int? TryUnseal(EgaisUnsealProductDto[] egaisUnsealProducts, Guid userId, Guid sectionId);

        [OperationContract]
        int? TryCancel(EgaisUnsealProductDto[] egaisUnsealProducts, Guid userId, Guid sectionId);
    }
}
