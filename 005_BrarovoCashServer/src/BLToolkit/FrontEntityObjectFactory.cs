/*
 * Builds the object for a row mapped to front entity type T. It reads a Guid from the row's first
 * column and resolves the root entity with that id and type T through the shared deserialization
 * context.
 */
using BLToolkit.Reflection;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.BLToolkit
{
    internal sealed class FrontEntityObjectFactory<T> : IObjectFactory where T : FrontEntity
    {
        public object CreateInstance(TypeAccessor typeAccessor, InitContext context)
        {
            var deserializationContext = CashServerMappingSchema.DeserializationContext;
            // Column index 0 must hold the entity id as a Guid for this lookup to work.
            var id = context.DataSource.GetGuid(context.SourceObject, 0);
            return deserializationContext.GetRootEntity<FrontEntity>(id, typeof(T));
        }
    }
}
