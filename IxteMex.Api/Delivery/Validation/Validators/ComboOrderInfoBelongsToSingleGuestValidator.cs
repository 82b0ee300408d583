/*
 * Rejects an order whose combo items are split between guests, comparing each item's guest with
 * the guest stored on its combo.
 */
using System.Linq;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators {
  internal sealed class ComboOrderInfoBelongsToSingleGuestValidator : ValidatorGeneric<DeliveryOrderDto> {
    public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderDto objectToValidate) {
      var comboItemsGroups = objectToValidate.DeliveryOrderItems.Where(oi => oi.ComboId.HasValue).GroupBy(oi => oi.ComboId);
      foreach (var comboItems in comboItemsGroups) {
        // Single throws unless exactly one combo entry has this id.
        var combo = objectToValidate.DeliveryComboItems.Single(ci => ci.Id == comboItems.Key);
        // One mismatching item, such as guest B in a combo of guest A, returns the error naming
        // the combo.
        var hasComboInfoDifferentGuest = comboItems.Any(oi => oi.GuestId != combo.GuestId);
        if(hasComboInfoDifferentGuest) {
          return string.Format(DeliveryLocalResources.CannotSplitComboBetweenGuests, combo.Name);
        }
      }
      return null;
    }

  }
}
