/*
 * Wraps five remote operations on front reports: add, delete, undelete, update, and setting a
 * print-on-cafe-session-close flag. Each operation has its own RemoteMethodCaller bound to the
 * remote group "frontReports", built and given its single argument in the constructor. None of the
 * operations carries a typed result. The IServiceMethodCall and Task forms are typed as object,
 * and the callback form takes a plain Action with no result value. Add and update send the report
 * wrapped in ByValue<FrontReport>; delete and undelete send the FrontReport itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class FrontReportsService : IFrontReportsService
    {
        /// <summary>
        /// One caller per remote operation, each assigned once in the constructor and shared by
        /// that operation's three overloads.
        /// </summary>
        private readonly RemoteMethodCaller addFrontReportCaller;
        private readonly RemoteMethodCaller deleteFrontReportCaller;
        private readonly RemoteMethodCaller setPrintOnCafeSessionCloseFlagCaller;
        private readonly RemoteMethodCaller undeleteFrontReportCaller;
        private readonly RemoteMethodCaller updateFrontReportCaller;

        internal FrontReportsService()
        {
            addFrontReportCaller = new RemoteMethodCaller("frontReports", "addFrontReport");
            // Add registers ByValue<FrontReport> as its argument type, not FrontReport, so callers
            // must wrap the report before passing it in.
            addFrontReportCaller.AddArg("frontReport", typeof(Brarovo.Framework.Data.ByValue<FrontReport>));

            deleteFrontReportCaller = new RemoteMethodCaller("frontReports", "deleteFrontReport");
            deleteFrontReportCaller.AddArg("frontReport", typeof(FrontReport));

            setPrintOnCafeSessionCloseFlagCaller = new RemoteMethodCaller("frontReports", "setPrintOnCafeSessionCloseFlag");
            // A single argument carries many reports at once: the dictionary maps each FrontReport
            // to its flag value, so one remote call covers the whole set and each report can
            // appear only once.
            setPrintOnCafeSessionCloseFlagCaller.AddArg("frontReportsWithPrintOnCafeSessionCloseFlags", typeof(Dictionary<FrontReport, bool>));

            undeleteFrontReportCaller = new RemoteMethodCaller("frontReports", "undeleteFrontReport");
            undeleteFrontReportCaller.AddArg("frontReport", typeof(FrontReport));

            updateFrontReportCaller = new RemoteMethodCaller("frontReports", "updateFrontReport");
            // Update uses the same ByValue wrapper as add, while delete and undelete above take
            // the report unwrapped.
            updateFrontReportCaller.AddArg("frontReport", typeof(Brarovo.Framework.Data.ByValue<FrontReport>));

        }

        /// <summary>
        /// The call object is typed as Object because the remote method has no typed result here.
        /// </summary>
        public IServiceMethodCall<Object> AddFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport)
        {
            return addFrontReportCaller.CreateCall<Object>(
                frontReport);
        }

        public IServiceMethodCall<Object> DeleteFrontReport(FrontReport frontReport)
        {
            return deleteFrontReportCaller.CreateCall<Object>(
                frontReport);
        }

        public IServiceMethodCall<Object> SetPrintOnCafeSessionCloseFlag(Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags)
        {
            return setPrintOnCafeSessionCloseFlagCaller.CreateCall<Object>(
                frontReportsWithPrintOnCafeSessionCloseFlags);
        }

        public IServiceMethodCall<Object> UndeleteFrontReport(FrontReport frontReport)
        {
            return undeleteFrontReportCaller.CreateCall<Object>(
                frontReport);
        }

        public IServiceMethodCall<Object> UpdateFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport)
        {
            return updateFrontReportCaller.CreateCall<Object>(
                frontReport);
        }

        /// <summary>
        /// Uses the non-generic CallAsync, so resultHandler is a plain Action that signals
        /// completion without a value; errors go to errorHandler.
        /// </summary>
        public void AddFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            addFrontReportCaller.CallAsync(
                new object[] { frontReport }, resultHandler, errorHandler);
        }

        public void DeleteFrontReport(FrontReport frontReport, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            deleteFrontReportCaller.CallAsync(
                new object[] { frontReport }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The whole dictionary travels as the one element of the argument array, not one element
        /// per report.
        /// </summary>
        public void SetPrintOnCafeSessionCloseFlag(Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            setPrintOnCafeSessionCloseFlagCaller.CallAsync(
                new object[] { frontReportsWithPrintOnCafeSessionCloseFlags }, resultHandler, errorHandler);
        }

        public void UndeleteFrontReport(FrontReport frontReport, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            undeleteFrontReportCaller.CallAsync(
                new object[] { frontReport }, resultHandler, errorHandler);
        }

        public void UpdateFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateFrontReportCaller.CallAsync(
                new object[] { frontReport }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Returns Task&lt;object&gt;; the optional requestTimeout defaults to null and is passed
        /// on to Call unchanged, as is asyncState.
        /// </summary>
        public Task<object> AddFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport, object asyncState, TimeSpan? requestTimeout = null)
        {
            return addFrontReportCaller.Call<object>(new object[] { frontReport }, asyncState, requestTimeout);
        }

        public Task<object> DeleteFrontReport(FrontReport frontReport, object asyncState, TimeSpan? requestTimeout = null)
        {
            return deleteFrontReportCaller.Call<object>(new object[] { frontReport }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form of the flag update, sending the same dictionary as the other two overloads.
        /// </summary>
        public Task<object> SetPrintOnCafeSessionCloseFlag(Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setPrintOnCafeSessionCloseFlagCaller.Call<object>(new object[] { frontReportsWithPrintOnCafeSessionCloseFlags }, asyncState, requestTimeout);
        }

        public Task<object> UndeleteFrontReport(FrontReport frontReport, object asyncState, TimeSpan? requestTimeout = null)
        {
            return undeleteFrontReportCaller.Call<object>(new object[] { frontReport }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form of update; like add, it expects the ByValue-wrapped report.
        /// </summary>
        public Task<object> UpdateFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport, object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateFrontReportCaller.Call<object>(new object[] { frontReport }, asyncState, requestTimeout);
        }
    }
}
