/*
 * Holds one period of a service line as an Entity, with the service, its custom name, price, cost
 * and elapsed time. These are serialized with Id under their property names, and Id is read back
 * first for the base constructor.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class OrderServiceItemPeriod : Api.Data.Entity, IOrderServiceItemPeriod, ISerializable
	{
		public OrderServiceItemPeriod(Guid id) : base(id)
		{
		}

		public IProduct Service { get; set; }

		public String ServiceCustomName { get; set; }

		public Decimal Price { get; set; }

		public Decimal Cost { get; set; }

		/// <summary>
		/// ElapsedTime is a non-nullable TimeSpan, so a new period starts at TimeSpan.Zero and the
		/// value never round-trips as null, unlike TimeLimit on the service line.
		/// </summary>
		public TimeSpan ElapsedTime { get; set; }

		private OrderServiceItemPeriod(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Service = (IProduct) info.GetValue("Service", typeof(IProduct));
			ServiceCustomName = (String) info.GetValue("ServiceCustomName", typeof(String));
			Price = (Decimal) info.GetValue("Price", typeof(Decimal));
			Cost = (Decimal) info.GetValue("Cost", typeof(Decimal));
			ElapsedTime = (TimeSpan) info.GetValue("ElapsedTime", typeof(TimeSpan));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Id", Id);
			info.AddValue("Service", Service);
			info.AddValue("ServiceCustomName", ServiceCustomName);
			info.AddValue("Price", Price);
			info.AddValue("Cost", Cost);
			info.AddValue("ElapsedTime", ElapsedTime);
		}
	}
}
