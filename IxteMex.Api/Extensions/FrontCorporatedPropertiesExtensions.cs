/*
 * Answers two rounding questions by asking the discount service whether the matching rounding
 * service fee exists. The properties object passed in is never read.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.Extensions
{
    internal static class FrontCorporatedPropertiesExtensions
    {
        public static bool IsRoundingDownOrderSum(this IFrontCorporatedProperties frontCorporatedProperties) =>
            ServiceFactory.Instance.Discounts.TryGetRoundingDownServiceFee() != null;

        public static bool IsRoundingPricePerUnit(this IFrontCorporatedProperties frontCorporatedProperties) =>
            ServiceFactory.Instance.Discounts.TryGetRoundingPricePerUnitServiceFee() != null;
    }
}
