/*
 * Adds one member to IOrderItemModel: the root order item builder that backs the item.
 */
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemRootModel
        : IOrderItemModel
        , ITreeItem<IOrderItemModel>
    {
        IRootOrderItemBuilder BaseOrderItem { get; }
    }
}
