/*
 * Client proxy for three remote systemService methods: cancelling a request by id, fetching system
 * events for a dateFrom and dateTo pair, and fetching watchdog check results. Each has one
 * RemoteMethodCaller built in the constructor. Each is offered as a deferred call, a callback
 * call, and a Task call with asyncState and an optional timeout.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{

    internal class SystemService : ISystemService
    {
        private readonly RemoteMethodCaller cancelRequestByIdCaller;
        private readonly RemoteMethodCaller getSystemEventsCaller;
        private readonly RemoteMethodCaller getWatchdogCheckResultsCaller;
        
        internal SystemService()
        {
            cancelRequestByIdCaller = new RemoteMethodCaller("systemService", "cancelRequestById");
            // The id is a nullable Guid, so null goes into the argument array with no check.
            cancelRequestByIdCaller.AddArg("id", typeof(Guid?));
            getSystemEventsCaller = new RemoteMethodCaller("systemService", "getSystemEvents");
            // Both bounds are nullable DateTime values, registered and passed as dateFrom then
            // dateTo.
            getSystemEventsCaller.AddArg("dateFrom", typeof(DateTime?));
            getSystemEventsCaller.AddArg("dateTo", typeof(DateTime?));
            // No arguments are registered for the watchdog query, so its overloads send empty
            // arrays.
            getWatchdogCheckResultsCaller = new RemoteMethodCaller("systemService", "getWatchdogCheckResults");
        }
        
        public IServiceMethodCall<object> CancelRequestById(Guid? id)
        {
            return cancelRequestByIdCaller.CreateCall<object>(
                id);
        }

        /// <summary>
        /// The event and check-result queries resolve to ICollection types rather than lists.
        /// </summary>
        public IServiceMethodCall<ICollection<SystemEvent>> GetSystemEvents(DateTime? dateFrom, DateTime? dateTo)
        {
            return getSystemEventsCaller.CreateCall<ICollection<SystemEvent>>(
                dateFrom, dateTo);
        }

        public IServiceMethodCall<ICollection<CheckResult>> GetWatchdogCheckResults()
        {
            return getWatchdogCheckResultsCaller.CreateCall<ICollection<CheckResult>>();
        }


        /// <summary>
        /// Cancelling yields no value, so this form uses the non-generic CallAsync with a
        /// parameterless Action, while the Task form returns Task&lt;object&gt;.
        /// </summary>
        public void CancelRequestById(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            cancelRequestByIdCaller.CallAsync(new object[] { id }, resultHandler, errorHandler);
        }

        public void GetSystemEvents(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<SystemEvent>> resultHandler)
        {
            getSystemEventsCaller.CallAsync<ICollection<SystemEvent>>(new object[] { dateFrom, dateTo }, resultHandler, errorHandler);
        }

        public void GetWatchdogCheckResults(AsyncErrorHandler errorHandler, Action<ICollection<CheckResult>> resultHandler)
        {
            getWatchdogCheckResultsCaller.CallAsync<ICollection<CheckResult>>(new object[0], resultHandler, errorHandler);
        }


        public System.Threading.Tasks.Task<object> CancelRequestById(Guid? id, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return cancelRequestByIdCaller.Call<object>(new object[] { id }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ICollection<SystemEvent>> GetSystemEvents(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return getSystemEventsCaller.Call<ICollection<SystemEvent>>(new object[] { dateFrom, dateTo }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ICollection<CheckResult>> GetWatchdogCheckResults(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return getWatchdogCheckResultsCaller.Call<ICollection<CheckResult>>(new object[0], asyncState, requestTimeout);
        }
    }
}
