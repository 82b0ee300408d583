/*
 * Keeps an in-memory registry of root entities, indexed by Guid and by root type, behind one
 * recursive reader-writer lock. The root type of a class is the nearest class in its inheritance
 * chain marked with the root attribute. Lookups and GetAll take the read lock and build their
 * results while holding it. ApplyLoadedEntitiesCore fills both indexes, then pushes a deferred
 * action onto the outer manager's entity events observer that raises Created for every loaded
 * entity. Listeners are stored per concrete class, collected under the read lock by walking the
 * entity's class chain, and then called outside it. Interface type arguments must first be
 * registered through MapEntityInterfaceTypeToEntityType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer
{
	internal sealed partial class EntitiesManager : IEntitiesManager, IEntitiesProvider, IDisposable
	{
		internal sealed partial class FrontEntitiesManager : RootEntitiesManager<FrontEntity, IFrontEntity, FrontRootEntityAttribute>, IFrontEntitiesManager
		{
		}

		internal abstract partial class RootEntitiesManager<TRootEntityBaseType, TRootEntityBaseTypeInterface, TRootEntityAttribute> : IRootEntitiesProvider<TRootEntityBaseType>
			where TRootEntityBaseType : Entity, TRootEntityBaseTypeInterface
			where TRootEntityBaseTypeInterface : class, IRootEntity
			where TRootEntityAttribute : Attribute
		{
			#region EntitiesData

			protected sealed partial class EntitiesData
			{
				/// <summary>
				/// Both indexes are cleared together so an id can never be found in one and missing
				/// from the other.
				/// </summary>
				internal void Clear()
				{
					entities.Clear();
					entitiesByType.Clear();
				}

				internal TRootEntityBaseType TryGetEntityById(Guid id)
				{
					// Callers treat a null result as "no entity with this id".
					return entities.GetOrDefault(id);
				}

				internal bool ContainsEntityWithId([NotNull] Guid id)
				{
					return entities.ContainsKey(id);
				}

				internal HashSet<TRootEntityBaseType> TryGetEntitiesOfType([NotNull] Type rootType)
				{
					// Callers check for both null and an empty set, so either one means no
					// entities of this root type.
					return entitiesByType.GetOrDefault(rootType);
				}

				// Вызывать только под writeLock.
				internal void AddEntity(TRootEntityBaseType entity)
				{
					// The duplicate check runs before any mutation, so a rejected entity leaves
					// both indexes as they were.
					if (entities.ContainsKey(entity.Id))
						throw new InvalidOperationException($"Cannot add entity '{entity.GetType()}' with id '{entity.Id}': entity '{entities[entity.Id].GetType()}' with same id already exists.");

					entities.Add(entity.Id, entity);

					var rootType = TypeToRootTypeCache[entity.GetType()];

					HashSet<TRootEntityBaseType> entitiesOfType;
					if (!entitiesByType.TryGetValue(rootType, out entitiesOfType))
					{
						entitiesOfType = new HashSet<TRootEntityBaseType>(EntityEqualityComparer.Default);
						entitiesByType.Add(rootType, entitiesOfType);
					}
					entitiesOfType.Add(entity);
				}

				// Вызывать только под writeLock.
				internal void ReplaceEntity(TRootEntityBaseType entity)
				{
					// The replacement must have an existing id, be a different instance, and have
					// exactly the same runtime type, so it belongs to the same root-type set.
					var existingEntity = TryGetEntityById(entity.Id);
					if (existingEntity == null)
						throw new InvalidOperationException($"Cannot replace entity by entity '{entity.GetType()}' with id '{entity.Id}': entity doesn't exist.");
					if (ReferenceEquals(existingEntity, entity))
						throw new InvalidOperationException($"Cannot replace entity '{entity.GetType()}' with id '{entity.Id}' by itself.");
					if (entity.GetType() != existingEntity.GetType())
						throw new InvalidOperationException($"Cannot replace entity '{existingEntity.GetType()}' with id '{entity.Id}' by entity '{entity.GetType()}' with same id: entities are of different types.");

					entities[entity.Id] = entity;

					// This lookup cannot miss, because the old entity of the same type was added
					// to this set.
					var entitiesOfType = entitiesByType[TypeToRootTypeCache[entity.GetType()]];
					// HashSet.Add keeps an element it already considers equal, so removing the old
					// instance first makes sure the new instance is the one stored, whatever the
					// comparer equates.
					entitiesOfType.Remove(existingEntity);
					entitiesOfType.Add(entity);
				}

				/// <summary>
				/// Expects empty indexes: Dictionary.Add throws on a repeated root type or id.
				/// Duplicates inside one group that the comparer equates are collapsed by the hash
				/// set before their ids are added.
				/// </summary>
				internal void Fill([NotNull] IEnumerable<IGrouping<Type, TRootEntityBaseType>> entitiesGroupedByType)
				{
					foreach (var entitiesOfRoot in entitiesGroupedByType)
					{
						var hashSet = new HashSet<TRootEntityBaseType>(entitiesOfRoot, EntityEqualityComparer.Default);
						entitiesByType.Add(entitiesOfRoot.Key, hashSet);
						foreach (var entity in hashSet)
							entities.Add(entity.Id, entity);
					}
				}
			}

			#endregion

			/// <summary>
			/// Static fields of a generic class exist once per closed type, so each manager
			/// instantiation has its own interface map. It is filled by
			/// MapEntityInterfaceTypeToEntityType.
			/// </summary>
			private static readonly Dictionary<Type, Type> EntityInterfaceTypeToEntityType = new Dictionary<Type, Type>();

			/// <summary>
			/// Computes a class's root type on first request with CalculateRootType and then reuses
			/// it.
			/// </summary>
			private static readonly ThreadSafeCache<Type, Type> TypeToRootTypeCache = new ThreadSafeCache<Type, Type>(CalculateRootType);

			protected readonly EntitiesData Entities = new EntitiesData();

			/// <summary>
			/// Recursion lets a thread that already holds this lock call methods that take it
			/// again. A thread holding only the read lock still cannot upgrade to the write lock.
			/// </summary>
			protected readonly ReaderWriterLockSlim accessLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

			/// <summary>
			/// Keyed by the concrete class or interface-mapped class given to AddListener, not by
			/// root type.
			/// </summary>
			private readonly Dictionary<Type, HashSet<IEntityEventListener>> listenersByType = new Dictionary<Type, HashSet<IEntityEventListener>>();

			/// <summary>
			/// Interfaces that were never mapped cannot be resolved and cause an
			/// ArgumentOutOfRangeException.
			/// </summary>
			private static Type GetEntityType(Type entityInterfaceType)
			{
				Type entityType;
				if (!EntityInterfaceTypeToEntityType.TryGetValue(entityInterfaceType, out entityType))
					throw new ArgumentOutOfRangeException("entityInterfaceType", entityInterfaceType, "Interface not registered");
				return entityType;
			}

			protected static void MapEntityInterfaceTypeToEntityType<TEntityInterface, TEntityType>()
				where TEntityInterface : TRootEntityBaseTypeInterface
				where TEntityType : TRootEntityBaseType, TEntityInterface
			{
				EntityInterfaceTypeToEntityType.Add(typeof(TEntityInterface), typeof(TEntityType));
			}

			private static Type CalculateRootType(Type entityType)
			{
				// Starts at the class itself and climbs base types, checking each level without
				// inheritance. For example, with C : B and only B marked, C resolves to B, and B
				// resolves to itself.
				for (var type = entityType; type != null; type = type.BaseType)
				{
					if (type.IsDefined(typeof(TRootEntityAttribute), false))
						return type;
				}
				throw new InvalidOperationException(String.Format("Class '{0}' and its base classes are not annotated with [{1}].", entityType, typeof(TRootEntityAttribute).Name));
			}

			protected RootEntitiesManager(EntitiesManager entitiesManager)
			{
				EntitiesManager = entitiesManager;
			}

			protected Data.EntitiesStorage Storage
			{
				get
				{
					return EntitiesManager.storage;
				}
			}

			protected readonly EntitiesManager EntitiesManager;

			protected IObserver<Action> EntityEventsObserver
			{
				get
				{
					return EntitiesManager.entityEventsObserver;
				}
			}

			/// <summary>
			/// Explicit interface version that throws for an unknown id; TryGet below returns null
			/// instead.
			/// </summary>
			TRootEntityBaseType IRootEntitiesProvider<TRootEntityBaseType>.Get(Guid id)
			{
				using (accessLock.GetReadLock())
				{
					var entity = Entities.TryGetEntityById(id);
					if (entity == null)
						throw new ArgumentOutOfRangeException("id", id, "Entity with given id not found");
					return entity;
				}
			}

			TRootEntityBaseType IRootEntitiesProvider<TRootEntityBaseType>.TryGet(Guid id)
			{
				using (accessLock.GetReadLock())
				{
					return Entities.TryGetEntityById(id);
				}
			}

			/// <summary>
			/// Clears only the entities; registered listeners and cached observables stay in place.
			/// </summary>
			internal virtual void Reset()
			{
				using (accessLock.GetWriteLock())
				{
					Entities.Clear();
				}
			}

			// Главное предназначение – заблокировать объекты EntitiesManager при сериализации.
			// Также интересный side-effect: блокировка позволит выполнить команду, пока кто-то правит менюшку
			// и работает с энтитями, так что будем считать это фичей.
			internal ReaderWriterLockSlimExtensions.ReadLock GetReadLock()
			{
				return accessLock.GetReadLock();
			}

			public bool Contains(Guid id)
			{
				using (accessLock.GetReadLock())
				{
					return Entities.ContainsEntityWithId(id);
				}
			}

			/// <summary>
			/// The cast goes through the base interface, so asking for the wrong T raises
			/// InvalidCastException rather than returning null.
			/// </summary>
			public T Get<T>(Guid id) where T : class, TRootEntityBaseTypeInterface
			{
				using (accessLock.GetReadLock())
				{
					var entity = Entities.TryGetEntityById(id);
					if (entity == null)
						throw new ArgumentOutOfRangeException("id", id, "Entity with given id not found");
					return (T) (TRootEntityBaseTypeInterface) entity;
				}
			}

			public T TryGet<T>(Guid id) where T : class, TRootEntityBaseTypeInterface
			{
				using (accessLock.GetReadLock())
				{
					return (T) (TRootEntityBaseTypeInterface) Entities.TryGetEntityById(id);
				}
			}

			/// <summary>
			/// Example: if T maps to class B with root A, the set for A is read and only the B
			/// instances are kept. The returned list is built under the lock, so later changes to
			/// the registry do not affect it.
			/// </summary>
			public IReadOnlyList<T> GetAll<T>() where T : class, TRootEntityBaseTypeInterface
			{
				var entityType = typeof(T);
				if (entityType.IsInterface)
					entityType = GetEntityType(entityType);
				using (accessLock.GetReadLock())
				{
					var rootType = TypeToRootTypeCache[entityType];
					var entitiesOfType = Entities.TryGetEntitiesOfType(rootType);
					if ((entitiesOfType == null) || (entitiesOfType.Count == 0))
						return Array.Empty<T>();
					// When T is the root itself, every member of the set is a T, so Cast cannot
					// fail and the list capacity can be set exactly.
					if (entityType == rootType)
					{
						var result = new List<T>(entitiesOfType.Count);
						result.AddRange(entitiesOfType.Cast<T>());
						return result;
					}
					return entitiesOfType.OfType<T>().ToList();
				}
			}

			/// <summary>
			/// The filter runs while the read lock is held, so it must not request the write lock,
			/// for example by adding a listener.
			/// </summary>
			public IReadOnlyList<T> GetAll<T>(Func<T, Boolean> filter) where T : class, TRootEntityBaseTypeInterface
			{
				if (filter == null) throw new ArgumentNullException("filter");

				var entityType = typeof(T);
				if (entityType.IsInterface)
					entityType = GetEntityType(entityType);
				using (accessLock.GetReadLock())
				{
					var rootType = TypeToRootTypeCache[entityType];
					var entitiesOfType = Entities.TryGetEntitiesOfType(rootType);
					if ((entitiesOfType == null) || (entitiesOfType.Count == 0))
					{
						return Array.Empty<T>();
					}
					IEnumerable<T> entitiesOfTypeResult = entityType == rootType
						                                      ? entitiesOfType.Cast<T>()
						                                      : entitiesOfType.OfType<T>();
					return entitiesOfTypeResult.Where(filter).ToList();
				}
			}

			/// <summary>
			/// Unknown ids are skipped. The result follows the order of ids, and a repeated id
			/// yields the entity twice.
			/// </summary>
			public IReadOnlyList<T> TryGetByIds<T>(IReadOnlyCollection<Guid> ids) where T : class, TRootEntityBaseTypeInterface
			{
				if (ids == null)
					throw new ArgumentNullException("ids");

				if (ids.Count == 0)
					return Array.Empty<T>();

				using (accessLock.GetReadLock())
				{
					var result = new List<T>(ids.Count);
					foreach (var id in ids)
					{
						var entity = Entities.TryGetEntityById(id);
						if (entity != null)
							result.Add((T) (TRootEntityBaseTypeInterface) entity);
					}
					return result;
				}
			}

			/// <summary>
			/// Zero matches give null. Two or more are logged and raise an error instead of picking
			/// one.
			/// </summary>
			public T TryGetSingleton<T>() where T : class, TRootEntityBaseTypeInterface
			{
				var entities = GetAll<T>();
				if (entities.Count == 0)
					return default(T);
				if (entities.Count > 1)
				{
					var message = String.Format("Too many instances of '{0}': {1}. Must be only one.", typeof(T).FullName, entities.Count);
					Log.Error(message);
					throw new BrarovoException(message);
				}
				return entities[0];
			}

			public T GetSingleton<T>() where T : class, TRootEntityBaseTypeInterface
			{
				var result = TryGetSingleton<T>();
				if (result == null)
					throw new InvalidOperationException("Singleton instance of type " + typeof (T).FullName + " doesn't exist.");
				return result;
			}

			protected void ApplyLoadedEntitiesCore(IReadOnlyList<TRootEntityBaseType> entities)
			{
				if (entities == null)
					throw new ArgumentNullException("entities");

				// Grouping by root type gives Fill one group per root type, which matches the keys
				// it adds.
				Entities.Fill(entities.GroupBy(entity => TypeToRootTypeCache[entity.GetType()]));
				// Each SyncRevision is captured now, so listeners receive the revision as loaded
				// even though they run later.
				var entitiesBySyncRevision = entities.Select(entity => Tuples.Pair(entity, entity is ISynchronizedFrontEntity ? (int?)((ISynchronizedFrontEntity)entity).SyncRevision : null)).ToList();

				// Created events are not raised in this call; they run when the consumer of the
				// events observer executes the queued action.
				EntityEventsObserver.OnNext(() =>
				                            {
					                            entitiesBySyncRevision.ForEach(entity => CallEntityEvent(entity.First, EntityEventType.Created, entity.Second));
				                            });
			}

			public void AddListener<T>(Action<EntityChangedEventArgs<T>> listener) where T : class, TRootEntityBaseTypeInterface
			{
				using (accessLock.GetWriteLock())
				{
					var entityType = typeof (T);
					if (entityType.IsInterface)
						entityType = GetEntityType(entityType);
					HashSet<IEntityEventListener> list;
					if (!listenersByType.TryGetValue(entityType, out list))
					{
						list = new HashSet<IEntityEventListener>();
						listenersByType.Add(entityType, list);
					}
					// Each delegate is wrapped. RemoveListener builds a fresh wrapper, so removal
					// finds the stored one only if EntityEventListener<T> equates wrappers of the
					// same delegate.
					list.Add(new EntityEventListener<T>(listener));
				}
			}

			public void RemoveListener<T>(Action<EntityChangedEventArgs<T>> listener) where T : class, TRootEntityBaseTypeInterface
			{
				using (accessLock.GetWriteLock())
				{
					var entityType = typeof (T);
					if (entityType.IsInterface)
						entityType = GetEntityType(entityType);
					HashSet<IEntityEventListener> list;
					if (!listenersByType.TryGetValue(entityType, out list))
						return;
					list.Remove(new EntityEventListener<T>(listener));
					// Empty sets are dropped, so only types that still have listeners remain as
					// keys.
					if (list.Count == 0)
						listenersByType.Remove(entityType);
				}
			}

			protected void CallEntityEvent(TRootEntityBaseType entity, EntityEventType eventType, Int32? syncRevision = null)
			{
				var listers = new List<IEntityEventListener>();
				using (accessLock.GetReadLock())
				{
					// Walks from the concrete class up to, but not including, the base entity
					// type. Listeners on a base class therefore also receive events for its
					// subclasses, while the base type itself is never looked up.
					for (var type = entity.GetType(); type != typeof (TRootEntityBaseType); type = type.BaseType)
					{
						HashSet<IEntityEventListener> typeListenerrs;
						if (listenersByType.TryGetValue(type, out typeListenerrs))
							listers.AddRange(typeListenerrs);
					}
				}

				// Listeners run outside the lock on a copied list, so they may add or remove
				// listeners without changing the loop.
				foreach (var listener in listers)
				{
					try
					{
						listener.Invoke(entity, eventType, syncRevision);
					}
					catch (Exception)
					{
						Log.ErrorFormat("Exception in listener on entity '{0}' [{1}], event type [{2}].", entity.GetType(), entity.Id, eventType);
						// Rethrowing after logging means any listeners left in the list are not
						// called for this event.
						throw;
					}
				}
			}

			/// <summary>
			/// Values are stored as object because each entry has a different T; they are cast back
			/// on read.
			/// </summary>
			private readonly Dictionary<Type, object> observablesCache = new Dictionary<Type, object>();

			private readonly ReaderWriterLockSlim cacheLock = new ReaderWriterLockSlim();

			/// <summary>
			/// The read lock serves the common cached case. Under the write lock the cache is
			/// checked again, because another thread may have added the observable after the read
			/// lock was released.
			/// </summary>
			public IObservable<EntityChangedEventArgs<T>> GetObserverableFor<T>() where T : class, TRootEntityBaseTypeInterface
			{
				using(cacheLock.GetReadLock())
				{
					object observable;
					if (observablesCache.TryGetValue(typeof (T), out observable))
						return (IObservable<EntityChangedEventArgs<T>>)observable;
				}

				using(cacheLock.GetWriteLock())
				{
					object observable;
					if (observablesCache.TryGetValue(typeof (T), out observable) == false)
					{
						observable = new CashServerEntityEventsObservable<T>(this);
						observablesCache.Add(typeof (T), observable);
					}
					return (IObservable<EntityChangedEventArgs<T>>)observable;
				}
				
			}
		}
	}
}
