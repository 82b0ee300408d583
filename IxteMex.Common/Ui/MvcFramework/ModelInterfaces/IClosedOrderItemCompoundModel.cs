/*
 * Compound root item of a closed order that is also saleable, with a flag telling whether it is
 * split.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IClosedOrderItemCompoundModel : IClosedOrderItemRootModel, IClosedOrderItemSaleableModel
    {
        bool IsSplitted { get; }
    }
}
