/*
 * Wraps the remote getProductMoveReport operation of GoodMoveReportService in three client
 * methods. The constructor registers the five argument names and types once on a single
 * RemoteMethodCaller. Each overload then packs its parameters into a positional object array in
 * that same order and hands it to the caller. The overloads differ only in how the result comes
 * back: as a call object, through callbacks, or as a Task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

// ReSharper disable InconsistentNaming
namespace Brarovo.Data.V3
{
    /// <inheritdoc />
    internal class GoodMoveReportService : IGoodMoveReportService
    {
        /// <summary>
        /// Built in the constructor and reused by every overload; its registered argument list
        /// fixes the order the object arrays below must follow.
        /// </summary>
        private readonly RemoteMethodCaller getProductMoveReportCaller;

        internal GoodMoveReportService()
        {
            getProductMoveReportCaller = new RemoteMethodCaller("GoodMoveReportService", "getProductMoveReport");
            getProductMoveReportCaller.AddArg("product", typeof(Product));
            getProductMoveReportCaller.AddArg("stores", typeof(ICollection<Store>));
            getProductMoveReportCaller.AddArg("dateFrom", typeof(DateTime?));
            getProductMoveReportCaller.AddArg("dateTo", typeof(DateTime?));
            getProductMoveReportCaller.AddArg("includeCostDetalization", typeof(bool));
        }

        #region Вызовы методов

        public IServiceMethodCall<GoodMoveReportData> GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization)
        {
            return getProductMoveReportCaller.CreateCall<GoodMoveReportData>(new object[] { product, stores, dateFrom, dateTo, includeCostDetalization });
        }

        #endregion

        #region Асинхронные вызовы методов

        /// <summary>
        /// This signature lists errorHandler before resultHandler, but CallAsync receives them the
        /// other way round, so both positions must stay swapped if either signature changes.
        /// </summary>
        public void GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization, AsyncErrorHandler errorHandler, Action<GoodMoveReportData> resultHandler)
        {
            getProductMoveReportCaller.CallAsync<GoodMoveReportData>(new object[] { product, stores, dateFrom, dateTo, includeCostDetalization }, resultHandler, errorHandler);
        }

        #endregion

        /// <summary>
        /// requestTimeout defaults to null and is forwarded unchanged, as is asyncState.
        /// </summary>
        public Task<GoodMoveReportData> GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getProductMoveReportCaller.Call<GoodMoveReportData>(new object[] { product, stores, dateFrom, dateTo, includeCostDetalization }, asyncState, requestTimeout);
        }
    }
}
// ReSharper restore InconsistentNaming
