/*
 * Checks a payment item's type against the front's payment types.
 */
using System.Linq;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
	internal sealed class PaymentItemValidator : ValidatorGeneric<DeliveryPaymentItemDto>
	{
		public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryPaymentItemDto paymentItemDto)
		{
			var paymentTypeDto = paymentItemDto.PaymentType;
			var frontPaymentType = validationContext.OperationService.TryGetPaymentTypeById(paymentTypeDto.Id);
			// Payment type ids the front does not know pass.
			if (frontPaymentType == null)
			{
				return null;
			}
			var frontPaymentTypes = validationContext.OperationService.GetPaymentTypes();
			// A known type that GetPaymentTypes does not return is reported as not active.
			if (frontPaymentTypes.Contains(frontPaymentType) == false)
			{
				return string.Format(DeliveryLocalResources.PaymentTypeNotActiveErrorDescriptionFormat, paymentTypeDto.Name);
			}
			// Enabled types pass; a disabled type reaches the hidden and external exception below
			// and otherwise gets the excluded-from-group message.
			if (frontPaymentType.IsEnabled)
			{
				return null;
			}
			if (frontPaymentType.IsHidden && paymentItemDto.IsExternal)
			{
				// Разрешаем оплаты, т.к. платежный тип является "спрятанным" и платеж "внешний"
				return null;
			}
			return string.Format(DeliveryLocalResources.PaymentTypeExcludedFromCurrentGroup, paymentTypeDto.Name);
		}
	}
}
