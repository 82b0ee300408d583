/*
 * Exposes the seven operations of the remote "olapReport" service as client-side methods. The
 * constructor builds one RemoteMethodCaller per operation, giving it the remote method name and
 * its typed arguments in order. Each operation then comes in three shapes that share that caller.
 * CreateCall returns an IServiceMethodCall object. CallAsync reports through a result callback and
 * an AsyncErrorHandler. Call returns a Task and takes an asyncState object and an optional request
 * timeout. No method does more than pack its parameters into an Object array and pass it on, so
 * handling of null, empty or failing input is left to the caller and the remote side.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.ServiceModel;
using IxteMex.Api.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Internal, with an internal constructor, so instances can only be created from this assembly
    /// or from assemblies it grants internal access.
    /// </summary>
    internal class OlapReportService : IOlapReportService
    {
        /// <summary>
        /// Each caller is readonly, set once in the constructor and reused by every later call, so
        /// the three overloads of one operation share one caller instance.
        /// </summary>
        private readonly RemoteMethodCaller actualUniqueValuesCaller;
        private readonly RemoteMethodCaller buildReportCaller;
        /// <summary>
        /// Kept apart from buildReportCaller although it registers the same six arguments, because
        /// it targets the separate remote method "buildReportLocalized".
        /// </summary>
        private readonly RemoteMethodCaller buildReportLocalizedCaller;
        private readonly RemoteMethodCaller buildReportsCaller;
        private readonly RemoteMethodCaller getAvailableColumnsCaller;
        private readonly RemoteMethodCaller saveOrUpdateOlapReportPresetCaller;
        private readonly RemoteMethodCaller uniqueValuesCaller;


        /// <summary>
        /// Registers every remote method and its arguments. The AddArg order here is the order in
        /// which the public methods below place values in their Object arrays, so adding, removing
        /// or reordering a parameter means changing both places together.
        /// </summary>
        internal OlapReportService()
        {
            actualUniqueValuesCaller = new RemoteMethodCaller("olapReport", "actualUniqueValues");
            // The first argument of this operation. The same three-argument shape is repeated for
            // uniqueValues further down.
            actualUniqueValuesCaller.AddArg("olapReportType", typeof(OlapReports));
            actualUniqueValuesCaller.AddArg("fields", typeof(ICollection<String>));
            // Filters are keyed by string, one FilterCriteria per key, so a Dictionary cannot
            // carry two criteria for the same key.
            actualUniqueValuesCaller.AddArg("filters", typeof(Dictionary<String, FilterCriteria>));

            buildReportCaller = new RemoteMethodCaller("olapReport", "buildReport");
            buildReportCaller.AddArg("olapReportType", typeof(OlapReports));
            // Declared as a nullable Boolean, so null can be passed as well as true or false,
            // unlike the plain Boolean flags registered by the sales report service.
            buildReportCaller.AddArg("buildSummary", typeof(Boolean?));
            // The three field lists are separate arguments in row, column, aggregate order.
            // BuildReport and BuildReportLocalized put them into their arrays in that same order.
            buildReportCaller.AddArg("groupByRowFields", typeof(ICollection<String>));
            buildReportCaller.AddArg("groupByColFields", typeof(ICollection<String>));
            buildReportCaller.AddArg("aggregateFields", typeof(ICollection<String>));
            buildReportCaller.AddArg("filters", typeof(Dictionary<String, FilterCriteria>));

            buildReportLocalizedCaller = new RemoteMethodCaller("olapReport", "buildReportLocalized");
            buildReportLocalizedCaller.AddArg("olapReportType", typeof(OlapReports));
            buildReportLocalizedCaller.AddArg("buildSummary", typeof(Boolean?));
            buildReportLocalizedCaller.AddArg("groupByRowFields", typeof(ICollection<String>));
            buildReportLocalizedCaller.AddArg("groupByColFields", typeof(ICollection<String>));
            buildReportLocalizedCaller.AddArg("aggregateFields", typeof(ICollection<String>));
            buildReportLocalizedCaller.AddArg("filters", typeof(Dictionary<String, FilterCriteria>));

            buildReportsCaller = new RemoteMethodCaller("olapReport", "buildReports");
            // One remote call carries a whole collection of settings, each wrapped in ByValue. The
            // single buildSummary argument registered after it applies to the call as a whole, not
            // per setting.
            buildReportsCaller.AddArg("reportsSettings", typeof(ICollection<ByValue<OlapReportSetting>>));
            buildReportsCaller.AddArg("buildSummary", typeof(Boolean?));

            getAvailableColumnsCaller = new RemoteMethodCaller("olapReport", "getAvailableColumns");
            // The only argument. The matching methods below type the result as a dictionary from
            // string to OlapReportColumn.
            getAvailableColumnsCaller.AddArg("olapReportType", typeof(OlapReports));

            saveOrUpdateOlapReportPresetCaller = new RemoteMethodCaller("olapReport", "saveOrUpdateOlapReportPreset");
            // A single ByValue-wrapped OlapReportSetting, the same wrapper that buildReports uses
            // for each element of its collection.
            saveOrUpdateOlapReportPresetCaller.AddArg("preset", typeof(ByValue<OlapReportSetting>));

            uniqueValuesCaller = new RemoteMethodCaller("olapReport", "uniqueValues");
            uniqueValuesCaller.AddArg("olapReportType", typeof(OlapReports));
            uniqueValuesCaller.AddArg("fields", typeof(ICollection<String>));
            // Registers exactly the same arguments as actualUniqueValues; only the remote method
            // name differs.
            uniqueValuesCaller.AddArg("filters", typeof(Dictionary<String, FilterCriteria>));
        }


        /// <summary>
        /// Returns whatever CreateCall builds for these three values. The result is typed as a
        /// dictionary from string to an untyped collection of Object values.
        /// </summary>
        public IServiceMethodCall<Dictionary<String, ICollection<Object>>> ActualUniqueValues(OlapReports olapReportType, ICollection<String> fields, Dictionary<String, FilterCriteria> filters)
        {
            return actualUniqueValuesCaller.CreateCall<Dictionary<String, ICollection<Object>>>(
                new Object[] { olapReportType, fields, filters });
        }

        /// <summary>
        /// The array holds six values in the constructor's order. A null buildSummary becomes a
        /// null element, while true or false is boxed.
        /// </summary>
        public IServiceMethodCall<Report> BuildReport(OlapReports olapReportType, Boolean? buildSummary, ICollection<String> groupByRowFields, ICollection<String> groupByColFields, ICollection<String> aggregateFields, Dictionary<String, FilterCriteria> filters)
        {
            return buildReportCaller.CreateCall<Report>(
                new Object[] { olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters });
        }

        public IServiceMethodCall<Report> BuildReportLocalized(OlapReports olapReportType, Boolean? buildSummary, ICollection<String> groupByRowFields, ICollection<String> groupByColFields, ICollection<String> aggregateFields, Dictionary<String, FilterCriteria> filters)
        {
            return buildReportLocalizedCaller.CreateCall<Report>(
                new Object[] { olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters });
        }

        /// <summary>
        /// Pairs the settings collection with one buildSummary value and expects a List of Report
        /// back, one result type for the whole batch.
        /// </summary>
        public IServiceMethodCall<List<Report>> BuildReports(ICollection<ByValue<OlapReportSetting>> reportsSettings, Boolean? buildSummary)
        {
            return buildReportsCaller.CreateCall<List<Report>>(
                new Object[] { reportsSettings, buildSummary });
        }

        public IServiceMethodCall<Dictionary<String, OlapReportColumn>> GetAvailableColumns(OlapReports olapReportType)
        {
            return getAvailableColumnsCaller.CreateCall<Dictionary<String, OlapReportColumn>>(
                new Object[] { olapReportType });
        }

        /// <summary>
        /// The result is typed only as Object, and the callback overload below takes a
        /// parameterless Action, so this operation gives callers no typed result.
        /// </summary>
        public IServiceMethodCall<Object> SaveOrUpdateOlapReportPreset(ByValue<OlapReportSetting> preset)
        {
            return saveOrUpdateOlapReportPresetCaller.CreateCall<Object>(
                new Object[] { preset });
        }

        /// <summary>
        /// Same arguments and result type as ActualUniqueValues, but routed through
        /// uniqueValuesCaller and so to the "uniqueValues" remote method.
        /// </summary>
        public IServiceMethodCall<Dictionary<String, ICollection<Object>>> UniqueValues(OlapReports olapReportType, ICollection<String> fields, Dictionary<String, FilterCriteria> filters)
        {
            return uniqueValuesCaller.CreateCall<Dictionary<String, ICollection<Object>>>(
                new Object[] { olapReportType, fields, filters });
        }


        /// <summary>
        /// The callback overloads hand CallAsync the resultHandler before the errorHandler, the
        /// reverse of their own parameter order. Keep that swap when editing any of them.
        /// </summary>
        public void ActualUniqueValues(OlapReports olapReportType, ICollection<String> fields, Dictionary<String, FilterCriteria> filters, AsyncErrorHandler errorHandler, Action<Dictionary<String, ICollection<Object>>> resultHandler)
        {
            // Returns nothing: the outcome reaches the caller only through the two handlers passed
            // here.
            actualUniqueValuesCaller.CallAsync(
                new Object[] { olapReportType, fields, filters }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Same argument array as the CreateCall and Task overloads of BuildReport, so all three
        /// shapes send identical values.
        /// </summary>
        public void BuildReport(OlapReports olapReportType, Boolean? buildSummary, ICollection<String> groupByRowFields, ICollection<String> groupByColFields, ICollection<String> aggregateFields, Dictionary<String, FilterCriteria> filters, AsyncErrorHandler errorHandler, Action<Report> resultHandler)
        {
            buildReportCaller.CallAsync(
                new Object[] { olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters }, resultHandler, errorHandler);
        }

        public void BuildReportLocalized(OlapReports olapReportType, Boolean? buildSummary, ICollection<String> groupByRowFields, ICollection<String> groupByColFields, ICollection<String> aggregateFields, Dictionary<String, FilterCriteria> filters, AsyncErrorHandler errorHandler, Action<Report> resultHandler)
        {
            buildReportLocalizedCaller.CallAsync(
                new Object[] { olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters }, resultHandler, errorHandler);
        }

        public void BuildReports(ICollection<ByValue<OlapReportSetting>> reportsSettings, Boolean? buildSummary, AsyncErrorHandler errorHandler, Action<List<Report>> resultHandler)
        {
            buildReportsCaller.CallAsync(
                new Object[] { reportsSettings, buildSummary }, resultHandler, errorHandler);
        }

        public void GetAvailableColumns(OlapReports olapReportType, AsyncErrorHandler errorHandler, Action<Dictionary<String, OlapReportColumn>> resultHandler)
        {
            getAvailableColumnsCaller.CallAsync(
                new Object[] { olapReportType }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Unlike the other callback overloads, resultHandler is a plain Action with no argument,
        /// matching the Object result type of the other two shapes.
        /// </summary>
        public void SaveOrUpdateOlapReportPreset(ByValue<OlapReportSetting> preset, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveOrUpdateOlapReportPresetCaller.CallAsync(
                new Object[] { preset }, resultHandler, errorHandler);
        }

        public void UniqueValues(OlapReports olapReportType, ICollection<String> fields, Dictionary<String, FilterCriteria> filters, AsyncErrorHandler errorHandler, Action<Dictionary<String, ICollection<Object>>> resultHandler)
        {
            uniqueValuesCaller.CallAsync(
                new Object[] { olapReportType, fields, filters }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The Task overloads forward asyncState unchanged, and forward requestTimeout as null when
        /// the caller omits it.
        /// </summary>
        public Task<Dictionary<String, ICollection<Object>>> ActualUniqueValues(OlapReports olapReportType, ICollection<String> fields, Dictionary<String, FilterCriteria> filters, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return actualUniqueValuesCaller.Call<Dictionary<String, ICollection<Object>>>(
                new Object[] { olapReportType, fields, filters }, asyncState, requestTimeout);
        }
        /// <summary>
        /// Parameter lists of BuildReport and BuildReportLocalized are identical in all three
        /// shapes; only the caller, and so the remote method name, differs.
        /// </summary>
        public Task<Report> BuildReport(OlapReports olapReportType, Boolean? buildSummary, ICollection<String> groupByRowFields, ICollection<String> groupByColFields, ICollection<String> aggregateFields, Dictionary<String, FilterCriteria> filters, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return buildReportCaller.Call<Report>(
                new Object[] { olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters }, asyncState, requestTimeout);
        }
        public Task<Report> BuildReportLocalized(OlapReports olapReportType, Boolean? buildSummary, ICollection<String> groupByRowFields, ICollection<String> groupByColFields, ICollection<String> aggregateFields, Dictionary<String, FilterCriteria> filters, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return buildReportLocalizedCaller.Call<Report>(
                new Object[] { olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters }, asyncState, requestTimeout);
        }
        /// <summary>
        /// The Task overload of the batch operation forwards one buildSummary value for every
        /// setting in reportsSettings.
        /// </summary>
        public Task<List<Report>> BuildReports(ICollection<ByValue<OlapReportSetting>> reportsSettings, Boolean? buildSummary, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return buildReportsCaller.Call<List<Report>>(
                new Object[] { reportsSettings, buildSummary }, asyncState, requestTimeout);
        }
        public Task<Dictionary<String, OlapReportColumn>> GetAvailableColumns(OlapReports olapReportType, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return getAvailableColumnsCaller.Call<Dictionary<String, OlapReportColumn>>(
                new Object[] { olapReportType }, asyncState, requestTimeout);
        }
        /// <summary>
        /// Awaiting this gives back an untyped Object, matching the CreateCall overload of the same
        /// operation.
        /// </summary>
        public Task<Object> SaveOrUpdateOlapReportPreset(ByValue<OlapReportSetting> preset, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveOrUpdateOlapReportPresetCaller.Call<Object>(
                new Object[] { preset }, asyncState, requestTimeout);
        }
        /// <summary>
        /// The last of the Task overloads. It mirrors ActualUniqueValues but goes through
        /// uniqueValuesCaller.
        /// </summary>
        public Task<Dictionary<String, ICollection<Object>>> UniqueValues(OlapReports olapReportType, ICollection<String> fields, Dictionary<String, FilterCriteria> filters, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return uniqueValuesCaller.Call<Dictionary<String, ICollection<Object>>>(
                new Object[] { olapReportType, fields, filters }, asyncState, requestTimeout);
        }
    }
}
