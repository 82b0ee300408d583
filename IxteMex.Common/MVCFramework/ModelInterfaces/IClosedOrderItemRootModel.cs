using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Элемент, признаки которого разбиваются затем на дочерние элементы в зависимости от групп (пиццы), модификаторов или наборов, ингредиентов и т.п.
    /// </summary>
    public interface IClosedOrderItemRootModel : IClosedOrderItemSaleableModel, IClosedOrderItemModel
    {
        /// <summary>
        /// Amount is split into its whole and fractional parts so that they can be shown apart.
        /// </summary>
        string IntegerAmountPart { get; }
        string FractionalAmountPart { get; }
        IProductSize ProductSize { get; }
    }
}
