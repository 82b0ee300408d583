/*
 * Fails a street whose city id the front does not know, and names the city in the message.
 */
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
	internal sealed class StreetDtoValidator : ValidatorGeneric<StreetDto>
	{
		public override string Validate(DeliveryOrderDtoValidationContext validationContext, StreetDto street)
		{
			// CityId must be set, since reading Value on an empty nullable throws.
			var frontCity = validationContext.OperationService.TryGetCityById(street.CityId.Value);
			if (frontCity == null)
			{
				return string.Format(DeliveryLocalResources.CannotFindCity, street.CityName);
			}
			return null;
		}
	}
}
