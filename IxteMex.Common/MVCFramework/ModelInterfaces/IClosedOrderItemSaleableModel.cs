using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Элемент сохраняемого заказа для отображения на кассе
    /// </summary>
    public interface IClosedOrderItemSaleableModel : IClosedOrderItemModel
    {
        /// <summary>
        /// Цена
        /// </summary>
        decimal Price { get; }

        /// <summary>
        /// Сумма
        /// </summary>
        decimal Sum { get; }

        /// <summary>
        /// Количество
        /// </summary>
        decimal Amount { get; }

        /// <summary>
        /// Единица измерения
        /// </summary>
        string MeasuringUnitName { get; }

        /// <summary>
        /// Удалена ли строка
        /// </summary>
        bool Deleted { get; }

        /// <summary>
        /// Id соответствующего ProductOrderItem'у блюда или <see cref="Guid.Empty"/>, если таковое отсутствует.
        /// </summary>
        Guid ProductId { get; }

        /// <summary>
        /// Discounts that apply only to this line, as a display string.
        /// </summary>
        string SelectivelyAppliedDiscounts { get; }
    }
}
