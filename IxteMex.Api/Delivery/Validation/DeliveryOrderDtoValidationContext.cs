/*
 * Bundles the order DTO under validation with the service proxy used for lookups, and rejects null
 * for either, so validators can use both without checking.
 */
using System;
using Brarovo.Data;

namespace IxteMex.Api.Delivery.Validation
{
  internal sealed class DeliveryOrderDtoValidationContext
  {
    public DeliveryOrderDto RootObject { get; }

    public IOperationServiceProxy OperationService { get; }

    public DeliveryOrderDtoValidationContext(DeliveryOrderDto rootObject, IOperationServiceProxy operationService)
    {
      if (rootObject == null)
        throw new ArgumentNullException(nameof(rootObject));
      if (operationService == null)
        throw new ArgumentNullException(nameof(operationService));

      RootObject = rootObject;
      OperationService = operationService;
    }
  }
}
