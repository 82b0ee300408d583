/*
 * Takes cached entities handed in by callers, serializes them into a persistent upload queue, and
 * pushes them to the server in batches on a background task. Callers only append to an in-memory
 * queue under lockObject and signal entitiesToAddChanges. A single event-loop thread then drains
 * that queue into the persistent queue and starts at most one sending task at a time, guarded by
 * sendingToServerInProgress. A 10-second timer and every switch to the Connected state re-signal
 * the loop, so items left after a failure or while offline are retried. Dispose must stop the
 * signals, wait for the loop to finish, then release the subjects.
 */
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services.Core;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Contracts;
using Brarovo.Framework.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using Brarovo.Framework.Common.ServiceExtensions;
using System.Linq;
using Brarovo.Framework.Common.XmlSerialization;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.Serializers;

namespace Brarovo.CashServer.EntityManager.UpdateQueue
{
	internal sealed class RmsUploadService : IRmsUploadService
    {
        /// <summary>
        /// Static, so it is shared by every instance; it holds the first failure of a run of
        /// server-internal errors, and only a second consecutive one reports false.
        /// </summary>
        private static Exception BrarovoServerLastError = null;
		/// <summary>
		/// Also static and shared across instances; true after each successful upload, false on
		/// repeated server-internal errors.
		/// </summary>
		private static Subject<bool> SendToBrarovoServerNewState = new Subject<bool>();

        public IObservable<bool> SendToBrarovoServerObserver { get; } = SendToBrarovoServerNewState.ObserveOn(TaskPoolScheduler.Default);

        private readonly ILogger<RmsUploadService> Log;
        private readonly IRmsConnectionService rmsConnectionService;
        private readonly IServiceClientFactory serviceClientFactory;
        private readonly RmsUploadQueue queue;
        /// <summary>
        /// Each element is the collection from one add call; it is drained only on the
        /// "UQ_Processing" thread, under lockObject.
        /// </summary>
        private readonly Queue<IReadOnlyCollection<CachedEntity>> entitiesToAdd = new Queue<IReadOnlyCollection<CachedEntity>>();
		private readonly Subject<Unit> entitiesToAddChanges = new Subject<Unit>();
        private readonly IDisposable entitiesToAddSubscription;
        private readonly CancellationTokenSource stopTokenSource = new CancellationTokenSource();
		private readonly Subject<Unit> changes = new Subject<Unit>();
        private readonly IDisposable timerAndOnConnectedSubscription;
		private readonly object entitiesToAddCompleted = new object();
		private readonly object lockObject = new object();
        /// <summary>
        /// 0 or 1, switched with Interlocked so that only one sending task runs at a time.
        /// </summary>
        private int sendingToServerInProgress = 0;
        /// <summary>
        /// Size of the last batch the server rejected, or null after a success; the next run starts
        /// with half of it.
        /// </summary>
        private int? failedRequestBatchSize;
        private bool disposed;

        public RmsUploadService(IRmsConnectionService rmsConnectionService,
                                IServiceClientFactory serviceClientFactory,
                                ILogger<RmsUploadService> logger)
        {
            this.rmsConnectionService = rmsConnectionService;
            this.serviceClientFactory = serviceClientFactory;
            Log = logger;
            queue = RmsUploadQueue.LoadQueue();
            lock (lockObject)
            {
                // A dedicated single background thread runs OnEntitiesToAdd, so serialization and
                // queue writes never overlap each other; completion calls OnCompleted, which
                // Dispose waits for.
                entitiesToAddSubscription = entitiesToAddChanges.ObserveOn(new EventLoopScheduler(x => new Thread(x) { Name = "UQ_Processing", IsBackground = true }))
                                                                .Subscribe(_ => OnEntitiesToAdd(), OnCompleted);
                var period = TimeSpan.FromSeconds(10);
                // First tick after 10 s, then every 10 s, each one re-signalling the loop.
                var timer = Observable.Timer(period, period).Subscribe(_ => ResumeSending());
				var onConnect = rmsConnectionService.CurrentState.Where(x => x.Item1 == ConnectionStatus.Connected)
                                                                 .Subscribe(_ => ResumeSending());
				timerAndOnConnectedSubscription = new CompositeDisposable(timer, onConnect);
			}
        }

