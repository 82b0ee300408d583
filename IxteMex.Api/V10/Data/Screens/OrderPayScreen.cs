/*
 * Carries the order being paid and the payment split mode for a pay screen, and serializes both
 * under their own keys.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Screens
{
	/// <summary>Экран оплаты заказа</summary>
	[Serializable]
	internal sealed class OrderPayScreen : IOrderPayScreen, ISerializable
	{
		public OrderPayScreen() {
		}
		
		public PaymentSplitMode PaymentSplitMode { get; set; }
		
		public IOrder Order { get; set; }

		private OrderPayScreen(SerializationInfo info, StreamingContext context) {
			// The split mode is an enum, so it is stored boxed and unboxed again by the cast. The
			// order is stored as a reference and must itself be serializable.
			PaymentSplitMode = (PaymentSplitMode) info.GetValue("PaymentSplitMode", typeof(PaymentSplitMode));
			Order = (IOrder) info.GetValue("Order", typeof(IOrder));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("PaymentSplitMode", PaymentSplitMode);
			info.AddValue("Order", Order);
		}
	}
}
