/*
 * Sets the delivery's email address, but only after checking that the order still allows its Email
 * property to change.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Framework.Common.Data.Blanks;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	// Partial-класс, сгенерированный кодогенератором для операции "Задание EMail-а доставки"
	internal sealed partial class ChangeDeliveryEmail
	{
		private static void Apply(string email, IDeliveryOrderBuilder order, SessionContext context)
		{
			// If this check throws, the email is left unchanged.
			EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "Email");
			order.Delivery.Email = email;
		}
	}
}
