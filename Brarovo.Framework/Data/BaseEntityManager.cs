using System;
using System.Collections.Concurrent;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// The cache of the head office (RMS) entities. A subclass loads and saves them and reads the
    /// updates; the cache holds the entities of the updates the subclass accepts and gives them by id.
    /// </summary>
    public abstract class BaseEntityManager : IBaseEntityManager
    {
        private readonly ConcurrentDictionary<Guid, IRootEntity> entities = new ConcurrentDictionary<Guid, IRootEntity>();

        public IBaseEntityManager EntityManager => this;

        /// <summary>The revision of the last update taken in; -1 before the first.</summary>
        public int Revision { get; private set; } = -1;

        /// <summary>Resets the cache when its data must be loaded again; true when it did.</summary>
        public abstract bool ResetForReloadIfNeed();

        public abstract void SaveEntities();

        /// <summary>Reads the saved entities as one update.</summary>
        public abstract ParsedEntitiesUpdate LoadEntites();

        public abstract ParsedEntitiesUpdate ParseUpdate(EntitiesUpdate update);

        /// <summary>Lets the subclass take in the update; false refuses it.</summary>
        public abstract bool OnDataUpdate(ParsedEntitiesUpdate update);

        public abstract void OnResetInternal();

        public IRootEntitiesProvider<TRootEntityBaseType> GetEntities<TRootEntityBaseType>()
            where TRootEntityBaseType : Entity, IRootEntity
        {
            return new RootEntitiesProvider<TRootEntityBaseType>(this);
        }

        /// <summary>
        /// Reads the update and, when the subclass accepts it, keeps its entities (all of them in
        /// place of the old ones for a full update) and its revision. Returns whether it was taken in.
        /// </summary>
        public bool Update(EntitiesUpdate update)
        {
            if (update == null)
                throw new ArgumentNullException(nameof(update));
            var parsed = ParseUpdate(update);
            if (!OnDataUpdate(parsed))
                return false;
            if (parsed.FullUpdate)
                entities.Clear();
            foreach (var entity in parsed.Entities)
                entities[entity.Id] = entity;
            Revision = parsed.Revision;
            return true;
        }

        private sealed class RootEntitiesProvider<TRootEntityBaseType> : IRootEntitiesProvider<TRootEntityBaseType>
            where TRootEntityBaseType : Entity, IRootEntity
        {
            private readonly BaseEntityManager owner;

            public RootEntitiesProvider(BaseEntityManager owner)
            {
                this.owner = owner;
            }

            public TRootEntityBaseType Get(Guid id) =>
                TryGet(id) ?? throw new InvalidOperationException(
                    $"Entity of type {typeof(TRootEntityBaseType)} with id {id} is not found.");

            public TRootEntityBaseType TryGet(Guid id) =>
                owner.entities.TryGetValue(id, out var entity) ? entity as TRootEntityBaseType : null;
        }
    }
}
