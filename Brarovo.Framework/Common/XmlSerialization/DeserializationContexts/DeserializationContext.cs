using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.DeserializationContexts
{
    /// <summary>
    /// The identity map of one deserialization. Entities read in this context come first; then the
    /// entities provider, when there is one, gives the entities already loaded. A reference to an
    /// entity found in neither is made as an uninitialized instance and stays in
    /// <see cref="UninitializedEntities"/> until its own data is read.
    /// </summary>
    public class DeserializationContext : BaseDeserializationContext
    {
        private readonly IEntitiesProvider entitiesProvider;
        private readonly bool checkNestedEntitiesUniqueness;
        private bool doNotCreateEntities;
        private readonly bool allowNullEntities;
        private readonly bool readOnly;
        private readonly bool cache;
        private readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        private readonly Dictionary<Guid, IRootEntity> uninitializedEntities = new Dictionary<Guid, IRootEntity>();
        private readonly HashSet<Guid> createdIds = new HashSet<Guid>();

        /// <summary>A context with no entities provider: every entity comes from the XML read in it.</summary>
        public DeserializationContext()
        {
        }

        public DeserializationContext(IEntitiesProvider entitiesProvider)
            : this(entitiesProvider, false, false)
        {
        }

        /// <param name="checkNestedEntitiesUniqueness">When true, reading the data of one entity twice throws.</param>
        /// <param name="doNotCreateEntities">When true, a reference to an unknown entity is not made as an uninitialized instance.</param>
        /// <param name="allowNullEntities">With <paramref name="doNotCreateEntities"/>, a reference to an unknown entity gives null instead of throwing.</param>
        /// <param name="readOnly">When true, the context only looks entities up: reading an entity's own data in it throws.</param>
        /// <param name="cache">
        /// When true, an entity found in the entities provider is kept in the context, so later
        /// references give it without asking the provider again (nor seeing the provider's later changes).
        /// </param>
        public DeserializationContext(IEntitiesProvider entitiesProvider, bool checkNestedEntitiesUniqueness = false, bool doNotCreateEntities = false,
            bool allowNullEntities = false, bool readOnly = false, bool cache = false)
        {
            this.entitiesProvider = entitiesProvider ?? throw new ArgumentNullException(nameof(entitiesProvider));
            this.checkNestedEntitiesUniqueness = checkNestedEntitiesUniqueness;
            this.doNotCreateEntities = doNotCreateEntities;
            this.allowNullEntities = allowNullEntities;
            this.readOnly = readOnly;
            this.cache = cache;
        }

        /// <summary>From now on a reference to an unknown entity is not made as an uninitialized instance.</summary>
        public void DisableEntitiesImplicitCreation()
        {
            doNotCreateEntities = true;
        }

        /// <summary>The entities referenced but not read yet.</summary>
        public IReadOnlyCollection<IRootEntity> UninitializedEntities
        {
            get { return uninitializedEntities.Values; }
        }

        public override TRootEntityBaseType GetRootEntity<TRootEntityBaseType>(Guid id, Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (entities.TryGetValue(id, out var known))
                return (TRootEntityBaseType)known;
            var loaded = entitiesProvider?.GetEntities<TRootEntityBaseType>().TryGet(id);
            if (loaded != null)
            {
                if (cache)
                    entities[id] = loaded;
                return loaded;
            }
            if (doNotCreateEntities)
            {
                if (allowNullEntities)
                    return null;
                throw new InvalidOperationException($"Entity of type {type} with id {id} is not found.");
            }
            var entity = CreateInstance<TRootEntityBaseType>(id, type);
            uninitializedEntities.Add(id, entity);
            return entity;
        }

        public override TRootEntityBaseType CreateRootEntity<TRootEntityBaseType>(Guid id, Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (readOnly)
                throw new InvalidOperationException($"Entity of type {type} with id {id} cannot be read in a read-only context.");
            if (!createdIds.Add(id) && checkNestedEntitiesUniqueness)
                throw new InvalidOperationException($"Entity of type {type} with id {id} is read twice.");
            if (entities.TryGetValue(id, out var known))
            {
                if (known.GetType() != type)
                    throw new InvalidOperationException(
                        $"Entity with id {id} is referenced as {known.GetType()} but read as {type}.");
                return (TRootEntityBaseType)known;
            }
            return CreateInstance<TRootEntityBaseType>(id, type);
        }

        public override void OnDeserialized(IRootEntity entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            uninitializedEntities.Remove(entity.Id);
            if (entity is Entity registered)
                entities[entity.Id] = registered;
        }

        public override TEntity TryGetById<TRootEntityBaseType, TEntity>(Guid id)
        {
            if (entities.TryGetValue(id, out var known))
                return known as TEntity;
            return entitiesProvider?.GetEntities<TRootEntityBaseType>().TryGet(id) as TEntity;
        }

        private TRootEntityBaseType CreateInstance<TRootEntityBaseType>(Guid id, Type type)
            where TRootEntityBaseType : Entity
        {
            var entity = (TRootEntityBaseType)Activator.CreateInstance(type, true);
            entity.Id = id;
            entities.Add(id, entity);
            return entity;
        }
    }
}
