namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Информация о составной части блюда с сохраненного заказа для отображения на кассе
    /// </summary>
    public interface IClosedOrderItemComponentModel : IClosedOrderItemSaleableModel, IClosedOrderItemModel
    {
        /// <summary>
        /// Marks the main component of a compound dish.
        /// </summary>
        bool IsPrimary { get; }
    }
}
