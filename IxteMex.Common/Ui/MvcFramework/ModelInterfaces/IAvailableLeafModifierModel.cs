/*
 * Pairs a product model with a read-only default amount, a settable integer amount and a decimal
 * sale price; child and simple modifier models extend it.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Модель модификатора без дочерних модификаторов
    /// </summary>
    public interface IAvailableLeafModifierModel
    {
        IProductModel Product { get; }

        int DefaultAmount { get; }

        int Amount { get; set; }

        decimal SalePrice { get; }
    }
}
