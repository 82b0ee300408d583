/*
 * Declares geocoding calls for delivery addresses, both returning a DeliveryGeocodeResponse in the
 * usual three forms. FindDeliveryZones takes an address string, a DeliveryZonePoint and nullable
 * delivery and order ids, while GetSinglePoint takes the address alone.
 */
using Brarovo.Data;
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDeliveryOrderGeocodeService
    {
        /// <summary>
        /// The address string and point travel side by side. The delivery and order ids are both
        /// Nullable&lt;Guid&gt;, so the signature admits null for either.
        /// </summary>
        System.Threading.Tasks.Task<DeliveryGeocodeResponse> FindDeliveryZones(string deliveryAddress, DeliveryZonePoint deliveryAddressPoint, Nullable<System.Guid> deliveryId, Nullable<System.Guid> orderId, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DeliveryGeocodeResponse> FindDeliveryZones(string deliveryAddress, DeliveryZonePoint deliveryAddressPoint, Nullable<System.Guid> deliveryId, Nullable<System.Guid> orderId);

        void FindDeliveryZones(string deliveryAddress, DeliveryZonePoint deliveryAddressPoint, Nullable<System.Guid> deliveryId, Nullable<System.Guid> orderId, AsyncErrorHandler errorHandler, Action<DeliveryGeocodeResponse> resultHandler);


        /// <summary>
        /// Shares the DeliveryGeocodeResponse result type with FindDeliveryZones, so callers read
        /// both answers through one type.
        /// </summary>
        System.Threading.Tasks.Task<DeliveryGeocodeResponse> GetSinglePoint(string deliveryAddress, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DeliveryGeocodeResponse> GetSinglePoint(string deliveryAddress);

        void GetSinglePoint(string deliveryAddress, AsyncErrorHandler errorHandler, Action<DeliveryGeocodeResponse> resultHandler);
    }
}
