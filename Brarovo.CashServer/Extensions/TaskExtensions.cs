using System;
using System.Threading;
using IMainThreadDispatcher = Brarovo.Framework.Common.IMainThreadDispatcher;
using System.Threading.Tasks;

namespace Brarovo.CashServer.Extensions
{
    /// <summary>
    /// Расширения для взаимодействия Task и IMainThreadDispatcher
    /// </summary>
    public static class TaskExtensions
    {
        #region Message Pumping

        /// <summary>
        /// Запускает задачу в defaultTaskScheduler,
        /// с ожиданием завершения (или исключения) в главном потоке.
        /// </summary>
        public static TResult ExecuteWithMessagePumping<TResult>(
            this Func<TResult> func,
            Brarovo.Framework.Common.IMainThreadDispatcher mainThreadDispatcher)
        {
            // Must be called on the main thread; VerifyAccess is there so the pumping wait runs
            // only on the thread that owns the message loop.
            mainThreadDispatcher.VerifyAccess();

            // The func runs on the thread pool through TaskScheduler.Default, so it never queues
            // back onto the main thread's scheduler, which this wait would otherwise block. Result
            // rethrows a failure wrapped in AggregateException.
            return Task.Factory.StartNew(func, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).ExecuteWithMessagePumping(mainThreadDispatcher).Result;
        }

        /// <summary>
        /// Запускает действие в defaultTaskScheduler, 
        /// с ожиданием его завершения (или исключения) в главном потоке.
        /// </summary>
        public static void ExecuteWithMessagePumping(
            this Action action,
            Brarovo.Framework.Common.IMainThreadDispatcher mainThreadDispatcher)
        {
            // Same main thread requirement as the func overload; Task.Run also uses the default
            // scheduler.
            mainThreadDispatcher.VerifyAccess();
            Task.Run(action).ExecuteWithMessagePumping(mainThreadDispatcher);
        }

        /// <summary>
        /// Ожидает завершения задачи в главном потоке.
        /// </summary>
        public static void ExecuteWithMessagePumping(
            this Task task,
            IMainThreadDispatcher mainThreadDispatcher)
        {
            // The dispatcher waits while keeping the message loop running, so the UI thread stays
            // responsive instead of blocking on Wait.
            mainThreadDispatcher.ExecuteWithMessagePumping(task);
        }

        /// <summary>
        /// Ожидает завершения задачи с результатом в главном потоке.
        /// </summary>
        public static Task<TResult> ExecuteWithMessagePumping<TResult>(
            this Task<TResult> task,
            IMainThreadDispatcher mainThreadDispatcher)
        {
            // The same task is returned after the wait so callers can read Result without
            // blocking.
            mainThreadDispatcher.ExecuteWithMessagePumping(task);
            return task;
        }

        /// <summary>
        /// Пробрасывает исключение фоновой задачи в главный поток.
        /// </summary>
        public static void RethrowExceptionToMainThread(
            this Task task,
            IMainThreadDispatcher mainThreadDispatcher)
        {
            // The dispatcher handles moving the fault onto the main thread; this method only
            // forwards the task to it.
            mainThreadDispatcher.RethrowExceptionToMainThread(task);
        }

        #endregion
    }
}
