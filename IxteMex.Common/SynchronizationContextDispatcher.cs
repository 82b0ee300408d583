/*
 * Routes work to a single main thread whose context and thread id are captured once into static
 * fields shared by every instance. CaptureMainThreadContext must run on that thread before any
 * other member is used. Execute and ExecuteAsync marshal delegates onto its context, and
 * CheckAccess and VerifyAccess compare thread ids. The ExecuteWithMessagePumping family arranges
 * for a faulted task's exception to be rethrown on the main context.
 */
using System;
using System.Reactive.Concurrency;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Framework.Common;

namespace IxteMex.Common
{
    public class SynchronizationContextDispatcher
        : IMainThreadDispatcher
    {
        private static SynchronizationContext mainThreadContext;
        private static int mainThreadId;

        /// <summary>
        /// The scheduler reads mainThreadContext once, on the first access to MainThreadScheduler,
        /// so that access has to follow the capture.
        /// </summary>
        private static readonly Lazy<SynchronizationContextScheduler> MainThreadContextSchedulerInstance =
            new Lazy<SynchronizationContextScheduler>(() => new SynchronizationContextScheduler(mainThreadContext));

        #region IMainThreadDispatcher Members

        public IScheduler MainThreadScheduler => MainThreadContextSchedulerInstance.Value;

        public void CaptureMainThreadContext()
        {
            if (mainThreadContext != null) return;
            // A thread with no context gets a plain SynchronizationContext, whose Post queues to
            // the thread pool and whose Send runs inline; on such a thread, posted work does not
            // come back to the main thread.
            if (SynchronizationContext.Current == null)
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            mainThreadContext = SynchronizationContext.Current;
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread.ManagedThreadId == mainThreadId;
        }

        public void ExecuteAsync(Action action)
        {
            // Post returns at once, while Send in the Execute overloads blocks until the delegate
            // has run.
            mainThreadContext.Post(_ => action(), null);
        }

        public void Execute(Action action)
        {
            mainThreadContext.Send(_ => action(), null);
        }

        public TResult Execute<TResult>(Func<TResult> func)
        {
            var result = default(TResult);
            mainThreadContext.Send(_ => result = func(), null);
            return result;
        }

        public TResult ExecuteWithMessagePumping<TResult>(Func<TResult> func)
        {
            // The delegate runs on the thread pool, and task.Result then blocks the caller until
            // it finishes. On failure, Result throws an AggregateException here and the inner
            // exception is also posted to the main context.
            var task = Task.Run(func);
            ExecuteWithMessagePumpingCore(task);
            return task.Result;
        }

        public void ExecuteWithMessagePumping(Action action)
        {
            var task = Task.Run(action);
            ExecuteWithMessagePumpingCore(task);
        }

        public void ExecuteWithMessagePumping(Task task)
        {
            ExecuteWithMessagePumpingCore(task);
        }

        public Task<TResult> ExecuteWithMessagePumping<TResult>(Task<TResult> task)
        {
            ExecuteWithMessagePumpingCore(task);
            return task;
        }

        public void RethrowExceptionToMainThread(Task task)
        {
            ExecuteWithMessagePumpingCore(task);
        }

        /// <summary>
        /// Throws an exception when current thread ID differs from main thread ID which means IMainThreadDispatcher usage misstake (see <see cref="CheckAccess"/>).
        /// </summary>
        public void VerifyAccess()
        {
            if (!CheckAccess())
            {
                throw new InvalidOperationException($"Current thread id '{Thread.CurrentThread.ManagedThreadId}' is not equal to main thread id '{mainThreadId}'");
            }
        }

        #endregion

        private static void ExecuteWithMessagePumpingCore(Task task)
        {
            // According to msdn OnlyOnFaulted means that this continuation only runs if the waited worker throws an exception.
            // If the task completes successfully, the continuation will not run; the [task's] Exception property will return null.
            // http://msdn.microsoft.com/en-us/library/dd321457(v=vs.110).aspx
            task.ContinueWith(tsk =>
            {
                // Only the first inner exception is carried over; ExceptionDispatchInfo keeps its
                // original stack trace when Throw raises it on the main context.
                var edi = ExceptionDispatchInfo.Capture(tsk.Exception.InnerException);
                mainThreadContext.Post(_ =>
                {
                    (_ as ExceptionDispatchInfo)?.Throw();
                }, edi);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
