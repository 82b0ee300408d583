/*
 * Declares system operations (cancelling a request by id, reading system events in a date range,
 * and reading watchdog check results), each as a call object, a callback pair and a Task with
 * caller state and an optional timeout.
 */
using System.Collections.Generic;
using System;

namespace Brarovo.Data
{
    public interface ISystemService
    {
        IServiceMethodCall<object> CancelRequestById(Guid? id);

        /// <summary>
        /// Both date bounds are nullable DateTime values, so either may be passed as null.
        /// </summary>
        IServiceMethodCall<ICollection<SystemEvent>> GetSystemEvents(DateTime? dateFrom, DateTime? dateTo);

        IServiceMethodCall<ICollection<CheckResult>> GetWatchdogCheckResults();

        void CancelRequestById(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler);

        void GetSystemEvents(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<SystemEvent>> resultHandler);

        void GetWatchdogCheckResults(AsyncErrorHandler errorHandler, Action<ICollection<CheckResult>> resultHandler);

        System.Threading.Tasks.Task<object> CancelRequestById(Guid? id, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<ICollection<SystemEvent>> GetSystemEvents(DateTime? dateFrom, DateTime? dateTo, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<ICollection<CheckResult>> GetWatchdogCheckResults(object asyncState, System.TimeSpan? requestTimeout = null);
    }
}
