/*
 * Fails a credit payment item whose counteragent id is not found as a user, and names the
 * counteragent. The Counteragent must be non-null, because its Id is read directly.
 */
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    sealed internal class CreditDeliveryPaymentItemDtoValidator : ValidatorGeneric<CreditDeliveryPaymentItemDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, CreditDeliveryPaymentItemDto creditPaymentItemDto)
        {
            if (validationContext.OperationService.TryGetUserById(creditPaymentItemDto.Counteragent.Id) == null)
                return string.Format(DeliveryLocalResources.UserNotFoundErrorDescriptionFormat, creditPaymentItemDto.Counteragent.Name);
            return null;
        }
    }
}
