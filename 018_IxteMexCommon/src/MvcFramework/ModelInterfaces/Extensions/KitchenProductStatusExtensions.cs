/*
 * Builds the status part of kitchen resource keys: only the cooking status name for Retired,
 * Waiting or a missing urgency, otherwise the name, an underscore and the urgency value.
 */
using Brarovo.CashServer.Services;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    internal static class KitchenProductStatusExtensions
    {
        public static string GetStatusString(this KitchenProductStatus kitchenProductStatus)
        {
            return kitchenProductStatus.CookingStatus == KitchenProductCookingStatus.Retired ||
                   kitchenProductStatus.CookingStatus == KitchenProductCookingStatus.Waiting ||
                   kitchenProductStatus.UrgencyStatus == null
                ? kitchenProductStatus.CookingStatus.ToString()
                : kitchenProductStatus.CookingStatus + "_" + kitchenProductStatus.UrgencyStatus.Value;
        }
    }
}
