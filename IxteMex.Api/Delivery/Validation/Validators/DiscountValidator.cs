/*
 * Checks one discount entry on a delivery order. The discount type must be active for deliveries,
 * a given card id must resolve, and the way the discount is applied (manually or by card number)
 * must be allowed by its type. Returns null when valid, otherwise a formatted localized message.
 */
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class DiscountValidator : ValidatorGeneric<DeliveryDiscountDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext context, DeliveryDiscountDto deliveryDiscountDto)
        {
            var operationService = context.OperationService;

            // The type is looked up by the Id of the DTO's DiscountCardType. A null result ends
            // validation with success, so an unknown type is not reported here.
            var discountType = operationService.TryGetDiscountTypeById(deliveryDiscountDto.DiscountCardType.Id);
            if (discountType == null)
                return null;

            var discountCardTypeModelDto = deliveryDiscountDto.DiscountCardType;
            if (!operationService.IsActiveForDeliveries(discountType))
                return string.Format(DeliveryLocalResources.DiscountTypeNotFoundDeletedOrInactiveErrorDescriptionFormat,
                    discountCardTypeModelDto.Name);

            // The card id is optional, and the card must resolve only when an id is given.
            if (deliveryDiscountDto.DiscountCardId.HasValue)
            {
                var gotDiscountCard = operationService.TryGetDiscountCardById(deliveryDiscountDto.DiscountCardId.Value);
                if (gotDiscountCard == null)
                    return string.Format(
                        DeliveryLocalResources.DiscountCardNotFoundDeletedOrInactiveErrorDescriptionFormat,
                        deliveryDiscountDto.DiscountCardId.Value);
            }

            // True for an automatic type that can be applied neither manually nor by card number.
            var isRoundDowndiscount = discountType.IsAutomatic && !discountType.CanApplyManually &&
                                      !discountType.CanApplyByCardNumber;
            var isRoundDowndiscountOrPricePerUnitDiscount =
                discountType.Id == PredefinedGuids.DISCOUNT_TYPE_ROUNDING_DOWN_GUID.Id ||
                discountType.Id == PredefinedGuids.DISCOUNT_TYPE_ROUNDING_PRICE_PER_UNIT_GUID.Id;
            // Without a card number, the type must allow manual application, be automatic-only, or
            // be one of the two predefined rounding types. With a card number, only
            // CanApplyByCardNumber matters.
            if (string.IsNullOrEmpty(deliveryDiscountDto.CardNumber))
            {
                if (!(discountType.CanApplyManually || isRoundDowndiscount || isRoundDowndiscountOrPricePerUnitDiscount))
                    return string.Format(DeliveryLocalResources.DiscountTypeIsNotManuallyAndCannotBeAppliedFormat,
                        discountCardTypeModelDto.Name);
            }
            else
            {
                if (!discountType.CanApplyByCardNumber)
                    return string.Format(DeliveryLocalResources.DiscountTypeCannotBeAppliedByCardNumberFormat,
                        discountCardTypeModelDto.Name);
            }

            return null;
        }
    }
}
