/*
 * Minimal contract shared by compound, component and zero-amount modifiers: an order item plus the
 * product group it belongs to.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemCompoundModifierViewModel
        : IOrderItemModel
        , ITreeItem<IOrderItemModel>
    {
        IProductGroup ProductGroup { get; }
    }
}
