/*
 * Wraps the one remote watchDog notify method, which sends a single CheckResult, through one
 * RemoteMethodCaller as a deferred call, a callback call and a Task call.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    internal class WatchDogService : IWatchDogService
    {
        private readonly RemoteMethodCaller notifyCaller;
        
        internal WatchDogService()
        {
            notifyCaller = new RemoteMethodCaller("watchDog", "notify");
            notifyCaller.AddArg("checkResult", typeof(CheckResult));
        }
        
        public IServiceMethodCall<object> Notify(CheckResult checkResult)
        {
            return notifyCaller.CreateCall<object>(
                checkResult);
        }


        /// <summary>
        /// Notify returns no value, so the callback form takes a parameterless Action and the Task
        /// form is typed object.
        /// </summary>
        public void Notify(CheckResult checkResult, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            notifyCaller.CallAsync(new object[] { checkResult }, resultHandler, errorHandler);
        }


        public System.Threading.Tasks.Task<object> Notify(CheckResult checkResult, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return notifyCaller.Call<object>(new object[] { checkResult }, asyncState, requestTimeout);
        }
    }
}
