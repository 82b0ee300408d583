/*
 * Writes the carrier task data string onto the order builder's delivery, replacing any earlier
 * value; WriteChanges in the same partial class calls it.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	// Partial-класс, сгенерированный кодогенератором для операции "Запись данных задания перевозчику"
	internal sealed partial class ChangeDeliveryCustomApiData
	{
		private static void Apply(string customApiData, IDeliveryOrderBuilder order, SessionContext context)
		{
			order.Delivery.CustomApiData = customApiData;
		}
	}
}
