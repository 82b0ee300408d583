/*
 * Maps rows of the UnupdatedDeliveriesIds table through LINQ to SQL, one row per delivery id.
 */
using System;
using System.Data.Linq.Mapping;

namespace IxteMex.Api.Delivery
{
	[Table(Name="UnupdatedDeliveriesIds")]
	public class UnupdatedDeliveryId
	{
		[Column(IsPrimaryKey=true)]
		public Guid DeliveryId { get; set; }
	}
}
