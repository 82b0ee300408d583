/*
 * A mix entry attached to a product through ParentProduct. Update takes only a deleted flag, and
 * State reports its order product state.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemMixModel
        : IOrderItemModel
        , ITreeItem<IOrderItemModel>
    {
        IOrderItemProductModel ParentProduct { get; }

        void Update(bool deleted);

        OrderProductState State { get; }
    }
}
