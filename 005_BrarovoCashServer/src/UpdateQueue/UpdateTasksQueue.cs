/*
 * Buffers cached entities that must reach the RMS server: entities are collected into an open
 * chain, each closed chain is saved as a ServerUpdate file, and closed chains are sent in merged
 * batches and then removed. Every notification (added entities, timer tick, connection to the
 * server) goes through one subject observed on a single event-loop thread, so chain handling needs
 * no locks. Sending runs on a separate long-running task, and the sendingToServerInProgress flag
 * keeps at most one such task running. UpdateQueueContext supplies limits, the connection check
 * and file storage, and Start must be called before entities are added.
 */
namespace Brarovo.CashServer.UpdateQueue
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reactive.Concurrency;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;

    using log4net;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;

    internal sealed class UpdateTasksQueue : IUpdateTasksQueue
    {
        /// <summary>
        /// Both fields are read without a lock, so the result can change right after it is returned
        /// while a notification or a send is being processed.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return closedChains.IsEmpty && this.currentChain == null;
            }
        }
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(UpdateTasksQueue));

        private readonly CancellationTokenSource stopTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The open chain that new entities go to, or null when there is none; after Start it is
        /// replaced only on the event-loop thread.
        /// </summary>
        private UpdateTasksChain currentChain;
        /// <summary>
        /// Closed chains in the order they were closed; the event loop enqueues at the tail, and
        /// only the sender task dequeues from the head.
        /// </summary>
        private readonly ConcurrentQueue<UpdateTasksChain> closedChains;

        private readonly UpdateQueueContext context;

        /// <summary>
        /// Serializes Start, Dispose and every OnNext on the subject, so no notification is pushed
        /// after Dispose has completed the subject.
        /// </summary>
        private readonly object lockObject = new object();

        private readonly Subject<IReadOnlyCollection<CachedEntity>> entitiesToAdd = new Subject<IReadOnlyCollection<CachedEntity>>();

        private readonly object entitiesToAddCompleted = new object();

        private IDisposable entitiesToAddSubscription;

        private IDisposable timerAndOnConnectedSubscription;

        /// <summary>
        /// Holds 0 or 1; set to 1 by compare-exchange before a sender task starts and reset to 0
        /// when that task ends. While it is 1, chains are not closed merely because the server is
        /// connected.
        /// </summary>
        private int sendingToServerInProgress;

        private bool started;

        private bool disposed;

        internal UpdateTasksQueue(UpdateQueueContext context)
            : this(context, new List<UpdateTasksChain>(0))
        {
        }

        internal UpdateTasksQueue(UpdateQueueContext context, IList<UpdateTasksChain> chains)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (chains == null)
            {
                throw new ArgumentNullException("chains");
            }
            this.context = context;
            // Open chains come back as one merged current chain, while closed chains keep the list
            // order, which becomes the send order.
            currentChain = MergeOpenChains(chains.Where(ch => !ch.Closed).ToList());
            closedChains = new ConcurrentQueue<UpdateTasksChain>(chains.Where(ch => ch.Closed));
        }

        private UpdateTasksChain MergeOpenChains(ICollection<UpdateTasksChain> openChains)
        {
            // Zero open chains give null and a single one is used as is, so no file is written or
            // deleted.
            if (openChains.Count <= 1)
            {
                return openChains.SingleOrDefault();
            }
            // The merged chain may hold more entities than TasksInChainLimit; the next
            // notification closes it because its count is at or above the limit.
            var mergedChain = new UpdateTasksChain();
            foreach (var chain in openChains)
            {
                foreach (var entity in chain.UpdatedEntities)
                {
                    mergedChain.Add(entity);
                }
            }
            // The merged chain is saved under its own id before each old open chain file is removed.
            context.SaveObjectState(mergedChain, "OpenChain");
            foreach (var chain in openChains)
            {
                context.DeleteObjectFile(chain.Id, "OpenChain");
            }
            return mergedChain;
        }

        public void Start()
        {
            lock (lockObject)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException("UpdateTasksQueue");
                }

                if (started)
                {
                    throw new InvalidOperationException("UpdateTaskQueue already started");
                }

                // EventLoopScheduler runs OnEntitiesToAdd on one dedicated thread, one
                // notification at a time and in OnNext order.
                this.entitiesToAddSubscription = this.entitiesToAdd.ObserveOn(new EventLoopScheduler()).Subscribe(this.OnEntitiesToAdd, this.OnCompleted);
                // The timer (first tick after WorkThreadSleep, then every WorkThreadSleep) and
                // each change of the RMS connection to Connected push an empty notification, so
                // pending chains are closed and sent even when no entities arrive.
                this.timerAndOnConnectedSubscription = new CompositeDisposable(
                    Observable.Timer(this.context.WorkThreadSleep, this.context.WorkThreadSleep)
                        .Subscribe(_ => this.OnTimer()),
                    Observable.FromEvent<Action<object, ConnectionStatus>, ConnectionStatus>(
                            handler => (sender, status) => handler(status), 
                            handler => ServiceFactory.Instance.RmsConnection.ConnectionStatusChanged += handler, 
                            handler => ServiceFactory.Instance.RmsConnection.ConnectionStatusChanged -= handler)
                        .Where(status => status == ConnectionStatus.Connected)
                        .Subscribe(_ => this.OnConnectToServer()));

                started = true;
            }
        }

        /// <summary>
        /// Добавляет в очередь на обновление сущности, перечисленные в списке
        /// </summary>
        /// <param name="rmsEntities">сущности, добавляемые в очередь на обновление</param>
        public void AddEntitiesToUpdateQueue(IEnumerable<CachedEntity> rmsEntities)
        {
            if (!started)
            {
                throw new InvalidOperationException("UpdateTaskQueue not started");
            }
            if (rmsEntities == null)
            {
                throw new ArgumentNullException("rmsEntities");
            }
            // The sequence is enumerated once and the copied list is what reaches the subject, so
            // later changes to the caller's collection do not affect the queue.
            var entitiesList = rmsEntities.ToList();
            if (entitiesList.Count == 0)
            {
                throw new ArgumentException("rmsEntities is empty", "rmsEntities");
            }
            if (entitiesList.Any(entity => entity == null))
            {
                throw new ArgumentException("rmsEntities contains null item", "rmsEntities");
            }
            // The disposed check and OnNext are done under the lock so Dispose cannot complete the
            // subject between them.
            lock (lockObject)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException("UpdateTasksQueue");
                }
                Log.InfoFormat("Start adding new update tasks (count = {0})", entitiesList.Count);
                this.entitiesToAdd.OnNext(entitiesList);
            }
        }

        public void AddEntityToUpdateQueue(CachedEntity rmsEntity)
        {
            if (!started)
            {
                throw new InvalidOperationException("UpdateTaskQueue not started");
            }
            if (rmsEntity == null)
            {
                throw new ArgumentNullException("rmsEntity");
            }
            lock (lockObject)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException("UpdateTasksQueue");
                }
                Log.InfoFormat("Start adding new update task. Entity id {0}.", rmsEntity.Id);
                this.entitiesToAdd.OnNext(new[] { rmsEntity });
            }
        }

        private void OnCompleted()
        {
            Log.Info("Subject entitiesToAdd completed.");
            // Dispose holds this monitor until its Wait call, so the pulse cannot come before
            // Dispose is waiting.
            lock (this.entitiesToAddCompleted)
            {
                Monitor.Pulse(this.entitiesToAddCompleted);
            }
        }

        private void OnTimer()
        {
            lock (this.lockObject)
            {
                if (this.disposed)
                {
                    return;
                }
                Log.Info("Start adding new empty task by timer.");
                // An empty array means no entities; OnEntitiesToAdd uses it only to decide whether
                // to close the current chain and send.
                this.entitiesToAdd.OnNext(Array.Empty<CachedEntity>());
            }
        }

        private void OnConnectToServer()
        {
            lock (this.lockObject)
            {
                if (this.disposed)
                {
                    return;
                }
                Log.Info("Start adding new empty task because connection status changed.");
                // With a fresh connection the current chain is closed when no send is running, and
                // closed chains are sent.
                this.entitiesToAdd.OnNext(Array.Empty<CachedEntity>());
            }
        }

        private void OnEntitiesToAdd(IReadOnlyCollection<CachedEntity> entities)
        {
            if (entities.Count == 0)
            {
                ProcessEmptyEntitiesNotification();
            }
            else
            {
                ProcessNonEmptyEntitiesNotification(entities);
            }
            // Runs after every notification, so chains left by a failed send are retried on the
            // next timer tick or reconnection.
            TryProcessClosedChains();
        }

        private void ProcessEmptyEntitiesNotification()
        {
            Log.Info("Processing new empty update task.");
            if (currentChain == null)
            {
                return;
            }
            // && binds before ||: the chain is closed when it is full, or when the server is
            // connected and no send is running. With a limit of 100 and 30 entities, only the
            // second case applies.
            if (currentChain.Count >= context.TasksInChainLimit || context.IsConnected() && sendingToServerInProgress == 0)
            {
                CloseCurrentChain();
            }
        }

        private void ProcessNonEmptyEntitiesNotification(IReadOnlyCollection<CachedEntity> entities)
        {
            foreach (var updatedEntity in entities)
            {
                Log.InfoFormat("Adding new update task. Entity id {0}.", updatedEntity.Id);
                if (currentChain == null)
                {
                    currentChain = new UpdateTasksChain();
                }
                currentChain.Add(updatedEntity);
                // With a limit of 3 and 7 entities, the chain is closed after the 3rd and 6th
                // entity, and the 7th starts a new current chain.
                if (currentChain.Count >= context.TasksInChainLimit)
                {
                    CloseCurrentChain();
                }
            }

            // Null here means the last entity filled and closed the chain.
            if (currentChain == null)
            {
                return;
            }
            // While offline or while a send is running, the open chain is saved as an OpenChain
            // file under its id so its entities can be restored after a restart.
            if (context.IsConnected() && sendingToServerInProgress == 0)
            {
                CloseCurrentChain();
            }
            else
            {
                context.SaveObjectState(currentChain, "OpenChain");
            }
        }

        private void CloseCurrentChain()
        {
            try
            {
                // Close writes the ServerUpdate file and then deletes the OpenChain file; the
                // chain is queued only if both succeed.
                this.currentChain.Close(this.context);
            }
            catch (Exception exception)
            {
                Log.Error("Exception on close chain", exception);
                // The chain stays open and closing is tried again on a later notification.
                return;
            }
            this.closedChains.Enqueue(currentChain);
            currentChain = null;
            Log.Info("Current chain closed.");
        }

        private void TryProcessClosedChains()
        {
            if (closedChains.IsEmpty)
            {
                Log.Info("Closed chains is empty.");
                return;
            }
            // The compare-exchange from 0 to 1 lets only one caller start a sender task; nothing
            // is sent while disconnected.
            if (context.IsConnected() && Interlocked.CompareExchange(ref sendingToServerInProgress, 1, 0) == 0)
            {
                Log.Info("Try process closed chains.");
                // Sending runs off the event loop so a slow server call does not hold up
                // notifications; a faulted task is only logged, and once Dispose has cancelled the
                // token the delegate of a new task does not run.
                Task.Factory
                    .StartNew(ProcessClosedChains, this.stopTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default)
                    .ContinueWith(LogFaulted, TaskContinuationOptions.OnlyOnFaulted);
            }
            else
            {
                Log.Info("Skipped processing closed chains.");
            }
        }

        private static void LogFaulted(Task t)
        {
            Log.Error("Exception on processing closed chains.", t.Exception.InnerException);
        }

        private void ProcessClosedChains()
        {
            try
            {
                // Take reads from the head without removing, so chains leave the queue only after
                // the server has accepted them. With 5 closed chains and a merge count of 2,
                // batches of 2, 2 and 1 are sent.
                int countToMerge = context.MergedServerUpdateCount;
                while (!closedChains.IsEmpty)
                {
                    // Cancellation is checked between batches only; a batch already being sent is
                    // finished.
                    if (stopTokenSource.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    var chainsToSend = closedChains.Take(countToMerge).ToList();
                    bool success = SendUpdatesToServer(chainsToSend);
                    // On failure the chains stay queued and are sent again by a task started from
                    // a later notification.
                    if (!success)
                    {
                        Log.Info("Next chains processing skipped.");
                        return;
                    }

                    // Only this task dequeues and new chains go to the tail, so the heads removed
                    // here are the chains just sent.
                    chainsToSend.ForEach(DeleteFirstClosedChain);
                }
                Log.Info("Closed chains are empty.");
            }
            finally
            {
                // Runs on every exit, including cancellation and exceptions, so a later
                // notification can start another sender.
                Interlocked.Exchange(ref sendingToServerInProgress, 0);
            }
        }

        private void DeleteFirstClosedChain(UpdateTasksChain chainToDelete)
        {
            UpdateTasksChain currentTask = null;
            // Removes the chain at the head of the queue; the rethrow below ends
            // ProcessClosedChains and the task is logged as faulted.
            closedChains.TryDequeue(out currentTask);
            Log.InfoFormat("Delete update {0} from local storage.", currentTask.UpdateID);
            try
            {
                context.DeleteObjectFile(currentTask.UpdateID, "ServerUpdate");
            }
            catch (Exception exception)
            {
                Log.Error("Exception on delete first closed chain.", exception);
                throw;
            }
        }

        private bool SendUpdatesToServer(IEnumerable<UpdateTasksChain> updateTasksChains)
        {
            var sw = Stopwatch.StartNew();
            Log.Info("Try send update to RMS Server.");
            try
            {
                // Items of all chains are concatenated in queue order into one EntitiesUpdate,
                // giving one import call per batch.
                var mergedUpdate = new EntitiesUpdate(null, -1, false);
                foreach (var updateTask in updateTasksChains)
                {
                    Log.InfoFormat("Merge update {0}.", updateTask.UpdateID);
                    var batchUpdate = context.LoadObjectState(updateTask.UpdateID, typeof(ServerBatchUpdate), "ServerUpdate") as ServerBatchUpdate;
                    // Если в чейне нет сущностей (может быть, если например для них не применен счетчик), то loadedValue вернет null.
                    if (batchUpdate != null && batchUpdate.EntitesUpdate != null && batchUpdate.EntitesUpdate.Items != null)
                    {
                        mergedUpdate.Items.AddRange(batchUpdate.EntitesUpdate.Items);
                    }
                    else
                    {
                        Log.ErrorFormat("Empty closed chain: {0}", updateTask.UpdateID);
                    }
                }
                // When no chain had items nothing is sent, but true is still returned, so those
                // chains are removed from the queue.
                if (mergedUpdate.Items.Count > 0)
                {
                    // CallSync blocks the sender task until the server answers; an exception here
                    // or while loading makes the method return false.
                    this.context.UpdateService.ImportFrontData(mergedUpdate).CallSync();
                }
            }
            catch (Exception exception)
            {
                Log.Error("Exception raised on updates processing.", exception);
                return false;
            }
            sw.Stop();
            Log.InfoFormat("Updates processed succesfully at {0} ms.", sw.ElapsedMilliseconds);
            return true;
        }

        public void Dispose()
        {
            lock (lockObject)
            {
                if (disposed)
                {
                    return;
                }

                // A queue that was never started has no subscriptions to dispose.
                if (!started)
                {
                    disposed = true;
                    this.entitiesToAdd.Dispose();
                    return;
                }

                Log.Info("Disposing UpdateTasksQueue...");
                // Cancelling first stops the sender task between batches and keeps new sender
                // tasks from running while the last notifications are handled.
                this.stopTokenSource.Cancel();

                // Stopping the timer and connection sources first means nothing new is pushed
                // while the subject drains.
                this.timerAndOnConnectedSubscription.Dispose();
                // чтобы дождаться обработки всех обновлений в subject-е, вызываем onCompleted, который послылается тогда, когда все онНекст были обработаны
                lock (this.entitiesToAddCompleted)
                {
                    this.entitiesToAdd.OnCompleted();
                    // обработка либо в onCompleted, либо в EventLoopScheduler-е
                    Monitor.Wait(this.entitiesToAddCompleted);
                }

                // Disposed only after every queued notification has been handled.
                this.entitiesToAddSubscription.Dispose();
                this.entitiesToAdd.Dispose();

                // Set while lockObject is still held, so add calls waiting on the lock see it and
                // throw.
                disposed = true;
                Log.Info("UpdateTasksQueue was successfully disposed.");
            }
        }
    }

    /// <summary>
    /// Settings and delegates the queue depends on; files are addressed by object id plus a prefix,
    /// OpenChain for open chains and ServerUpdate for closed ones.
    /// </summary>
    internal sealed class UpdateQueueContext
    {
        // Максимальное количество сохраняемых в пачке задач на обновление RMS (максимальное количество сущностей в одной пачке)
        internal int TasksInChainLimit { get; set; }

        // количество объединенных пачек из очереди к отправке на сервер
        internal int MergedServerUpdateCount { get; set; }

        internal IFrontUpdateService UpdateService { get; set; }

        /// <summary>
        /// Checked on the event loop and on the sender task before closing or sending.
        /// </summary>
        internal Func<bool> IsConnected { get; set; }

        internal Action<Guid, string> DeleteObjectFile { get; set; }

        internal Action<Entity, string> SaveObjectState { get; set; }

        internal Func<Guid, Type, string, object> LoadObjectState { get; set; }

        /// <summary>
        /// Used as both the first delay and the period of the queue's timer; 10 seconds unless set.
        /// </summary>
        internal TimeSpan WorkThreadSleep { get; set; }

        internal UpdateQueueContext()
        {
            this.WorkThreadSleep = TimeSpan.FromSeconds(10);
        }
    }
}
