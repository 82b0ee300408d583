/*
 * Fails the order when any opinion mark refers to a survey item the operation service cannot find.
 * Every missing mark is logged as a warning, joined with "; ". The caller gets one generic message
 * however many are missing, and default here is null.
 */
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class OpinionValidator : ValidatorGeneric<DeliveryOrderDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderDto deliveryOrderDto)
        {
            var missingSurveyItems = deliveryOrderDto
                .OpinionMarks
                .Where(opinionMarkDto => validationContext.OperationService.TryGetSurveyItemById(opinionMarkDto.SurveyItemId.GetValueOrFakeDefault()) == null)
                .ToList();

            if (missingSurveyItems.Count > 0)
            {
                PluginContext.Log.Warn("Missing survey items: " + missingSurveyItems.Select(i => i.ToString()).Join("; ") + ".");
                    
                return DeliveryLocalResources.SurveyItemNotFoundErrorDescription;
            }

            return default;
        }
    }
}
