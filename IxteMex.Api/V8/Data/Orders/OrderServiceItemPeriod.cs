/*
 * Holds one period of a service order item: the service, its custom name, price, cost and elapsed
 * time. The values are written by name in GetObjectData and read back by the private constructor,
 * which passes Id to the Entity base first.
 */
extern alias IxteMexApiV8;
using System;

using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class OrderServiceItemPeriod : IxteMex.Api.Data.Entity, IOrderServiceItemPeriod, IOrderServiceItemPeriodStub
	{
		public OrderServiceItemPeriod(Guid id) : base(id)
		{
		}




		public IProduct Service { get; set; }




		public string ServiceCustomName { get; set; }




		public decimal Price { get; set; }




		public decimal Cost { get; set; }




		/// <summary>
		/// ElapsedTime is a non-nullable TimeSpan, so a new period starts at TimeSpan.Zero and a
		/// value is always written under its key.
		/// </summary>
		public TimeSpan ElapsedTime { get; set; }





		// ReSharper disable once UnusedMember.Local
		private OrderServiceItemPeriod(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Each key must match the one written in GetObjectData, or GetValue throws a
			// SerializationException.
			Service = (IProduct)info.GetValue("Service", typeof(IProduct));
			ServiceCustomName = (string)info.GetValue("ServiceCustomName", typeof(string));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			ElapsedTime = (TimeSpan)info.GetValue("ElapsedTime", typeof(TimeSpan));
		}


		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException(nameof(info));
			}

			// The keys here equal the property names that the private constructor reads back.
			info.AddValue("Id", Id);
			info.AddValue("Service", Service);
			info.AddValue("ServiceCustomName", ServiceCustomName);
			info.AddValue("Price", Price);
			info.AddValue("Cost", Cost);
			info.AddValue("ElapsedTime", ElapsedTime);
		}

		/// <summary>
		/// Returns the Entity base Id for the V8 IEntity contract.
		/// </summary>
		Guid IxteMexApiV8::IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
