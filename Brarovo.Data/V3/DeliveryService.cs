#pragma warning disable 1591
namespace Brarovo.Data.V3
{
    using System;
    using System.Threading.Tasks;
    using System.ServiceModel;
    using System.Collections.Generic;
    using Brarovo.Framework.Data;
    /// <summary>
    /// Client proxy for the remote DeliveryService. Its one operation is exposed in deferred,
    /// callback and Task forms.
    /// </summary>
    internal class DeliveryService : IDeliveryService
    {
        private readonly RemoteMethodCaller updateDeliveryCancelCausesCaller;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryService"/>
        /// </summary>
        internal DeliveryService()
        {
            // Service and method names are sent as strings and must match the server's names.
            this.updateDeliveryCancelCausesCaller = new RemoteMethodCaller("DeliveryService", "updateDeliveryCancelCauses");
            // Each cause is wrapped in ByValue, so the declared type is the wrapped list and
            // callers must pass that exact shape.
            this.updateDeliveryCancelCausesCaller.AddArg("causes", typeof(List<ByValue<DeliveryCancelCause>>));
        }

        /// <summary>
        /// Allows to update DeliveryCancelCause
        /// </summary>
        /// <param name="causes"></param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<object> UpdateDeliveryCancelCauses(List < ByValue < DeliveryCancelCause >> causes)
        {
            return this.updateDeliveryCancelCausesCaller.CreateCall<object>(causes);
        }
        
        /// <summary>
        /// Allows to update DeliveryCancelCause
        /// </summary>
        /// <param name="causes"></param>
        public void UpdateDeliveryCancelCauses(List < ByValue < DeliveryCancelCause >> causes, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // The remote method has no result, so the non-generic CallAsync is used.
            this.updateDeliveryCancelCausesCaller.CallAsync(new object[] { causes }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Allows to update DeliveryCancelCause
        /// </summary>
        /// <param name="causes"></param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<object> UpdateDeliveryCancelCauses(List < ByValue < DeliveryCancelCause >> causes, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.updateDeliveryCancelCausesCaller.Call<object>(new object[] { causes }, asyncState, requestTimeout);
        }
    }
}
#pragma warning restore 1591
