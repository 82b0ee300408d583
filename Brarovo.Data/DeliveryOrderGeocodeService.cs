/*
 * Geocodes delivery addresses through two methods of the deliveryOrderGeocode remote service, both
 * answering with a DeliveryGeocodeResponse. findDeliveryZones takes a text address, a
 * DeliveryZonePoint and two nullable ids, while getSinglePoint takes the address text alone. Each
 * method has a deferred-call overload, a callback overload and a Task overload, and all of them
 * pack values in the order registered in the constructor.
 */
using System;
using Brarovo.Framework.Async;
using Brarovo.Framework.DependencyInjection.Attributes;
using Brarovo.Framework.ResponseProcessing;
using Brarovo.Framework.Security;
using Brarovo.Framework.Services.Remote;

namespace Brarovo.Data
{
	internal class DeliveryOrderGeocodeService : IDeliveryOrderGeocodeService 
	{
		internal DeliveryOrderGeocodeService()
		{
			findDeliveryZonesCaller = new RemoteMethodCaller("deliveryOrderGeocode", "findDeliveryZones");
			// Four arguments are registered in a fixed order: the text address, the point, then
			// the delivery id and the order id. Both ids may be null.
			findDeliveryZonesCaller.AddArg("deliveryAddress", typeof(String));
			findDeliveryZonesCaller.AddArg("deliveryAddressPoint", typeof(DeliveryZonePoint));
			findDeliveryZonesCaller.AddArg("deliveryId", typeof(Guid?));
			findDeliveryZonesCaller.AddArg("orderId", typeof(Guid?));
			getSinglePointCaller = new RemoteMethodCaller("deliveryOrderGeocode", "getSinglePoint");
			// getSinglePoint registers only the address string, so its overloads send a
			// one-element array.
			getSinglePointCaller.AddArg("deliveryAddress", typeof(String));
		}
		/// <summary>
		/// The two Guid? ids share a type, so the compiler will not catch a swap. Keep deliveryId
		/// before orderId, as registered.
		/// </summary>
		public IServiceMethodCall<DeliveryGeocodeResponse> FindDeliveryZones(String deliveryAddress, DeliveryZonePoint deliveryAddressPoint, Guid? deliveryId, Guid? orderId)
		{
			return findDeliveryZonesCaller.CreateCall<DeliveryGeocodeResponse>(new object[] { deliveryAddress, deliveryAddressPoint, deliveryId, orderId });
		}
		public IServiceMethodCall<DeliveryGeocodeResponse> GetSinglePoint(String deliveryAddress)
		{
			return getSinglePointCaller.CreateCall<DeliveryGeocodeResponse>(new object[] { deliveryAddress });
		}
		public void FindDeliveryZones(String deliveryAddress, DeliveryZonePoint deliveryAddressPoint, Guid? deliveryId, Guid? orderId, AsyncErrorHandler errorHandler, Action<DeliveryGeocodeResponse> resultHandler)
		{
			findDeliveryZonesCaller.CallAsync(new object[] { deliveryAddress, deliveryAddressPoint, deliveryId, orderId }, resultHandler, errorHandler);
		}
		public void GetSinglePoint(String deliveryAddress, AsyncErrorHandler errorHandler, Action<DeliveryGeocodeResponse> resultHandler)
		{
			getSinglePointCaller.CallAsync(new object[] { deliveryAddress }, resultHandler, errorHandler);
		}
		#region Async methods implementation
		public System.Threading.Tasks.Task<DeliveryGeocodeResponse> FindDeliveryZones(
			String deliveryAddress, 
			DeliveryZonePoint deliveryAddressPoint, 
			Guid? deliveryId, 
			Guid? orderId,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return findDeliveryZonesCaller.Call<DeliveryGeocodeResponse>(new object[] { deliveryAddress, deliveryAddressPoint, deliveryId, orderId }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<DeliveryGeocodeResponse> GetSinglePoint(
			String deliveryAddress,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getSinglePointCaller.Call<DeliveryGeocodeResponse>(new object[] { deliveryAddress }, asyncState, requestTimeout);
		}
		#endregion
		/// <summary>
		/// Each caller is shared by all three overloads of its method.
		/// </summary>
		private readonly RemoteMethodCaller findDeliveryZonesCaller;
		private readonly RemoteMethodCaller getSinglePointCaller;
	}
}
