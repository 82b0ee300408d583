/*
 * Common base for a line of a preliminary order; the product and modifier item models both extend
 * it, each adding its own Amount.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders
{
    public interface IPreliminaryOrderItemModel
    {
        /// <summary>
        /// Продукт блюда
        /// </summary>
        IProductModel Product { get; }
    }
}
