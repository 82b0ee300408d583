/*
 * Wraps one remote method, buildAlcoholSalesReport of the "egaisDeclaration" service, which
 * returns an AlcoholJournal. The constructor registers three arguments, two nullable dates and a
 * set of Guid ids, and every overload passes its values in that same order to the shared caller.
 * The overloads differ only in delivery: an IServiceMethodCall from CreateCall, callbacks through
 * CallAsync, or a Task through Call that also carries asyncState and an optional requestTimeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class EgaisDeclarationService : IEgaisDeclarationService
    {
        private readonly RemoteMethodCaller buildAlcoholSalesReportCaller;

        internal EgaisDeclarationService()
        {
            this.buildAlcoholSalesReportCaller = new RemoteMethodCaller("egaisDeclaration", "buildAlcoholSalesReport");
            this.buildAlcoholSalesReportCaller.AddArg("dateFrom", typeof(DateTime?));
            this.buildAlcoholSalesReportCaller.AddArg("dateTo", typeof(DateTime?));
            this.buildAlcoholSalesReportCaller.AddArg("egaisDocumentsIds", typeof(HashSet<Guid>));
        }
        public IServiceMethodCall<AlcoholJournal> BuildAlcoholSalesReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<Guid> egaisDocumentsIds)
        {
            return this.buildAlcoholSalesReportCaller.CreateCall<AlcoholJournal>(new object[] { dateFrom,
            dateTo,
            egaisDocumentsIds });
        }
        /// <summary>
        /// CallAsync receives resultHandler before errorHandler, the reverse of this method's own
        /// parameter order.
        /// </summary>
        public void BuildAlcoholSalesReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<Guid> egaisDocumentsIds, AsyncErrorHandler errorHandler, Action<AlcoholJournal> resultHandler)
        {
            this.buildAlcoholSalesReportCaller.CallAsync<AlcoholJournal>(new object[] { dateFrom,
            dateTo,
            egaisDocumentsIds }, resultHandler, errorHandler);
        }
        public Task<AlcoholJournal> BuildAlcoholSalesReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<Guid> egaisDocumentsIds, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.buildAlcoholSalesReportCaller.Call<AlcoholJournal>(new object[] { dateFrom,
            dateTo,
            egaisDocumentsIds }, asyncState, requestTimeout);
        }
    }
}
