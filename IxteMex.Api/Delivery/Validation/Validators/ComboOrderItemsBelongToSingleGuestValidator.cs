/*
 * Requires every order item tied to a combo to have the same guest as that combo, and returns the
 * message for the first combo that breaks this rule.
 */
using System.Linq;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    sealed internal class ComboOrderItemsBelongToSingleGuestValidator : ValidatorGeneric<DeliveryOrderDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderDto objectToValidate)
        {
            foreach (var comboItems in
                objectToValidate.DeliveryOrderItems.Where(oi => oi.ComboId.HasValue).GroupBy(oi => oi.ComboId))
            {
                // Single throws if no combo, or more than one combo, has the grouped id.
                var combo = objectToValidate.DeliveryComboItems.Single(ci => ci.Id == comboItems.Key);
                    
                if (comboItems.Any(oi => oi.GuestId != combo.GuestId))
                    return string.Format(DeliveryLocalResources.CannotSplitComboBetweenGuests, combo.Name);
            }
            return null;
        }
    }
}
