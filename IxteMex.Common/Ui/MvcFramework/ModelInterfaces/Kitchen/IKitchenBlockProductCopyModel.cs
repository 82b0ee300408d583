using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Copy row of a dish (a dish shown again in another block).
    /// </summary>
    public interface IKitchenBlockProductCopyModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
    }
}
