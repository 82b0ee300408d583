/*
 * Rejects an order whose service type, self-service or courier, the terminal does not allow; null
 * means the order is accepted.
 */
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
	internal sealed class OrderServiceTypeValidator : ValidatorGeneric<DeliveryOrderDto>
	{
		public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderDto objectToValidate)
		{
			if (objectToValidate.IsSelfService)
			{
				// The message names the type the terminal does serve, so a refused self-service
				// order reports courier.
				if (validationContext.OperationService.IsSelfServiceAllowed() == false)
				{
					return DeliveryLocalResources.DeliveryTerminalServiceTypeIsCourier;
				}
			}
			else
			{
				if (validationContext.OperationService.IsCourierServiceAllowed() == false)
				{
					return DeliveryLocalResources.DeliveryTerminalServiceTypeIsSelfService;
				}
			}
			return null;
		}
	}
}
