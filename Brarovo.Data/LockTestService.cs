/*
 * Wraps the remote lockTest service's single method, which takes one int argument, as a deferred
 * call, a callback call and a Task call over one shared RemoteMethodCaller.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    internal class LockTestService : ILockTestService
    {
        private readonly RemoteMethodCaller lockBrarovoExecutorCaller;
        
        internal LockTestService()
        {
            lockBrarovoExecutorCaller = new RemoteMethodCaller("lockTest", "lockBrarovoExecutor");
            lockBrarovoExecutorCaller.AddArg("lockTimeMillis", typeof(int));
        }
        
        public IServiceMethodCall<object> LockBrarovoExecutor(int lockTimeMillis)
        {
            return lockBrarovoExecutorCaller.CreateCall<object>(
                lockTimeMillis);
        }


        /// <summary>
        /// The remote method yields no value, so this form uses the non-generic CallAsync with a
        /// parameterless Action, while the other two forms type the result as object.
        /// </summary>
        public void LockBrarovoExecutor(int lockTimeMillis, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            lockBrarovoExecutorCaller.CallAsync(new object[] { lockTimeMillis }, resultHandler, errorHandler);
        }


        public System.Threading.Tasks.Task<object> LockBrarovoExecutor(int lockTimeMillis, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return lockBrarovoExecutorCaller.Call<object>(new object[] { lockTimeMillis }, asyncState, requestTimeout);
        }
    }
}
