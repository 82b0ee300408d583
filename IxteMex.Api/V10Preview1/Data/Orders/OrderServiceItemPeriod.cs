/*
 * Represents one period of a service item as an Entity: the service, its custom name, price, cost
 * and elapsed time. Its paired serialization methods write and read these values with the Id under
 * matching keys, so periods can travel inside a service item's Periods list.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

	[Serializable]
	internal sealed class OrderServiceItemPeriod : Entity, IOrderServiceItemPeriod, ISerializable, IOrderServiceItemPeriodStub
	{
		public OrderServiceItemPeriod(Guid id) :
			base(id)
		{
		}

		#region IOrderServiceItemPeriod Members

		public IProduct Service { get; set; }

		public String ServiceCustomName { get; set; }

		public Decimal Price { get; set; }

		public Decimal Cost { get; set; }

		/// <summary>
		/// ElapsedTime is a non-nullable TimeSpan, so an unset period round-trips as TimeSpan.Zero
		/// rather than null.
		/// </summary>
		public TimeSpan ElapsedTime { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// The base call reads "Id" before the body restores the five period values; a stream
		/// without any of these keys makes GetValue throw.
		/// </summary>
		private OrderServiceItemPeriod(SerializationInfo info, StreamingContext context) :
			base((Guid)info.GetValue(@"Id", typeof(Guid)))
		{
			this.Service = (IProduct) info.GetValue("Service", typeof(IProduct));
			this.ServiceCustomName = (String) info.GetValue("ServiceCustomName", typeof(String));
			this.Price = (Decimal) info.GetValue("Price", typeof(Decimal));
			this.Cost = (Decimal) info.GetValue("Cost", typeof(Decimal));
			this.ElapsedTime = (TimeSpan) info.GetValue("ElapsedTime", typeof(TimeSpan));
		}

		/// <summary>
		/// Because the class lists ISerializable, this public method is the interface
		/// implementation formatters invoke. It writes "Id" so the constructor can rebuild the
		/// Entity base.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public new void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", this.Id);
			info.AddValue("Service", this.Service);
			info.AddValue("ServiceCustomName", this.ServiceCustomName);
			info.AddValue("Price", this.Price);
			info.AddValue("Cost", this.Cost);
			info.AddValue("ElapsedTime", this.ElapsedTime);
		}

		#endregion
	}
}
