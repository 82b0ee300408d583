using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Dependent modifier row of a block.
    /// </summary>
    public interface IKitchenBlockDependentModifierModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
    }
}
