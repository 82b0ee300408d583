/*
 * Maps rows of the ServerEntitiesRevisions table through LINQ to SQL, one revision number per
 * entity id.
 */
using System;
using System.Data.Linq.Mapping;

namespace IxteMex.Api.Delivery
{
	[Table(Name="ServerEntitiesRevisions")]
	public class ServerEntityRevision
	{
		[Column(IsPrimaryKey=true)]
		public Guid EntityId { get; set; }
		/// <summary>
		/// Left out of optimistic concurrency checks when a row is updated.
		/// </summary>
		[Column(UpdateCheck=UpdateCheck.Never)]
		public Int32 Revision { get; set; }
	}
}
