#pragma warning disable 1591
namespace Brarovo.Data.V3
{
    using System;
    using System.Threading.Tasks;
    using System.ServiceModel;
    /// <summary>
    /// Client proxy for the remote delivery heat map report.
    /// </summary>
    internal class DeliveryHeatMapService : IDeliveryHeatMapService
    {
        private readonly RemoteMethodCaller getDeliveryHeatMapCaller;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryHeatMapService"/>
        /// </summary>
        internal DeliveryHeatMapService()
        {
            this.getDeliveryHeatMapCaller = new RemoteMethodCaller("DeliveryHeatMapService", "getDeliveryHeatMap");
            // Both date bounds are nullable and are passed unchecked, so open-ended or reversed
            // periods reach the server as given.
            this.getDeliveryHeatMapCaller.AddArg("dateFrom", typeof(DateTime ? ));
            this.getDeliveryHeatMapCaller.AddArg("dateTo", typeof(DateTime ? ));
            // Side length in meters of each square cell. It is not validated here, so zero or a
            // negative value is sent unchanged.
            this.getDeliveryHeatMapCaller.AddArg("polygonSideInMeters", typeof(int));
            this.getDeliveryHeatMapCaller.AddArg("heatMapReportType", typeof(DeliveryHeatMapReportType));
            // The marketing source is optional according to the parameter docs, and null is passed
            // through as given.
            this.getDeliveryHeatMapCaller.AddArg("marketingSource", typeof(MarketingSource));
        }

        /// <summary>
        /// Gets information on delivery requests per region
        /// </summary>
        /// <param name="dateFrom">Start of period to get data for</param>
        /// <param name="dateTo">End of period to get data for</param>
        /// <param name="polygonSideInMeters">Side of square region in meters</param>
        /// <param name="heatMapReportType">Type of delivery heat map report (assembly or delivery time)</param>
        /// <param name="marketingSource">Marketing source to filter by. Optional parameter.</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<DeliveryHeatMapInfo> GetDeliveryHeatMap(DateTime ? dateFrom, DateTime ? dateTo, int polygonSideInMeters, DeliveryHeatMapReportType heatMapReportType, MarketingSource marketingSource)
        {
            // Five values in AddArg order. dateFrom and dateTo share a type and would not be
            // caught by the compiler if swapped.
            return this.getDeliveryHeatMapCaller.CreateCall<DeliveryHeatMapInfo>(dateFrom, dateTo, polygonSideInMeters, heatMapReportType, marketingSource);
        }
        
        /// <summary>
        /// Gets information on delivery requests per region
        /// </summary>
        /// <param name="dateFrom">Start of period to get data for</param>
        /// <param name="dateTo">End of period to get data for</param>
        /// <param name="polygonSideInMeters">Side of square region in meters</param>
        /// <param name="heatMapReportType">Type of delivery heat map report (assembly or delivery time)</param>
        /// <param name="marketingSource">Marketing source to filter by. Optional parameter.</param>
        public void GetDeliveryHeatMap(DateTime ? dateFrom, DateTime ? dateTo, int polygonSideInMeters, DeliveryHeatMapReportType heatMapReportType, MarketingSource marketingSource, AsyncErrorHandler errorHandler, Action<DeliveryHeatMapInfo> resultHandler)
        {
            this.getDeliveryHeatMapCaller.CallAsync<DeliveryHeatMapInfo>(new object[] { dateFrom, dateTo, polygonSideInMeters, heatMapReportType, marketingSource }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Gets information on delivery requests per region
        /// </summary>
        /// <param name="dateFrom">Start of period to get data for</param>
        /// <param name="dateTo">End of period to get data for</param>
        /// <param name="polygonSideInMeters">Side of square region in meters</param>
        /// <param name="heatMapReportType">Type of delivery heat map report (assembly or delivery time)</param>
        /// <param name="marketingSource">Marketing source to filter by. Optional parameter.</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<DeliveryHeatMapInfo> GetDeliveryHeatMap(DateTime ? dateFrom, DateTime ? dateTo, int polygonSideInMeters, DeliveryHeatMapReportType heatMapReportType, MarketingSource marketingSource, object asyncState, TimeSpan? requestTimeout = null)
        {
            // The packed array must stay in the same five-element order as the AddArg declarations
            // in the constructor.
            return this.getDeliveryHeatMapCaller.Call<DeliveryHeatMapInfo>(new object[] { dateFrom, dateTo, polygonSideInMeters, heatMapReportType, marketingSource }, asyncState, requestTimeout);
        }
    }
}
#pragma warning restore 1591
