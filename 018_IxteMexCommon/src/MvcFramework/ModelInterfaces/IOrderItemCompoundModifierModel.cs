/*
 * A modifier applied to a compound as a whole. It adds the compound Parent link and an
 * IsSplittable flag to the shared compound-modifier base.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemCompoundModifierModel
        : IOrderItemCompoundModifierModelBase
        , IOrderItemCompoundModifierViewModel
        , ITreeItem<IOrderItemModel>
        , IHasAllergenGroups
    {
        IOrderItemCompoundModel Parent { get; }

        bool IsSplittable { get; }
    }
}
