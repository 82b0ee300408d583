/*
 * Sets a delivery's duration from a TimeSpan, storing it as whole minutes.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	// Partial-класс, сгенерированный кодогенератором для операции "Задание времени доставки"
	internal sealed partial class ChangeDeliveryDuration
	{
		private static void Apply(System.TimeSpan duration, IDeliveryOrderBuilder order, SessionContext context)
		{
			// The cast truncates toward zero, so 90 seconds becomes 1 and minus 90 seconds becomes
			// -1.
			order.Delivery.DeliveryDurationInMinutes = (long)duration.TotalMinutes;
		}
	}
}
