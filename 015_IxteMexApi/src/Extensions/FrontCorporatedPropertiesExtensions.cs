/*
 * Each check reports a rounding mode as on only when the shared discounts service returns the
 * matching rounding service fee.
 */
namespace IxteMex.Api.Extensions
{
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;

    internal static class FrontCorporatedPropertiesExtensions
    {
        public static bool IsRoundingDownOrderSum(this IFrontCorporatedProperties frontCorporatedProperties)
        {
            return ServiceFactory.Instance.Discounts.TryGetRoundingDownServiceFee() != null;
        }

        public static bool IsRoundingPricePerUnit(this IFrontCorporatedProperties frontCorporatedProperties)
        {
            return ServiceFactory.Instance.Discounts.TryGetRoundingPricePerUnitServiceFee() != null;
        }
    }
}