        public void Dispose()
        {
            lock (lockObject)
            {
                if (disposed)
                    return;

                disposed = true;
                Log.LogInformation("Disposing RmsUploadService...");
                // Cancelling makes a running send loop stop before its next batch, and prevents a
                // task that is not yet started from running.
                stopTokenSource.Cancel();
				timerAndOnConnectedSubscription.Dispose(); // таймер нужен для того, чтоб отслать данные, в случае потери сообщения о новом соединении
            }
            // The lock is held when OnCompleted is sent, so the loop thread's Pulse cannot run
            // before Wait releases the lock; this prevents a lost pulse and a hang.
            lock (entitiesToAddCompleted)
            {
                entitiesToAddChanges.OnCompleted();
                Monitor.Wait(entitiesToAddCompleted);
            }
            // Runs only after the loop thread has finished, so nothing still writes to the queue
            // or the subjects being disposed.
            lock (lockObject)
            {
				entitiesToAddSubscription.Dispose();
                entitiesToAddChanges.Dispose();
                queue.FlushDelayedDeletions();
                changes.OnCompleted();
                changes.Dispose();
                SendToBrarovoServerNewState.OnCompleted();
                SendToBrarovoServerNewState.Dispose();

                Log.LogInformation("RmsUploadService disposed.");
            }
        }

        public bool IsEmpty => queue.IsEmpty;

		/// <summary>
		/// Raised after new items reach the persistent queue and after a send loop empties it,
		/// delivered on the task pool.
		/// </summary>
		public IObservable<Unit> Changes => changes.ObserveOn(TaskPoolScheduler.Default);

		public void AddEntityToUpdateQueue(CachedEntity rmsEntity)
        {
            if (rmsEntity == null)
                throw new ArgumentNullException(nameof(rmsEntity));

            lock (lockObject)
            {
                Log.LogInformation($"Adding {rmsEntity.GetType().Name} {rmsEntity.Id}");

                // After Dispose, adds are logged and dropped instead of throwing.
                if (disposed)
                {
                    Log.LogError("Queue has already been disposed, object adding rejected.");
                    return;
                }

                // The single entity is boxed as a one-item collection so it shares the queue with
                // batch adds.
                entitiesToAdd.Enqueue(new BoxedReference<CachedEntity>(rmsEntity));

                entitiesToAddChanges.OnNext(Unit.Default);
            }
        }

        public void AddEntitiesToUpdateQueue<T>(IEnumerable<T> rmsEntities) where T : CachedEntity
        {
            if (rmsEntities == null)
                throw new ArgumentNullException(nameof(rmsEntities));
            // Materialized once, so validation, logging and enqueue all see the same items.
            var entities = rmsEntities.ToList();
            if (entities.Count == 0)
                throw new ArgumentException("rmsEntities is empty", nameof(rmsEntities));
            if (entities.Any(entity => entity == null))
                throw new ArgumentException("rmsEntities contains null item", nameof(rmsEntities));

            lock (lockObject)
            {
                Log.LogInformation($"Adding {entities.Count} objects: {entities.GroupBy(e => e.GetType()).Select(g => g.Key.Name + " " + g.Select(e => e.Id.ToString()).Join(", ")).Join("; ")}");

                if (disposed)
                {
                    Log.LogError("Queue has already been disposed, objects adding rejected.");
                    return;
                }

                // The whole list stays together as one element, so it is never split between two
                // uploads.
                entitiesToAdd.Enqueue(entities);

                entitiesToAddChanges.OnNext(Unit.Default);
            }
        }

