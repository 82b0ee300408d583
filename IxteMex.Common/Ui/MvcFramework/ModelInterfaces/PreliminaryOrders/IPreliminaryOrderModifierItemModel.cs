/*
 * Modifier line of a preliminary order; unlike the product line, its Amount is a String, not a
 * Decimal.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders
{
    public interface IPreliminaryOrderModifierItemModel : IPreliminaryOrderItemModel
    {
        /// <summary>
        /// Количество данного продукта
        /// </summary>
        String Amount { get; }
    }
}
