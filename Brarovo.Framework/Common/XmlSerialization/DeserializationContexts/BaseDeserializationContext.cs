using System;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common.XmlSerialization.DeserializationContexts
{
    /// <summary>
    /// Base of the deserialization contexts.
    /// </summary>
    public abstract class BaseDeserializationContext : IDeserializationContext
    {
        public abstract TRootEntityBaseType GetRootEntity<TRootEntityBaseType>(Guid id, Type type)
            where TRootEntityBaseType : Entity, IRootEntity;

        public abstract TRootEntityBaseType CreateRootEntity<TRootEntityBaseType>(Guid id, Type type)
            where TRootEntityBaseType : Entity, IRootEntity;

        public abstract void OnDeserialized(IRootEntity entity);

        public abstract TEntity TryGetById<TRootEntityBaseType, TEntity>(Guid id)
            where TRootEntityBaseType : Entity, IRootEntity
            where TEntity : class;
    }
}
