/*
 * Sets or clears the estimated arrival time on a delivery order builder.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	// Partial-класс, сгенерированный кодогенератором для операции "Задание расчетного времени доставки"
	internal sealed partial class ChangeDeliveryEstimatedTimeOfArrival
	{
		private static void Apply(System.Nullable<System.DateTime> estimatedTimeOfArrival, IDeliveryOrderBuilder order, SessionContext context)
		{
			// A null argument clears any earlier estimate, and a DateTime is stored as given, with
			// no time zone conversion.
			order.Delivery.EstimatedTimeOfArrival = estimatedTimeOfArrival;
		}
	}
}
