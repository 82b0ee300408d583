/*
 * Carries the delivery order open on an order edit screen. The order is its only state and is
 * serialized as one object reference.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Screens
{
	/// <summary>Экран редактирования заказа доставки</summary>
	[Serializable]
	internal sealed class DeliveryOrderEditScreen : IDeliveryOrderEditScreen, ISerializable
	{
		public DeliveryOrderEditScreen() {
		}
		
		public IDeliveryOrder Order { get; set; }

		/// <summary>
		/// Lets code written against IScreenWithOrder read the order without knowing it is a
		/// delivery order; both properties return the same object.
		/// </summary>
		IOrder IScreenWithOrder.Order => Order;

		private DeliveryOrderEditScreen(SerializationInfo info, StreamingContext context) {
			Order = (IDeliveryOrder) info.GetValue("Order", typeof(IDeliveryOrder));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Order", Order);
		}
	}
}
