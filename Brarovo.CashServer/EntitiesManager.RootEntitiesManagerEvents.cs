/*
 * Keeps root entities indexed by id and grouped by root type, and turns per-type change
 * notifications into observables. A CashServerEntityEventsObservable attaches one handler to its
 * owning RootEntitiesManager when its first observer subscribes, and detaches it when the last
 * observer leaves, so the manager calls that handler only while someone is watching. Handlers are
 * wrapped in EntityEventListener<T>, which casts the base entity to T and compares by the wrapped
 * delegate, so a handler attached earlier can be found again and removed. Observer lists are
 * changed under a lock, but notifications are delivered outside it from a snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer
{
    internal sealed partial class EntitiesManager : IEntitiesManager, IEntitiesProvider, IDisposable
    {
        #region RootEntityManager

        internal abstract partial class RootEntitiesManager<TRootEntityBaseType, TRootEntityBaseTypeInterface, TRootEntityAttribute>
            : IRootEntitiesProvider<TRootEntityBaseType>
            where TRootEntityBaseType : Entity, TRootEntityBaseTypeInterface
            where TRootEntityBaseTypeInterface : class, IRootEntity
            where TRootEntityAttribute : Attribute
        {
            #region EntitiesData

            protected sealed partial class EntitiesData
            {
                /// <summary>
                /// Primary index keyed by entity Id and compared with GuidComparer.Default.
                /// </summary>
                private readonly Dictionary<Guid, TRootEntityBaseType> entities =
                    new Dictionary<Guid, TRootEntityBaseType>(GuidComparer.Default);

                /// <summary>
                /// Groups are keyed by root type, not concrete type, so subclasses of one root
                /// share a set.
                /// </summary>
                private readonly Dictionary<Type, HashSet<TRootEntityBaseType>> entitiesByType =
                    new Dictionary<Type, HashSet<TRootEntityBaseType>>();

                internal void RemoveEntity(TRootEntityBaseType entity)
                {
                    // The concrete type is mapped to its root type first, because that root type
                    // is the key of the entity's group in entitiesByType.
                    var rootType = TypeToRootTypeCache[entity.GetType()];
                    entities.Remove(entity.Id);
                    // An entity whose root type has no group yet is simply dropped from the id
                    // index.
                    if (entitiesByType.TryGetValue(rootType, out var entitiesGroup))
                    {
                        entitiesGroup.Remove(entity);
                    }
                }

                internal IEnumerable<TRootEntityBaseType> GetAllEntities()
                {
                    // Returns the dictionary's live value view, not a copy, so changing entities
                    // while a caller enumerates it throws InvalidOperationException.
                    return entities.Values;
                }
            }

            #endregion EntitiesData

            #region EntityEventsObservable

            private sealed class CashServerEntityEventsObservable<T> : IObservable<EntityChangedEventArgs<T>>
                where T : class, TRootEntityBaseTypeInterface
            {
                private readonly RootEntitiesManager<TRootEntityBaseType, TRootEntityBaseTypeInterface, TRootEntityAttribute>
                    rootEntities;

                private readonly List<IObserver<EntityChangedEventArgs<T>>> observers =
                    new List<IObserver<EntityChangedEventArgs<T>>>();

                /// <summary>
                /// Also covers attaching and detaching the handler, so the first-subscriber and
                /// last-subscriber transitions cannot interleave.
                /// </summary>
                private readonly object lockObj = new object();

                internal CashServerEntityEventsObservable(
                    RootEntitiesManager<TRootEntityBaseType, TRootEntityBaseTypeInterface, TRootEntityAttribute>
                        rootEntities) => this.rootEntities = rootEntities;

                public IDisposable Subscribe(IObserver<EntityChangedEventArgs<T>> observer)
                {
                    lock (lockObj)
                    {
                        observers.Add(observer);

                        // Attach only on the empty-to-one transition: three subscriptions produce
                        // a single AddListener call.
                        if (observers.Count == 1)
                        {
                            rootEntities.AddListener<T>(EntityChangeHandler);
                        }
                    }

                    // Disposing the returned object is the only way to unsubscribe.
                    return Disposable.Create(() => Unsubscribe(observer));
                }

                private void Unsubscribe(IObserver<EntityChangedEventArgs<T>> observer)
                {
                    lock (lockObj)
                    {
                        observers.Remove(observer);

                        // Once the last observer leaves, the handler is detached, and a later
                        // Subscribe attaches it again.
                        if (observers.Count == 0)
                        {
                            rootEntities.RemoveListener<T>(EntityChangeHandler);
                        }
                    }
                }

                private void EntityChangeHandler(EntityChangedEventArgs<T> args)
                {
                    // Observers are copied so that one can unsubscribe inside OnNext without
                    // changing the list being enumerated, and so the lock is not held while
                    // calling out.
                    var observersCopy = new List<IObserver<EntityChangedEventArgs<T>>>();

                    lock (lockObj)
                    {
                        observersCopy.AddRange(observers);
                    }

                    foreach (var observer in observersCopy)
                    {
                        observer.OnNext(args);
                    }
                }
            }

            #endregion EntityEventsObservable

            /// <summary>
            /// Non-generic view lets listeners for different T be stored together and invoked with
            /// the base entity type.
            /// </summary>
            private interface IEntityEventListener
            {
                void Invoke(TRootEntityBaseType entity, EntityEventType eventType, int? syncRevision);
            }

            private sealed class EntityEventListener<T> : IEntityEventListener
                where T : class, TRootEntityBaseTypeInterface
            {
                private readonly Action<EntityChangedEventArgs<T>> listener;

                internal EntityEventListener(Action<EntityChangedEventArgs<T>> listener) => this.listener = listener;

                void IEntityEventListener.Invoke(TRootEntityBaseType entity, EntityEventType eventType,
                    int? syncRevision)
                {
                    // Casting through the interface type is needed because TRootEntityBaseType
                    // cannot be cast to T directly. An entity that is not a T throws
                    // InvalidCastException.
                    listener(new EntityChangedEventArgs<T>((T)(TRootEntityBaseTypeInterface)entity, eventType, syncRevision));
                }

                // ReSharper disable once SuspiciousTypeConversion.Global
                public override bool Equals(object obj) =>
                    obj is EntityEventListener<T> listenerObj && listener.Equals(listenerObj.listener);

                /// <summary>
                /// Matches Equals, so two wrappers around equal delegates (same method and target,
                /// such as the EntityChangeHandler method group created twice) hash alike and
                /// RemoveListener can match the wrapper made in AddListener.
                /// </summary>
                public override int GetHashCode() => listener.GetHashCode();
            }
        }

        #endregion RootEntityManager

        #region ServerEntitiesManager

        internal sealed partial class ServerEntitiesManager
            : RootEntitiesManager<Data.ServerEntity, IServerEntity, ServerRootEntityAttribute>,
                IServerEntitiesManager
        {
            /// <summary>
            /// Shared logger named "Rms" for all server entity managers.
            /// </summary>
            private static readonly ILog RmsLog = LogManager.GetLogger("Rms");

            private Guid? serverInstanceId;
        }

        #endregion ServerEntitiesManager
    }
}
