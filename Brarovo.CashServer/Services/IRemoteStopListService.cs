/*
 * Declares the stop-list operations that remote callers can invoke, exposed both as a WCF service
 * contract and as an IPC service. Each operation mirrors an IStopListService method, but takes
 * identifiers and DTO arrays instead of product, size and user objects.
 */
using System;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services {
  [ServiceContract(Namespace = "http://braratro.ru/")]
  public interface IRemoteStopListService : IHostedRemoteService, IIpcService {

    [OperationContract]
    void RemotelyClearStopList();

    [OperationContract]
    void RemotelyRemoveProductFromStopList(Guid productId, Guid? productSizeId);

    [OperationContract]
    void RemotelyRemoveProductsFromStopList(RemoveStopListItemDto[] removeStopListItemDtos);

    /// <summary>
    /// userId stands in for the IUser argument of IStopListService.SetProductAmount, since only
    /// serializable values cross the call.
    /// </summary>
    [OperationContract]
    void RemotelySetProductAmount(Guid productId, Guid? productSizeId, decimal amount, Guid userId);

    [OperationContract]
    void RemotelySetProductsAmounts(SetStopListItemDto[] productsIdSizesIdAmounts, Guid userId);

    [OperationContract]
    void RemotelyChangeProductsAmount(ProductIdAndAmountDifference[] productIdAndAmountDifferences);
  }
}
