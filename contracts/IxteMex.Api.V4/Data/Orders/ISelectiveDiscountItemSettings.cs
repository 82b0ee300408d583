using System.Collections.ObjectModel;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// ISelectiveDiscountItemSettings of plug-in API V4 (implemented by SelectiveDiscountItemSettings).
    /// </summary>
    public interface ISelectiveDiscountItemSettings
    {
        ReadOnlyCollection<IOrderItemProduct> Products { get; }
        ReadOnlyCollection<IOrderItemModifier> Modifiers { get; }
    }
}
