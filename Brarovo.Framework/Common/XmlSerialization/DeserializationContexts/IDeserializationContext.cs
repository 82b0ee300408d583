using System;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.DeserializationContexts
{
    /// <summary>
    /// The identity map of one deserialization: it keeps one instance per root entity id, so every
    /// reference to an entity read from XML or from the database resolves to the same object.
    /// </summary>
    public interface IDeserializationContext
    {
        /// <summary>
        /// Returns the entity with this id that the context or its entities provider holds; an
        /// entity not known yet is made as an uninitialized instance of <paramref name="type"/>,
        /// to be filled when its own data is read.
        /// </summary>
        TRootEntityBaseType GetRootEntity<TRootEntityBaseType>(Guid id, Type type)
            where TRootEntityBaseType : Entity, IRootEntity;

        /// <summary>
        /// Returns the instance of <paramref name="type"/> with this id whose data is about to be
        /// read: the uninitialized instance made for an earlier reference, or a new one.
        /// </summary>
        TRootEntityBaseType CreateRootEntity<TRootEntityBaseType>(Guid id, Type type)
            where TRootEntityBaseType : Entity, IRootEntity;

        /// <summary>Tells the context that the entity's data has been read.</summary>
        void OnDeserialized(IRootEntity entity);

        /// <summary>Returns the known entity with this id when it is a <typeparamref name="TEntity"/>, or null.</summary>
        TEntity TryGetById<TRootEntityBaseType, TEntity>(Guid id)
            where TRootEntityBaseType : Entity, IRootEntity
            where TEntity : class;
    }
}
