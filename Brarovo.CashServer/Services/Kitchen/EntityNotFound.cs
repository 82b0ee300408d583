/*
 * Serializable contract carrying the id of an entity that was not found.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
	[DataContract]
	public sealed class EntityNotFound
	{
		[DataMember]
		public Guid EntityId { get; set; }
	}
}
