/*
 * Carries the delivery order shown on a client-data edit screen, and serializes only that order,
 * under one key.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Screens
{
	/// <summary>Экран редактирования клиентских данных доставки</summary>
	[Serializable]
	internal sealed class DeliveryClientEditScreen : IDeliveryClientEditScreen, ISerializable
	{
		public DeliveryClientEditScreen() {
		}
		
		public IDeliveryOrder Order { get; set; }

		/// <summary>
		/// This explicit interface member hands the same delivery order to callers that only know
		/// IScreenWithOrder, typed as the general IOrder.
		/// </summary>
		IOrder IScreenWithOrder.Order => Order;

		private DeliveryClientEditScreen(SerializationInfo info, StreamingContext context) {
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
