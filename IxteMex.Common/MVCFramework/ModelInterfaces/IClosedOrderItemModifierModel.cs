namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модификатор к закрытому блюду на кассе
    /// </summary>
    public interface IClosedOrderItemModifierModel : IClosedOrderItemSaleableModel, IClosedOrderItemModel
    {
        /// <summary>
        /// Текстовое представление выбранного количества
        /// </summary>
        string AmountString { get; }
    }
}
