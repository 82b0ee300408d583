/*
 * Saleable, named modifier line of a closed order whose amount comes already formatted as text.
 */
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IClosedOrderItemModifierModel : IClosedOrderItemSaleableModel, IClosedOrderItemModel
    {
        string AmountString { get; }
    }
}
