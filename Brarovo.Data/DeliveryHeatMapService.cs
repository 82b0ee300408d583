/*
 * Requests a delivery heat map from the deliveryHeatMapInfoCalculate remote service through one
 * RemoteMethodCaller. The constructor registers five arguments in order: two nullable dates, a
 * polygon side length in meters, a report type and a marketing source. Each GetDeliveryHeatMap
 * overload sends its values in that same order. The result comes back as a call object, through
 * callbacks, or as a Task with async state and an optional timeout.
 */
using System;
using Brarovo.Framework.Async;
using Brarovo.Framework.DependencyInjection.Attributes;
using Brarovo.Framework.Services.Remote;

namespace Brarovo.Data
{
	internal class DeliveryHeatMapService : IDeliveryHeatMapService
	{
		internal DeliveryHeatMapService()
		{
			getDeliveryHeatMapCaller = new RemoteMethodCaller("deliveryHeatMapInfoCalculate", "getDeliveryHeatMap");
			getDeliveryHeatMapCaller.AddArg("dateFrom", typeof(DateTime?));
			getDeliveryHeatMapCaller.AddArg("dateTo", typeof(DateTime?));
			// Only the two dates are nullable. The side length, report type and marketing source
			// always carry a value.
			getDeliveryHeatMapCaller.AddArg("polygonSideInMeters", typeof(Int32));
			getDeliveryHeatMapCaller.AddArg("heatMapReportType", typeof(DeliveryHeatMapReportType));
			getDeliveryHeatMapCaller.AddArg("marketingSource", typeof(MarketingSource));
		}

		public IServiceMethodCall<DeliveryHeatMapInfo> GetDeliveryHeatMap(DateTime? dateFrom, DateTime? dateTo, Int32 polygonSideInMeters, DeliveryHeatMapReportType heatMapReportType, MarketingSource marketingSource)
		{
			return getDeliveryHeatMapCaller.CreateCall<DeliveryHeatMapInfo>(new object[] { dateFrom, dateTo, polygonSideInMeters, heatMapReportType, marketingSource });
		}

		public void GetDeliveryHeatMap(DateTime? dateFrom, DateTime? dateTo, Int32 polygonSideInMeters, DeliveryHeatMapReportType heatMapReportType, MarketingSource marketingSource, AsyncErrorHandler errorHandler, Action<DeliveryHeatMapInfo> resultHandler)
		{
			getDeliveryHeatMapCaller.CallAsync(new object[] { dateFrom, dateTo, polygonSideInMeters, heatMapReportType, marketingSource }, resultHandler, errorHandler);
		}

		#region Async methods implementation

		public System.Threading.Tasks.Task<DeliveryHeatMapInfo> GetDeliveryHeatMap(
			DateTime? dateFrom, 
			DateTime? dateTo, 
			Int32 polygonSideInMeters, 
			DeliveryHeatMapReportType heatMapReportType, 
			MarketingSource marketingSource,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			// requestTimeout defaults to null when the caller omits it and is passed on as is.
			return getDeliveryHeatMapCaller.Call<DeliveryHeatMapInfo>(new object[] { dateFrom, dateTo, polygonSideInMeters, heatMapReportType, marketingSource }, asyncState, requestTimeout);
		}

		#endregion

		private readonly RemoteMethodCaller getDeliveryHeatMapCaller;
	}
}
