/*
 * Initializes delivery editing and closes or cancels a delivery fast.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Controllers.Interfaces
{
	public interface IDeliveryEditController : IDisposable
	{
		void Init();

		void DeliveryCloseFast();

		/// <summary>
		/// Cancellation details arrive as an OrderCancelInfo.
		/// </summary>
		void FastCancelDeliveryWithOpenedOrder(OrderCancelInfo info);
	}
}
