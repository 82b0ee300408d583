/*
 * Declares the client contract for building sales analysis reports. Each of its two operations
 * appears as an IServiceMethodCall, as a callback pair and as a Task with async state and an
 * optional timeout, all with the same leading parameters. Both operations filter by nullable
 * dates, an XyzAnalysisInterval, three sets of Guid filters and a food-cost flag.
 */
using System.Threading.Tasks;
using Brarovo.Framework;
using Brarovo.Framework.Commands;
using Brarovo.Framework.Commands.Data;
using Brarovo.Framework.Tasks;
using Brarovo.Framework.Wcf.Client;

namespace Brarovo.Data
{
    public interface ISalesAnalysisService
    {
        #region Service method calls

        /// <summary>
        /// Builds one report. Store, group and category filters are HashSet&lt;Guid&gt;, so
        /// duplicate ids collapse before the call. Both dates are nullable.
        /// </summary>
        IServiceMethodCall<SalesAnalysisReport> Build(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport);

        /// <summary>
        /// Adds a second, base date range before the interval and returns a list of reports instead
        /// of one. The remaining parameters match Build in order.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<SalesAnalysisReport>> BuildReports(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Nullable<System.DateTime> baseDateFrom, System.Nullable<System.DateTime> baseDateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport);
        #endregion

        #region Callback counterparts for sync methods

        void Build(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport, AsyncErrorHandler errorHandler, System.Action<SalesAnalysisReport> resultHandler);

        void BuildReports(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Nullable<System.DateTime> baseDateFrom, System.Nullable<System.DateTime> baseDateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<SalesAnalysisReport>> resultHandler);
        #endregion

        #region Asynchronous counterparts for sync methods

        /// <summary>
        /// asyncState has no default here, which keeps this overload apart from the
        /// IServiceMethodCall form.
        /// </summary>
        Task<SalesAnalysisReport> Build(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<System.Collections.Generic.List<SalesAnalysisReport>> BuildReports(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Nullable<System.DateTime> baseDateFrom, System.Nullable<System.DateTime> baseDateTo, XyzAnalysisInterval xyzAnalysisInterval, System.Collections.Generic.HashSet<System.Guid> storeFilter, System.Collections.Generic.HashSet<System.Guid> groupFilter, System.Collections.Generic.HashSet<System.Guid> categoryFilter, bool isFoodcostReport, object asyncState, System.TimeSpan? requestTimeout = null);
        #endregion
    }
}
