using System.Collections.ObjectModel;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// ISelectiveDiscountItemSettings of plug-in API V5 (implemented by SelectiveDiscountItemSettings).
    /// </summary>
    public interface ISelectiveDiscountItemSettings
    {
        ReadOnlyCollection<IOrderProductItem> Products { get; }
        ReadOnlyCollection<IOrderModifierItem> Modifiers { get; }
    }
}