		/// <summary>
		/// Runs on the loop thread after the last queued signal is handled, and wakes Dispose.
		/// </summary>
		private void OnCompleted()
		{
			Log.LogInformation("Subject entitiesToAdd completed.");
			lock (entitiesToAddCompleted)
			{
				Monitor.Pulse(entitiesToAddCompleted);
			}
		}

		private void ResumeSending()
        {
            lock (lockObject)
            {
                if (disposed)
                    return;

                entitiesToAddChanges.OnNext(Unit.Default);
            }
        }
        
        /// <remarks>
        /// Добавляет сущности в очередь обновлений
        /// </remarks>
        private void OnEntitiesToAdd()
        {
            IReadOnlyCollection<CachedEntity> entitiesPerSend;
            lock (lockObject)
            {
                switch (entitiesToAdd.Count)
                {
                    case 0:
                        entitiesPerSend = Array.Empty<CachedEntity>();
                        break;

                    // A single pending collection is taken whole whatever its size.
                    case 1:
                        entitiesPerSend = entitiesToAdd.Dequeue();
                        break;

                    default:
                        var entitiesToSend = new List<CachedEntity>();
                        // Whole collections are taken until at least 10000 entities are gathered;
                        // for example, three adds of 6000 take two (12000) and leave the third for
                        // the next signal.
                        while (entitiesToAdd.Any() && entitiesToSend.Count < 10000)
                        {
                            entitiesToSend.AddRange(this.entitiesToAdd.Dequeue());
                        }
                        entitiesPerSend = entitiesToSend;
                        break;
                }
            }

            // Serialization runs outside the lock, so adders are not blocked while XML is built.
            if (entitiesPerSend.Count > 0)
            {
                var serializationMetadata = new SerializationMetadata(null, null, null, true, false);
                queue.Enqueue(entitiesPerSend.Select(e =>
                {
                    Guid entityId = e.Id;
                    string entityType = e.GetType().Name;
                    string xml = Serializer.GetXmlText(e, serializationMetadata);
                    // Only persisted entities can carry the deleted flag; every other entity is
                    // sent as not deleted.
                    bool deleted = e is PersistedEntity persistedEntity && persistedEntity.Deleted;
                    return new EntitiesUpdateItem(entityId, entityType, xml, deleted);
                }).ToList());
            }
            else
            {
                queue.FlushDelayedDeletions();
            }

            // With nothing pending, no change is reported and no send starts.
            if (queue.IsEmpty)
                return;

            changes.OnNext(Unit.Default);
            if (rmsConnectionService.ConnectionStatus != ConnectionStatus.Connected)
            {
                if (entitiesPerSend.Count > 0)
                {
                    Log.LogInformation("Updates will be sent when connection is restored.");
                }

                return;
            }

            // If another send is still running, it will not pick up these items; the timer or the
            // send loop's own final ResumeSending triggers another pass.
            if (Interlocked.CompareExchange(ref sendingToServerInProgress, 1, 0) != 0)
            {
                if (entitiesPerSend.Count > 0)
                {
                    Log.LogInformation("Updates will be sent when previous sending is completed.");
                }

                return;
            }

            Task.Factory.StartNew(ProcessQueuedEntitiesAsync,
                                  stopTokenSource.Token,
                                  TaskCreationOptions.LongRunning,
                                  TaskScheduler.Default)
                        .HandleExceptions(LogFaulted);
        }

        private void LogFaulted(AggregateException e)
        {
            Log.LogError(e, "Exception on sending data to server.");
        }

