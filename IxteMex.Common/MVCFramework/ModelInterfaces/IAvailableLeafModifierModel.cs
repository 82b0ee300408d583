/*
 * A leaf modifier: its product, a default amount and the current, settable amount.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAvailableLeafModifierModel
    {
        IProductModel Product { get; }

        int DefaultAmount { get; }
        int Amount { get; set; }
    }
}
