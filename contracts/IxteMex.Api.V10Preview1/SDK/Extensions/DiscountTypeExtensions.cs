using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.SDK.Extensions
{
    /// <summary>
    /// Questions a plug-in asks about a discount type, answered by the host's operation service.
    /// </summary>
    public static class DiscountTypeExtensions
    {
        /// <summary>
        /// Whether the discount type may be applied to deliveries; null for no discount type.
        /// </summary>
        public static bool? IsActiveForDeliveries(this IDiscountType discountType)
        {
            return discountType == null ? (bool?)null : PluginContext.Operations.IsActiveForDeliveries(discountType);
        }
    }
}
