/*
 * Declares the WCF contract for product stock operations. It reads stocks from a revision, adds a
 * product batch, edits the last batch, writes off one product or everything, edits the last
 * write-off, and applies consumed products as released, returned and deleted lists with a request
 * id. Every operation except ApplyConsumedProducts returns a ProductStocksResponse and declares
 * ServiceUnavailable, ServerIdMismatch and RmsServerRevisionMismatch, plus faults of its own. A
 * proxy contract registered under the same name adds a Begin/End pair for ApplyConsumedProducts.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.ProductStocks.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.ProductStocks
{
    /// <summary>
    /// GetProductStocks alone sets AsyncPattern = false explicitly, which is the WCF default. Every
    /// operation in this contract is synchronous, and the proxy below supplies the asynchronous
    /// form of ApplyConsumedProducts.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteProductStocksService : IHostedRemoteService
    {
        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="RmsServerRevisionMismatch"/>
        [OperationContract(AsyncPattern = false)]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        ProductStocksResponse GetProductStocks(int revision, RequestProperties properties);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="RmsServerRevisionMismatch"/>
        /// <exception cref="ProductNotMaintainedFault" />
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        [FaultContract(typeof(ProductNotMaintainedFault))]
        ProductStocksResponse AddProductBatch(
            Guid productId, decimal amount, Guid userId, RequestProperties properties);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="RmsServerRevisionMismatch"/>
        /// <exception cref="ExpiredBatchEditFault"/>
        /// <exception cref="NotEnoughProductAmountFault"/>
        /// <exception cref="ProductNotMaintainedFault" />
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        [FaultContract(typeof(ExpiredBatchEditFault))]
        [FaultContract(typeof(NotEnoughProductAmountFault))]
        [FaultContract(typeof(ProductNotMaintainedFault))]
        ProductStocksResponse EditLastProductBatch(
            Guid productId, DateTime cookingTime, decimal newAmount, Guid userId, RequestProperties properties);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="RmsServerRevisionMismatch"/>
        /// <exception cref="NotEnoughProductAmountFault"/>
        /// <exception cref="ProductNotMaintainedFault" />
        /// <exception cref="InvalidCookingPlaceTypeSettingsFault" />
        /// <exception cref="InvalidCookingPlaceMapSettingsFault" />
        /// <exception cref="InvalidCookingPlaceStoreSettingsFault" />
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        [FaultContract(typeof(NotEnoughProductAmountFault))]
        [FaultContract(typeof(ProductNotMaintainedFault))]
        [FaultContract(typeof(InvalidCookingPlaceTypeSettingsFault))]
        [FaultContract(typeof(InvalidCookingPlaceMapSettingsFault))]
        [FaultContract(typeof(InvalidCookingPlaceStoreSettingsFault))]
        ProductStocksResponse WriteoffProduct(
            Guid productId, decimal amount, Guid userId, RequestProperties properties);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="RmsServerRevisionMismatch"/>
        /// <exception cref="InvalidCookingPlaceTypeSettingsFault" />
        /// <exception cref="InvalidCookingPlaceMapSettingsFault" />
        /// <exception cref="InvalidCookingPlaceStoreSettingsFault" />
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        [FaultContract(typeof(InvalidCookingPlaceTypeSettingsFault))]
        [FaultContract(typeof(InvalidCookingPlaceMapSettingsFault))]
        [FaultContract(typeof(InvalidCookingPlaceStoreSettingsFault))]
        ProductStocksResponse WriteoffAll(Guid userId, RequestProperties properties);


        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="RmsServerRevisionMismatch"/>
        /// <exception cref="ExpiredWriteoffEditFault"/>
        /// <exception cref="NotEnoughProductAmountFault"/>
        /// <exception cref="ProductNotMaintainedFault" />
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        [FaultContract(typeof(ExpiredWriteoffEditFault))]
        [FaultContract(typeof(NotEnoughProductAmountFault))]
        [FaultContract(typeof(ProductNotMaintainedFault))]
        ProductStocksResponse EditLastWriteoff(
            Guid productId, DateTime writeoffTime, decimal newAmount, Guid userId, RequestProperties properties);

        /// <summary>
        /// Returns nothing and declares no FaultContract, so any failure reaches the caller only as
        /// an undeclared fault. Released and returned products travel as typed arrays, deleted
        /// products as Guid ids, and a request id Guid and RequestProperties go with them.
        /// </summary>
        [OperationContract]
        void ApplyConsumedProducts(ReleasedProduct[] releasedProducts, ReturnedProduct[] returnedProducts,
            Guid[] deletedProducts, Guid requestId, RequestProperties properties);
    }

	/// <summary>
	/// The Name matches the base contract, so messages sent through this proxy carry the
	/// IRemoteProductStocksService contract name and reach the same service operations. The
	/// inherited synchronous members stay available beside the added pair.
	/// </summary>
	[ServiceContract(Namespace = RemoteServiceNamespace.SERVICE, Name = "IRemoteProductStocksService")]
	internal interface IRemoteProductStocksServiceProxy : IRemoteProductStocksService
	{
        /// <summary>
        /// WCF drops the Begin prefix and maps this to the same ApplyConsumedProducts operation.
        /// The trailing callback and state follow the standard asynchronous pattern.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyConsumedProducts(ReleasedProduct[] releasedProducts, ReturnedProduct[] returnedProducts,
            Guid[] deletedProducts, Guid requestId, RequestProperties properties,
            AsyncCallback callback, Object state);

        /// <summary>
        /// Call it with the IAsyncResult from BeginApplyConsumedProducts to complete the call.
        /// Faults from the operation are raised here.
        /// </summary>
        void EndApplyConsumedProducts(IAsyncResult asyncResult);
    }
}
