/*
 * Keeps the in-memory cache of server entities in step with revisions received from the server.
 * Incoming persisted entities are converted outside the lock, then applied under the write lock
 * only if the caller's base revision still equals the cache's current revision; otherwise the
 * batch is silently dropped. Applying adds created entities, copies new state onto the existing
 * instances, removes deleted ones, moves the revision and writes the changes to storage. Event
 * callbacks are queued through EntityEventsObserver, and the last of them publishes the new
 * revision to waiters. A revision of -1 with no server instance id means nothing is loaded yet;
 * ApplyLoadedEntities sets both from stored data, and Reset clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data.EntityManager;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Класс, инкапсулирующий управление жизненным циклом локальных (кеширующих) сущностей (<see cref="ServerEntity"/>).
	/// </summary>
	internal sealed partial class EntitiesManager : IEntitiesManager, IEntitiesProvider, IDisposable
	{
		#region Server entities

		internal sealed partial class ServerEntitiesManager : RootEntitiesManager<ServerEntity, IServerEntity, ServerRootEntityAttribute>, IServerEntitiesManager
		{
			/// <summary>
			/// Ревизия апдейта/состояния <see cref="ServerEntity"/> кеша сущностей.
			/// </summary>
			public int EntitiesUpdateRevision { get; private set; } = -1;

			/// <summary>
			/// Carries each new revision, emitted from the queued observer callbacks after the
			/// Created, Updated and Removed events of that update have been raised.
			/// </summary>
			private readonly Subject<int> entitiesUpdateRevisionSubject = new Subject<int>();

			/// <summary>
			/// Инициализирует экземпляр для <paramref name="entitiesManager"/>.
			/// </summary>
			/// <param name="entitiesManager"></param>
			internal ServerEntitiesManager(EntitiesManager entitiesManager) : base(entitiesManager)
			{
			}

			/// <summary>
			/// A plain Subject does not replay values, so a subscriber sees only revisions
			/// published after it subscribes; WaitForRevision covers this by checking the current
			/// value first.
			/// </summary>
			public IObservable<int> EntitiesUpdateRevisionChanged => entitiesUpdateRevisionSubject;

			/// <summary>
			/// Checking and subscribing under the read lock means no writer can move the revision
			/// in between. Publication happens later in a queued callback, so no published value
			/// can be missed. Example: the cache is at 4 and 5 is required, so the method
			/// subscribes; a later update to 5 or 6 completes the task, and cancellation cancels
			/// it.
			/// </summary>
			public Task WaitForRevision(int requiredRevision, CancellationToken cancellation)
			{
				using (accessLock.GetReadLock())
				{
					if (EntitiesUpdateRevision >= requiredRevision)
					{
						return Task.CompletedTask;
					}

					return EntitiesUpdateRevisionChanged
						.Where(revision => revision >= requiredRevision)
						.Take(1)
						.ToTask(cancellation);
				}
			}

			/// <summary>
			/// Going back to -1 makes SaveEntitiesInternal skip saving, and makes any incremental
			/// update whose base revision is not -1 return without applying.
			/// </summary>
			internal override void Reset()
			{
				using (accessLock.GetWriteLock())
				{
					base.Reset();
					EntitiesUpdateRevision = -1;
					serverInstanceId = null;
				}
			}

			public IReadOnlyList<T> GetAllNotDeleted<T>() where T : class, IServerEntity
			{
				return GetAll<T>(entity => !entity.Deleted);
			}

			public IReadOnlyList<T> GetAllNotDeleted<T>(Func<T, bool> filter) where T : class, IServerEntity
			{
				// The null check runs here, before the predicate is composed, so a missing filter
				// fails at the call and not later inside the query.
				if(filter == null) throw new ArgumentNullException("filter");
				return GetAll<T>(entity => !entity.Deleted && filter(entity));
			}

			/// <summary>
			/// Nothing is written until the cache has both a revision of at least 0 and a server
			/// instance id. A full update rewrites the stored set, while an incremental one saves
			/// only the given entities; either is stamped with the current revision.
			/// </summary>
			private void SaveEntitiesInternal(IEnumerable<ServerEntity> entitiesList, bool fullUpdate)
			{
				if(EntitiesUpdateRevision < 0 || !serverInstanceId.HasValue) return;
				RmsLog.Info("Saving entities to cache");
				var entities = new ServerEntitiesSet(entitiesList);
				if(entities.IsEmpty) return;
				if(fullUpdate)
				{
					Storage.RewriteEntities(entities, serverInstanceId.Value, EntitiesUpdateRevision);
				}
				else
				{
					Storage.SaveEntities(entities, serverInstanceId.Value, EntitiesUpdateRevision);
				}
			}

			/// <summary>
			/// Выполняет поиск определенных сущностей, вызывая именуемое лекговесным способом обобщение, работающее
			/// непосредственно с коллекцией текущих сущностей, для получения результата.
			/// Поскольку поиск над всеми сущностями может быть дорогостоящей операцией (сложные фильтры и запросы),
			/// данный метод позволяет выполнять запросы не к конкретной коллекции, а через обобщение, из которого следует
			/// создать коллекцию результата. 
			/// </summary>
			/// <typeparam name="TResult"></typeparam>
			/// <param name="selector"></param>
			internal TResult GetAllEntities<TResult>(Func<IEnumerable<ServerEntity>, TResult> selector)
			{
				// The read lock covers only the selector call, so a result that is still a lazy
				// sequence is enumerated after the lock has been released.
				if(selector == null) throw new ArgumentNullException("selector");
				using (accessLock.GetReadLock())
				{
					return selector(Entities.GetAllEntities());
				}
			}

			/// <summary>
			/// Applies a batch that has already been prepared; the caller must hold the write lock.
			/// </summary>
			private void UpdateEntities(
				IRmsUpdateService rmsUpdateService,
				IReadOnlyCollection<ServerEntity> createdEntities,
				IReadOnlyCollection<(ServerEntity OldEntity, ServerEntity NewEntity)> updatedEntities,
				IReadOnlyCollection<ServerEntity> deletedEntities,
				int newRevision,
				bool isFullUpdate)
			{
				if(createdEntities == null) throw new ArgumentNullException("createdEntities");
				if(updatedEntities == null) throw new ArgumentNullException("updatedEntities");
				if(deletedEntities == null) throw new ArgumentNullException("deletedEntities");
				if(newRevision <= 0) throw new ArgumentOutOfRangeException("newRevision", newRevision, "Revision must be positive.");
				if(!accessLock.IsWriteLockHeld) throw new InvalidOperationException("This method touches state in non-thread-safe manner and must be called under write lock.");
				createdEntities.ForEach(Entities.AddEntity);

				foreach(var e in updatedEntities)
				{
					var oldEntity = e.OldEntity;
					// The new state is copied onto the instance already in the cache, so
					// references held elsewhere keep pointing to the live object and see the
					// update.
					Serializer.ShallowCopy(e.NewEntity, oldEntity);
					oldEntity.AfterShallowCopy();
				}

				// Updated entities are saved through their old, cached instances, because those
				// are the instances that hold the new state after the copy.
				var entitiesToSave = createdEntities
					.Concat(updatedEntities.Select(x => x.OldEntity))
					.ToList();
				
				// The revision is set before saving because SaveEntitiesInternal stamps storage
				// with EntitiesUpdateRevision and skips saving while it is negative.
				EntitiesUpdateRevision = newRevision;

				foreach(var deletedEntity in deletedEntities)
				{
					Remove(deletedEntity);
				}
				
				SaveEntitiesInternal(entitiesToSave, isFullUpdate);

				// Notifications are deferred to the observer. Created, updated and removed events
				// come first, then the client's OnUpdateFinished, and only then is the revision
				// published, so waiters resume once the client's state matches that revision.
				EntityEventsObserver.OnNext(() =>
				{
					createdEntities.ForEach(createdEntity => CallEntityEvent(createdEntity, EntityEventType.Created));
					updatedEntities.ForEach(x => CallEntityEvent(x.OldEntity, EntityEventType.Updated));
					deletedEntities.ForEach(deletedEntity => CallEntityEvent(deletedEntity, EntityEventType.Removed));
					rmsUpdateService.OnUpdateFinished();
					entitiesUpdateRevisionSubject.OnNext(newRevision);
				});
			}

			/// <summary>
			/// Converts persisted entities into server entities in two passes without holding the
			/// lock, then applies the result under the write lock.
			/// </summary>
			private void UpdateEntities(
				IRmsUpdateService rmsUpdateService,
				IList<PersistedEntity> sourceEntities,
				IReadOnlyList<ServerEntity> deletedEntities,
				int baseRevision,
				int newRevision,
				Guid serverId,
				bool isFullUpdate)
			{
				if(sourceEntities == null) throw new ArgumentNullException("sourceEntities");
				if(deletedEntities == null) throw new ArgumentNullException("deletedEntities");
				if(newRevision <= 0) throw new ArgumentOutOfRangeException("newRevision", newRevision, "New revision must be positive.");
				// The conversion is heavy, so calling this while already holding the write lock is
				// rejected.
				if(accessLock.IsWriteLockHeld)
					throw new InvalidOperationException("This method executes CPU-intensive thread-safe background operation, so it must not be called under lock to prevent UI freeze.");

				// Это тяжелая и потокобезопасная операция, не требующая блокировки.
				// Выполняем ее перед тем, как перейти к записи.

				var deserializationContext = new DeserializationContext(
					EntitiesManager,
					doNotCreateEntities: false,
					allowNullEntities: false);

				// Every root instance in the batch exists before any conversion starts. Implicit
				// creation is then disabled, so the second pass does not create further entities
				// through the context.
				var newEntities = new ServerEntity[sourceEntities.Count];
				for(var index = 0; index < sourceEntities.Count; index++)
				{
					var sourceEntity = sourceEntities[index];
					var entityType = ObjectConverter.GetServerEntityTypeForRmsEntity(sourceEntity);
					var newEntity = deserializationContext.CreateRootEntity<ServerEntity>(sourceEntity.Id, entityType);
					newEntities[index] = newEntity;
				}

				deserializationContext.DisableEntitiesImplicitCreation();

				var createdEntities = new List<ServerEntity>();
				var updatedEntities = new List<(ServerEntity OldEntity, ServerEntity NewEntity)>();

				for(var index = 0; index < sourceEntities.Count; index++)
				{
					var sourceEntity = sourceEntities[index];
					sourceEntities[index] = null; // позволяем сборщику мусора удалить RMS-сущность.
					var newEntity = newEntities[index];
					ObjectConverter.ConvertRmsEntityToServerEntity(sourceEntity, newEntity, deserializationContext);

					// An id already in the cache turns the pair into an update, and a missing id
					// into a creation. The cache is read here without the write lock; the
					// base-revision check below discards the batch if the cache moved meanwhile.
					var previousEntity = TryGet<ServerEntity>(sourceEntity.Id);

					if(previousEntity == null)
					{
						createdEntities.Add(newEntity);
					}
					else
					{
						updatedEntities.Add((previousEntity, newEntity));
					}
				}

				// Выполняем обновление статичной структуры сущностей. В силу использованного подхода операция не должна быть атомарной.
				// Вместо этого необходимо вызвать OnUpdateFinished() клиента. Когда он отработает, его состояние будет соответствовать
				// новой ревизии.

				using (accessLock.GetWriteLock())
				{
					// Синхронизация с состоянием сервера (ревизия и Id сервера).
					if(baseRevision != EntitiesUpdateRevision)
					{
						// Состояние сущностей уже изменилось. Выходим, чтобы избежать конфликтов.
						return;
					}

					// The server id is adopted only when the revision check passes, together with
					// the batch.
					serverInstanceId = serverId;
					UpdateEntities(rmsUpdateService, createdEntities, updatedEntities, deletedEntities, newRevision, isFullUpdate);

					LogUpdatedEntities(createdEntities, updatedEntities, deletedEntities);
					
					// After a full replacement the front entities are reloaded while the write
					// lock is still held.
					if(isFullUpdate)
					{
						EntitiesManager.frontEntities.LoadAndApplyEntitiesIfRequired();
					}
				}
			}

			private void LogUpdatedEntities(
				IReadOnlyCollection<ServerEntity> createdEntities,
				IReadOnlyCollection<(ServerEntity OldEntity, ServerEntity NewEntity)> updatedEntities,
				IReadOnlyCollection<ServerEntity> deletedEntities)
			{
				// The counts are logged even for an empty batch, which then ends here without the
				// detailed trace.
				RmsLog.InfoFormat("Created: {0} entities. Updated: {1} entities. Deleted: {2} entities. Revision: {3}", 
					createdEntities.Count,
					updatedEntities.Count,
					deletedEntities.Count,
					EntitiesUpdateRevision);

				if(createdEntities.IsEmpty() && updatedEntities.IsEmpty() && deletedEntities.IsEmpty())
					return;

				// Entries are grouped by runtime type and sorted by type name, each marked + for
				// created, = for updated and - for deleted. Example: two created and one deleted
				// entity of one type give "Name x 3: + id, + id, - id".
				IEnumerable<string> entityStrings = createdEntities.Select(e => (e, '+'))
					.Concat(updatedEntities.Select(x => (x.OldEntity, '=')))
					.Concat(deletedEntities.Select(e => (e, '-')))
					.GroupBy(x => x.Item1.GetType())
					.OrderBy(g => g.Key.Name)
					.Select(g => $"{g.Key.Name} x {g.Count()}: {g.Select(e => $"{e.Item2} {e.Item1.Id}").Trim(10, "...").Join(", ")}");
				Log.Trace(new StringBuilder("[ServerEntities] Saved ").AppendJoin(Environment.NewLine, entityStrings).ToString());
			}
			
			/// <summary>
			/// Applies entities the caller has already built, without deletions and as a partial
			/// save. Example: at revision 7, a base of 7 with a new revision of 8 is applied, while
			/// a base of 6 is ignored.
			/// </summary>
			internal void TryUpdateEntities(
				IRmsUpdateService rmsUpdateService,
				IReadOnlyCollection<ServerEntity> createdEntities,
				IReadOnlyCollection<(ServerEntity OldEntity, ServerEntity NewEntity)> updatedEntities,
				int baseRevision,
				int newRevision)
			{
				// A positive base revision means this path cannot apply over a cache that has
				// never been loaded, since that cache is at -1.
				if(baseRevision <= 0) throw new ArgumentOutOfRangeException("baseRevision", baseRevision, "Base revision must be positive.");
				if(baseRevision > EntitiesUpdateRevision)
				    throw new ArgumentException("Base revision cannot be greater than current revision.", "baseRevision");
				if(newRevision <= baseRevision)
				    throw new ArgumentException($"New revision is less than base revision ({newRevision} < {baseRevision})");

				using (accessLock.GetWriteLock())
				{
					// Синхронизация с состоянием сервера (ревизия).
					if(baseRevision != EntitiesUpdateRevision)
					{
						// Состояние сущностей уже изменилось. Выходим, чтобы избежать конфликтов.
						return;
					}

					UpdateEntities(rmsUpdateService, createdEntities, updatedEntities, Array.Empty<ServerEntity>(), newRevision, false);
				}
			}

			/// <summary>
			/// Incremental update from persisted data. The deleted ids are resolved to cached
			/// instances under the lock, and the heavy conversion then runs outside it, where the
			/// base revision is checked again.
			/// </summary>
			internal void TryUpdateEntities(
				IRmsUpdateService rmsUpdateService,
				IList<PersistedEntity> changedSourceEntities,
				IReadOnlyCollection<Guid> deletedEntityIds,
				int baseRevision,
				int newRevision,
				Guid serverId)
			{
				if(changedSourceEntities == null) throw new ArgumentNullException("changedSourceEntities");
				if(deletedEntityIds == null) throw new ArgumentNullException("deletedEntityIds");
				if(newRevision <= 0) throw new ArgumentOutOfRangeException("newRevision", newRevision, "New revision must be positive.");

				IReadOnlyList<ServerEntity> deletedEntities;
				using (accessLock.GetWriteLock())
				{
					// Синхронизация с состоянием сервера (ревизия).
					if(baseRevision != EntitiesUpdateRevision)
					{
						// Состояние сущностей уже изменилось. Выходим, чтобы избежать конфликтов.
						return;
					}

					// An empty change set moves only the revision and the server id. Nothing is
					// written to storage, and the revision is still published through the
					// observer.
					if(changedSourceEntities.Count == 0 && deletedEntityIds.Count == 0)
					{
						serverInstanceId = serverId;
						EntitiesUpdateRevision = newRevision;
						EntityEventsObserver.OnNext(() => entitiesUpdateRevisionSubject.OnNext(newRevision));
						return;
					}

					deletedEntities = TryGetByIds<ServerEntity>(deletedEntityIds);
				}

				UpdateEntities(
					rmsUpdateService,
					changedSourceEntities,
					deletedEntities,
					baseRevision,
					newRevision,
					serverId,
					false);
			}

			/// <summary>
			/// Full replacement: every cached entity whose id is absent from the new set is
			/// deleted, and the rest are matched as updates. Example: cache {A, B, C} and source
			/// {B, D} delete A and C, update B and create D, and storage is rewritten.
			/// </summary>
			internal void TryReplaceEntities(
				IRmsUpdateService rmsUpdateService,
				IList<PersistedEntity> sourceEntities,
				int baseRevision,
				int newRevision,
				Guid serverId)
			{
				if(sourceEntities == null) throw new ArgumentNullException("sourceEntities");
				// An empty source is rejected, because it would delete the entire cache.
				if(sourceEntities.Count == 0)
					throw new ArgumentException("Source entities collection is empty.", "sourceEntities");

				List<ServerEntity> entitiesToDelete;

				using (accessLock.GetWriteLock())
				{
					// Синхронизация с состоянием сервера (ревизия).
					if(baseRevision != EntitiesUpdateRevision)
					{
						// Состояние сущностей уже изменилось. Выходим, чтобы избежать конфликтов.
						return;
					}

					// Полное обновление подразумевает удаление всех текущих сущностей.

					var newEntityIds = sourceEntities.ToHashSet(sourceEntity => sourceEntity.Id, GuidComparer.Default);
					entitiesToDelete = Entities.GetAllEntities()
						.Where(rmsEntity => !newEntityIds.Contains(rmsEntity.Id))
						.ToList();
				}

				UpdateEntities(rmsUpdateService, sourceEntities, entitiesToDelete, baseRevision, newRevision, serverId, true);
			}

			/// <summary>
			/// Removes an entity from both memory and storage, and throws if its id is not cached.
			/// It is entered while UpdateEntities already holds the write lock.
			/// </summary>
			private void Remove(ServerEntity entity)
			{
				using (accessLock.GetWriteLock())
				{
					if(!Entities.ContainsEntityWithId(entity.Id))
					{
						throw new BrarovoException("Entity with give id does not exists: " + entity.Id);
					}

					Entities.RemoveEntity(entity);
					Storage.Delete(entity);
				}
			}

			/// <summary>
			/// Installs entities loaded from storage along with their stored revision and server
			/// id. It returns only after the queued callback has run OnUpdateFinished and published
			/// the revision.
			/// </summary>
			internal void ApplyLoadedEntities(
				IRmsUpdateService rmsUpdateService,
				EntitiesVersion entitiesVersion,
				IReadOnlyList<ServerEntity> entities)
			{
				if(entitiesVersion == null) throw new ArgumentNullException("entitiesVersion");
				if(entities == null) throw new ArgumentNullException("entities");

				using (var initialNotificationsCompleted = new ManualResetEventSlim())
				{
					using (accessLock.GetWriteLock())
					{
						ApplyLoadedEntitiesCore(entities);

						EntitiesUpdateRevision = entitiesVersion.ServerEntitiesRevision;
						serverInstanceId = entitiesVersion.ServerInstanceId;

						EntityEventsObserver.OnNext(() => 
						{
							rmsUpdateService.OnUpdateFinished();
							entitiesUpdateRevisionSubject.OnNext(entitiesVersion.ServerEntitiesRevision);
							initialNotificationsCompleted.Set();
						});
					}

					// The wait happens after the write lock has been released, and it has no
					// timeout.
					initialNotificationsCompleted.Wait();
				}
			}
		}
		#endregion
	}
}
