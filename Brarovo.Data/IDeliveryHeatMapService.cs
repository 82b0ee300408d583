/*
 * Declares one call that builds a DeliveryHeatMapInfo, offered in the usual Task,
 * IServiceMethodCall and callback forms. Its inputs are a nullable date range, a polygon side
 * length in meters, a report type and a marketing source.
 */
using Brarovo.Data;
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDeliveryHeatMapService
    {
        /// <summary>
        /// polygonSideInMeters is an int, so cells can only be sized in whole meters, for example
        /// 500 but not 499.5.
        /// </summary>
        System.Threading.Tasks.Task<DeliveryHeatMapInfo> GetDeliveryHeatMap(Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, int polygonSideInMeters, DeliveryHeatMapReportType heatMapReportType, MarketingSource marketingSource, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DeliveryHeatMapInfo> GetDeliveryHeatMap(Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, int polygonSideInMeters, DeliveryHeatMapReportType heatMapReportType, MarketingSource marketingSource);

        void GetDeliveryHeatMap(Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, int polygonSideInMeters, DeliveryHeatMapReportType heatMapReportType, MarketingSource marketingSource, AsyncErrorHandler errorHandler, Action<DeliveryHeatMapInfo> resultHandler);
    }
}
