/*
 * Formats a kitchen order for log text as the word order, its Number, then its Id in parentheses;
 * for example, order 12 followed by the id in parentheses.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class KitchenOrderModelExtensions
    {
        public static string ToLogString(this IKitchenOrderModel kitchenOrderModel)
        {
            return $"order {kitchenOrderModel.Number} ({kitchenOrderModel.Id})";
        }
    }
}
