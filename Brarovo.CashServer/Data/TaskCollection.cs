/*
 * Runs submitted actions one at a time on a dedicated thread, so callers never wait for them. Each
 * action is stored under a Guid, and only the Guid goes into a blocking queue or stack chosen at
 * construction; adding again under the same Guid replaces a pending action. The consumer thread
 * drains the ids, runs the stored actions and then sleeps on an event that AddOrUpdate signals.
 * Dispose stops new additions, lets the thread finish what is already queued and then releases the
 * handles.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Коллекция задач, которые выполняются асинхронно, без ожидания сервера или пользователя
    /// </summary>
    public sealed class TaskCollection : IDisposable
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(TaskCollection));
        /// <summary>
        /// Holds task ids in execution order; the same id may appear more than once.
        /// </summary>
        private readonly BlockingCollection<Guid> collection;
        /// <summary>
        /// Auto-reset, so a signal raised while the thread is busy is remembered and the next wait
        /// returns at once instead of missing the addition.
        /// </summary>
        private readonly AutoResetEvent taskAddedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set while the consumer thread has nothing to run, and reset when it wakes again.
        /// </summary>
        private readonly ManualResetEvent threadBecomeIdleEvent = new ManualResetEvent(false);
        /// <summary>
        /// Latest action per id; removing it on execution is what makes a duplicated id run only
        /// once.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Action> tasks = new ConcurrentDictionary<Guid, Action>();
        private readonly string name;
        private bool disposed = false;
        private readonly Thread consumerThread;

        public TaskCollection(string instanceName, TaskCollectionBehaviour behaviour)
        {
            if (instanceName == null)
            {
                throw new ArgumentNullException(nameof(instanceName));
            }

            if (instanceName.IsNullOrWhiteSpace())
            {
                throw new ArgumentException("Instance name is empty", nameof(instanceName));
            }

            // Queue runs tasks in the order they were added; Stack runs the most recently added
            // first.
            collection = behaviour == TaskCollectionBehaviour.Queue ? new BlockingCollection<Guid>(new ConcurrentQueue<Guid>()) : new BlockingCollection<Guid>(new ConcurrentStack<Guid>());
            name = $"{GetType().Name}:{(behaviour == TaskCollectionBehaviour.Queue ? "Queue" : "Stack")}:{instanceName}";
            // A foreground thread started immediately; it keeps looping until adding is completed
            // and the ids run out, or a task throws.
            consumerThread = new Thread(ThreadEntry)
            {
                Name = name
            };
            consumerThread.Start();
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            LogTrace("Disposing...");

            // From here on, collection.Add in AddOrUpdate throws InvalidOperationException.
            collection.CompleteAdding();
            LogTrace("Completed adding new tasks");

            // Wakes the thread if it is waiting, so it can drain the remaining ids, see
            // IsCompleted and exit.
            taskAddedEvent.Set();
            consumerThread.Join();  // Дожидаемся обработки очереди

            collection.Dispose();
            taskAddedEvent.Close();
            threadBecomeIdleEvent.Close();

            disposed = true;
            LogTrace("Disposed");
        }

        /// <summary>
        /// Добавляет или обновляет задачу с заданным Guid
        /// </summary>
        public void AddOrUpdate(Guid id, Action task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // The action is stored before its id is queued, so the consumer always finds it. If
            // the same id is added twice before it runs, the id sits in the collection twice: the
            // first take removes and runs the newest action, and the second take finds nothing and
            // is skipped.
            tasks.AddOrUpdate(id, task, (_1, _2) => task);
            collection.Add(id);
            LogTrace("New task queued: ", id);
            taskAddedEvent.Set();
        }

        private void ThreadEntry()
        {
            while (true)
            {
                ExecuteQueuedTasks();
                threadBecomeIdleEvent.Set();

                // IsCompleted is true only once adding is completed and no ids remain, so the
                // thread exits after the last task.
                if (collection.IsCompleted)
                {
                    LogTrace("Complete consumer thread");
                    return;
                }
                    
                LogTrace("Waiting: queue is empty");
                taskAddedEvent.WaitOne();
                threadBecomeIdleEvent.Reset();
                LogTrace("Queue changed");
            }
        }

        private void ExecuteQueuedTasks()
        {
            while (collection.TryTake(out var nextTaskId))
            {
                // No action here means this id was a duplicate whose action has already run.
                if (tasks.TryRemove(nextTaskId, out var task))
                {
                    LogTrace("Task dequeued: ", nextTaskId);
                    try
                    {
                        task();
                    }
                    catch (Exception)
                    {
                        Log.ErrorFormat("Task execution failed: {0}.", nextTaskId);
                        // A failing task ends the collection: further additions are refused, the
                        // remaining ids never run, and the exception is rethrown out of the
                        // consumer thread's loop.
                        collection.CompleteAdding();
                        Log.FatalFormat("Completed adding new tasks, aborting queue with {0} ({1} distinct) unexecuted tasks", collection.Count, tasks.Count);
                        throw;
                    }
                    LogTrace("Task executed: ", nextTaskId);
                }

            }
        }

        private void LogTrace(string message, object argument = null)
        {
            Log.TraceFormat("[{0}] {1}{2}", name, message, argument);
        }
    }
}
