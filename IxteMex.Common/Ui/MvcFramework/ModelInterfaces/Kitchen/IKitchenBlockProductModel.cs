using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Dish row of a block; its amount and cooking animation follow the order item.
    /// </summary>
    public interface IKitchenBlockProductModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
    }
}
