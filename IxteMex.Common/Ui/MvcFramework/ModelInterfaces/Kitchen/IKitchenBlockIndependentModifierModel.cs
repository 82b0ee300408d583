using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Independent modifier row of a block.
    /// </summary>
    public interface IKitchenBlockIndependentModifierModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
    }
}
