#pragma warning disable 1591
namespace Brarovo.Data.V3
{
    using System;
    using System.Threading.Tasks;
    using System.ServiceModel;
    /// <summary>
    /// Client proxy for address geocoding: finding delivery zones for an address and resolving an
    /// address to a single point.
    /// </summary>
    internal class DeliveryOrderGeocodeService : IDeliveryOrderGeocodeService
    {
        private readonly RemoteMethodCaller findDeliveryZonesCaller;
        private readonly RemoteMethodCaller getSinglePointCaller;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryOrderGeocodeService"/>
        /// </summary>
        internal DeliveryOrderGeocodeService()
        {
            this.findDeliveryZonesCaller = new RemoteMethodCaller("DeliveryOrderGeocodeService", "findDeliveryZones");
            // Four positional arguments: address text, optional point, optional delivery id,
            // optional order id. Every proxy method below packs them in this order.
            this.findDeliveryZonesCaller.AddArg("deliveryAddress", typeof(string));
            // The point may be null. Going by the parameter docs, when a point is given and lies
            // inside a zone polygon, the server uses it rather than the text for the processing
            // time.
            this.findDeliveryZonesCaller.AddArg("deliveryAddressPoint", typeof(DeliveryZonePoint));
            // Written Guid? here; this is the same type as Nullable<Guid> used elsewhere.
            this.findDeliveryZonesCaller.AddArg("deliveryId", typeof(Guid ?));
            this.findDeliveryZonesCaller.AddArg("orderId", typeof(Guid ?));
            this.getSinglePointCaller = new RemoteMethodCaller("DeliveryOrderGeocodeService", "getSinglePoint");
            this.getSinglePointCaller.AddArg("deliveryAddress", typeof(string));
        }

        /// <summary>
        /// Finds delivery zones for the address
        /// </summary>
        /// <param name="deliveryAddress">Textual representation of the address</param>
        /// <param name="deliveryAddressPoint">Delivery zone address point (if specified and within polygon deliveryProcessingTime is calculated using deliveryAddressPoint point</param>
        /// <param name="deliveryId">Delivery id</param>
        /// <param name="orderId">Order id</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<DeliveryGeocodeResponse> FindDeliveryZones(string deliveryAddress, DeliveryZonePoint deliveryAddressPoint, Guid ? deliveryId, Guid ? orderId)
        {
            // The two Guid? values are positionally interchangeable, so deliveryId must stay
            // before orderId.
            return this.findDeliveryZonesCaller.CreateCall<DeliveryGeocodeResponse>(deliveryAddress, deliveryAddressPoint, deliveryId, orderId);
        }
        
        /// <summary>
        /// Gets coordinates of single point address
        /// </summary>
        /// <param name="deliveryAddress">Textual representation of the address</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<DeliveryGeocodeResponse> GetSinglePoint(string deliveryAddress)
        {
            // Only the address text is sent, and the result has the same DeliveryGeocodeResponse
            // type as the zone search.
            return this.getSinglePointCaller.CreateCall<DeliveryGeocodeResponse>(deliveryAddress);
        }
        
        /// <summary>
        /// Finds delivery zones for the address
        /// </summary>
        /// <param name="deliveryAddress">Textual representation of the address</param>
        /// <param name="deliveryAddressPoint">Delivery zone address point (if specified and within polygon deliveryProcessingTime is calculated using deliveryAddressPoint point</param>
        /// <param name="deliveryId">Delivery id</param>
        /// <param name="orderId">Order id</param>
        public void FindDeliveryZones(string deliveryAddress, DeliveryZonePoint deliveryAddressPoint, Guid ? deliveryId, Guid ? orderId, AsyncErrorHandler errorHandler, Action<DeliveryGeocodeResponse> resultHandler)
        {
            this.findDeliveryZonesCaller.CallAsync<DeliveryGeocodeResponse>(new object[] { deliveryAddress, deliveryAddressPoint, deliveryId, orderId }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Gets coordinates of single point address
        /// </summary>
        /// <param name="deliveryAddress">Textual representation of the address</param>
        public void GetSinglePoint(string deliveryAddress, AsyncErrorHandler errorHandler, Action<DeliveryGeocodeResponse> resultHandler)
        {
            this.getSinglePointCaller.CallAsync<DeliveryGeocodeResponse>(new object[] { deliveryAddress }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Finds delivery zones for the address
        /// </summary>
        /// <param name="deliveryAddress">Textual representation of the address</param>
        /// <param name="deliveryAddressPoint">Delivery zone address point (if specified and within polygon deliveryProcessingTime is calculated using deliveryAddressPoint point</param>
        /// <param name="deliveryId">Delivery id</param>
        /// <param name="orderId">Order id</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<DeliveryGeocodeResponse> FindDeliveryZones(string deliveryAddress, DeliveryZonePoint deliveryAddressPoint, Guid ? deliveryId, Guid ? orderId, object asyncState, TimeSpan? requestTimeout = null)
        {
            // asyncState and requestTimeout are given to the caller and are not sent as remote
            // arguments.
            return this.findDeliveryZonesCaller.Call<DeliveryGeocodeResponse>(new object[] { deliveryAddress, deliveryAddressPoint, deliveryId, orderId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Gets coordinates of single point address
        /// </summary>
        /// <param name="deliveryAddress">Textual representation of the address</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<DeliveryGeocodeResponse> GetSinglePoint(string deliveryAddress, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getSinglePointCaller.Call<DeliveryGeocodeResponse>(new object[] { deliveryAddress }, asyncState, requestTimeout);
        }
    }
}
#pragma warning restore 1591
