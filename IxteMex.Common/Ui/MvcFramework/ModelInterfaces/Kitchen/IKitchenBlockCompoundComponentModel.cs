/*
 * A block entry for one component of a compound item, exposing its product and the same IsSingle
 * and IsLeft position flags as the copy entry.
 */
using System;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockCompoundComponentModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
        IProductModel Product { get; }

        bool IsSingle { get; }

        bool IsLeft { get; }
    }
}
