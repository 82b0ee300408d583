/*
 * Wraps one delivery order reference for its screen and serializes only that reference, under the
 * key Order.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Screens
{
	/// <summary>Экран, отображающий неизменяемый заказ доставки</summary>
	[Serializable]
	internal sealed class UnmodifiableDeliveryOrderScreen : IUnmodifiableDeliveryOrderScreen, ISerializable
	{
		public UnmodifiableDeliveryOrderScreen() {
		}
		
		public IDeliveryOrder Order { get; set; }

		/// <summary>
		/// Exposes the same delivery order as a plain IOrder for code that works with any screen
		/// holding an order.
		/// </summary>
		IOrder IScreenWithOrder.Order => Order;

		/// <summary>
		/// Rebuilds the screen from the Order key alone. This fails if the stored object is not a
		/// delivery order.
		/// </summary>
		private UnmodifiableDeliveryOrderScreen(SerializationInfo info, StreamingContext context) {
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
