#pragma warning disable 1591
namespace Brarovo.Data.V3
{
    using System;
    using System.Threading.Tasks;
    using System.ServiceModel;
    /// <summary>
    /// Client proxy for loading marketing data in one request.
    /// </summary>
    internal class BrdDataLoadingService : IBrdDataLoadingService
    {
        private readonly RemoteMethodCaller getAllBrdDataCaller;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="BrdDataLoadingService"/>
        /// </summary>
        internal BrdDataLoadingService()
        {
            this.getAllBrdDataCaller = new RemoteMethodCaller("BrdDataLoadingService", "getAllBrdData");
            // The same request type as the second argument of CustomerService.GetCustomerById. It
            // selects which related entities the response includes.
            this.getAllBrdDataCaller.AddArg("request", typeof(BrdDataLoadingRequest));
        }

        /// <summary>
        /// Возвращает информацию обо всех маркетинговых данных без вложенностей
        /// </summary>
        /// <param name="request">Запрос на включение/исключение отображения сущностей связанных с маркетинговыми данными</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<BrdDataLoadingResponse> GetAllBrdData(BrdDataLoadingRequest request)
        {
            // The response type is shared with GetCustomerById.
            return this.getAllBrdDataCaller.CreateCall<BrdDataLoadingResponse>(request);
        }
        
        /// <summary>
        /// Возвращает информацию обо всех маркетинговых данных без вложенностей
        /// </summary>
        /// <param name="request">Запрос на включение/исключение отображения сущностей связанных с маркетинговыми данными</param>
        public void GetAllBrdData(BrdDataLoadingRequest request, AsyncErrorHandler errorHandler, Action<BrdDataLoadingResponse> resultHandler)
        {
            this.getAllBrdDataCaller.CallAsync<BrdDataLoadingResponse>(new object[] { request }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Возвращает информацию обо всех маркетинговых данных без вложенностей
        /// </summary>
        /// <param name="request">Запрос на включение/исключение отображения сущностей связанных с маркетинговыми данными</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<BrdDataLoadingResponse> GetAllBrdData(BrdDataLoadingRequest request, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getAllBrdDataCaller.Call<BrdDataLoadingResponse>(new object[] { request }, asyncState, requestTimeout);
        }
    }
}
#pragma warning restore 1591
