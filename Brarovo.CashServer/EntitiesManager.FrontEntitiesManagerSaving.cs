/*
 * Persists front entities: saves run under the write lock of accessLock, give each entity the next
 * value of the shared currentLocalRevision counter, update the in-memory Entities store, write to
 * Storage and then queue entity events on EntityEventsObserver. Reads of deleted-entity data take
 * the read lock and delegate to Storage. Loading is two steps: LoadEntities marks loading as
 * started and reads rows, then ApplyLoadedEntities seeds currentLocalRevision once and sets
 * isFrontEntitiesLoaded. BatchSaver collects entities, checks their locks as they arrive and hands
 * them all over for saving on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Subjects;
using System.Text;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Plugins;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Diagnostics;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Base;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace Brarovo.CashServer {
	internal sealed partial class EntitiesManager : IEntitiesManager {

		internal sealed partial class FrontEntitiesManager : RootEntitiesManager<FrontEntity, IFrontEntity, FrontRootEntityAttribute>, IFrontEntitiesManager {
			/// <summary>
			/// Each entity counts as created or updated depending on whether Entities already holds
			/// its Id. The cast to FrontEntity throws for any other implementation of IFrontEntity.
			/// </summary>
			private void Save(IReadOnlyCollection<IFrontEntity> entities, bool raiseEvent)
			{
				var synchronizedFrontEntities = entities.Cast<FrontEntity>().ToList();
				// Stays null when raiseEvent is false. When it is true, it holds each entity with
				// its create/update kind and the SyncRevision read during the loop, so later
				// changes to the entity do not alter the queued events.
				List<(FrontEntity Entity, bool IsUpdate, int? Revision)> entitiesByEventTypesAndSyncRevision = null;
				if (raiseEvent) {
					entitiesByEventTypesAndSyncRevision = new List<(FrontEntity Entity, bool IsUpdate, int? Revision)>(synchronizedFrontEntities.Count);
				}
				var createdEntities = new List<FrontEntity>();
				var updatedEntities = new List<FrontEntity>();
				using (accessLock.GetWriteLock()) {
					foreach (var entity in synchronizedFrontEntities) {
						var oldEntity = TryGet<FrontEntity>(entity.Id);
						bool isUpdate = oldEntity != null;
						if (raiseEvent) {
							entitiesByEventTypesAndSyncRevision.Add((entity, isUpdate, (entity as ISynchronizedFrontEntity)?.SyncRevision));
						}
						// Read before the revision is assigned, because entity may be the same
						// instance as oldEntity, and the next line would then overwrite the old
						// value too.
						var oldLocalRevision = oldEntity?.LocalRevision;
						entity.LocalRevision = ++currentLocalRevision;
						if (isUpdate) {
							// For a constant type an update is accepted only if the new entity
							// equals the old one. For example, with an old revision of 7 and a
							// counter at 9, the entity gets 10, so the revision check passes and
							// only Equals decides.
							if (TypeToConstancyCache[entity.GetType()]) {
								if (!entity.Equals(oldEntity) || entity.LocalRevision <= oldLocalRevision) {
									throw new InvalidOperationException(String.Format("Cannot update constant entity of type '{0}' with id '{1}'.",
										entity.GetType(), entity.Id));
								}
							}

							// The store entry is replaced only for immutable entities. Others are
							// still counted as updated and written to storage.
							if (IsImmutable(entity)) {
								Entities.ReplaceEntity(entity);
							}

							updatedEntities.Add(entity);
						} else {
							Entities.AddEntity(entity);
							createdEntities.Add(entity);
						}
					}

					// Storage is written inside the write lock, and before any event is queued.
					SaveFrontEntities(createdEntities, updatedEntities);

					// Events are queued as a callback, not raised here, so subscribers run them
					// whenever the observer delivers it.
					if(raiseEvent)
						EntityEventsObserver.OnNext(() => {
							entitiesByEventTypesAndSyncRevision.ForEach(x => CallEntityEvent(x.Entity, x.IsUpdate ? EntityEventType.Updated : EntityEventType.Created, x.Revision));
						});
				}
			}
			
			/// <summary>
			/// Writes the entity as an update without assigning a new LocalRevision. The write is
			/// skipped if the store no longer holds the Id.
			/// </summary>
			public void SaveSyncRevisionAfterLocalChange([NotNull] ISynchronizedFrontEntity synchronizedFrontEntity) {
				if (synchronizedFrontEntity == null) {
					throw new ArgumentNullException("synchronizedFrontEntity");
				}

				using (accessLock.GetReadLock()) {
					if (Entities.ContainsEntityWithId(synchronizedFrontEntity.Id)) {
						SaveFrontEntities(Array.Empty<FrontEntity>(), new []{(FrontEntity)synchronizedFrontEntity});
					}
				}
			}

			private void SaveFrontEntities([NotNull] IReadOnlyCollection<FrontEntity> createdEntities, [NotNull] IReadOnlyCollection<FrontEntity> updatedEntities)
			{
				if (createdEntities == null) {
					throw new ArgumentNullException("createdEntities");
				}
				if (updatedEntities == null) {
					throw new ArgumentNullException("updatedEntities");
				}
				var entities = createdEntities.Concat(updatedEntities).ToList();

				// If nothing was created or updated, nothing is logged and Storage is not called.
				if (entities.Count == 0) {
					return;
				}

				LogUpdatedEntities(createdEntities, updatedEntities, Array.Empty<FrontEntity>());
				Storage.UpdateOrInsertFrontEntities(entities);
			}

			private void LogUpdatedEntities(IReadOnlyCollection<FrontEntity> createdEntities, IReadOnlyCollection<FrontEntity> updatedEntities, IReadOnlyCollection<FrontEntity> deletedEntities) {
				if (createdEntities == null) {
					throw new ArgumentNullException("createdEntities");
				}
				if (updatedEntities == null) {
					throw new ArgumentNullException("updatedEntities");
				}
				if (deletedEntities == null) {
					throw new ArgumentNullException("deletedEntities");
				}

				if (createdEntities.IsEmpty() && updatedEntities.IsEmpty() && deletedEntities.IsEmpty()) {
					return;
				}

				var headerPart1 = createdEntities.IsEmpty() ? String.Empty : String.Format(" Created: {0} entities.", createdEntities.Count);
				var headerPart2 = updatedEntities.IsEmpty() ? String.Empty : String.Format(" Updated: {0} entities.", updatedEntities.Count);
				var headerPart3 = deletedEntities.IsEmpty() ? String.Empty : String.Format(" Deleted: {0} entities.", deletedEntities.Count);
				
				// Each entity is marked '+' (created), '=' (updated) or '-' (deleted) and grouped
				// by type name in order. For example, a created Cash with Id a at revision 5 and
				// an updated Cash with Id b at revision 6 give "Cash x 2: + a 5, = b 6".
				var entities = createdEntities.Select(e => (e, '+')).Concat(updatedEntities.Select(e => (e, '='))).Concat(deletedEntities.Select(e => (e, '-')))
					.GroupBy(x => x.e.GetType()).OrderBy(g => g.Key.Name)
					.Select(g => String.Format("{0} x {1}: {2}", g.Key.Name, g.Count(),
						g.Select(e => String.Format("{0} {1} {2}", e.Item2, e.e.Id, e.e.LocalRevision)).Join(", ")));

				// The header lists only the non-empty counts, for example "[FrontEntities]
				// Created: 1 entities. Updated: 1 entities.". It is followed by a line starting
				// "[FrontEntities] Saved " and one line per type group.
				Log.Trace(new StringBuilder("[FrontEntities]" + headerPart1 + headerPart2 + headerPart3 + Environment.NewLine + "[FrontEntities] Saved ").AppendJoin(Environment.NewLine, entities).ToString());
			}

			/// <summary>
			/// Passes raw (id, type, xml) rows straight to storage as FrontEntityItem objects. The
			/// in-memory Entities store and currentLocalRevision are not touched.
			/// </summary>
			public void SaveUpgradedEntities([NotNull] IReadOnlyCollection<(Guid id, string type, string xmlContent)> updatedFrontEntites, [NotNull] IReadOnlyCollection<Guid> deletedFrontEntityIds)
			{
				if (updatedFrontEntites == null) {
					throw new ArgumentNullException("updatedFrontEntites");
				}
				if (deletedFrontEntityIds == null) {
					throw new ArgumentNullException("deletedFrontEntityIds");
				}

				using (accessLock.GetWriteLock()) {
					var updatedEntities = updatedFrontEntites.Select(e => new FrontEntityItem(e.id, e.type, e.xmlContent)).ToList();
					Storage.UpgradeEntities(updatedEntities, deletedFrontEntityIds);
				}
			}
			
			public int? GetDeletedFrontEntitiesMaxRevision() {
				using (accessLock.GetReadLock()) {
					return Storage.GetDeletedFrontEntitiesMaxRevision();
				}
			}

			/// <summary>
			/// Keeps the deleted rows whose type can be assigned to T and maps each Id (Item1) to
			/// its revision (Item3). ToDictionary throws if an Id appears twice.
			/// </summary>
			public IReadOnlyDictionary<Guid, int> GetDeletedFrontEntities<T>(int fromRevision)
			{
				using (accessLock.GetReadLock()) {
					return Storage.GetDeletedFrontEntities(fromRevision)
						.Where(entity => typeof(T).IsAssignableFrom(entity.Item2)).ToDictionary(entity => entity.Item1,
							entity => entity.Item3);
				}
			}

			public IReadOnlyDictionary<Guid, int> GetDeletedSynchronizedFrontEntities() {
				using (accessLock.GetReadLock()) {
					return Storage.GetDeletedSynchronizedFrontEntities();
				}
			}

			public IReadOnlyDictionary<Guid, int> GetDeletedSynchronizedFrontEntities(int fromRevision, int toRevision)
			{
				using (accessLock.GetReadLock()) {
					return Storage.GetDeletedSynchronizedFrontEntities(fromRevision, toRevision);
				}
			}

			public IReadOnlyDictionary<Guid, int> GetDeletedSynchronizedFrontEntities<T>(int fromRevision) {
				using (accessLock.GetReadLock()) {
					return Storage.GetDeletedSynchronizedFrontEntities(fromRevision)
						.Where(entity => typeof(T).IsAssignableFrom(entity.Item2)).ToDictionary(entity => entity.Item1,
							entity => entity.Item3);
				}
			}

			/// <summary>
			/// Calls storage without taking accessLock.
			/// </summary>
			public void DeleteOldDeletedEntities()
			{
				Storage.DeleteOldDeletedEntities();
			}

			public Guid? GetFirstOrDefaultDeletedEntityId(IReadOnlyList<Guid> entityIds)
			{
				if (entityIds == null) {
					throw new ArgumentNullException("entityIds");
				}

				return Storage.GetFirstOrDefaultDeletedSynchronizedFrontEntityId(entityIds);
			}

			public IReadOnlyCollection<(string, string, string, int?)> GetPluginInfos() {
				// Plugins whose ApiVersion is the literal "No" are left out. Each result is (Name,
				// FileName, ApiVersion, ModuleId).
				return Storage.GetAllPluginsMetadata().Where(m => m.ApiVersion != "No").Select(m => (m.Name, m.FileName, m.ApiVersion, m.ModuleId)).ToList();
			}
			
			public IReadOnlyCollection<ISynchronizedFrontEntity> GetAllSynchronizedEntities(Func<ISynchronizedFrontEntity, bool> filter = null)
			{
				// The filter runs and the list is built while the read lock is held. A lazy result
				// would instead be enumerated after the lock is released.
				using (accessLock.GetReadLock()) {
					var entities = Entities.GetAllEntities().OfType<ISynchronizedFrontEntity>();
					if (filter != null) {
						entities = entities.Where(filter);
					}
					return entities.ToList();
				}
			}

			/// <summary>
			/// Created entities are added to the store without an existence check. Each dictionary
			/// value replaces the stored entity, and each key is unused apart from the
			/// deconstruction. Deletions go through DeleteInternal after the save.
			/// </summary>
			public void UpdateEntities(IReadOnlyCollection<ISynchronizedFrontEntity> createdEntities, IReadOnlyDictionary<ISynchronizedFrontEntity, ISynchronizedFrontEntity> updatedEntities, IReadOnlyCollection<ISynchronizedFrontEntity> deletedEntities) {
				if (createdEntities == null) {
					throw new ArgumentNullException("createdEntities");
				}
				if (updatedEntities == null) {
					throw new ArgumentNullException("updatedEntities");
				}
				if (deletedEntities == null) {
					throw new ArgumentNullException("deletedEntities");
				}

				var synchronizedCreatedEntities = createdEntities.Cast<FrontEntity>().ToList();
				var updatedFrontEntities = new List<FrontEntity>(updatedEntities.Count);
				using (accessLock.GetWriteLock()) {
					foreach (var entity in synchronizedCreatedEntities) {
						// Revisions are assigned in order: created entities first, then updated
						// ones in dictionary enumeration order.
						entity.LocalRevision = ++currentLocalRevision;
						Entities.AddEntity(entity);
					}

					updatedEntities.ForEach(e => {
						var updatedEntity = (FrontEntity) e.Value;
						updatedEntity.LocalRevision = ++currentLocalRevision;
						updatedFrontEntities.Add(updatedEntity);
						(var oldEntity, var newEntity) = (e.Key, e.Value);
						Entities.ReplaceEntity((FrontEntity) newEntity);
					});

					SaveFrontEntities(synchronizedCreatedEntities, updatedFrontEntities);

					if (deletedEntities.Count > 0) {
						DeleteInternal(deletedEntities.Cast<FrontEntity>().ToList());
					}

					// These Select queries are deferred, so each SyncRevision is read when the
					// queued callback runs, not here.
					var createdEntitiesWithSyncRevision = createdEntities.Select(entity => Tuples.Pair(entity, entity.SyncRevision));
					var updatedEntitiesWithSyncRevision = updatedFrontEntities.Select(entity => Tuples.Pair(entity, ((ISynchronizedFrontEntity) entity).SyncRevision));
					var deletedEntitiesWithSyncRevision = deletedEntities.Select(entity => Tuples.Pair(entity, entity.SyncRevision));
					EntityEventsObserver.OnNext(() => {
						createdEntitiesWithSyncRevision.ForEach(p => CallEntityEvent((FrontEntity) p.First, EntityEventType.Created, p.Second));
						updatedEntitiesWithSyncRevision.ForEach(p => CallEntityEvent(p.First, EntityEventType.Updated, p.Second));
						deletedEntitiesWithSyncRevision.ForEach(p => CallEntityEvent((FrontEntity) p.First, EntityEventType.Removed, p.Second));
					});
				}
			}

			/// <remarks>First we need to do its job</remarks>
			[ExcludeFromCodeCoverage, NotNull]
			internal IReadOnlyList<FrontEntity> LoadEntities(IDeserializationContext cache) {
				if (cache == null) {
					throw new ArgumentNullException("cache");
				}

				Log.Info("Trying to load front entities from database");
				// The started flag is set before the database read. A later
				// LoadAndApplyEntitiesIfRequired therefore returns early even if
				// ApplyLoadedEntities has not run yet.
				using (accessLock.GetWriteLock()) {
					isFrontEntitesLoadingStarted = true;
					var entities = Storage.GetAllFrontEntities(cache);
					Log.Info(entities.Count + " front entities loaded");
					return entities;
				}
			}

			/// <remarks>Second we need to do its job</remarks>
			internal void ApplyLoadedEntities([NotNull] IReadOnlyList<FrontEntity> entities) {
				if (entities == null) {
					throw new ArgumentNullException("entities");
				}

				using (accessLock.GetWriteLock()) {
					if (!isFrontEntitiesLoaded) {
						// The counter becomes the highest revision among the loaded entities and
						// deleted rows, using 0 if there are no deleted rows. For example, loaded
						// revisions 3, 9 and 4 with a deleted maximum of 12 give 12, so the next
						// save assigns 13. This happens only on the first apply.
						currentLocalRevision = entities.Select(e => e.LocalRevision).ContinueWith(GetDeletedFrontEntitiesMaxRevision() ?? 0).Max();
						// ^^ max() != last() на всякий случай
					}
					ApplyLoadedEntitiesCore(entities);
					// Later calls still apply entities but keep the current counter.
					isFrontEntitiesLoaded = true;
				}
			}
			
			internal void LoadAndApplyEntitiesIfRequired() {
				using (accessLock.GetWriteLock()) {
					// Both steps run under a single write lock, so concurrent callers cannot load
					// twice.
					if (isFrontEntitesLoadingStarted) {
						return;
					}

					var entities = LoadEntities(new DeserializationContext(EntitiesManager, false, false));
					ApplyLoadedEntities(entities);
				}
			}

			/// <summary>
			/// Lock checks happen in Save, one entity at a time. Storage is written only when
			/// Dispose hands the whole batch, with the token, to the manager's Save overload.
			/// </summary>
			private sealed class BatchSaver : IBatchSaver {
				private readonly FrontEntitiesManager frontEntities;
				private readonly ILockedObjectsToken token;
				private readonly List<IFrontEntity> entities = new List<IFrontEntity>();
				private bool disposed;

				internal BatchSaver(ILockedObjectsToken token, FrontEntitiesManager frontEntities) {
					this.token = token;
					this.frontEntities = frontEntities;
				}

				public void Save(IFrontEntity entity) {
					if (entity == null) {
						throw new ArgumentNullException("entity");
					}
					if (disposed) {
						throw new ObjectDisposedException("BatchSaver");
					}

					{
						// Only entities implementing ILockable are checked against the token.
						// Others are accepted without a check.
						var lockable = entity as ILockable;
						if (lockable != null) {
							token.VerifyLock(lockable);
						}
					}

					entities.Add(entity);
				}

				public void Dispose() {
					if (disposed) {
						return;
					}

					// An empty batch saves nothing.
					if (entities.Count > 0) {
						frontEntities.Save(true, token, entities);
					}

					// The flag is set only after the save completes. If the save throws, a later
					// Dispose tries the save again.
					disposed = true;
				}
			}

			/// <summary>
			/// Always raises a Removed event for the pair. T only restricts callers to IFrontEntity
			/// types and is otherwise unused.
			/// </summary>
			private void CallEntityEvent<T>((FrontEntity entity, int? revision) entity) where T : IFrontEntity
			{
				CallEntityEvent(entity.entity, EntityEventType.Removed, entity.revision);
			}
		}
	}
}
