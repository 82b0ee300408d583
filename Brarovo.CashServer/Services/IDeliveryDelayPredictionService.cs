using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Predicts delivery lateness for orders not yet processed. CalculateDeliveryDelayPrediction
	/// takes durations in whole minutes as long, one for delivery and one for self-service pickup.
	/// CalculateDeliveryTerminalWorkload counts all orders unless excludedOrderId is given, which
	/// lets an order be left out of its own load.
	/// </summary>
	public interface IDeliveryDelayPredictionService
	{
		/// <summary>
		/// Рассчитать вероятность опоздания непроведенной заявки на доставку.
		/// </summary>
		/// <param name="deliveryOrder">Заявка, для которой рассчитывается вероятность опоздания.</param>
		/// <param name="deliveryDurationInMinutes">Длительность доставки заявки.</param>
		/// <param name="selfServiceDeliveryDurationInMinutes">Длительность самовывоза заявки.</param>
		/// <returns>Результат, показывающий вероятность опоздания заявки.</returns>
		DeliveryDelayPredictionResult CalculateDeliveryDelayPrediction(IBaseOrder deliveryOrder, long deliveryDurationInMinutes, long selfServiceDeliveryDurationInMinutes);


		/// <summary>
		/// Вычисление нагрузки на доставку.
		/// </summary>
		/// <param name="excludedOrderId">
		/// Опциональный параметр, который содержит идентификатор заказа, который надо исключить из расчетов
		/// </param>
		/// <returns>Нагрузка на доставку.</returns>
		IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload(Guid? excludedOrderId = null);
	}
}
