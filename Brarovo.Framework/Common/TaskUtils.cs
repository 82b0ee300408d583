using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Framework.Common
{
    public static class TaskUtils
    {
        /// <summary>A finished task with the result; <paramref name="state"/> is its AsyncState (for Begin/End methods).</summary>
        public static Task<T> ToCompletedTask<T>(this T result, object state = null)
        {
            var source = new TaskCompletionSource<T>(state);
            source.SetResult(result);
            return source.Task;
        }

        /// <summary>
        /// A task that ends as <paramref name="task"/> ends (same result, fault or cancellation) and
        /// carries <paramref name="state"/> as its AsyncState.
        /// </summary>
        public static Task<T> WrapWithState<T>(this Task<T> task, object state)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));
            var source = new TaskCompletionSource<T>(state);
            task.ContinueWith(
                ended =>
                {
                    if (ended.IsFaulted)
                        source.SetException(ended.Exception.InnerExceptions);
                    else if (ended.IsCanceled)
                        source.SetCanceled();
                    else
                        source.SetResult(ended.Result);
                },
                TaskContinuationOptions.ExecuteSynchronously);
            return source.Task;
        }

        /// <summary>Runs the action on the thread pool.</summary>
        public static Task Run(Action action) => Task.Run(action);

        /// <summary>A task that ends when all the tasks have ended.</summary>
        public static Task Consolidate(params Task[] tasks) => Task.WhenAll(tasks);

        /// <summary>A task whose result is made from the results of all the tasks, in their order.</summary>
        public static Task<TResult> Consolidate<T, TResult>(Func<T[], TResult> combine, params Task<T>[] tasks)
        {
            if (combine == null)
                throw new ArgumentNullException(nameof(combine));
            return Task.WhenAll(tasks).ContinueWith(all => combine(all.Result), TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>Hands the exception of the task, if it faults, to the handler (run as the task ends, on the current scheduler).</summary>
        public static Task HandleExceptions(this Task task, Action<AggregateException> handler) =>
            HandleExceptions(task, handler, TaskScheduler.Current);

        /// <summary>Hands the exception of the task, if it faults, to the handler, run on <paramref name="scheduler"/>.</summary>
        public static Task HandleExceptions(this Task task, Action<AggregateException> handler, TaskScheduler scheduler)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            return task.ContinueWith(faulted => handler(faulted.Exception), CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously, scheduler);
        }

        /// <summary>As <see cref="HandleExceptions(Task, Action{AggregateException})"/>, the task's AsyncState handed on too.</summary>
        public static Task HandleExceptions(this Task task, Action<AggregateException, object> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            return HandleExceptions(task, exception => handler(exception, task.AsyncState));
        }
    }
}
