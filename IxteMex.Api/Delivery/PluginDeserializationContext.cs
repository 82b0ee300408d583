/*
 * Deserialization context whose root-entity hooks all throw InvalidOperationException, so any
 * deserialization that creates, looks up or finishes a root entity through it fails rather than
 * resolving the entity.
 */
namespace IxteMex.Api.Delivery
{
    internal sealed class PluginDeserializationContext : Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.BaseDeserializationContext
    {
        public override TRootEntityBaseType CreateRootEntity<TRootEntityBaseType>(System.Guid id, System.Type type)
        {
            throw new System.InvalidOperationException();
        }

        public override TRootEntityBaseType GetRootEntity<TRootEntityBaseType>(System.Guid id, System.Type type)
        {
            throw new System.InvalidOperationException();
        }

        public override void OnDeserialized(Brarovo.Framework.Data.IRootEntity entity)
        {
            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// Lookup by id is refused like the other overrides; no entity is ever returned.
        /// </summary>
        public override TEntity TryGetById<TRootEntityBaseType, TEntity>(System.Guid id)
        {
            throw new System.InvalidOperationException();
        }
    }
}
