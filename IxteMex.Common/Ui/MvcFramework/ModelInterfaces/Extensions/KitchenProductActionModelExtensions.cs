/*
 * Builds a one-line log description of a kitchen product action, naming either its single current
 * item or every product model in it.
 */
using System;
using System.Linq;
using Brarovo.Common.Ui.BOs.Collections.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class KitchenProductActionModelExtensions
    {
        #region Log

        public static string ToLogString(this IKitchenProductActionModel model)
        {
            // A non-null current item wins; otherwise all product models are joined with ", "
            // after "items ".
            return "kitchen order " +
                   (model.CurrentItemModel == null
                       ? "items " + String.Join(", ", model.ProductModels.Select(x => x.ToLogString()))
                       : "item " + model.CurrentItemModel.ToLogString());
        }

        #endregion
    }
}
