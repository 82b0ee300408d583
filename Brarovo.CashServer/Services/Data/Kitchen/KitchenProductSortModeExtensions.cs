/*
 * Maps a kitchen product sort mode to its label from the localized kitchen display resources.
 */
using System;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
    public static class KitchenProductSortModeExtensions
    {
        public static string GetLocalizedKitchenProductSortMode(this KitchenProductSortMode kitchenProductSortMode)
        {
            switch (kitchenProductSortMode)
            {
                // Default gives an empty string instead of a resource label.
                case KitchenProductSortMode.Default:
                    return string.Empty;
                case KitchenProductSortMode.FastCode:
                    return KitchenDisplayLocalResources.OrderSortTypeFastCode;
                default:
                    // Any value other than Default or FastCode throws, including an integer cast
                    // to the enum that matches no member.
                    throw new ArgumentOutOfRangeException(
                        nameof(kitchenProductSortMode),
                        kitchenProductSortMode,
                        "Invalid order data sort mode.");
            }
        }
    }
}
