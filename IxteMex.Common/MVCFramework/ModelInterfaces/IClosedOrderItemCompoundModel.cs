namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Составное блюдо
    /// </summary>
    public interface IClosedOrderItemCompoundModel : IClosedOrderItemRootModel, IClosedOrderItemSaleableModel, IClosedOrderItemModel
    {
        /// <summary>
        /// Расщеплен ли заказ
        /// </summary>
        bool IsSplitted { get; }
    }
}
