/*
 * Declares client calls for OLAP reports: building one or several reports, reading the columns
 * available for a report type, querying distinct field values and saving report presets. A report
 * is described by an OlapReports value, string field names for row grouping, column grouping and
 * aggregation, and a string-keyed dictionary of FilterCriteria. Each operation comes in a form
 * returning IServiceMethodCall<T>, a callback form with AsyncErrorHandler and a result Action, and
 * a Task form with asyncState and an optional requestTimeout.
 */
using System;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// The three forms of each operation share the leading parameters and the result type.
    /// </summary>
    public interface IOlapReportService
    {
        /// <summary>
        /// This and UniqueValues have the same parameter and result types. The result maps a string
        /// key to a collection of untyped object values.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<string, System.Collections.Generic.ICollection<object>>> ActualUniqueValues(OlapReports olapReportType, ICollection<string> fields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters);
        /// <summary>
        /// buildSummary is a nullable bool, so null is accepted as well as true or false. Three
        /// separate string collections give the row grouping, the column grouping and the
        /// aggregated fields.
        /// </summary>
        IServiceMethodCall<Report> BuildReport(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, ICollection<string> groupByRowFields, ICollection<string> groupByColFields, ICollection<string> aggregateFields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters);
        /// <summary>
        /// This call has exactly the parameters and result type of BuildReport, so callers can
        /// switch between them without changing any arguments.
        /// </summary>
        IServiceMethodCall<Report> BuildReportLocalized(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, ICollection<string> groupByRowFields, ICollection<string> groupByColFields, ICollection<string> aggregateFields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters);
        /// <summary>
        /// The settings arrive as a collection of OlapReportSetting wrapped in ByValue, with a
        /// single buildSummary value for the whole call. The result is a List&lt;Report&gt;.
        /// </summary>
        IServiceMethodCall<List<Report>> BuildReports(ICollection<ByValue<OlapReportSetting>> reportsSettings, System.Nullable<System.Boolean> buildSummary);
        /// <summary>
        /// Only the report type is needed. The result is a dictionary of OlapReportColumn keyed by
        /// string.
        /// </summary>
        IServiceMethodCall<Dictionary<string, OlapReportColumn>> GetAvailableColumns(OlapReports olapReportType);
        /// <summary>
        /// A preset uses the same ByValue&lt;OlapReportSetting&gt; wrapper as BuildReports, so
        /// saved and built settings share one type. The result is untyped object.
        /// </summary>
        IServiceMethodCall<object> SaveOrUpdateOlapReportPreset(ByValue<OlapReportSetting> preset);
        IServiceMethodCall<Dictionary<string, ICollection<object>>> UniqueValues(OlapReports olapReportType, ICollection<string> fields, Dictionary<string, FilterCriteria> filters);
        /// <summary>
        /// The callback forms return void and deliver the result only through resultHandler or
        /// errorHandler.
        /// </summary>
        void ActualUniqueValues(OlapReports olapReportType, ICollection<string> fields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<string, System.Collections.Generic.ICollection<object>>> resultHandler);
        void BuildReport(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, ICollection<string> groupByRowFields, ICollection<string> groupByColFields, ICollection<string> aggregateFields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters, AsyncErrorHandler errorHandler, System.Action<Report> resultHandler);
        void BuildReportLocalized(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, ICollection<string> groupByRowFields, ICollection<string> groupByColFields, ICollection<string> aggregateFields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters, AsyncErrorHandler errorHandler, System.Action<Report> resultHandler);
        void BuildReports(ICollection<ByValue<OlapReportSetting>> reportsSettings, System.Nullable<System.Boolean> buildSummary, AsyncErrorHandler errorHandler, System.Action<List<Report>> resultHandler);
        void GetAvailableColumns(OlapReports olapReportType, AsyncErrorHandler errorHandler, System.Action<Dictionary<string, OlapReportColumn>> resultHandler);
        void SaveOrUpdateOlapReportPreset(ByValue<OlapReportSetting> preset, AsyncErrorHandler errorHandler, System.Action resultHandler);
        void UniqueValues(OlapReports olapReportType, ICollection<string> fields, Dictionary<string, FilterCriteria> filters, AsyncErrorHandler errorHandler, System.Action<Dictionary<string, ICollection<object>>> resultHandler);
        /// <summary>
        /// The Task forms append asyncState and a requestTimeout that defaults to null.
        /// </summary>
        Task<System.Collections.Generic.Dictionary<string, System.Collections.Generic.ICollection<object>>> ActualUniqueValues(OlapReports olapReportType, ICollection<string> fields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters, object asyncState, TimeSpan? requestTimeout = null);
        Task<Report> BuildReport(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, ICollection<string> groupByRowFields, ICollection<string> groupByColFields, ICollection<string> aggregateFields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters, object asyncState, TimeSpan? requestTimeout = null);
        Task<Report> BuildReportLocalized(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, ICollection<string> groupByRowFields, ICollection<string> groupByColFields, ICollection<string> aggregateFields, System.Collections.Generic.Dictionary<string, FilterCriteria> filters, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<Report>> BuildReports(ICollection<ByValue<OlapReportSetting>> reportsSettings, System.Nullable<System.Boolean> buildSummary, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<string, OlapReportColumn>> GetAvailableColumns(OlapReports olapReportType, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SaveOrUpdateOlapReportPreset(ByValue<OlapReportSetting> preset, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<string, ICollection<object>>> UniqueValues(OlapReports olapReportType, ICollection<string> fields, Dictionary<string, FilterCriteria> filters, object asyncState, TimeSpan? requestTimeout = null);
    }
}
