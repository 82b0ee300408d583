/*
 * Builds ServerEntity objects for BLToolkit by reading the row's Guid id and asking the thread's
 * deserialization context for the matching root entity of type T.
 */
using System;
using BLToolkit.Reflection;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.BLToolkit
{
    sealed class ServerEntityObjectFactory<T> : IObjectFactory
        where T : ServerEntity
    {
        public object CreateInstance(TypeAccessor typeAccessor, InitContext context)
        {
            if (!(context.MappingSchema is CashServerMappingSchema))
                throw new InvalidOperationException("Only CashServerMappingSchema supported");

            var deserializationContext = CashServerMappingSchema.DeserializationContext;
            // Column 0 of the source row must hold the entity id as a Guid.
            var entityId = context.DataSource.GetGuid(context.SourceObject, 0);
            
            return deserializationContext.GetRootEntity<ServerEntity>(entityId, typeof(T));
        }
    }
}
