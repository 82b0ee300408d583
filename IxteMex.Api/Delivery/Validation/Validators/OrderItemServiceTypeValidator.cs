/*
 * Checks order items against the service types the operation service allows, reading only the root
 * order's self-service flag, so every item of one order gets the same answer.
 */
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators {
  internal sealed class OrderItemServiceTypeValidator : ValidatorGeneric<DeliveryOrderItemDto> {
    public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderItemDto objectToValidate) {
      var orderDto = validationContext.RootObject;
      if (orderDto.IsSelfService) {
        if (!validationContext.OperationService.IsSelfServiceAllowed()) {
          // The message names the service type the terminal does allow: courier when self-service
          // is refused, self-service when courier is refused.
          return DeliveryLocalResources.DeliveryTerminalServiceTypeIsCourier;
        }
      } else if (!validationContext.OperationService.IsCourierServiceAllowed()) {
        return DeliveryLocalResources.DeliveryTerminalServiceTypeIsSelfService;
      }
      return null;
    }
  }
}