        /// <summary>
        /// Peeks a batch, sends it, and deletes it from the queue only after the server accepts it,
        /// so a failed batch stays queued for the next attempt.
        /// </summary>
        private void ProcessQueuedEntitiesAsync()
        {
            try
            {
                // Only the first peek after a failure is shrunk; later peeks in the same run use
                // the queue's default size.
                var item = queue.Peek(GetNextBatchSize(failedRequestBatchSize));
                var entities = item.Items;
                var pendingItemsCount = item.EntitiesLeftInQueueCount;

                while (entities.Any())
                {
                    if (stopTokenSource.Token.IsCancellationRequested)
                        return;

                    // On failure the batch size is remembered, so the next run retries with half
                    // as many items.
                    if (!SendUpdatesToServer(entities, pendingItemsCount))
                    {
                        Log.LogInformation("Next objects processing skipped.");
                        failedRequestBatchSize = entities.Count;
                        return;
                    }

                    failedRequestBatchSize = null;
                    // Removal happens only after a confirmed send, so an exception leaves the
                    // items in the queue.
                    queue.Delete(entities.Count);
                    item = queue.Peek();
                    entities = item.Items;
                    pendingItemsCount = item.EntitiesLeftInQueueCount;
                }

                changes.OnNext(Unit.Default);
                // Requests another pass, which picks up entities added while this loop was
                // running.
                ResumeSending();
            }
            finally
            {
                Interlocked.Exchange(ref sendingToServerInProgress, 0);
            }
        }

        private static int? GetNextBatchSize(int? failedRequestBatchSize)
        {
            if (failedRequestBatchSize == null)
                return null;
            // Halves the failed size down to a floor of 1: 100 becomes 50, 3 becomes 1, and 1
            // stays 1, so a single rejected item is retried alone.
            return failedRequestBatchSize.Value == 1 ? 1 : failedRequestBatchSize.Value / 2;
        }

        private bool SendUpdatesToServer(IReadOnlyCollection<EntitiesUpdateItem> entities, int pendingItemsCount)
        {
            var stopwatch = Stopwatch.StartNew();
            Log.LogInformation($"Sending {entities.Count} objects to server.");
            try
            {
                var data = new EntitiesUpdate(null, -1, false);
                data.Items.AddRange(entities);
                // Blocks until the server answers; pendingItemsCount tells it how many entities
                // remain queued behind this batch.
                serviceClientFactory.FrontUpdateService.ImportFrontData(data, pendingItemsCount).CallSync();
                BrarovoServerLastError = null;
                SendToBrarovoServerNewState.OnNext(true);
            }
            catch (BrarovoServiceInternalException e)
            {
                // A lone server-internal error is only recorded; false is published only from the
                // second one in a row.
                if (BrarovoServerLastError == null)
                    BrarovoServerLastError = e;
                else
                    SendToBrarovoServerNewState.OnNext(false);
                Log.LogError(e, "BrarovoServiceInternalException raised on updates processing.");
                return false;
            }
            catch (Exception e)
            {
                Log.LogError(e, "Exception raised on updates processing.");
                return false;
            }
            stopwatch.Stop();
            Log.LogInformation($"{entities.Count} updates sent successfully at {stopwatch.ElapsedMilliseconds} ms.");
            return true;
        }

        /// <summary>
        /// Sends straight to the server, skipping both queues and the disposed check, so these
        /// entities may arrive before earlier queued ones; any failure propagates to the caller.
        /// </summary>
        public void SendEntitiesSync<T>(IEnumerable<T> rmsEntities) where T : CachedEntity
        {
            var stopwatch = Stopwatch.StartNew();
            var entities = rmsEntities.ToList<CachedEntity>();
            Log.LogInformation($"Sending {entities.Count} objects synchronously (out of order): {entities.GroupBy(e => e.GetType()).Select(g => g.Key.Name + " " + g.Select(e => e.Id.ToString()).Join(", ")).Join("; ")}");
            serviceClientFactory.FrontUpdateService.PerformBatchUpdate(entities).CallSync(new DeserializationContext());
            stopwatch.Stop();
            Log.LogInformation($"{entities.Count} updates sent successfully at {stopwatch.ElapsedMilliseconds} ms.");
        }
    }
}
