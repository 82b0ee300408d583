/*
 * Closed order item that is both saleable and named, adding a flag for being the primary
 * component.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IClosedOrderItemComponentModel : IClosedOrderItemSaleableModel, IClosedOrderItemModel
    {
        bool IsPrimary { get; }
    }
}
