/*
 * A block entry that carries only display text; it is IDisposable.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockAdjacentItemModel : IKitchenBlockItemModel, IDisposable
    {
        string Text { get; }
    }
}
