/*
 * Applies a courier change to a delivery order builder by writing both the chosen user and the
 * manual-selection flag onto its delivery.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.BusinessTransactions.OrderPreparationZones;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	// Partial-класс, сгенерированный кодогенератором для операции "Смена курьера доставки"
	internal sealed partial class ChangeDeliveryCourier
	{
		private static void Apply(bool isCourierSelectedManually, IDeliveryOrderBuilder order, IUser courier, SessionContext context)
		{
			order.Delivery.Courier = courier;
			// The flag is stored exactly as passed, whether or not a courier was given.
			order.Delivery.IsCourierSelectedManually = isCourierSelectedManually;
		}
	}
}
