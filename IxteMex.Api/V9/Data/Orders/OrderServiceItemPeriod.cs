/*
 * Represents one period of a service order item: the service product or a custom name, the price,
 * the cost and the elapsed time. It is an Entity identified by the Guid passed in. It serializes
 * Id plus these five properties by name, and restores Id first so the base can be constructed.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Data.Orders
{
	[Serializable]
	sealed class OrderServiceItemPeriod : IxteMex.Api.Data.Entity, IOrderServiceItemPeriod, ISerializable, IEntity, IOrderServiceItemPeriodStub
	{
		public OrderServiceItemPeriod(Guid id) : base(id)
		{
		}

		public IProduct Service { get; set; }

		public string ServiceCustomName { get; set; }

        public decimal Price { get; set; }

        public decimal Cost { get; set; }

		/// <summary>
		/// A non-nullable TimeSpan, so a new period starts at TimeSpan.Zero. The deserialization
		/// cast needs a stored TimeSpan, not null.
		/// </summary>
		public TimeSpan ElapsedTime { get; set; }


        private OrderServiceItemPeriod(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
        {
			Service = (IProduct)info.GetValue("Service", typeof(IProduct));
            ServiceCustomName = (string)info.GetValue("ServiceCustomName", typeof(string));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			ElapsedTime = (TimeSpan)info.GetValue("ElapsedTime", typeof(TimeSpan));
        }

        // Реализация ISerializable.
        #region Implementation of ISerializable

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Id is written ahead of the other keys here, but the constructor relies only on its
            // name, not on this position.
            info.AddValue("Id", Id);
			info.AddValue("Service", Service);
            info.AddValue("ServiceCustomName", ServiceCustomName);
			info.AddValue("Price", Price);
			info.AddValue("Cost", Cost);
			info.AddValue("ElapsedTime", ElapsedTime);
		}

		#endregion

        // Реализация IEntity.
		#region Implementation of IEntity

		Guid IEntity.Id => Id;

        #endregion
    }
}
