/*
 * Forwards calls to three SystemService remote methods: cancelRequestById with a nullable Guid,
 * getSystemEvents with a nullable date range, and getWatchdogCheckResults with no arguments. Each
 * has one readonly RemoteMethodCaller whose parameters are registered in the constructor. That
 * caller is shared by a CreateCall overload, a CallAsync overload and a Task-returning Call
 * overload.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Services;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data.Systems;

namespace Brarovo.Data.V3
{
    internal class SystemService : ISystemService
    {
        private readonly RemoteMethodCaller cancelRequestByIdCaller;
        private readonly RemoteMethodCaller getSystemEventsCaller;
        private readonly RemoteMethodCaller getWatchdogCheckResultsCaller;

        internal SystemService()
        {
            cancelRequestByIdCaller = new RemoteMethodCaller("SystemService", "cancelRequestById");
            cancelRequestByIdCaller.AddArg("id", typeof(Guid?));
            getSystemEventsCaller = new RemoteMethodCaller("SystemService", "getSystemEvents");
            // dateFrom is registered before dateTo, and the overloads place them in that order.
            // Both are DateTime?, so either bound may be null and then boxes to a null element.
            getSystemEventsCaller.AddArg("dateFrom", typeof(DateTime?));
            getSystemEventsCaller.AddArg("dateTo", typeof(DateTime?));
            getWatchdogCheckResultsCaller = new RemoteMethodCaller("SystemService", "getWatchdogCheckResults");
        }

        /// <summary>
        /// Typed object because no result is read; the callback form of this method takes a plain
        /// Action.
        /// </summary>
        public IServiceMethodCall<object> CancelRequestById(Guid? id)
        {
            return cancelRequestByIdCaller.CreateCall<object>(new object[] { id });
        }

        /// <summary>
        /// Swapping dateFrom and dateTo here would still compile because they share a type, so the
        /// order must be checked by eye against the registration.
        /// </summary>
        public IServiceMethodCall<ICollection<SystemEvent>> GetSystemEvents(DateTime? dateFrom, DateTime? dateTo)
        {
            return getSystemEventsCaller.CreateCall<ICollection<SystemEvent>>(new object[] { dateFrom, dateTo });
        }

        public IServiceMethodCall<ICollection<CheckResult>> GetWatchdogCheckResults()
        {
            return getWatchdogCheckResultsCaller.CreateCall<ICollection<CheckResult>>(new object[] { });
        }

        /// <summary>
        /// CallAsync gets a non-generic Action as the result handler and null as its last argument.
        /// </summary>
        public void CancelRequestById(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            cancelRequestByIdCaller.CallAsync(new object[] { id }, resultHandler, errorHandler, null);
        }

        public void GetSystemEvents(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<SystemEvent>> resultHandler)
        {
            getSystemEventsCaller.CallAsync(new object[] { dateFrom, dateTo }, resultHandler, errorHandler, null);
        }

        public void GetWatchdogCheckResults(AsyncErrorHandler errorHandler, Action<ICollection<CheckResult>> resultHandler)
        {
            getWatchdogCheckResultsCaller.CallAsync(new object[] { }, resultHandler, errorHandler, null);
        }
        
        public System.Threading.Tasks.Task<object> CancelRequestById(System.Nullable<System.Guid> id, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return cancelRequestByIdCaller.Call<object>(new object[] { id }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SystemEvent>> GetSystemEvents(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return getSystemEventsCaller.Call<System.Collections.Generic.ICollection<SystemEvent>>(new object[] { dateFrom, dateTo }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Returns Task&lt;ICollection&lt;CheckResult&gt;&gt;. The empty array matches the
        /// constructor, which registers no arguments for this method.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CheckResult>> GetWatchdogCheckResults(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return getWatchdogCheckResultsCaller.Call<System.Collections.Generic.ICollection<CheckResult>>(new object[] { }, asyncState, requestTimeout);
        }
    }
}
