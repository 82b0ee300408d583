/*
 * Replaces each ServerEntity that LinqToDB materializes with the root instance that
 * CashServerMappingSchema's deserialization context holds for the same Id and type. Other entities
 * pass to the base interceptor.
 */
using System;
using LinqToDB;
using LinqToDB.Data;
using LinqToDB.Interceptors;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.LinqToDB
{
	/// <summary> Манипулирует созданием серверных сущностей </summary>
	internal sealed class ServerEntityInterceptor : EntityServiceInterceptor
	{
		/// <execution_context> Unknown, may be besed on underlying service
		/// implementation.
		/// </execution_context>
		public override object EntityCreated(EntityCreatedEventData eventData, object entity)
		{
			if (entity is ServerEntity serverEntity)
			{
				// Root entities come only from CashServerMappingSchema's deserialization context,
				// so any other schema is rejected.
				if (!(eventData.Context.MappingSchema is CashServerMappingSchema))
					throw new InvalidOperationException("Only CashServerMappingSchema supported");

				// The returned root instance takes the place of the freshly created object.
				return CashServerMappingSchema.DeserializationContext.GetRootEntity<ServerEntity>(serverEntity.Id, entity.GetType());
			}
			return base.EntityCreated(eventData, entity);
		}
	}
}
