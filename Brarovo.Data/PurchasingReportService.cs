/*
 * Wraps the single buildReport method of the remote "purchasingReport" service. The constructor
 * sets up one caller with a date range and sets of suppliers and stores. Three overloads share
 * that caller: CreateCall returns an IServiceMethodCall, CallAsync uses a result and an error
 * callback, and Call returns a Task with asyncState and an optional timeout.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.ServiceModel;
using IxteMex.Api.Data;

namespace Brarovo.Data
{
    internal class PurchasingReportService : IPurchasingReportService
    {
        private readonly RemoteMethodCaller buildReportCaller;


        internal PurchasingReportService()
        {
            buildReportCaller = new RemoteMethodCaller("purchasingReport", "buildReport");
            buildReportCaller.AddArg("dateFrom", typeof(DateTime?));
            buildReportCaller.AddArg("dateTo", typeof(DateTime?));
            // Suppliers and stores are HashSets, so an entry that equals another under its type's
            // equality appears once. The two dates before them are nullable.
            buildReportCaller.AddArg("suppliers", typeof(HashSet<User>));
            buildReportCaller.AddArg("stores", typeof(HashSet<Store>));
        }


        public IServiceMethodCall<ICollection<PurchasingReportRecord>> BuildReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> suppliers, HashSet<Store> stores)
        {
            // The array order (dateFrom, dateTo, suppliers, stores) follows the AddArg order in
            // the constructor.
            return buildReportCaller.CreateCall<ICollection<PurchasingReportRecord>>(
                new Object[] { dateFrom, dateTo, suppliers, stores });
        }



        public void BuildReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> suppliers, HashSet<Store> stores, AsyncErrorHandler errorHandler, Action<ICollection<PurchasingReportRecord>> resultHandler)
        {
            // resultHandler goes to CallAsync before errorHandler, the reverse of this method's
            // parameter order.
            buildReportCaller.CallAsync(
                new Object[] { dateFrom, dateTo, suppliers, stores }, resultHandler, errorHandler);
        }

        public Task<ICollection<PurchasingReportRecord>> BuildReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> suppliers, HashSet<Store> stores, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return buildReportCaller.Call<ICollection<PurchasingReportRecord>>(
                new Object[] { dateFrom, dateTo, suppliers, stores }, asyncState, requestTimeout);
        }
    }
}
