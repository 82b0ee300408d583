/*
 * Builds a log line for a kitchen product action: the current item alone when one is set,
 * otherwise every product model joined with commas.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using System.Linq;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    public static class KitchenProductActionModelExtensions
    {
        public static string ToLogString(this IKitchenProductActionModel model)
        {
            return "kitchen order " + (model.CurrentItemModel == null
                ? "items " + string.Join(", ", model.ProductModels.Select(x => x.ToLogString()))
                : "item " + model.CurrentItemModel.ToLogString());
        }
    }
}
