/*
 * Rejects an address whose region id is set but cannot be found through the operation service, and
 * reports the region by its name. An address with no region id passes.
 */
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class AddressDtoValidator : ValidatorGeneric<IAddressDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, IAddressDto address)
        {
            if (address.RegionId != null)
            {
                if (validationContext.OperationService.TryGetRegionById(address.RegionId.Value) == null)
                    return string.Format(DeliveryLocalResources.RegionNotFoundErrorDescriptionFormat, address.RegionName);
            }

            return null;
        }
    }
}
