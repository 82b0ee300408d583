/*
 * Wraps the remote lockBrarovoExecutor method of LockTestService in three overloads that share one
 * RemoteMethodCaller. Its single int parameter, lockTimeMillis, is registered once in the
 * constructor.
 */
using System;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Tests.Locks;

namespace Brarovo.Data.V3
{
    internal class LockTestService : ILockTestService
    {
        private readonly RemoteMethodCaller lockBrarovoExecutorCaller;

        internal LockTestService()
        {
            lockBrarovoExecutorCaller = new RemoteMethodCaller("LockTestService", "lockBrarovoExecutor");
            // Each overload passes lockTimeMillis as the only element of its argument array,
            // matching this single registration.
            lockBrarovoExecutorCaller.AddArg("lockTimeMillis", typeof(int));
        }

        public IServiceMethodCall<object> LockBrarovoExecutor(int lockTimeMillis)
        {
            return lockBrarovoExecutorCaller.CreateCall<object>(new object[] { lockTimeMillis });
        }

        /// <summary>
        /// The remote method yields no value here, so this callback is a plain Action, while the
        /// other two overloads are typed object.
        /// </summary>
        public void LockBrarovoExecutor(int lockTimeMillis, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            lockBrarovoExecutorCaller.CallAsync(new object[] { lockTimeMillis }, resultHandler, errorHandler, null);
        }
        
        public System.Threading.Tasks.Task<object> LockBrarovoExecutor(int lockTimeMillis, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return lockBrarovoExecutorCaller.Call<object>(new object[] { lockTimeMillis }, asyncState, requestTimeout);
        }
    }
}
