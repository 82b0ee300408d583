/*
 * Top-level closed order item with its amount split into integer and fractional string parts for
 * display, plus the product size.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IClosedOrderItemRootModel : IClosedOrderItemSaleableModel, IClosedOrderItemModel
    {
        string IntegerAmountPart { get; }

        string FractionalAmountPart { get; }

        IProductSize ProductSize { get; }
    }
}
